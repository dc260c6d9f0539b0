using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using AlriDex.Common;
using Belnedex.Brarerex.AcLoad.Common;

namespace Belnedex.Brarerex.AcLoad.Main
{
    /// <summary>
    /// アプリケーション全体で共有する状態とプロセス操作
    /// </summary>
    public class Root
    {
        #region プロパティ

        /// <summary>
        /// 表示中のメインウィンドウ
        /// </summary>
        public static MainWindow CurrentMainWindow { get; set; }

        /// <summary>
        /// ライセンス管理 (起動処理で設定する)
        /// </summary>
        public static LicenseManager LicenseManager { get; set; }

        /// <summary>
        /// ログの出力先フォルダ
        /// </summary>
        public static string LogsDirPath => Path.Combine(Constant.AppUserDataPath, "log");

        #endregion

        #region プロセス

        /// <summary>
        /// 先に起動している同じプログラムのプロセスを返します。無ければ null を返します。
        /// </summary>
        public static Process GetPreviousProcess()
        {
            if (!PluginManager.Current.CallCanExecute(MethodBase.GetCurrentMethod()))
            {
                return null;
            }

            var current = Process.GetCurrentProcess();
            return Process.GetProcessesByName(current.ProcessName).FirstOrDefault(p => p.Id != current.Id);
        }

        /// <summary>
        /// ウィンドウタイトルに指定の文字列を含む、同じプログラムの他のプロセスを返します。
        /// </summary>
        /// <param name="title">タイトルに含まれる文字列</param>
        public static Process[] GetProcessesByWindowTitle(string title)
        {
            var current = Process.GetCurrentProcess();
            return Process.GetProcessesByName(current.ProcessName)
                .Where(p => p.Id != current.Id && p.MainWindowTitle.Contains(title))
                .ToArray();
        }

        /// <summary>
        /// 指定のウィンドウを元のサイズに戻して前面に表示します。
        /// </summary>
        /// <param name="hWnd">ウィンドウハンドル</param>
        public static void WakeupWindow(IntPtr hWnd)
        {
            if (IsIconic(hWnd))
            {
                ShowWindowAsync(hWnd, SW_RESTORE);
            }
            SetForegroundWindow(hWnd);
        }

        #endregion

        #region Win32

        private const int SW_RESTORE = 9;

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);

        #endregion
    }
}
