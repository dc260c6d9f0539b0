using System.IO;
using System.Reflection;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AlriDex.Common;
using AlriDex.Revit.Model;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.CustomParams;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using log4net;

namespace Belnedex.Brarerex.AcLoad.Revit.Addon.Core.Command
{
    /// <summary>
    /// Revitのドキュメントに保存した BRAREREX のデータを、標準版(デスクトップ版)のファイルに出力する
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class OutputBrarerexFileCommand : IExternalCommand, IExternalCommandAvailability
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

            var revitDocument = commandData.Application.ActiveUIDocument.Document;

            //保存データが存在するかチェック
            var storage = new CustomParamStorage();
            if (!storage.IsExistsData(CustomParamStorage.SystemReferenceKey.Brarerex, revitDocument?.ProjectInformation))
            {
                MessageBoxUtility.MessageBox(StringUtility.GetMessage(RevitMessage.保存データ_メッセージ_保存データ無し, RevitMessage.製品名_BRAREREX),
                    Plugin.Core.Application.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return Result.Succeeded;
            }

            var modelData = SfRUtils.GetBrarerexExSchemaStrage(revitDocument);

            // 出力先の指定
            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                FileName = Path.GetFileNameWithoutExtension(revitDocument.PathName) + SfRConst.StandardApp_拡張子,
                DefaultExt = SfRConst.StandardApp_拡張子,
                Filter = SfRConst.StandardApp_タイトル + " (*" + SfRConst.StandardApp_拡張子 + ")|*" + SfRConst.StandardApp_拡張子,
            };
            if (dialog.ShowDialog() != true)
            {
                return Result.Cancelled;
            }

            if (SfRUtils.TrySaveBrarerexFile(modelData.AlmDocument, dialog.FileName))
            {
                MessageBoxUtility.MessageBox(StringUtility.GetMessage(CommonParams.ファイル_出力), Plugin.Core.Application.Title, MessageBoxButton.OK, MessageBoxImage.Information);
            }

            logger.Info(LogUtility.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));
            return Result.Succeeded;
        }
    }
}
