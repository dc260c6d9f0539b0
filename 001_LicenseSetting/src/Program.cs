/*
 * Loads the configuration, then runs the license form either as an interactive window or, when
 * "/u" is the first argument, as a windowless unregister step. The outcome becomes the process
 * exit code.
 */
using System;
using System.Windows.Forms;

namespace Belnedex.LicenseSetting
{
    /// <summary>
    /// アプリケーションのメインエントリポイントクラス
    /// </summary>
    static class Program
    {
        /// <summary>
        /// アプリケーションの戻りの種類
        /// </summary>
        public enum ExitCode
        {
            /// <summary>
            /// 正常終了
            /// </summary>
            Completed = 0,
            /// <summary>
            /// 中止終了 
            /// </summary>
            Cancel,
            /// <summary>
            /// アンインストール
            /// </summary>
            Uninstall,
            /// <summary>
            /// ライセンス登録解除せずにアンインストール 
            /// </summary>
            NotDeleteLisence_Uninstall,
            /// <summary>
            /// アンインストール中止終了 
            /// </summary>
            CancelUninstall
        };

        /// <summary>
        /// 実行モードの種類
        /// </summary>
        public enum ModeTypes
        {
            /// <summary>
            /// Default mode: the form runs as a normal window.
            /// </summary>
            None = 0,
            /// <summary>
            /// サーバー登録解除のみ行うモード
            /// </summary>
            Unregist
        };

        /// <summary>
        /// オンラインライセンス登録削除モード
        /// </summary>
        private const string UnregistModeCommand = "/u";

        /// <summary>
        /// アプリケーションの主エントリ ポイントです。
        /// </summary>
        [STAThread]
        static int Main()
        {
            // Cancel (1) is returned unless a later step sets another code, which includes a
            // config that fails to load.
            ExitCode exitCode = ExitCode.Cancel;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            //設定ファイル
            ConfigEntry configEntry = new ConfigEntry();

            if (!configEntry.Load()) {
                return (int)exitCode;
            }
            //--------------------------------------------------------------------
            //コマンドライン解析
            ModeTypes modeType = ModeTypes.None;
            // Element 0 is the program path, so args[1] is the first real argument; the match is
            // exact and case-sensitive, so "/U" runs the normal mode.
            string[] args = Environment.GetCommandLineArgs();
            if (args.Length > 1) {
                if (args[1] == UnregistModeCommand) {
                    modeType = ModeTypes.Unregist;
                }
            }
            //mainFormのインスタンスを Run に渡さない場合は、
            //アプリケーションのメッセージ ループを開始しないので
            //明示的に閉じる必要がある
            MainForm mainForm = new MainForm(configEntry);

            if (modeType == ModeTypes.Unregist) {
                //オンライン登録解除モード
                mainForm.TryServerUnregist();
                // No message loop runs in this branch, so the exit code comes from the form's
                // ReturnExitCode instead of its DialogResult.
                exitCode = mainForm.ReturnExitCode;
            } else {                
                //メインメッセージ ループを実行
                Application.Run(mainForm);

                // Any result but OK, such as closing the window, keeps Cancel.
                if (mainForm.DialogResult == DialogResult.OK) {
                    exitCode = ExitCode.Completed;
                }
            }
            // Disposed explicitly in both branches, because the unregister branch never shows the
            // form and nothing else closes it.
            mainForm.Dispose();
            mainForm = null;
            return (int)exitCode;
        } //Main

    } //class Program

}
