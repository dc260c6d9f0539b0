/*
 * Computes a ventilation fan family's mounting height in Revit units: the installation's ceiling
 * height plus an offset chosen by installation type from FamilyOffset, with the ceiling-mounted
 * offset used for any unknown type. Unlike the air-conditioner calculator, every type here adds
 * the ceiling height, floor-standing included. A static table, built once from app config names,
 * maps fan appliance names to installation types. Each key may list several names separated by
 * semicolons, and GetInstallationTypes searches those names.
 */
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using AlriDex.Common;
using AlriDex.Revit.Logic;
using static AlriDex.Revit.Model.RevitParams;
using AlriDex.Revit.Unit.Model;
using System.Collections.Generic;
using System.Linq;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// 換気扇機器の高さを計算
    /// </summary>
    public class VApplianceHeightCalculator : IHeightCalculator
    {

        /// <summary>
        /// ファミリ取り付け位置
        /// </summary>
        FamilyOffset familyOffset;

        /// <summary>
        /// 換気扇機器名称と設置名称の辞書
        /// </summary>
        static IDictionary<string, InstallationTypes> installationTypeDictionary = new Dictionary<string, InstallationTypes>
        {
            { Application.SefrAppConfig.VInitialTentsuriName, InstallationTypes.TentsuriYo },
            { Application.SefrAppConfig.VInitialYukaokiName, InstallationTypes.YukaokiYo },
            { Application.SefrAppConfig.VInitialKabekakeName, InstallationTypes.KabekakeYo },
            { Application.SefrAppConfig.VInitialTenumeName, InstallationTypes.TenumeYo }
        };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="familyOffset">ファミリ取り付け位置</param>
        public VApplianceHeightCalculator(FamilyOffset familyOffset)
        {
            this.familyOffset = familyOffset;
        }

        /// <summary>
        /// 換気扇機器の高さを計算
        /// </summary>
        /// <param name="installation">設置情報</param>
        /// <returns>高さ（Revitの単位）</returns>
        public decimal CalcHeight(IInstallationPosition installation)
        {
            // 天吊用据え付け位置
            decimal ceilingHeight;
            // A null offset counts as zero in every branch.
            decimal hangoutHeight;

            if (installation.InstallationType == InstallationTypes.TentsuriYo)
            {
                ceilingHeight = installation.CeilingHeight;
                hangoutHeight = familyOffset.VTentsuri ?? default(decimal);
            }
            else if (installation.InstallationType == InstallationTypes.YukaokiYo)
            {
                // Floor-standing fans still start from the ceiling height. For example, a ceiling
                // height of 2400 and an offset of -2000 give the converted 2400 (as a height) plus
                // the converted -2000 (as a length).
                ceilingHeight = installation.CeilingHeight;
                hangoutHeight = familyOffset.VYukaoki ?? default(decimal);
            }
            else if (installation.InstallationType == InstallationTypes.KabekakeYo)
            {
                ceilingHeight = installation.CeilingHeight;
                hangoutHeight = familyOffset.VKabekake ?? default(decimal);
            }
            else if (installation.InstallationType == InstallationTypes.TenumeYo)
            {
                ceilingHeight = installation.CeilingHeight;
                hangoutHeight = familyOffset.VTenume ?? default(decimal);
            }
            else
            {
                // Any unrecognised installation type falls back to the ceiling-mounted offset.
                ceilingHeight = installation.CeilingHeight;
                hangoutHeight = familyOffset.VTentsuri ?? default(decimal);
            }

            // 単位の変換
            var ceilingHeightValue = ConvertUtilities.ToDouble(ParameterUtilities.ToRevitUnit(ceilingHeight, UnitTypeKeys.Height));
            // Height and length use different unit keys, so each part is converted separately
            // before the two are added as doubles.
            var hangoutHeightValue = ConvertUtilities.ToDouble(ParameterUtilities.ToRevitUnit(hangoutHeight, UnitTypeKeys.Length));
            return ConvertUtilities.ToDecimal(ceilingHeightValue + hangoutHeightValue);
        }

        /// <summary>
        /// 設置された換気扇機器の名前から設置タイプを取得
        /// </summary>
        /// <param name="installationType">設置タイプ文字列</param>
        /// <returns>設置タイプ</returns>
        public static InstallationTypes GetInstallationTypes(string installationType)
        {
            // Entries are checked in the dictionary's enumeration order, and the first key that
            // lists the name wins, so a name listed under two keys gets whichever comes first.
            foreach (var item in installationTypeDictionary)
            {
                // The key is split on ';' and blank parts are dropped. The match is exact and
                // case-sensitive, so "A;B;" matches "B" but not " B" or "b".
                if (item.Key.Split(';').Where(str => !string.IsNullOrWhiteSpace(str)).Contains(installationType))
                {
                    return item.Value;
                }
            }

            // A name found in no key, including null or empty, falls back to ceiling-mounted.
            return InstallationTypes.TentsuriYo;
        }
    }
}
