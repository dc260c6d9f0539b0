/*
 * Drives the structure configuration screen by wiring the controls inside the
 * StructureConfigrationList and StructureConversion child views to handlers here on Loaded, and
 * unwiring them on Unloaded. Every handler reads the WizardDataViewModel from DataContext and does
 * nothing when it is missing. Selecting a list row or a classification switches between the
 * material detail panel and the window detail panel, depending on whether the component type is
 * Wall. Editing the name pushes it into every configuration linked to the current structure. The
 * select button opens ReadUserDataWindow as a modal dialog and copies the chosen user structure
 * into the current configuration. The other button turns the name and detail inputs on or off.
 */
using Belnedex.CommonEntity;
using Belnedex.CommonEntity.Building;
using Belnedex.Brarerex.AcLoad.Common.Data;
using Belnedex.Brarerex.AcLoad.Presentation.Content;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.ViewModel;
using Belnedex.Brarerex.AcLoad.Revit.UserMapping.Presentation.Content;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlriDex.Common;
using log4net;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View
{
    /// <summary>
    /// StructureConfiguration.xaml の相互作用ロジック
    /// </summary>
    public partial class StructureConfiguration : UserControl
    {
        /// <summary>
        /// ロガーエンティティ
        /// </summary>
        private readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType);

        public BindManager BM { get; set; } = BindManager.Get("");

        /// <summary>
        /// デフォルトコンストラクタです。
        /// </summary>
        public StructureConfiguration()
        {
            logger.Info(LogUtility.GetStartLog(""));


            // This creates the child views whose controls are wired in userControl_Loaded, so
            // handlers cannot be attached before this call.
            this.InitializeComponent();

            logger.Info(LogUtility.GetEndLog(""));
        }

        #region イベントハンドラ
        /// <summary>
        /// Loadedのイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントパラメータ</param>
        private void userControl_Loaded(object sender, RoutedEventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
            // Each += here has a matching -= in userControl_Unloaded, so any new subscription must
            // be added to both places to keep them paired.
            this.StructureConfigrationList.structureList.SelectedCellsChanged += new System.Windows.Controls.SelectedCellsChangedEventHandler(structureList_SelectedCellsChanged);
            this.StructureConversion.classificationList.SelectionChanged += new SelectionChangedEventHandler(classificationList_SelectionChanged);
            this.StructureConversion.selectStructureButton.Click += new System.Windows.RoutedEventHandler(selectStructureButton_Click);
            // Checked and Unchecked go to the same handler, so the enabled state is recalculated
            // after either change.
            this.StructureConversion.otherButton.Checked += new System.Windows.RoutedEventHandler(otherButton_CheckChangeed);
            this.StructureConversion.otherButton.Unchecked += new System.Windows.RoutedEventHandler(otherButton_CheckChangeed);
            this.StructureConversion.brarerexName.TextChanged += new System.Windows.Controls.TextChangedEventHandler(brarerexName_TextChanged);

            logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }

        /// <summary>
        /// Unloadedのイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントパラメータ</param>
        private void userControl_Unloaded(object sender, RoutedEventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
            // A new delegate instance still removes the earlier subscription, because delegates
            // compare equal when they have the same target and method.
            this.StructureConfigrationList.structureList.SelectedCellsChanged -= new System.Windows.Controls.SelectedCellsChangedEventHandler(structureList_SelectedCellsChanged);
            this.StructureConversion.classificationList.SelectionChanged -= new SelectionChangedEventHandler(classificationList_SelectionChanged);
            this.StructureConversion.selectStructureButton.Click -= new System.Windows.RoutedEventHandler(selectStructureButton_Click);
            this.StructureConversion.otherButton.Checked -= new System.Windows.RoutedEventHandler(otherButton_CheckChangeed);
            this.StructureConversion.otherButton.Unchecked -= new System.Windows.RoutedEventHandler(otherButton_CheckChangeed);
            this.StructureConversion.brarerexName.TextChanged -= new System.Windows.Controls.TextChangedEventHandler(brarerexName_TextChanged);

            logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }

        /// <summary>
        /// SelectedCellsChangedイベントのハンドラです。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントパラメータ</param>
        private void structureList_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // A null DataContext or one of another type leaves both detail panels as they are.
            WizardDataViewModel wdvm = DataContext as WizardDataViewModel;
            if (wdvm == null)
            {
                logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
                return;
            }

            // This is null when no configuration is selected or its original component type is
            // unset, and then the visibility is not changed.
            ComponentTypes? no = wdvm.CurrentStructureConfig?.OrgComponentType;
            if (!no.HasValue)
            {
                return;
            }

            // Wall shows the window detail panel and hides the material panel, and every other
            // type does the reverse, so exactly one of the two is visible.
            if (no == ComponentTypes.Wall)
            {
                DetailsMaterial.Visibility = Visibility.Collapsed;
                DetailsWidow.Visibility = Visibility.Visible;
            }
            else
            {
                DetailsMaterial.Visibility = Visibility.Visible;
                DetailsWidow.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// TextChangedイベントのハンドラです。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントパラメータ</param>
        private void brarerexName_TextChanged(object sender, TextChangedEventArgs e)
        {
            WizardDataViewModel wdvm = DataContext as WizardDataViewModel;
            if (wdvm == null)
            {
                logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
                return;
            }

            // Without a current structure there is nothing to propagate.
            string selectGuid = wdvm.CurrentStructure?.Guid;
            if (selectGuid == null)
            {
                return;
            }
            
            // Every configuration whose Structure.LinkingId equals the current Guid takes the
            // edited BrarerexName. For example, if two configurations link to the same Guid, one
            // keystroke renames both. BindingStructureDetail then runs on each one.
            foreach (StructureConfigurationViewModel conf in wdvm.StructureConfigurations
                .Where(st => st.Structure.LinkingId == selectGuid))
            {
                conf.Structure.LinkingName = wdvm.CurrentStructure.BrarerexName;
                conf.Structure.LinkingId = wdvm.CurrentStructure.Guid;
                conf.BindingStructureDetail();
            }
        }

        /// <summary>
        /// classificationList_SelectionChangedイベントのハンドラです。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントパラメータ</param>
        private void classificationList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - SelectionChangedEventArgs:{1}", sender, e));

            WizardDataViewModel wdvm = DataContext as WizardDataViewModel;
            if (wdvm == null)
            {
                logger.Info(LogUtility.GetEndLog("sender:{0} - SelectionChangedEventArgs:{1}", sender, e));
                return;
            }

            // This uses the converted structure's ComponentType, not the OrgComponentType used by
            // the list handler, and it drives the separate DetailsConversion panels.
            ComponentTypes? no = wdvm.CurrentStructure?.ComponentType;
            if (no.HasValue)
            {
                if (no == ComponentTypes.Wall)
                {
                    DetailsConversionMaterial.Visibility = Visibility.Collapsed;
                    DetailsConversionWidow.Visibility = Visibility.Visible;
                }
                else
                {
                    DetailsConversionMaterial.Visibility = Visibility.Visible;
                    DetailsConversionWidow.Visibility = Visibility.Collapsed;
                }
            }

            logger.Info(LogUtility.GetEndLog("sender:{0} - SelectionChangedEventArgs:{1}", sender, e));
        }

        /// <summary>
        /// その他ボタンのチェック状態にあわせて変換対象指定情報の入力可否を切り替えます。
        /// </summary>
        private void selectedDelegeteButton()
        {
            logger.Info(LogUtility.GetStartLog(""));

            // When otherButton is checked, the name box is disabled and read-only and both detail
            // panels are disabled. Unchecking restores all four.
            bool isNewCreate = this.StructureConversion.otherButton.IsChecked.Value;

            this.StructureConversion.brarerexName.IsEnabled = !isNewCreate;
            this.StructureConversion.brarerexName.IsReadOnly = isNewCreate;
            this.DetailsMaterial.IsEnabled = !isNewCreate;
            this.DetailsWidow.IsEnabled = !isNewCreate;

            logger.Info(LogUtility.GetEndLog(""));
        }

        /// <summary>
        /// selectStructureButtonボタンのClickイベントのハンドラです。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントパラメータ</param>
        private void selectStructureButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));

            WizardDataViewModel wdvm = DataContext as WizardDataViewModel;
            // The null-conditional gives null when either the view model or its current
            // configuration is missing, and both cases end the handler early.
            StructureConfigurationViewModel scvm = wdvm?.CurrentStructureConfig;
            if (scvm == null)
            {
                logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
                return;
            }
            logger.InfoFormat("SelectComponentType:{0}", scvm.SelectComponentType);

            // ComponentTypes.Null means no component type has been chosen, so no dialog is opened.
            if (scvm.SelectComponentType == ComponentTypes.Null)
            {
                logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
                return;
            }

            // The dialog gets the user structure data file path from the option settings and the
            // currently selected component type.
            var window = new ReadUserDataWindow(Application.SfrConfig.OptionSettings[AlriDex.Revit.Model.RevitParams.UserStructureDataFilePath_TXT],
                                                scvm.SelectComponentType);
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Setting Owner lets CenterOwner center the dialog on the window that hosts this
            // control.
            window.Owner = Window.GetWindow(this);

            bool? result = window.ShowDialog();
            logger.InfoFormat("window.ShowDialog:{0}", result);

            // Only a true result (confirmed) changes the configuration. A false result leaves it
            // untouched.
            if (result.Value == true)
            {
                // A confirmed dialog with no structure selected also leaves the configuration
                // unchanged.
                if (window.SelectedStructure == null)
                {
                    return;
                }

                scvm.SelectedUserStructure = window.SelectedStructure;
                scvm.SelectedUserMaterials = window.SelectedMaterials;
                // The selected structure is cast to WallEntity, and its Name becomes the
                // UserStructureId.
                scvm.UserStructureId = ((WallEntity)window.SelectedStructure).Name;
            }

            logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }

        /// <summary>
        /// otherButtonチェック状態変更のハンドラです。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントパラメータ</param>
        private void otherButton_CheckChangeed(object sender, RoutedEventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
            // The checked state itself is read inside selectedDelegeteButton, so one method serves
            // both the Checked and the Unchecked event.
            selectedDelegeteButton();
            logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }

        #endregion
    }
}
