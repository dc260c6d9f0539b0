/*
 * Runs as a Revit external event that loads the Revit document's data into SeACD when SeACD opens.
 * In one guarded block it stops when there is no Revit document, no live link or an invalid
 * document. It rejects data whose format version is below Version1_0_1_0, and in that case hides
 * the main view. Otherwise it runs the version-up conversions in one transaction and
 * FromRevitLogic.Convert in a second. It then updates the SeACD document, marks the first open as
 * done and shows the Revit work view.
 */
using System;
using System.Reflection;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Belnedex.Seacd.Logic;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.View;
using AlriDex.Common;
using AlriDex.Revit.Model;
using AlriDex.WPF;
using log4net;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// ExApplicationへの変換する処理を行います。
    /// </summary>
    public class OpenSeacdExternalEvent : IExternalEventHandler
    {
        /// <summary>
        /// ロガー
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// イベント実行処理
        /// </summary>
        /// <param name="app"></param>
        public void Execute(UIApplication app)
        {
            logger.Info(LogUtilities.GetStartLog("UIApplication:{0}", app));

            ExceptionUtilities.Try(() =>
            {
                // Revitドキュメントが無い場合は処理終了
                if (Application.RevitDocument == null) { return; }

                // 既にリンク状態が無くなっている場合は処理終了
                if (!Application.CanLinkToRevit)
                {
                    // Title is read only after the null check above, so this guard relies on that
                    // order.
                    MessageBoxUtility.MessageBox(StringUtilities.GetMessage(RevitMessage.起動処理_非同期ファイル, Application.RevitDocument.Title), string.Empty);
                    return;
                }
                // IsValidObjectがfalseの場合も処理終了
                if (!Application.RevitDocument.IsValidObject) { return; }

                // It defaults to true, so data without Information or FormatVersion counts as
                // openable.
                var canOpen = true;

                ExceptionUtilities.Try(() =>
                {
                    logger.Info(SefrDocument.Current.SeacdDocument.Information?.FormatVersion);
                    if (SefrDocument.Current.SeacdDocument.Information?.FormatVersion != null)
                    {
                        // ベータ版ファイルの場合はfalseにする
                        canOpen = SefrDocument.Current.SeacdDocument.Information.FormatVersion >= Belnedex.Seacd.Model.Project.Version1_0_1_0;
                    }
                }
                );

                if (!canOpen)
                {
                    // On this path no transaction starts and the Revit document is left unchanged.
                    MessageBoxUtility.MessageBox(StringUtilities.GetMessage(SefrMessageConstants.ベータ版保存データ), Application.Title);

                    // メインウィンドウを非表示にする。
                    MainView.Current.Hide();
                    SefrUtilities.ClearSeACDViewers();
                    logger.Info("Beta Version Data");
                    return;
                }

                using (var tran = new Transaction(Application.RevitDocument, StringUtilities.GetMessage(RevitMessage.トランザクション_ToApplication_開始, RevitMessage.製品名_SeACD)))
                {
                    tran.Start();

                    try
                    {
                        // Captured before any conversion runs, so RevitFileVersionUpForOldVersion
                        // receives the version as read before ProjectFileVersionUp.
                        var oldVersion = SefrDocument.Current.SeacdDocument.Information?.FormatVersion;

                        var result = ProjectFileVersionUp.Convert(SefrDocument.Current.SeacdDocument);
                        // The non-short-circuit |= makes all three conversions run; result is true
                        // if any of them returns true.
                        result |= RevitFileVersionUpForOldVersion.Convert(SefrDocument.Current.SeacdDocument, oldVersion, Application.RevitDocument);
                        result |= RevitFileVersionUp.Convert(SefrDocument.Current, Application.RevitDocument);

                        var tranStatus = tran.Commit();
                        // The completion message appears only when the commit succeeded and some
                        // conversion returned true.
                        if (tranStatus == TransactionStatus.Committed && result)
                        {
                            MessageBoxUtility.MessageBox(StringUtilities.GetMessage(SefrMessageConstants.コンバート完了), Application.Title);
                        }
                        logger.DebugFormat("TransuctionStatus:{0}", tranStatus);
                    }
                    catch (Exception ex)
                    {
                        ex.DebugException("■■■Exception Information■■■\r\n");
                        // Rolling back and rethrowing leaves the lambda, so the second
                        // transaction, Update, OnOpened and the window display are skipped.
                        tran.RollBack();
                        throw;
                    }
                }

                // Because this is a separate transaction, a committed version-up stays in the
                // document even if FromRevitLogic.Convert fails and this one rolls back.
                using (var tran = new Transaction(Application.RevitDocument, StringUtilities.GetMessage(RevitMessage.トランザクション_ToApplication_開始, RevitMessage.製品名_SeACD)))
                {
                    tran.Start();

                    try
                    {
                        FromRevitLogic.Convert(Application.RevitDocument, SefrDocument.Current);

                        var tranStatus = tran.Commit();
                        logger.DebugFormat("TransuctionStatus:{0}", tranStatus);
                    }
                    catch (Exception ex)
                    {
                        ex.DebugException("■■■Exception Information■■■\r\n");
                        tran.RollBack();
                        throw;
                    }
                }

                // ドキュメントを更新する。
                SefrDocument.Current.SeacdDocument.Update();

                // 最初の起動の取り込みは済んだので、以後の連携では行わない。
                Root.Current.OnOpened();

                // Reached only when both transactions finished without an exception.
                SefrUtilities.ShowWindowFromWorkViewKey(ModelConstants.WorkViewKeys.Revit);
            }
            );

            logger.Info(LogUtilities.GetEndLog("UIApplication:{0}", app));
        }

        /// <summary>
        /// イベント名を取得します。
        /// </summary>
        /// <returns></returns>
        public string GetName()
        {
            return "OpenSeacd Event";
        }
    }
}
