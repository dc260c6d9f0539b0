using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using AlriDex.SurfaceModel;

namespace AlriDex.ThreeDViewer.Command
{
    /// <summary>
    /// 3Dビューア画面のビューモデル
    /// </summary>
    public class SALFR3DViewerVM : INotifyPropertyChanged
    {
        #region 定数

        /// <summary>
        /// 階・室の一覧の先頭の「すべて」の名前
        /// </summary>
        public const string AllItemName = "(すべて)";

        #endregion

        #region コマンド

        /// <summary>
        /// 3D 表示 (三軸) にする
        /// </summary>
        public static ICommand ChangeThreeDViewModeCommand { get; } = new RoutedCommand("ChangeThreeDViewMode", typeof(SALFR3DViewerVM));

        /// <summary>
        /// 2D 表示 (平面) にする
        /// </summary>
        public static ICommand ChangeTwoDViewModeCommand { get; } = new RoutedCommand("ChangeTwoDViewMode", typeof(SALFR3DViewerVM));

        /// <summary>
        /// 視点をリセットする
        /// </summary>
        public static ICommand ChangeResetViewModeCommand { get; } = new RoutedCommand("ChangeResetViewMode", typeof(SALFR3DViewerVM));

        /// <summary>
        /// 選択情報の表示にする (画面の読み込み時)
        /// </summary>
        public static ICommand ChangeSelectInfoViewModeCommand { get; } = new RoutedCommand("ChangeSelectInfoViewMode", typeof(SALFR3DViewerVM));

        /// <summary>
        /// 表示する階・室・面の条件を反映する
        /// </summary>
        public static ICommand ChangeViewParametersCommand { get; } = new RoutedCommand("ChangeViewParameters", typeof(SALFR3DViewerVM));

        #endregion

        #region フィールド

        private readonly Document document;     // 表示する幾何モデル
        private BuildingStorey selectedLevel;
        private Space selectedSpace;
        private ObservableCollection<Space> spaceItems;
        private string selectItemRevitId;
        private bool isShowAllSurface = false;
        private bool isShowUpperSurface = true;
        private bool isShowLowerSurface = true;
        private bool isShowPelimeterSurface = true;
        private bool isShowShadeSurface = false;
        private bool isThreeD = true;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// ビューモデルの初期化
        /// </summary>
        /// <param name="doc">表示する幾何モデル</param>
        public SALFR3DViewerVM(Document doc)
        {
            document = doc;

            LevelItems = new ObservableCollection<BuildingStorey>();
            LevelItems.Add(new BuildingStorey { Name = AllItemName });
            foreach (BuildingStorey level in document.BuildingStoreys.OrderBy(item => item.Level))
            {
                LevelItems.Add(level);
            }
            selectedLevel = LevelItems[0];
            spaceItems = CreateSpaceItems(null);
            selectedSpace = spaceItems[0];
        }

        #endregion

        #region イベント

        /// <summary>
        /// プロパティの変更通知
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region プロパティ

        /// <summary>
        /// 階の一覧 (先頭は「すべて」)
        /// </summary>
        public ObservableCollection<BuildingStorey> LevelItems { get; }

        /// <summary>
        /// 室の一覧 (先頭は「すべて」、選択した階の室)
        /// </summary>
        public ObservableCollection<Space> SpaceItems
        {
            get { return spaceItems; }
        }

        /// <summary>
        /// 選択した階 (室の一覧を選択した階の室にする)
        /// </summary>
        public BuildingStorey SelectedLevel
        {
            get { return selectedLevel; }
            set
            {
                if (selectedLevel == value)
                {
                    return;
                }
                selectedLevel = value;
                OnPropertyChanged(nameof(SelectedLevel));

                spaceItems = CreateSpaceItems(value == null || value.Name == AllItemName ? null : value.Id);
                OnPropertyChanged(nameof(SpaceItems));
                selectedSpace = spaceItems[0];
                OnPropertyChanged(nameof(SelectedSpace));

                ChangeViewParametersCommand.Execute(null);
            }
        }

