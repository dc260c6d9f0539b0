using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AlriDex.Common;
using log4net;

namespace Belnedex.Brarerex.AcLoad.Revit.Addon.Core.Command
{
    /// <summary>
    /// Revitのドキュメントに保存した BRAREREX 連携データを削除する
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ClearSchameStrageCommand : IExternalCommand, IExternalCommandAvailability
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 有効状態判断(ドキュメントが開かれ、ライセンス認証済みで、BRAREREX が開かれていない場合)
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData?.ActiveUIDocument == null)
            {
                return false;
            }

            return Plugin.Core.Application.IsLicensed() && Plugin.Core.Application.IsCanBrarerexOpen(applicationData);
        }

        /// <summary>
        /// 外部コマンド
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            logger.Info(LogUtility.GetStartLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));

            var result = Plugin.Core.Application.OnClearStrageSchemaDataExecute(commandData, ref message);

            logger.Info(LogUtility.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));
            return result;
        }
    }
}
