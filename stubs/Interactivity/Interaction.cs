// スタブ: System.Windows.Interactivity (Blend SDK) の Interaction (要素ごとの Behavior 一覧の添付プロパティ) の代わり。
namespace System.Windows.Interactivity
{
    /// <summary>要素に付いた Behavior を扱う</summary>
    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
            "ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        /// <summary>要素の Behavior 一覧を返します (無ければ作る)。</summary>
        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(obj);
                obj.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }
}
