// スタブ: ComponentOne Excel for WPF の C1.WPF.Excel.XLSheet, XLCell, XLSheetCollection (シートとセル) の代わり。
using System.Collections.Generic;

namespace C1.WPF.Excel
{
    /// <summary>シートの一覧</summary>
    public class XLSheetCollection : List<XLSheet>
    {
    }

    /// <summary>シート。セルは行・列 (0 始まり) で引く</summary>
    public class XLSheet
    {
        private readonly Dictionary<long, XLCell> cells = new Dictionary<long, XLCell>();

        public XLSheet(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        /// <summary>セル (無ければ空のセルを作って返す)</summary>
        public XLCell this[int row, int column]
        {
            get
            {
                var key = ((long)row << 32) | (uint)column;
                XLCell cell;
                if (!cells.TryGetValue(key, out cell))
                {
                    cell = new XLCell();
                    cells.Add(key, cell);
                }
                return cell;
            }
        }
    }

    /// <summary>セル</summary>
    public class XLCell
    {
        public object Value { get; set; }

        public string Text => Value?.ToString() ?? string.Empty;
    }
}
