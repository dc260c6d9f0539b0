/*
 * A user control whose only logic is its constructor, which loads the XAML layout between start
 * and end log entries written through LogUtility.
 */
namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View
{
    using AlriDex.Common;
    using System.Reflection;
    using System.Windows.Controls;
    using log4net;

    public partial class PhaseSetting : UserControl
    {
        #region メンバ変数

        #region log4net設定
        /// <summary>
        /// log4netロガー設定
        /// </summary>
        private ILog logger = LogManager.GetLogger(
             MethodBase.GetCurrentMethod().ReflectedType);
        #endregion

        #endregion

        #region メソッド

        public PhaseSetting()
        {
            logger.Info(LogUtility.GetStartLog(""));
            // If InitializeComponent throws, the end entry is never logged, so a start entry with
            // no matching end marks a failed load.
            InitializeComponent();
            logger.Info(LogUtility.GetEndLog(""));
        }

        #endregion

    }
}
