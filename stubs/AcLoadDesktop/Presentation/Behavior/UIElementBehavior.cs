// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad.Presentation.Behavior) の UIElementBehavior (Enter キーでの移動・コマンドの付け替え) の代わり。
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Belnedex.Brarerex.AcLoad.Presentation.Behavior
{
    /// <summary>要素に付ける動作</summary>
    public static class UIElementBehavior
    {
        /// <summary>Enter キーで次の要素へ移るか</summary>
        public static readonly DependencyProperty EnterCommandProperty = DependencyProperty.RegisterAttached(
            "EnterCommand", typeof(bool), typeof(UIElementBehavior), new PropertyMetadata(false, OnEnterCommandChanged));

        public static bool GetEnterCommand(UIElement element)
        {
            return (bool)element.GetValue(EnterCommandProperty);
        }

        public static void SetEnterCommand(UIElement element, bool value)
        {
            element.SetValue(EnterCommandProperty, value);
        }

        private static void OnEnterCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as UIElement;
            if (element == null) return;
            element.PreviewKeyDown -= moveNextOnEnter;
            if ((bool)e.NewValue) element.PreviewKeyDown += moveNextOnEnter;
        }

        private static void moveNextOnEnter(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter) return;
            ((UIElement)sender).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            e.Handled = true;
        }

        /// <summary>要素のコマンドを差し替えます (同じコマンドの既存の結び付きは外す)。</summary>
        public static void SetCommand(this UIElement element, List<CommandBinding> commandBindings)
        {
            foreach (var binding in commandBindings)
            {
                for (var i = element.CommandBindings.Count - 1; i >= 0; i--)
                {
                    if (element.CommandBindings[i].Command == binding.Command) element.CommandBindings.RemoveAt(i);
                }
                element.CommandBindings.Add(binding);
            }
        }
    }
}
