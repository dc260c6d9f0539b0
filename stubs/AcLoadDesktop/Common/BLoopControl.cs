// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad.Common) の BLoopControl (B-LOOP 起動時に制御するコントロール) の代わり。
namespace Belnedex.Brarerex.AcLoad.Common
{
    /// <summary>B-LOOP 起動時に入力を制限するコントロール</summary>
    public enum BLoopControl
    {
        MyProjectSearchKeyTextBox,
        FilterKeyTextBox,
        GuideSearchKeyTextBox,
        BuildingNameTextBox,
        BuildingAddressTextBox,
        BuildingSerialTextBox,
        PostCodeTextBox,
        ProjectCodeTextBox,
        KeisyaSekiSlider,
        AreaCorrectionButton,
        StructureWarningMessage,
        StructureOtentSearchKeyTextBox,
        StructureOtentSearchKeyButton,
        StructureOtentSearchAllOffButton,
        DialogSelectOtherButton,
        StructureOtentSearchDisplayDetailButton,
        StructureOtentSearchDisplayButton,
        StructureOtentSearchDisplayChk,
        GlassGlassTypeComboBox,
        Glass,
        StructureBaseGrid,
        StructureOtentSearchGrid,
        StructureGridXXX,
        RoomSheet,
        StructurePart,
        StructureGrid,
        ZoneTextBox,
        ZoneTreeView,
    }
}
