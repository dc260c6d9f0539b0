// 代替 (stand-in): SEACD デスクトップ本体のプロジェクト (物件データ) Belnedex.Seacd.Model.Project と、その入れ物・情報。
// JSON (DataContract) で保存・復元できるエンティティ。
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Belnedex.CommonEntity;
using Belnedex.CommonEntity.Extensions;
using Belnedex.DoRecord;

namespace Belnedex.Seacd.Model
{
    /// <summary>
    /// プロジェクト
    /// </summary>
    [DataContract]
    public class Project : EntityBase
    {
        #region 定数

        /// <summary>データ形式 1.0.1.0 (最初の正式版)</summary>
        public static readonly Version Version1_0_1_0 = new Version(1, 0, 1, 0);
        /// <summary>データ形式 1.0.9.0</summary>
        public static readonly Version Version1_0_9_0 = new Version(1, 0, 9, 0);
        /// <summary>データ形式 1.0.12.0</summary>
        public static readonly Version Version1_0_12_0 = new Version(1, 0, 12, 0);

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 新しいプロジェクトを作る (建物概要の室内条件・照明・その他内部発熱のマスターは、マスターデータの写しを持つ)
        /// </summary>
        /// <remarks>保存したプロジェクトの読み込みはコンストラクタを通らず、保存したときのマスターを持つ。</remarks>
        public Project()
        {
            if (MasterData.Current == null) return;
            BuildingInfo.IndoorConditionMasterContainer = MasterData.Current.IndoorConditionMasterContainer.DeepClone();
            BuildingInfo.RoomLightingMasterContainer = MasterData.Current.RoomLightingMasterContainer.DeepClone();
            BuildingInfo.RoomOtherInnerHeatMasterContainer = MasterData.Current.RoomOtherInnerHeatMasterContainer.DeepClone();
        }

        #endregion

        /// <summary>次の新規ファイル番号</summary>
        public static int NextNewFileNumber { get; set; } = 1;

        /// <summary>記録 (元に戻す単位) が変わったとき</summary>
        public event EventHandler DoRecordChanged;

        /// <summary>記録の管理</summary>
        private DoRecordServer doRecordServer;

        #region 保存する値

        /// <summary>プロジェクト情報</summary>
        [DataMember]
        public ProjectInformation Information { get; set; } = new ProjectInformation();

        /// <summary>計算の設定</summary>
        [DataMember]
        public ProjectProperties Properties { get; set; } = new ProjectProperties();

        /// <summary>建物概要</summary>
        [DataMember]
        public BuildingInfo BuildingInfo { get; set; } = new BuildingInfo();

        /// <summary>階</summary>
        [DataMember]
        public FloorContainer FloorContainer { get; set; } = new FloorContainer();

        /// <summary>室</summary>
        [DataMember]
        public RoomContainer RoomContainer { get; set; } = new RoomContainer();

        /// <summary>機器</summary>
        [DataMember]
        public ApplianceContainer ApplianceContainer { get; set; } = new ApplianceContainer();

        /// <summary>空調</summary>
        [DataMember]
        public AcContainer AcContainer { get; set; } = new AcContainer();

        /// <summary>換気</summary>
        [DataMember]
        public VContainer VContainer { get; set; } = new VContainer();

        /// <summary>画面の状態</summary>
        [DataMember]
        public ViewCache ViewCache { get; set; } = new ViewCache();

        #endregion

        #region 保存しない状態

        /// <summary>新規 (未保存) か否か</summary>
        public bool IsNew { get; set; } = true;

        /// <summary>ファイルパス</summary>
        public string FilePath { get; set; }

        /// <summary>新規ファイル番号</summary>
        public int NewFileNumber { get; set; }

        /// <summary>保存済みか否か</summary>
        public bool IsSaved { get; set; }

        /// <summary>記録の管理</summary>
        public DoRecordServer DoRecordServer
        {
            get { return doRecordServer ?? (doRecordServer = new DoRecordServer(this)); }
        }

        #endregion

