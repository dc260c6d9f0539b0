using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AlriDex.Common;
using log4net;

namespace Belnedex.Brarerex.AcLoad.Revit.Addon.Core.Command
{
    /// <summary>
    /// BRAREREX を開く(モデルを解析して BRAREREX のデータを作成・更新する)
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class BrarerexOpenCommand : IExternalCommand, IExternalCommandAvailability
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// モデルを解析して BRAREREX のデータを更新するかどうか
        /// </summary>
        protected virtual bool DoReAnalyze
        {
            get { return true; }
        }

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

            // USBライセンスの場合はキーが接続されているかを確認する
            if (!SfRApp.CanUSBLicenseExecute())
            {
                SfRApp.SetLicenseButtonIcon();
                return Result.Cancelled;
            }

            var result = Plugin.Core.Application.OnBrarerexOpenExecute(commandData, ref message, elements, this.DoReAnalyze);

            logger.Info(LogUtility.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));
            return result;
        }
    }
}
