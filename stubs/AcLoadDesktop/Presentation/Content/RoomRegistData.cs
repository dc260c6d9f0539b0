// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad.Presentation.Content.RoomRegist) の室登録ページのデータ
// (室と、その部位の一覧) の代わり。物件データの室・室の部位から作る。3D ビューア (021) が選択の連動に使う。
using System.Collections.Generic;
using System.Linq;
using Belnedex.Brarerex.AcLoad6.Model;
using Belnedex.CommonEntity;

namespace Belnedex.Brarerex.AcLoad.Presentation.Content.RoomRegist
{
    /// <summary>室登録ページのデータ</summary>
    public partial class RoomRegistData
    {
        public RoomRegistData(AlmDocument doc)
        {
            Room = new RoomData();
            foreach (var room in doc.Rooms)
            {
                Room.RoomItemSource.Add(new RoomDc
                {
                    ID = room.ID,
                    RevitID = room.RevitID,
                    RevitUID = room.RevitUID,
                    StructureItemsSource = doc.RoomStructures
                        .Where(rs => rs.RoomID == room.ID)
                        .Select(rs => new StructureDc { RoomID = rs.RoomID, RevitID = rs.RevitID, RevitUID = rs.RevitUID })
                        .ToList(),
                });
            }
        }

        /// <summary>室</summary>
        public RoomData Room { get; }
    }

    /// <summary>室の一覧</summary>
    public partial class RoomData
    {
        public List<RoomDc> RoomItemSource { get; set; } = new List<RoomDc>();
    }

    /// <summary>室 (一覧の 1 行)</summary>
    public partial class RoomDc : EntityBase
    {
        /// <summary>室ID</summary>
        public int ID { get; set; }

        /// <summary>室の部位</summary>
        public List<StructureDc> StructureItemsSource { get; set; } = new List<StructureDc>();
    }

    /// <summary>室の部位 (一覧の 1 行)</summary>
    public partial class StructureDc : EntityBase
    {
        /// <summary>部位が属する室のID</summary>
        public int RoomID { get; set; }
    }
}
