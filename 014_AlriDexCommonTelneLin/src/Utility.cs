using System.Windows;

namespace AlriDex.Common
{
    /// <summary>
    /// 画面の便利クラス
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// 画面（を含むウィンドウ）を前面に表示します
        /// </summary>
        /// <param name="view">画面</param>
        public static void FrontView(DependencyObject view)
        {
            var window = view as Window ?? Window.GetWindow(view);
            window?.Activate();
        }
    }
}
