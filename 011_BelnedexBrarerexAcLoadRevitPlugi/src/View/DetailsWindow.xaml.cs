/*
 * Code-behind for a WPF user control that loads its XAML-defined layout in the constructor and
 * writes log entries before and after the load.
 */
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using log4net;
using AlriDex.Common;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View
{
    /// <summary>
    /// DetailsWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class DetailsWindow : UserControl
    {
        // ロガー
        private ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().ReflectedType);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DetailsWindow()
        {
            logger.Info(AlriDex.Common.LogUtility.GetStartLog(""));
            InitializeComponent();

            // This entry is written only if InitializeComponent returns; an exception there leaves
            // a start entry in the log with no matching end entry.
            logger.Info(AlriDex.Common.LogUtility.GetEndLog(""));
        }
    }
}
