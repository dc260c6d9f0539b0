// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad.Model.Logic.Calc) の CopyAlmData (ユーザーマスタの物件データへの写し) の代わり。
using System.Linq;
using AlriDex.Common;
using Belnedex.Brarerex.AcLoad6.Model;
using Belnedex.Brarerex.AcLoad6.Model.Entity;

namespace Belnedex.Brarerex.AcLoad.Model.Logic.Calc
{
    /// <summary>物件データの写し</summary>
    public static class CopyAlmData
    {
        /// <summary>
        /// ユーザーマスタの構造体のうち物件に無いもの (名前と種類で比べる) を、材料とともに新しい ID で物件に加えます。
        /// </summary>
        public static void CopyUserToDoc(AlmUserMaster userData, AlmDocument doc)
        {
            if (userData == null || doc == null) return;
            var nextId = doc.Structures.Count == 0 ? 1 : doc.Structures.Max(s => s.ID) + 1;
            foreach (var structure in userData.Structures)
            {
                if (doc.Structures.Any(s => s.Name == structure.Name && s.StructureKind == structure.StructureKind)) continue;

                var copy = structure.CopyInstance<StructureInfo>(true);
                copy.ID = nextId++;
                doc.Structures.Add(copy);
                foreach (var material in userData.StructureMaterials.Where(m => m.WallID == structure.ID))
                {
                    var materialCopy = material.CopyInstance<StructureMaterial>(true);
                    materialCopy.WallID = copy.ID;
                    doc.StructureMaterials.Add(materialCopy);
                }
            }
        }
    }
}
