/*
 * A user control whose constructor makes sure System.Windows.Interactivity is loaded and then
 * builds its XAML layout, logging start and end entries.
 */
namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View
{
    using AlriDex.Common;
    using System.Reflection;
    using System.Windows.Controls;
    using log4net;

    public partial class PickupSetting : UserControl
    {
        #region メンバ変数
        private bool assemblyLoaded { get; set; }
        #region log4net設定
        /// <summary>
        /// log4netロガー設定
        /// </summary>
        private ILog logger = LogManager.GetLogger(
             MethodBase.GetCurrentMethod().ReflectedType);
        #endregion
        #endregion

        #region メソッド
        public PickupSetting()
        {
            logger.Info(LogUtility.GetStartLog(""));
            // Referencing the Interaction type makes the runtime load System.Windows.Interactivity
            // before InitializeComponent parses the XAML. A typeof result is never null, so
            // assemblyLoaded is always true; the type reference, not the stored value, is what
            // matters.
            assemblyLoaded = typeof(System.Windows.Interactivity.Interaction) != null;
            InitializeComponent();
            logger.Info(LogUtility.GetEndLog(""));
        }
        #endregion
    }
}
