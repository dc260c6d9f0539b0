// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad.Model) の AlmMaster / AlmUserMaster (マスタデータ・ユーザーマスタ) の代わり。
using System.Collections.Generic;
using System.Runtime.Serialization;
using Belnedex.Brarerex.AcLoad6.Model.Entity;
using Belnedex.CommonEntity;

namespace Belnedex.Brarerex.AcLoad.Model
{
    /// <summary>マスタデータ (プログラムに付属する標準値)</summary>
    [DataContract]
    public partial class AlmMaster : EntityBase
    {
        [DataMember]
        public List<StructureInfo> Structures { get; set; } = new List<StructureInfo>();

        [DataMember]
        public List<StructureMaterial> StructureMaterials { get; set; } = new List<StructureMaterial>();
    }

    /// <summary>ユーザーマスタ (利用者が登録した構造体など)</summary>
    [DataContract]
    public partial class AlmUserMaster : EntityBase
    {
        [DataMember]
        public List<StructureInfo> Structures { get; set; } = new List<StructureInfo>();

        [DataMember]
        public List<StructureMaterial> StructureMaterials { get; set; } = new List<StructureMaterial>();
    }
}
