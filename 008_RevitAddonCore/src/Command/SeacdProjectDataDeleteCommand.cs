/*
 * Removes the stored project data from the active document by calling
 * Application.DeleteSeacdDataFromCustomParam. The class is internal. Enabling it requires, in
 * order, an active UI document, a license and ProjectFileLogic.CanSeacdOpen. Execute adds no
 * confirmation or checks of its own before the delete.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AlriDex.Common;
using log4net;
using System.Reflection;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using Belnedex.Seacd.Revit.Plugin.Core;
using Application = Belnedex.Seacd.Revit.Plugin.Core.Application;

namespace Belnedex.Seacd.Revit.Addon.Core.Command
{
    /// <summary>
    ///  SeacDプロジェクトデータ削除の実装
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    internal class SeacdProjectDataDeleteCommand : IExternalCommand, IExternalCommandAvailability
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        ///  有効状態判断
        /// </summary>
        /// <param name="applicationData"></param>
        /// <param name="selectedCategories"></param>
        /// <returns></returns>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData?.ActiveUIDocument == null)
            {
                return false;
            }

            if (!Application.IsLicensed())
            {
                return false;
            }

            return ProjectFileLogic.CanSeacdOpen(applicationData);
        }

        /// <summary>
        /// 外部コマンド
        /// </summary>
        /// <param name="commandData"></param>
        /// <param name="message"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            logger.Info(LogUtilities.GetStartLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));

            // ActiveUIDocument is used without a null guard here; IsCommandAvailable enables the
            // button only when it is non-null. Succeeded is returned without inspecting the
            // outcome.
            Application.DeleteSeacdDataFromCustomParam(commandData.Application.ActiveUIDocument.Document);

            logger.Info(LogUtilities.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));

            return Result.Succeeded;
        }
    }
}
