using System.Configuration;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Properties
{
    /// <summary>
    /// プラグインのアプリケーション設定
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// 既定のインスタンス
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// %LOCALAPPDATA% の下のアプリケーションデータのサブフォルダ
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue(@"Belnedex System Planning\BRAREREX R3 for Revit\2.0")]
        public string AppDataSubDirPath => (string)this[nameof(AppDataSubDirPath)];

        /// <summary>
        /// 環境定義ファイル名
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("SfrAppConfig.json")]
        public string EnvConfigFile => (string)this[nameof(EnvConfigFile)];
    }
}
