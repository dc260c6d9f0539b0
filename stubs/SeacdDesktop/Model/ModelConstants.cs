// 代替 (stand-in): SEACD デスクトップ本体のモデル定数 Belnedex.Seacd.Model.ModelConstants (列挙型を入れた静的クラス)。
// 呼び出し側の版ごとに異なる名前 (VSelection / Vselection など) をすべて持つ。
namespace Belnedex.Seacd.Model
{
    /// <summary>
    /// モデルの定数
    /// </summary>
    public static class ModelConstants
    {
        /// <summary>空調の構成区分</summary>
        public enum AcConfigurationTypes { 空調系統, 室内機 }

        /// <summary>機器カテゴリーコード</summary>
        public enum ApplianceCategoryCodes
        {
            Unknown,
            Central000,
            ACPackage_Outdoor_Air1000,
            Outdoor_Air1010,
            ACPackage_Outdoor_Water1020,
            ACPackage_Indoor1100,
            Vent2000,
            VentOA2010,
            VentFan3000,
            VentFanIndoor3010,
            VentAccessories4000,
            VentAccessories4010,
            VentAccessories4020,
            BuildingMultiAirOutdoor,
            MultiFloorConvertibleAirOutdoor,
            RefriFloorConvertibleCompactAirOutdoor,
            RefriFloorConvertibleCompactAirIndoor,
            RefriVerticalHighStaticPressureDuct,
            RefriVerticalHighStaticPressureFanCoil,
            RefriVerticalLowStaticPressureDuct,
            RefriVerticalLowStaticPressureFanCoil,
            RefriVerticalLowStaticPressureFanCoilLowStaticPressureDuct,
            RefriVerticalLowStaticPressureWaterCoil,
            RefriVerticalLowStaticPressureWaterCoilLowStaticPressureDuct,
        }

        /// <summary>機器の電源周波数区分</summary>
        public enum AppliancePowerSupplyFrequencys { F50Hz, F60Hz, 調整できる }

        /// <summary>階の区分</summary>
        public enum FloorTypes { Ground, Underground, Penthouse }

        /// <summary>用紙サイズ</summary>
        public enum PaperSizeTypes { A4, A3 }

        /// <summary>建物の電源周波数</summary>
        public enum PowerSupplyFrequencys { データなし, F50Hz, F60Hz, 調整できる_50Hz, 調整できる_60Hz }

        /// <summary>選定モード</summary>
        public enum SelectionModes { Simple, SimpleUnitArea, Detail, DetailedModel, LoadDetermination }

        /// <summary>負荷の時刻</summary>
        public enum TimeTypes { Time09, Time12, Time14, Time16 }

        /// <summary>換気・空調の区分</summary>
        public enum VAcTypes { NotApplicable, V, Ac }

        /// <summary>換気ダクトの給排気区分</summary>
        public enum VDuctAirSectionTypes { 給気, 排気 }

        /// <summary>換気系統の給排気区分</summary>
        public enum VSystemAirSectionTypes { 給気, 排気, 給排気, Chamber, Api2gate }

        /// <summary>換気方式</summary>
        public enum VentilationTypes { _未設定_, _第１種換気_, _第２種換気_, _第３種換気_ }

        /// <summary>作業画面のキー</summary>
        public enum WorkViewKeys { SpacePage, RoomElement, 空室, LoadResult, AC, AcSelection, VSelection, Vselection, Revit }
    }
}
