/*
 * A WPF dialog for editing a grid of structure mappings, where each row pairs a Revit family name
 * and component type with a user mapping name. SetBinding must run before any button is used,
 * because every handler reads the view model back from the grid's DataContext, and the candidate
 * handler uses it without a null check. The candidate button fills blank rows from the view
 * model's family name list. The search button opens ReadUserDataWindow to pick a user mapping name
 * for the selected row. The delete command swaps selected rows for blank ones, and OK closes only
 * when no two filled rows share a family name and type.
 */
using Belnedex.CommonEntity;
using Belnedex.CommonEntity.Building;
using Belnedex.Brarerex.AcLoad.Presentation.Content;
using Belnedex.Brarerex.AcLoad.Revit.UserMapping.Model;
using Belnedex.Brarerex.AcLoad.Revit.UserMapping.ViewModel;
using AlriDex.Common;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Belnedex.Brarerex.AcLoad.Revit.UserMapping.Presentation.Content {
    /// <summary>
    /// StructureUserMappingWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class StructureUserMappingWindow :Window {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().ReflectedType);

        public StructureUserMappingWindow() {
            logger.Info(LogUtility.GetStartLog(""));

            InitializeComponent();

            // Moving onto the column at display index 1 puts the grid straight into edit mode, so
            // one click is enough to edit that column.
            grdStructureUserMapping.CurrentCellChanged += new EventHandler<EventArgs>(grdStructureUserMapping_CurrentCellChanged);

            logger.Info(LogUtility.GetEndLog(""));
        }

        /// <summary>
        /// データをウインドウにバインディングする
        /// </summary>
        /// <param name="data"></param>
        public void SetBinding(StructureUserMappingViewModel data) {
            // The window and the grid share one view model; the handlers below recover it from the
            // grid's DataContext.
            this.DataContext = data;
            this.grdStructureUserMapping.DataContext = data;

            //コンボボックスのリストを設定する
            cmbCategory.ItemsSource = data?.ComponentTypesList;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e) {
            logger.Info(LogUtility.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));

            // 重複存在チェック
            var DataSource = (StructureUserMappingViewModel)this.grdStructureUserMapping.DataContext;

            // With no view model bound, the duplicate check is skipped and the dialog still closes
            // with true.
            if (DataSource != null) {
                // Only rows with a family name, a type other than NONE and a non-empty user
                // mapping name are counted, grouped by name and type. For example, two rows
                // "W1"/COLUMN that both have user names block closing, but the pair passes if one
                // of them has an empty user name.
                if ((from x in DataSource.StructureMappings
                        where !string.IsNullOrEmpty(x.RevitFamilyName) && x.RevitFamilyType != ComponentTypes.NONE && !string.IsNullOrEmpty(x.UserMappingName)
                        group x by new {
                            RevitFamilyName = x.RevitFamilyName,
                            RevitFamilyType = x.RevitFamilyType
                        } into g
                        select g).Where(group => group.Count() > 1).ToList().Count != 0) {
                    MessageBoxUtility.MessageBox("ファミリタイプ名と構造体区分が重複しているデータがあります。\r\n確認してください。", this.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    // Returning here leaves the dialog open so the user can correct the rows.
                    return;
                }
            }

            // Setting DialogResult on a window shown with ShowDialog also closes it.
            this.DialogResult = true;
            logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e) {
            logger.Info(LogUtility.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));

            this.DialogResult = false;
            this.Close();

            logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }

        private void btnCandidate_Click(object sender, RoutedEventArgs e) {
            logger.Info(LogUtility.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));

            // Data and DataSource are the same view model object, read twice from the grid.
            var Data = (StructureUserMappingViewModel)this.grdStructureUserMapping.DataContext ;
            var DataSource = (StructureUserMappingViewModel)this.grdStructureUserMapping.DataContext;
            
            // ファミリタイプ名の候補がなければメッセージを出力して終了
            if (Data.FamilyNames.Count == 0) {
                MessageBoxUtility.MessageBox("ファミリタイプ名の候補が見つかりませんでした。" + Environment.NewLine + "STABROデータをRevitファイルに保存した後にもう一度行ってください。", "", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
                return;
            }

            // Candidates with type NONE are ignored, and the rest are processed in component type
            // order, so the blank rows fill up grouped by type.
            foreach( var item in Data.FamilyNames.Where(x => x.CType != ComponentTypes.NONE).OrderBy(y => y.CType).ToList()) {
                bool s = false;

                // s becomes true when some row already holds this name and type, which keeps the
                // same candidate from being added twice.
                for( var i = 0; i < DataSource.StructureMappings.Count-1; i++) {
                    if (DataSource.StructureMappings[i].RevitFamilyName != null &&
                        DataSource.StructureMappings[i].RevitFamilyName != "" &&
                        DataSource.StructureMappings[i].RevitFamilyName.Equals(item.FamilyName) &&
                        DataSource.StructureMappings[i].RevitFamilyType == item.CType) {
                        s = true;
                        break;
                    }
                }

                if (!s) {
                    // A row counts as free when it has no family name and type NONE; the first
                    // free row receives the candidate.
                    var ut = DataSource.StructureMappings.Where(x => String.IsNullOrEmpty(x.RevitFamilyName) && x.RevitFamilyType == ComponentTypes.NONE).ToList();

                    // When no free row is left, the whole loop stops and later candidates are
                    // dropped. For example, three new candidates and two blank rows fill both rows
                    // and skip the third.
                    if (ut.Count() == 0) {
                        break;
	                }

                    var target = ut.FirstOrDefault();
                    target.RevitFamilyName = item.FamilyName;            
                    target.RevitFamilyType = item.CType;
                }
            }

            // The frame is pushed with a Background-priority exit callback, so the dispatcher
            // first processes queued work of higher priority, such as binding updates from the
            // assignments above, before PushFrame returns and the grid is refreshed.
            var frame = new DispatcherFrame();
            System.Windows.Threading.DispatcherOperationCallback exitFrameCallback = ExitFrames;
            Dispatcher.CurrentDispatcher.BeginInvoke(
                        System.Windows.Threading.DispatcherPriority.Background, exitFrameCallback, frame);

            Dispatcher.PushFrame(frame);

            // データグリッドの表示を更新する
            grdStructureUserMapping.Items.Refresh();

            logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }

        /// <summary>
        /// Queued by btnCandidate_Click; setting Continue to false ends the nested frame and lets
        /// PushFrame return.
        /// </summary>
        private object ExitFrames(object obj) {
            ((DispatcherFrame)obj).Continue = false;
            return null;
        }

        /// <summary>
        /// データグリッド現在セル変更イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdStructureUserMapping_CurrentCellChanged(object sender, EventArgs e) {
            var grid = (DataGrid)sender;

            // Column is null when the grid has no current cell, for example after the selection is
            // cleared.
            if (grid.CurrentCell.Column == null) {
                return;
            }

            // DisplayIndex is the column's current on-screen position, so the column this targets
            // follows any reordering of columns.
            if (grid.CurrentCell.Column.DisplayIndex == 1) {
                grid.BeginEdit();
            }
        }

        /// <summary>STABROデータを選択する</summary>
        private void searchButton_Click(object sender, RoutedEventArgs e) {
            logger.Info(LogUtility.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));

            // The pending edit is committed first so the row's RevitFamilyType reflects a type
            // chosen just now.
            grdStructureUserMapping.CommitEdit();
            this.grdStructureUserMapping.Items.Refresh();

            if (grdStructureUserMapping.SelectedIndex < 0) {
                return;
            }

            var data = grdStructureUserMapping.Items[grdStructureUserMapping.SelectedIndex] as StructureUserMapping;

            if (data == null) {
                return;
            }

            // Rows without a component type are skipped, because the picker is filtered by that
            // kind.
            if (data.RevitFamilyType == ComponentTypes.NONE) {
                return;
            }

            var userDatafilePath = ((StructureUserMappingViewModel)grdStructureUserMapping.DataContext).UserDatafilePath; 

            var window = new ReadUserDataWindow(userDatafilePath);
            window.BM = BindManager.Get("");

            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.Owner = this;

            // 壁や柱やスラブを区分けしているコンポーネントタイプを渡す
            window.StructureKind = data.RevitFamilyType;

            if (window.ShowDialog().Value == true) {
                if (window.SelectedStructure == null) {
                    return;
                }

                // The picked structure is cast to WallEntity and its Name becomes the row's user
                // mapping name; the grid is then refreshed to show it.
                data.UserMappingName = ((WallEntity)window.SelectedStructure).Name;

                this.grdStructureUserMapping.Items.Refresh();
            }

            logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }

        //行削除
        private void deleteRowCanExcecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e) {
            // The command is always enabled; deleteRowExcecuted itself returns when nothing is
            // selected.
            e.CanExecute = true;
        }

        private void deleteRowExcecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {
            DataGrid grid = grdStructureUserMapping;

            if (grid.SelectedIndex < 0) {
                return;
            }

            grid.CommitEdit();
            if (MessageBox.Show("選択した行を削除します。", "行削除", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No) {
                return;
            }

            // Removal starts at the lower of SelectedIndex and the current item's index.
            int removeIndex = grid.SelectedIndex;
            if (removeIndex > grid.Items.IndexOf(grid.CurrentItem)) {
                removeIndex = grid.Items.IndexOf(grid.CurrentItem);
            }

            // Removes SelectedItems.Count consecutive rows from the highest index downward and
            // appends a blank row after each removal, so the row count never changes. For example,
            // with rows 2 to 4 selected, indexes 4, 3 and 2 are removed. The appended rows go to
            // the end, so the lower indexes still point at the original rows. ItemsSource must
            // implement IList.
            for (int i = removeIndex + grid.SelectedItems.Count - 1; i >= removeIndex; i--) {
                ((System.Collections.IList)grid.ItemsSource).RemoveAt(i);

                var u = new StructureUserMapping();
                ((System.Collections.IList)grid.ItemsSource).Add(u);
            }

            grid.CommitEdit();
            grid.Items.Refresh();
        }
    }
}
