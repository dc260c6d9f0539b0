/*
 * Code-behind for a FlexGrid subclass whose constructor loads the grid's XAML-defined content and
 * writes a log entry before and after that load.
 */
using C1.WPF.FlexGrid;
using AlriDex.Common;
using log4net;
using System.Reflection;
using System.Windows;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View
{
    /// <summary>
    /// C1FlexGridTemplate.xaml の相互作用ロジック
    /// </summary>
    public partial class C1FlexGridTemplate : C1FlexGrid
    {
        /// <summary>
        /// The logger is named after this class, found through reflection.
        /// </summary>
        private ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().ReflectedType);

        public C1FlexGridTemplate()
        {
            logger.Info(AlriDex.Common.LogUtility.GetStartLog(""));
            // Columns and settings declared in the XAML exist only after this call.
            InitializeComponent();
            logger.Info(AlriDex.Common.LogUtility.GetEndLog(""));
        }
    }
}
