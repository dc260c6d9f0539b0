/*
 * Hosts the conversion inputs declared in XAML (classificationList, selectStructureButton,
 * otherButton and brarerexName) and holds no logic of its own. StructureConfiguration attaches
 * handlers to these controls by name on Loaded and detaches them on Unloaded, so those control
 * names must stay stable.
 */
using Belnedex.CommonEntity;
using Belnedex.CommonEntity.Building;
using Belnedex.Brarerex.AcLoad.Common.Data;
using Belnedex.Brarerex.AcLoad.Presentation.Content;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.ViewModel;
using Belnedex.Brarerex.AcLoad.Revit.UserMapping.Presentation.Content;
using System.Windows;
using System.Windows.Controls;
using AlriDex.Common;
using log4net;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View
{
    /// <summary>
    /// StructureConversion.xaml の相互作用ロジック
    /// </summary>
    public partial class StructureConversion : UserControl
    {
        /// <summary>
        /// ロガーエンティティ
        /// </summary>
        private readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().ReflectedType);

        /// <summary>
        /// デフォルトコンストラクタです。
        /// </summary>
        public StructureConversion()
        {
            logger.Info(LogUtility.GetStartLog(""));
            this.InitializeComponent();
            logger.Info(LogUtility.GetEndLog(""));
        }

        
    }
}
