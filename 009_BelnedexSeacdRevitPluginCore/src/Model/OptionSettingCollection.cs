/*
 * Keeps a single static registry of option settings keyed by name. Initialize must run before
 * GetOptionSetting, since the lookup reads the static instance without a null check; it builds a
 * fresh registry, so a second call discards the first. Fixed settings become CommonSettingKey with
 * the key as name, and per-version settings become OptionSettingByVersion.
 */
using AlriDex.Revit.Model;
using AlriDex.Common;
using System.Collections.Generic;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// オプション設定コレクション
    /// </summary>
    public class OptionSettingCollection
    {
        #region コンストラクタ

        /// <summary>OptionSettingCollectionクラスの新しいインスタンスを作成。</summary>
        public OptionSettingCollection()
        {
        }

        #endregion コンストラクタ

        #region プロパティ

        private static OptionSettingCollection optionSettingCollection;

        /// <summary>
        /// Returned for any unknown key so callers get a setting object rather than null.
        /// </summary>
        private static IOptionSettingKey emptyOptionSetting = new CommonSettingKey("", "");

        private IDictionary<string, IOptionSettingKey> optionKeyMaps = new Dictionary<string, IOptionSettingKey>();

        #endregion

        public static IOptionSettingKey GetOptionSetting(string key)
        {
            if (optionSettingCollection.optionKeyMaps.ContainsKey(key))
            {
                return optionSettingCollection.optionKeyMaps[key];
            }
            else
            {
                return emptyOptionSetting;
            }
        }

        /// <summary>
        /// The version string only reaches the per-version entries; the fixed ones are the same for
        /// every version.
        /// </summary>
        public static void Initialize(string version)
        {
            optionSettingCollection = new OptionSettingCollection();

            Dictionary<string, object> dictionary = new Dictionary<string, object>()
            {
                { RevitParams.VInitialTentsuriOffset_TXT, RevitParams.VInitialTentsuriOffset},
                { RevitParams.VInitialYukaokiOffset_TXT, RevitParams.VInitialYukaokiOffset },
                { RevitParams.VInitialKabekakeOffset_TXT, RevitParams.VInitialKabekakeOffset},
                { RevitParams.VInitialTenumeOffset_TXT, RevitParams.VInitialTenumeOffset },
                { RevitParams.AcInitialTentsuriOffset_TXT, RevitParams.AcInitialTentsuriOffset },
                { RevitParams.AcInitialYukaokiOffset_TXT, RevitParams.AcInitialYukaokiOffset},
                { RevitParams.AcInitialKabekakeOffset_TXT, RevitParams.AcInitialKabekakeOffset},
                { RevitParams.AcInitialInpeiOffset_TXT, RevitParams.AcInitialInpeiOffset},
                { RevitParams.AcInitialCassetteOffset_TXT, RevitParams.AcInitialCassetteOffset},
                { RevitParams.VInitialTentsuriName_TXT, RevitParams.VInitialTentsuriName},
                { RevitParams.VInitialYukaokiName_TXT, RevitParams.VInitialYukaokiName},
                { RevitParams.VInitialKabekakeName_TXT, RevitParams.VInitialKabekakeName},
                { RevitParams.VInitialTenumeName_TXT, RevitParams.VInitialTenumeName},
                { RevitParams.CeilingHeightParameter_TXT, RevitParams.CeilingHeightParameter },
                { RevitParams.StartingUpdateChecked_TXT, true },
            };

            foreach (var item in dictionary)
            {
                var setting = new CommonSettingKey(item.Key, item.Value);
                // Dictionary.Add throws ArgumentException on a repeated key, so each _TXT name
                // must be distinct across both loops, which fill the same map.
                optionSettingCollection.optionKeyMaps.Add(item.Key, setting);
            }

            Dictionary<string, string> equipmentSettings = new Dictionary<string, string>();
            equipmentSettings.Add(RevitParams.RugFamilyDirectoryPath_TXT, "");
            foreach (var setting in equipmentSettings)
            {
                // The map key is the plain name while the setting's own Key becomes name + "_" +
                // version; for version V a lookup by name returns a setting whose Key ends with
                // _V.
                var item = new OptionSettingByVersion(setting.Key, version, setting.Value);
                optionSettingCollection.optionKeyMaps.Add(setting.Key, item);
            }
        }
    }
}
