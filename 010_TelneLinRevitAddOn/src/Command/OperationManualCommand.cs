using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AlriDex.Common;
using AlriDex.Revit.Model;
using log4net;

namespace Belnedex.Brarerex.AcLoad.Revit.Addon.Core.Command
{
    /// <summary>
    /// TelneLin for Revit の操作マニュアルを開く
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class OperationManualCommand : IExternalCommand, IExternalCommandAvailability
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

            var result = ManualFile.Open(StringUtility.GetMessage(CommonParams.ファイル_forRevit操作マニュアル_ファイル名, Plugin.Core.Application.Title));

            logger.Info(LogUtility.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));
            return result;
        }
    }
}
