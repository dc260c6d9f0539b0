/*
 * Names the settings panels; SettingsBaseView.ShowView uses each value directly as a tab index, so
 * the numbers must follow the tab order.
 */
namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View
{
    /// <summary>
    /// 設定パネルの種類
    /// </summary>
    public enum Panels
    {
        PhaseSetting = 0,
        SelectUpdateRoom = 1,
        PickupSetting = 2,
        CorrectionItem = 3,
        ModelAnalysis = 4,
        StructureConfiguration = 5,
        StructureDefault = 6,
        IndoorCondition = 7,
        CalcSetting = 8,
    }
}
