/*
 * Saves the project's stored data through ProjectFileLogic.TrySaveSeacdProject, but only after
 * confirming that saved data exists in the project information. IsCommandAvailable chains four
 * conditions: an active UI document, a license, ProjectFileLogic.CanSeacdOpen and
 * ProjectFileLogic.CanExportSeacd. It returns false at the first one that fails. Execute then asks
 * CustomParameterStorage for data under SystemReferenceKey.Seacd and, if none is found, tells the
 * user and stops.
 */
using System.Reflection;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AlriDex.Common;
using AlriDex.Revit.Model;
using AlriDex.WPF;
using log4net;
using Application = Belnedex.Seacd.Revit.Plugin.Core.Application;
using ProjectFileLogic = Belnedex.Seacd.Revit.Plugin.Core.Logic.ProjectFileLogic;
using CustomParameterStorage = Belnedex.Seacd.Revit.Plugin.Core.Model.CustomParameterStorage;

namespace Belnedex.Seacd.Revit.Addon.Core.Command
{
    /// <summary>
    ///  SeacDエクスポートコマンドの実装
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ExportSeacdFileCommand : IExternalCommand, IExternalCommandAvailability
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

            if (!ProjectFileLogic.CanSeacdOpen(applicationData))
            {
                return false;
            }

            // CanExportSeacd takes no document, so this last condition does not depend on which
            // project is active.
            return ProjectFileLogic.CanExportSeacd();
        }

        /// <summary>
        ///  外部コマンド
        /// </summary>
        /// <param name="commandData"></param>
        /// <param name="message"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            logger.Info(LogUtilities.GetStartLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));

            //保存データが存在するかチェック
            var parameterManager = new CustomParameterStorage();
            // The lookup uses the key SystemReferenceKey.Seacd and reads from the document's
            // ProjectInformation element.
            if (!parameterManager.DataExists(CustomParameterStorage.SystemReferenceKey.Seacd,commandData.Application.ActiveUIDocument.Document?.ProjectInformation))
            {
                MessageBoxUtility.MessageBox(StringUtilities.GetMessage(CommonMessage.メッセージ_データ未保存, RevitMessage.製品名_SeACD), 
                    Application.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                // Missing data is not treated as a failure: the command returns Succeeded after
                // the message and skips both the export and the end log line.
                return Result.Succeeded;
            }

            // TrySaveSeacdProject receives the document itself. Nothing it returns is inspected,
            // and the command reports Succeeded either way.
            ProjectFileLogic.TrySaveSeacdProject(commandData.Application.ActiveUIDocument.Document);

            logger.Info(LogUtilities.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));

            return Result.Succeeded;
        }
    }
}
