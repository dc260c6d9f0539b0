/*
 * Code-behind for a grid of SelectUpdateRoomViewModel rows, each with flags choosing whether that
 * room's name, structure area and indoor condition are updated. A caller fills the grid with
 * SetDataContext and reads the rows back with GetBindData. Three check-all click handlers work on
 * the WizardDataViewModel held in DataContext instead of on the grid's list. Each handler sets one
 * flag on every row of UpdateRoomList that allows that update, and only logs if DataContext is of
 * another type.
 */
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.ViewModel;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using log4net;
using AlriDex.Common;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View
{
    /// <summary>
    /// SelectUpdateRoom.xaml の相互作用ロジック
    /// </summary>
    public partial class SelectUpdateRoom : UserControl
    {
        #region プロパティ
        public List<SelectUpdateRoomViewModel> RecordBindData { get; set; }
        #endregion
        #region メンバ変数

        #region log4net設定
        /// <summary>
        /// log4netロガー設定
        /// </summary>
        private ILog logger = LogManager.GetLogger(
             MethodBase.GetCurrentMethod().ReflectedType);
        #endregion

        #endregion

        #region メソッド
        public SelectUpdateRoom()
        {
            logger.Info(LogUtility.GetStartLog(""));
            InitializeComponent();
            logger.Info(LogUtility.GetEndLog(""));
        }

        /// <summary>
        /// Setting the table with parameter data
        /// </summary>
        /// <param name="bindData">data to bind</param>
        public void SetDataContext(List<SelectUpdateRoomViewModel> bindData)
        {
            // The same list instance is kept in RecordBindData and used as the grid's ItemsSource,
            // so edits made in the grid show through both.
            RecordBindData = bindData;
            this.grdImportRows.ItemsSource = bindData;
        }

        /// <summary>
        /// Requires ItemsSource to be set, as SetDataContext does. Builds a new list holding the
        /// same row objects, not copies, and skips any item that is not a
        /// SelectUpdateRoomViewModel.
        /// </summary>
        public List<SelectUpdateRoomViewModel> GetBindData()
        {
            List<SelectUpdateRoomViewModel> data = new List<SelectUpdateRoomViewModel>();
            foreach (var item in grdImportRows.ItemsSource)
            {
                var model = item as SelectUpdateRoomViewModel;
                if (model != null)
                {
                    data.Add(model);
                }
            }

            return data;
        }

        /// <summary>
        /// Sets IsNameUpdate to the check box state, but only on rows whose CanApplyRoomNames is
        /// true. For example, with three rooms of which two allow names, checking sets those two
        /// rows to true and leaves the third unchanged.
        /// </summary>
        private void chkAllRoom_Click(object sender, RoutedEventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
            WizardDataViewModel dataContext = this.DataContext as WizardDataViewModel;
            if (dataContext == null)
            {
                logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
                return;
            }
            // Requires a two-state check box, because IsChecked must not be null when Value is
            // read.
            var isChecked = (sender as CheckBox).IsChecked.Value;
            // ToList is needed because ForEach is a List method. It also fixes the set of matching
            // rows before any flag is changed.
            dataContext.UpdateRoomList.Where(x => x.CanApplyRoomNames)
                .ToList().ForEach(x => x.IsNameUpdate = isChecked);
            logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }

        /// <summary>
        /// Works like the room-name handler, but sets IsStructureAreaUpdate on rows whose
        /// CanApplyStructure is true.
        /// </summary>
        private void chkAllStructure_Click(object sender, RoutedEventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
            WizardDataViewModel dataContext = this.DataContext as WizardDataViewModel;
            if (dataContext == null)
            {
                logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
                return;
            }
            var isChecked = (sender as CheckBox).IsChecked.Value;
            dataContext.UpdateRoomList.Where(x => x.CanApplyStructure)
                .ToList().ForEach(x => x.IsStructureAreaUpdate = isChecked);
            logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }

        /// <summary>
        /// Works like the room-name handler, but sets IsConditionUpdate on rows whose
        /// CanApplyIndoorCondition is true.
        /// </summary>
        private void chkAllIndoorCondition_Click(object sender, RoutedEventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
            WizardDataViewModel dataContext = this.DataContext as WizardDataViewModel;
            if (dataContext == null)
            {
                logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
                return;
            }
            var isChecked = (sender as CheckBox).IsChecked.Value;
            dataContext.UpdateRoomList.Where(x => x.CanApplyIndoorCondition)
                .ToList().ForEach(x => x.IsConditionUpdate = isChecked);
            logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }
        #endregion
    }
}
