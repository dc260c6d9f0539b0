// スタブ: ComponentOne FlexGrid for WPF の C1.WPF.FlexGrid.CellRangeEventArgs, CellEditEventArgs, HitTestInfo の代わり。
using System;
using System.Windows;

namespace C1.WPF.FlexGrid
{
    /// <summary>セル範囲についてのイベント引数</summary>
    public class CellRangeEventArgs : EventArgs
    {
        public CellRangeEventArgs(GridPanel panel, CellRange rng)
        {
            Panel = panel;
            CellRange = rng;
        }

        public GridPanel Panel { get; }
        public CellRange CellRange { get; }
        public int Row => CellRange.Row;
        public int Column => CellRange.Column;
        public bool Cancel { get; set; }
    }

    /// <summary>セル編集についてのイベント引数</summary>
    public class CellEditEventArgs : CellRangeEventArgs
    {
        public CellEditEventArgs(GridPanel panel, CellRange rng, FrameworkElement editor) : base(panel, rng)
        {
            Editor = editor;
        }

        /// <summary>編集に使うコントロール</summary>
        public FrameworkElement Editor { get; }
    }

    /// <summary>位置からセルを求めた結果</summary>
    public class HitTestInfo
    {
        internal HitTestInfo(CellType cellType, int row, int column, Point point)
        {
            CellType = cellType;
            Row = row;
            Column = column;
            Point = point;
        }

        public CellType CellType { get; }
        public int Row { get; }
        public int Column { get; }
        public Point Point { get; }
        public CellRange CellRange => new CellRange(Row, Column);
    }
}
