/*
 * Adapts a Seacd room to the installation-position contract by resolving the Revit MEP Space that
 * corresponds to it. The constructor reads the ceiling height from that space once and then keeps
 * it fixed. It uses the ceiling height parameter from the master parameter map and the parameter
 * name set in the app config. GetElement returns the space, GetLevel returns the space's level,
 * and Key returns the room Uid.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using AlriDex.Common;
using AlriDex.Revit.Logic;
using Element = Autodesk.Revit.DB.Element;
using static AlriDex.Revit.Model.RevitParams;
using Belnedex.Seacd.Revit.Document.Model;
using Document = Autodesk.Revit.DB.Document;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    public class RoomAdapter : IInstallationPosition
    {
        private Room seacdRoom;
        private Space space;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="seacdDocument"> Belnedex.Seacd.Model.Projectのドキュメントインスタンス。 </param>
        /// <param name="revitDocument"> Autodesk.Revit.DB.Documentのドキュメントインスタンス。 </param>
        /// <param name="roomUid"> 部屋のUid。 </param>
        public RoomAdapter(Project seacdDocument, Autodesk.Revit.DB.Document revitDocument, Guid roomUid, InstallationTypes installationType)
        {
            // Key later reads Uid from this room, and the next lines dereference the space, so
            // both lookups must succeed.
            this.seacdRoom = seacdDocument.RoomContainer.Items.TryItem(roomUid);
            this.space = revitDocument.GetSpaceFromRoom(this.seacdRoom);

            var ceilingHeightparameter = SefrMaster.Current.ParameterMap.ParameterKeyCollection.TryItem(SefrConstants.ParameterKeys.CeilingHeight);
            // The height is read only here, so later edits to the space are not reflected in
            // CeilingHeight.
            decimal ceilingHeight = space.GetCeilingHeightProperty(ceilingHeightparameter.ParameterValue.Parameter, Application.SefrAppConfig.CeilingHeightParameter);

            this.CeilingHeight = ceilingHeight;
            this.InstallationType = installationType;
        }

        /// <summary>
        /// 天井高情報
        /// </summary>
        public decimal CeilingHeight { get; private set; }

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
            return this.space;
        }

        /// <summary>
        /// IPosition.GetLevelの実装
        /// </summary>
        /// <returns> Revitの階情報。 </returns>
        public Level GetLevel()
        {
            // The level is taken from the space each time rather than stored.
            return this.space.Level;
        }

        /// <summary>
        /// キーとなるオブジェクトを返す。
        /// </summary>
        public Guid Key
        {
            get
            {
                return this.seacdRoom.Uid;
            }
        }
    }


}
