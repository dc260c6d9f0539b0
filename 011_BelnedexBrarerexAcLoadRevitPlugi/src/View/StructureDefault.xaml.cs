/*
 * Offers the default analysis choices for ETD wall type and soil material as two combo boxes. The
 * constructor loads master data and user master data once through DocumentManager. Whenever the
 * control becomes visible, it rebuilds both option lists from the WizardDataViewModel in
 * DataContext. A district change rebuilds only the ETD list, because its two simplified options
 * depend on the district. The previously chosen value is reselected when it is still offered.
 */
using Belnedex.CommonEntity;
using Belnedex.Brarerex.AcLoad.Common.Data;
using static Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard.AnalyzeArgs;
using Belnedex.Brarerex.AcLoad.Presentation.Content;
using Belnedex.Brarerex.AcLoad.Presentation.Content.GlassStructure;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.ViewModel;
using Belnedex.Brarerex.AcLoad6.Model;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlriDex.Common;
using log4net;
using Belnedex.Brarerex.AcLoad.Model;
using Belnedex.Brarerex.AcLoad.Revit.UserMapping.Model;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using Belnedex.Brarerex.AcLoad.Common;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View
{
    /// <summary>
    /// StructureDefault.xaml の相互作用ロジック
    /// </summary>
    public partial class StructureDefault : UserControl
    {
        /// <summary>
        /// ロガーエンティティ
        /// </summary>
        private readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType);

        /// <summary>
        /// スタブロマスターデータ
        /// </summary>
        AlmMaster BrarerexMasterData = null;
        /// <summary>
        /// スタブロユーザーマスタ
        /// </summary>
        AlmUserMaster BrarerexUserMaster = null;
        

        /// <summary>
        /// デフォルトコンストラクタです。
        /// </summary>
        public StructureDefault()
        {
            logger.Info(LogUtility.GetStartLog(""));


            InitializeComponent();
            // In the XAML designer, master data loading and event subscription are skipped, so the
            // control renders without touching files.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // Master data is loaded before the visibility handler is attached, so the first
            // rebuild can already check the ETD options against it.
            readBrarerexMasterData();

            // Removing before adding guarantees exactly one subscription of the handler.
            this.IsVisibleChanged -= new DependencyPropertyChangedEventHandler(this.structureDefault_IsVisibleChanged);
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(this.structureDefault_IsVisibleChanged);

            logger.Info(LogUtility.GetEndLog(""));
        }

        /// <summary>
        /// structureDefault_IsVisibleChangedのイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントパラメータ</param>
        private void structureDefault_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - DependencyPropertyChangedEventArgs:{1}", sender, e));
            // Only becoming visible (NewValue true) rebuilds the lists. Hiding the control does
            // nothing.
            if ((bool)e.NewValue)
            {
                // 画面の可視状態が変更された
                this.setItemSource();
            }
            logger.Info(LogUtility.GetEndLog("sender:{0} - DependencyPropertyChangedEventArgs:{1}", sender, e));
        }

        /// <summary>
        /// cmbDistrict_SelectionChangedのイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントパラメータ</param>
        private void cmbDistrict_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - SelectionChangedEventArgs:{1}", sender, e));

            // The district decides whether the simplified ETD options are offered, so the list is
            // rebuilt on every district change.
            this.setETDWallItemSource();

            logger.Info(LogUtility.GetEndLog("sender:{0} - SelectionChangedEventArgs:{1}", sender, e));
        }

        /// <summary>
        /// Stabroマスターデータを読込む
        /// </summary>
        private void readBrarerexMasterData()
        {
            // The global paths are saved here because they are temporarily pointed at the plugin
            // assembly directory and the application data root while DocumentManager loads.
            string tmpAppPath = Constant.AppPath;
            string tmpAppUserDataPath = Constant.AppUserDataPath;

            // Both fields are assigned only after master data and user data have both been loaded
            // inside this block.
            ExceptionUtility.Try(() =>
            {
                Constant.AppPath = Application.AssemblyDirPath;
                Constant.AppUserDataPath = Application.AppDataRootDirPath;
                var doc = new DocumentManager("");
                doc.LoadMasterData();
                doc.LoadUserData();
                this.BrarerexMasterData = doc.MasterData;
                this.BrarerexUserMaster = doc.UserData;
            });

            // The saved paths are put back after the Try call returns, so other code keeps its
            // original Constant values.
            Constant.AppPath = tmpAppPath;
            Constant.AppUserDataPath = tmpAppUserDataPath;

            logger.Info(LogUtility.GetEndLog(""));
        }

        /// <summary>
        /// 選択肢をセットする
        /// </summary>
        private void setItemSource()
        {
            // ETD壁の種類の選択肢
            this.setETDWallItemSource();
            // 土壌状態の選択肢
            this.setSoliMaterialItemSource();
        }

        /// <summary>
        /// ETD壁の種類の選択肢をセットする
        /// </summary>
        private void setETDWallItemSource()
        {
            // The exact type comparison means a derived view model type is also ignored, just like
            // a null DataContext.
            if (this.DataContext == null)
            {
                return;
            }
            if (this.DataContext.GetType() != typeof(WizardDataViewModel))
            {
                return;
            }

            WizardDataViewModel wvm = (WizardDataViewModel)this.DataContext;
            // The district id from the analysis arguments decides, together with the loaded master
            // data, whether the simplified options appear.
            int district = wvm.ModelData.AnalyzeArgs.DesignDistrictId;

            var list = new ObservableCollection<ETDWallDc>();
            list.Add(new ETDWallDc() { ETDWallType = ETDWallType.窓壁ナシ });
            list.Add(new ETDWallDc() { ETDWallType = ETDWallType.ブラインドあり });
            list.Add(new ETDWallDc() { ETDWallType = ETDWallType.すだれあり });
            list.Add(new ETDWallDc() { ETDWallType = ETDWallType.軒の出30 });
            // When IsAllETD is true, the list has six options; otherwise it has the four added
            // above.
            if (SfRUtils.IsAllETD(this.BrarerexMasterData, this.BrarerexUserMaster, district))
            {
                list.Add(new ETDWallDc() { ETDWallType = ETDWallType.すだれあり_簡易 });
                list.Add(new ETDWallDc() { ETDWallType = ETDWallType.軒の出_簡易 });
            }

            // 現在選択中のものを確保
            ETDWallType selectedValue = wvm.ModelData.AnalyzeArgs.ETDWallType;

            // ETD壁の種類
            this.cmbETDWallType.ItemsSource = list;
            // The stored choice is kept only if it is still offered. For example, すだれあり_簡易 saved
            // earlier falls back to 軒の出30 after switching to a district where IsAllETD is false.
            if (list.Any(x => x.ETDWallType == selectedValue))
            {
                // 確保していたものと同名が存在する場合は、それを選択状態の値にする
                this.cmbETDWallType.SelectedValue = selectedValue;
            }
            else
            {
                // 存在しない場合は、規定値を選択状態の値にする
                this.cmbETDWallType.SelectedValue = ETDWallType.軒の出30;
            }
        }

        /// <summary>
        /// 土壌名の選択肢をセットする
        /// </summary>
        private void setSoliMaterialItemSource()
        {
            if (this.DataContext == null)
            {
                return;
            }
            if (this.DataContext.GetType() != typeof(WizardDataViewModel))
            {
                return;
            }
            ObservableCollection<SoilMaterialDataItem> list = new ObservableCollection<SoilMaterialDataItem>();
            // There are six fixed options: MaterialNo 0 for none, followed by 10 to 14. Selection
            // matches on MaterialNo.
            list.Add(new SoilMaterialDataItem(0, SfRConst.土壌名_土壌_無し, 0));
            list.Add(new SoilMaterialDataItem(10, SfRConst.土壌名_土壌_粘土質, 1.5));
            list.Add(new SoilMaterialDataItem(11, SfRConst.土壌名_土壌_砂質, 0.9));
            list.Add(new SoilMaterialDataItem(12, SfRConst.土壌名_土壌_ローム質, 1.0));
            list.Add(new SoilMaterialDataItem(13, SfRConst.土壌名_土壌_火山灰質, 0.5));
            list.Add(new SoilMaterialDataItem(14, SfRConst.土壌名_砂利, 0.62));

            WizardDataViewModel wvm = (WizardDataViewModel)this.DataContext;
            // The stored id is nullable, and a null never matches any MaterialNo.
            int? selectedValue = wvm.ModelData.AnalyzeArgs.SoilMaterialId;
            this.cmbSoilMaterial.ItemsSource = list;
            // When no option matches, SelectedValue is not assigned here.
            if (list.Any(x => x.MaterialNo == selectedValue))
            {
                this.cmbSoilMaterial.SelectedValue = selectedValue;
            }
        }
    }
}
