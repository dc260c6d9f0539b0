/*
 * Opens the update history page for the running program version in the default browser. The
 * address is a format string read from SefrWebConfig, which is filled with Major, Minor and Build
 * of ProgramVersion and passed to Process.Start. A missing format, or any failure while formatting
 * or opening, is reported in a warning box. The command returns Succeeded in every case.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AlriDex.Common;
using AlriDex.Revit.Model;
using AlriDex.WPF;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;

/// <summary>
/// 基本設計：ツールバーリボンタブのコマンドファイル
/// </summary>
namespace Belnedex.Seacd.Revit.Addon.Core.Command
{
    [Transaction(TransactionMode.Manual)]
	public class UpdateHistoryCommand : IExternalCommand, IExternalCommandAvailability
	{
	    private static log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 更新履歴URL表示可否フラグ
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return applicationData?.ActiveUIDocument != null;
        }

        /// <summary>
        /// 更新履歴URL表示コマンド実行
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            //開始ログ出力
            logger.Info(LogUtilities.GetStartLog(@"ExternalCommandData:{0} - message:{1} - ElementSet:{2}",
                                              commandData, message, elements));
            // URLを書式化
            var uri = Plugin.Core.Application.SefrWebConfig?.UpdateHistoryUrlFormat;
            // A null SefrWebConfig also gives a null uri, so both cases stop here before any
            // formatting.
            if(string.IsNullOrEmpty(uri))
            {
                MessageBoxUtility.MessageBox(StringUtilities.GetMessage(RevitMessage.Revitリボン_更新履歴_タイトル
                             + "を開くことができません。" + Environment.NewLine
                             + "アドレスを取得できませんでした。")
                             , StringUtilities.GetMessage(RevitMessage.Revitリボン_更新履歴_タイトル), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                return Result.Succeeded;
            }
            // If string.Format throws, uri still holds the raw format string, so the error box
            // shows that string and not a finished address.
            try
            {
                var v = Plugin.Core.Application.ProgramVersion;
                // Placeholders {0}, {1} and {2} receive Major, Minor and Build. For example,
                // version 2.3.15 turns v{0}_{1}_{2} into v2_3_15. A format that uses {3} throws
                // FormatException.
                uri = string.Format(uri, v.Major, v.Minor, v.Build);

                //指定されたURLでブラウザを開く
                Process.Start(uri);
            }
            catch (Exception e) 
            {
                // 更新履歴画面を開くことができない場合
                MessageBoxUtility.MessageBox(StringUtilities.GetMessage(RevitMessage.Revitリボン_更新履歴_タイトル
                            + "を開くことができません。" + Environment.NewLine
                            + "アドレス: " +  uri)
                            , StringUtilities.GetMessage(RevitMessage.Revitリボン_更新履歴_タイトル), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
            }

            //終了ログ出力
            logger.Info(LogUtilities.GetEndLog(@"ExternalCommandData:{0} - message:{1} - ElementSet:{2}",
                                            commandData, message, elements));
            return Result.Succeeded;
        }
	}
}
