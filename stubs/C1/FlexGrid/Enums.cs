// スタブ: ComponentOne FlexGrid for WPF (C1.WPF.FlexGrid) の列挙型 SelectionMode, CellType, KeyAction の代わり。
namespace C1.WPF.FlexGrid
{
    /// <summary>選択の単位</summary>
    public enum SelectionMode
    {
        CellRange,
        RowRange,
        ListBox,
    }

    /// <summary>セルの種類 (どのパネルのセルか)</summary>
    public enum CellType
    {
        None,
        Cell,
        ColumnHeader,
        RowHeader,
        TopLeft,
    }

    /// <summary>キー操作時の動作</summary>
    public enum KeyAction
    {
        None,
        MoveDown,
    }
}
