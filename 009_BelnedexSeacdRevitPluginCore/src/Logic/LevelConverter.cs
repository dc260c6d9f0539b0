/*
 * Passes a Revit document's levels, ordered by RevitUtilities.GetOrderedLevels, to a level import
 * view bound to the Seacd document held by a SefrDocument. CanExecute gates the run: both
 * documents given to the constructor must be non-null and the start type must be
 * Revit_Current_Different; Execute does not check them itself.
 */
using Autodesk.Revit.DB;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Command;
using log4net;
using System.Reflection;
using AlriDex.Common;
using System.Collections.Generic;
using AlriDex.Revit.Logic;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// Revit→Seacd変換モジュール。/Revit用
    /// </summary>
    public class LevelConverter
    {
        private Autodesk.Revit.DB.Document revitDocument;
        private SefrDocument sefrDocument;

        /// <summary>
        /// 引数で初期化
        /// </summary>
        /// <param name="revitDocument"></param>
        /// <param name="sefrDocument"></param>
        public LevelConverter(Autodesk.Revit.DB.Document revitDocument, SefrDocument sefrDocument)
        {
            this.revitDocument = revitDocument;
            this.sefrDocument = sefrDocument;
        }

        

        
        #region 実行

        /// <summary>
        /// 実行可能判定
        /// </summary>
        /// <returns></returns>
        public bool CanExecute(Root.AppStartTypes startType)
        {
            //Revit依存
            if (this.revitDocument == null || this.sefrDocument == null) { return false; }
            // Any other start type returns false even when both documents are present.
            return startType == Root.AppStartTypes.Revit_Current_Different;
        }


        /// <summary>
        /// 実行
        /// </summary>
        public void Execute()
        {
            // Start and end log entries bracket the view call; if it throws, the end entry is not
            // written.
            logger.Info(LogUtilities.GetStartLog(""));

            IList<Level> levels = RevitUtilities.GetOrderedLevels(this.revitDocument);
            ViewCommands.ShowLevelImportView(this.sefrDocument.SeacdDocument, levels);

            logger.Info(LogUtilities.GetEndLog(""));
        }
        #endregion

        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
