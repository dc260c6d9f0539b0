using System.Collections.Generic;
using AlriDex.Common;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.ViewModel
{
    /// <summary>
    /// 計算条件設定画面のViewModel(室の初期値のうち計算条件の項目を編集する)
    /// </summary>
    public class CalcConditionSettingViewModel : RoomDefault
    {
        #region 定数

        /// <summary>
        /// 計算条件設定画面で編集する室の項目
        /// </summary>
        private static readonly string[] propertyNames =
        {
            nameof(CeilingTempCorrectionCondition),
            nameof(CeilingTempCorrectionCoefDirectInput),
            nameof(SHLoadCorrectionCoefSummarMargin),
            nameof(SHLoadCorrectionCoefSummarIntermittent),
            nameof(SHLoadCorrectionCoefSummerFun),
            nameof(SHLoadCorrectionCoefWinterMargin),
            nameof(SHLoadCorrectionCoefWinterIntermittent),
            nameof(DirectionCoefCsv),
            nameof(BlindAt9OpenCloseType),
            nameof(BlindOtherAt9OpenCloseType),
            nameof(BlindSolarHeatValue),
            nameof(WinterInnerIsCalc),
            nameof(WinterInnerHumanLoadRate),
            nameof(WinterInnerLightingLoadRate),
            nameof(WinterInnerOtherLoadAppliance),
            nameof(WinterInnerOtherLoadOther),
            nameof(MinusTypeSummer),
            nameof(MinusTypeWinter),
        };

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 室の初期値から生成する。
        /// </summary>
        /// <param name="roomDefault">室の初期値</param>
        /// <param name="isInitValue">true:計算条件を既定値で初期化する、false:室の初期値の値を使う</param>
        public CalcConditionSettingViewModel(RoomDefault roomDefault, bool isInitValue)
        {
            if (isInitValue || roomDefault == null)
            {
                this.SetDefaultDataCalcConditionSetting();
            }
            else
            {
                ReflectionUtility.OverrideProperty(roomDefault, this, false, propertyNames);
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 計算条件設定画面で編集する項目のプロパティ名
        /// </summary>
        /// <returns>プロパティ名</returns>
        public IEnumerable<string> GetPropertyNames()
        {
            return propertyNames;
        }

        #endregion
    }
}
