/*
 * Runs as a Revit external event that pushes the current SeACD data into the open Revit document
 * and then closes the SeACD side. Inside a guarded block it checks, in order, that the link to
 * Revit still exists, that the Revit document is neither modifiable nor read-only, and that it is
 * a valid object. It then collects a FamilyOffset through ToRevitLogic's dialogs and converts with
 * that same offset. The outcome is recorded in linkResult, and a switch after the block shows the
 * matching message and either hides the main view or redisplays it on cancel.
 */
using System;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Belnedex.CommonEntity;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using Belnedex.Seacd.Revit.Plugin.Core.View;
using Belnedex.Seacd.View;
using AlriDex.Common;
using AlriDex.Revit.Model;
using AlriDex.WPF;
using log4net;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// Revitに変換する処理を行います。
    /// </summary>
    public class CloseSeacdExternalEvent : IExternalEventHandler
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

            // Only the lambda below sets this, and every path through it sets a value.
            SefrConstants.LinkResults linkResult = SefrConstants.LinkResults.None;
            // The lambda returns false for each guard that stops the run, and true for cancel or
            // success; a false from the Try call forces Error whatever the lambda recorded.
            if (!ExceptionUtilities.Try(() =>
                {
                    // 既にリンク状態が無くなっている場合は処理終了
                    if (!Application.CanLinkToRevit)
                    {
                        // The message names the Revit document by its title, so the user can tell
                        // which file lost its link.
                        MessageBoxUtility.MessageBox(StringUtilities.GetMessage(RevitMessage.起動処理_非同期ファイル, Application.RevitDocument.Title), string.Empty);
                        linkResult = SefrConstants.LinkResults.Error;
                        return false;
                    }
                    // save中、open中などシリアライズが出来ない状態の場合は処理終了
                    if (Application.RevitDocument.IsModifiable || Application.RevitDocument.IsReadOnly)
                    {
                        // The document is rejected both while it is modifiable and when it is
                        // read-only, and either case is reported as an Error.
                        MessageBoxUtility.MessageBox(StringUtilities.GetMessage(RevitMessage.同期処理_中止_ファイル, RevitMessage.製品名_SeACD), string.Empty);
                        linkResult = SefrConstants.LinkResults.Error;
                        return false;
                    }
                    // IsValidObjectがfalseの場合も処理終了
                    if (!Application.RevitDocument.IsValidObject)
                    {
                        // No specific message is shown here, unlike the two guards above; the
                        // switch still shows the generic error message.
                        linkResult = SefrConstants.LinkResults.Error;
                        return false;
                    }
                    // The dialogs fill this instance and Convert reads it, so the same object must
                    // be passed to both calls.
                    FamilyOffset familyOffset = new FamilyOffset();
                    if (!ToRevitLogic.ShowDialgs(Application.RevitDocument, SefrDocument.Current, familyOffset))
                    {
                        // Backing out of the dialogs returns true, so the Try result does not turn
                        // a cancel into Error.
                        linkResult = SefrConstants.LinkResults.Cancel;
                        return true;
                    }
                    // OK is recorded before Convert runs; after this point, only a false Try
                    // result changes the outcome, to Error.
                    linkResult = SefrConstants.LinkResults.OK;
                    ToRevitLogic.Convert(Application.RevitDocument, SefrDocument.Current, familyOffset);
                    return true;
                }))
            {
                linkResult = SefrConstants.LinkResults.Error;
            }

            // OK, Error and None all end through endToRevit, which hides the main view; only
            // Cancel keeps the user in the SeACD view.
            switch (linkResult)
            {
                case SefrConstants.LinkResults.OK:
                    MessageBoxUtility.MessageBox(StringUtilities.GetMessage(RevitMessage.同期処理_成功, "Revit"), string.Empty);
                    endToRevit();
                    break;
                case SefrConstants.LinkResults.Error:
                    MessageBoxUtility.MessageBox(StringUtilities.GetMessage(RevitMessage.同期処理_エラー, "Revit"), string.Empty);
                    endToRevit();
                    break;
                case SefrConstants.LinkResults.Cancel:
                    MessageBoxUtility.MessageBox(StringUtilities.GetMessage(RevitMessage.同期処理_キャンセル), string.Empty);
                    ToRevitLogic.RedisplaySeacdView();
                    break;
                default:
                    endToRevit();
                    break;
            }

            logger.Info(LogUtilities.GetEndLog("UIApplication:{0}", app));
        }

        /// <summary>
        /// Reads the main view's placement before hiding it, stores it as JSON under the key
        /// "MainView_Placement" and saves the config file. It then shows the Revit work view.
        /// </summary>
        private static void endToRevit()
        {
            var Placement = EntityBase.SerializeJson(MainView.Current.GetPlacement());
            AppConfig.Current.SetValue(typeof(MainView).Name + "_Placement", Placement);
            AppConfig.Current.SaveFile();
            SefrUtilities.ShowWindowFromWorkViewKey(ModelConstants.WorkViewKeys.Revit);
            MainView.Current.Hide();
        }

        /// <summary>
        /// イベント名を取得します。
        /// </summary>
        /// <returns></returns>
        public string GetName()
        {
            return "CloseSeacd Event";
        }
    }
}
