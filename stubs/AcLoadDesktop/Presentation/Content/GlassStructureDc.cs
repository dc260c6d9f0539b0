// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad.Presentation.Content.GlassStructure) の構造体一覧の表示データ
// (SymbolNameDc, GlassSymbolNameDc, WindowRoofSymbolNameDc, WallMaterialDc) の代わり。
using System.Collections.Generic;
using Belnedex.CommonEntity.Building;

namespace Belnedex.Brarerex.AcLoad.Presentation.Content.GlassStructure
{
    /// <summary>構造体 (名前と材料の一覧)</summary>
    public partial class SymbolNameDc
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public ComponentTypes StructureKind { get; set; }
        public List<WallMaterialDc> WallMaterialItemsSource { get; set; } = new List<WallMaterialDc>();
    }

    /// <summary>ガラス</summary>
    public partial class GlassSymbolNameDc : SymbolNameDc
    {
    }

    /// <summary>窓・天窓</summary>
    public partial class WindowRoofSymbolNameDc : SymbolNameDc
    {
    }

    /// <summary>構造体の材料 (層)</summary>
    public partial class WallMaterialDc
    {
        public int? ID { get; set; }
        public string Name { get; set; }
    }
}
