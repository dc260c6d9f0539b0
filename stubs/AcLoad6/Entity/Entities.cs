// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad6.Model.Entity) の室・室の部位・系統・構造体・構造体材料のデータクラスの代わり。
using System.Runtime.Serialization;
using Belnedex.CommonEntity;
using Belnedex.CommonEntity.Building;

namespace Belnedex.Brarerex.AcLoad6.Model.Entity
{
    /// <summary>室</summary>
    [DataContract]
    public partial class Room : EntityBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public int? ZoneID { get; set; }
    }

    /// <summary>室の部位 (壁・窓など)</summary>
    [DataContract]
    public partial class RoomStructure : EntityBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int RoomID { get; set; }
    }

    /// <summary>系統</summary>
    [DataContract]
    public partial class Zone : EntityBase
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public string Name { get; set; }
    }

    /// <summary>構造体 (窓ガラス・壁など)</summary>
    [DataContract]
    public partial class StructureInfo : WallEntity
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public ComponentTypes StructureKind { get; set; }
    }

    /// <summary>構造体の材料 (層)</summary>
    [DataContract]
    public partial class StructureMaterial : EntityBase
    {
        [DataMember]
        public int? ID { get; set; }
        [DataMember]
        public int WallID { get; set; }
        [DataMember]
        public string Name { get; set; }
    }
}
