// 代替 (stand-in): SEACD デスクトップ本体のコマンド (アプリ・表示・出力・編集・帳票) Belnedex.Seacd.Command。
// 本体のメニューにつながるコマンドは、プラグインが差し替えられるよう設定できるプロパティにしてある。
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Input;
using Belnedex.ExBook.EC;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Report;
using ClosedXML.Excel;

namespace Belnedex.Seacd.Command
{
    /// <summary>
    /// アプリケーションのコマンド
    /// </summary>
    public static class AppCommands
    {
        /// <summary>新規作成</summary>
        public static ICommand New { get; set; } = new RoutedUICommand("新規作成", "New", typeof(AppCommands));
        /// <summary>開く</summary>
        public static ICommand Open { get; set; } = new RoutedUICommand("開く", "Open", typeof(AppCommands));
        /// <summary>ファイルを指定して開く</summary>
        public static ICommand OpenFile { get; set; } = new RoutedUICommand("ファイルを開く", "OpenFile", typeof(AppCommands));
        /// <summary>閉じる</summary>
        public static ICommand Close { get; set; } = new RoutedUICommand("閉じる", "Close", typeof(AppCommands));
        /// <summary>バージョン情報</summary>
        public static ICommand VersionInfo { get; set; } = new RoutedUICommand("バージョン情報", "VersionInfo", typeof(AppCommands));
        /// <summary>保存</summary>
        public static ICommand Save { get; set; } = new RoutedUICommand("保存", "Save", typeof(AppCommands));
    }

    /// <summary>
    /// 画面表示のコマンド
    /// </summary>
    public static class ViewCommands
    {
        /// <summary>建物概要</summary>
        public static ICommand BuildingInfo { get; set; } = new RoutedUICommand("建物概要", "BuildingInfo", typeof(ViewCommands));
        /// <summary>階の編集</summary>
        public static ICommand FloorEdit { get; set; } = new RoutedUICommand("階の編集", "FloorEdit", typeof(ViewCommands));
    }

    /// <summary>
    /// 出力のコマンド
    /// </summary>
    public static class ExportCommands
    {
        /// <summary>ALM ファイル出力</summary>
        public static ICommand AlmExport { get; set; } = new RoutedUICommand("ALM出力", "AlmExport", typeof(ExportCommands));
    }

    /// <summary>
    /// 編集のコマンド
    /// </summary>
    public static class EditCommands
    {
        /// <summary>挿入</summary>
        public static ICommand Insert { get; } = new RoutedUICommand("挿入", "Insert", typeof(EditCommands));
        /// <summary>削除</summary>
        public static ICommand Delete { get; } = new RoutedUICommand("削除", "Delete", typeof(EditCommands));
        /// <summary>切り取り</summary>
        public static ICommand Cut { get; } = new RoutedUICommand("切り取り", "Cut", typeof(EditCommands));
    }

    /// <summary>
    /// 帳票のコマンド
    /// </summary>
    public static class ReportCommands
    {
        /// <summary>
        /// 帳票を Excel ファイルに出力する (テンプレートはプログラムの Template フォルダから読む)
        /// </summary>
        /// <param name="project">プロジェクト</param>
        /// <param name="report">帳票</param>
        /// <returns>出力したファイル</returns>
        public static IList<string> OutputExcel(Project project, SummaryReportBase report)
        {
            var templatePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Template", report.TemplateFileName);
            if (!File.Exists(templatePath))
            {
                throw new FileNotFoundException("帳票のテンプレートがありません。", templatePath);
            }

            var directory = string.IsNullOrEmpty(project.FilePath) ? Path.GetTempPath() : Path.GetDirectoryName(project.FilePath);
            var baseName = string.IsNullOrEmpty(project.FilePath) ? "SEACD" : Path.GetFileNameWithoutExtension(project.FilePath);
            var outputPath = Path.Combine(directory, baseName + "_" + report.Report.Title + ".xlsx");

            using (var workbook = new XLWorkbook(templatePath))
            {
                report.UpdateSheet(new ExSheet(workbook.Worksheet(1)));
                workbook.SaveAs(outputPath);
            }
            return new List<string> { outputPath };
        }

        /// <summary>
        /// ファイルを関連付けられたプログラムで開く
        /// </summary>
        public static void ShowFiles(IEnumerable<string> files)
        {
            foreach (var file in files)
            {
                Process.Start(new ProcessStartInfo(file) { UseShellExecute = true });
            }
        }
    }
}