        /// <summary>
        /// 選択した室
        /// </summary>
        public Space SelectedSpace
        {
            get { return selectedSpace; }
            set
            {
                if (selectedSpace == value)
                {
                    return;
                }
                selectedSpace = value;
                OnPropertyChanged(nameof(SelectedSpace));
                ChangeViewParametersCommand.Execute(null);
            }
        }

        /// <summary>
        /// 選択した図形の Revit のID
        /// </summary>
        public string SelectItemRevitId
        {
            get { return selectItemRevitId; }
            set
            {
                selectItemRevitId = value;
                OnPropertyChanged(nameof(SelectItemRevitId));
            }
        }

        /// <summary>
        /// 全面表示 (上面・下面・外周面の選択によらず表示する)
        /// </summary>
        public bool IsShowAllSurface
        {
            get { return isShowAllSurface; }
            set { SetViewParameter(ref isShowAllSurface, value, nameof(IsShowAllSurface)); }
        }

        /// <summary>
        /// 上面を表示する
        /// </summary>
        public bool IsShowUpperSurface
        {
            get { return isShowUpperSurface; }
            set { SetViewParameter(ref isShowUpperSurface, value, nameof(IsShowUpperSurface)); }
        }

        /// <summary>
        /// 下面を表示する
        /// </summary>
        public bool IsShowLowerSurface
        {
            get { return isShowLowerSurface; }
            set { SetViewParameter(ref isShowLowerSurface, value, nameof(IsShowLowerSurface)); }
        }

        /// <summary>
        /// 外周面を表示する
        /// </summary>
        public bool IsShowPelimeterSurface
        {
            get { return isShowPelimeterSurface; }
            set { SetViewParameter(ref isShowPelimeterSurface, value, nameof(IsShowPelimeterSurface)); }
        }

        /// <summary>
        /// 日除け面を表示する
        /// </summary>
        public bool IsShowShadeSurface
        {
            get { return isShowShadeSurface; }
            set { SetViewParameter(ref isShowShadeSurface, value, nameof(IsShowShadeSurface)); }
        }

        /// <summary>
        /// 3D 表示 (三軸) か
        /// </summary>
        public bool IsThreeD
        {
            get { return isThreeD; }
            set
            {
                if (isThreeD == value)
                {
                    return;
                }
                isThreeD = value;
                OnPropertyChanged(nameof(IsThreeD));
                OnPropertyChanged(nameof(IsTwoD));
                (value ? ChangeThreeDViewModeCommand : ChangeTwoDViewModeCommand).Execute(null);
            }
        }

        /// <summary>
        /// 2D 表示 (平面) か
        /// </summary>
        public bool IsTwoD
        {
            get { return !isThreeD; }
            set { IsThreeD = !value; }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 階の室の一覧を作る (先頭は「すべて」)
        /// </summary>
        /// <param name="buildingStoreyId">階のID (null はすべての階)</param>
        /// <returns></returns>
        private ObservableCollection<Space> CreateSpaceItems(string buildingStoreyId)
        {
            ObservableCollection<Space> items = new ObservableCollection<Space>();
            items.Add(new Space { Name = AllItemName });
            foreach (Space space in document.Spaces)
            {
                if (buildingStoreyId == null || space.BuildingStoreyIdRef == buildingStoreyId)
                {
                    items.Add(space);
                }
            }
            return items;
        }

        /// <summary>
        /// 表示の条件を変更して反映する
        /// </summary>
        /// <param name="field"></param>
        /// <param name="value"></param>
        /// <param name="propertyName"></param>
        private void SetViewParameter(ref bool field, bool value, string propertyName)
        {
            if (field == value)
            {
                return;
            }
            field = value;
            OnPropertyChanged(propertyName);
            ChangeViewParametersCommand.Execute(null);
        }

        /// <summary>
        /// プロパティの変更を通知する
        /// </summary>
        /// <param name="propertyName"></param>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
