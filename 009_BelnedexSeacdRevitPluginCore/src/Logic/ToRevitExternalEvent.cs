/*
 * Runs as a Revit external event that pushes the current SeFR document into the active Revit
 * document and then reads Revit back into the SeACD side. Execute shows the dialogs with a fresh
 * FamilyOffset and converts into Revit only if the dialogs are accepted. It then maps the outcome
 * to a message box and finishes with FromRevitLogic.Convert and a SeacdDocument update, whichever
 * outcome occurred.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using AlriDex.Common;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Model;
using AlriDex.WPF;
using System;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// SeACDからRevitへ反映させるための外部のイベント。
    /// </summary>
    public class ToRevitExternalEvent : IExternalEventHandler
    {
        /// <summary>
        /// The logger of this class.
        /// </summary>
        private static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// イベントを実行する。
        /// </summary>
        /// <param name="app">アプリケーション。</param>
        public void Execute(UIApplication app)
        {
            logger.Info(LogUtilities.GetStartLog("UIApplication:{0}", app));

            // 結果
            var linkResult = SefrConstants.LinkResults.OK;
            // 処理
            if (!ExceptionUtilities.Try(() =>
                {
                    // The same FamilyOffset instance is passed to both the dialogs and Convert, so
                    // whatever the dialogs set on it reaches the conversion.
                    var familyOffset = new FamilyOffset();

                    // ダイアログ表示
                    if (!ToRevitLogic.ShowDialgs(app.ActiveUIDocument.Document, SefrDocument.Current, familyOffset))
                    {
                        ToRevitLogic.RedisplaySeacdView();
                        linkResult = SefrConstants.LinkResults.Cancel;
                        return true;
                    }

                    // The result is set to Ng before Convert runs. It stays Ng when Convert
                    // completes, and the switch reports that case with the success message; it
                    // becomes Error when ExceptionUtilities.Try returns false.
                    linkResult = SefrConstants.LinkResults.Ng;
                    // Revitへ反映する。
                    ToRevitLogic.Convert(app.ActiveUIDocument.Document, SefrDocument.Current, familyOffset);

                    return true;
                }))            
            { 
                linkResult = SefrConstants.LinkResults.Error;
            }

            // 終了画面
            switch(linkResult)
            {
                case SefrConstants.LinkResults.Ng:
                    MessageBoxUtility.MessageBox(RevitMessage.同期処理_成功.GetMessage("Revit"));
                    break;

                case SefrConstants.LinkResults.Error:
                    MessageBoxUtility.MessageBox(RevitMessage.同期処理_エラー.GetMessage("Revit"));
                    break;

                case SefrConstants.LinkResults.Cancel:
                    MessageBoxUtility.MessageBox(RevitMessage.同期処理_キャンセル.GetMessage());
                    ToRevitLogic.RedisplaySeacdView();
                    break;
            }

            // Seacdへ反映する。
            // Revit側でParameter.Formulaで値を取っているため、更新が反映されないため一度SeACDへ反映する。
            FromRevitLogic.Convert(app.ActiveUIDocument.Document, SefrDocument.Current);
            SefrDocument.Current.SeacdDocument.Update();
            logger.Info(LogUtilities.GetEndLog("UIApplication:{0}", app));
        }

        /// <summary>
        /// イベント名。
        /// </summary>
        /// <returns>イベント名。</returns>
        public string GetName()
        {
            return "ToRevit Event";
        }
    }
}
