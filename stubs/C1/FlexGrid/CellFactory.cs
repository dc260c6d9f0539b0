// スタブ: ComponentOne FlexGrid for WPF の C1.WPF.FlexGrid.CellFactory (セル・見出し・編集用の要素を作る) の代わり。
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace C1.WPF.FlexGrid
{
    /// <summary>セルを表す要素を作る。派生クラスで作り方を変える</summary>
    public class CellFactory
    {
        /// <summary>セルの要素 (枠と内容) を作ります。</summary>
        public virtual FrameworkElement CreateCell(C1FlexGrid grid, CellType cellType, CellRange rng)
        {
            var bdr = new Border { BorderThickness = new Thickness(0, 0, 1, 1), Padding = new Thickness(2, 0, 2, 0) };
            switch (cellType)
            {
                case CellType.ColumnHeader:
                    bdr.BorderBrush = grid.HeaderGridLinesBrush;
                    CreateColumnHeaderContent(grid, bdr, rng);
                    break;
                case CellType.RowHeader:
                    bdr.BorderBrush = grid.HeaderGridLinesBrush;
                    CreateRowHeaderContent(grid, bdr, rng);
                    break;
                case CellType.TopLeft:
                    bdr.BorderBrush = grid.HeaderGridLinesBrush;
                    CreateTopLeftContent(grid, bdr, rng);
                    break;
                default:
                    bdr.BorderBrush = grid.GridLinesBrush;
                    CreateCellContent(grid, bdr, rng);
                    break;
            }
            ApplyCellStyles(grid, cellType, rng, bdr);
            return bdr;
        }

        /// <summary>データセルの内容を作ります (列の Binding があれば項目に連結する)。</summary>
        public virtual void CreateCellContent(C1FlexGrid grid, Border bdr, CellRange rng)
        {
            var column = grid.Columns[rng.Column];
            var item = grid.Rows[rng.Row].DataItem;
            var value = grid[rng.Row, rng.Column];

            if (value is bool && column.ValueConverter == null)
            {
                var chk = new CheckBox { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
                if (column.Binding != null && item != null) chk.SetBinding(ToggleButton_IsChecked, CreateBinding(column, item, BindingMode.TwoWay));
                else chk.IsChecked = (bool)value;
                bdr.Child = chk;
                return;
            }

            var tbk = new TextBlock { VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = column.HorizontalAlignment ?? HorizontalAlignment.Stretch };
            if (column.Binding != null && item != null) tbk.SetBinding(TextBlock.TextProperty, CreateBinding(column, item, BindingMode.OneWay));
            else tbk.Text = value?.ToString();
            bdr.Child = tbk;
        }

        /// <summary>編集用の要素 (枠の中のテキストボックス) を作ります。</summary>
        public virtual FrameworkElement CreateCellEditor(C1FlexGrid grid, CellType cellType, CellRange rng)
        {
            var column = grid.Columns[rng.Column];
            var item = grid.Rows[rng.Row].DataItem;
            var txt = new TextBox { BorderThickness = new Thickness(0) };
            if (column.Binding != null && item != null) txt.SetBinding(TextBox.TextProperty, CreateBinding(column, item, BindingMode.TwoWay));
            else txt.Text = grid[rng.Row, rng.Column]?.ToString();
            return new Border { Child = txt };
        }

        /// <summary>列見出しの内容を作ります。</summary>
        public virtual void CreateColumnHeaderContent(C1FlexGrid grid, Border bdr, CellRange rng)
        {
            var column = rng.Column > -1 && rng.Column < grid.Columns.Count ? grid.Columns[rng.Column] : null;
            bdr.Child = new TextBlock
            {
                Text = grid.ColumnHeaders[rng.Row, rng.Column]?.ToString(),
                HorizontalAlignment = column?.HeaderHorizontalAlignment ?? HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                TextWrapping = TextWrapping.Wrap,
            };
        }

        /// <summary>行見出しの内容を作ります。</summary>
        public virtual void CreateRowHeaderContent(C1FlexGrid grid, Border bdr, CellRange rng)
        {
            bdr.Child = new TextBlock
            {
                Text = grid.RowHeaders[rng.Row, rng.Column]?.ToString(),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            };
        }

        /// <summary>左上のセルの内容を作ります。</summary>
        public virtual void CreateTopLeftContent(C1FlexGrid grid, Border bdr, CellRange rng)
        {
            bdr.Child = new TextBlock { Text = grid.TopLeftCells[rng.Row, rng.Column]?.ToString() };
        }

        /// <summary>セルの種類と選択状態に応じて背景と文字色を付けます。</summary>
        public virtual void ApplyCellStyles(C1FlexGrid grid, CellType cellType, CellRange rng, Border bdr)
        {
            switch (cellType)
            {
                case CellType.ColumnHeader:
                    bdr.Background = grid.ColumnHeaderBackground;
                    if (bdr.Child is TextBlock ch && grid.ColumnHeaderForeground != null) ch.Foreground = grid.ColumnHeaderForeground;
                    break;
                case CellType.RowHeader:
                    bdr.Background = grid.Selection.IsValid && rng.Row >= grid.Selection.TopRow && rng.Row <= grid.Selection.BottomRow
                        ? grid.RowHeaderSelectedBackground ?? grid.RowHeaderBackground
                        : grid.RowHeaderBackground;
                    if (bdr.Child is TextBlock rh && grid.RowHeaderForeground != null) rh.Foreground = grid.RowHeaderForeground;
                    break;
                case CellType.TopLeft:
                    bdr.Background = grid.TopLeftCellBackground;
                    break;
                case CellType.Cell:
                    if (grid.Selection.Row == rng.Row && grid.Selection.Column == rng.Column) bdr.Background = grid.CursorBackground;
                    else if (grid.Selection.Contains(rng.Row, rng.Column)) bdr.Background = grid.SelectionBackground;
                    break;
            }
        }

        private static readonly DependencyProperty ToggleButton_IsChecked = System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty;

        private static Binding CreateBinding(Column column, object item, BindingMode mode)
        {
            return new Binding(column.Binding.Path.Path)
            {
                Source = item,
                Mode = mode,
                Converter = column.ValueConverter ?? column.Binding.Converter,
                StringFormat = string.IsNullOrEmpty(column.Format) || mode == BindingMode.TwoWay ? column.Binding.StringFormat : "{0:" + column.Format + "}",
            };
        }
    }
}
