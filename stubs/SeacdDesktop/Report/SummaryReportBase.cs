// 代替 (stand-in): SEACD デスクトップ本体の帳票 (機器表) の基底クラスと帳票の情報 Belnedex.Seacd.Report。
using System.Collections.Generic;
using Belnedex.ExBook.EC;

namespace Belnedex.Seacd.Report
{
    /// <summary>
    /// 帳票の情報
    /// </summary>
    public interface IReport
    {
        /// <summary>帳票名</summary>
        string Title { get; }
    }

    /// <summary>
    /// ページ番号の付け方
    /// </summary>
    public class PageNumber
    {
    }

    /// <summary>
    /// 表形式の帳票の基底クラス (テンプレートのシートに行データを書く)
    /// </summary>
    public class SummaryReportBase
    {
        /// <summary>行データ (列番号と値)</summary>
        protected IList<IDictionary<int, object>> tableRecordList = new List<IDictionary<int, object>>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="pageNumber">ページ番号の付け方 (null は付けない)</param>
        /// <param name="report">帳票の情報</param>
        /// <param name="templateFileName">テンプレートのファイル名</param>
        public SummaryReportBase(PageNumber pageNumber, IReport report, string templateFileName)
        {
            Report = report;
            TemplateFileName = templateFileName;
        }

        /// <summary>帳票の情報</summary>
        public IReport Report { get; }

        /// <summary>テンプレートのファイル名</summary>
        public string TemplateFileName { get; }

        /// <summary>
        /// シートのテンプレートの後ろに行データを書く
        /// </summary>
        /// <returns>書いたら真</returns>
        public virtual bool UpdateSheet(ExSheet sheet)
        {
            if (sheet == null) return false;
            var row = sheet.LastRowNumber + 1;
            foreach (var record in tableRecordList)
            {
                foreach (var cell in record)
                {
                    sheet.SetValue(row, cell.Key + 1, cell.Value);
                }
                row++;
            }
            return true;
        }
    }
}
