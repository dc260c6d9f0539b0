// 代替 (stand-in): SEACD デスクトップ本体の空調系統・換気系統・換気ダクト。
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Belnedex.Seacd.Model
{
    /// <summary>
    /// 空調系統
    /// </summary>
    [DataContract]
    public class AcSystem : ProjectEntity
    {
        /// <summary>系統名</summary>
        [DataMember] public string Name { get; set; }
        /// <summary>系統番号</summary>
        [DataMember] public string Number { get; set; }
        /// <summary>室外機の機器情報の Uid</summary>
        [DataMember] public List<Guid> OutdoorApplianceInfoUids { get; set; } = new List<Guid>();
        /// <summary>室外機を置く階の Uid</summary>
        [DataMember] public Guid OutdoorFloorUid { get; set; }
        /// <summary>室外機の選定情報の Uid</summary>
        [DataMember] public Guid OutdoorSelectionInfoUid { get; set; }
        /// <summary>室外機がマルチ形か否か</summary>
        [DataMember] public bool IsOutdoorApplianceMultiType { get; set; }
        /// <summary>室外機がパッケージ形か否か</summary>
        [DataMember] public bool IsOutdoorAppliancePackageType { get; set; }

        /// <summary>室外機を置く階</summary>
        public Floor OutdoorFloor
        {
            get { return Project?.FloorContainer.Items.TryItem(OutdoorFloorUid); }
        }

        /// <summary>室外機の機器情報</summary>
        public IList<ApplianceInfo> OutdoorApplianceInfoList
        {
            get
            {
                if (Project == null) return new List<ApplianceInfo>();
                return OutdoorApplianceInfoUids.Select(uid => Project.ApplianceContainer.AppInfos.TryItem(uid)).Where(info => info != null).ToList();
            }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// 空調系統の負荷 (Uid は空調系統と同じ)
    /// </summary>
    [DataContract]
    public class AcSystemLoad : ProjectEntity
    {
    }

    /// <summary>
    /// 換気系統
    /// </summary>
    [DataContract]
    public class VSystem : ProjectEntity
    {
        /// <summary>給排気区分</summary>
        [DataMember] public ModelConstants.VSystemAirSectionTypes AirSectionType { get; set; }
        /// <summary>給気ダクトの Uid</summary>
        [DataMember] public Guid? SupplyDuctUid { get; set; }
        /// <summary>排気ダクトの Uid</summary>
        [DataMember] public Guid? ExhaustDuctUid { get; set; }
        /// <summary>ダクトの位置</summary>
        [DataMember] public List<VDuctPosition> DuctPositions { get; set; } = new List<VDuctPosition>();

        /// <summary>給気するか否か</summary>
        public bool IsSupply
        {
            get { return AirSectionType == ModelConstants.VSystemAirSectionTypes.給気 || AirSectionType == ModelConstants.VSystemAirSectionTypes.給排気; }
        }

        /// <summary>排気するか否か</summary>
        public bool IsExhaust
        {
            get { return AirSectionType == ModelConstants.VSystemAirSectionTypes.排気 || AirSectionType == ModelConstants.VSystemAirSectionTypes.給排気; }
        }

        /// <summary>ダクトの位置 (ダクトを結び付けたもの)</summary>
        public IList<VDuctPosition> DuctPositionList
        {
            get
            {
                foreach (var position in DuctPositions) position.Project = Project;
                return DuctPositions;
            }
        }
    }

    /// <summary>
    /// 換気系統の中のダクトの位置
    /// </summary>
    [DataContract]
    public class VDuctPosition
    {
        /// <summary>ダクトの Uid</summary>
        [DataMember] public Guid DuctUid { get; set; }
        /// <summary>位置 (分岐の番号)</summary>
        [DataMember] public int Position { get; set; }

        /// <summary>属するプロジェクト</summary>
        internal Project Project { get; set; }

        /// <summary>ダクト</summary>
        public VDuct Duct { get { return Project?.VContainer.Ducts.TryItem(DuctUid); } }
    }

    /// <summary>
    /// 換気ダクト
    /// </summary>
    [DataContract]
    public class VDuct : ProjectEntity
    {
        /// <summary>給排気区分</summary>
        [DataMember] public ModelConstants.VDuctAirSectionTypes AirSectionType { get; set; }
        /// <summary>通過するだけのダクトか否か</summary>
        [DataMember] public bool IsPass { get; set; }
        /// <summary>分岐元のダクトの Uid (根元は null)</summary>
        [DataMember] public Guid? ParentDuctUid { get; set; }
        /// <summary>分岐元での分岐の番号</summary>
        [DataMember] public int BranchIndex { get; set; }
        /// <summary>つながる室 (換気の室の Uid と風量)</summary>
        [DataMember] public List<VRoomConnection> RoomConnections { get; set; } = new List<VRoomConnection>();

        /// <summary>根元のダクトか否か</summary>
        public bool IsRoot { get { return !ParentDuctUid.HasValue; } }

        /// <summary>分岐するダクト</summary>
        public IList<VDuct> BranchDucts
        {
            get
            {
                if (Project == null) return new List<VDuct>();
                return Project.VContainer.Ducts.Where(duct => duct.ParentDuctUid == Uid).ToList();
            }
        }
    }

    /// <summary>
    /// ダクトと室のつながり
    /// </summary>
    [DataContract]
    public class VRoomConnection
    {
        /// <summary>換気の室の Uid</summary>
        [DataMember] public Guid Uid { get; set; }
        /// <summary>風量</summary>
        [DataMember] public decimal? AirVolume { get; set; }
    }
}
