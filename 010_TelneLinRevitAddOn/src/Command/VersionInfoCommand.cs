/*
 * Shows the version information dialog modally, with a new VersionInfoViewModel as its data
 * context, and logs the start and end of the command. Execute returns Succeeded after the call,
 * whatever the dialog result.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core;
using log4net;
using AlriDex.Revit.Model;
using System.Reflection;
using AlriDex.Common;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;
using Belnedex.Brarerex.AcLoad.Revit.Addon.Core.View.Dialog;
using System.Windows;
using Belnedex.Brarerex.AcLoad.Revit.Addon.Core.ViewModel.Dialog;

namespace Belnedex.Brarerex.AcLoad.Revit.Addon.Core.Command
{
    [Transaction(TransactionMode.Manual)]
    public class VersionInfoCommand : IExternalCommand, IExternalCommandAvailability
    {

        /// <summary>
        /// Unlike the mapping command, this one needs only an active document, with no license or
        /// window check.
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData?.ActiveUIDocument == null)
                return false;
            return true;
        }
        private static log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            logger.Info(LogUtility.GetStartLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));
            ExceptionUtility.Try(() =>
            {
                var dlg = new VersionInfoView();

                SfRUtils.FrontView(dlg);
                var vm = new VersionInfoViewModel();
                // The data context is set before ShowDialog, since ShowDialog blocks until the
                // dialog closes.
                dlg.DataContext = vm;
                dlg.ShowDialog();

            });

            logger.Info(LogUtility.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));
            return Result.Succeeded;
        }
    }
}
