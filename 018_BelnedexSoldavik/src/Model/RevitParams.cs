/*
 * Holds fixed values shared by the Revit model code. These are the standard-edition file
 * extension, initial offsets and display names per installation type, and three installation-type
 * enums. They also include Revit parameter names, text keys for option settings, plot equipment
 * kinds, a schema GUID string and a numeric display format.
 */
using Autodesk.Revit.DB;
using Belnedex.CommonEntity;
using AlriDex.Common;
using AlriDex.Geometory;

namespace AlriDex.Revit.Model
{
    public static class RevitParams
    {
        public static readonly string ファイル_Seacd標準版ファイル拡張子 = ".isscd";

        /// <summary>
        /// The offsets are decimal literals, so they hold exact values. The V group has four
        /// entries, one per non-None member of VInstallationTypes, and the Ac group has five, one
        /// per non-None member of AcInstallationTypes.
        /// </summary>
        public static readonly decimal VInitialTentsuriOffset = 300M;
        public static readonly decimal VInitialYukaokiOffset = 0M;
        public static readonly decimal VInitialKabekakeOffset = -500M;
        public static readonly decimal VInitialTenumeOffset = 0M;

        public static readonly decimal AcInitialTentsuriOffset = 0M;
        public static readonly decimal AcInitialYukaokiOffset = 0M;
        public static readonly decimal AcInitialKabekakeOffset = -300M;
        public static readonly decimal AcInitialInpeiOffset = 300M;
        public static readonly decimal AcInitialCassetteOffset = 0M;

        /// <summary>
        /// The wall-mounted text is 壁付, which differs from the enum member 壁掛け, so Enum.Parse on
        /// these strings does not find that member.
        /// </summary>
        public static readonly string VInitialTentsuriName = "天吊";
        public static readonly string VInitialYukaokiName = "床置";
        public static readonly string VInitialKabekakeName = "壁付";
        public static readonly string VInitialTenumeName = "天埋";

        /// <summary>
        /// Underlying values start with None = 0, so 天埋 is 4 here.
        /// </summary>
        public enum VInstallationTypes
        {
            None,
            天吊,
            床置,
            壁掛け,
            天埋,
        }

        /// <summary>
        /// The English-named members are aliases sharing values 1 to 6 with the Japanese ones, and
        /// Enum.ToString on such a value may return either name. 天埋 is 6 here but 4 in
        /// VInstallationTypes, so a numeric cast from VInstallationTypes turns 天埋 into 天吊_隠ぺい.
        /// </summary>
        public enum InstallationTypes
        {
            None,
            天吊,
            床置,
            壁掛け,
            天吊_隠ぺい,
            カセット,
            天埋,
            TentsuriYo = 天吊,
            YukaokiYo = 床置,
            KabekakeYo = 壁掛け,
            InpeiYo = 天吊_隠ぺい,
            CassetteYo = カセット,
            TenumeYo = 天埋,
        }

        /// <summary>
        /// Values 0 to 5 line up with the first six members of InstallationTypes, so a numeric cast
        /// between the two keeps the same meaning.
        /// </summary>
        public enum AcInstallationTypes
        {
            None,
            天吊,
            床置,
            壁掛け,
            天吊_隠ぺい,
            カセット,
        }

        public static readonly string CeilingHeightParameter = "天井高_長さ";

        public static readonly string TentsuriParameterName = "天吊";
        public static readonly string YukaokiParameterName = "床置";
        public static readonly string KabekakeParameterName = "壁付";
        public static readonly string TenumeParameterName = "天埋";

        /// <summary>
        /// Each _TXT string is the name of the field it pairs with; for example,
        /// VInitialTentsuriOffset_TXT is "VInitialTentsuriOffset". Renaming a field does not change
        /// its key.
        /// </summary>
        public static readonly string RugFamilyDirectoryPath_TXT = "RugFamilyDirectoryPath";
        public static readonly string VInitialTentsuriOffset_TXT = "VInitialTentsuriOffset";
        public static readonly string VInitialYukaokiOffset_TXT = "VInitialYukaokiOffset";
        public static readonly string VInitialKabekakeOffset_TXT = "VInitialKabekakeOffset";
        public static readonly string VInitialTenumeOffset_TXT = "VInitialTenumeOffset";
        public static readonly string AcInitialTentsuriOffset_TXT = "AcInitialTentsuriOffset";
        public static readonly string AcInitialYukaokiOffset_TXT = "AcInitialYukaokiOffset";
        public static readonly string AcInitialKabekakeOffset_TXT = "AcInitialKabekakeOffset";
        public static readonly string AcInitialInpeiOffset_TXT = "AcInitialInpeiOffset";
        public static readonly string AcInitialCassetteOffset_TXT = "AcInitialCassetteOffset";

        public static readonly string VInitialTentsuriName_TXT = "VInitialTentsuriName";
        public static readonly string VInitialYukaokiName_TXT = "VInitialYukaokiName";
        public static readonly string VInitialKabekakeName_TXT = "VInitialKabekakeName";
        public static readonly string VInitialTenumeName_TXT = "VInitialTenumeName";


        public static readonly string CeilingHeightParameter_TXT = "CeilingHeightParameter";

        public static readonly string StartingUpdateChecked_TXT = "StartingUpdateChecked";

        /// <summary>
        /// プロットに設定されている機器種別
        /// </summary>
        public static readonly string プロット_機器種別_換気機器 = "換気機器";
        /// <summary>
        /// プロットに設定されている機器種別
        /// </summary>
        public static readonly string プロット_機器種別_空調機器 = "空調機器";

        /// <summary>
        /// Held as text rather than as a Guid, so any use has to parse it, and it must stay a valid
        /// GUID string for parsing to succeed.
        /// </summary>
        public static readonly string スキーマGUID = "E0C81177-2469-49AC-980A-F741C65094CC";

        public static readonly string 室を追加_データ操作 = "Revit連携: スペースを選択して系統に追加";

        /// <summary>
        /// A custom numeric format with no decimals and no group separators: 1234.6 formats as
        /// "1235", 0 as "0" and -500 as "-500".
        /// </summary>
        public static readonly string NumberFormat = "##0";


        /// <summary>
        /// スペースのパラメータ
        /// </summary>
        public static readonly string スペース_プロパティ_名前 = "スペース";
    }
}
