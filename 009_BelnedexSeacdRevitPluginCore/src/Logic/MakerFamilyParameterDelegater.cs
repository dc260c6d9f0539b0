/*
 * Writes appliance data onto placed maker family instances on every update. The appliance number
 * is always written. For appliances whose group is flagged as V, one air condition value is also
 * written, chosen by the air section type of the V system linked from the appliance's room entry.
 * The first-time update does nothing.
 */
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using System.Linq;

using Document = Autodesk.Revit.DB.Document;
using Element = Autodesk.Revit.DB.Element;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// ファミリインスタンス書き換えクラス
    /// </summary>
    public class MakerFamilyParameterDelegater : FamilyParameterDelegater
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="seacdDocument"> Belnedex.Seacd.Model.Projectのドキュメントインスタンス。 </param>
        /// <param name="revitDocument"> Autodesk.Revit.DB.Documentのドキュメントインスタンス。 </param>
        public MakerFamilyParameterDelegater(Project seacdDocument, Autodesk.Revit.DB.Document revitDocument)
            : base(seacdDocument, revitDocument)
        {
        }

        /// <summary>
        /// 一度のみの書き換え
        /// </summary>
        /// <param name="element"> ファミリインスタンス。 </param>
        /// <param name="roomApplianceInfo"> 設備情報。 </param>
        public override void UpdateFirstTimeOnly(Element element, ApplianceInfo applianceInfo)
        {
        }

        /// <summary>
        /// 毎度の書き換え
        /// </summary>
        /// <param name="element"> ファミリインスタンス。 </param>
        /// <param name="roomApplianceInfo"> 設備情報。 </param>
        public override void UpdateEveryTime(Element element, ApplianceInfo applianceInfo)
        {
            // The number parameter is resolved through the master family parameter map and then
            // set on the instance.
            SefrMaster.Current.ParameterMap.FamilyParameterKeyCollection.TryItem(SefrConstants.FamilyParameterKeys.Number).ParameterValue.SetValue(element, applianceInfo.Number);

            // 空気分配システムフラグを取得
            if (this.SeacdDocument.ApplianceContainer.SelectionInfos.TryItem(applianceInfo.SelectionInfoUid).Group.IsVAppliance)
            {
                // This finds the room-appliance entry for this appliance across all rooms; its
                // VSystemUid links to the V system.
                var roomApp = this.SeacdDocument.ApplianceContainer.RoomApps.SelectMany(x => x.Infos)
                    .FirstOrDefault(x => x.ApplianceInfoUid == applianceInfo.Uid);

                // A missing VSystemUid is looked up as Guid.Empty. If the lookup yields null, the
                // ?. comparisons below are false and the else branch writes X1.
                VSystem system = this.SeacdDocument.VContainer.Systems.TryItem(roomApp.VSystemUid ?? System.Guid.Empty);
                if (system?.AirSectionType == ModelConstants.VSystemAirSectionTypes.Api2gate)
                {
                    // Api2gate writes X1, and a missing spec value is written as 0.
                    SefrMaster.Current.ParameterMap.ApplianceParameterKeyCollection.TryItem(ApplianceSpecItemKeys.AirConditionX1).ParameterValue.SetValue(element, applianceInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.AirConditionX1) ?? 0);
                }
                else if (system?.AirSectionType == ModelConstants.VSystemAirSectionTypes.Chamber)
                {
                    // Chamber writes X2 instead, also defaulting to 0.
                    SefrMaster.Current.ParameterMap.ApplianceParameterKeyCollection.TryItem(ApplianceSpecItemKeys.AirConditionX2).ParameterValue.SetValue(element, applianceInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.AirConditionX2) ?? 0);
                }
                else
                {
                    // Any other or unresolved system falls back to X1.
                    SefrMaster.Current.ParameterMap.ApplianceParameterKeyCollection.TryItem(ApplianceSpecItemKeys.AirConditionX1).ParameterValue.SetValue(element, applianceInfo.Spec.GetDecimalNValue(ApplianceSpecItemKeys.AirConditionX1) ?? 0);
                }
            }
        }
    }
}
