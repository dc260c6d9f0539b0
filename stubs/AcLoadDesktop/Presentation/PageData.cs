// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad.Presentation) の PageData (各ページに表示する物件データ) の代わり。
using System.Collections.Generic;
using System.Linq;
using AlriDex.Common;
using Belnedex.Brarerex.AcLoad.Presentation.Content.GlassStructure;
using Belnedex.Brarerex.AcLoad6.Model;
using Belnedex.CommonEntity.Building;

namespace Belnedex.Brarerex.AcLoad.Presentation
{
    /// <summary>画面用データ (物件データから作る)</summary>
    public partial class PageData
    {
        public PageData(AlmDocument doc)
        {
            DesignCondition = new DesignConditionData { Property = doc.BuildingInfo };
            GlassStructure = new GlassStructureData(doc);
            RoomRegist = new Content.RoomRegist.RoomRegistData(doc);
        }

        /// <summary>設計条件ページ</summary>
        public DesignConditionData DesignCondition { get; }

        /// <summary>窓ガラス・構造体ページ</summary>
        public GlassStructureData GlassStructure { get; }
    }

    /// <summary>設計条件ページのデータ</summary>
    public partial class DesignConditionData
    {
        /// <summary>物件概要</summary>
        public BuildingInfo Property { get; set; }
    }

    /// <summary>窓ガラス・構造体ページのデータ (構造体の種類ごとの一覧)</summary>
    public partial class GlassStructureData
    {
        private readonly Dictionary<ComponentTypes, List<SymbolNameDc>> nameLists = new Dictionary<ComponentTypes, List<SymbolNameDc>>();

        public GlassStructureData(AlmDocument doc)
        {
            Glass = new GlassData();
            foreach (var structure in doc.Structures)
            {
                var dc = structure.StructureKind == ComponentTypes.Glass
                    ? structure.CopyInstance<GlassSymbolNameDc>(true)
                    : structure.StructureKind == ComponentTypes.Window
                        ? structure.CopyInstance<WindowRoofSymbolNameDc>(true)
                        : structure.CopyInstance<SymbolNameDc>(true);
                dc.WallMaterialItemsSource = doc.StructureMaterials
                    .Where(m => m.WallID == structure.ID)
                    .Select(m => m.CopyInstance<WallMaterialDc>(true))
                    .ToList();

                if (dc is GlassSymbolNameDc glass) Glass.NameListItemSource.Add(glass);
                else GetNameListItemSource(structure.StructureKind).Add(dc);
            }
        }

        /// <summary>ガラス以外の構造体すべて</summary>
        public IEnumerable<SymbolNameDc> AllNameListItemSources => nameLists.Values.SelectMany(list => list);

        /// <summary>ガラス</summary>
        public GlassData Glass { get; }

        /// <summary>構造体の種類の一覧を返します。</summary>
        public List<SymbolNameDc> GetNameListItemSource(ComponentTypes structureKind)
        {
            List<SymbolNameDc> list;
            if (!nameLists.TryGetValue(structureKind, out list))
            {
                list = new List<SymbolNameDc>();
                nameLists.Add(structureKind, list);
            }
            return list;
        }
    }

    /// <summary>ガラスの一覧</summary>
    public partial class GlassData
    {
        public List<GlassSymbolNameDc> NameListItemSource { get; set; } = new List<GlassSymbolNameDc>();
    }
}
