/*
 * Runs as a Revit external event that reads the active Revit document into the current SeACD
 * document. The conversion and the following Update sit between DoRecordServer.BeginRecord and
 * EndRecord, so they are recorded under one entry named by SefrMessageConstants.SeACDへ反映. After
 * that, the main view binding is reset and a success message is shown.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Belnedex.DoRecord;
using Belnedex.Seacd.Logic;
using Belnedex.Seacd.Revit.Document.Model;
using AlriDex.Common;
using AlriDex.Revit.Model;
using AlriDex.WPF;
using System;
using System.Text;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// RevitからSeACDへ反映させるための外部のイベント。
    /// </summary>
    public class ToSeacdExternalEvent : IExternalEventHandler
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

            // ローカルマスターへ登録する。
            var recorder = SefrDocument.Current.SeacdDocument.DoRecordServer.BeginRecord(SefrMessageConstants.SeACDへ反映);
            FromRevitLogic.Convert(app.ActiveUIDocument.Document, SefrDocument.Current);

            // 結果をキャッシュへ登録する。
            SefrDocument.Current.SeacdDocument.Update();
            SefrDocument.Current.SeacdDocument.DoRecordServer.EndRecord(recorder);
            // Called only after EndRecord, so the view is rebound once the recorded changes are
            // complete.
            WorkViewLogic.ResetMainViewBind();

            // Seacdの終了画面を表示する。
            MessageBoxUtility.MessageBox(RevitMessage.同期処理_成功.GetMessage(RevitMessage.製品名_SeACD));
            logger.Info(LogUtilities.GetEndLog("UIApplication:{0}", app));
        }

        /// <summary>
        /// イベント名。
        /// </summary>
        /// <returns>イベント名。</returns>
        public string GetName()
        {
            return "ToSeacd Event";
        }
    }
}
