/*
 * Reads project information from a Revit document into the building info of a SEACD project, then
 * refreshes the client screens. CanExecute allows conversion only when both documents are present
 * and the start type is Tab. Execute shows the design standard view, runs SetToProject, then shows
 * the building info view. SetToProject takes six project values from
 * GetRevitProjectValueDictionary, selects outdoor and indoor conditions from AppConfig uids with
 * fallbacks, and recounts floors by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Model;
using AlriDex.Common;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// Revitの建物情報オブジェクトから、SEACD用建物情報への変換を行うクラスです。
    /// </summary>
    public class BuildingInfoConverter
    {
        /// <summary>
        /// Stores both documents without checking them; null handling is left to CanExecute.
        /// </summary>
        public BuildingInfoConverter(Autodesk.Revit.DB.Document revitDocument, SefrDocument sefrDocument)
        {
            this.revitDocument = revitDocument;
            this.sefrDocument = sefrDocument;
        }

        /// <summary>
        /// 変換可能かどうかを返します。。
        /// </summary>
        public bool CanExecute(Root.AppStartTypes startType)
        {
            // A missing document makes conversion impossible whatever the start type.
            if (this.revitDocument == null || this.sefrDocument == null)
            { return false; }

            // Any start type other than Tab returns false even when both documents exist.
            return (startType == Root.AppStartTypes.Tab);
        }

        /// <summary>
        /// 変換を実行し、メイン画面を表示します。
        /// </summary>
        public void Execute()
        {
            // Execute does not call CanExecute and dereferences sefrDocument directly, so callers
            // check CanExecute first. The design standard view is shown before values are set, and
            // the building info view afterwards so it reflects them.
            logger.Info(
                AlriDex.Common.LogUtilities.GetStartLog(""));

            //クライアント画面の表示
            Command.ViewCommands.ShowDesignStandardView(this.sefrDocument.SeacdDocument);
            
            //プロジェクトの条件値を取得し、反映
            this.SetToProject(this.sefrDocument.SeacdDocument, this.revitDocument);

            //クライアント画面の表示を更新
            Command.ViewCommands.ShowBuildingInfoView(this.sefrDocument.SeacdDocument, true);

            logger.Info(
                AlriDex.Common.LogUtilities.GetEndLog(""));
        }

        #region 建物情報に対する変換処理

        /// <summary>
        /// Local keys for the values dictionary. GetRevitProjectValueDictionary maps each one to a
        /// SefrConstants parameter key.
        /// </summary>
        private enum ParameterKeys
        {
            案件名,
            建物名称,
            所在地,
            建物用途,
            建物構造,
            延床面積,
        }

        /// <summary>
        /// The parameter named sefrDocument is the Project taken from SeacdDocument, not the
        /// SefrDocument field.
        /// </summary>
        private void SetToProject(Belnedex.Seacd.Model.Project sefrDocument, Autodesk.Revit.DB.Document revitDocument)
        {
            logger.Info(
                AlriDex.Common.LogUtilities.GetStartLog("Project:{0}", sefrDocument));

            //値の取得
            var d = this.GetRevitProjectValueDictionary(revitDocument.ProjectInformation);

            //設定
            sefrDocument.BuildingInfo.Subject = ConvertUtilities.ConvertToString(d[ParameterKeys.案件名]);
            // Indexing d cannot miss here, because GetRevitProjectValueDictionary adds every
            // ParameterKeys member. Text values go through ConvertToString, and the floor space
            // through ToDecimal.
            sefrDocument.BuildingInfo.Name = ConvertUtilities.ConvertToString(d[ParameterKeys.建物名称]);
            sefrDocument.BuildingInfo.Address = ConvertUtilities.ConvertToString(d[ParameterKeys.所在地]);
            sefrDocument.BuildingInfo.BuildingUses = ConvertUtilities.ConvertToString(d[ParameterKeys.建物用途]);
            sefrDocument.BuildingInfo.BuildingStructureOther = ConvertUtilities.ConvertToString(d[ParameterKeys.建物構造]);
            sefrDocument.BuildingInfo.TotalFloorSpace = ConvertUtilities.ToDecimal(d[ParameterKeys.延床面積]);

            //外気条件
            Guid outdoorConditionUid = Guid.Empty;
            // If the configured value is missing or unparsable, TryParse leaves Guid.Empty. The
            // lookup then falls back to the first outdoor condition, which is null when the
            // container is empty.
            Guid.TryParse(AppConfig.Current.GetValue("OutdoorConditionSelectedUid"), out outdoorConditionUid);
            var outdoorCondition = sefrDocument.BuildingInfo.OutdoorConditionMasterContainer.Items.TryItem(outdoorConditionUid);
            if (outdoorCondition == null)
            {
                outdoorCondition = sefrDocument.BuildingInfo.OutdoorConditionMasterContainer.Items.FirstOrDefault();
            }
            sefrDocument.BuildingInfo.OutdoorCondition = outdoorCondition;

            //室内条件
            {
                // Same pattern as the outdoor condition, but the fallback takes the first item
                // that is not direct input. If none qualifies, IndoorCondition becomes null.
                Guid testUid = Guid.Empty;
                Guid.TryParse(AppConfig.Current.GetValue("IndoorConditionSelectedUid"), out testUid);
                var indoorCondition = sefrDocument.BuildingInfo.IndoorConditionMasterContainer.Items.FirstOrDefault(item => item.Uid == testUid);
                if (indoorCondition == null) //かつ個別条件でない
                {
                    indoorCondition = sefrDocument.BuildingInfo.IndoorConditionMasterContainer.Items.FirstOrDefault(item => !item.IsDirectInput);
                }
                sefrDocument.BuildingInfo.IndoorCondition = indoorCondition;
            }

            //地上階数
            sefrDocument.BuildingInfo.GroundFloorCount = sefrDocument.FloorContainer.Items.Count(item => item.FloorType == ModelConstants.FloorTypes.Ground);
            //地下階数
            sefrDocument.BuildingInfo.UndergroundFloorCount = sefrDocument.FloorContainer.Items.Count(item => item.FloorType == ModelConstants.FloorTypes.Underground);
            //塔屋数
            sefrDocument.BuildingInfo.PenthouseFloorCount = sefrDocument.FloorContainer.Items.Count(item => item.FloorType == ModelConstants.FloorTypes.Penthouse);

            // The floor counts above are recomputed from FloorContainer on each run. For example,
            // floors typed Ground, Ground, Penthouse give 2 ground, 0 underground and 1 penthouse.
            logger.Info(
                AlriDex.Common.LogUtilities.GetEndLog("Project:{0}", sefrDocument));
        }

        /// <summary>
        /// Revit向けのDictionaryを生成します。
        /// </summary>
        private IDictionary<ParameterKeys, object> GetRevitProjectValueDictionary(Autodesk.Revit.DB.ProjectInfo revitProject)
        {
            //通常パラメータマップ
            var normalMap = new Dictionary<ParameterKeys, SefrConstants.ParameterKeys>();
            // Dictionary.Add throws if a key is added twice, so each local key appears once.
            normalMap.Add(ParameterKeys.案件名,        SefrConstants.ParameterKeys.ProjectSubject);
            normalMap.Add(ParameterKeys.建物名称,      SefrConstants.ParameterKeys.ProjectName);
            normalMap.Add(ParameterKeys.所在地,        SefrConstants.ParameterKeys.ProjectAddress);
            normalMap.Add(ParameterKeys.建物用途,      SefrConstants.ParameterKeys.ProjectBuildingUses);
            normalMap.Add(ParameterKeys.建物構造,      SefrConstants.ParameterKeys.ProjectBuildingStructure);
            normalMap.Add(ParameterKeys.延床面積,      SefrConstants.ParameterKeys.ProjectTotalFloorSpace);

            var dictionay = new Dictionary<ParameterKeys, object>();

            //通常パラメータ
            foreach (var pair in normalMap)
            {
                // The indexer on ParameterKeyCollection finds the master entry that holds the
                // value accessor and unit for this parameter.
                var paramMap = Model.SefrMaster.Current.ParameterMap.ParameterKeyCollection[pair.Value];

                //値を取得
                var value = paramMap.ParameterValue.GetValue(revitProject);

                //単位を変換
                var unitKey = SefrUtilities.ToUnitTypeKey(paramMap.UnitUid);
                // The unit key comes from the master entry's UnitUid and is passed with the raw
                // value to ToRevitUnit.
                var revitUnitValue = AlriDex.Revit.Logic.ParameterUtilities.ToRevitUnit(value, unitKey);

                // One entry per map pair, so the result always holds all six keys.
                dictionay.Add(pair.Key, revitUnitValue);
            }

            return dictionay;
        }

        #endregion

        #region プロパティ

        private Autodesk.Revit.DB.Document revitDocument;
        private SefrDocument sefrDocument;

        /// <summary>
        /// A single static logger per class, named after the declaring type found through
        /// reflection.
        /// </summary>
        private static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion
    }
}
