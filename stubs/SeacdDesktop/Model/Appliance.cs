// 代替 (stand-in): SEACD デスクトップ本体の機器 (機器情報・選定情報・機種グループ・仕様・室ごとの機器)。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace Belnedex.Seacd.Model
{
    /// <summary>
    /// 機器情報
    /// </summary>
    [DataContract]
    public class ApplianceInfo : ProjectEntity
    {
        /// <summary>機器番号</summary>
        [DataMember] public string Number { get; set; }
        /// <summary>台数</summary>
        [DataMember] public decimal? Count { get; set; }
        /// <summary>仕様</summary>
        [DataMember] public ApplianceSpec Spec { get; set; }
        /// <summary>選定情報の Uid</summary>
        [DataMember] public Guid SelectionInfoUid { get; set; }
        /// <summary>付属の機器 (追加機器) か否か</summary>
        [DataMember] public bool IsAddedAppliance { get; set; }
        /// <summary>直接入力か否か</summary>
        [DataMember] public bool IsDirectInput { get; set; }
        /// <summary>機器優先か否か</summary>
        [DataMember] public bool IsMachinePriority { get; set; }
    }

    /// <summary>
    /// 機器の選定情報 (メーカー・カタログ・機種グループ)
    /// </summary>
    [DataContract]
    public class ApplianceSelectionInfo : ProjectEntity
    {
        /// <summary>
        /// カタログと機種グループのキーから選定情報を作る
        /// </summary>
        /// <param name="catalog">カタログ</param>
        /// <param name="groupKey">機種グループのキー</param>
        public static ApplianceSelectionInfo CreateItem(ApplianceCatalog catalog, string groupKey)
        {
            var maker = catalog.Maker;
            return new ApplianceSelectionInfo
            {
                MakerUid = maker?.Uid ?? Guid.Empty,
                MakerTitle = maker?.Title,
                CatalogUid = catalog.Uid,
                CatalogEqTypeKey = catalog.EqTypeKey,
                CatalogIssuedDate = catalog.IssuedDate,
                Group = catalog.Entity?.ApplianceGroups.FirstOrDefault(item => item.Key == groupKey),
            };
        }

        /// <summary>メーカーの Uid</summary>
        [DataMember] public Guid MakerUid { get; set; }
        /// <summary>メーカー名</summary>
        [DataMember] public string MakerTitle { get; set; }
        /// <summary>カタログの Uid</summary>
        [DataMember] public Guid CatalogUid { get; set; }
        /// <summary>カタログの機器種類キー</summary>
        [DataMember] public string CatalogEqTypeKey { get; set; }
        /// <summary>カタログの発行日</summary>
        [DataMember] public string CatalogIssuedDate { get; set; }
        /// <summary>機種グループ</summary>
        [DataMember] public ApplianceGroup Group { get; set; }
        /// <summary>選定した空調機器の仕様のキー</summary>
        [DataMember] public List<string> AcSpecKeys { get; set; } = new List<string>();

        /// <summary>メーカー (マスターデータから)</summary>
        public ApplianceMaker Maker
        {
            get { return MasterData.Current?.ApplianceMakerContainer.Items.TryItem(MakerUid); }
        }

        /// <summary>カタログ (マスターデータから)</summary>
        public ApplianceCatalog MakerCatalog
        {
            get { return Maker?.Catalogs.FirstOrDefault(item => item.Uid == CatalogUid); }
        }
    }

    /// <summary>
    /// 機種グループ
    /// </summary>
    [DataContract]
    public class ApplianceGroup
    {
        /// <summary>キー</summary>
        [DataMember] public string Key { get; set; }
        /// <summary>カタログの Uid</summary>
        [DataMember] public Guid CatalogUid { get; set; }
        /// <summary>機器カテゴリー</summary>
        [DataMember] public ModelConstants.ApplianceCategoryCodes CategoryCode { get; set; }
        /// <summary>グループ名</summary>
        [DataMember] public List<string> GroupNames { get; set; } = new List<string>();
        /// <summary>換気機器か否か</summary>
        [DataMember] public bool IsVAppliance { get; set; }
        /// <summary>空調室内機か否か</summary>
        [DataMember] public bool IsAcIndoorAppliance { get; set; }
        /// <summary>空調室外機か否か</summary>
        [DataMember] public bool IsAcOutdoorAppliance { get; set; }
        /// <summary>外気処理機・全熱交換器か否か</summary>
        [DataMember] public bool IsOAAOrHEX { get; set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return Key;
        }
    }

    /// <summary>
    /// 機器の仕様 (項目キーごとの値)
    /// </summary>
    [DataContract]
    public class ApplianceSpec
    {
        /// <summary>仕様のキー</summary>
        [DataMember] public string Key { get; set; }
        /// <summary>電源周波数</summary>
        [DataMember] public ModelConstants.AppliancePowerSupplyFrequencys PowerSupplyFrequency { get; set; }
        /// <summary>電源周波数のキー ("50" / "60")</summary>
        [DataMember] public string PowerSupplyFrequencyKey { get; set; }
        /// <summary>項目の値</summary>
        [DataMember] public Dictionary<ApplianceSpecItemKeys, string> Values { get; set; } = new Dictionary<ApplianceSpecItemKeys, string>();

        /// <summary>
        /// 値があるか否か
        /// </summary>
        public bool IsValueExist(ApplianceSpecItemKeys key)
        {
            return Values != null && Values.ContainsKey(key) && !string.IsNullOrEmpty(Values[key]);
        }

        /// <summary>
        /// 値を取得する (無ければ null)
        /// </summary>
        public object GetObjectValue(ApplianceSpecItemKeys key)
        {
            return IsValueExist(key) ? Values[key] : null;
        }

        /// <summary>
        /// 文字列の値を取得する (無ければ null)
        /// </summary>
        public string GetStringValue(ApplianceSpecItemKeys key)
        {
            return IsValueExist(key) ? Values[key] : null;
        }

        /// <summary>
        /// 数値を取得する (無い・数値でなければ null)
        /// </summary>
        public decimal? GetDecimalNValue(ApplianceSpecItemKeys key)
        {
            decimal value;
            return IsValueExist(key) && decimal.TryParse(Values[key], NumberStyles.Any, CultureInfo.InvariantCulture, out value) ? value : (decimal?)null;
        }

        /// <summary>
        /// 真偽値を取得する ("true" / "1" / "○" を真とする)
        /// </summary>
        public bool GetBoolValue(ApplianceSpecItemKeys key)
        {
            var value = GetStringValue(key);
            return value != null && (value.Equals("true", StringComparison.OrdinalIgnoreCase) || value == "1" || value == "○");
        }

        /// <summary>
        /// 建物の電源周波数で使えるか否か
        /// </summary>
        public bool ContainsPowerSupply(ModelConstants.PowerSupplyFrequencys frequency)
        {
            switch (frequency)
            {
                case ModelConstants.PowerSupplyFrequencys.F50Hz:
                case ModelConstants.PowerSupplyFrequencys.調整できる_50Hz:
                    return PowerSupplyFrequency != ModelConstants.AppliancePowerSupplyFrequencys.F60Hz;
                case ModelConstants.PowerSupplyFrequencys.F60Hz:
                case ModelConstants.PowerSupplyFrequencys.調整できる_60Hz:
                    return PowerSupplyFrequency != ModelConstants.AppliancePowerSupplyFrequencys.F50Hz;
                default:
                    return true;
            }
        }
    }

    /// <summary>
    /// 室ごとの機器 (Uid は室と同じ)
    /// </summary>
    [DataContract]
    public class RoomAppliance : ProjectEntity
    {
        /// <summary>
        /// 室の機器を機器番号順で取得する
        /// </summary>
        public static IList<RoomApplianceInfo> GetOrderedRoomApplianceInfoList(Project project, Room room)
        {
            var roomApp = project.ApplianceContainer.RoomApps.TryItem(room.Uid);
            if (roomApp == null) return new List<RoomApplianceInfo>();
            return roomApp.Infos.OrderBy(info => info.ApplianceInfo?.Number).ToList();
        }

        /// <summary>
        /// 室の換気機器を機器番号順で取得する
        /// </summary>
        public static IList<RoomApplianceInfo> GetOrderedVRoomApplianceInfoList(Project project, RoomAppliance roomApp)
        {
            return roomApp.Infos.Where(info => info.IsVAppliance || info.IsVAddedAppliance).OrderBy(info => info.ApplianceInfo?.Number).ToList();
        }

        /// <summary>空調系統の Uid</summary>
        [DataMember] public Guid? AcSystemUid { get; set; }
        /// <summary>空調機器を選定したか否か</summary>
        [DataMember] public bool IsAcApplianceSelection { get; set; }
        /// <summary>室の機器</summary>
        [DataMember] public EntityCollection<RoomApplianceInfo> Infos { get; set; } = new EntityCollection<RoomApplianceInfo>();

        /// <summary>室</summary>
        public Room Room { get { return Project?.RoomContainer.Items.TryItem(Uid); } }

        /// <summary>空調系統</summary>
        public AcSystem AcSystem { get { return AcSystemUid.HasValue ? Project?.AcContainer.Systems.TryItem(AcSystemUid.Value) : null; } }

        /// <inheritdoc/>
        internal override void Attach(Project project)
        {
            base.Attach(project);
            if (Infos == null) Infos = new EntityCollection<RoomApplianceInfo>();
            Infos.Attach(project);
        }
    }

    /// <summary>
    /// 室の一つの機器
    /// </summary>
    [DataContract]
    public class RoomApplianceInfo : ProjectEntity
    {
        /// <summary>機器情報の Uid</summary>
        [DataMember] public Guid ApplianceInfoUid { get; set; }
        /// <summary>選定情報の Uid</summary>
        [DataMember] public Guid SelectionInfoUid { get; set; }
        /// <summary>換気系統の Uid</summary>
        [DataMember] public Guid? VSystemUid { get; set; }

        /// <summary>機器情報</summary>
        public ApplianceInfo ApplianceInfo { get { return Project?.ApplianceContainer.AppInfos.TryItem(ApplianceInfoUid); } }
        /// <summary>選定情報</summary>
        public ApplianceSelectionInfo SelectionInfo { get { return Project?.ApplianceContainer.SelectionInfos.TryItem(SelectionInfoUid); } }
        /// <summary>換気系統</summary>
        public VSystem VSystem { get { return VSystemUid.HasValue ? Project?.VContainer.Systems.TryItem(VSystemUid.Value) : null; } }

        /// <summary>換気機器か否か</summary>
        public bool IsVAppliance { get { return SelectionInfo?.Group?.IsVAppliance == true && ApplianceInfo?.IsAddedAppliance != true; } }
        /// <summary>換気の追加機器か否か</summary>
        public bool IsVAddedAppliance { get { return SelectionInfo?.Group?.IsVAppliance == true && ApplianceInfo?.IsAddedAppliance == true; } }
        /// <summary>空調機器か否か</summary>
        public bool IsAcAppliance { get { return SelectionInfo?.Group?.IsVAppliance == false && ApplianceInfo?.IsAddedAppliance != true; } }
        /// <summary>空調の追加機器か否か</summary>
        public bool IsAcAddedAppliance { get { return SelectionInfo?.Group?.IsVAppliance == false && ApplianceInfo?.IsAddedAppliance == true; } }
    }
}
