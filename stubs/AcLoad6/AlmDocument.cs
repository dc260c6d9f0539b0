// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad6.Model) の AlmDocument (物件ファイル 1 件分のデータ) の代わり。
using System.Collections.Generic;
using System.Runtime.Serialization;
using Belnedex.Brarerex.AcLoad6.Model.Entity;
using Belnedex.CommonEntity;

namespace Belnedex.Brarerex.AcLoad6.Model
{
    /// <summary>物件データ</summary>
    [DataContract]
    public partial class AlmDocument : EntityBase
    {
        /// <summary>ファイル情報</summary>
        [DataMember]
        public DocumentInformation Information { get; set; } = new DocumentInformation();

        /// <summary>建物情報</summary>
        [DataMember]
        public BuildingInfo BuildingInfo { get; set; } = new BuildingInfo();

        [DataMember]
        public List<Room> Rooms { get; set; } = new List<Room>();

        [DataMember]
        public List<RoomStructure> RoomStructures { get; set; } = new List<RoomStructure>();

        [DataMember]
        public List<Zone> Zones { get; set; } = new List<Zone>();

        [DataMember]
        public List<StructureInfo> Structures { get; set; } = new List<StructureInfo>();

        [DataMember]
        public List<StructureMaterial> StructureMaterials { get; set; } = new List<StructureMaterial>();
    }

    /// <summary>ファイル情報</summary>
    [DataContract]
    public partial class DocumentInformation
    {
        /// <summary>件名 (建物名)</summary>
        [DataMember]
        public string Subject { get; set; }
    }

    /// <summary>建物情報</summary>
    [DataContract]
    public partial class BuildingInfo
    {
        /// <summary>件名 (建物名)</summary>
        [DataMember]
        public string Subject { get; set; }
    }
}
