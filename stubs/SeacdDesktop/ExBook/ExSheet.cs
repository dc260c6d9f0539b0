// 代替 (stand-in): SEACD デスクトップ本体が使う Excel 出力ライブラリ Belnedex.ExBook.EC の ExSheet。
// xlsx の読み書きは ClosedXML に任せる。
using ClosedXML.Excel;

namespace Belnedex.ExBook.EC
{
    /// <summary>
    /// Excel のシート
    /// </summary>
    public class ExSheet
    {
        /// <summary>ClosedXML のシート</summary>
        private readonly IXLWorksheet worksheet;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ExSheet(IXLWorksheet worksheet)
        {
            this.worksheet = worksheet;
        }

        /// <summary>使っている最後の行 (1 始まり。何も無ければ 0)</summary>
        public int LastRowNumber
        {
            get { return worksheet.LastRowUsed()?.RowNumber() ?? 0; }
        }

        /// <summary>
        /// セルに値を書く
        /// </summary>
        /// <param name="row">行 (1 始まり)</param>
        /// <param name="column">列 (1 始まり)</param>
        /// <param name="value">値 (null は空にする)</param>
        public void SetValue(int row, int column, object value)
        {
            worksheet.Cell(row, column).Value = XLCellValue.FromObject(value);
        }
    }
}
