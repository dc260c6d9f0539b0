using Belnedex.Seacd.Model;
using System;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// 配置する機器を特定するキー (機器情報・設置階・設置室・機器グループ)
    /// </summary>
    public class ApplianceKey : IEquatable<ApplianceKey>
    {
        public ApplianceKey(Guid applianceUid, Guid floorUid, Guid? roomUid, ApplianceGroup group)
        {
            Key = applianceUid;
            FloorUid = floorUid;
            RoomUid = roomUid;
            Group = group;
        }

        /// <summary>
        /// 機器情報UID
        /// </summary>
        public Guid Key { get; }

        /// <summary>
        /// 設置階UID
        /// </summary>
        public Guid FloorUid { get; }

        /// <summary>
        /// 設置室UID (室外機は null)
        /// </summary>
        public Guid? RoomUid { get; }

        /// <summary>
        /// 機器グループ
        /// </summary>
        public ApplianceGroup Group { get; }

        public bool Equals(ApplianceKey other)
        {
            return other is object && Key == other.Key && FloorUid == other.FloorUid && RoomUid == other.RoomUid;
        }

        public override bool Equals(object obj) => Equals(obj as ApplianceKey);

        public override int GetHashCode() => Key.GetHashCode() ^ FloorUid.GetHashCode() ^ RoomUid.GetHashCode();

        public override string ToString() => Key.ToString();
    }
}
