// 代替 (stand-in): SEACD デスクトップ本体の画面の道具 (表の背景色・ガイド図形・表の編集の仲立ち)。
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Belnedex.Seacd.ViewModel;
using GrapeCity.Windows.SpreadGrid;

namespace Belnedex.Seacd.View
{
    /// <summary>
    /// 表の道具
    /// </summary>
    public static class GridTools
    {
        /// <summary>ロックした列の背景色</summary>
        public static readonly Brush LockedBackground = Brushes.LightGray;

        /// <summary>
        /// ロックした列に背景色を付ける
        /// </summary>
        /// <param name="grid">表</param>
        /// <param name="colIndex">先頭の列</param>
        /// <param name="colCount">列の数</param>
        public static void SetLockedColumnsBackground(GcSpreadGrid grid, int colIndex, int colCount)
        {
            for (int col = colIndex; col < colIndex + colCount && col < grid.ColumnCount; col++)
            {
                grid.Columns[col].Background = grid.Columns[col].Locked == true ? LockedBackground : null;
            }
        }
    }

    /// <summary>
    /// WPF 図形の道具
    /// </summary>
    public static class WpfShapeTools
    {
        /// <summary>
        /// ガイド図形を消す
        /// </summary>
        public static void ClearWpfGuideShape(Canvas canvas, ref List<Shape> guideShapes)
        {
            if (guideShapes != null)
            {
                foreach (var shape in guideShapes) canvas.Children.Remove(shape);
            }
            guideShapes = new List<Shape>();
        }
    }

    /// <summary>
    /// 表 (GcSpreadGrid) と表の ViewModel の仲立ち
    /// </summary>
    /// <typeparam name="T">行の型</typeparam>
    public class EditGridControl<T> where T : class
    {
        /// <summary>表</summary>
        private readonly GcSpreadGrid grid;

        /// <summary>表の ViewModel</summary>
        private readonly AbstractGrid<T> vmGrid;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EditGridControl(GcSpreadGrid grid, AbstractGrid<T> vmGrid)
        {
            this.grid = grid;
            this.vmGrid = vmGrid;
            grid.ColumnCount = vmGrid.GridColInfo.Dictionary.Count;
        }

        /// <summary>
        /// 表を表示したときに ViewModel の値を表示するイベントを登録する
        /// </summary>
        public void AddEventHandler()
        {
            grid.Loaded -= Grid_Loaded;
            grid.Loaded += Grid_Loaded;
        }

        /// <summary>
        /// セルの値を ViewModel に設定し (value が null なら設定しない)、ViewModel の値を表示する
        /// </summary>
        public void UpdateCellValue(int row, int col, object value)
        {
            if (value != null) vmGrid.SetItemValue(row, col, value);
            var visible = vmGrid.CellView == null || vmGrid.CellView.IsValueVisible(row, col);
            grid.Cells[row, col].Value = visible ? vmGrid.GetItemValue(row, col) : null;
        }

        /// <summary>
        /// セルのロック状態を ViewModel から設定し、ロックしたセルに背景色を付ける
        /// </summary>
        public void SetCellLockedAndBackground(int row, int col)
        {
            var cell = grid.Cells[row, col];
            cell.Locked = vmGrid.CellView?.IsLocked(row, col);
            cell.Background = (cell.Locked ?? grid.Columns[col].Locked) == true ? GridTools.LockedBackground : null;
        }

        /// <summary>
        /// アクティブセルを表示する (無ければ先頭行にする)
        /// </summary>
        public void ShowActiveCell()
        {
            if (grid.ActiveRowIndex < 0 && grid.RowCount > 0) grid.ActiveRowIndex = 0;
        }

        /// <summary>
        /// 表を表示したとき、行数を合わせて全セルに ViewModel の値を表示する
        /// </summary>
        private void Grid_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            grid.RowCount = vmGrid.RowCount;
            for (int row = 0; row < grid.RowCount; row++)
            {
                for (int col = 0; col < grid.ColumnCount; col++)
                {
                    UpdateCellValue(row, col, null);
                    SetCellLockedAndBackground(row, col);
                }
            }
        }
    }
}
