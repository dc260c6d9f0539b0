/*
 * Opens the SEACD work through Plugin.Core.Application.OnSeacdOpenExecute once the configured RUG
 * generic family folder passes a check. The button is enabled only with an active document, a
 * valid license and when ProjectFileLogic.CanSeacdOpen allows it. If the folder check fails, the
 * user is told, the option dialog is opened instead and the command returns Failed.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using AlriDex.Common;
using AlriDex.Revit.Model;
using AlriDex.WPF;
using Belnedex.Seacd.Revit.Plugin.Core;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using Belnedex.Seacd.Revit.Addon.Core.Command;

namespace Belnedex.Seacd.Revit.Addon.Core.Command
{
    [Transaction(TransactionMode.Manual)]
    public class SeacdOpenCommand : IExternalCommand, IExternalCommandAvailability
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData?.ActiveUIDocument == null)
            {
                return false;
            }

            return (Plugin.Core.Application.IsLicensed() && ProjectFileLogic.CanSeacdOpen(applicationData));
        }

        /// <summary>
        /// SEACDFilesフォルダを開くコマンド実行
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // This stays Failed on the folder error path and whenever OnSeacdOpenExecute does not
            // return a value.
            var retResult = Result.Failed;

            string pipeinfolder = "";

            //開始ログ出力
            logger.Info(LogUtilities.GetStartLog(@"ExternalCommandData:{0} - message:{1} - ElementSet:{2}",
                                              commandData, message, elements));

            var path = Plugin.Core.Application.SefrAppConfig.RugGenericFamilyDirectoryPath;
            int nLen = path.Length;
            // An existing folder must end with this 12-character tail. For a 20-character path,
            // the 12 characters from index 8 are compared with it. A path shorter than the tail
            // skips the suffix test and only needs to exist.
            string strTail = "\\4_機械設備\\機械設備";

            // フォルダが無かったらオプション画面を起動させる
            if (!System.IO.Directory.Exists(path) || ((nLen >= strTail.Length) && (path.Substring(nLen - strTail.Length, strTail.Length) != strTail)))
            {
                MessageBoxUtility.MessageBox(StringUtilities.GetMessage(RevitMessage.RUGフォルダ_エラー), Plugin.Core.Application.Title, 
                                            System.Windows.MessageBoxButton.OK,
                                            System.Windows.MessageBoxImage.Asterisk);
                var c = new OptionCommand();
                // pipeinfolder is passed as the option command's message, and the method returns
                // before it is ever copied to message.
                c.Execute(commandData, ref pipeinfolder, elements);
                return retResult;
            }


            ExceptionUtilities.Try(delegate
            {
                // Whatever OnSeacdOpenExecute writes into pipeinfolder is copied to message
                // afterwards, and Revit can show it when the result is Failed.
                retResult = Plugin.Core.Application.OnSeacdOpenExecute(commandData, ref pipeinfolder, elements);
            });

            //終了ログ出力
            message = pipeinfolder;
            logger.Info(LogUtilities.GetEndLog(@"ExternalCommandData:{0} - message:{1} - ElementSet:{2}",
                                            commandData, message, elements));
            return retResult;
        }
    }
}
