// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad) の WindowHandleSearch (実行中のプログラムのメインウィンドウを親にする) の代わり。
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Interop;

namespace Belnedex.Brarerex.AcLoad
{
    /// <summary>ウィンドウハンドルの検索</summary>
    public static class WindowHandleSearch
    {
        /// <summary>実行中のプログラムのメインウィンドウ</summary>
        public static IntPtr MainWindowHandle => Process.GetCurrentProcess().MainWindowHandle;

        /// <summary>ハンドルのウィンドウを WPF ウィンドウの親にします。</summary>
        public static void SetAsOwner(this IntPtr owner, Window window)
        {
            if (owner == IntPtr.Zero || window == null) return;
            new WindowInteropHelper(window).Owner = owner;
        }
    }
}
