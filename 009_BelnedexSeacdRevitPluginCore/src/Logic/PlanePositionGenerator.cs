/*
 * Base class for generators that assign a plan position to each appliance instance at an
 * installation location. A subclass decides whether an installation id belongs to it through
 * IsValid, and builds an IPositionable for a given count through GetPlanePosition.
 * SetPlotPositionApplianceInstances asks for as many positions as there are instances and writes
 * them onto the instances in order.
 */
using Autodesk.Revit.DB;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    ///　図面上の機器の位置生成クラス
    /// </summary>
    public abstract class PlanePositionGenerator
    {
        /// <summary>
        /// Seacd文書
        /// </summary>
        protected Project seacdDocument;

        /// <summary>
        /// Revit文書
        /// </summary>
        protected Autodesk.Revit.DB.Document revitDocument;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project"></param>
        /// <param name="revitDocument"></param>
        public PlanePositionGenerator(Project project, Autodesk.Revit.DB.Document revitDocument)
        {
            this.seacdDocument = project;
            this.revitDocument = revitDocument;
        }
        /// <summary>
        /// 設置場所が対象の設置場所か判定
        /// </summary>
        /// <param name="installationUid"></param>
        /// <returns></returns>
        public abstract bool IsValid(Guid installationUid);
        /// <summary>
        /// 図面上の機器の位置を計算
        /// </summary>
        /// <param name="installation">設置情報</param>
        /// <param name="count">機器の台数</param>
        /// <returns>図面上の機器の位置</returns>
        protected abstract IPositionable GetPlanePosition(IInstallationPosition installation, int count);

        /// <summary>
        /// 設置場所内機器図形情報から機器のファミリ取付座標をセットする
        /// </summary>
        /// <param name="installation">設置情報</param>
        /// <param name="addApplianceInstanceList"></param>
        public void SetPlotPositionApplianceInstances(IInstallationPosition installation, IEnumerable<ApplianceInstance> addApplianceInstanceList)
        {
            // ゼロ件の場合は終了する。
            if (!addApplianceInstanceList.Any())
            {
                // An empty list returns before any position object is built.
                return;
            }

            // 配置を取得
            var positionable = GetPlanePosition(installation, addApplianceInstanceList.Count());

            // リストに設定
            foreach(var pair in addApplianceInstanceList.Zip(positionable.PositionCollection,(x,y)=>new { ApplianceInstance = x, PlanePosition = y })) 
            {
                // Zip pairs the nth instance with the nth position and stops at the shorter
                // sequence, so any surplus instances keep their earlier FamilyInistancePosition.
                // The list is enumerated by Any, Count and Zip in turn, so it must yield the same
                // items each time.
                pair.ApplianceInstance.FamilyInistancePosition = pair.PlanePosition;
            }
        }
    }
}
