// スタブ: ComponentOne FlexGrid for WPF の C1.WPF.FlexGrid.RowCollection, ColumnCollection の代わり。
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace C1.WPF.FlexGrid
{
    /// <summary>行・列コレクションの共通部分 (追加された要素に位置とグリッドを付ける)</summary>
    public abstract class RowColCollection<T> : ObservableCollection<T> where T : RowCol
    {
        internal C1FlexGrid Grid { get; set; }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            Reindex();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Reindex();
        }

        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);
            Reindex();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Grid?.Invalidate();
        }

        private void Reindex()
        {
            for (var i = 0; i < Count; i++)
            {
                this[i].Index = i;
                if (Grid != null) this[i].Grid = Grid;
            }
            Grid?.Invalidate();
        }
    }

    /// <summary>行のコレクション</summary>
    public class RowCollection : RowColCollection<Row>
    {
        internal const double DefaultRowSize = 24;

        /// <summary>行の既定の高さ</summary>
        public double DefaultSize { get; set; } = DefaultRowSize;

        /// <summary>選択されている行</summary>
        public List<Row> Selected
        {
            get
            {
                var grid = Grid;
                var range = grid?.Selection ?? new CellRange(-1, -1);
                var byRange = grid != null && grid.SelectionMode != SelectionMode.ListBox && range.IsValid;
                return this.Where(row => row.Selected || (byRange && row.Index >= range.TopRow && row.Index <= range.BottomRow)).ToList();
            }
        }
    }

    /// <summary>列のコレクション</summary>
    public class ColumnCollection : RowColCollection<Column>
    {
        internal const double DefaultColumnSize = 64;

        /// <summary>列の既定の幅</summary>
        public double DefaultSize { get; set; } = DefaultColumnSize;
    }
}
