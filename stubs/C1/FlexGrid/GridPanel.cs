// スタブ: ComponentOne FlexGrid for WPF の C1.WPF.FlexGrid.GridPanel (セル・列見出し・行見出し・左上のパネル) の代わり。
using System.Collections.Generic;
using System.Windows;

namespace C1.WPF.FlexGrid
{
    /// <summary>グリッドの一区画。Rows と Columns はグリッド本体と共有するか、見出し用に自身で持つ</summary>
    public class GridPanel
    {
        private readonly Dictionary<long, object> values = new Dictionary<long, object>();

        internal GridPanel(C1FlexGrid grid, CellType cellType, RowCollection rows, ColumnCollection columns)
        {
            Grid = grid;
            CellType = cellType;
            Rows = rows;
            Columns = columns;
        }

        public C1FlexGrid Grid { get; }

        public CellType CellType { get; }

        public RowCollection Rows { get; }

        public ColumnCollection Columns { get; }

        /// <summary>セルの値 (データセルはグリッドの値、見出しはパネルが持つ値)</summary>
        public object this[int row, int column]
        {
            get
            {
                if (CellType == CellType.Cell) return Grid[row, column];
                object value;
                if (values.TryGetValue(Key(row, column), out value)) return value;
                if (CellType == CellType.ColumnHeader && row == Rows.Count - 1 && column > -1 && column < Columns.Count)
                {
                    var col = Columns[column];
                    return col.Header ?? col.ColumnName;
                }
                return null;
            }
            set
            {
                if (CellType == CellType.Cell)
                {
                    Grid[row, column] = value;
                    return;
                }
                values[Key(row, column)] = value;
                Grid.Invalidate();
            }
        }

        /// <summary>セルを表す要素を CellFactory で作って返します。</summary>
        public FrameworkElement GetCellElement(CellRange rng)
        {
            return Grid.CellFactory.CreateCell(Grid, CellType, rng);
        }

        private static long Key(int row, int column)
        {
            return ((long)row << 32) | (uint)column;
        }
    }
}
