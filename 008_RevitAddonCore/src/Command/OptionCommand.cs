/*
 * Shows the option window as a modal dialog, with a new OptionViewModel as its data context on
 * every run. Execute blocks until the user closes the window and then returns Succeeded whatever
 * was chosen. SeacdOpenCommand also creates this command directly so the user can correct the
 * folder setting.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Belnedex.Seacd.Revit.Plugin.Core;
using Belnedex.Seacd.Revit.Addon.Core.Command;
using Belnedex.Seacd.Revit.Addon.Core.View;
using Belnedex.Seacd.Revit.Addon.Core.ViewModel;
using AlriDex.Common;

namespace Belnedex.Seacd.Revit.Addon.Core.Command
{
    [Transaction(TransactionMode.Manual)]
    public class OptionCommand : IExternalCommand, IExternalCommandAvailability
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Both fields are replaced by new instances on every Execute, so no window state carries
        /// over between runs.
        /// </summary>
        OptionViewModel vm;
        OptionView view = null;

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return applicationData?.ActiveUIDocument != null;
        }
            
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
			//開始ログ出力
			logger.Info(LogUtilities.GetStartLog(@"ExternalCommandData:{0} - message:{1} - ElementSet:{2}",
			                                  commandData, message, elements));

            view = new OptionView();
            vm = new OptionViewModel();
            view.DataContext = vm;

            // ShowDialog blocks here until the window closes.
            view.ShowDialog();

			//終了ログ出力
			logger.Info(LogUtilities.GetEndLog(@"ExternalCommandData:{0} - message:{1} - ElementSet:{2}",
			                                commandData, message, elements));
			return Result.Succeeded;
        }
    }
}
