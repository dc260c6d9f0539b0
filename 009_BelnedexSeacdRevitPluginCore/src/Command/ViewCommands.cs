/*
 * Provides WPF commands and static helpers that open modal dialogs over a project: building info,
 * design standard, floor edit, level import, confirmation and close message. Most helpers first
 * call WorkViewLogic.Validation, set a view model as DataContext and make MainView.Current the
 * owner. Building info, design standard and floor edit call WorkViewLogic.ResetMainViewBind after
 * an OK result. Loaded handlers hide the building-info and floor-edit controls not offered inside
 * the plugin. Floor edits are wrapped in an undo record that is ended on OK and cancelled
 * otherwise. Both commands can run only while SefrDocument.IsCurrent is true.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

using AlriDex.Common;
using AlriDex.WPF;

using Belnedex.CommonEntity;
using Belnedex.DoRecord;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.View;
using Belnedex.Seacd.ViewModel;

using log4net;

namespace Belnedex.Seacd.Revit.Plugin.Core.Command
{
    /// <summary>
    /// 画面表示に関するコマンドの提供を行います。
    /// </summary>
    public static class ViewCommands
    {
        /// <summary>
        /// Log4net logger named after the declaring type, shared by every method here.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(
            System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 建物概要画面を表示します。
        /// </summary>
        public static ICommand BuildingInfo { get; } = new DelegateCommand(() => { return SefrDocument.IsCurrent; }, BuildingInfoExecute);

        /// <summary>
        /// 階の編集画面を表示します。
        /// </summary>
        public static ICommand FloorEdit { get; } = new DelegateCommand(() => { return SefrDocument.IsCurrent; }, FloorEditExecute);

        /// <summary>
        /// Relies on the command's can-execute check, SefrDocument.IsCurrent, so that Current is
        /// available here.
        /// </summary>
        private static void BuildingInfoExecute()
        {
            ShowBuildingInfoView(SefrDocument.Current.SeacdDocument);
        }

        /// <summary>
        /// 設計条件画面を表示する。
        /// </summary>
        public static void ShowDesignStandardView(Project project)
        {
            logger.Info(LogUtilities.GetStartLog());

            ExceptionUtilities.Try(() =>
            {
                Belnedex.Seacd.Logic.WorkViewLogic.Validation();
                var view = new DesignStandardView();
                var viewmodel = new DesignStandardViewModel(project, false);
                view.DataContext = viewmodel;
                view.Owner = MainView.Current;
                view.ShowDialog();
                logger.DebugFormat("view.DialogResult.GetValueOrDefault():{0}", view.DialogResult.GetValueOrDefault());
                // GetValueOrDefault treats a dialog closed without a result (null) as cancel, so
                // only an explicit OK rebinds the main view.
                if (view.DialogResult.GetValueOrDefault())
                {
                    Belnedex.Seacd.Logic.WorkViewLogic.ResetMainViewBind();
                }
            });

            logger.Info(LogUtilities.GetEndLog());
        }

        public static void ShowBuildingInfoView(Project project, bool isCreate = false)
        {
            logger.Info(LogUtilities.GetStartLog());

            ExceptionUtilities.Try(() =>
            {
                Belnedex.Seacd.Logic.WorkViewLogic.Validation();
                var viewBuildingInfo = new BuildingInfoView();

                var viewBuildInfo = new Belnedex.Seacd.ViewModel.BuildingInfoViewModel(project, false);
                // The flag is set on the project before the dialog opens, so it stays set even
                // when the dialog is cancelled.
                if (project.BuildingInfo.BrarerexNumber == 2018)
                {
                    project.Properties.IsOutdoorAirLoadCoolingAnotherTime = true;
                }
                viewBuildingInfo.DataContext = viewBuildInfo;
                viewBuildingInfo.Owner = MainView.Current;

                // プラグインから建物概要を表示する場合は、検索ボタンを表示する
                viewBuildInfo.IsOther = true;

                // BELNEDEX-571 BELNEDEX-586 効率化システムモデラーからコールされたときの画面表示の対応
                // 「NFC床」、「RC床」、「SRC床」、「鉄骨床」、「木質床」を非表示
                viewBuildingInfo.Loaded -= new RoutedEventHandler(BuildInfoView_Loaded);
                // Removing the handler before adding it keeps at most one subscription of
                // BuildInfoView_Loaded on the view.
                viewBuildingInfo.Loaded += new RoutedEventHandler(BuildInfoView_Loaded);

                viewBuildingInfo.ShowDialog();
                logger.DebugFormat("view.DialogResult.GetValueOrDefault():{0}", viewBuildingInfo.DialogResult.GetValueOrDefault());
                // As in ShowDesignStandardView, only an explicit OK rebinds the main view.
                if (viewBuildingInfo.DialogResult.GetValueOrDefault())
                {
                    Belnedex.Seacd.Logic.WorkViewLogic.ResetMainViewBind();
                }
            });

            logger.Info(LogUtilities.GetEndLog());
        }

        // BELNEDEX-571 効率化システムモデラーからコールされたときの画面表示の対応
        // 「NFC床」、「RC床」、「SRC床」、「鉄骨床」、「木質床」を非表示
        private static void BuildInfoView_Loaded(object sender, System.EventArgs e)
        {
            logger.Info(LogUtilities.GetStartLog("sender:{0} - EventArgs:{1}", sender, e));

            // The `as` cast yields null for any other sender, and the handler then does nothing.
            BuildingInfoView view = sender as BuildingInfoView;
            logger.DebugFormat(" view:{0}", view);
            if (view == null) { return; }

            view.reinforcedConcreteCheckBox.Visibility = Visibility.Hidden;
            view.steelReinforcedConcreteCheckBox.Visibility = Visibility.Hidden;
            view.steelFrameCheckBox.Visibility = Visibility.Hidden;
            view.woodenCheckBox.Visibility = Visibility.Hidden;
            view.otherCheckBox.Visibility = Visibility.Hidden;
            // Each checkbox must still be a child of buildStructure; otherwise IndexOf returns -1
            // and RemoveAt throws ArgumentOutOfRangeException.
            view.buildStructure.Children.RemoveAt(view.buildStructure.Children.IndexOf(view.reinforcedConcreteCheckBox));
            view.buildStructure.Children.RemoveAt(view.buildStructure.Children.IndexOf(view.steelReinforcedConcreteCheckBox));
            view.buildStructure.Children.RemoveAt(view.buildStructure.Children.IndexOf(view.steelFrameCheckBox));
            view.buildStructure.Children.RemoveAt(view.buildStructure.Children.IndexOf(view.woodenCheckBox));
            view.buildStructure.Children.RemoveAt(view.buildStructure.Children.IndexOf(view.otherCheckBox));
            // Gives the other panel zero margin and a width of 700, taking the space freed by the
            // removed checkboxes.
            view.other.Margin = new Thickness(0, 0, 0, 0);
            view.other.Width = 700;

            logger.Info(LogUtilities.GetEndLog("sender:{0} - EventArgs:{1}", sender, e));
        }

        private static void FloorEditExecute()
        {
            logger.Debug(LogUtilities.GetStartLog());

            ExceptionUtilities.Try(() =>
            {
                Belnedex.Seacd.Logic.WorkViewLogic.Validation();
                var view = new FloorEditView();
                var viewmodel = new FloorEditViewModel(SefrDocument.Current.SeacdDocument);

                view.DataContext = viewmodel;
                view.Owner = MainView.Current;

                // BELNEDEX-864 複数階のとき入力内容が反映されないバグを修正(CG-異常箇所集計.pdfの3)
                view.Loaded += new RoutedEventHandler(FloorEditView_Loaded);

                // Opens an undo record before the dialog, so everything edited in it can be kept
                // or discarded as one step.
                var recorder = SefrDocument.Current.SeacdDocument.DoRecordServer.BeginRecord("階の編集: 編集");

                if (view.ShowDialog().GetValueOrDefault())
                {
                    // Update runs while the record is still open, before EndRecord commits it; the
                    // main view is rebound only after that.
                    SefrDocument.Current.SeacdDocument.Update();
                    SefrDocument.Current.SeacdDocument.DoRecordServer.EndRecord(recorder);
                    Belnedex.Seacd.Logic.WorkViewLogic.ResetMainViewBind();
                }
                else
                {
                    // Cancel or close discards the record instead of committing it.
                    SefrDocument.Current.SeacdDocument.DoRecordServer.CancelRecord(recorder, false);
                }
            });

            logger.Debug(LogUtilities.GetEndLog());
        }

        // BELNEDEX-864 複数階のとき入力内容が反映されないバグを修正(CG-異常箇所集計.pdfの3)
        private static void FloorEditView_Loaded(object sender, System.EventArgs e)
        {
            logger.Info(LogUtilities.GetStartLog());

            FloorEditView view = sender as FloorEditView;
            logger.DebugFormat("view:{0} ", view);
            if (view == null) { return; }

            // The add, delete, up and down buttons are both disabled and hidden, and combine and
            // the selected-count panel are hidden, so the set and order of floors cannot change
            // here.
            view.addButton.IsEnabled = false;
            view.deleteButton.IsEnabled = false;
            view.upButton.IsEnabled = false;
            view.downButton.IsEnabled = false;
            view.addButton.Visibility = Visibility.Hidden;
            view.deleteButton.Visibility = Visibility.Hidden;
            view.upButton.Visibility = Visibility.Hidden;
            view.downButton.Visibility = Visibility.Hidden;
            view.combineButton.Visibility = Visibility.Hidden;
            view.selectedFloorCountPanel.Visibility = Visibility.Hidden;

            logger.Info(LogUtilities.GetEndLog());
        }

        /// <summary>
        /// GEN1レベル取り込み画面を表示します。
        /// </summary>
        public static bool ShowLevelImportView(Project project, IList<Autodesk.Revit.DB.Level> levels)
        {
            logger.Debug(LogUtilities.GetStartLog());

            // The dialog's OK state, returned by the lambda, becomes the result through
            // ExceptionUtilities.Try.
            var executeResult = ExceptionUtilities.Try(() =>
            {
                Belnedex.Seacd.Logic.WorkViewLogic.Validation();
                var view = new View.LevelImortView();
                var viewmodel = new Revit.Plugin.Core.ViewModel.LevelImportViewModel(project, levels);

                view.DataContext = viewmodel;
                view.Owner = MainView.Current;

                view.ShowDialog();

                // A dialog closed without a result counts as false.
                return view.DialogResult.GetValueOrDefault();
            });

            logger.Debug(LogUtilities.GetEndLog());

            return executeResult;
        }

        /// <summary>
        /// GEN0・GEN1確認画面を表示します。
        /// </summary>
        public static bool ShowConfirmToSeacdView(Project seacdDocument, Autodesk.Revit.DB.Document revitDocument, IDictionary<Revit.Plugin.Core.Model.ApplianceKey, IList<Revit.Plugin.Core.Model.ApplianceSpecSet>> appSpecSetDic)
        {
            logger.Debug(LogUtilities.GetStartLog());

            var executeResult = ExceptionUtilities.Try(() =>
            {
                Belnedex.Seacd.Logic.WorkViewLogic.Validation();
                // No Owner is set for this view, unlike the other dialogs.
                var view = new View.ConfirmToSeacdView();
                var viewmodel = new Revit.Plugin.Core.ViewModel.ConfirmToSeacdViewModel(seacdDocument, revitDocument, appSpecSetDic);

                view.DataContext = viewmodel;

                return view.ShowDialog().GetValueOrDefault();
            });

            return executeResult;
        }

        /// <summary>
        /// Skips Validation and ExceptionUtilities.Try, and returns the view model's MessageResult
        /// read after the dialog closes rather than DialogResult.
        /// </summary>
        public static MessageBoxResult ShowCloseMessageView()
        {
            var view = new View.CloseMessageView();
            var viewmodel = new Revit.Plugin.Core.ViewModel.CloseMessageViewModel();

            view.DataContext = viewmodel;
            view.Owner = MainView.Current;

            view.ShowDialog();

            return viewmodel.MessageResult;
        }
    }
}
