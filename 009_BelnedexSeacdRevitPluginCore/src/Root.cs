using Belnedex.CommonEntity;
using Belnedex.Seacd.Logic;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.View;
using AlriDex.Common;
using log4net;
using System;
using System.IO;
using System.Reflection;

namespace Belnedex.Seacd.Revit.Plugin.Core
{
    /// <summary>
    /// Revit から起動する SeACD のアプリケーション ルート
    /// </summary>
    /// <remarks>
    /// SeACD 本体の設定とマスタを読み込み、メイン画面を開きます。起動の種類 (<see cref="AppStartTypes"/>) を保持します。
    /// </remarks>
    public class Root
    {
        /// <summary>ロガー</summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>SeACD 本体の設定ファイル名</summary>
        private static readonly string appConfigFileName = "SeacdAppConfig.json";

        /// <summary>SeACD のマスタファイル名</summary>
        private static readonly string masterDataFileName = "MasterData.json";

        /// <summary>SeACD 本体に同梱のマスタのフォルダ名</summary>
        private static readonly string masterDataDirName = "MasterData";

        #region 静的プロパティ

        /// <summary>起動中のルート</summary>
        public static Root Current { get; set; }

        /// <summary>エディション</summary>
        public static EditionModes EditionMode { get; } = EditionModes.Standard;

        /// <summary>プログラムタイトル</summary>
        public static string Title => Application.Title;

        /// <summary>SeACD 本体のプログラムバージョン</summary>
        public static Version ProgramVersion { get; } = typeof(Project).Assembly.GetName().Version;

        #endregion

        #region プロパティ

        /// <summary>起動パラメータ</summary>
        public AppStartParam StartParam { get; set; }

        #endregion

        #region 起動

        /// <summary>
        /// コマンドライン引数から起動パラメータを求めます。
        /// </summary>
        /// <param name="args">コマンドライン引数 (無い場合は null)</param>
        /// <returns>ファイルの指定があれば読込、無ければ新規の起動パラメータ</returns>
        public static AppStartParam ResolutionCommandLine(string[] args)
        {
            if (args != null && args.Length > 0 && !string.IsNullOrWhiteSpace(args[0]))
            {
                return new AppStartParam(AppStartTypes.Load, args[0]);
            }

            return new AppStartParam(AppStartTypes.New, string.Empty);
        }

        /// <summary>
        /// SeACD 本体の設定とマスタを読み込み、メイン画面を開きます。
        /// </summary>
        /// <param name="startParam">起動パラメータ</param>
        public static void OnStartUp(AppStartParam startParam)
        {
            logger.Info(LogUtilities.GetStartLog("StartType:{0}", startParam?.StartType));

            if (AppConfig.Current == null)
            {
                var path = Path.Combine(Application.ConfigDirPath, appConfigFileName);
                AppConfig.Current = File.Exists(path) ? EntityBase.DeserializeJsonFile<AppConfig>(path) : new AppConfig();
                AppConfig.Current.FilePath = path;
            }

            if (MasterData.Current == null)
            {
                var path = Path.Combine(Application.MasterDirPath, masterDataFileName);
                if (!File.Exists(path))
                {
                    // 利用者のマスタが無いときは SeACD 本体に同梱のマスタを読む
                    path = Path.Combine(Path.GetDirectoryName(typeof(MasterData).Assembly.Location), masterDataDirName, masterDataFileName);
                }
                MasterData.Current = File.Exists(path) ? EntityBase.DeserializeJsonFile<MasterData>(path) : new MasterData();
            }

            if (MainView.Current == null)
            {
                MainView.Current = new MainView { Title = Title };
            }

            MainView.Current.Show();

            logger.Info(LogUtilities.GetEndLog("StartType:{0}", startParam?.StartType));
        }

        /// <summary>
        /// 開く処理 (Revit からの取り込み) が終わった後は、保存データのある起動として扱います。
        /// </summary>
        /// <remarks>最初の起動のレベルと建物概要の取り込みを、以後の連携 (ToRevit・ToSeacd・閉じる) で繰り返しません。</remarks>
        public void OnOpened()
        {
            StartParam = new AppStartParam(AppStartTypes.StartSeacd, StartParam.FilePath);
        }

        #endregion

        #region 入れ子の型

        /// <summary>
        /// 起動の種類
        /// </summary>
        public enum AppStartTypes
        {
            /// <summary>新規</summary>
            New,

            /// <summary>保存データの読込</summary>
            Load,

            /// <summary>保存データのある Revit ドキュメントから SeACD を起動 (保存データを読み込む)</summary>
            StartSeacd = Load,

            /// <summary>連携していた Revit ドキュメントと異なるドキュメントから起動 (保存データの無いドキュメントの最初の起動: 新規と同じ。レベルを取り込む)</summary>
            Revit_Current_Different = New,

            /// <summary>タブから起動 (保存データの無いドキュメントの最初の起動: 新規と同じ。建物概要を取り込む)</summary>
            Tab = New,
        }

        /// <summary>
        /// 起動パラメータ
        /// </summary>
        public class AppStartParam
        {
            /// <summary>
            /// 起動の種類と対象ファイルで初期化します。
            /// </summary>
            public AppStartParam(AppStartTypes startType, string filePath)
            {
                StartType = startType;
                FilePath = filePath;
            }

            /// <summary>起動の種類</summary>
            public AppStartTypes StartType { get; }

            /// <summary>対象ファイルのパス</summary>
            public string FilePath { get; }
        }

        #endregion
    }
}
