using AlriDex.Common;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.ViewModel
{
    /// <summary>
    /// 室内条件設定画面のViewModel(室の初期値のうち室内条件の項目を編集する)
    /// </summary>
    public class IndoorConditionSettingViewModel : RoomDefault
    {
        #region コンストラクタ

        /// <summary>
        /// 室の初期値から生成する。
        /// </summary>
        /// <param name="roomDefault">室の初期値</param>
        /// <param name="isInitValue">true:室内条件を既定値で初期化する、false:室の初期値の値を使う</param>
        public IndoorConditionSettingViewModel(RoomDefault roomDefault, bool isInitValue)
        {
            if (roomDefault != null)
            {
                ReflectionUtility.OverrideProperty(roomDefault, this, false);
            }

            if (isInitValue || roomDefault == null)
            {
                this.SetDefaultDataIndoorConditionSetting();
            }
        }

        #endregion
    }
}
