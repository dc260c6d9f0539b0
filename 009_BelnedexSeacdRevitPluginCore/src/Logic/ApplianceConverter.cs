/*
 * Keeps appliance family instances in a Revit document in step with the appliances of a Seacd
 * project. Execute first syncs element ids, then runs the family downloader, then generates family
 * instances with the configured offset. Last, it deletes Revit elements whose appliance no longer
 * exists in the project. The steps share state through the static ApplianceFamilyMap.Current,
 * whose DeleteApplianceInstanceIds collection gathers the keys to remove. Callers check CanExecute
 * before Execute, because Execute reads sefrDocument.SeacdDocument without a null check.
 */
using Autodesk.Revit.DB;
using AlriDex.Common;
using log4net;
using System.Collections.Generic;
using System.Linq;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using Belnedex.Seacd.Model;
using AlriDex.Revit;
using AlriDex.Revit.Model;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// 各種ファミリをSefrDocumentからElementIdMapを使って同期。
    /// 未作成のファミリはダウンロードしてリンクファミリから作成
    /// </summary>
    public class ApplianceConverter
    {
        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private Autodesk.Revit.DB.Document revitDocument;
        private Document.Model.SefrDocument sefrDocument;
        private Model.FamilyOffset familyOffset;

        public ApplianceConverter(Autodesk.Revit.DB.Document revitDocument, Document.Model.SefrDocument sefrDocument, Model.FamilyOffset familyOffset)
        {
            this.revitDocument = revitDocument;
            this.sefrDocument = sefrDocument;
            this.familyOffset = familyOffset;
        }

        /// <summary>
        /// Returns false when either document is missing. Only the two documents are checked;
        /// familyOffset may still be null.
        /// </summary>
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
            // The steps run in a set order: id sync, download, generation, then deletion. Deletion
            // comes last, after all new instances are generated.
            ApplianceSynchronizer.SyncElementIds(revitDocument, sefrDocument.SeacdDocument);
            DummyFamilyDownloader dlder = new DummyFamilyDownloader();
            dlder.Execute();
            FamilyInstanceGenerator generater = new FamilyInstanceGenerator(revitDocument, sefrDocument.SeacdDocument);
            // The offset is set before generater.Execute runs, so the generated instances are
            // placed with it.
            generater.SetFamilyOffset(familyOffset);
            generater.Execute();
            DeleteUnlinkedFamilyInstances(revitDocument, sefrDocument.SeacdDocument);
            #endregion
            logger.Info(LogUtilities.GetEndLog(""));
        }

        // Seacdで削除された設備の要素を削除します。
        private void DeleteUnlinkedFamilyInstances(Autodesk.Revit.DB.Document revitDocument, Project seacdDocument)
        {
            List<ElementKeySet> deleteElements = new List<ElementKeySet>();

            // This is a left outer join. An instance whose ApplianceInfoUid matches no AppInfo Uid
            // gets a null app, and the where clause keeps only those orphans. Example: instances
            // point to A and B, AppInfos hold only A, so only B's instance is selected.
            var appInstances = from appInstance in ApplianceFamilyMap.Current.ApplianceInstances
                               join app in seacdDocument.ApplianceContainer.AppInfos on appInstance.ApplianceInfoUid equals app.Uid into aic
                               from app in aic.DefaultIfEmpty()
                               where app == null
                               select new { AppInstance = appInstance, ApplianceInfo = app };


            deleteElements.AddRange(appInstances.Select(item => item.AppInstance.Element));

            foreach (var item in deleteElements)
            {
                // The shared list is not cleared here, so keys added earlier or by other code are
                // also handled in the loop below.
                ApplianceFamilyMap.Current.DeleteApplianceInstanceIds.Add(item);
            }

            foreach (var id in ApplianceFamilyMap.Current.DeleteApplianceInstanceIds.Select(elementKey => new ElementId(elementKey.Id)))
            {
                // GetElement returns null for ids that are already gone, so such keys are skipped
                // instead of being passed to Delete. Delete changes the document, so Revit
                // requires an open transaction around this call.
                if (revitDocument.GetElement(id) != null)
                {
                    revitDocument.Delete(id);
                }
            }
        }
    }
}
