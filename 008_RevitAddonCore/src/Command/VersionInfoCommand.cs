/*
 * Shows the version information window as a modal dialog bound to a new VersionInfoViewModel. The
 * window is created and shown inside ExceptionUtilities.Try, and Execute returns Succeeded once
 * the call comes back, whatever happened in the dialog.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AlriDex.Common;
using AlriDex.Revit.Model;
using Belnedex.Seacd.Revit.Addon.Core.View;
using Belnedex.Seacd.Revit.Addon.Core.ViewModel;

namespace Belnedex.Seacd.Revit.Addon.Core.Command
{
    [Transaction(TransactionMode.Manual)]
    public class VersionInfoCommand : IExternalCommand, IExternalCommandAvailability
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Enabled only while a document is active, and false also when applicationData is null.
		/// </summary>
		public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
		{
			return applicationData?.ActiveUIDocument != null;
		}

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            //開始ログ出力
            logger.Info(LogUtilities.GetStartLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}",
                                              commandData, message, elements));
            ExceptionUtilities.Try(delegate {
                var view = new VersionInfoView();
                var vm = new VersionInfoViewModel();
                view.DataContext = vm;
                // Blocks until the user closes the window. The view and model are local, so each
                // run starts fresh.
                view.ShowDialog();            
            });

            //終了ログ出力
            logger.Info(LogUtilities.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}",
                                            commandData, message, elements));
            return Result.Succeeded;
        }
    }
}
