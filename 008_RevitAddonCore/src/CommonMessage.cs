namespace Belnedex.Seacd.Revit.Addon.Core
{
    /// <summary>
    /// アドインのメッセージ定数
    /// </summary>
    public static class CommonMessage
    {
        /// <summary>Revitドキュメントに保存データが無い ({0}: 製品名)</summary>
        public static readonly string メッセージ_データ未保存 = "このRevitファイルには{0}のデータが保存されていません。";
    }
}
