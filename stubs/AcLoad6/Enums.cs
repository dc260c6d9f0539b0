// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad6.Model) の列挙型の代わり。
namespace Belnedex.Brarerex.AcLoad6.Model
{
    /// <summary>構造体の絵の向き</summary>
    public enum OrientationType { None, HORIZONTAL, VERTICAL, Method1 }

    /// <summary>空調の計算種別</summary>
    public enum AirconCalcType { None, Cooling, Hitting }

    /// <summary>気密性</summary>
    public enum AirTightnessType { 非該当 }

    /// <summary>ガラスの K 値の求め方</summary>
    public enum BlindExistType { ManualInspection }

    /// <summary>ブラインドの開閉</summary>
    public enum BlindOpenType { 常時開, 閉じる }

    /// <summary>ブラインドの種類</summary>
    public enum BlindType { None }

    /// <summary>天井温度補正の条件</summary>
    public enum CeilingTempCorrectionConditionType { NoCorrection, 一般, 直接入力する }

    /// <summary>実効温度差の壁の種類</summary>
    public enum ETDWallType { Normal, LowRise, Navy, Rose, Others, 窓壁ナシ, ブラインドあり, すだれあり, すだれあり_簡易, 軒の出30, 軒の出_簡易, タイル張り }

    /// <summary>ガラスの種類</summary>
    public enum GlassType { None }

    /// <summary>照明器具の形式</summary>
    public enum LightingLoadType { FLUORESCENT_ACRYLIC_COVER, FLUORESCENT_LOUVER, FLUORESCENT_UNDER_OPEN, LED_LOUVER, LED_UNDER_OPEN, 新築_改修2_改修3_蛍光灯 }

    /// <summary>負荷がマイナスのときの扱い</summary>
    public enum LoadValueMinusType { ゼロ以下はゼロとする, そのまま }

    /// <summary>サッシの既定値</summary>
    public enum SashDefaultType { 非該当 }

    /// <summary>すきま風の計算方法</summary>
    public enum SashDraftCalcType { SETMI, 自然換気 }

    /// <summary>すきま風の方位</summary>
    public enum SashDraftDirectionType { Minimum, 等圧な面と3分の2以上接している }

    /// <summary>地下の深さ</summary>
    public enum UndergroundDepthType { 非該当 }

    /// <summary>風速</summary>
    public enum WindSpeedType { Speed2, Speed3, 中室, 大室 }

    /// <summary>計算するか</summary>
    public enum CalcType { 計算しない, 計算する }

    /// <summary>季節</summary>
    public enum SeasonType { Summer, Winter }

    /// <summary>熱の種類</summary>
    public enum HeatType { EqualSensibleHeat, EqualLatentHeat, TotalHeat }

    /// <summary>計算時刻</summary>
    public enum CalcTimeType { Time9h, Time12h, Time14h, Time16h, WinterMaxTime }

    /// <summary>画面から物件データへ反映する範囲</summary>
    public enum ProsessMode { VALUE }
}
