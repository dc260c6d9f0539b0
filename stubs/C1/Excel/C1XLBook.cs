// スタブ: ComponentOne Excel for WPF の C1.WPF.Excel.C1XLBook (ブック) の代わり。xlsx の読み込みは ClosedXML に任せる。
using System.IO;
using ClosedXML.Excel;

namespace C1.WPF.Excel
{
    /// <summary>ブックのファイル形式</summary>
    public enum FileFormat
    {
        OpenXml,
    }

    /// <summary>Excel ブック</summary>
    public class C1XLBook
    {
        public C1XLBook()
        {
            Sheets = new XLSheetCollection();
        }

        /// <summary>シートの一覧</summary>
        public XLSheetCollection Sheets { get; }

        /// <summary>ストリームから xlsx を読み込みます。</summary>
        public void Load(Stream stream)
        {
            Load(stream, FileFormat.OpenXml);
        }

        /// <summary>ストリームから読み込みます (xlsx のみ)。</summary>
        public void Load(Stream stream, FileFormat format)
        {
            Sheets.Clear();
            using (var book = new XLWorkbook(stream))
            {
                foreach (var worksheet in book.Worksheets)
                {
                    var sheet = new XLSheet(worksheet.Name);
                    foreach (var cell in worksheet.CellsUsed())
                    {
                        sheet[cell.Address.RowNumber - 1, cell.Address.ColumnNumber - 1].Value = cell.GetFormattedString();
                    }
                    Sheets.Add(sheet);
                }
            }
        }
    }
}
