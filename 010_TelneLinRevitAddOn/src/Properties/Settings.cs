using System.Configuration;

namespace Belnedex.Brarerex.AcLoad.Revit.Addon.Core.Properties
{
    /// <summary>
    /// アドインのアプリケーション設定
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// 既定のインスタンス
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// バージョン情報に表示する注記ファイル名(アドインフォルダ)
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("VersionInfoNote.txt")]
        public string VersionInfoNote => (string)this[nameof(VersionInfoNote)];
    }
}
