/*
 * Hooks the host application's page initialization for four work views to adjust their grids and
 * column rules. Each plugin's OnPageInitialized logs its start and end and returns
 * PluginResult.Through; some also attach a Loaded handler to the matching view. Loaded handlers
 * keep the view's DataContext as a view model field the first time it is present, so one-time grid
 * setup runs only once per plugin instance. The Can… methods take the grid view model, cell
 * position and a ref bool retValue, and return a bool alongside it.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using GrapeCity.Windows.SpreadGrid;
using System.Windows;
using Belnedex.CommonEntity;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.View;
using Belnedex.Seacd.ViewModel;
using Belnedex.Seacd.Logic;
using Belnedex.Seacd.Command;
using System.Windows.Controls.Primitives;
using Belnedex.Seacd.Revit.Plugin.Core;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AlriDex.Common;
using log4net;
using System.Reflection;
using Autodesk.Revit.UI.Events;
using Belnedex.Seacd.Revit.Document;
using Belnedex.Seacd.Revit.Document.Model;

namespace Belnedex.Seacd.Revit.Plugin.Core
{
    /// <summary>
    /// Attaches to the AcSelection page and decides, by power supply frequency, whether certain
    /// appliance grid columns show.
    /// </summary>
    public class AcSelectionPlugin : PluginBase
    {
        /// <summary>
        /// One logger shared by every instance, named after the declaring type.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public AcSelectionPlugin()
        {
        }

        public PluginResult OnPageInitialized(ModelConstants.WorkViewKeys key, UserControl userControl)
        {
            logger.Info(LogUtilities.GetStartLog("WorkViewKeys:{0} - UserControl:{1}", key, userControl));
            // Only attaches when both the key and the control type match, so other pages pass
            // through unchanged.
            if ((key == ModelConstants.WorkViewKeys.AcSelection) && (userControl is AcSelectionView))
            {
                var acView = (AcSelectionView)userControl;
                acView.Loaded += this_Loaded;
            }
            logger.Info(LogUtilities.GetEndLog("WorkViewKeys:{0} - UserControl:{1}", key, userControl));
            return PluginResult.Through;
        }
        private void this_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// When the visibility model is given, retValue starts as true and is cleared for columns
        /// that belong to the other frequency. Example: col 27 with a 50 Hz building sets retValue
        /// to false, while col 29 with the same building leaves it true.
        /// </summary>
        public bool CanAcSelectionApplianceGridColumnVisibility_IsVisible(AcSelectionApplianceGridViewModel.AcSelectionApplianceGridColumnVisibility columnVisibility,
                                                                          int col,
                                                                          ref bool retValue)
        {
            // Returns true with retValue left untouched.
            if (columnVisibility == null)
            {
                return true;
            }

            retValue = true;
            // Columns 27–28 are hidden for 50 Hz buildings and columns 29–30 for 60 Hz buildings;
            // any other column keeps retValue true.
            if (col >= 27 && col <= 28)
            {
                if (SefrDocument.Current.SeacdDocument.BuildingInfo.PowerSupplyFrequency == ModelConstants.PowerSupplyFrequencys.F50Hz)
                { retValue = false; }
            }
            else if (col >= 29 && col <= 30)
            {
                if (SefrDocument.Current.SeacdDocument.BuildingInfo.PowerSupplyFrequency == ModelConstants.PowerSupplyFrequencys.F60Hz)
                { retValue = false; }
            }
            // Returns false on every path where a visibility model was given, with the decision
            // carried in retValue.
            return false;
        }
    }
    public class RoomLoadPlugin : PluginBase
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Holds the load result view model once taken from a view's DataContext.
        /// </summary>
        private LoadResultViewModel vm;
        public RoomLoadPlugin()
        {
        }

        public PluginResult OnPageInitialized(ModelConstants.WorkViewKeys key, UserControl userControl)
        {
            logger.Info(LogUtilities.GetStartLog("WorkViewKeys:{0} - UserControl:{1}", key, userControl));
            logger.Info(LogUtilities.GetEndLog("WorkViewKeys:{0} - UserControl:{1}", key, userControl));

            return PluginResult.Through;
        }

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            LoadResultView lw = sender as LoadResultView;
            if (lw == null)
            {
                return;
            }

            if (vm == null && lw.DataContext != null)
            {
                vm = (LoadResultViewModel)lw.DataContext;
            }
        }
    }

    /// <summary>
    /// Prepares the RoomElement page: locks columns, resets bindings and blocks editing commands on
    /// the room grid.
    /// </summary>
    public class RoomElementPlugin : PluginBase
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Set on the first Loaded that has a DataContext; while it stays non-null, the column
        /// locking and binding reset do not run again.
        /// </summary>
        private RoomElementViewModel vm;
        public RoomElementPlugin()
        {
        }

        public PluginResult OnPageInitialized(ModelConstants.WorkViewKeys key, UserControl userControl)
        {
            logger.Info(LogUtilities.GetStartLog("WorkViewKeys:{0} - UserControl:{1}", key, userControl));
            if ((key == ModelConstants.WorkViewKeys.RoomElement) && (userControl is RoomElementView))
            {
                var roomView = (RoomElementView)userControl;
                // Removing before adding keeps a single subscription even if this page is
                // initialized more than once.
                roomView.Loaded -= this_Loaded;
                roomView.Loaded += this_Loaded;
            }
            // This static flag is set on every call, whatever the key.
            RoomElementViewModel.IsVisibleRoomUsedColumn = true;
            logger.Info(LogUtilities.GetEndLog("WorkViewKeys:{0} - UserControl:{1}", key, userControl));

            return PluginResult.Through;
        }

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            RoomElementView rw = sender as RoomElementView;
            if (rw == null)
            {
                return;
            }

            // The commands are disabled on every Loaded, not just the first, so they stay disabled
            // after the view reloads.
            if (vm == null && rw.DataContext != null)
            {
                vm = (RoomElementViewModel)rw.DataContext;

                SetColumnsLockedAndBackground(rw.roomGrid);

                //ビューにバインド再設定
                WorkViewLogic.ResetMainViewBind();
            }
            //Insert、Delete編集系コマンドはバインド無効
            SeacdForRevitPlugin.TryDisableCommandBinding(rw.roomGrid.CommandBindings, EditCommands.Insert);
            SeacdForRevitPlugin.TryDisableCommandBinding(rw.roomGrid.CommandBindings, EditCommands.Delete);
            SeacdForRevitPlugin.TryDisableCommandBinding(rw.roomGrid.CommandBindings, EditCommands.Cut);
        }

        /// <summary>
        /// Returns false when a non-null value targets a row with no item, or when the grid model
        /// is null; clearing a cell with null on such a row still returns true.
        /// </summary>
        public bool CanRoomElementGrid_SetItemValue(RoomElementViewModel.RoomElementGrid vm, int row, int col, object value, ref bool retValue)
        {
            if ((vm?.GetRowItem(row) == null) && value != null)
            { return false; } //ガードオブジェクト
            return true;
        }

        /// <summary>
        /// Returns false for every cell with retValue unchanged.
        /// </summary>
        public bool CanRoomElementGrid_SetItemValue_RoomDelete(RoomElementViewModel.RoomElementGrid vm, int row, int col, object value, ref bool retValue)
        {
            return false;
        }
        /// <summary>
        /// Revitと競合する箇所をロック＆背景色
        /// </summary>
        private void SetColumnsLockedAndBackground(GcSpreadGrid grid)
        {
            // Column numbers passed to SetColumnLockedAndBackground; column 5 is not in the list.
            var IsLock = new List<int>();

            IsLock.Add(1);
            IsLock.Add(2);
            IsLock.Add(3);
            IsLock.Add(4);
            IsLock.Add(6);
            IsLock.Add(7);
            IsLock.Add(8);

            foreach (var columnNo in IsLock)
            {
                SeacdForRevitPlugin.SetColumnLockedAndBackground(grid, columnNo, true);
            }
        }
    }

    /// <summary>
    /// Attaches to the VSelection page and widens one appliance grid column on first load.
    /// </summary>
    public class VSelectionPlugin : PluginBase
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private VSelectionApplianceGridViewModel vm;
        public VSelectionPlugin()
        {
        }

        /// <summary>
        /// Subscribes without removing first, so each initialization for this key adds another
        /// handler.
        /// </summary>
        public PluginResult OnPageInitialized(ModelConstants.WorkViewKeys key, UserControl userControl)
        {
            logger.Info(LogUtilities.GetStartLog("WorkViewKeys:{0} - UserControl:{1}", key, userControl));
            if ((key == ModelConstants.WorkViewKeys.VSelection) && (userControl is VSelectionView))
            {
                var vsView = (VSelectionView)userControl;
                vsView.Loaded += this_Loaded;
            }
            logger.Info(LogUtilities.GetEndLog("WorkViewKeys:{0} - UserControl:{1}", key, userControl));
            return PluginResult.Through;
        }

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            VSelectionApplianceGridView vw = sender as VSelectionApplianceGridView;
            if (vw == null)
            {
                return;
            }

            if (vm == null && vw.DataContext != null)
            {
                vm = (VSelectionApplianceGridViewModel)vw.DataContext;
                // Index 23 is the twenty-fourth column; its width is set once, when the view model
                // is first taken.
                vw.itemGrid.Columns[23].Width = 110;
            }
        }
    }
}
