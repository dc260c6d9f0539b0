/*
 * Helpers for WPF windows. DoEventAllUI drains pending dispatcher work on the calling thread, and
 * SetMinMaxButton edits a window's native style bits to show or hide the minimize and maximize
 * buttons.
 */
using System;

using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using System.Windows.Interop;

namespace SupportInfoDesktop
{
	/// <summary>
	/// WPF要素便利クラス。
	/// </summary>
	internal static class WpfTools
	{
		[DllImport("user32.dll", EntryPoint = "GetWindowLong")]
		private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll", EntryPoint = "SetWindowLong")]
		private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

		private const int SW_SHOWNORMAL = 1;
		private const int SW_SHOWMINIMIZED = 2;
		private const int GWL_STYLE = -16;
		private const int GWL_EXSTYLE = -20;
		private const int WS_EX_DLGMODALFRAME = 0x1;
		private const int WS_MINIMIZEBOX = 0x20000;
		private const int WS_MAXIMIZEBOX = 0x10000;
		private const int WS_SYSMENU = 0x80000;
		private const int SWP_NOSIZE = 0x1;
		private const int SWP_NOMOVE = 0x2;
		private const int SWP_NOZORDER = 0x4;
		private const int SWP_FRAMECHANGED = 0x20;
		private const uint WM_SETICON = 0x80;

		/// <summary>
		/// WPFのイベント処理(ボタン、ドラッグ＆ドロップ等)の取りこぼし防止処理。
		/// </summary>
		/// <remarks>
		/// 半透明の重なったウィンドウが表示されていると
		/// 下側ウィンドウのコントロールのイベントが反応しないまま放置されるため、
		/// WPFイベント処理を走らせて取りこぼし防止する。
		/// </remarks>
		public static void DoEventAllUI()
		{
			var frame = new DispatcherFrame();
			// The callback is queued at Background priority, below input and rendering. PushFrame
			// therefore keeps processing higher-priority queued work and returns only when this
			// callback sets Continue to false.
			Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(parameter =>
			{
				((DispatcherFrame)parameter).Continue = false;
				return null;
			}), frame);
			Dispatcher.PushFrame(frame);
		}

		/// <summary>
		/// ウィンドウの最小化/最大化ボタンの表示/非表示切り替え。
		/// </summary>
		/// <param name="window">対象ウィンドウ</param>
		/// <param name="isMinButtonEnabled">最小化ボタン有効情報（true=有効/Enable/visible)</param>
		/// <param name="isMaxButtonEnabled">最大化ボタン有効情報（true=有効/Enable/visible)</param>
		public static void SetMinMaxButton(Window window, bool isMinButtonEnabled, bool isMaxButtonEnabled)
		{
			// The handle is zero until the window's native source exists, so call this from
			// SourceInitialized or later.
			IntPtr hwnd = new WindowInteropHelper(window).Handle;
			int currentSetting = GetWindowLong(hwnd, GWL_STYLE);

			if (isMinButtonEnabled == true)
			{
				currentSetting = currentSetting | WS_MINIMIZEBOX;
			}
			else
            {
				// Clearing uses AND with the complement, so removing 0x20000 leaves every other
				// style bit unchanged.
				currentSetting = currentSetting & ~WS_MINIMIZEBOX;
			}

			if (isMaxButtonEnabled == true)
			{
				currentSetting = currentSetting | WS_MAXIMIZEBOX;
			}
			else
            {
				currentSetting = currentSetting & ~WS_MAXIMIZEBOX;
			}
			// The style is written back whole, so only the two button bits differ from what was
			// read.
			SetWindowLong(hwnd, GWL_STYLE, currentSetting);
		}
	}
}
