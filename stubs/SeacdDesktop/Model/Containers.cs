// 代替 (stand-in): SEACD デスクトップ本体のプロジェクト内の入れ物 (階・室・機器・空調・換気)。
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Belnedex.Seacd.Model
{
    /// <summary>
    /// 階の入れ物
    /// </summary>
    [DataContract]
    public class FloorContainer
    {
        /// <summary>階</summary>
        [DataMember]
        public EntityCollection<Floor> Items { get; set; } = new EntityCollection<Floor>();

        internal void Attach(Project project)
        {
            if (Items == null) Items = new EntityCollection<Floor>();
            Items.Attach(project);
        }
    }

    /// <summary>
    /// 室の入れ物
    /// </summary>
    [DataContract]
    public class RoomContainer
    {
        /// <summary>室</summary>
        [DataMember]
        public EntityCollection<Room> Items { get; set; } = new EntityCollection<Room>();

        internal void Attach(Project project)
        {
            if (Items == null) Items = new EntityCollection<Room>();
            Items.Attach(project);
        }
    }

    /// <summary>
    /// 機器の入れ物
    /// </summary>
    [DataContract]
    public class ApplianceContainer
    {
        /// <summary>機器情報</summary>
        [DataMember]
        public EntityCollection<ApplianceInfo> AppInfos { get; set; } = new EntityCollection<ApplianceInfo>();

        /// <summary>機器の選定情報</summary>
        [DataMember]
        public EntityCollection<ApplianceSelectionInfo> SelectionInfos { get; set; } = new EntityCollection<ApplianceSelectionInfo>();

        /// <summary>室ごとの機器 (キーは室の Uid)</summary>
        [DataMember]
        public EntityCollection<RoomAppliance> RoomApps { get; set; } = new EntityCollection<RoomAppliance>();

        /// <summary>
        /// 選定情報を追加する (同じ Uid の選定情報があればそれを返す)
        /// </summary>
        /// <param name="selectionInfo">選定情報</param>
        /// <returns>プロジェクトにある選定情報</returns>
        public ApplianceSelectionInfo AddSelectionInfo(ApplianceSelectionInfo selectionInfo)
        {
            if (SelectionInfos.Contains(selectionInfo.Uid)) return SelectionInfos[selectionInfo.Uid];
            SelectionInfos.Add(selectionInfo);
            return selectionInfo;
        }

        /// <summary>
        /// 機器情報を削除する (室ごとの機器からも外す)
        /// </summary>
        /// <param name="applianceInfoUid">機器情報の Uid</param>
        public void RemoveAppInfo(Guid applianceInfoUid)
        {
            foreach (var roomApp in RoomApps)
            {
                foreach (var info in roomApp.Infos.Where(item => item.ApplianceInfoUid == applianceInfoUid).ToList())
                {
                    roomApp.Infos.Remove(info);
                }
            }
            AppInfos.Remove(applianceInfoUid);
        }

        internal void Attach(Project project)
        {
            if (AppInfos == null) AppInfos = new EntityCollection<ApplianceInfo>();
            if (SelectionInfos == null) SelectionInfos = new EntityCollection<ApplianceSelectionInfo>();
            if (RoomApps == null) RoomApps = new EntityCollection<RoomAppliance>();
            AppInfos.Attach(project);
            SelectionInfos.Attach(project);
            RoomApps.Attach(project);
        }
    }

    /// <summary>
    /// 空調の入れ物
    /// </summary>
    [DataContract]
    public class AcContainer
    {
        /// <summary>空調系統</summary>
        [DataMember]
        public EntityCollection<AcSystem> Systems { get; set; } = new EntityCollection<AcSystem>();

        /// <summary>空調の室 (キーは室の Uid)</summary>
        [DataMember]
        public EntityCollection<AcRoom> Rooms { get; set; } = new EntityCollection<AcRoom>();

        /// <summary>系統負荷 (キーは空調系統の Uid)</summary>
        [DataMember]
        public EntityCollection<AcSystemLoad> SystemLoads { get; set; } = new EntityCollection<AcSystemLoad>();

        /// <summary>選んでいる空調系統の Uid</summary>
        [DataMember]
        public Guid? ActiveSystemUid { get; set; }

        /// <summary>選んでいる空調系統</summary>
        public AcSystem ActiveSystem
        {
            get { return ActiveSystemUid.HasValue ? Systems.TryItem(ActiveSystemUid.Value) : null; }
        }

        internal void Attach(Project project)
        {
            if (Systems == null) Systems = new EntityCollection<AcSystem>();
            if (Rooms == null) Rooms = new EntityCollection<AcRoom>();
            if (SystemLoads == null) SystemLoads = new EntityCollection<AcSystemLoad>();
            Systems.Attach(project);
            Rooms.Attach(project);
            SystemLoads.Attach(project);
        }
    }

    /// <summary>
    /// 換気の入れ物
    /// </summary>
    [DataContract]
    public class VContainer
    {
        /// <summary>換気の室 (キーは室の Uid)</summary>
        [DataMember]
        public EntityCollection<VRoom> Rooms { get; set; } = new EntityCollection<VRoom>();

        /// <summary>換気系統</summary>
        [DataMember]
        public EntityCollection<VSystem> Systems { get; set; } = new EntityCollection<VSystem>();

        /// <summary>換気ダクト</summary>
        [DataMember]
        public EntityCollection<VDuct> Ducts { get; set; } = new EntityCollection<VDuct>();

        internal void Attach(Project project)
        {
            if (Rooms == null) Rooms = new EntityCollection<VRoom>();
            if (Systems == null) Systems = new EntityCollection<VSystem>();
            if (Ducts == null) Ducts = new EntityCollection<VDuct>();
            Rooms.Attach(project);
            Systems.Attach(project);
            Ducts.Attach(project);
        }
    }
}
