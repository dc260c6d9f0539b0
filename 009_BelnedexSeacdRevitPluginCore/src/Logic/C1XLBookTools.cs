/*
 * Reads Excel workbooks into plain string tables: each sheet becomes a list of records keyed by
 * column number, and the lists are collected in a dictionary keyed by sheet name. A book comes
 * either from a file on disk or from an assembly's manifest resource. When a password is given,
 * the file's bytes are first passed through XorEncodeTools.EncodeBytes. Both paths hand each sheet
 * to LoadSheetFromXlbook, which finds an "indexes" marker row and sizes the columns from the
 * header row after it. It then skips a fixed number of rows and reads records until the first
 * fully blank row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using C1.WPF.Excel;
using System.IO;
using Belnedex.Seacd.Logic;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    public static class C1XLBookTools
    {
        /// <summary>
        /// A cell whose text starts with this character marks a commented-out data row; in the
        /// header row it ends the column count.
        /// </summary>
        private static readonly char comment = ';';
        /// <summary>
        /// Data starts headerNum rows below the header row, so a header at row 3 puts the first
        /// record at row 6.
        /// </summary>
        private static readonly int headerNum = 3;

        public static IDictionary<string, IReadOnlyList<IDictionary<int, string>>> LoadBook(
            string filePath, string passWord)
        {
            // Any read or load failure propagates from here; TryDecryptExcelFile is the variant
            // that returns null instead.
            var xlBook = DecryptExcelFile(filePath, passWord);
            var result = new Dictionary<string, IReadOnlyList<IDictionary<int, string>>>();
            for (var sheetNo = 0; sheetNo < xlBook.Sheets.Count; sheetNo++)
            {
                var pair = LoadSheetFromXlbook(xlBook, sheetNo);
                result.Add(pair.Key, pair.Value);
            }
            return result;
        }

        public static C1XLBook TryDecryptExcelFile(string filePath, string passWord)
        {
            C1XLBook reVal;
            try
            {
                reVal = DecryptExcelFile(filePath, passWord);
            }
            catch (Exception)
            {
                // Every exception ends up as a null result, including a missing file and bytes
                // that do not load as a workbook after decoding.
                reVal = null;
            }

            return reVal;
        }

        private static C1XLBook DecryptExcelFile(string filePath, string passWord)
        {
            var plainBytes = File.ReadAllBytes(filePath);
            // A null, empty or whitespace password loads the file bytes unchanged; otherwise the
            // whole file goes through XorEncodeTools.EncodeBytes with the password before loading.
            var decryptedBlobBytes = string.IsNullOrWhiteSpace(passWord)
                ? plainBytes
                : XorEncodeTools.EncodeBytes(plainBytes, passWord);
            using (var ms = new MemoryStream(decryptedBlobBytes))
            {
                var book = new C1XLBook();
                // The format is given explicitly as OpenXml here, unlike LoadEmbeddedBook, which
                // passes no format.
                book.Load(ms, FileFormat.OpenXml);
                return book;
            }
        }

        public static IDictionary<string, IReadOnlyList<IDictionary<int, string>>> LoadEmbeddedBook(
            Assembly assembly, string embeddedResourceName)
        {
            try
            {
                // The stream is null when the assembly is null, the name is blank, or no resource
                // name matches.
                var stream = GetEmbeddedResourceStream(assembly, embeddedResourceName);
                var xlBook = new C1XLBook();
                xlBook.Load(stream);
                var result = new Dictionary<string, IReadOnlyList<IDictionary<int, string>>>();
                for (var sheetNo = 0; sheetNo < xlBook.Sheets.Count; sheetNo++)
                {
                    var pair = LoadSheetFromXlbook(xlBook, sheetNo);
                    result.Add(pair.Key, pair.Value);
                }
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private static Stream GetEmbeddedResourceStream(Assembly assembly, string embeddedResourceRelativeName)
        {
            Stream reVal = null;
            if (assembly != null && !string.IsNullOrWhiteSpace(embeddedResourceRelativeName))
            {
                var name = GetEmbeddedResourceFullName(assembly, embeddedResourceRelativeName);
                if (name != null)
                {
                    reVal = assembly.GetManifestResourceStream(name);
                }
            }
            return reVal;
        }

        public static string GetEmbeddedResourceFullName(Assembly assembly, string embeddedResourceRelativeName)
        {
            var resourceName = default(string);
            foreach (string name in assembly.GetManifestResourceNames())
            {
                // A resource matches when the relative name is found and reaches the end of the
                // full name, e.g. "Book.xlsx" matches "Plugin.Data.Book.xlsx"; the first match in
                // manifest order wins, and null is returned when none match.
                var index = name.IndexOf(embeddedResourceRelativeName, 0);
                if (index >= 0 && name.Length - index == embeddedResourceRelativeName.Length)
                {
                    resourceName = name;
                    break;
                }
            }

            return resourceName;
        }

        // Load the records of the sheetNo'th sheet of a C1.WPF.Excel.C1XLBook, paired with the sheet name
        public static KeyValuePair<string, IReadOnlyList<IDictionary<int, string>>> LoadSheetFromXlbook(
            C1XLBook xlBook, int sheetNo)
        {
            var reVal = new List<IDictionary<int, string>>();
            var sheetName = string.Empty;
            // An out-of-range sheetNo yields an empty sheet name and an empty record list.
            if (sheetNo < xlBook.Sheets.Count)
            {
                var sheet = xlBook.Sheets[sheetNo];
                sheetName = sheet.Name;

                // When no "indexes" marker is found, headerRowIndex is 0 and the first row itself
                // is used as the header.
                var headerRowIndex = GetHeaderRowIndex(sheet);
                var startRow = headerRowIndex + headerNum;
                // colCount is at least 1, so record[0] below always exists.
                var colCount = GetColCount(sheet, headerRowIndex);

                // There is no row limit: reading stops only at the first row whose loaded cells
                // are all blank, so a blank row inside the data ends the sheet early.
                for (var i = startRow; true; i++)
                {
                    var record = LoadRecord(sheet, i, colCount);
                    if (IsEndRow(record))
                    {
                        break;
                    }

                    // Rows whose first-column text starts with the comment character are read but
                    // dropped; they do not end the loop.
                    if (!IsComment(record[0]))
                    {
                        reVal.Add(record);
                    }
                }
            }

            return new KeyValuePair<string, IReadOnlyList<IDictionary<int, string>>>(sheetName, reVal);
        }

        // Load the cell values of a XLSheet.sheet's row specified by row into a
        // Dictionary<int, string>. The Dictionary has the cell values as its Value and the column No.
        // as its Key
        // Empty cells are stored as string.Empty
        private static IDictionary<int, string> LoadRecord(XLSheet sheet, int row, int colCount)
        {
            var reVal = new Dictionary<int, string>();
            for (var i = 0; i < colCount; i++)
            {
                var text = GetText(sheet, row, i);
                reVal.Add(i, text);
            }
            return reVal;
        }

        // Get trimmed string from a XLSheet.sheet's cell specified by row and col, 
        // if the cell is not empty
        // Return string.Empty for empty cells
        private static string GetText(XLSheet sheet, int row, int col)
        {
            var text = sheet[row, col].Text;
            if (!string.IsNullOrWhiteSpace(text))
            {
                return text.Trim();
            }

            return string.Empty;
        }

        // Search for the row number of header describing "Indexes" in cell A
        // Implicit length limit: 30
        private static int GetHeaderRowIndex(XLSheet sheet)
        {
            var row = 0;
            for (; row < 30; row++)
            {
                // Only rows 0 to 29 are checked, and the comparison is made case-insensitive by
                // lowering the trimmed text of column A.
                if (GetText(sheet, row, 0).ToLower() == "indexes")
                {
                    // Returns the row after the marker, e.g. a marker in row 2 makes row 3 the
                    // header row.
                    return ++row;
                }
            }
            return 0;
        }

        // Search for the last column number of the header by statring from column 1
        // Implicit length limit: 200
        private static int GetColCount(XLSheet sheet, int headerRowIndex)
        {
            var startCol = 1; var endCol = 200;
            var iCol = startCol;
            // Column 0 is never checked. The result is the index of the first blank or commented
            // header cell, which is also the number of columns read from column 0. For example,
            // headers in columns 1 to 4 and a blank column 5 give 5; if no cell breaks the loop,
            // the result is 200.
            for (; iCol < endCol; iCol++)
            {
                var headerText = GetText(sheet, headerRowIndex, iCol);
                if (string.IsNullOrWhiteSpace(headerText) || IsComment(headerText))
                {
                    break;
                }
            }
            return iCol;
        }

        // Check if the text is a commented out row
        private static bool IsComment(string text)
        {
            // An empty string yields the default char, so it never counts as a comment.
            return text.FirstOrDefault() == comment;
        }

        private static bool IsEndRow(IDictionary<int, string> record)
        {
            // Because GetText turns whitespace-only cells into string.Empty, a row of spaces also
            // counts as the end.
            return record.Values.All(value => string.IsNullOrWhiteSpace(value));
        }
    }
}
