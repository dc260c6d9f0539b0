/*
 * Code-behind for a confirmation window that shows a view model's appliance rows in a GcSpreadGrid
 * before data is linked. The first Loaded with a non-null DataContext wires the
 * ConfirmToSeacdViewModel: close and focus delegates, a PreviewPropertyChanged handler, and an
 * EditGridControl joining gridTable to vm.ApplianceGrid. After that, every Loaded and every "this"
 * property notice rebuilds all grid cells through UpdateGrid.
 */
using Belnedex.Seacd.ViewModel;
using Belnedex.Seacd.View;
using log4net;
using System;
using System.Windows;
using System.Windows.Controls;
using GrapeCity.Windows.SpreadGrid;
using System.ComponentModel;
using System.Reflection;

namespace Belnedex.Seacd.Revit.Plugin.Core.View
{
    /// <summary>
    /// データ連携する前の内容確認画面
    /// </summary>
    public partial class ConfirmToSeacdView : Window
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private ViewModel.ConfirmToSeacdViewModel vm;

        /// <summary>
        /// Created once in this_Loaded; UpdateGrid calls it, so it has to exist before any grid
        /// refresh.
        /// </summary>
        EditGridControl<ViewModel.ConfirmToSeacdViewModel.AcAppliance> gridControl;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfirmToSeacdView()
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog());
            InitializeComponent();
            logger.Info(AlriDex.Common.LogUtilities.GetEndLog());

            return;
        }

        /// <summary>
        /// View読み込み時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
            logger.DebugFormat("vm:{0} ", vm);

            // 既に読み込んでいたらスキップ
            if (vm == null && DataContext != null)
            {
                // A null DataContext skips the wiring and leaves vm null, so the grid refresh
                // below is skipped too; a later Loaded with a context set can still do the wiring.
                vm = (ViewModel.ConfirmToSeacdViewModel)DataContext;

                // Hooks PreviewPropertyChanged, not PropertyChanged, so only notices raised
                // through that event reach vm_PropertyChanged.
                vm.PreviewPropertyChanged += vm_PropertyChanged;

                // 画面を閉じる処理のハンドラ登録
                vm.EnterCloseViewHandler = () => { DialogResult = true; };
                vm.CloseViewHandler = () => { Close(); };

                vm.SetOkButtonFocusHandler = () => { okButton.Focus(); };

                #region グリッド設定

                gridControl = new EditGridControl<ViewModel.ConfirmToSeacdViewModel.AcAppliance>(gridTable, vm.ApplianceGrid);
                gridControl.AddEventHandler();

                gridTable.CanUserResizeColumns = true;
                gridTable.CanUserResizeRows = true;
                // Rows start 100 units high, and users may then resize both rows and columns.
                gridTable.DefaultRowHeight = 100;

                #endregion
            }

            // グリッド更新
            if (vm != null)
            {
                // Runs on every Loaded, not just the first, so showing the view again redraws all
                // cells from the current view model.
                UpdateGrid(gridTable);
            }

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }

        private void vm_PropertyChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            GcSpreadGrid grid = this.gridTable;

            // "this" serves as a whole-object change notice: clearing and restoring DataContext
            // makes every binding re-read the view model, and the grid, whose cells are filled in
            // code, is then refreshed separately.
            if (e.PropertyName == "this")
            {
                object backup = DataContext;
                DataContext = null;
                DataContext = backup;

                UpdateGrid(grid);
            }
        }

        /// <summary>
        /// グリッド全体の更新
        /// </summary>
        /// <param name="grid"></param>
        private void UpdateGrid(GcSpreadGrid grid)
        {
            // グリッドの行数をView用Viewmodelの行数と合わせる
            grid.RowCount = vm.ApplianceGrid.RowCount;

            // Each cell gets its value and then its lock state and background, so the work grows
            // as rows times columns, e.g. 20 rows by 8 columns is 160 passes; ColumnCount comes
            // from the grid itself, not from the view model.
            for (var i = 0; i < grid.RowCount; i++)
            {
                for (var j = 0; j < grid.ColumnCount; j++)
                {
                    gridControl.UpdateCellValue(i, j, null);
                    gridControl.SetCellLockedAndBackground(i, j);
                }
            }

            // 先頭行にスクロールさせる
            if (grid.RowCount > 0)
            {
                // Skipped when the grid is empty, as there is no cell to show.
                gridControl.ShowActiveCell();
            }
        }

        /// <summary>
        /// View閉じる時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void this_Unloaded(object sender, RoutedEventArgs e)
        {
            logger.Info(AlriDex.Common.LogUtilities.GetStartLog());

            logger.Info(AlriDex.Common.LogUtilities.GetEndLog());
        }
    }
}