        /// <summary>
        /// 読み込み後・変更後に、入れ物と要素の結び付きを作り直す
        /// </summary>
        public void Update()
        {
            if (Information == null) Information = new ProjectInformation();
            if (Properties == null) Properties = new ProjectProperties();
            if (BuildingInfo == null) BuildingInfo = new BuildingInfo();
            if (FloorContainer == null) FloorContainer = new FloorContainer();
            if (RoomContainer == null) RoomContainer = new RoomContainer();
            if (ApplianceContainer == null) ApplianceContainer = new ApplianceContainer();
            if (AcContainer == null) AcContainer = new AcContainer();
            if (VContainer == null) VContainer = new VContainer();
            if (ViewCache == null) ViewCache = new ViewCache();

            FloorContainer.Attach(this);
            RoomContainer.Attach(this);
            ApplianceContainer.Attach(this);
            AcContainer.Attach(this);
            VContainer.Attach(this);

            // 機器表の図面 (一番簡単な形: 空調・換気の機器があればそれぞれ一頁)
            var infos = ApplianceContainer.RoomApps.SelectMany(roomApp => roomApp.Infos).ToList();
            ViewCache.AcAppTableCadLayoutPageInfos = GetAppTablePageInfos(infos.Any(info => info.IsAcAppliance || info.IsAcAddedAppliance));
            ViewCache.VAppTableCadLayoutPageInfos = GetAppTablePageInfos(infos.Any(info => info.IsVAppliance || info.IsVAddedAppliance));
        }

        /// <summary>
        /// 機器表の図面を取得する (機器があれば一頁)
        /// </summary>
        private static List<CadLayoutPageInfo> GetAppTablePageInfos(bool hasAppliance)
        {
            return hasAppliance ? new List<CadLayoutPageInfo> { new CadLayoutPageInfo() } : new List<CadLayoutPageInfo>();
        }

        /// <summary>
        /// 記録の変更を通知する
        /// </summary>
        internal void OnDoRecordChanged()
        {
            IsSaved = false;
            DoRecordChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// プロジェクト情報
    /// </summary>
    [DataContract]
    public class ProjectInformation
    {
        /// <summary>データ形式のバージョン</summary>
        [DataMember]
        public Version FormatVersion { get; set; } = Project.Version1_0_12_0;

        /// <summary>保存したプログラムのバージョン</summary>
        [DataMember]
        public Version ProgramVersion { get; set; }
    }

    /// <summary>
    /// 計算の設定
    /// </summary>
    [DataContract]
    public class ProjectProperties
    {
        /// <summary>外気負荷を手入力するか否か</summary>
        [DataMember]
        public bool IsOutdoorAirLoadManualInput { get; set; }

        /// <summary>外気冷房負荷を別時刻で求めるか否か</summary>
        [DataMember]
        public bool IsOutdoorAirLoadCoolingAnotherTime { get; set; }
    }

    /// <summary>
    /// 画面の状態
    /// </summary>
    [DataContract]
    public class ViewCache
    {
        /// <summary>開いている作業画面</summary>
        [DataMember]
        public ModelConstants.WorkViewKeys ActiveWorkViewKey { get; set; }

        /// <summary>空調機器表の図面</summary>
        [DataMember]
        public List<CadLayoutPageInfo> AcAppTableCadLayoutPageInfos { get; set; } = new List<CadLayoutPageInfo>();

        /// <summary>換気機器表の図面</summary>
        [DataMember]
        public List<CadLayoutPageInfo> VAppTableCadLayoutPageInfos { get; set; } = new List<CadLayoutPageInfo>();
    }

    /// <summary>
    /// 図面のページ
    /// </summary>
    [DataContract]
    public class CadLayoutPageInfo
    {
    }

    /// <summary>
    /// 記録 (元に戻す単位) の管理
    /// </summary>
    public class DoRecordServer
    {
        /// <summary>プロジェクト</summary>
        private readonly Project project;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DoRecordServer(Project project)
        {
            this.project = project;
        }

        /// <summary>確定した記録</summary>
        public IList<DoRecorder> Records { get; } = new List<DoRecorder>();

        /// <summary>
        /// 記録を始める
        /// </summary>
        /// <param name="name">記録の名前</param>
        public DoRecorder BeginRecord(string name)
        {
            return new DoRecorder(name);
        }

        /// <summary>
        /// 記録を確定する
        /// </summary>
        public void EndRecord(DoRecorder recorder)
        {
            Records.Add(recorder);
            project.OnDoRecordChanged();
        }

        /// <summary>
        /// 記録を取り消す
        /// </summary>
        /// <param name="recorder">記録</param>
        /// <param name="isNotify">変更を通知するか否か</param>
        public void CancelRecord(DoRecorder recorder, bool isNotify)
        {
            Records.Remove(recorder);
            if (isNotify) project.OnDoRecordChanged();
        }
    }
}
