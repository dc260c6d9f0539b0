/*
 * Helpers for a C1FlexGrid: they filter rows by a text or regex condition, write the displayed
 * order into bound data items, sum the visible selected cells as decimals and fetch a cell's
 * visual element. The Try methods catch any exception and pass it to
 * ExceptionUtility.DebugException. They then return false or the partial result instead of
 * throwing. Row filtering relies on ContainsCell for the per-row match.
 */
using System.Linq;
using System.Windows;
using C1.WPF.FlexGrid;

using AlriDex.Common;
using AlriDex.Common.Data;

namespace AlriDex.WPF.C1
{
    public static class C1FlexGridUtility
    {
        public static bool TryDisplaySearchResultsRows(C1FlexGrid grid, string condition, bool useRegex = true)
        {
            try
            {
                // lastIndex の取得は一度だけ行う
                var lastIndex = grid.Columns.Count;

                // Each row's visibility is overwritten, so earlier hidden rows reappear when they
                // match. If an invalid regex throws, rows handled before it keep their new state
                // and false is returned.
                grid.Rows.ToList().ForEach(row => row.Visible = ContainsCell(row, condition, useRegex, lastIndex));

                return true;
            }
            catch (System.Exception e)
            {
                ExceptionUtility.DebugException(e);
                return false;
            }
        }

        public static bool ContainsCell(Row row, string condition, bool useRegex = true, int? lastIndex = null)
        {
            // Without a given count, all columns are scanned and the count is read again on every
            // call.
            if (lastIndex == null) lastIndex = row.Grid.Columns.Count;

            for (int i = 0; i < lastIndex; i++)
                if (row[i] != null)
                {
                    string cellStr = row[i].ToString();
                    // The literal substring test runs first. A condition "a.c" fails here against
                    // a cell "abc" but matches as a regex below. With useRegex false only literal
                    // text counts.
                    if (cellStr.IndexOf(condition, System.StringComparison.InvariantCultureIgnoreCase) >= 0)
                        return true;
                    if (useRegex && System.Text.RegularExpressions.Regex.IsMatch(cellStr, condition, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant))
                        return true;
                }

            // Null cells are skipped, so a row whose cells are all null yields false.
            return false;
        }

        /// <summary>
        /// 現在の表示順序で、並び順を更新できるようにするためのメソッド。
        /// </summary>
        public static bool TrySetCurrentViewOrder(C1FlexGrid grid)
        {
            try
            {
                grid.Rows.ToList().ForEach(row =>
                {
                    // Rows with no item or an item of another type are left unchanged. The third
                    // displayed row gets SortOrder 2 because Index is zero-based.
                    var commonData = row.DataItem as CommonData;
                    if (commonData != null)
                        commonData.SortOrder = row.Index;
                });

                return true;
            }
            catch (System.Exception e)
            {
                ExceptionUtility.DebugException(e);
                return false;
            }
        }

        public static decimal TryGetSelectionSummary(C1FlexGrid grid)
        {
            decimal selectionSummary = default(decimal);

            try
            {
                // In row-range mode every visible column of each selected row is added. Otherwise
                // only the selected cells are added. Both paths skip hidden rows and columns.
                if (grid.SelectionMode == SelectionMode.RowRange)
                {
                    foreach (Row row in grid.Rows.Selected)
                        foreach (Column c in grid.Columns)
                            if (grid.Columns[c.Index].Visible && grid.Rows[row.Index].Visible)
                                selectionSummary += ConvertUtility.ToDecimal(grid[row.Index, c.Index]);
                }
                else
                {
                    foreach (CellRange rng in grid.Selection.Cells.ToList())
                        if (grid.Columns[rng.Column].Visible && grid.Rows[rng.Row].Visible)
                            selectionSummary += ConvertUtility.ToDecimal(grid[rng.Row, rng.Column]);
                }
            }
            catch (System.Exception e)
            {
                // A failure part-way through returns the sum gathered so far, not zero.
                ExceptionUtility.DebugException(e);
            }

            return selectionSummary;
        }

        public static void FindRows(C1FlexGrid grid, string conditionStr)
        {
            grid.Rows
                .Where(row => ContainsCell(row, conditionStr));
        }

        public static FrameworkElement GetCellElement(C1FlexGrid grid, int row, int col)
        {
            // Wraps the position in a single-cell range and uses the range overload.
            return GetCellElement(grid, new CellRange(row, col));
        }

        public static FrameworkElement GetCellElement(C1FlexGrid grid, CellRange rng)
        {
            return grid.Cells.GetCellElement(rng);
        }
    }
}
