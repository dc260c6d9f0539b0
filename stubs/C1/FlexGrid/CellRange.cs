// スタブ: ComponentOne FlexGrid for WPF の C1.WPF.FlexGrid.CellRange (セル範囲) の代わり。
using System;
using System.Collections.Generic;

namespace C1.WPF.FlexGrid
{
    /// <summary>行・列の範囲 (Row..Row2, Column..Column2)</summary>
    public struct CellRange
    {
        public CellRange(int row, int column) : this(row, column, row, column)
        {
        }

        public CellRange(int row, int column, int row2, int column2)
        {
            Row = row;
            Column = column;
            Row2 = row2;
            Column2 = column2;
        }

        public int Row { get; set; }
        public int Column { get; set; }
        public int Row2 { get; set; }
        public int Column2 { get; set; }

        public int TopRow => Math.Min(Row, Row2);
        public int BottomRow => Math.Max(Row, Row2);
        public int LeftColumn => Math.Min(Column, Column2);
        public int RightColumn => Math.Max(Column, Column2);
        public int RowSpan => BottomRow - TopRow + 1;
        public int ColumnSpan => RightColumn - LeftColumn + 1;
        public bool IsValid => Row > -1 && Column > -1 && Row2 > -1 && Column2 > -1;
        public bool IsSingleCell => IsValid && Row == Row2 && Column == Column2;

        /// <summary>範囲に含まれる各セル</summary>
        public IEnumerable<CellRange> Cells
        {
            get
            {
                if (!IsValid) yield break;
                for (var r = TopRow; r <= BottomRow; r++)
                    for (var c = LeftColumn; c <= RightColumn; c++)
                        yield return new CellRange(r, c);
            }
        }

        public bool Contains(int row, int column)
        {
            return IsValid && row >= TopRow && row <= BottomRow && column >= LeftColumn && column <= RightColumn;
        }
    }
}
