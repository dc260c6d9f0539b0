// スタブ: System.Windows.Interactivity (Blend SDK) の Behavior, Behavior<T>, BehaviorCollection の代わり。
using System.Collections.ObjectModel;

namespace System.Windows.Interactivity
{
    /// <summary>要素に付けて動作を加えるもの</summary>
    public abstract class Behavior : DependencyObject
    {
        private readonly Type associatedType;

        protected Behavior(Type associatedType)
        {
            this.associatedType = associatedType;
        }

        /// <summary>付いている要素</summary>
        protected DependencyObject AssociatedObjectBase { get; private set; }

        /// <summary>要素に付けます。</summary>
        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == AssociatedObjectBase) return;
            if (AssociatedObjectBase != null) throw new InvalidOperationException("Behavior is already attached.");
            if (dependencyObject != null && !associatedType.IsInstanceOfType(dependencyObject))
                throw new InvalidOperationException("Behavior cannot be attached to " + dependencyObject.GetType().Name + ".");
            AssociatedObjectBase = dependencyObject;
            if (dependencyObject != null) OnAttached();
        }

        /// <summary>要素から外します。</summary>
        public void Detach()
        {
            if (AssociatedObjectBase == null) return;
            OnDetaching();
            AssociatedObjectBase = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }

    /// <summary>型 T の要素に付ける Behavior</summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior() : base(typeof(T))
        {
        }

        protected T AssociatedObject => (T)AssociatedObjectBase;
    }

    /// <summary>要素に付いた Behavior の一覧 (追加で付け、削除で外す)</summary>
    public sealed class BehaviorCollection : ObservableCollection<Behavior>
    {
        internal BehaviorCollection(DependencyObject owner)
        {
            Owner = owner;
        }

        internal DependencyObject Owner { get; }

        protected override void InsertItem(int index, Behavior item)
        {
            base.InsertItem(index, item);
            item.Attach(Owner);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Detach();
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, Behavior item)
        {
            this[index].Detach();
            base.SetItem(index, item);
            item.Attach(Owner);
        }

        protected override void ClearItems()
        {
            foreach (var item in this) item.Detach();
            base.ClearItems();
        }
    }
}
