/*
 * Runs a WPF wizard that edits the per-document settings model of a Revit load-calculation plugin,
 * with a backup of that model taken when the dialog opens. Both constructors go through init,
 * which rebuilds a working ModelData and a separate modelDataBackup from one JSON string, wires
 * the indoor and calculation condition views, and locks some pickup and district controls unless
 * the data is new. window_Loaded checks that the saved phase still exists, then builds the working
 * and backup wizard view models, which the per-panel reset methods copy back from. The Next and
 * Save commands share canGoToNext, and reaching the model analysis panel starts analysis on the
 * next idle. window_Closing writes the bound values into ModelData only when DialogResult is true;
 * otherwise it restores the backup and asks any running analysis to stop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Autodesk.Revit.DB;
using Belnedex.CommonEntity;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.SurfaceAnalyzer;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.ViewModel;
using AlriDex.Common;
using AlriDex.Revit;
using AlriDex.SurfaceModel;
using log4net;
using Document = Autodesk.Revit.DB.Document;
using Phase = Autodesk.Revit.DB.Phase;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View
{
    /// <summary>
    /// WizardDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class WizardDialog : Window
    {
        // ログ対象クラスを示すログ
        private readonly ILog logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().ReflectedType);

        /// <summary>
        /// 取得・設定する、ウィザードのデータモデルに対するViewModel
        /// </summary>
        private WizardDataViewModel wizardData;

        /// <summary>
        /// wizardDataのバックアップ
        /// </summary>
        private WizardDataViewModel wizardDataBackup;

        /// <summary>
        /// modelDataのバックアップ
        /// </summary>
        private BrarerexExSchemaStrage modelDataBackup;

        /// <summary>
        /// 取得・設定する、指示書設定ダイアログオブジェクトのModelになるデータ
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        public BrarerexExSchemaStrage ModelData { get; set; }

        /// <summary>
        /// 取得・設定する、Revitドキュメント
        /// </summary>
        public Document RevitDocument { get; set; }

        /// <summary>
        /// 取得・設定する、新しいデータが渡されたか、判定フラグ
        /// </summary>
        private bool isNewData { get; set; }

        /// <summary>
        /// Initializes a new instance of the WizardDialog class.
        /// 第三者向け終了ダイアログからの起動向けコンストラクタ
        /// </summary>
        /// <param name="revitDocument">Revitのドキュメント</param>
        /// <param name="modelData">Revitのドキュメント単位に保持する表示内容</param>
        /// <param name="isInitValue">初期値設定区分</param>
        public WizardDialog(Document revitDocument, BrarerexExSchemaStrage modelData, bool isInitValue = true)
        {
            logger.Info(LogUtility.GetStartLog("revitDocument:{0} - modelData:{1} - isInitValue:{2}", revitDocument, modelData, isInitValue));

            this.InitializeComponent();
            // No surface difference document is passed and isFirstTime is true, so every pickup
            // radio button and the district combo box stay enabled.
            this.init(revitDocument, modelData, null, true, isInitValue);

            logger.Info(LogUtility.GetEndLog("revitDocument:{0} - modelData:{1} - isInitValue:{2}", RevitDocument, modelData, isInitValue));
        }

        /// <summary>
        /// Initializes a new instance of the WizardDialog class.
        /// 第三者向け終了ダイアログから更新計算を確認するためのダイアログ生成向けコンストラクタ
        /// </summary>
        /// <param name="revitDocument">Revitのドキュメント</param>
        /// <param name="modelData">Revitのドキュメント単位に保持する表示内容</param>
        /// <param name="diffSurfaceModelDoc">表面（差分）モデルのドキュメント</param>
        /// <param name="isNewData">初期起動フラグ(新規データ設定時にtrue)</param>
        /// <param name="isInitValue">初期値設定区分</param>
        public WizardDialog(Document revitDocument, BrarerexExSchemaStrage modelData, AlriDex.SurfaceModel.Document diffSurfaceModelDoc, bool isNewData, bool isInitValue = true)
        {
            logger.Info(LogUtility.GetStartLog("revitDocument:{0} - modelData:{1} - diffSurfaceModelDoc:{2} - isNewData:{3} - isInitValue:{4}", revitDocument, modelData, diffSurfaceModelDoc, isNewData, isInitValue));

            this.InitializeComponent();
            // The caller's isNewData decides whether the controls locked in init can be edited.
            this.init(revitDocument, modelData, diffSurfaceModelDoc, isNewData, isInitValue);

            logger.Info(LogUtility.GetEndLog("revitDocument:{0} - modelData:{1} - diffSurfaceModelDoc:{2} - isNewData:{3} - isInitValue:{4}", revitDocument, modelData, diffSurfaceModelDoc, isNewData, isInitValue));
        }

        /// <summary>
        /// 指示書設定ダイアログオブジェクトの初期化処理
        /// </summary>
        /// <param name="revitDocument">Revitのドキュメント</param>
        /// <param name="modelData">Revitのドキュメント単位に保持する表示内容</param>
        /// <param name="diffSurfaceModelDoc">表面モデルのドキュメント</param>
        /// <param name="isFirstTime">初期起動フラグ(新規データ設定時にtrue)</param>
        /// <param name="isInitValue">初期値設定区分</param>
        private void init(Document revitDocument, BrarerexExSchemaStrage modelData, AlriDex.SurfaceModel.Document diffSurfaceModelDoc, bool isFirstTime, bool isInitValue)
        {
            // These fields are set before the design-mode check, so the XAML designer still sees
            // the passed document and model.
            this.isNewData = isFirstTime;
            this.RevitDocument = revitDocument;
            this.ModelData = modelData;
            // In the designer the method stops here, with no JSON round trip and no view models.
            if (DesignerProperties.GetIsInDesignMode(this)) { return; };

            // One JSON string is deserialized twice, giving ModelData and modelDataBackup as two
            // separate objects with the same values; the wizard edits ModelData, and reset and
            // cancel read the backup.
            var jsonString = EntityBase.SerializeJson(modelData);
            this.ModelData = EntityBase.DeserializeJsonString<BrarerexExSchemaStrage>(jsonString);

            this.modelDataBackup = EntityBase.DeserializeJsonString<BrarerexExSchemaStrage>(jsonString);
            // The indoor view model reads the working RoomDefault, and isInitValue is passed
            // through unchanged.
            var indoorConditionSettingViewModel =
                new IndoorConditionSettingViewModel(this.ModelData.RoomDefault, isInitValue);
            this.indoorConditionSetting.SetDataContext(indoorConditionSettingViewModel);

            // 表面（差分）モデルによる(22_指示書設定)画面のいくつかの制御項目の入力不可制御
            this.pickupSetting.rdoOutputInner.IsEnabled = this.isNewData;
            // For existing data (isNewData false) the inner-wall and door options and the district
            // can't be changed, because they must match the earlier result.
            this.pickupSetting.rdoIgnoreBothSideACedInner.IsEnabled = this.isNewData;
            this.pickupSetting.rdoIgnoreInner.IsEnabled = this.isNewData;
            this.pickupSetting.rdoOutputDoor.IsEnabled = this.isNewData;
            this.pickupSetting.rdoIgnoreDoor.IsEnabled = this.isNewData;
            this.structureDefault.cmbDistrict.IsEnabled = this.isNewData;

            var calcConditionSettingViewModel =
                new CalcConditionSettingViewModel(this.ModelData.RoomDefault, isInitValue);
            // The calculation condition view also binds to the working RoomDefault; its edits are
            // copied back only in window_Closing.
            this.calcConditionSetting.SetDataContext(calcConditionSettingViewModel);
        }

        /// <summary>
        ///  画面読込時の処理
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void window_Loaded(object sender, RoutedEventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));

            // Only for existing data, the phase name saved in AnalyzeArgs.PhaseText must equal one
            // of the document's phase names. If none matches, the dialog warns and closes before
            // any view model exists, so wizardData stays null.
            if (!this.isNewData)
            {
                if (!this.getPhaseList(RevitDocument).Any(x => x == this.ModelData.AnalyzeArgs.PhaseText))
                {
                    MessageBoxUtility.WarningMessageBox("データ作成時のフェーズが存在しません。処理を中断します。");
                    this.Close();
                    return;
                }
            }

            // The working view model wraps ModelData and the backup view model wraps
            // modelDataBackup, so the reset methods can copy values from one to the other.
            this.wizardData = new WizardDataViewModel(RevitDocument, ModelData, this.isNewData);
            this.DataContext = this.wizardData;
            this.selectUpdateRoom.DataContext = wizardData;
            this.wizardDataBackup = new WizardDataViewModel(RevitDocument, modelDataBackup, this.isNewData);
            // When the backup has neither door option set, the working copy selects OutputDoor.
            // For example, OutputDoor false and IgnoreDoor false are equal, so OutputDoor becomes
            // true; OutputDoor false and IgnoreDoor true leaves it unchanged.
            if (!wizardDataBackup.Args.OutputDoor)
            {
                if(wizardDataBackup.Args.OutputDoor == wizardDataBackup.Args.IgnoreDoor)
                {
                    wizardData.Args.OutputDoor = true;
                }
            }

            // The exception manager message is shown only when the wizard opens on the update-room
            // panel.
            if (this.wizardData.CurrentPanel == Panels.SelectUpdateRoom)
            {
                SfRUtils.ShowExceptionManagerMessage(this.logger);
            }
            // WeakReferenceによりComboBoxだった場合にエディットコントロールのバインドが更新されないっぽいバグ対応
            this.structureConfiguration.StructureConfigrationList.structureList.CommitEdit();
            // CommitEdit ends any pending cell edit before Items.Refresh rebuilds the rows from
            // the bound data.
            this.structureConfiguration.StructureConfigrationList.structureList.Items.Refresh();
            this.structureConfiguration.DetailsMaterial.materialList.CommitEdit();
            this.structureConfiguration.DetailsMaterial.materialList.Items.Refresh();

            logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }

        /// <summary>
        /// フェーズ一覧
        /// </summary>
        /// <param name="revitDocument">Revitドキュメント</param>
        /// <returns>フェーズ名リスト</returns>
        private List<string> getPhaseList(Document revitDocument)
        {
            var list = new List<string>();
            // Collects the name of each phase in the document's phase collection, for the
            // existence check in window_Loaded.
            foreach (Phase phase in RevitDocument.Phases)
            {
                list.Add(phase.Name);
            }
            return list;
        }

        /// <summary>
        /// バックアップから復元
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        public void ResetMethod(object sender, ExecutedRoutedEventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));

            // Only the values of the current panel are restored. Panels with no case here, such as
            // structure configuration, update-room selection and model analysis, fall to default
            // and are left as they are.
            switch (this.wizardData.CurrentPanel)
            {
                case Panels.PhaseSetting:
                    this.resetPhaseSetting();
                    break;

                case Panels.PickupSetting:
                    this.resetPickupSetting();
                    break;

                case Panels.CorrectionItem:
                    this.resetCorrectionItem();
                    break;

                case Panels.StructureDefault:
                    this.resetStructureDefault();
                    break;

                case Panels.IndoorCondition:
                    this.resetIndoorCondition();
                    break;

                case Panels.CalcSetting:
                    this.resetCalcSetting();
                    break;
                default:
                    break;
            }
            logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }

        private void resetPhaseSetting()
        {
            // The phase list and selected phase text are restored together, so the selected text
            // is one the restored list came with.
            this.wizardData.Args.PhaseList = this.wizardDataBackup.Args.PhaseList;
            this.wizardData.Args.PhaseText = this.wizardDataBackup.Args.PhaseText;
            // Setting DataContext to null and back makes every binding read the restored values
            // again, even for properties that raise no change notification.
            this.DataContext = null;
            this.DataContext = this.wizardData;
        }

        private void resetPickupSetting()
        {
            // Restores the ceiling, piloti and area limit inputs, then the inner-wall and door
            // radio flags, so the whole pickup panel returns to its state at open.
            this.wizardData.Args.IgnoreAreaLimit = this.wizardDataBackup.Args.IgnoreAreaLimit;
            this.wizardData.Args.PilotiHeight = this.wizardDataBackup.Args.PilotiHeight;
            this.wizardData.Args.CeilingParameterName = this.wizardDataBackup.Args.CeilingParameterName;
            this.wizardData.Args.PlenumLevelKeywords = this.wizardDataBackup.Args.PlenumLevelKeywords;
            this.wizardData.Args.IsUseCeilingDefaultMaterial = this.wizardDataBackup.Args.IsUseCeilingDefaultMaterial;
            this.wizardData.Args.CeilingMaterialText = this.wizardDataBackup.Args.CeilingMaterialText;
            this.wizardData.Args.CeilingMaterialThickness = this.wizardDataBackup.Args.CeilingMaterialThickness;
            this.wizardData.Args.CeilingMaterialLamda = this.wizardDataBackup.Args.CeilingMaterialLamda;

            this.wizardData.Args.OutputInner = this.wizardDataBackup.Args.OutputInner;
            this.wizardData.Args.IgnoreInner = this.wizardDataBackup.Args.IgnoreInner;
            this.wizardData.Args.IgnoreBothSideACed = this.wizardDataBackup.Args.IgnoreBothSideACed;
            this.wizardData.Args.OutputDoor = this.wizardDataBackup.Args.OutputDoor;
            this.wizardData.Args.IgnoreDoor = this.wizardDataBackup.Args.IgnoreDoor;

            // The same null-then-reassign step as the phase reset refreshes the bindings.
            this.DataContext = null;
            this.DataContext = this.wizardData;
        }

        /// <summary>
        /// 補正項目(非）を戻す
        /// </summary>
        private void resetCorrectionItem()
        {
            // Only optional corrections (IsRequired false) are reset. Each takes IsSelected from
            // the backup entry with the same Id, so every optional correction needs a matching Id
            // in the backup.
            foreach (var temp in this.wizardData.Corrections.Where(x => !x.IsRequired))
            {
                temp.IsSelected = this.wizardDataBackup.Corrections.Where(x => x.Id == temp.Id).FirstOrDefault().IsSelected;
            }

            this.DataContext = null;
            // The list view's ItemsSource is cleared and then given a new filtered query, so its
            // rows are rebuilt from the restored selections.
            this.correctionItem.listview.ItemsSource = null;
            this.DataContext = this.wizardData;
            this.correctionItem.listview.ItemsSource = this.wizardData.Corrections.Where(x => !x.IsRequired);
        }

        private void resetStructureDefault()
        {
            // Restores the outdoor and indoor alpha values for summer and winter, the ETD wall
            // type and the soil material.
            this.wizardData.Args.SummerAlphaO = this.wizardDataBackup.Args.SummerAlphaO;
            this.wizardData.Args.WinterAlphaO = this.wizardDataBackup.Args.WinterAlphaO;
            this.wizardData.Args.SummerAlphaI = this.wizardDataBackup.Args.SummerAlphaI;
            this.wizardData.Args.WinterAlphaI = this.wizardDataBackup.Args.WinterAlphaI;
            this.wizardData.Args.ETDWallType = this.wizardDataBackup.Args.ETDWallType;
            this.wizardData.Args.SoilMaterialId = this.wizardDataBackup.Args.SoilMaterialId;

            // The district list and selected district id are restored together, so the id is read
            // against the restored list.
            this.wizardData.Args.DesignDistrictList = this.wizardDataBackup.Args.DesignDistrictList;
            this.wizardData.Args.DesignDistrictId = this.wizardDataBackup.Args.DesignDistrictId;
            this.DataContext = null;
            this.DataContext = this.wizardData;
        }

        private void resetIndoorCondition()
        {
            // Unlike the Args-based resets, this builds a new view model from the backup
            // RoomDefault with isInitValue false and replaces the control's context.
            // ModelData.RoomDefault itself is untouched until a save copies the bound data over.
            var indoorConditionSettingViewModel = new IndoorConditionSettingViewModel(this.modelDataBackup.RoomDefault, false);
            indoorConditionSetting.SetDataContext(null);
            indoorConditionSetting.SetDataContext(indoorConditionSettingViewModel);
        }

        private void resetCalcSetting()
        {
            // Works the same way as the indoor reset, for the calculation condition panel.
            var modelData = new CalcConditionSettingViewModel(this.modelDataBackup.RoomDefault, false);
            calcConditionSetting.SetDataContext(null);
            calcConditionSetting.SetDataContext(modelData);
        }

        /// <summary>
        /// 前へボタン押下時の処理
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        public void BackToPrevMethod(object sender, ExecutedRoutedEventArgs e)
        {
            // Moving back runs no checks, unlike moving forward.
            this.wizardData.BackToPrev();
        }

        /// <summary>
        /// 次へボタン押下時の処理
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        public void GoToNextMethod(object sender, ExecutedRoutedEventArgs e)
        {
            // The checks run against the panel being left, before GoToNext changes CurrentPanel.
            if (!this.canGoToNext())
            {
                return;
            }

            this.wizardData.GoToNext();

            //　モデル解析
            if (this.wizardData.CurrentPanel == Panels.ModelAnalysis)
            {
                // Analysis is deferred to the dispatcher's idle event, so the model analysis panel
                // can be drawn before the long-running work starts.
                ComponentDispatcher.ThreadIdle += this.onLoadedIdle;
            }
        }

        /// <summary>
        /// 次へ、完了ボタン押下時に進めるかのチェック
        /// </summary>
        /// <returns>進めるならtrue</returns>
        private bool canGoToNext()
        {
            // フェーズ設定
            if (this.wizardData.CurrentPanel == Panels.PhaseSetting)
            {
                // On the phase panel, ExistsProvisionalAnalyze fills message through ref; a false
                // result shows that text under the phase-setting title and blocks the move.
                var surfaceAnalyzer = new JpSurfaceAnalyzer();
                var message = "";
                if (!surfaceAnalyzer.ExistsProvisionalAnalyze(RevitDocument, ModelData.AnalyzeArgs.PhaseText,
                    ref message))
                {
                    MessageBoxUtility.MessageBox(message, SfRConst.Wizard_タイトル_フェーズ設定);
                    return false;
                }
            }
            // ガラス・部材設定
            if (this.wizardData.CurrentPanel == Panels.StructureConfiguration)
            {
                // On the glass and structure panel, the view model's own check decides, and its
                // ShowMessage text explains a failure.
                if (!this.wizardData.CanCompleteStructureConfiguration())
                {
                    MessageBoxUtility.MessageBox(this.wizardData.ShowMessage, SfRConst.Wizard_タイトル_ガラス_構造体設定);
                    return false;
                }
            }

            // Every other panel passes without a check.
            return true;
        }

        /// <summary>
        /// モデル解析を行う処理
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void onLoadedIdle(object sender, EventArgs e)
        {
            // The handler removes itself before starting, so later idle events don't run the
            // analysis again; the next arrival on the panel subscribes it anew.
            ComponentDispatcher.ThreadIdle -= this.onLoadedIdle;
            this.wizardData.ModelAnalysis();
        }

        /// <summary>
        /// 保存ボタン押下時の処理
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        public void CommitMethod(object sender, ExecutedRoutedEventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));

            // Save applies the same checks as Next to the current panel, so an invalid phase or
            // structure setup can't be saved.
            if (!this.canGoToNext())
            {
                return;
            }

            // DialogResult must be true before Close, because window_Closing uses it to choose
            // between writing the edits back and restoring the backup.
            this.DialogResult = true;
            this.Close();

            logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }

        /// <summary>
        /// キャンセルボタン押下時の処理
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        public void CancelMethod(object sender, ExecutedRoutedEventArgs e)
        {
            // 保存時にウィザードの情報が保存されるため、キャンセルではバックアップを戻さない様にするため、直接Closeを呼ぶ
            this.Close();
        }

        /// <summary>
        /// クローズ時の処理
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        private void window_Closing(object sender, CancelEventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - CancelEventArgs:{1}", sender, e));
            
            // A null DialogResult, as after Cancel or the window's close box, counts the same as
            // false.
            if (this.DialogResult ?? false)
            {
                // Copies the indoor values that differ from the current values into the working
                // RoomDefault.
                ReflectionUtility.OverrideDifferentValueProperty(this.indoorConditionSetting.GetBindData(), this.ModelData.RoomDefault);
                var calcBindData = this.calcConditionSetting.GetBindData();
                // A view model built on the RoomDefault just updated supplies the property names
                // that are passed, with true, to the OverrideProperty call for the calculation
                // values.
                var calcFlag = new CalcConditionSettingViewModel(this.ModelData.RoomDefault, true);
                var diff = calcFlag.GetPropertyNames();
                ReflectionUtility.OverrideProperty(calcBindData, this.ModelData.RoomDefault, true, diff);
                // 更新室一覧のデータ見直し
                var updateNo = 0;
                foreach (var updateRoom in this.wizardData.UpdateRoomList)
                {
                    if (this.ModelData.SpaceUpdateItemList.Count < updateNo + 1)
                    {
                        this.ModelData.SpaceUpdateItemList.Add(new SpaceUpdateItem());
                    }

                    ReflectionUtility.OverrideDifferentValueProperty(updateRoom, this.ModelData.SpaceUpdateItemList[updateNo++]);
                }
            }
            else
            {
                // When not saved, ModelData is set back to the backup taken at open, so the
                // wizard's edits don't reach ModelData.
                this.ModelData = this.modelDataBackup;

                //モデル解析中にキャンセルした場合は解析も中止
                if(this.wizardData?.CurrentPanel == Panels.ModelAnalysis)
                {
                    // CancelAnalysis is a static flag on SfRUtils, so an analysis already started
                    // from onLoadedIdle can read it and stop.
                    SfRUtils.CancelAnalysis = true;
                }
            }

            logger.Info(LogUtility.GetEndLog("sender:{0} - CancelEventArgs:{1}", sender, e));
        }

    }
}
