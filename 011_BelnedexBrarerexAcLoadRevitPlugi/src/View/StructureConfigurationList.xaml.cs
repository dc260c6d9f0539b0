/*
 * Hosts the structure list grid declared in XAML and holds no logic of its own.
 * StructureConfiguration reaches its structureList directly and subscribes to SelectedCellsChanged
 * there, so renaming that grid in XAML affects that handler.
 */
using log4net;
using System.Reflection;
using System.Windows.Controls;
using AlriDex.Common;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View
{
    /// <summary>
    /// StructureConfigurationList.xaml の相互作用ロジックを提供します。
    /// </summary>
    public partial class StructureConfigurationList : UserControl
    {
        /// <summary>
        /// ロガーエンティティ
        /// </summary>
        private readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType);

        #region パブリックメソッド

        /// <summary>
        /// デフォルトコンストラクタです。
        /// </summary>
        public StructureConfigurationList()
        {
            logger.Info(LogUtility.GetStartLog(""));
            this.InitializeComponent();
            logger.Info(LogUtility.GetEndLog(""));
        }

        #endregion
    }
}
