using Microsoft.Win32;
using System;
using System.Windows.Forms;

namespace AlriDex.WPF
{
    /// <summary>
    /// 指定した親ウィンドウから 参照 : FolderBrowserDialog クラスを作成して返します。
    /// </summary>
    public class FolderBrowserDialog : Microsoft.Win32.CommonDialog
    {
        /// <summary>
        /// ダイアログ ボックスの上部に表示される説明文を取得または設定します。
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 操作するフォルダのルート フォルダを、列挙型の値の 1 つに設定します。
        /// </summary>
        public Environment.SpecialFolder RootFolder { get; set; }
        /// <summary>
        /// 操作する初期選択フォルダを取得または設定します。
        /// </summary>
        public string SelectedPath { get; set; }
        /// <summary>
        /// [新しいフォルダ] ボタンをダイアログ ボックスに含む必要がある場合は true。それ以外の場合は false。この値の初期値は true です。
        /// </summary>
        public bool ShowNewFolderButton { get; set; }

        /// <summary>
        /// 指定した親ウィンドウから 参照 : FolderBrowserDialog クラスを作成して返します。
        /// </summary>
        public FolderBrowserDialog()
        {
            // Starts from the same defaults that Reset restores, so a new instance and a reset
            // instance behave alike.
            this.Reset();
        }

        /// <summary>
        /// ダイアログ ウィンドウを、内部的に保持している .NET Framework FolderDialog インスタンスのプロパティに設定された値にリセットします。
        /// </summary>
        public override void Reset()
        {
            // Set as the default to match the .NET Framework dialog
            this.Description = string.Empty;
            this.RootFolder = Environment.SpecialFolder.Desktop;
            this.SelectedPath = string.Empty;
            this.ShowNewFolderButton = true;
            return;
        }

        /// <summary>
        /// 続いて実行するフォルダ参照ダイアログを実行します。
        /// </summary>
        /// <param name="hwndOwner">Win32Window ウィンドウに対するハンドル。</param>
        /// <returns></returns>
        protected override bool RunDialog(IntPtr hwndOwner)
        {
            // A new WinForms dialog is created and disposed on every run. The values set on this
            // wrapper are copied into it each time.
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                dialog.Description = this.Description;
                dialog.RootFolder = this.RootFolder;
                dialog.SelectedPath = this.SelectedPath;
                dialog.ShowNewFolderButton = this.ShowNewFolderButton;

                // The raw owner handle from the WPF CommonDialog is wrapped as IWin32Window, so
                // the WinForms dialog opens owned by the calling window.
                DialogResult result = dialog.ShowDialog(new Win32Window(hwndOwner));

                // Cancel, or any result other than OK, leaves SelectedPath unchanged and reports
                // false to ShowDialog.
                if (result != System.Windows.Forms.DialogResult.OK)
                {
                    return false;
                }

                // The chosen path is copied back only on OK, so callers read the result from
                // SelectedPath.
                this.SelectedPath = dialog.SelectedPath;
                return true;
            }
        }

        /// <summary>
        /// Win32Window クラスは、IWin32Window インターフェイスを使用して、Win32 ウィンドウまたはハンドルをパッケージ化します。
        /// </summary>
        class Win32Window : System.Windows.Forms.IWin32Window
        {
            private IntPtr handle;
            /// <summary>
            /// Holds the handle only. Nothing is released when this wrapper goes away.
            /// </summary>
            public Win32Window(IntPtr handle)
            {
                this.handle = handle;
            }

            public IntPtr Handle
            {
                get
                {
                    return this.handle;
                }
            }
        }
    }
}
