// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad6.Model.Entity) の物件・マスタのデータクラス (室・室の部位・系統・材料・室内条件・地区の気象表など) の代わり。
using System.Runtime.Serialization;
using Belnedex.CommonEntity;
using Belnedex.CommonEntity.Building;

namespace Belnedex.Brarerex.AcLoad6.Model.Entity
{
    /// <summary>室</summary>
    [DataContract]
    public partial class Room : EntityBase
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string Number { get; set; }
        [DataMember] public int? ZoneID { get; set; }
        [DataMember] public int ViewOrder { get; set; }
        [DataMember] public string Note { get; set; }
        [DataMember] public string FloorName { get; set; }
        [DataMember] public decimal? FloorHeight { get; set; }
        [DataMember] public decimal? Area { get; set; }
        [DataMember] public string AreaExpression { get; set; }
        [DataMember] public decimal? CeilingHeight { get; set; }
        [DataMember] public decimal? Volume { get; set; }
        [DataMember] public int? RoomCount { get; set; }
        [DataMember] public bool C_IsAirCondition { get; set; }
        [DataMember] public AirconCalcType AirconCalcType { get; set; }
        [DataMember] public BlindOpenType BlindAt9OpenCloseType { get; set; }
        [DataMember] public BlindOpenType BlindOtherAt9OpenCloseType { get; set; }
        [DataMember] public decimal? BlindSolarHeatValue { get; set; }
        [DataMember] public decimal? CeilingTempCorrectionCoefDirectInput { get; set; }
        [DataMember] public decimal? CeilingTempCorrectionCoefSearch { get; set; }
        [DataMember] public CeilingTempCorrectionConditionType CeilingTempCorrectionCondition { get; set; }
        [DataMember] public string DirectionCoefCsv { get; set; }
        [DataMember] public decimal? DraftLoadDoorSummerAirVolume { get; set; }
        [DataMember] public decimal? DraftLoadDoorSummerVentilationCount { get; set; }
        [DataMember] public decimal? DraftLoadDoorWinterAirVolume { get; set; }
        [DataMember] public decimal? DraftLoadDoorWinterVentilationCount { get; set; }
        [DataMember] public SashDraftCalcType DraftLoadSashCalcCategory { get; set; }
        [DataMember] public SashDraftDirectionType DraftLoadSashDirection { get; set; }
        [DataMember] public WindSpeedType DraftLoadSashSummerWindSpeed { get; set; }
        [DataMember] public WindSpeedType DraftLoadSashWinterWindSpeed { get; set; }
        [DataMember] public decimal? HumanLoadLH { get; set; }
        [DataMember] public decimal? HumanLoadSH { get; set; }
        [DataMember] public decimal? HumanLoadPeopleCount { get; set; }
        [DataMember] public decimal? HumanLoadPeopleDensity { get; set; }
        [DataMember] public int HumanLoadRoomID { get; set; }
        [DataMember] public int IndoorConditionRoomID { get; set; }
        [DataMember] public decimal? IndoorConditionSummerDB { get; set; }
        [DataMember] public decimal? IndoorConditionSummerRH { get; set; }
        [DataMember] public decimal? IndoorConditionSummerX { get; set; }
        [DataMember] public decimal? IndoorConditionSummerH { get; set; }
        [DataMember] public decimal? IndoorConditionWinterDB { get; set; }
        [DataMember] public decimal? IndoorConditionWinterRH { get; set; }
        [DataMember] public decimal? IndoorConditionWinterX { get; set; }
        [DataMember] public decimal? IndoorConditionWinterH { get; set; }
        [DataMember] public decimal? IndoorConditionSummerCorrectedDB { get; set; }
        [DataMember] public decimal? IndoorConditionSummerCorrectedRH { get; set; }
        [DataMember] public decimal? IndoorConditionSummerCorrectedX { get; set; }
        [DataMember] public decimal? IndoorConditionSummerCorrectedH { get; set; }
        [DataMember] public decimal? IndoorConditionWinterCorrectedDB { get; set; }
        [DataMember] public decimal? IndoorConditionWinterCorrectedRH { get; set; }
        [DataMember] public decimal? IndoorConditionWinterCorrectedX { get; set; }
        [DataMember] public decimal? IndoorConditionWinterCorrectedH { get; set; }
        [DataMember] public int LightingLoadRoomID { get; set; }
        [DataMember] public LightingLoadType? LightingLoadType { get; set; }
        [DataMember] public decimal? LightingLoadStandardIllumination { get; set; }
        [DataMember] public decimal? LightingLoadCorrectedIllumination { get; set; }
        [DataMember] public decimal? LightingLoadcorrectionCoef { get; set; }
        [DataMember] public decimal? LightingLoadPowerConsumption { get; set; }
        [DataMember] public decimal? LightingLoadPowerConsumptionPerRoom { get; set; }
        [DataMember] public decimal? LightingLoadPowerConsumptionPerSquareMeter { get; set; }
        [DataMember] public decimal? LightingLoadPowerConsumptionPerUnit { get; set; }
        [DataMember] public decimal? LightingLoadUnitCount { get; set; }
        [DataMember] public LoadValueMinusType MinusTypeSummer { get; set; }
        [DataMember] public LoadValueMinusType MinusTypeWinter { get; set; }
        [DataMember] public int OtherLoadRoomID { get; set; }
        [DataMember] public decimal? OtherLoadLH { get; set; }
        [DataMember] public decimal? OtherLoadSH { get; set; }
        [DataMember] public decimal? OtherLoadLargeLoadRate { get; set; }
        [DataMember] public decimal? OtherLoadLargePowerConsumption { get; set; }
        [DataMember] public decimal? OtherLoadOALoadRate { get; set; }
        [DataMember] public decimal? OtherLoadOAPowerConsumption { get; set; }
        [DataMember] public string OtherTotalDirections { get; set; }
        [DataMember] public int? RoomLoadTotalCategory { get; set; }
        [DataMember] public bool OutdoorAirIsCalc { get; set; }
        [DataMember] public decimal? OutdoorAirPerPpeople { get; set; }
        [DataMember] public decimal? OutdoorAirPerRoom { get; set; }
        [DataMember] public decimal? OutdoorAirSummerRate { get; set; }
        [DataMember] public decimal? OutdoorAirWinterRate { get; set; }
        [DataMember] public decimal? SHLoadCorrectionCoefSummarIntermittent { get; set; }
        [DataMember] public decimal? SHLoadCorrectionCoefSummarMargin { get; set; }
        [DataMember] public decimal? SHLoadCorrectionCoefSummerFun { get; set; }
        [DataMember] public decimal? SHLoadCorrectionCoefWinterIntermittent { get; set; }
        [DataMember] public decimal? SHLoadCorrectionCoefWinterMargin { get; set; }
        [DataMember] public bool WinterInnerIsCalc { get; set; }
        [DataMember] public decimal? WinterInnerHumanLoadRate { get; set; }
        [DataMember] public decimal? WinterInnerLightingLoadRate { get; set; }
        [DataMember] public decimal? WinterInnerOtherLoadAppliance { get; set; }
        [DataMember] public decimal? WinterInnerOtherLoadOther { get; set; }
    }

    /// <summary>室の部位 (壁・窓など)</summary>
    [DataContract]
    public partial class RoomStructure : EntityBase
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public int RoomID { get; set; }
        [DataMember] public int ViewOrder { get; set; }
        [DataMember] public bool IsEnabled { get; set; }
        [DataMember] public int StructureID { get; set; }
        [DataMember] public ComponentTypes StructureType { get; set; }
        [DataMember] public DirectionTypes? Direction { get; set; }
        [DataMember] public decimal? Width { get; set; }
        [DataMember] public decimal? Height { get; set; }
        [DataMember] public decimal? Area { get; set; }
        [DataMember] public decimal? GlassArea { get; set; }
        [DataMember] public decimal? Total { get; set; }
        [DataMember] public int WindowRoofID { get; set; }
        [DataMember] public int NonAirconNextRoomID { get; set; }
        [DataMember] public string Note { get; set; }
        [DataMember] public AirTightnessType? AirTightness { get; set; }
        [DataMember] public SashDefaultType? DraftSash { get; set; }
        [DataMember] public UndergroundDepthType? UndergroundDepth { get; set; }
    }

    /// <summary>系統</summary>
    [DataContract]
    public partial class Zone : EntityBase
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string OtherTotalDirections { get; set; }
        [DataMember] public int? RoomLoadTotalCategory { get; set; }
    }

    /// <summary>構造体の層 (名前を持つ)</summary>
    [DataContract]
    public partial class WallStructureEntity : EntityBase
    {
        [DataMember] public string Name { get; set; }
    }

    /// <summary>ガラス (マスタ)</summary>
    [DataContract]
    public partial class Glass : EntityBase
    {
        [DataMember] public string ID { get; set; }
        [DataMember] public string Name { get; set; }
    }

    /// <summary>構造体の材料 (層)</summary>
    [DataContract]
    public partial class StructureMaterial : WallStructureEntity
    {
        [DataMember] public int? ID { get; set; }
        [DataMember] public int WallID { get; set; }
        [DataMember] public int MaterialID { get; set; }
        [DataMember] public string Note { get; set; }
        [DataMember] public string FileName { get; set; }
        [DataMember] public decimal? Thickness { get; set; }
        [DataMember] public decimal? Lambda { get; set; }
        [DataMember] public decimal? Gamma { get; set; }
        [DataMember] public bool IsSoil { get; set; }
        [DataMember] public int ViewOrder { get; set; }
    }

    /// <summary>材料 (マスタ)</summary>
    [DataContract]
    public partial class Material : EntityBase
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string Note { get; set; }
        [DataMember] public string FileName { get; set; }
        [DataMember] public decimal? Lambda { get; set; }
        [DataMember] public decimal? Gamma { get; set; }
        [DataMember] public bool IsSoil { get; set; }
    }

    /// <summary>室内条件</summary>
    [DataContract]
    public partial class IndoorCondition : EntityBase
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public decimal? SummerDB { get; set; }
        [DataMember] public decimal? SummerRH { get; set; }
        [DataMember] public decimal? SummerX { get; set; }
        [DataMember] public decimal? SummerH { get; set; }
        [DataMember] public decimal? WinterDB { get; set; }
        [DataMember] public decimal? WinterRH { get; set; }
        [DataMember] public decimal? WinterX { get; set; }
        [DataMember] public decimal? WinterH { get; set; }
    }

    /// <summary>人体発熱量</summary>
    [DataContract]
    public partial class HumanCalorificValue : EntityBase
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public decimal? SH { get; set; }
        [DataMember] public decimal? LH { get; set; }
        [DataMember] public decimal? PeopleDensity { get; set; }
    }

    /// <summary>照明の消費電力</summary>
    [DataContract]
    public partial class LightingPowerConsumption : EntityBase
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public decimal? StandardIllumination { get; set; }
        [DataMember] public decimal? FluorescentAcrylicCoverPowerConsumption { get; set; }
        [DataMember] public decimal? FluorescentLouverPowerConsumption { get; set; }
        [DataMember] public decimal? FluorescentUnderOpenPowerConsumption { get; set; }
        [DataMember] public decimal? LedLouverPowerConsumption { get; set; }
        [DataMember] public decimal? LedUnderOpenPowerConsumption { get; set; }
    }

    /// <summary>OA機器の消費電力</summary>
    [DataContract]
    public partial class OfficeMachinePowerConsumption : EntityBase
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public decimal? PowerConsumption { get; set; }
    }

    /// <summary>設計地区</summary>
    [DataContract]
    public partial class DesignDistrict : EntityBase
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public int OutdoorConditionID { get; set; }
        [DataMember] public int GlassSurfaceSolarHeatDistrictID { get; set; }
        [DataMember] public int SunAngleDistrictID { get; set; }
        [DataMember] public int ApparentSunAngleDistrictID { get; set; }
        [DataMember] public int EtdDistrictID { get; set; }
        [DataMember] public int UndergroundTempID { get; set; }
    }

    /// <summary>外気条件</summary>
    [DataContract]
    public partial class OutdoorCondition : EntityBase
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public string Name { get; set; }
    }

    /// <summary>時刻別外気条件</summary>
    [DataContract]
    public partial class OutdoorConditionByTime : EntityBase
    {
        [DataMember] public int ID { get; set; }
    }

    /// <summary>ガラス面日射熱の地区</summary>
    [DataContract]
    public partial class GlassSurfaceSolarHeatDistrict : EntityBase
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public string Name { get; set; }
    }

    /// <summary>ガラス面日射熱</summary>
    [DataContract]
    public partial class GlassSurfaceSolarHeat : EntityBase
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public int DistrictID { get; set; }
    }

    /// <summary>太陽高度の地区</summary>
    [DataContract]
    public partial class SunAngleDistrict : EntityBase
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public string Name { get; set; }
    }

    /// <summary>太陽高度</summary>
    [DataContract]
    public partial class SunAngle : EntityBase
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public int DistrictID { get; set; }
    }

    /// <summary>見かけの太陽高度の地区</summary>
    [DataContract]
    public partial class ApparentSunAngleDistrict : EntityBase
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public string Name { get; set; }
    }

    /// <summary>見かけの太陽高度</summary>
    [DataContract]
    public partial class ApparentSunAngle : EntityBase
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public int DistrictID { get; set; }
    }

    /// <summary>実効温度差の地区</summary>
    [DataContract]
    public partial class EtdDistrict : EntityBase
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public string Name { get; set; }
    }

    /// <summary>実効温度差</summary>
    [DataContract]
    public partial class Etd : EntityBase
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public int DistrictID { get; set; }
        [DataMember] public ETDWallType WallType { get; set; }
        [DataMember] public decimal? At09 { get; set; }
        [DataMember] public decimal? At12 { get; set; }
        [DataMember] public decimal? At14 { get; set; }
        [DataMember] public decimal? At16 { get; set; }
    }

    /// <summary>地中温度</summary>
    [DataContract]
    public partial class UndergroundTemperature : EntityBase
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public string Name { get; set; }
    }
}

