using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AlriDex.Common;
using Belnedex.Brarerex.AcLoad.Revit.Addon.Core.View;
using Belnedex.Brarerex.AcLoad.Revit.Addon.Core.ViewModel;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core;
using log4net;

namespace Belnedex.Brarerex.AcLoad.Revit.Addon.Core.Command
{
    /// <summary>
    /// オプション設定(構造体の記号など)
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class OptionCommand : IExternalCommand, IExternalCommandAvailability
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 有効状態判断
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }

        /// <summary>
        /// 外部コマンド
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            logger.Info(LogUtility.GetStartLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));

            var view = new OptionView();
            var vm = new OptionViewViewModel(Plugin.Core.Application.SfrConfig);
            view.DataContext = vm;
            SfRUtils.FrontView(view);

            if (view.ShowDialog() == true)
            {
                vm.Save();
            }

            logger.Info(LogUtility.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));
            return Result.Succeeded;
        }
    }
}
