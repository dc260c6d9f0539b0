/*
 * Resolves manufacturer appliance families. The appliance's model number and the building's power
 * supply frequency select an entry in the master maker family map. That entry's family file name
 * is used both to find an already loaded family by name and to build the local path of the file to
 * load. Generate loads that file into the Revit document, and UpdateEveryTime syncs ids between
 * the loaded family and the appliance's selection info. The first-time update and the installation
 * type have no maker-specific behaviour.
 */
using System;
using System.Linq;
using System.Reflection;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using AlriDex.Revit.Logic;
using static AlriDex.Revit.Model.RevitParams;
using AlriDex.Common;

using log4net;

using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Model;

using Belnedex.Seacd.Model;
using Document = Autodesk.Revit.DB.Document;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// Maker設備のロードするファミリを生成クラス
    /// </summary>
    public class MakerFamilyGenerator : FamilyGenerator
    {
        /// <summary>
        /// ロガー
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="seacdDocument"> seacdドキュメント </param>
        /// <param name="revitDocument"> revitドキュメント </param>
        public MakerFamilyGenerator(Project seacdDocument, Autodesk.Revit.DB.Document revitDocument)
            : base(seacdDocument, revitDocument)
        {
        }

        /// <summary>
        /// 設備情報からファミリを返却する
        /// </summary>
        /// <param name="roomApplianceInfo"> 設備情報。 </param>
        /// <returns> ファミリ。 </returns>
        public override Family GetElement(ApplianceInfo applianceInfo)
        {
            // An appliance with no map entry has no maker family, so the result is null.
            ModelNumberFamilyMap modelNumberFamilyFileMap = this.GetModelNumberFamilyMap(applianceInfo);
            if (modelNumberFamilyFileMap == null) return null;

            // Matching is by exact name equality with the mapped file name, so the loaded family
            // must carry exactly that name.
            var family = this.RevitDocument.GetFamilies()
                .FirstOrDefault(x => x.Name == modelNumberFamilyFileMap.FamilyFile);

            return family;
        }

        /// <summary>
        /// 設備情報からファミリを生成する
        /// </summary>
        /// <param name="roomApplianceInfo"> 設備情報。 </param>
        /// <returns> ファミリ </returns>
        public override Family Generate(ApplianceInfo applianceInfo)
        {
            // This value is set through the out parameter inside the delegate, so the result is
            // whatever TryLoadFamily left there.
            Family resultFamily = null;

            ExceptionUtilities.Try(() => {
                ModelNumberFamilyMap modelNumberFamilyFileMap = this.GetModelNumberFamilyMap(applianceInfo);
                SefrMaster.ToMakerKey(this.SeacdDocument.ApplianceContainer.SelectionInfos.TryItem(applianceInfo.SelectionInfoUid).MakerUid);

                MakerFamilyDownloader downloader = new MakerFamilyDownloader();
                // No download happens here; the load reads whatever file sits at this local
                // download path.
                IFile localFile = downloader.GetLocalDownloadPath(modelNumberFamilyFileMap.FamilyFile);

                // This makes sure the target folder exists before the load is attempted.
                if (!System.IO.Directory.Exists(localFile.FolderPath))
                {
                    System.IO.Directory.CreateDirectory(localFile.FolderPath);
                }

                // A false result is logged as already loaded, and the delegate then reports false.
                if (this.RevitDocument.TryLoadFamily(localFile.FullPath, out resultFamily))
                {
                    logger.Debug("Path: " + localFile.FullPath);
                    logger.Info(LogUtilities.GetEndLog("Family loaded: {0}", resultFamily.Name));
                }
                else
                {
                    logger.Info(LogUtilities.GetEndLog("Family has already loaded: {0}", localFile.Name));
                    return false;
                }

                return true;
            });
            return resultFamily;
        }

        /// <summary>
        /// 一度のみの書き換え
        /// </summary>
        /// <param name="element">ファミリ</param>
        /// <param name="roomApplianceInfo">設備情報</param>
        public override void UpdateFirstTimeOnly(Family family, ApplianceInfo applianceInfo)
        {
        }

        /// <summary>
        /// 毎回のみの書き換え
        /// </summary>
        /// <param name="family">ファミリ</param>
        /// <param name="applianceInfo">設備情報</param>
        public override void UpdateEveryTime(Family family, ApplianceInfo applianceInfo)
        {
           if (family == null) return; // family == null はまだロードしていない文脈なので、ここ以降のコードは処理しない。
                         
           // The selection info is looked up by the appliance's selection Uid, and the family's
           // ids are synced from it.
           ApplianceSelectionInfo info = SeacdDocument.ApplianceContainer.SelectionInfos.TryItem(applianceInfo.SelectionInfoUid);
           family.SyncId(info);
        }
        
        /// <summary>
        /// 設定値の取得
        /// </summary>
        /// <param name="selectionInfo"> SEACD機器選定情報 </param>
        /// <returns></returns>
        public InstallationTypes GetInstallationTypes(ApplianceSelectionInfo selectionInfo)
        {
            // Maker appliances always report no installation type.
            return InstallationTypes.None;
        }

        /// <summary>
        /// Returns the per-frequency family entry for the appliance's model number, or null when
        /// the model number is missing from the maker map or no entry matches.
        /// </summary>
        public ModelNumberFamilyMap GetModelNumberFamilyMap(ApplianceInfo appInfo)
        {
            string modelNumber = ConvertUtilities.ConvertToString(appInfo.Spec.GetStringValue(ApplianceSpecItemKeys.ModelNumber));
            if (!SefrMaster.Current.FamilyMap.MakerFamilyMapCollection.Contains(modelNumber))
                return null;

            MakerFamilyMap makerFamilyMap = SefrMaster.Current.FamilyMap.MakerFamilyMapCollection[modelNumber];
            // The spec converts the building's power supply frequency setting to an int. An entry
            // is chosen only when its frequency equals this int and its model number equals the
            // spec's model number.
            int frequensy = appInfo.Spec.ToIntPowerFrequensy(this.SeacdDocument.BuildingInfo.PowerSupplyFrequency);

            // The first match wins, so any later duplicates in the collection are ignored.
            return makerFamilyMap.ModelNumberFamilyMapCollection.FirstOrDefault(x => x.Frequensy == frequensy && x.ModelNumber == modelNumber);
        }
    }
}
