using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using AlriDex.Common;
using AlriDex.SurfaceModel;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View;
using log4net;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.ViewModel
{
    /// <summary>
    /// BRAREREX を開くウィザードのデータモデルに対するViewModel
    /// </summary>
    public class WizardDataViewModel : INotifyPropertyChanged
    {
        #region メンバ変数

        /// <summary>
        /// ロガー
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 新規作成時のパネルの順序
        /// </summary>
        private static readonly Panels[] newDocumentPanels =
        {
            Panels.PhaseSetting,
            Panels.PickupSetting,
            Panels.CorrectionItem,
            Panels.ModelAnalysis,
            Panels.StructureConfiguration,
            Panels.StructureDefault,
            Panels.IndoorCondition,
            Panels.CalcSetting,
        };

        /// <summary>
        /// 更新時のパネルの順序(モデル解析の後に更新室を選ぶ)
        /// </summary>
        private static readonly Panels[] updateDocumentPanels =
        {
            Panels.PhaseSetting,
            Panels.PickupSetting,
            Panels.CorrectionItem,
            Panels.ModelAnalysis,
            Panels.SelectUpdateRoom,
            Panels.StructureConfiguration,
            Panels.StructureDefault,
            Panels.IndoorCondition,
            Panels.CalcSetting,
        };

        /// <summary>
        /// 解析対象のRevitドキュメント
        /// </summary>
        private readonly Autodesk.Revit.DB.Document revitDocument;

        private Panels currentPanel;

        private StructureConfigurationViewModel currentStructureConfig;

        #endregion

        #region イベント

        /// <summary>
        /// プロパティ変更通知
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region プロパティ

        /// <summary>
        /// ウィザードで編集するモデルデータ
        /// </summary>
        public BrarerexExSchemaStrage ModelData { get; }

        /// <summary>
        /// 解析オプション情報
        /// </summary>
        public AnalyzeArgs Args => ModelData.AnalyzeArgs;

        /// <summary>
        /// 新規作成か(false:前回データの更新)
        /// </summary>
        public bool IsNewDocument { get; }

        /// <summary>
        /// 表示中のパネル
        /// </summary>
        public Panels CurrentPanel
        {
            get => currentPanel;
            private set { currentPanel = value; onPropertyChanged(); }
        }

        /// <summary>
        /// モデル解析の補正項目
        /// </summary>
        public ObservableCollection<BaseAnalyze> Corrections { get; }

        /// <summary>
        /// 更新室一覧
        /// </summary>
        public List<SelectUpdateRoomViewModel> UpdateRoomList { get; private set; } = new List<SelectUpdateRoomViewModel>();

        /// <summary>
        /// 窓ガラス・構造体の一覧
        /// </summary>
        public ObservableCollection<StructureConfigurationViewModel> StructureConfigurations { get; private set; } = new ObservableCollection<StructureConfigurationViewModel>();

        /// <summary>
        /// 選択中の窓ガラス・構造体
        /// </summary>
        public StructureConfigurationViewModel CurrentStructureConfig
        {
            get => currentStructureConfig;
            set { currentStructureConfig = value; onPropertyChanged(); onPropertyChanged(nameof(CurrentStructure)); }
        }

        /// <summary>
        /// 選択中の窓ガラス・構造体の詳細構造体
        /// </summary>
        public StructureDetailItem CurrentStructure => CurrentStructureConfig?.Structure;

        /// <summary>
        /// 入力チェックで見つかった問題のメッセージ
        /// </summary>
        public string ShowMessage { get; private set; } = "";

        #endregion

        #region コンストラクタ

        /// <summary>
        /// ウィザードのデータから生成する。
        /// </summary>
        /// <param name="revitDocument">Revitのドキュメント</param>
        /// <param name="modelData">Revitのドキュメント単位に保持するデータ</param>
        /// <param name="isNewDocument">新規作成か</param>
        public WizardDataViewModel(Autodesk.Revit.DB.Document revitDocument, BrarerexExSchemaStrage modelData, bool isNewDocument)
        {
            this.revitDocument = revitDocument;
            this.ModelData = modelData;
            this.IsNewDocument = isNewDocument;
            this.Corrections = RootAnalyzer.InitAnalyzeList(modelData.AnalyzeArgs, isNewDocument);
            this.CurrentPanel = Panels.PhaseSetting;
            setStructureConfigurations(modelData.StructureDetailItems);
        }

        #endregion

        #region パネル遷移

        /// <summary>
        /// 次のパネルへ進む。
        /// </summary>
        public void GoToNext()
        {
            var panels = getPanels();
            var index = Array.IndexOf(panels, CurrentPanel);
            if (index < panels.Length - 1)
            {
                CurrentPanel = panels[index + 1];
            }
        }

        /// <summary>
        /// 前のパネルへ戻る。モデル解析中のパネルは飛ばす。
        /// </summary>
        public void BackToPrev()
        {
            var panels = getPanels();
            var index = Array.IndexOf(panels, CurrentPanel);
            if (index <= 0)
            {
                return;
            }

            CurrentPanel = panels[index - 1];
            if (CurrentPanel == Panels.ModelAnalysis)
            {
                CurrentPanel = panels[index - 2];
            }
        }

        private Panels[] getPanels()
        {
            return IsNewDocument ? newDocumentPanels : updateDocumentPanels;
        }

        #endregion

        #region モデル解析

        /// <summary>
        /// 補正項目の選択を保存し、Revitのモデルを解析して構造体と更新室の一覧を作成し、次のパネルへ進む。
        /// </summary>
        public void ModelAnalysis()
        {
            logger.Info(LogUtility.GetStartLog());

            ExceptionManager.CurrentGroupName = SfRConst.Wizard_タイトル_モデル解析中;
            if (Args.AnalyzeOptions == null)
            {
                Args.AnalyzeOptions = new List<ModelAnalyzeOption>();
            }
            RootAnalyzer.SaveAnalyzeSelected(Args.AnalyzeOptions, Corrections);
            // 解析は利用者が選択した補正項目の一覧で行う(ダイアログの控えのViewModelが一覧を作り直しているため)
            RootAnalyzer.Corrections = Corrections;

            var newDocument = SfRUtils.AnalysisSurfaceModel(revitDocument, Args);
            ModelData.NewSurfaceModelDocument = newDocument;

            // 構造体の一覧(更新時は前回の設定と合わせる)
            var airSpaces = newDocument.Spaces.Where(sp => sp.IsAirControlled).ToList();
            var newItems = newDocument.GetStructureDetailItemList(airSpaces);
            if (!IsNewDocument && ModelData.StructureDetailItems != null && ModelData.StructureDetailItems.Any())
            {
                newItems = newDocument.GetMargeStructureDetailItemList(ModelData.StructureDetailItems, newItems);
            }
            ModelData.StructureDetailItems = newItems;
            setStructureConfigurations(newItems);

            // 更新室の一覧
            UpdateRoomList = createUpdateRoomList(ModelData.SurfaceModelDocument, newDocument);
            ModelData.SpaceUpdateItemList = new List<SpaceUpdateItem>();
            onPropertyChanged(nameof(UpdateRoomList));

            GoToNext();
            SfRUtils.ShowExceptionManagerMessage(logger);

            logger.Info(LogUtility.GetEndLog());
        }

        /// <summary>
        /// 前回と今回のサーフェスモデルの空調空間を比べて更新室の一覧を作る。
        /// </summary>
        /// <param name="oldDocument">前回のサーフェスモデル(新規作成時は空)</param>
        /// <param name="newDocument">今回のサーフェスモデル</param>
        /// <returns>更新室の一覧</returns>
        private static List<SelectUpdateRoomViewModel> createUpdateRoomList(Document oldDocument, Document newDocument)
        {
            var oldSpaces = oldDocument?.Spaces.Where(sp => sp.IsAirControlled).ToList() ?? new List<Space>();
            var newSpaces = newDocument.Spaces.Where(sp => sp.IsAirControlled).ToList();

            var list = new List<SelectUpdateRoomViewModel>();
            foreach (var newSpace in newSpaces)
            {
                var oldSpace = oldSpaces.FirstOrDefault(sp => sp.CadObjectId == newSpace.CadObjectId);
                var isStructureChanged = oldSpace != null &&
                    (oldSpace.SurfaceIds.Count != newSpace.SurfaceIds.Count || Math.Abs(oldSpace.Area - newSpace.Area) > 1e-6);
                list.Add(new SelectUpdateRoomViewModel(newSpace, oldSpace, isStructureChanged));
            }

            foreach (var oldSpace in oldSpaces.Where(sp => !newSpaces.Any(newSp => newSp.CadObjectId == sp.CadObjectId)))
            {
                list.Add(new SelectUpdateRoomViewModel(null, oldSpace, false));
            }

            return list;
        }

        private void setStructureConfigurations(IEnumerable<StructureDetailItem> items)
        {
            var list = (items ?? Enumerable.Empty<StructureDetailItem>()).ToList();

            // 名前の無い構造体には、オプションの記号名の接頭辞と連番を付ける
            foreach (var item in list.Where(st => string.IsNullOrEmpty(st.BrarerexName)))
            {
                var prefix = SfrAppConfig.GetStructurePlefix(item.ComponentType);
                var number = 1;
                while (list.Any(st => st.BrarerexName == prefix + number))
                {
                    number++;
                }
                item.BrarerexName = prefix + number;
            }

            StructureConfigurations = new ObservableCollection<StructureConfigurationViewModel>(
                list.Select(item => new StructureConfigurationViewModel(item)));
            CurrentStructureConfig = StructureConfigurations.FirstOrDefault();
            onPropertyChanged(nameof(StructureConfigurations));
        }

        #endregion

        #region 入力チェック

        /// <summary>
        /// 窓ガラス・構造体設定を完了できるかを調べる。できない場合は ShowMessage に理由を設定する。
        /// </summary>
        /// <returns>完了できる場合 true</returns>
        public bool CanCompleteStructureConfiguration()
        {
            ShowMessage = "";
            var structures = StructureConfigurations.Select(conf => conf.Structure).ToList();

            if (structures.Any(st => st.UserDifinition == StructureDetailItem.UserDifinitionType.UserDifiniton && string.IsNullOrEmpty(st.UserStructureId)))
            {
                ShowMessage = SfRConst.メッセージ_未入力_ユーザー構造体名に変換エラー;
                return false;
            }

            if (structures.Any(st => st.UserDifinition == StructureDetailItem.UserDifinitionType.Other && string.IsNullOrEmpty(st.LinkingId)))
            {
                ShowMessage = SfRConst.メッセージ_未入力_他の構造体に変換エラー;
                return false;
            }

            var names = structures.Where(st => st.UserDifinition == StructureDetailItem.UserDifinitionType.RevitFamily && !string.IsNullOrEmpty(st.BrarerexName))
                .GroupBy(st => new { st.ComponentType, st.BrarerexName });
            if (names.Any(group => group.Select(st => st.Guid).Distinct().Count() > 1))
            {
                ShowMessage = SfRConst.メッセージ_重複_記号名エラー;
                return false;
            }

            return true;
        }

        #endregion

        #region プロパティ変更通知

        private void onPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
