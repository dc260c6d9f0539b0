/*
 * Rebuilds the mapping between Seacd appliances and Revit family instances. It resets
 * ApplianceFamilyMap.Current, runs an ApplianceSynchronizer over the Seacd project, then registers
 * linked family instances through FamilyInstanceGenerator. Unlike ApplianceConverter, it downloads
 * nothing, sets no offset and deletes no elements. CanExecute should be checked before Execute.
 */
using Autodesk.Revit.DB;
using Belnedex.Seacd.Model;
using AlriDex.Common;
using log4net;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// 各種ファミリをSefrDocumentからElementIdMapを使って同期。
    /// 未作成のファミリはダウンロードしてリンクファミリから作成
    /// </summary>
    public class FamilyConverter
    {
        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private Autodesk.Revit.DB.Document revitDocument;
        private Document.Model.SefrDocument sefrDocument;

        public FamilyConverter(Autodesk.Revit.DB.Document revitDocument, Document.Model.SefrDocument sefrDocument)
        {
            this.revitDocument = revitDocument;
            this.sefrDocument = sefrDocument;
        }

        public bool CanExecute()
        {
            if (revitDocument == null || sefrDocument == null) return false;
            return true;
        }

        /// <summary>
        /// RevitにSefrDocumentを同期し、ダウンロードして作成したファミリをリンクファミリで登録する処理。
        /// </summary>
        public void Execute()
        {
            logger.Info(LogUtilities.GetStartLog(""));
            #region 古いレコードを見るとき、
            // Init runs before the synchronizer, so the sync starts from the state Init sets
            // rather than from entries left by an earlier run.
            Model.ApplianceFamilyMap.Current.Init();
            ApplianceSynchronizer syncronizer = new ApplianceSynchronizer(revitDocument, sefrDocument.SeacdDocument);
            syncronizer.Execute();
            #endregion
            FamilyInstanceGenerator generater = new FamilyInstanceGenerator(revitDocument, sefrDocument.SeacdDocument);
            // Registration runs after the sync, so it works on the map the synchronizer has just
            // filled.
            generater.RegisterLinkedFamilyInstances();
 
     
            logger.Info(LogUtilities.GetEndLog(""));
        }
    }
}
