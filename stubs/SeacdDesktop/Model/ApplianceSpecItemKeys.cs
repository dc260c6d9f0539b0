// 代替 (stand-in): SEACD デスクトップ本体の機器仕様の項目キー Belnedex.Seacd.Model.ApplianceSpecItemKeys と、その項目の一覧。
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace Belnedex.Seacd.Model
{
    /// <summary>
    /// 機器仕様の項目キー
    /// </summary>
    public enum ApplianceSpecItemKeys
    {
        None,
        ADConductor,
        AirConditionX1,
        AirConditionX2,
        BreCk5,
        BreCk6,
        BreCk7,
        BreElevatorController,
        ChwPInKw,
        ChwPOutKw,
        ChwpCaKw,
        ConnectionAir2,
        ConnectionAirS2,
        ConnectionType,
        EX冷房効率,
        EX暖房効率,
        EX顯熱効率,
        ExRoomUid,
        HeatType,
        ModelCode,
        ModelNumber,
        PINK,
        Rate,
        RefrigerationCapacity,
        SecondaryRoomUid,
        VSpaceFloor,
        VSpacePlace,
        VSpaceWall,
        インバーター,
        インバーターCO_CO2,
        インバーター温度,
        ドレンポンプ,
        フィルター,
        リモコン無線,
        リモコン線,
        備考,
        冷房切替ユニット数,
        加湿器,
        区分,
        名称,
        型式,
        型番,
        始動方式,
        定格冷房ガス消費量,
        定格冷房加給気量,
        定格冷房消費電力,
        定格冷房消費電力_W,
        定格冷房能力,
        定格暖房ガス消費量,
        定格暖房加給気量,
        定格暖房消費電力,
        定格暖房消費電力_W,
        定格暖房能力,
        床置き機器型式,
        据付方式,
        排気中,
        換気_24時間,
        服検知知能フィルター表示,
        期間成績係数APF,
        機器区分,
        機器型式,
        機器外気量,
        機器排気量,
        機器風量,
        消費電力,
        送風中,
        連動,
        運転モード,
        防振,
        防振材寸法,
        電動機出力,
        電源相,
        電源相数,
        電源電圧,
        電源電圧_V,
        非常用電源,
        高効率電動機,
        機外静圧,
    }

    /// <summary>
    /// 機器仕様の項目
    /// </summary>
    [DataContract]
    public class ApplianceSpecItem
    {
        /// <summary>Uid</summary>
        [DataMember] public Guid Uid { get; set; }
        /// <summary>キー</summary>
        [DataMember] public ApplianceSpecItemKeys Key { get; set; }
        /// <summary>単位名</summary>
        [DataMember] public string UnitName { get; set; }
    }

    /// <summary>
    /// 機器仕様の項目の一覧 (マスター)
    /// </summary>
    public class ApplianceSpecItemCollection : KeyedCollection<ApplianceSpecItemKeys, ApplianceSpecItem>
    {
        /// <summary>読み込んだ一覧</summary>
        public static ApplianceSpecItemCollection Current { get; set; }

        /// <summary>
        /// Uid で項目を取得する (無ければ null)
        /// </summary>
        public ApplianceSpecItem TryItem(Guid uid)
        {
            foreach (var item in this)
            {
                if (item.Uid == uid) return item;
            }
            return null;
        }

        /// <inheritdoc/>
        protected override ApplianceSpecItemKeys GetKeyForItem(ApplianceSpecItem item)
        {
            return item.Key;
        }
    }
}
