/*
 * Hosts the settings panels in a tab control and switches between them by Panels value.
 */
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using System.Windows.Controls;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View
{
    /// <summary>
    /// Settings.xaml の相互作用ロジック
    /// </summary>
    public partial class SettingsBaseView : UserControl
    {
        public SettingsBaseView()
        {
            InitializeComponent();

            // Each of these six buttons gets its Panels value in Tag; the other Panels values have
            // no button here.
            btnPhaseSetting.Tag = Panels.PhaseSetting;
            btnModelAnalysis.Tag = Panels.ModelAnalysis;
            btnStructureDefault.Tag = Panels.StructureDefault;
            btnStructureConfiguration.Tag = Panels.StructureConfiguration;
            btnIndoorCondition.Tag = Panels.IndoorCondition;
            btnCalcSetting.Tag = Panels.CalcSetting;
        }

        /// <summary>
        /// クリックされたパネル番号によって表示を切り替え
        /// </summary>
        /// <param name="panelNum"></param>
        public void ShowView(Panels panelNum)
        {
            // The view is brought to the front before the tab changes.
            AlriDex.Common.Utility.FrontView(this);

            // The enum value is the tab index: Panels.CalcSetting (8) selects the ninth tab.
            tcPanel.SelectedIndex = (int)panelNum;
        }

    }
}
