using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.View;
using AlriDex.Common;
using log4net;
using System.Reflection;
using System.Windows.Input;

namespace Belnedex.Seacd.Revit.Plugin.Core.Command
{
    /// <summary>
    /// Revit から起動した SeACD のアプリケーションに関するコマンド
    /// </summary>
    public static class AppCommands
    {
        #region フィールド
        /// <summary>
        /// ロガー
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 終了確認メッセージを出さずに SeACD を終了する (画面を隠し、Revit との連携を解く)
        /// </summary>
        public static ICommand ExitWithoutShowCloseMassage { get; } = new DelegateCommand(() => true, ExitWithoutShowCloseMassageExecute);

        #endregion

        #region DelegateCommand

        /// <summary>
        /// 終了確認メッセージを出さずに終了するコマンドの実行メソッド
        /// </summary>
        private static void ExitWithoutShowCloseMassageExecute()
        {
            logger.Info(LogUtilities.GetStartLog());

            // 開かれているウィンドウを片づけて SeACD 画面を非表示
            Logic.SefrUtilities.ClearSeACDViewers();
            MainView.Current?.Hide();

            // 編集中のデータと Revit ドキュメントの連携を解く
            SefrDocument.Current = null;
            Application.RevitDocument = null;
            Application.CanLinkToRevit = false;

            logger.Info(LogUtilities.GetEndLog());
        }

        #endregion
    }
}
