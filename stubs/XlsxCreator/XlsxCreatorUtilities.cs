// スタブ: XlsxCreator (XlsxCreatorFw.dll) の XlsxCreatorUtilities の代わり。xlsx の読み込みは ClosedXML に任せます。
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ClosedXML.Excel;

namespace XlsxCreatorFw
{
    public static class XlsxCreatorUtilities
    {
        /// <summary>
        /// アセンブリに埋め込まれたブックのシートを、行ごとに列番号 (0 始まり) と文字列の組で読み込みます。
        /// 埋め込みリソースは名前の末尾で探します。読み込めない場合は空の一覧を返します。
        /// </summary>
        public static IList<IDictionary<int, string>> TryLoadSheet(string embeddedResourceName, Assembly assembly, int sheetIndex)
        {
            var rows = new List<IDictionary<int, string>>();
            try
            {
                var resourceName = assembly.GetManifestResourceNames().FirstOrDefault(name => name.EndsWith(embeddedResourceName));
                if (resourceName == null)
                {
                    return rows;
                }

                using (var stream = assembly.GetManifestResourceStream(resourceName))
                using (var book = new XLWorkbook(stream))
                {
                    var sheet = book.Worksheet(sheetIndex + 1);
                    var columnCount = sheet.LastColumnUsed()?.ColumnNumber() ?? 0;
                    foreach (var row in sheet.RowsUsed())
                    {
                        var record = new Dictionary<int, string>();
                        for (var column = 0; column < columnCount; column++)
                        {
                            record.Add(column, row.Cell(column + 1).GetFormattedString());
                        }

                        rows.Add(record);
                    }
                }
            }
            catch (Exception)
            {
                rows.Clear();
            }

            return rows;
        }
    }
}
