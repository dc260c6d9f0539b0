/*
 * Positions outdoor units placed on a floor. An installation id is accepted when the Seacd
 * project's floor container holds it. The positions are a row laid out from the project base point
 * by AcOutdoorAppliancePosition, built from the Revit document and the unit count.
 */
using Autodesk.Revit.DB;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using System;
using System.Linq;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// 床に設置する室外機のための図面上の機器の位置生成クラス
    /// </summary>
    public class PositionInFloorGenerator : PlanePositionGenerator
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">Seacd文書</param>
        /// <param name="revitDocument">Revit文書</param>
        public PositionInFloorGenerator(Project project, Autodesk.Revit.DB.Document revitDocument) : base(project, revitDocument)
        {
        }

        /// <summary>
        /// 室外機の図面上の機器の位置を計算
        /// </summary>
        /// <param name="installation">設置情報</param>
        /// <param name="count">対象の室外機の台数</param>
        /// <returns>室外機の図面上の機器の位置</returns>
        protected override IPositionable GetPlanePosition(IInstallationPosition installation, int count)
        {
            installation.GetElement();

            // Every floor installation gets the same row starting at the project base point, so
            // units on different floors share plan coordinates.
            return new AcOutdoorAppliancePosition(revitDocument, count);
        }
        /// <summary>
        /// Floor（床）は設置部屋があるか
        /// </summary>
        /// <param name="installationUid"></param>
        /// <returns></returns>
        public override bool IsValid(Guid installationUid)
        {
            // Only FloorContainer is checked, so room installations are left to
            // PositionInSpaceGenerator.
            return seacdDocument.FloorContainer.Items.Contains(installationUid);
        }
    }
}
