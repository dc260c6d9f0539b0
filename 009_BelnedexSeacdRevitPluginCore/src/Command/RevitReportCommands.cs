/*
 * Exports the ventilation (V) and air-conditioning (AC) equipment tables to Excel. Each command is
 * enabled while a project is open and first checks that the view cache holds at least one layout
 * page for its table. It then builds a CommonRevitReport from the report type and the building's
 * paper size and passes it to GenerateSummaryReportBase, which picks the report class and its
 * template file. The resulting report goes to ReportCommands.OutputExcel, and that call's result
 * is handed to ShowFiles.
 */
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Report;
using Belnedex.Seacd.View;
using AlriDex.WPF;
using log4net;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Belnedex.Seacd.Logic;
using Belnedex.Seacd.Command;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Report;
using AlriDex.Common;

namespace Belnedex.Seacd.Revit.Plugin.Core.Command
{
    /// <summary>
    /// Revitコマンドクラスの中でReport関連のコマンドクラス
    /// </summary>
    public static class RevitReportCommands
    {
        #region フィールド

        /// <summary>
        /// ロガー
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        #region Excelテンプレートファイル名

        /// <summary>
        /// Template file names handed to the report classes; GenerateSummaryReportBase pairs each
        /// one with its report type.
        /// </summary>
        private static readonly string ExcelTemplateFile_空調機器表 = "空調機器表Template.xlsx";
        private static readonly string ExcelTemplateFile_換気機器表 = "換気機器表Template.xlsx";
        /// <summary>
        /// V.App.Table excelを取得
        /// </summary>
        public static ICommand VAppTableExcel { get; } =
            new DelegateCommand(vAppTableExcelCanExecute,
                VAppTableExcelExecute);

        /// <summary>
        /// AC.App.Table excelを取得 
        /// </summary>
        public static ICommand AcAppTableExcel { get; } =
            new DelegateCommand(acAppTableExcelCanExecute,
                AcAppTableExcelExecute);

        /// <summary>
        /// Excel出力ファイル判定フィールド
        /// </summary>
        private static bool canOutputExcelFile => true;

        #endregion

        #endregion

        #region DelegateCommand

        #region V.App.Table excel

        /// <summary>
        /// V.App.Table excelの実行可能かどうかを決定するメソッド
        /// </summary>
        /// <returns>true:実行可能,false:実行不可能</returns>
        private static bool vAppTableExcelCanExecute()
        {
            // canOutputExcelFile is always true, so only an open project decides whether the
            // command is enabled.
            return SefrDocument.IsCurrent && canOutputExcelFile;
        }
        /// <summary>
        /// V.App.Table excelコマンドの実行メソッド
        /// </summary>
        private static void VAppTableExcelExecute()
        {
            // プロジェクトが閉じられていたら終了
            if (!SefrDocument.IsCurrent)
            {
                return;
            }

            logger.Info(LogUtilities.GetStartLog());

            ExceptionUtilities.Try(() =>
            {
                // 出力可能な図面候補があるかチェック
                if (!SefrDocument.Current.SeacdDocument.ViewCache.VAppTableCadLayoutPageInfos.Any())
                {
                    // With no candidate page there is nothing to export, so the user is told and
                    // no file is written.
                    MessageBoxUtility.MessageBox(
                        StringUtilities.GetMessage("出力可能な換気機器表はありません。"),
                        "", MessageBoxButton.OK, MessageBoxImage.Information);
                    logger.Info(LogUtilities.GetEndLog());
                    return;
                }

                // Report type V selects VAppTableSummaryRevitReport with the 換気機器表 template in
                // GenerateSummaryReportBase.
                SummaryReportBase vAppTable =
                    GenerateSummaryReportBase(new Plugin.Report.CommonRevitReport(SefrConstants.ReportTypes.V,
                        SefrDocument.Current.SeacdDocument.BuildingInfo.PaperSizeType));
                // The current project and the report go to OutputExcel, and its result goes
                // straight to ShowFiles.
                ReportCommands.ShowFiles(ReportCommands.OutputExcel(SefrDocument.Current.SeacdDocument, vAppTable));
            });

            logger.Info(LogUtilities.GetEndLog());
        }
        #endregion

        #region AC.App.Table excel

        /// <summary>
        /// AC.App.Table excelの実行可能かどうかを決定するメソッド
        /// </summary>
        /// <returns>true:実行可能,false:実行不可能</returns>
        private static bool acAppTableExcelCanExecute()
        {
            return SefrDocument.IsCurrent && canOutputExcelFile;
        }

        /// <summary>
        /// AC.App.Table excelコマンドの実行メソッド
        /// </summary>
        private static void AcAppTableExcelExecute()
        {

            logger.Info(LogUtilities.GetStartLog());

            // Unlike the V command, the project check runs inside the Try after the start log. A
            // return leaves only the lambda, so the end log below is still written.
            ExceptionUtilities.Try(() =>
            {
                logger.DebugFormat("Project.IsCurrent:{0}", SefrDocument.IsCurrent);

                if (!SefrDocument.IsCurrent)
                {
                    return;
                }

                // 出力可能な図面候補があるかチェック
                if (!SefrDocument.Current.SeacdDocument.ViewCache.AcAppTableCadLayoutPageInfos.Any())
                {
                    MessageBoxUtility.MessageBox(
                        StringUtilities.GetMessage("出力可能な空調機器表はありません。"),
                        "", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                // Report type AC selects AcAppTableSummaryRevitReport with the 空調機器表 template.
                SummaryReportBase acAppTableReport =
                    GenerateSummaryReportBase(new Plugin.Report.CommonRevitReport(SefrConstants.ReportTypes.AC,
                        SefrDocument.Current.SeacdDocument.BuildingInfo.PaperSizeType));
                ReportCommands.ShowFiles(ReportCommands.OutputExcel(SefrDocument.Current.SeacdDocument,
                    acAppTableReport));
            });

            logger.Info(LogUtilities.GetEndLog());
        }
        #endregion

        /// <summary>
        /// SummaryReportBaseを生成するメソッド
        /// </summary>
        public static SummaryReportBase GenerateSummaryReportBase(Plugin.Report.CommonRevitReport commonReport)
        {
            logger.Info(LogUtilities.GetStartLog($"CommonReport:", commonReport));

            SummaryReportBase summaryReport = null;

            // Only AC and V are handled; any other report type leaves summaryReport null, and null
            // is returned.
            switch (commonReport.ReportType)
            {
                case SefrConstants.ReportTypes.AC:
                    {
                        // The first constructor argument is passed as null; the CommonRevitReport
                        // carries the report type and paper size.
                        summaryReport = new AcAppTableSummaryRevitReport(null, commonReport,
                            ExcelTemplateFile_空調機器表);
                        break;
                    }

                case SefrConstants.ReportTypes.V:
                    {
                        summaryReport = new VAppTableSummaryRevitReport(null,
                            commonReport, ExcelTemplateFile_換気機器表);
                        break;
                    }
            }

            logger.Info(LogUtilities.GetEndLog($"CommonReport:", commonReport));

            return summaryReport;
        }


        #endregion

    }

}
