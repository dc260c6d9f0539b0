// 代替 (stand-in): SEACD デスクトップ本体の室・階と、室の負荷・換気・照明・人体などの値。
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belnedex.Seacd.Model
{
    /// <summary>
    /// 階
    /// </summary>
    [DataContract]
    public class Floor : ProjectEntity
    {
        /// <summary>階名</summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>階の区分</summary>
        [DataMember]
        public ModelConstants.FloorTypes FloorType { get; set; }

        /// <summary>同じ階の数</summary>
        [DataMember]
        public int Count { get; set; } = 1;
    }

    /// <summary>
    /// 室
    /// </summary>
    [DataContract]
    public class Room : ProjectEntity
    {
        /// <summary>
        /// 室を作る
        /// </summary>
        /// <param name="row">表の行位置</param>
        public static Room CreateRoom(int row)
        {
            return new Room { Row = row };
        }

        /// <summary>表の行位置</summary>
        [DataMember]
        public int Row { get; set; }

        /// <summary>室番号</summary>
        [DataMember]
        public string Number { get; set; }

        /// <summary>室名</summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>床面積</summary>
        [DataMember]
        public decimal Area { get; set; }

        /// <summary>空調するか否か</summary>
        [DataMember]
        public bool IsAirCondition { get; set; }

        /// <summary>階高</summary>
        [DataMember]
        public decimal FloorHeight { get; set; }

        /// <summary>天井高</summary>
        [DataMember]
        public decimal CeilingHeight { get; set; }

        /// <summary>階の Uid</summary>
        [DataMember]
        public Guid FloorUid { get; set; }

        /// <summary>階</summary>
        public Floor Floor { get { return Project?.FloorContainer.Items.TryItem(FloorUid); } }

        /// <summary>外部のキー (番号ごとの ID)</summary>
        [DataMember]
        public Dictionary<string, string> Keys { get; set; } = new Dictionary<string, string>();

        /// <summary>入力の有効状態</summary>
        [DataMember]
        public RoomEnabled C_IsEnabled { get; set; } = new RoomEnabled();

        /// <summary>換気</summary>
        [DataMember]
        public RoomVentilation Ventilation { get; set; } = new RoomVentilation();

        /// <summary>照明</summary>
        [DataMember]
        public RoomLightingMaster Lighting { get; set; } = new RoomLightingMaster();

        /// <summary>人体</summary>
        [DataMember]
        public RoomHumanMaster Human { get; set; } = new RoomHumanMaster();

        /// <summary>その他内部発熱</summary>
        [DataMember]
        public RoomOtherInnerHeatMaster OtherInnerHeat { get; set; } = new RoomOtherInnerHeatMaster();

        /// <summary>室内条件</summary>
        [DataMember]
        public IndoorConditionMaster IndoorCondition { get; set; } = new IndoorConditionMaster();

        /// <summary>負荷</summary>
        [DataMember]
        public RoomLoad LoadValue { get; set; } = new RoomLoad();

        /// <summary>
        /// 負荷を取得する
        /// </summary>
        public ILoadValue GetLoadValue()
        {
            return LoadValue;
        }
    }

    /// <summary>
    /// 室の入力の有効状態
    /// </summary>
    [DataContract]
    public class RoomEnabled
    {
        /// <summary>SEACD で作った室か否か</summary>
        [DataMember]
        public bool? IsBySeacd { get; set; } = true;
    }

    /// <summary>
    /// 室の換気
    /// </summary>
    [DataContract]
    public class RoomVentilation
    {
        /// <summary>人数</summary>
        [DataMember]
        public decimal? PeopleCount { get; set; }

        /// <summary>人員密度</summary>
        [DataMember]
        public decimal? PeopleDensity { get; set; }

        /// <summary>一人当たりの風量</summary>
        [DataMember]
        public decimal? PeopleAirVolume { get; set; }

        /// <summary>換気回数</summary>
        [DataMember]
        public decimal? VentilationCount { get; set; }

        /// <summary>換気方式</summary>
        [DataMember]
        public ModelConstants.VentilationTypes VentilationType { get; set; }

        /// <summary>特殊換気か否か</summary>
        [DataMember]
        public bool IsSpecialVentilation { get; set; }
    }

    /// <summary>
    /// 負荷の値
    /// </summary>
    public interface ILoadValue
    {
        /// <summary>室内冷房顕熱 (時刻別)</summary>
        LoadTimeValue IndoorCoolingSHTime { get; }
        /// <summary>室内冷房潜熱 (時刻別)</summary>
        LoadTimeValue IndoorCoolingLHTime { get; }
        /// <summary>外気冷房 (時刻別)</summary>
        LoadTimeValue OutdoorAirCoolingTime { get; }
        /// <summary>冷房合計 (時刻別)</summary>
        LoadTimeValue TotalCoolingTime { get; }
        /// <summary>室内暖房</summary>
        decimal? IndoorHeating { get; set; }
        /// <summary>外気暖房</summary>
        decimal? OutdoorAirHeating { get; set; }
    }

    /// <summary>
    /// 室の負荷
    /// </summary>
    [DataContract]
    public class RoomLoad : ILoadValue
    {
        /// <summary>室内冷房顕熱 (時刻別)</summary>
        [DataMember]
        public LoadTimeValue IndoorCoolingSHTime { get; set; } = new LoadTimeValue();

        /// <summary>室内冷房潜熱 (時刻別)</summary>
        [DataMember]
        public LoadTimeValue IndoorCoolingLHTime { get; set; } = new LoadTimeValue();

        /// <summary>室内冷房潜熱</summary>
        [DataMember]
        public decimal? IndoorCoolingLH { get; set; }

        /// <summary>外気冷房 (時刻別)</summary>
        [DataMember]
        public LoadTimeValue OutdoorAirCoolingTime { get; set; } = new LoadTimeValue();

        /// <summary>外気冷房</summary>
        [DataMember]
        public decimal? OutdoorAirCooling { get; set; }

        /// <summary>室内暖房</summary>
        [DataMember]
        public decimal? IndoorHeating { get; set; }

        /// <summary>外気暖房</summary>
        [DataMember]
        public decimal? OutdoorAirHeating { get; set; }

        /// <summary>簡易計算の冷房負荷合計</summary>
        [DataMember]
        public decimal? SimpleTotalCooling { get; set; }

        /// <summary>簡易計算の暖房負荷合計</summary>
        [DataMember]
        public decimal? SimpleTotalHeating { get; set; }

        /// <summary>冷房合計 (時刻別: 室内顕熱 + 室内潜熱 + 外気)</summary>
        public LoadTimeValue TotalCoolingTime
        {
            get
            {
                var total = new LoadTimeValue();
                foreach (ModelConstants.TimeTypes time in Enum.GetValues(typeof(ModelConstants.TimeTypes)))
                {
                    total.SetValue(time, IndoorCoolingSHTime.GetValue(time).GetValueOrDefault()
                        + IndoorCoolingLHTime.GetValue(time).GetValueOrDefault()
                        + OutdoorAirCoolingTime.GetValue(time).GetValueOrDefault());
                }
                return total;
            }
        }
    }

    /// <summary>
    /// 時刻別の負荷
    /// </summary>
    [DataContract]
    public class LoadTimeValue
    {
        /// <summary>9時</summary>
        [DataMember]
        public decimal? Value9 { get; set; }

        /// <summary>12時</summary>
        [DataMember]
        public decimal? Value12 { get; set; }

        /// <summary>14時</summary>
        [DataMember]
        public decimal? Value14 { get; set; }

        /// <summary>16時</summary>
        [DataMember]
        public decimal? Value16 { get; set; }

        /// <summary>
        /// 時刻の値を取得する
        /// </summary>
        public decimal? GetValue(ModelConstants.TimeTypes time)
        {
            switch (time)
            {
                case ModelConstants.TimeTypes.Time09: return Value9;
                case ModelConstants.TimeTypes.Time12: return Value12;
                case ModelConstants.TimeTypes.Time14: return Value14;
                default: return Value16;
            }
        }

        /// <summary>
        /// 時刻の値を設定する
        /// </summary>
        public void SetValue(ModelConstants.TimeTypes time, decimal? value)
        {
            switch (time)
            {
                case ModelConstants.TimeTypes.Time09: Value9 = value; break;
                case ModelConstants.TimeTypes.Time12: Value12 = value; break;
                case ModelConstants.TimeTypes.Time14: Value14 = value; break;
                default: Value16 = value; break;
            }
        }
    }

    /// <summary>
    /// 空調の室
    /// </summary>
    [DataContract]
    public class AcRoom : ProjectEntity
    {
        /// <summary>空調系統の Uid</summary>
        [DataMember]
        public Guid? SystemUid { get; set; }

        /// <summary>室 (Uid は室と同じ)</summary>
        public Room Room { get { return Project?.RoomContainer.Items.TryItem(Uid); } }

        /// <summary>必要能力</summary>
        [DataMember]
        public AcRoomLoad LoadValue { get; set; } = new AcRoomLoad();
    }

    /// <summary>
    /// 空調の室の必要能力
    /// </summary>
    [DataContract]
    public class AcRoomLoad
    {
        /// <summary>必要冷房能力</summary>
        [DataMember]
        public decimal? NecessaryCoolingCapacity { get; set; }

        /// <summary>必要暖房能力</summary>
        [DataMember]
        public decimal? NecessaryHeatingCapacity { get; set; }
    }

    /// <summary>
    /// 空調能力 (冷房・暖房)
    /// </summary>
    [DataContract]
    public class AcCapacity
    {
        /// <summary>冷房能力</summary>
        [DataMember]
        public decimal Cooling { get; set; }

        /// <summary>暖房能力</summary>
        [DataMember]
        public decimal Heating { get; set; }
    }

    /// <summary>
    /// 換気の室
    /// </summary>
    [DataContract]
    public class VRoom : ProjectEntity
    {
        /// <summary>室の Uid</summary>
        [DataMember]
        public Guid RoomUid { get; set; }

        /// <summary>子室か否か</summary>
        [DataMember]
        public bool IsChild { get; set; }

        /// <summary>名前</summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>室</summary>
        public Room Room { get { return Project?.RoomContainer.Items.TryItem(RoomUid); } }

        /// <summary>必要換気量</summary>
        [DataMember]
        public decimal? NecessaryVentilationVolume { get; set; }

        /// <summary>設計換気量</summary>
        [DataMember]
        public decimal? DesigningVentilationVolume { get; set; }
    }
}
