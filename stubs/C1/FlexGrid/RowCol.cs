// スタブ: ComponentOne FlexGrid for WPF の C1.WPF.FlexGrid.RowCol, Row, Column, NewRowTemplate (行・列) の代わり。
using System.Windows;
using System.Windows.Data;

namespace C1.WPF.FlexGrid
{
    /// <summary>行と列の共通部分</summary>
    public abstract class RowCol
    {
        private bool visible = true;

        /// <summary>属するグリッド</summary>
        public C1FlexGrid Grid { get; internal set; }

        /// <summary>コレクション内の位置</summary>
        public int Index { get; internal set; } = -1;

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Grid?.Invalidate(); }
        }

        public bool IsVisible => Visible;

        public bool IsReadOnly { get; set; }

        public bool AllowMerging { get; set; }

        public bool AllowDragging { get; set; } = true;

        public bool Selected { get; set; }

        public HorizontalAlignment? HeaderHorizontalAlignment { get; set; }

        public HorizontalAlignment? HorizontalAlignment { get; set; }

        public object Tag { get; set; }
    }

    /// <summary>行。データ連結時は DataItem に項目を持つ</summary>
    public class Row : RowCol
    {
        private readonly System.Collections.Generic.Dictionary<int, object> values = new System.Collections.Generic.Dictionary<int, object>();

        public Row()
        {
        }

        public Row(object dataItem)
        {
            DataItem = dataItem;
        }

        public object DataItem { get; set; }

        /// <summary>高さ (負数のときは既定の高さ)</summary>
        public double Height { get; set; } = -1;

        /// <summary>実際の高さ</summary>
        public double ActualHeight
        {
            get
            {
                if (Height >= 0) return Height;
                var rows = Grid?.Rows;
                return rows != null ? rows.DefaultSize : RowCollection.DefaultRowSize;
            }
        }

        /// <summary>列番号の値 (グリッドに属していなければ行自身が持つ値)</summary>
        public object this[int column]
        {
            get { return Grid != null && Index > -1 && Grid.Rows.Contains(this) ? Grid[Index, column] : GetUnboundValue(column); }
            set
            {
                if (Grid != null && Index > -1 && Grid.Rows.Contains(this)) Grid[Index, column] = value;
                else SetUnboundValue(column, value);
            }
        }

        internal object GetUnboundValue(int column)
        {
            object value;
            return values.TryGetValue(column, out value) ? value : null;
        }

        internal void SetUnboundValue(int column, object value)
        {
            values[column] = value;
        }
    }

    /// <summary>新規行入力用の行</summary>
    public class NewRowTemplate : Row
    {
    }

    /// <summary>列。データ連結時は Binding で項目のプロパティを指す</summary>
    public class Column : RowCol
    {
        private GridLength width = GridLength.Auto;

        public Binding Binding { get; set; }

        public string ColumnName { get; set; }

        public string Header { get; set; }

        public string Format { get; set; }

        public IValueConverter ValueConverter { get; set; }

        public System.Type DataType { get; set; }

        public GridLength Width
        {
            get { return width; }
            set { width = value; Grid?.Invalidate(); }
        }

        /// <summary>実際の幅</summary>
        public double ActualWidth => Width.IsAbsolute ? Width.Value : ColumnCollection.DefaultColumnSize;
    }
}
