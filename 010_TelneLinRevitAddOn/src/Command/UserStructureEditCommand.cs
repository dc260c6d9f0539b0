using System.Diagnostics;
using System.IO;
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AlriDex.Common;
using AlriDex.Revit.Model;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core;
using log4net;

namespace Belnedex.Brarerex.AcLoad.Revit.Addon.Core.Command
{
    /// <summary>
    /// ユーザー構造体の登録(ユーザー構造体編集アプリ UserMapping.exe を起動する)
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class UserStructureEditCommand : IExternalCommand, IExternalCommandAvailability
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 有効状態判断(ドキュメントが開かれ、ライセンス認証済みの場合)
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData?.ActiveUIDocument == null)
            {
                return false;
            }

            return Plugin.Core.Application.IsLicensed();
        }

        /// <summary>
        /// 外部コマンド
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            logger.Info(LogUtility.GetStartLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));

            ExceptionUtility.Try(() =>
            {
                // ユーザーデータのフォルダ(初回はユーザーマスターをコピーしておく)
                var userDataDir = Plugin.Core.Application.SfrConfig.OptionSettings[RevitParams.UserStructureDataFilePath_TXT];
                SfRUtils.NotExsistsCopyUserMaster(Path.Combine(userDataDir, Plugin.Core.Application.UserMasterFileName), Plugin.Core.Application.UserMasterFileName);

                var editFilePath = Path.Combine(Path.GetDirectoryName(SfRApp.Assembly.Location), Plugin.Core.Application.UserStructureEditFileName);
                Process.Start(editFilePath, "\"" + userDataDir + "\"");
            });

            logger.Info(LogUtility.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));
            return Result.Succeeded;
        }
    }
}