namespace Belnedex.Brarerex.AcLoad6.Model.Entity
{
    /// <summary>構造体 (窓ガラス・壁など)</summary>
    [DataContract]
    public partial class StructureInfo : WallEntity
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public ComponentTypes StructureKind { get; set; }
        [DataMember] public int ViewOrder { get; set; }
        [DataMember] public string Note { get; set; }
        [DataMember] public OrientationType PictureOrientation { get; set; }
        [DataMember] public ETDWallType ETDWallType { get; set; }
        [DataMember] public string GlassID { get; set; }
        [DataMember] public string GlassName { get; set; }
        [DataMember] public GlassType GlassType { get; set; }
        [DataMember] public BlindType BlindType { get; set; }
        [DataMember] public decimal? BlindSCAsOpen { get; set; }
        [DataMember] public decimal? BlindSCAsClose { get; set; }
        [DataMember] public int DefaultWindowRoofID { get; set; }
        [DataMember] public bool DirectInputK { get; set; }
        [DataMember] public decimal? NetGlassRate { get; set; }
        [DataMember] public decimal? SummerAlphaI { get; set; }
        [DataMember] public decimal? SummerAlphaO { get; set; }
        [DataMember] public decimal? SummerGammaTotal { get; set; }
        [DataMember] public BlindExistType SummerGlassKType { get; set; }
        [DataMember] public decimal? SummerK { get; set; }
        [DataMember] public decimal? WinterAlphaI { get; set; }
        [DataMember] public decimal? WinterAlphaO { get; set; }
        [DataMember] public decimal? WinterGammaTotal { get; set; }
        [DataMember] public BlindExistType WinterGlassKType { get; set; }
        [DataMember] public decimal? WinterK { get; set; }
    }
}
