// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad6.Model) の AlmDocument (物件ファイル 1 件分のデータ) の代わり。
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Belnedex.Brarerex.AcLoad6.Model.Entity;
using Belnedex.CommonEntity;

namespace Belnedex.Brarerex.AcLoad6.Model
{
    /// <summary>物件データ</summary>
    [DataContract]
    public partial class AlmDocument : EntityBase
    {
        /// <summary>データの種類を表す ID</summary>
        public static readonly string DataID = "BRAREREX-AL6";

        /// <summary>データ形式のバージョン</summary>
        public static readonly string FormatVersion = "6.0";

        [DataMember] public DocumentInformation Information { get; set; } = new DocumentInformation();
        [DataMember] public BuildingInfo BuildingInfo { get; set; } = new BuildingInfo();

        [DataMember] public List<Room> Rooms { get; set; } = new List<Room>();
        [DataMember] public List<RoomStructure> RoomStructures { get; set; } = new List<RoomStructure>();
        [DataMember] public List<Zone> Zones { get; set; } = new List<Zone>();
        [DataMember] public List<RoomLoad> RoomLoads { get; set; } = new List<RoomLoad>();
        [DataMember] public List<ZoneLoad> ZoneLoads { get; set; } = new List<ZoneLoad>();

        [DataMember] public List<StructureInfo> Structures { get; set; } = new List<StructureInfo>();
        [DataMember] public List<StructureMaterial> StructureMaterials { get; set; } = new List<StructureMaterial>();
        [DataMember] public List<Material> Materials { get; set; } = new List<Material>();

        [DataMember] public List<IndoorCondition> IndoorConditions { get; set; } = new List<IndoorCondition>();
        [DataMember] public List<HumanCalorificValue> HumanCalorificValues { get; set; } = new List<HumanCalorificValue>();
        [DataMember] public List<LightingPowerConsumption> LightingPowerConsumptions { get; set; } = new List<LightingPowerConsumption>();
        [DataMember] public List<OfficeMachinePowerConsumption> OfficeMachinePowerConsumptions { get; set; } = new List<OfficeMachinePowerConsumption>();

        [DataMember] public DesignDistrict DesignDistrict { get; set; } = new DesignDistrict();
        [DataMember] public OutdoorCondition OutdoorCondition { get; set; } = new OutdoorCondition();
        [DataMember] public List<OutdoorConditionByTime> OutdoorConditionsByTime { get; set; } = new List<OutdoorConditionByTime>();
        [DataMember] public GlassSurfaceSolarHeatDistrict GlassSurfaceSolarHeatDistrict { get; set; } = new GlassSurfaceSolarHeatDistrict();
        [DataMember] public List<GlassSurfaceSolarHeat> GlassSurfaceSolarHeats { get; set; } = new List<GlassSurfaceSolarHeat>();
        [DataMember] public SunAngleDistrict SunAngleDistrict { get; set; } = new SunAngleDistrict();
        [DataMember] public List<SunAngle> SunAngles { get; set; } = new List<SunAngle>();
        [DataMember] public ApparentSunAngleDistrict ApparentSunAngleDistrict { get; set; } = new ApparentSunAngleDistrict();
        [DataMember] public List<ApparentSunAngle> ApparentSunAngles { get; set; } = new List<ApparentSunAngle>();
        [DataMember] public EtdDistrict EtdDistrict { get; set; } = new EtdDistrict();
        [DataMember] public List<Etd> Etds { get; set; } = new List<Etd>();
        [DataMember] public UndergroundTemperature UndergroundTemp { get; set; } = new UndergroundTemperature();

        /// <summary>
        /// 系統が無ければ 1 つ作り、系統の無い室をその系統に入れます。
        /// </summary>
        public void InitializeZones()
        {
            if (Zones == null) Zones = new List<Zone>();
            if (Zones.Count == 0) Zones.Add(new Zone { ID = 1, Name = "系統1" });
            var zoneIds = Zones.Select(z => z.ID).ToList();
            foreach (var room in Rooms.Where(r => r.ZoneID == null || !zoneIds.Contains(r.ZoneID.Value)))
            {
                room.ZoneID = Zones[0].ID;
            }
        }
    }

    /// <summary>ファイル情報</summary>
    [DataContract]
    public partial class DocumentInformation
    {
        [DataMember] public string Subject { get; set; }
        [DataMember] public string DataID { get; set; }
        [DataMember] public string FormatVersion { get; set; }
        /// <summary>構造体の計算を行うか</summary>
        [DataMember] public bool IsCalcStructureEnabled { get; set; }
    }

    /// <summary>建物情報</summary>
    [DataContract]
    public partial class BuildingInfo
    {
        [DataMember] public string Subject { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string Location { get; set; }
    }
}
