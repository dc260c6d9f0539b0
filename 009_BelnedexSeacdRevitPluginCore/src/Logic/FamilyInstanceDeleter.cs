/*
 * Finds appliance infos in the Seacd project that have more placed instances in the current
 * appliance family map than their expected count. It collects those infos as deletion candidates
 * and reports whether any exist. ShouldShowDialog fills the candidate list that
 * DeleteApplianceInfoList then yields.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic {
    public class FamilyInstanceDeleter {

        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        Autodesk.Revit.DB.Document revitDocument;
        Project seacdDocument;
        private IList<ApplianceInfo> deleteApplianceInfoList;

        public FamilyInstanceDeleter(Autodesk.Revit.DB.Document revitDocument, Project seacdDocument) {
            this.revitDocument = revitDocument;
            this.seacdDocument = seacdDocument;
            this.deleteApplianceInfoList = new List<ApplianceInfo>();
        }

        /// <summary>
        /// Yields from the internal list, so callers cannot change it; it stays empty until
        /// ShouldShowDialog adds entries.
        /// </summary>
        public IEnumerable<ApplianceInfo> DeleteApplianceInfoList {
            get {
                foreach (ApplianceInfo deleteApplianceInfo in this.deleteApplianceInfoList) {
                    yield return deleteApplianceInfo;
                }
            }
        }

        public bool ShouldShowDialog() {
            var AppInfos = seacdDocument.ApplianceContainer.AppInfos;

            var map = ApplianceFamilyMap.Current;
            var instances = map.ApplianceInstances;
            // Grouping by ApplianceInfoUid makes each group's size the placed instance count for
            // one info.
            var appInstanceCountByAppInfo = from item in instances
                                            group item by item.ApplianceInfoUid into f select f;
            // The inner join drops placed groups without a matching project info, and infos with
            // nothing placed.
            var candidate = appInstanceCountByAppInfo.Join(
                AppInfos,
                f => f.Key,
                app => app.Uid,
                (appInstances, app) => {
                    // Surplus is placed minus expected: 5 placed with Count 3 gives DeleteCount 2.
                    return new { ApplianceInfo = app,  DeleteCount = appInstances.Count() - (int)app.Count.Value };
                });

            // An info with Count 0 is excluded even when instances exist.
            var ret = from item in candidate
                      where item.DeleteCount > 0 &&
                      item.ApplianceInfo.Count > 0
                      select item.ApplianceInfo;

            List<ApplianceInfo> candidateList = ret.ToList();
            logger.Debug("Expected Count:" + candidateList.Count.ToString());
            foreach (var item in candidateList) {
                this.deleteApplianceInfoList.Add(item);
            }
            return this.deleteApplianceInfoList.Any();
        }
    }
}
