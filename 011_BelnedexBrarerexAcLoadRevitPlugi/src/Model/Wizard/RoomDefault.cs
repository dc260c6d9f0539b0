/*
 * Extends Room with flags for using zone-level indoor and outdoor-air settings and with an
 * InputOptions choice, each exposed as a data-member property over a protected field.
 * SetDefaultData fills the inherited Room properties with fixed defaults, first the indoor
 * conditions and then the calculation conditions. The parameterless constructor sets nothing, so
 * an instance holds only field defaults until that call. InputOptions names two modes, DIRECT as 0
 * and BYSPACE as 1.
 */
using Belnedex.CommonEntity;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic;
using Belnedex.Brarerex.AcLoad6.Model;
using Belnedex.Brarerex.AcLoad6.Model.Entity;
using AlriDex.Common;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Model;
using System;
using System.Linq;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard
{
    [System.Runtime.Serialization.DataContract]
    public class RoomDefault : Room
    {
        #region メンバ変数

        /// <summary>
        ///  ゾーン空調方式を使用するかどうか
        /// </summary>
        protected bool useZoneSettingIndoorCondition;

        /// <summary>
        /// ゾーン換気条件を使用するかどうか
        /// </summary>
        protected bool useZoneSettingOutdoorAir;

        /// <summary>
        /// 室内条件設定のオプション情報
        /// </summary>
        protected InputOptions indoorOption;

        #endregion

        #region データプロパティ

        /// <summary>
        ///  ゾーン空調方式を使用するかどうか
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool UseZoneSettingIndoorCondition { get => useZoneSettingIndoorCondition; set => useZoneSettingIndoorCondition = value; }

        /// <summary>
        /// ゾーン換気条件を使用するかどうか
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool UseZoneSettingOutdoorAir { get => useZoneSettingOutdoorAir; set => useZoneSettingOutdoorAir = value; }

        /// <summary>
        /// 室内条件設定のオプション情報
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public InputOptions IndoorOption { get => indoorOption; set => indoorOption = value; }

        #endregion

        /// <summary>
        /// Leaves the three fields at false, false and DIRECT.
        /// </summary>
        public RoomDefault()
        {
        }

        public void SetDefaultData()
        {
            // The two steps set separate properties, so their order does not change the result,
            // and either can be called alone to reset its own group.
            SetDefaultDataIndoorConditionSetting();
            SetDefaultDataCalcConditionSetting();
        }

        /// <summary>
        /// 室内条件設定の初期値を格納するメソッド
        /// </summary>
        public void SetDefaultDataIndoorConditionSetting()
        {
            // 画面のComboBoxの初期値に使用しているので、くばる君の初期値が所望されていない場合は画面側も修正してください。
            this.IndoorConditionRoomID = 1;           // 標準
            this.LightingLoadRoomID = 1;              // 標準
            this.LightingLoadType = Belnedex.Brarerex.AcLoad6.Model.LightingLoadType.新築_改修2_改修3_蛍光灯;
            // The standard illumination defaults to 750, with a correction coefficient of 1.
            this.LightingLoadStandardIllumination = 750;
            this.LightingLoadcorrectionCoef = 1;
            this.HumanLoadRoomID = 1;                 // 標準
            this.OtherLoadRoomID = 1;                 // 標準
            // Both load rates default to the decimal 0.6.
            this.OtherLoadOALoadRate = 0.6m;
            this.OtherLoadLargeLoadRate = 0.6m;
            // The sash draft defaults to natural ventilation, with summer wind speed 中室 and winter
            // wind speed 大室.
            this.DraftLoadSashCalcCategory = SashDraftCalcType.自然換気;
            this.DraftLoadSashDirection = SashDraftDirectionType.等圧な面と3分の2以上接している;
            this.DraftLoadSashSummerWindSpeed = WindSpeedType.中室;
            this.DraftLoadSashWinterWindSpeed = WindSpeedType.大室;
            // The door draft ventilation counts and air volumes all start at zero for both
            // seasons.
            this.DraftLoadDoorSummerVentilationCount = 0;
            this.DraftLoadDoorWinterVentilationCount = 0;
            this.DraftLoadDoorSummerAirVolume = 0;
            this.DraftLoadDoorWinterAirVolume = 0;
            // Outdoor air defaults to 30 per person and 0 per room.
            this.OutdoorAirPerPpeople = 30;
            this.OutdoorAirPerRoom = 0;
        }

        /// <summary>
        /// 計算条件設定の初期値を格納するメソッド
        /// </summary>
        public void SetDefaultDataCalcConditionSetting()
        {
            // 画面のComboBoxの初期値に使用しているので、くばる君の初期値が所望されていない場合は画面側も修正してください。
            this.CeilingTempCorrectionCondition = CeilingTempCorrectionConditionType.一般;
            this.CeilingTempCorrectionCoefDirectInput = 1m;
            // The SHLoad margin and intermittent coefficients start at 1.1 for both seasons, and
            // the summer fan coefficient starts at 1.05.
            this.SHLoadCorrectionCoefSummarMargin = 1.1m;
            this.SHLoadCorrectionCoefSummarIntermittent = 1.1m;
            this.SHLoadCorrectionCoefSummerFun = 1.05m;
            this.SHLoadCorrectionCoefWinterMargin = 1.1m;
            this.SHLoadCorrectionCoefWinterIntermittent = 1.1m;
            const int SOLAR_HEAT_VALUE = 116;   // <104 + 11.25 = 116>  8～19時内の基準日射熱（11.25を加えたもの）

            // Eighteen coefficients joined into one comma-separated string. Decimal ToString keeps
            // the written scale, giving "1.2,1.2,1.1,…,1.05,1,1.05,…,1.1".
            decimal[] directionCoef = new decimal[] { 1.2m, 1.2m, 1.1m, 1.1m, 1.1m, 1.1m, 1.1m, 1.1m, 1.05m, 1.05m, 1m, 1.05m, 1.05m, 1.1m, 1.1m, 1.1m, 1.1m, 1.1m };
            this.DirectionCoefCsv = String.Join(",", directionCoef);
            // Both blind schedules start as 常時開, and BlindSolarHeatValue gets the 116 constant
            // above.
            this.BlindAt9OpenCloseType = BlindOpenType.常時開;
            this.BlindOtherAt9OpenCloseType = BlindOpenType.常時開;
            this.BlindSolarHeatValue = SOLAR_HEAT_VALUE;
            // The winter inner calculation starts off, and MinusType for both seasons is
            // ゼロ以下はゼロとする.
            this.WinterInnerIsCalc = false;
            this.MinusTypeSummer = LoadValueMinusType.ゼロ以下はゼロとする;
            this.MinusTypeWinter = LoadValueMinusType.ゼロ以下はゼロとする;
        }

        /// <summary>
        /// 入力オプション
        /// 
        /// (参照)ISHRAE法では、熱負荷計算に使用する窓ガラス遮蔽係数 C1の室内ブラインドの開閉スケジュールは、時刻に従って変更します。具体的な
        ///       開閉スケジュールの設定基準は、「材料の種類が不透過であり、材料の室内側表面に設けられた日よけがすべて開である場合（ケース I）」「1）
        ///         以外」の 2 通りによって異なります。
        ///       （１）8～19 時内の基準日射熱の高さにより、開閉基準を選択する。
        ///       （参考）基準日射熱が 104+11.25＝116W/㎡以上 ：ケース IV･･･日中ブラインドを開とする
        ///       （２）ない場合 ： ケース Ⅴ･･･日中ブラインドを閉とする
        /// (参照)詳細はWiki内統合負荷計算での技術資料にあり
        /// </summary>
        public enum InputOptions
        {
            /// <summary>
            /// 直接入力, くばる君で直接入力した値
            /// _SummerHighFlag/_WinterHighFlag参照
            /// </summary>
            DIRECT = 0,

            /// <summary>
            /// 室の形状から自動判定
            /// </summary>
            BYSPACE
        }
    }
}
