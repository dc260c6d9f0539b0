using System.Windows.Input;

namespace Belnedex.Brarerex.AcLoad.Main
{
    /// <summary>
    /// メインウィンドウのアプリケーション固有コマンド
    /// </summary>
    public static class AppCommands
    {
        /// <summary>インポート</summary>
        public static readonly RoutedUICommand Import = new RoutedUICommand("インポート", nameof(Import), typeof(AppCommands));
        /// <summary>CSV出力</summary>
        public static readonly RoutedUICommand OutputCsv = new RoutedUICommand("CSV出力", nameof(OutputCsv), typeof(AppCommands));
        /// <summary>オプション</summary>
        public static readonly RoutedUICommand Option = new RoutedUICommand("オプション", nameof(Option), typeof(AppCommands));
        /// <summary>バージョン情報</summary>
        public static readonly RoutedUICommand Version = new RoutedUICommand("バージョン情報", nameof(Version), typeof(AppCommands));
        /// <summary>オンラインサポート</summary>
        public static readonly RoutedUICommand OnlineSupport = new RoutedUICommand("オンラインサポート", nameof(OnlineSupport), typeof(AppCommands));
        /// <summary>ホームページ</summary>
        public static readonly RoutedUICommand BelnedexHomePage = new RoutedUICommand("ホームページ", nameof(BelnedexHomePage), typeof(AppCommands));
        /// <summary>起動時に最新版を確認</summary>
        public static readonly RoutedUICommand StartUpCheck = new RoutedUICommand("起動時に確認", nameof(StartUpCheck), typeof(AppCommands));
        /// <summary>最新版の確認</summary>
        public static readonly RoutedUICommand UpdateCheck = new RoutedUICommand("最新版の確認", nameof(UpdateCheck), typeof(AppCommands));
        /// <summary>更新履歴</summary>
        public static readonly RoutedUICommand ShowUpdateHistory = new RoutedUICommand("更新履歴", nameof(ShowUpdateHistory), typeof(AppCommands));
        /// <summary>ログフォルダを開く</summary>
        public static readonly RoutedUICommand OpenLogFolder = new RoutedUICommand("ログフォルダ", nameof(OpenLogFolder), typeof(AppCommands));
        /// <summary>サポート情報送信</summary>
        public static readonly RoutedUICommand SendSupportInfo = new RoutedUICommand("サポート情報送信", nameof(SendSupportInfo), typeof(AppCommands));
    }
}
