// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad6.Model.Entity) の負荷計算結果 (RoomLoad, ZoneLoad, LoadTotalValues, LoadValue) と室の補正値の代わり。
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Belnedex.CommonEntity;

namespace Belnedex.Brarerex.AcLoad6.Model.Entity
{
    /// <summary>室の負荷</summary>
    [DataContract]
    public partial class RoomLoad : EntityBase
    {
        [DataMember] public int RoomID { get; set; }
        [DataMember] public LoadTotalValues LoadTotal { get; set; } = new LoadTotalValues();
    }

    /// <summary>系統の負荷</summary>
    [DataContract]
    public partial class ZoneLoad : EntityBase
    {
        [DataMember] public int ZoneID { get; set; }
        [DataMember] public LoadTotalValues LoadTotal { get; set; } = new LoadTotalValues();
    }

    /// <summary>負荷の集計</summary>
    [DataContract]
    public partial class LoadTotalValues
    {
        /// <summary>合計</summary>
        [DataMember] public LoadValue LoadTotal { get; set; } = new LoadValue();
        /// <summary>室内負荷の合計</summary>
        [DataMember] public LoadValue IndoorLoadTotal { get; set; } = new LoadValue();
        /// <summary>外気負荷</summary>
        [DataMember] public LoadValue OutdoorAirLoad { get; set; } = new LoadValue();
    }

    /// <summary>熱の種類・時刻ごとの負荷の値</summary>
    [DataContract]
    public partial class LoadValue
    {
        /// <summary>値の一覧</summary>
        [DataMember] public List<LoadValueItem> Items { get; set; } = new List<LoadValueItem>();

        /// <summary>熱の種類・時刻の値 (無ければ null)</summary>
        public decimal? Value(HeatType heatType, CalcTimeType calcTimeType)
        {
            return Items?.FirstOrDefault(i => i.HeatType == heatType && i.CalcTimeType == calcTimeType)?.Value;
        }

        /// <summary>夏期で全熱が最大の時刻</summary>
        public CalcTimeType SummerTHMaxTime()
        {
            var summer = new[] { CalcTimeType.Time9h, CalcTimeType.Time12h, CalcTimeType.Time14h, CalcTimeType.Time16h };
            return summer.OrderByDescending(t => Value(HeatType.TotalHeat, t) ?? decimal.MinValue).First();
        }
    }

    /// <summary>熱の種類・時刻の負荷</summary>
    [DataContract]
    public partial class LoadValueItem
    {
        [DataMember] public HeatType HeatType { get; set; }
        [DataMember] public CalcTimeType CalcTimeType { get; set; }
        [DataMember] public decimal? Value { get; set; }
    }

    public partial class Room
    {
        /// <summary>季節の補正後の室内乾球温度</summary>
        public decimal? IndoorConditionCorrectedDB(SeasonType season)
        {
            return season == SeasonType.Summer ? IndoorConditionSummerCorrectedDB : IndoorConditionWinterCorrectedDB;
        }

        /// <summary>季節の補正後の室内相対湿度</summary>
        public decimal? IndoorConditionCorrectedRH(SeasonType season)
        {
            return season == SeasonType.Summer ? IndoorConditionSummerCorrectedRH : IndoorConditionWinterCorrectedRH;
        }

        /// <summary>照度の補正率 (補正後照度 / 基準照度。どちらかが無ければ 1)</summary>
        public decimal LightingLoadCorrected()
        {
            if (LightingLoadCorrectedIllumination.HasValue && LightingLoadStandardIllumination.GetValueOrDefault() > 0)
            {
                return LightingLoadCorrectedIllumination.Value / LightingLoadStandardIllumination.Value;
            }
            return 1;
        }
    }
}
