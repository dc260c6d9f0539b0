/*
 * Positions indoor units placed in a room. An installation id is accepted when the Seacd project's
 * room container holds it. The positions come from RoomAppliancePosition, built from the
 * installation's Revit element viewed as a Space together with the unit count.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using System;
using System.Linq;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// 室内に設置する室内機のための図面上の機器の位置生成クラス
    /// </summary>
    public class PositionInSpaceGenerator : PlanePositionGenerator
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="seacdDocument">Seacd文書</param>
        /// <param name="revitDocument">Revit文書</param>
        public PositionInSpaceGenerator(Project seacdDocument, Autodesk.Revit.DB.Document revitDocument) : base(seacdDocument, revitDocument) { }

        /// <summary>
        /// 室内機の図面上の機器の位置を計算
        /// </summary>
        /// <param name="installation">設置情報</param>
        /// <param name="count">対象の室内機の台数</param>
        /// <returns>室内機の図面上の機器の位置</returns>
        protected override IPositionable GetPlanePosition(IInstallationPosition installation, int count)
        {
            // The as cast yields null when the element is not a Space, and that null is passed on
            // to RoomAppliancePosition unchanged.
            var value= new RoomAppliancePosition(installation.GetElement() as Space,count);
            return value;

        }

        /// <summary>
        /// Room（部屋）に設置されているか
        /// </summary>
        /// <param name="installationUid"></param>
        /// <returns></returns>
        public override bool IsValid(Guid installationUid)
        {
            // Only RoomContainer is checked, so floor installations are left to
            // PositionInFloorGenerator.
            return seacdDocument.RoomContainer.Items.Contains(installationUid);
        }
    }
}
