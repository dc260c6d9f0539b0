// 代替 (stand-in): GrapeCity SPREAD for WPF の表コントロール GcSpreadGrid。
// 行数・列・セルの値・選択範囲などを保持するだけのコントロール (描画は行わない)。
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

namespace GrapeCity.Windows.SpreadGrid
{
    /// <summary>
    /// 表コントロール
    /// </summary>
    public class GcSpreadGrid : Control
    {
        /// <summary>アクティブセルの行番号</summary>
        private int activeRowIndex = -1;

        /// <summary>選択が変わったとき</summary>
        public event EventHandler SelectionChanged;

        /// <summary>アクティブセルの行番号 (無ければ -1。変えると選択の変更を通知する)</summary>
        public int ActiveRowIndex
        {
            get { return activeRowIndex; }
            set
            {
                activeRowIndex = value;
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>選択範囲</summary>
        public List<CellRange> SelectedRanges { get; } = new List<CellRange>();

        /// <summary>列</summary>
        public List<Column> Columns { get; } = new List<Column>();

        /// <summary>セル</summary>
        public CellCollection Cells { get; } = new CellCollection();

        /// <summary>行数</summary>
        public int RowCount { get; set; }

        /// <summary>列数 (列の数を増減する)</summary>
        public int ColumnCount
        {
            get { return Columns.Count; }
            set
            {
                while (Columns.Count < value) Columns.Add(new Column());
                if (Columns.Count > value) Columns.RemoveRange(value, Columns.Count - value);
            }
        }

        /// <summary>列幅の変更を許可するか否か</summary>
        public bool CanUserResizeColumns { get; set; }

        /// <summary>行の高さの変更を許可するか否か</summary>
        public bool CanUserResizeRows { get; set; }

        /// <summary>既定の行の高さ</summary>
        public double DefaultRowHeight { get; set; }
    }

    /// <summary>
    /// 列
    /// </summary>
    public class Column
    {
        /// <summary>ロックするか否か (null は既定)</summary>
        public bool? Locked { get; set; }

        /// <summary>幅</summary>
        public double Width { get; set; }

        /// <summary>背景</summary>
        public Brush Background { get; set; }
    }

    /// <summary>
    /// セル
    /// </summary>
    public class Cell
    {
        /// <summary>値</summary>
        public object Value { get; set; }

        /// <summary>ロックするか否か (null は列の設定に従う)</summary>
        public bool? Locked { get; set; }

        /// <summary>背景</summary>
        public Brush Background { get; set; }
    }

    /// <summary>
    /// セルの集合 (行・列で取り出すと、初めてのセルはその場で作る)
    /// </summary>
    public class CellCollection
    {
        /// <summary>作ったセル</summary>
        private readonly Dictionary<Tuple<int, int>, Cell> cells = new Dictionary<Tuple<int, int>, Cell>();

        /// <summary>セル</summary>
        public Cell this[int row, int column]
        {
            get
            {
                var key = Tuple.Create(row, column);
                Cell cell;
                if (!cells.TryGetValue(key, out cell))
                {
                    cell = new Cell();
                    cells.Add(key, cell);
                }
                return cell;
            }
        }
    }

    /// <summary>
    /// セル範囲
    /// </summary>
    public class CellRange
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CellRange(int row, int rowCount)
        {
            Row = row;
            RowCount = rowCount;
        }

        /// <summary>先頭行</summary>
        public int Row { get; }

        /// <summary>行数</summary>
        public int RowCount { get; }
    }
}
