using Teigha.DatabaseServices;

namespace Belnedex.Win.Drawing
{
    /// <summary>
    /// 図面データベースの補助 (ファイル名 Aux.cs は Windows の予約名のため AuxTools.cs)
    /// </summary>
    public static class Aux
    {
        /// <summary>
        /// 現在のビューポートの ObjectId を取得する
        /// </summary>
        /// <param name="database">図面データベース</param>
        /// <returns>モデル空間ならビューポートテーブルの現在の記録、ペーパー空間ならレイアウトの現在のビューポート</returns>
        public static ObjectId GetActiveViewportId(Database database)
        {
            if (database.TileMode)
            {
                return database.CurrentViewportTableRecordId;
            }
            using (BlockTableRecord paperBTR = (BlockTableRecord)database.CurrentSpaceId.GetObject(OpenMode.ForRead))
            {
                using (Layout layout = (Layout)paperBTR.LayoutId.GetObject(OpenMode.ForRead))
                {
                    return layout.CurrentViewportId;
                }
            }
        }
    }
}
