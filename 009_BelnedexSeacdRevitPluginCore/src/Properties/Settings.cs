namespace Belnedex.Seacd.Revit.Plugin.Core.Properties
{
    /// <summary>
    /// アプリケーションの設定
    /// </summary>
    internal sealed class Settings
    {
        /// <summary>既定の設定</summary>
        public static Settings Default { get; } = new Settings();

        /// <summary>ローカル保存データを置く %LOCALAPPDATA% 以下のディレクトリ</summary>
        public string AppDataSubDirPath { get; } = @"Northwind Design Lab\SeACD for Revit";

        /// <summary>環境設定ファイル名</summary>
        public string EnvConfigFile { get; } = "SeacdForRevitEnv.config";
    }
}
