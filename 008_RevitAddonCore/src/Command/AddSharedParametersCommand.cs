/*
 * Adds shared parameters to the active document by handing the work to
 * Plugin.Core.Command.AddSharedParametersCommand. Revit calls IsCommandAvailable to decide whether
 * the ribbon button is enabled, and calls Execute when the button is pressed. Execute checks the
 * core command's CanExecute again before calling its Execute with the same document.
 */
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AlriDex.Common;
using log4net;
using Belnedex.Seacd.Revit.Plugin.Core;

namespace Belnedex.Seacd.Revit.Addon.Core.Command
{
    /// <summary>
    /// 共有パラメータ追加コマンドの実装
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class AddSharedParametersCommand : IExternalCommand, IExternalCommandAvailability
    {
        /// <summary>
        /// The logger is named after the declaring class, so log lines from this command can be
        /// filtered by that class name.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 有効状態判断
        /// </summary>
        /// <param name="applicationData"></param>
        /// <param name="selectedCategories"></param>
        /// <returns></returns>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // The checks run in order, and each one can disable the button on its own: no active
            // UI document, no license, or a project that CanSeacdOpen rejects.
            if (applicationData?.ActiveUIDocument == null)
            {
                return false;
            }

            if (!Application.IsLicensed())
            {
                return false;
            }

            return Plugin.Core.Logic.ProjectFileLogic.CanSeacdOpen(applicationData);
        }

        /// <summary>
        /// 共有パラメータ追加コマンド実行
        /// </summary>
        /// <param name="commandData"></param>
        /// <param name="message"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            logger.Info(LogUtilities.GetStartLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));

            var document = commandData?.Application?.ActiveUIDocument?.Document;

            var addSharedParametersCommand = new Plugin.Core.Command.AddSharedParametersCommand();

            // Execute returns Succeeded even when CanExecute rejects the document and nothing
            // runs, so Revit shows no failure for this command.
            if (addSharedParametersCommand.CanExecute(document))
            {
                addSharedParametersCommand.Execute(document);
            }

            logger.Info(LogUtilities.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));

            return Result.Succeeded;
        }
    }
}
