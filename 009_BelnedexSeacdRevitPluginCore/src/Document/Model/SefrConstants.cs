using System;
using System.ComponentModel.DataAnnotations;

namespace Belnedex.Seacd.Revit.Document.Model
{
    /// <summary>
    /// .:SeACD for Revit 定数:.
    /// </summary>
    public static class SefrConstants
    {
        #region 定数

        /// <summary>ファミリ名・タイプ名などをつなぐ区切り文字</summary>
        public const string Separator = "_";

        /// <summary>ファミリの既定のタイプ名</summary>
        public const string DefaltFamilyType = "標準";

        /// <summary>機器ファミリに追加するパラメータの共有パラメータ グループ名</summary>
        public const string AddApplianceParameterGroup = "機器追加パラメータ";

        /// <summary>ファミリ配置のオフセットの上限値 (mm)</summary>
        public const decimal MaxOffset = 9999M;

        /// <summary>ファミリ配置のオフセットの下限値 (mm)</summary>
        public const decimal MinOffset = -9999M;

        /// <summary>SeACD (単体版) の名称</summary>
        public const string StandardApp_タイトル = "SeACD";

        /// <summary>SeACD (単体版) のファイルの拡張子</summary>
        public const string StandardApp_拡張子 = ".seacd";

        /// <summary>保存形式バージョン 1.1.0.0</summary>
        public static readonly Version Version_1_1_0_0 = new Version(1, 1, 0, 0);

        /// <summary>保存形式バージョン 1.1.1.0</summary>
        public static readonly Version Version_1_1_1_0 = new Version(1, 1, 1, 0);

        #endregion

        #region 列挙

        /// <summary>パラメータの設定先</summary>
        public enum ElementType
        {
            /// <summary>インスタンス パラメータ</summary>
            Instance,

            /// <summary>インスタンス パラメータ (Instance と同じ)</summary>
            ElementInstance = Instance,

            /// <summary>タイプ パラメータ</summary>
            TYPE_PARAM,
        }

        /// <summary>ファミリ パラメータのキー</summary>
        public enum FamilyParameterKeys
        {
            ApplianceNumber,
            DesignVentVol,
            IsSupply,
            NeedVentVol,
            Number,
            PowerSupplyFrequency,
            RoomName,
            SystemName,
            機番,
        }

        /// <summary>連携の結果</summary>
        public enum LinkResults
        {
            None,
            OK,
            Ng,
            Cancel,
            Error,
        }

        /// <summary>スペース (室) のパラメータのキー</summary>
        public enum ParameterKeys
        {
            CeilingHeight,
            DesignConditions_IndoorCoolingLHDesignPeakTimeString,
            DesignConditions_IndoorCoolingLHDesignValue1,
            DesignConditions_IndoorCoolingLHDesignValue2,
            DesignConditions_IndoorCoolingLHDesignValue3,
            DesignConditions_IndoorCoolingLHDesignValue4,
            DesignConditions_IndoorCoolingLHPeakValue,
            DesignConditions_IndoorCoolingSHDesignPeakTimeString,
            DesignConditions_IndoorCoolingSHDesignValue1,
            DesignConditions_IndoorCoolingSHDesignValue2,
            DesignConditions_IndoorCoolingSHDesignValue3,
            DesignConditions_IndoorCoolingSHDesignValue4,
            DesignConditions_IndoorCoolingSHPeakValue,
            DesignConditions_IndoorCoolingTotalDesignValue1,
            DesignConditions_IndoorCoolingTotalDesignValue2,
            DesignConditions_IndoorCoolingTotalDesignValue3,
            DesignConditions_IndoorHeatingDesignValue,
            DesignConditions_OutdoorAirCoolingDesignPeakTimeString,
            DesignConditions_OutdoorAirCoolingDesignValue1,
            DesignConditions_OutdoorAirCoolingDesignValue2,
            DesignConditions_OutdoorAirCoolingDesignValue3,
            DesignConditions_OutdoorAirCoolingDesignValue4,
            DesignConditions_OutdoorAirCoolingPeakValue,
            DesignConditions_OutdoorAirHeatingValue,
            Load09IndoorCoolingLH,
            Load09IndoorCoolingSH,
            Load09OutdoorAirCooling,
            Load12IndoorCoolingLH,
            Load12IndoorCoolingSH,
            Load12OutdoorAirCooling,
            Load14IndoorCoolingLH,
            Load14IndoorCoolingSH,
            Load14OutdoorAirCooling,
            Load16IndoorCoolingLH,
            Load16IndoorCoolingSH,
            Load16OutdoorAirCooling,
            LoadCoolingRequiredWaterDensityCalcMethod,
            LoadHeatingRequiredWaterDensityCalcMethod,
            LoadIndoorCoolingLHTime,
            LoadIndoorCoolingSHTime,
            LoadIndoorCoolingSHTimeNoSolarRadiation,
            LoadIndoorHeating,
            LoadMaxDailyIndoorCoolingLH,
            LoadMaxDailyIndoorCoolingSH,
            LoadMaxDailyOutdoorAirCooling,
            LoadOutdoorAirCoolingTime,
            LoadOutdoorAirHeating,
            ProjectAddress,
            ProjectBuildingStructure,
            ProjectBuildingUses,
            ProjectName,
            ProjectSubject,
            ProjectTotalFloorSpace,
            人体潜熱,
            人体顕熱,
            人員密度,
            人数,
            冷房LH冷房室負荷,
            冷房LH時刻A12時,
            冷房LH時刻B13時,
            冷房LH時刻C14時,
            冷房LH時刻D16時,
            冷房LH最大時刻,
            冷房LH結果に記載するもの,
            冷房SH冷房室負荷,
            冷房SH時刻A12時,
            冷房SH時刻B13時,
            冷房SH時刻C14時,
            冷房SH時刻D16時,
            冷房SH最大,
            冷房SH最大時刻,
            冷房SH結果に記載するもの,
            冷房外気12時,
            冷房外気13時,
            冷房外気14時,
            冷房外気16時,
            冷房外気冷房負荷,
            冷房外気結果に記載するもの,
            単位面積OA負荷,
            単位面積照明負荷,
            単位風量,
            外気暖房,
            天井高,
            室名,
            局所換気器具番号,
            排気系統換気扇器具番号,
            換気回数,
            換気方式,
            暖房,
            空調種類,
            給気系統換気扇器具番号,
            風量_排気,
            風量_給気,
        }

        /// <summary>機器表の種類</summary>
        public enum ReportTypes
        {
            /// <summary>空調機器表</summary>
            AC,

            /// <summary>換気機器表</summary>
            V,
        }

        /// <summary>換気方式 (SeACD の換気方式と同じ並び)</summary>
        public enum VentilationTypes
        {
            [Display(Name = "")]
            _未設定_,

            [Display(Name = "第1種換気")]
            _第１種換気_,

            [Display(Name = "第2種換気")]
            _第２種換気_,

            [Display(Name = "第3種換気")]
            _第３種換気_,
        }

        #endregion
    }
}
