/*
 * Adapts a floor from the Seacd project to the installation-position contract. The constructor
 * looks up the floor by Uid and resolves its matching Revit Level. The element, level and key
 * accessors then return those two cached values. A floor position has no ceiling to measure, so
 * its ceiling height is fixed at zero.
 */
using System;
using Autodesk.Revit.DB;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using Element = Autodesk.Revit.DB.Element;
using static AlriDex.Revit.Model.RevitParams;
using Belnedex.Seacd.Revit.Document.Model;
using Document = Autodesk.Revit.DB.Document;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    public class FloorAdapter : IInstallationPosition
    {
        private Floor seacdFloor;
        private Level level;

        /// <summary>
        /// 天井高情報
        /// </summary>
        private readonly decimal ceilingHeight;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="seacdDocument"> Belnedex.Seacd.Model.Projectのドキュメントインスタンス。 </param>
        /// <param name="revitDocument"> Autodesk.Revit.DB.Documentのドキュメントインスタンス。 </param>
        /// <param name="floorUid"> 階情報のUid。 </param>
        public FloorAdapter(Project seacdDocument, Autodesk.Revit.DB.Document revitDocument, Guid floorUid, InstallationTypes installationType)
        {
            // Key later reads Uid from this object, so it relies on this lookup having found the
            // floor.
            this.seacdFloor = seacdDocument.FloorContainer.Items.TryItem(floorUid);
            this.level = revitDocument.GetLevelFromFloor(this.seacdFloor);

            // A floor carries no ceiling, so the height is pinned to 0 and, being readonly, never
            // changes after construction.
            this.ceilingHeight = 0m;
            this.InstallationType = installationType;
        }

        /// <summary>
        /// 天井高 
        /// </summary>
        public decimal CeilingHeight
        {
            get { return this.ceilingHeight; }
        }

        /// <summary>
        /// 設置先種類
        /// </summary>
        public InstallationTypes InstallationType { get; private set; }

        /// <summary>
        /// IPosition.GetElementの実装
        /// </summary>
        /// <returns> RevitAPIの実体。 </returns>
        public Element GetElement()
        {
            // For a floor, the Revit element that stands for the position is the Level itself, so
            // GetElement and GetLevel return the same object.
            return this.level;
        }

        /// <summary>
        /// IPosition.GetLevelの実装
        /// </summary>
        /// <returns> Revitの階情報。 </returns>
        public Level GetLevel()
        {
            return this.level;
        }

        /// <summary>
        /// キーとなるオブジェクトを返す。
        /// </summary>
        public Guid Key
        {
            get
            {
                // The key is the Seacd floor Uid, not any Revit id.
                return this.seacdFloor.Uid;
            }
        }
    }
}
