using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Autodesk.Revit.UI;
using AlriDex.Common;
using log4net;

namespace Belnedex.Brarerex.AcLoad.Revit.Addon.Core.Command
{
    /// <summary>
    /// アドインフォルダの Documents にインストールしたマニュアル(PDF)を開く
    /// </summary>
    internal static class ManualFile
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// マニュアルのフォルダ名
        /// </summary>
        private static readonly string documentsDirName = "Documents";

        /// <summary>
        /// マニュアルを既定のアプリケーションで開く。開けない場合はインストールエラーを表示する。
        /// </summary>
        /// <param name="fileName">マニュアルのファイル名</param>
        /// <returns>開いた場合 Succeeded</returns>
        public static Result Open(string fileName)
        {
            try
            {
                string pdfPath = Path.Combine(Path.GetDirectoryName(SfRApp.Assembly.Location), documentsDirName, fileName);
                logger.DebugFormat("pdfPath:{0}", pdfPath);
                Process.Start(pdfPath);
            }
            catch (Exception ex)
            {
                ExceptionUtility.DebugException(ex);

                // 操作マニュアルを開くことができない場合
                TaskDialog.Show(StringUtility.GetMessage(CommonParams.マニュアル_インストールエラー_タイトル),
                                StringUtility.GetMessage(CommonParams.マニュアル_インストールエラー_メッセージ, Plugin.Core.Application.ProgramName));
                return Result.Failed;
            }

            return Result.Succeeded;
        }
    }
}
