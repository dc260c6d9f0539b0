namespace Belnedex.Seacd.Revit.Document.Model
{
    /// <summary>
    /// .:SeACD for Revit メッセージ定数:.
    /// </summary>
    public static class SefrMessageConstants
    {
        /// <summary>Revit から SeACD へ反映する操作の名前 (元に戻す履歴)</summary>
        public const string SeACDへ反映 = "Revitのデータを反映";

        /// <summary>旧バージョンのデータをコンバートした時のメッセージ</summary>
        public const string コンバート完了 = "旧バージョンで保存されたデータを現在のバージョンに変換しました。";

        /// <summary>ベータ版で保存されたデータを開こうとした時のメッセージ</summary>
        public const string ベータ版保存データ = "ベータ版で保存されたデータは開くことができません。";

        /// <summary>削除する台数 ({0}: 台数)</summary>
        public const string 削除台数 = "削除台数：{0}台";

        /// <summary>Revit のスペースが無くなった室を削除する時のメッセージ</summary>
        public const string 室削除 = "Revitでスペースが削除された室があります。対応する室を削除します。";

        /// <summary>選択している台数 ({0}: 台数)</summary>
        public const string 選択台数 = "選択台数：{0}台";
    }
}
