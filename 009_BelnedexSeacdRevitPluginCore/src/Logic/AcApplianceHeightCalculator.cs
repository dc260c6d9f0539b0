/*
 * Computes an air-conditioner family's mounting height in Revit units from an installation's
 * ceiling height and an offset chosen by installation type from the FamilyOffset given to the
 * constructor. CalcHeight picks the base and offset pair, converts each one on its own, and
 * returns their sum as a decimal. Floor-standing units use zero as the base, so only their offset
 * counts.
 */
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using AlriDex.Common;
using AlriDex.Revit.Logic;
using static AlriDex.Revit.Model.RevitParams;
using AlriDex.Revit.Unit.Model;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// エアコン機器の高さを計算クラス
    /// </summary>
    public class AcApplianceHeightCalculator: IHeightCalculator
    {
        /// <summary>
        /// ファミリ取り付け位置
        /// </summary>
        private FamilyOffset familyOffset;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="familyOffset">ファミリ取り付け位置</param>
        public AcApplianceHeightCalculator(FamilyOffset familyOffset)
        {
            this.familyOffset = familyOffset;
        }

        /// <summary>
        /// エアコン機器の高さを計算
        /// </summary>
        /// <param name="installation">設置情報</param>
        /// <returns>高さ（Revitの単位）</returns>
        public decimal CalcHeight(IInstallationPosition installation)
        {
            // 天吊用据え付け位置
            decimal ceilingHeight;
            // Both values stay in the plugin's own units until the conversion below, and a null
            // offset counts as zero.
            decimal hangoutHeight;

            if (installation.InstallationType == InstallationTypes.TentsuriYo)
            {
                ceilingHeight = installation.CeilingHeight;
                hangoutHeight = familyOffset.AcTentsuri ?? default(decimal);
            }
            else if (installation.InstallationType == InstallationTypes.YukaokiYo)
            {
                // For floor-standing units the base is zero, so the result is the converted offset
                // alone; for example, an offset of 0 gives 0 whatever the ceiling height is.
                ceilingHeight = default(decimal);
                hangoutHeight = familyOffset.AcYukaoki ?? default(decimal);
            }
            else if (installation.InstallationType == InstallationTypes.KabekakeYo)
            {
                ceilingHeight = installation.CeilingHeight;
                hangoutHeight = familyOffset.AcKabekake ?? default(decimal);
            }
            else if (installation.InstallationType == InstallationTypes.InpeiYo)
            {
                ceilingHeight = installation.CeilingHeight;
                hangoutHeight = familyOffset.AcInpei ?? default(decimal);
            }
            else if (installation.InstallationType == InstallationTypes.CassetteYo)
            {
                ceilingHeight = installation.CeilingHeight;
                hangoutHeight = familyOffset.AcCassette ?? default(decimal);
            }
            else
            {
                // Any other installation type falls back to the ceiling-mounted offset, so an
                // unexpected type still gets a height and does not fail.
                ceilingHeight = installation.CeilingHeight;
                hangoutHeight = familyOffset.AcTentsuri ?? default(decimal);
            }

            // 単位の変換
            var ceilingHeightValue = ConvertUtilities.ToDouble(ParameterUtilities.ToRevitUnit(ceilingHeight, UnitTypeKeys.Height));
            // Height and length use different unit keys, so each part is converted separately
            // before the two are added as doubles and turned back into a decimal.
            var hangoutHeightValue = ConvertUtilities.ToDouble(ParameterUtilities.ToRevitUnit(hangoutHeight, UnitTypeKeys.Length));
            return ConvertUtilities.ToDecimal(ceilingHeightValue + hangoutHeightValue);
        }
    }
}
