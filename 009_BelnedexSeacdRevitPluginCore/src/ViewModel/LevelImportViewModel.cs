using Autodesk.Revit.DB;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using Belnedex.Seacd.ViewModel;
using AlriDex.Common;
using log4net;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace Belnedex.Seacd.Revit.Plugin.Core.ViewModel
{
    /// <summary>
    /// Revitのレベルを SeACD の階として取り込む画面のViewModel
    /// </summary>
    /// <remarks>
    /// 取り込んだ階の Uid をレベルに記録し (<see cref="SpaceConverter"/> がスペースの階を特定する)、階にレベルの ID を同期します。
    /// </remarks>
    public class LevelImportViewModel : ViewModelBase
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// SeACDプロジェクト
        /// </summary>
        private readonly Project project;

        /// <summary>
        /// レベル取り込み画面ViewModelのコンストラクタ
        /// </summary>
        /// <param name="project">SeACDプロジェクト</param>
        /// <param name="levels">Revitのレベル (高さ順)</param>
        public LevelImportViewModel(Project project, IList<Level> levels)
        {
            logger.Info(LogUtilities.GetStartLog());

            this.project = project;
            Levels = levels.Select(level => new LevelItem(level, GetFloor(level))).ToList();

            OkCommand = new DelegateCommand(() => { return true; }, OkExecute);
            CancelCommand = new DelegateCommand(() => { return true; }, CancelExecute);

            logger.Info(LogUtilities.GetEndLog());
        }

        /// <summary>
        /// 取り込むレベルの一覧
        /// </summary>
        public IList<LevelItem> Levels { get; }

        /// <summary>
        /// OKコマンド
        /// </summary>
        public ICommand OkCommand { get; private set; }

        /// <summary>
        /// キャンセルコマンド
        /// </summary>
        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// レベルに記録された階を返す
        /// </summary>
        private Floor GetFloor(Level level)
        {
            return project.FloorContainer.Items.TryItem(CustomParameterUtilities.GetEntitiyUid(level));
        }

        /// <summary>
        /// OKコマンド処理: 選ばれたレベルのうち階の無いものを階として追加する
        /// </summary>
        private void OkExecute()
        {
            logger.Info(LogUtilities.GetStartLog());

            ExceptionUtilities.Try(() =>
            {
                foreach (var item in Levels.Where(item => item.IsImport && item.Floor == null))
                {
                    var floor = new Floor
                    {
                        Name = item.Name,
                        FloorType = item.Level.Elevation < 0 ? ModelConstants.FloorTypes.Underground : ModelConstants.FloorTypes.Ground,
                    };
                    project.FloorContainer.Items.Add(floor);

                    // IDを同期し、階のUidをレベルに記録する
                    AlriDex.Revit.Logic.RevitUtilities.SyncId(item.Level, floor);
                    CustomParameterUtilities.SetStringEntity(item.Level, floor.Uid.ToString());
                }

                project.Update();
            });

            EnterCloseView();

            logger.Info(LogUtilities.GetEndLog());
        }

        /// <summary>
        /// キャンセルコマンド処理
        /// </summary>
        private void CancelExecute()
        {
            CloseView();
        }

        /// <summary>
        /// 取り込むレベル
        /// </summary>
        public class LevelItem
        {
            public LevelItem(Level level, Floor floor)
            {
                Level = level;
                Floor = floor;
                IsImport = floor == null;
            }

            /// <summary>レベル</summary>
            public Level Level { get; }

            /// <summary>レベルに対応する階 (未取り込みは null)</summary>
            public Floor Floor { get; }

            /// <summary>レベル名</summary>
            public string Name => Level.Name;

            /// <summary>取り込み済みか</summary>
            public bool IsImported => Floor != null;

            /// <summary>取り込むか</summary>
            public bool IsImport { get; set; }
        }
    }
}
