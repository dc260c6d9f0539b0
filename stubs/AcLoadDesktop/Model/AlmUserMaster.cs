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
        [DataMember] public List<StructureInfo> Structures { get; set; } = new List<StructureInfo>();
        [DataMember] public List<StructureMaterial> StructureMaterials { get; set; } = new List<StructureMaterial>();
        [DataMember] public List<Material> Materials { get; set; } = new List<Material>();
        [DataMember] public List<Glass> Glasses { get; set; } = new List<Glass>();
        [DataMember] public List<IndoorCondition> IndoorConditions { get; set; } = new List<IndoorCondition>();
        [DataMember] public List<HumanCalorificValue> HumanCalorificValues { get; set; } = new List<HumanCalorificValue>();
        [DataMember] public List<LightingPowerConsumption> LightingPowerConsumptions { get; set; } = new List<LightingPowerConsumption>();
        [DataMember] public List<OfficeMachinePowerConsumption> OfficeMachinePowerConsumptions { get; set; } = new List<OfficeMachinePowerConsumption>();
        [DataMember] public List<DesignDistrict> DesignDistricts { get; set; } = new List<DesignDistrict>();
        [DataMember] public List<OutdoorCondition> OutdoorConditions { get; set; } = new List<OutdoorCondition>();
        [DataMember] public List<OutdoorConditionByTime> OutdoorConditionsByTime { get; set; } = new List<OutdoorConditionByTime>();
        [DataMember] public List<GlassSurfaceSolarHeatDistrict> GlassSurfaceSolarHeatDistricts { get; set; } = new List<GlassSurfaceSolarHeatDistrict>();
        [DataMember] public List<GlassSurfaceSolarHeat> GlassSurfaceSolarHeats { get; set; } = new List<GlassSurfaceSolarHeat>();
        [DataMember] public List<SunAngleDistrict> SunAngleDistricts { get; set; } = new List<SunAngleDistrict>();
        [DataMember] public List<SunAngle> SunAngles { get; set; } = new List<SunAngle>();
        [DataMember] public List<ApparentSunAngleDistrict> ApparentSunAngleDistricts { get; set; } = new List<ApparentSunAngleDistrict>();
        [DataMember] public List<ApparentSunAngle> ApparentSunAngles { get; set; } = new List<ApparentSunAngle>();
        [DataMember] public List<EtdDistrict> EtdDistricts { get; set; } = new List<EtdDistrict>();
        [DataMember] public List<Etd> Etds { get; set; } = new List<Etd>();
        [DataMember] public List<UndergroundTemperature> UndergroundTemps { get; set; } = new List<UndergroundTemperature>();
    }

    /// <summary>ユーザーマスタ (利用者が登録した構造体・地区など)。マスタデータと同じ表を持つ</summary>
    [DataContract]
    public partial class AlmUserMaster : AlmMaster
    {
    }
}
