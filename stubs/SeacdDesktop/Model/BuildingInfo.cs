// 代替 (stand-in): SEACD デスクトップ本体の建物概要と、室内条件・照明・人体・内部発熱のマスター。
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belnedex.Seacd.Model
{
    /// <summary>
    /// 建物概要
    /// </summary>
    [DataContract]
    public class BuildingInfo
    {
        /// <summary>件名</summary>
        [DataMember] public string Subject { get; set; }
        /// <summary>建物名</summary>
        [DataMember] public string Name { get; set; }
        /// <summary>所在地</summary>
        [DataMember] public string Address { get; set; }
        /// <summary>用途</summary>
        [DataMember] public string BuildingUses { get; set; }
        /// <summary>構造 (その他)</summary>
        [DataMember] public string BuildingStructureOther { get; set; }
        /// <summary>延床面積</summary>
        [DataMember] public decimal? TotalFloorSpace { get; set; }
        /// <summary>地上階数</summary>
        [DataMember] public int GroundFloorCount { get; set; }
        /// <summary>地下階数</summary>
        [DataMember] public int UndergroundFloorCount { get; set; }
        /// <summary>塔屋階数</summary>
        [DataMember] public int PenthouseFloorCount { get; set; }
        /// <summary>電源周波数</summary>
        [DataMember] public ModelConstants.PowerSupplyFrequencys PowerSupplyFrequency { get; set; }
        /// <summary>用紙サイズ</summary>
        [DataMember] public ModelConstants.PaperSizeTypes PaperSizeType { get; set; }
        /// <summary>選定モード</summary>
        [DataMember] public ModelConstants.SelectionModes SelectionMode { get; set; }
        /// <summary>BRAREREX の基準年</summary>
        [DataMember] public int BrarerexNumber { get; set; }
        /// <summary>機器表に型式を出力するか否か</summary>
        [DataMember] public bool IsOutputModelNumber { get; set; }

        /// <summary>外気条件</summary>
        [DataMember] public OutdoorConditionMaster OutdoorCondition { get; set; }
        /// <summary>室内条件</summary>
        [DataMember] public IndoorConditionMaster IndoorCondition { get; set; }

        /// <summary>外気条件のマスター</summary>
        [DataMember] public MasterContainer<OutdoorConditionMaster> OutdoorConditionMasterContainer { get; set; } = new MasterContainer<OutdoorConditionMaster>();
        /// <summary>室内条件のマスター</summary>
        [DataMember] public MasterContainer<IndoorConditionMaster> IndoorConditionMasterContainer { get; set; } = new MasterContainer<IndoorConditionMaster>();
        /// <summary>照明のマスター</summary>
        [DataMember] public MasterContainer<RoomLightingMaster> RoomLightingMasterContainer { get; set; } = new MasterContainer<RoomLightingMaster>();
        /// <summary>その他内部発熱のマスター</summary>
        [DataMember] public MasterContainer<RoomOtherInnerHeatMaster> RoomOtherInnerHeatMasterContainer { get; set; } = new MasterContainer<RoomOtherInnerHeatMaster>();
    }

    /// <summary>
    /// マスターの入れ物
    /// </summary>
    /// <typeparam name="T">マスターの型</typeparam>
    [DataContract]
    public class MasterContainer<T> where T : ProjectEntity
    {
        /// <summary>マスター</summary>
        [DataMember] public EntityCollection<T> Items { get; set; } = new EntityCollection<T>();
    }

    /// <summary>
    /// 空気の温湿度
    /// </summary>
    [DataContract]
    public class AirTemperature
    {
    }

    /// <summary>
    /// 外気条件のマスター
    /// </summary>
    [DataContract]
    public class OutdoorConditionMaster : ProjectEntity
    {
    }

    /// <summary>
    /// 室内条件のマスター
    /// </summary>
    [DataContract]
    public class IndoorConditionMaster : ProjectEntity
    {
        /// <summary>名前</summary>
        [DataMember] public string Name { get; set; }
        /// <summary>直接入力か否か</summary>
        [DataMember] public bool IsDirectInput { get; set; }
        /// <summary>夏期</summary>
        [DataMember] public AirTemperature Summer { get; set; } = new AirTemperature();
        /// <summary>冬期</summary>
        [DataMember] public AirTemperature Winter { get; set; } = new AirTemperature();
    }

    /// <summary>
    /// 照明のマスター (室の照明の値も持つ)
    /// </summary>
    [DataContract]
    public class RoomLightingMaster : ProjectEntity
    {
        /// <summary>名前</summary>
        [DataMember] public string Name { get; set; }
        /// <summary>直接入力か否か</summary>
        [DataMember] public bool IsDirectInput { get; set; }
        /// <summary>電力で計算するか否か</summary>
        [DataMember] public bool IsClacByPower { get; set; }
        /// <summary>標準照度</summary>
        [DataMember] public decimal? StandardIllumination { get; set; }
        /// <summary>照度</summary>
        [DataMember] public decimal? Illumination { get; set; }
        /// <summary>照明器具の形式</summary>
        [DataMember] public int LightingFormType { get; set; }
        /// <summary>標準電力</summary>
        [DataMember] public decimal StandardPower { get; set; }
        /// <summary>照明負荷</summary>
        [DataMember] public decimal Power { get; set; }
        /// <summary>照明器具の形式ごとの標準電力</summary>
        [DataMember] public List<decimal> StandardPowers { get; set; } = new List<decimal>();

        /// <summary>
        /// 照明器具の形式の標準電力を取得する (無ければ 0)
        /// </summary>
        public decimal GetStandardPower(int lightingFormType)
        {
            return (StandardPowers != null && lightingFormType >= 0 && lightingFormType < StandardPowers.Count) ? StandardPowers[lightingFormType] : 0m;
        }
    }

    /// <summary>
    /// 人体のマスター (室の人体の値も持つ)
    /// </summary>
    [DataContract]
    public class RoomHumanMaster : ProjectEntity
    {
        /// <summary>名前</summary>
        [DataMember] public string Name { get; set; }
        /// <summary>直接入力か否か</summary>
        [DataMember] public bool IsDirectInput { get; set; }
        /// <summary>顕熱</summary>
        [DataMember] public decimal ValueSH { get; set; }
        /// <summary>潜熱</summary>
        [DataMember] public decimal ValueLH { get; set; }
    }

    /// <summary>
    /// その他内部発熱のマスター (室の値も持つ)
    /// </summary>
    [DataContract]
    public class RoomOtherInnerHeatMaster : ProjectEntity
    {
        /// <summary>名前</summary>
        [DataMember] public string Name { get; set; }
        /// <summary>直接入力か否か</summary>
        [DataMember] public bool IsDirectInput { get; set; }
        /// <summary>OA 機器の発熱</summary>
        [DataMember] public decimal AppPower { get; set; }
    }
}
