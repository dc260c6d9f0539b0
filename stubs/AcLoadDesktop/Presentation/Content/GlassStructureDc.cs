// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad.Presentation.Content.GlassStructure) の構造体一覧の表示データ
// (SymbolNameDc, GlassSymbolNameDc, WindowRoofSymbolNameDc, WallMaterialDc) の代わり。
using System.Collections.Generic;
using Belnedex.Brarerex.AcLoad6.Model.Entity;

namespace Belnedex.Brarerex.AcLoad.Presentation.Content.GlassStructure
{
    /// <summary>構造体 (構造体の値と材料の一覧)</summary>
    public partial class SymbolNameDc : StructureInfo
    {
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
    public partial class WallMaterialDc : StructureMaterial
    {
    }
}
