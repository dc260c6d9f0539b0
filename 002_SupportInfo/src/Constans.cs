using System;

namespace SupportInfo
{
    /// <summary>
    /// 共通定数
    /// </summary>
    public static class Constans
    {
        /// <summary>
        /// 無し文字列
        /// </summary>
        public const string NoneText = "-";

        /// <summary>
        /// 送信後メッセージ
        /// </summary>
        public const string SendAfterMessage = "送信しました。";

        /// <summary>
        /// 送信エラーメッセージ
        /// </summary>
        public const string SendErrorMessage = "送信できませんでした。\n\n{0}";

        /// <summary>
        /// サポート情報Exeファイル名
        /// </summary>
        public const string SupportInfoExeName = "SupportInfoDesktop.exe";

        /// <summary>
        /// アプリ情報ファイルエントリ名
        /// </summary>
        public const string AppInfoFileEntryName = "AppInfo.txt";

        /// <summary>
        /// ウインドウ画像ファイルエントリ名
        /// </summary>
        public const string WindowImageFileEntryName = "Window.png";

        /// <summary>
        /// アプリ情報送信APIのURL
        /// </summary>
        public const string AppApiUrl = "https://support.example/support/api/app_send.cgi";

        /// <summary>
        /// エラー情報送信APIのURL
        /// </summary>
        public const string ErrorApiUrl = "https://support.example/support/api/error_send.cgi";

        /// <summary>
        /// アプリログ読込最大行数
        /// </summary>
        public const int MaxAppLogReadLines = 300;

        /// <summary>
        /// アプリ情報レポート形式のバージョン
        /// </summary>
        public static readonly Version ReportFormatVertion = new Version(1, 0, 2, 0);
    }
}
