/*
 * Stores a DaoDatabase in a custom binary file and reads it back. It uses Visual Basic file-number
 * I/O, where each FileGet or FilePut continues at the current position. The file begins with three
 * Shift_JIS strings, then a table count and, per table, its name, index definitions, field
 * definitions and rows, with every value preceded by a one-byte indicator. GetHeader reads only
 * the three strings, Load reads everything into new Dao objects, and Save writes through a
 * temporary file, taking the header from the "Information" table. Because the file has no tags or
 * offsets, Load and Save must keep exactly the same order and width for every item.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Belnedex.AlmFileAccess
{
    /// <summary>
    /// Has only static members and keeps no file open between calls: the public methods each open
    /// and close their own file number, while the helpers work on the number passed in.
    /// </summary>
    public class BelsaraFileAccess
    {
        /// <summary>
        /// One Shift_JIS codec is shared by every string read and write, so the length prefixes in
        /// the file count Shift_JIS bytes, not characters.
        /// </summary>
        static readonly Encoding _sjisEnc = Encoding.GetEncoding("Shift_JIS");
        /// <summary>
        /// Gives the encoded byte count used as a length prefix; for example "あいう" gives 6 because
        /// each of those characters takes two bytes in Shift_JIS.
        /// </summary>
        static int GetShiftJISLength(string text)
        {
            return _sjisEnc.GetByteCount(text);
        }
        /// <summary>
        /// Reads the three header strings without loading any tables. Every output is reset first,
        /// so a missing file or a failure yields empty strings and a false return. Opening
        /// read-write first is how writability is probed: when that open throws, a read-only open
        /// is tried and readOnlyStatus records that it was needed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static bool GetHeader(string filePath, ref string appName, ref string version, ref string name, [Optional, DefaultParameterValue(false)] ref bool readOnlyStatus)
        {
            bool retunValue = false;
            appName = "";
            version = "";
            name = "";
            readOnlyStatus = false;
            if (File.Exists(filePath))
            {
                // FreeFile picks an unused file number, and that same number serves both open
                // attempts and the final close.
                int fileNum = FileSystem.FreeFile();
                Exception ex = null;
                //最初は読み書き可能で開く。
                try { FileSystem.FileOpen(fileNum, filePath, OpenMode.Binary, OpenAccess.ReadWrite); }
                catch (Exception exKey) { ex = exKey; }
                //書き込みできないようなら読み取り専用で再び
                if (ex != null)
                {
                    // Reached only when the read-write open failed; the exception from this second
                    // attempt replaces the first, and if it also fails no string is read.
                    try
                    {
                        FileSystem.FileOpen(fileNum, filePath, OpenMode.Binary, OpenAccess.Read);
                        readOnlyStatus = true;
                    }
                    catch (Exception exKey) { ex = exKey; }
                }
                if (ex == null)
                {
                    try
                    {
                        // The order matches the header written by Save: AppName, Version, Name.
                        // The result becomes true only after all three reads succeed; if one
                        // throws, the return stays false while strings read before it remain
                        // assigned.
                        appName = GetFileString(fileNum);
                        version = GetFileString(fileNum);
                        name = GetFileString(fileNum);
                        retunValue = true;
                    }
                    catch (Exception exKey) { ex = exKey; }
                }
                // Runs on every path once the file exists, so the file number is released before
                // returning.
                FileSystem.FileClose(fileNum);
            }
            return retunValue;
        }
        /// <summary>
        /// Reads one length-prefixed Shift_JIS string at the current position, the counterpart of
        /// PutFileString. The prefix is a one-byte length (0 to 255) for ordinary strings and a
        /// four-byte int for memo text. The caller must pass the same memoType used when writing,
        /// or every following read is misaligned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        static string GetFileString(int fileNum, bool memoType = false)
        {
            string returnValue = "";
            int dataLength = 0;
            if (memoType)
            {
                FileSystem.FileGet(fileNum, ref dataLength);
            }
            else
            {
                byte byteDataLength = 0;
                FileSystem.FileGet(fileNum, ref byteDataLength);
                dataLength = (int)byteDataLength;
            }
            // A zero length means the writer put no bytes after the prefix, so nothing more is
            // read and "" is returned; a prefix of 5 instead reads the next five bytes and decodes
            // them.
            if (dataLength != 0)
            {
                // The array is sized before FileGet so that it takes exactly dataLength bytes and
                // leaves the position at the next item.
                Array array = Array.CreateInstance(typeof(byte), dataLength);
                FileSystem.FileGet(fileNum, ref array);
                returnValue = _sjisEnc.GetString((byte[]) array);
            }
            return returnValue;
        }
        /// <summary>
        /// Builds a DaoDatabase from the whole file. It returns null when the file is missing or
        /// when any read or conversion throws, so a partly read database is never handed out. The
        /// file is opened read-only, and the three header strings are read only to move past them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static DaoDatabase Load(string filePath)
        {
            DaoDatabase returnValue = null;
            if (File.Exists(filePath))
            {
                int fileNum = FileSystem.FreeFile();
                try
                {
                    returnValue = new DaoDatabase();
                    //読み取り専用で開く。
                    FileSystem.FileOpen(fileNum, filePath, OpenMode.Binary, OpenAccess.Read);
                    //ヘッダー情報は実のところ読み飛ばしている。
                    GetFileString(fileNum);
                    GetFileString(fileNum);
                    GetFileString(fileNum);
                    //テーブル数
                    short intTableCount = 0;
                    // The table count is a two-byte short, matching the checked short cast in
                    // Save.
                    FileSystem.FileGet(fileNum, ref intTableCount);
                    // Per table the layout is: name, index count (one byte), each index, field
                    // count (short), each field definition, row count (int), then the rows.
                    for (short intTableCounter = 1; intTableCounter <= intTableCount; intTableCounter = checked((short)(intTableCounter + 1)))
                    {
                        //テーブル定義
                        DaoTable daoTable = new DaoTable(GetFileString(fileNum));
                        //主キーのインデックス名を取得しておく。
                        string strPrimaryIndexName = "";
                        //インデックス数
                        byte intIndexCount = 0;
                        // The index count is a single byte, so a table holds at most 255 indexes,
                        // as the checked byte cast in Save also enforces.
                        FileSystem.FileGet(fileNum, ref intIndexCount);
                        for (byte intIndexCounter = 1; intIndexCounter <= intIndexCount; intIndexCounter = checked((byte)(intIndexCounter + 1)))
                        {
                            // Each index record is a name, a short field count and, per field, a
                            // name and a one-byte descending flag, the layout WriteIndex produces.
                            DaoIndex daoIndex = new DaoIndex(GetFileString(fileNum));
                            short intIndexFieldCount = 0;
                            FileSystem.FileGet(fileNum, ref intIndexFieldCount);
                            for (short intIndexFieldCounter = 1; intIndexFieldCounter <= intIndexFieldCount; intIndexFieldCounter = checked((short)(intIndexFieldCounter + 1)))
                            {
                                DaoIndexField daoIndexField = new DaoIndexField(GetFileString(fileNum));
                                byte intDescending = 0;
                                FileSystem.FileGet(fileNum, ref intDescending);
                                daoIndexField.Descending = (intDescending == 0 ? false : true);
                                daoIndex.Fields.Add(daoIndexField);
                            }
                            // Only the first index read gets Primary set, which relies on Save
                            // writing the primary index ahead of all others.
                            if (strPrimaryIndexName.Length == 0)
                            {
                                strPrimaryIndexName = daoIndex.Name;
                                daoIndex.Primary = true;
                            }
                            daoTable.Indexes.Add(daoIndex);
                        }
                        //フィールド数
                        short intFieldCount = 0;
                        FileSystem.FileGet(fileNum, ref intFieldCount);
                        for (short intFieldCounter = 1; intFieldCounter <= intFieldCount; intFieldCounter = checked((short)(intFieldCounter + 1)))
                        {
                            DaoField daoField = new DaoField(GetFileString(fileNum));
                            int intAttributes = 0;
                            // A field definition is name, attributes (int), data type (short, cast
                            // to DaoDataTypes) and size (int), in the order Save writes them.
                            FileSystem.FileGet(fileNum, ref intAttributes);
                            daoField.Attributes = intAttributes;
                            short intDataType = 0;
                            FileSystem.FileGet(fileNum, ref intDataType);
                            daoField.DataType = (DaoDataTypes)intDataType;
                            int intSize = 0;
                            FileSystem.FileGet(fileNum, ref intSize);
                            daoField.Size = intSize;
                            daoTable.Fields.Add(daoField);
                        }
                        // The row count is an int; each row then holds one value per field, in the
                        // order of the field definitions just read.
                        int intRowCount = 0;
                        FileSystem.FileGet(fileNum, ref intRowCount);
                        for (int intRowCounter = 1; intRowCounter <= intRowCount; intRowCounter += 1)
                        {
                            DaoRow daoRow = new DaoRow();
                            foreach (var daoField in daoTable.Fields)
                            {
                                byte intNullIndicate = 0;
                                FileSystem.FileGet(fileNum, ref intNullIndicate);
                                // Indicator 0 means null, 2 means an empty or zero value with no
                                // payload, and any other value (Save writes 1) means a typed
                                // payload follows.
                                switch (intNullIndicate)
                                {
                                    case 0:
                                        daoRow.SetValueObject(daoField, null);
                                        break;
                                    // Indicator 2 carries no bytes, so the value is rebuilt from
                                    // the type: "" for text, memo and date, 0 for the numeric
                                    // types and false for boolean. A type not listed here gets no
                                    // value set.
                                    case 2:
                                        switch (daoField.DataType)
                                        {
                                            case DaoDataTypes.dbDate:
                                            case DaoDataTypes.dbText:
                                            case DaoDataTypes.dbMemo:
                                                daoRow.SetValue(daoField, "");
                                                break;
                                            case DaoDataTypes.dbLong:
                                                daoRow.SetValue(daoField, (int)0);
                                                break;
                                            case DaoDataTypes.dbDouble:
                                                daoRow.SetValue(daoField, (double)0);
                                                break;
                                            case DaoDataTypes.dbBoolean:
                                                daoRow.SetValue(daoField, false);
                                                break;
                                            case DaoDataTypes.dbInteger:
                                                daoRow.SetValue(daoField, (int)0);
                                                break;
                                            case DaoDataTypes.dbSingle:
                                                daoRow.SetValue(daoField, (float)0);
                                                break;
                                            case DaoDataTypes.dbByte:
                                                daoRow.SetValue(daoField, (int)0);
                                                break;
                                        }
                                        break;
                                    // Payload widths follow Save: Long 4 bytes, Double 8, Boolean
                                    // 1, Integer 2, Single 4, Byte 1, while dates and text are
                                    // length-prefixed strings.
                                    default:
                                        switch (daoField.DataType)
                                        {
                                            case DaoDataTypes.dbLong:
                                                int valueLong = 0;
                                                FileSystem.FileGet(fileNum, ref valueLong);
                                                daoRow.SetValue(daoField, valueLong);
                                                break;
                                            case DaoDataTypes.dbDouble:
                                                double valueDouble = 0;
                                                FileSystem.FileGet(fileNum, ref valueDouble);
                                                daoRow.SetValue(daoField, valueDouble);
                                                break;
                                            case DaoDataTypes.dbBoolean:
                                                byte valueBoolean = 0;
                                                FileSystem.FileGet(fileNum, ref valueBoolean);
                                                daoRow.SetValue(daoField, valueBoolean == 0 ? false : true);
                                                break;
                                            // Integer and Byte payloads are widened and stored in
                                            // the row as int, the same type used for their
                                            // indicator-2 defaults above.
                                            case DaoDataTypes.dbInteger:
                                                short valueInteger = 0;
                                                FileSystem.FileGet(fileNum, ref valueInteger);
                                                daoRow.SetValue(daoField, (int)valueInteger);
                                                break;
                                            case DaoDataTypes.dbSingle:
                                                float valueSingle = 0;
                                                FileSystem.FileGet(fileNum, ref valueSingle);
                                                daoRow.SetValue(daoField, valueSingle);
                                                break;
                                            case DaoDataTypes.dbByte:
                                                byte valueByte = 0;
                                                FileSystem.FileGet(fileNum, ref valueByte);
                                                daoRow.SetValue(daoField, (int)valueByte);
                                                break;
                                            // Dates are stored as text. A text that parses as a
                                            // date is converted and kept as that DateTime's
                                            // ToString() in the current culture; anything else
                                            // becomes the text of OA date 0.
                                            case DaoDataTypes.dbDate:
                                                string valueDate = GetFileString(fileNum);
                                                if (Information.IsDate(valueDate))
                                                    daoRow.SetValue(daoField, Conversions.ToDate( valueDate).ToString());
                                                else
                                                    daoRow.SetValue(daoField, DateTime.FromOADate(0).ToString());
                                                break;
                                            default:
                                                // Memo uses the four-byte length prefix and every
                                                // other type here the one-byte prefix, mirroring the
                                                // memoType flag passed by Save.
                                                string valueString = GetFileString(fileNum, daoField.DataType == DaoDataTypes.dbMemo ? true : false);
                                                daoRow.SetValue(daoField, valueString);
                                                break;
                                        }
                                        break;
                                }
                            }
                            daoTable.Rows.Add(daoRow);
                        }
                        returnValue.Tables.Add(daoTable);
                    }
                }
                catch (Exception)
                {
                    // Any exception discards the whole database rather than returning partial
                    // tables.
                    returnValue = null;
                }
                // The file is closed after both success and failure, because the catch does not
                // rethrow.
                FileSystem.FileClose(fileNum);
            }
            return returnValue;
        }
        /// <summary>
        /// Writes a length prefix and then the Shift_JIS bytes of text, the format GetFileString
        /// reads back. Memo text gets a four-byte int prefix and other text a one-byte prefix. That
        /// checked cast throws OverflowException above 255 bytes, so 128 two-byte characters (256
        /// bytes) cannot be stored as ordinary text. For "" the prefix is 0 and no bytes follow.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        static void PutFileString(int fileNum, string text, bool memoType = false)
        {
            if (memoType)
            {
                int dataLength = GetShiftJISLength(text);
                FileSystem.FilePut(fileNum, dataLength);
            }
            else
            {
                byte dataLength = checked((byte)GetShiftJISLength(text));
                FileSystem.FilePut(fileNum, dataLength);
            }
            // The byte array is written without a descriptor, so the file holds only the raw bytes
            // the prefix counts.
            FileSystem.FilePut(fileNum, _sjisEnc.GetBytes(text));
        }

        /// <summary>
        /// データを書き込む。書き込みに失敗した場合は false を返す。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static bool Save(DaoDatabase database, string filePath)
        {
            // Writes the database to filePath + ".tmp" and copies it over filePath only when every
            // item was written, so an existing file stays untouched until then. It returns false
            // without an exception when a value's data type has no payload rule. Any exception
            // raised while writing is rethrown after the temporary file is closed and removed.
            bool retunValue = false;

            int fileNum = 0;
            bool dataWriteError = false;
            Exception ex = null;
            //書き込みが完了するまで、同名のファイルは残しておく。
            string writingFilePath = filePath + ".tmp";

            //同名の書き込み中ファイルが存在していたら、削除する。
            if (File.Exists(writingFilePath))
            {
                try
                {
                    // A leftover temporary file is removed; if deletion fails the error is
                    // ignored, and the open below decides whether writing can proceed.
                    File.Delete(writingFilePath);
                }
                catch (Exception) { }
            }

            //書き込み用で開く
            fileNum = FileSystem.FreeFile();
            // This open sits outside the try, so a failure here throws straight to the caller,
            // skipping the cleanup below.
            FileSystem.FileOpen(fileNum, writingFilePath, OpenMode.Binary, OpenAccess.Write);
            try
            {
            //ヘッダー書き込み
            //DaoのHeaderにないので。InformationTable から情報を取得する
            DaoTable tableInformation = database.Tables["Information"];
            // The header comes from the first row of the "Information" table; if these lookups
            // throw, the exception is caught below like any write error.
            PutFileString(fileNum, tableInformation.Rows[0].GetValueString(tableInformation.Fields["AppName"]));
            PutFileString(fileNum, tableInformation.Rows[0].GetValueString(tableInformation.Fields["Version"]));
            PutFileString(fileNum, tableInformation.Rows[0].GetValueString(tableInformation.Fields["Name"]));
            tableInformation = null;
            //テーブル数
            FileSystem.FilePut(fileNum, checked((short)database.Tables.Count));
            //主キーのインデックス名
            string primaryIndexName = "";
            // Each table is written as name, index count, indexes, field count, field definitions,
            // row count and rows, the order Load reads them.
            foreach (var daoTable in database.Tables)
            {
                primaryIndexName = "";
                // テーブル定義
                PutFileString(fileNum, daoTable.Name);
                // インデックス数
                FileSystem.FilePut(fileNum, checked((byte)daoTable.Indexes.Count));
                // The primary index is written first because Load marks the first index it reads
                // as primary; only the first index with Primary set is written here.
                foreach (var daoIndex in daoTable.Indexes)
                {
                    if (daoIndex.Primary)
                    {
                        //主キーのインデックスは、１番目に定義する必要がある
                        //次のために、名前を記憶しておく
                        primaryIndexName = daoIndex.Name;
                        WriteIndex(fileNum, daoIndex);
                        break;
                    }
                }
                //残りのインデックスを定義する
                foreach (var daoIndex in daoTable.Indexes)
                {
                    // The primary is excluded by name; when no index is primary, primaryIndexName
                    // stays "" and the indexes are written here in collection order.
                    if (daoIndex.Name != primaryIndexName)
                        WriteIndex(fileNum, daoIndex);
                }
                //フィールド数
                FileSystem.FilePut(fileNum, checked((short)daoTable.Fields.Count));
                foreach (var daoField in daoTable.Fields)
                {
                    PutFileString(fileNum, daoField.Name);
                    // Attributes and Size are written as ints and DataType as a short, the widths
                    // Load reads back.
                    FileSystem.FilePut(fileNum, daoField.Attributes);
                    FileSystem.FilePut(fileNum, (short)daoField.DataType);
                    FileSystem.FilePut(fileNum, daoField.Size);
                }
                FileSystem.FilePut(fileNum, daoTable.Rows.Count);
                foreach (var daoRow in daoTable.Rows)
                {
                    foreach (var daoField in daoTable.Fields)
                    {
                        object value = daoRow.GetValue(daoField);
                        // A null value is stored as indicator 0 with no payload.
                        if (value == null)
                        {
                            FileSystem.FilePut(fileNum, (byte)0);
                        }
                        else
                        {
                            // The indicator starts at 1 (payload follows) and drops to 2 when the
                            // value is empty or zero. Load turns indicator 2 back into the type's
                            // default without reading bytes, so a Long 0 or a Boolean false takes
                            // one byte in total.
                            byte nullIndicate = 1;
                            switch (daoField.DataType)
                            {
                                case DaoDataTypes.dbDate:
                                case DaoDataTypes.dbText:
                                case DaoDataTypes.dbMemo:
                                    if (value.ToString().Length == 0)
                                    {
                                        nullIndicate = 2;
                                    }
                                    break;
                                case DaoDataTypes.dbBoolean:
                                    if (Conversions.ToBoolean(value) == false)
                                    {
                                        nullIndicate = 2;
                                    }
                                    break;
                                default:
                                    // Every type not listed above is compared as a number, so 0,
                                    // 0.0 or a Single 0 all map to indicator 2.
                                    if (Conversions.ToDouble(value) == 0)
                                    {
                                        nullIndicate = 2;
                                    }
                                    break;
                            }
                            // The indicator is written as one byte per field per row.
                            FileSystem.FilePut(fileNum, nullIndicate);
                            if (nullIndicate == 1)
                            {
                                switch (daoField.DataType)
                                {
                                    case DaoDataTypes.dbLong: //Long    4バイト
                                        {
                                            FileSystem.FilePut(fileNum, Conversions.ToInteger(value));
                                            //書き込み終わり
                                            break;
                                        }
                                    case DaoDataTypes.dbDouble: //Double  8バイト
                                        {
                                            FileSystem.FilePut(fileNum, Conversions.ToDouble(value));
                                            break;
                                        }
                                    case DaoDataTypes.dbBoolean: //Boolean 1バイト
                                        {
                                            // Boolean true is stored as byte 1; false never
                                            // reaches here because it already became indicator 2.
                                            FileSystem.FilePut(fileNum, Conversions.ToBoolean(value) ? (byte)1 : (byte)0);
                                            break;
                                        }
                                    case DaoDataTypes.dbText: //Text   可変長の文字列
                                        {
                                            PutFileString(fileNum, value.ToString());
                                            break;
                                        }
                                    case DaoDataTypes.dbMemo: //RichEdit 可変長の文字列
                                        {
                                            // Memo text takes the four-byte prefix, so unlike
                                            // dbText it is not limited to 255 Shift_JIS bytes.
                                            PutFileString(fileNum, value.ToString(), memoType: true);
                                            break;
                                        }
                                    case DaoDataTypes.dbDate: //Date   8バイト
                                        {
                                            //ここが一番毒々しいな
                                            //不正な日時データに対する対応が必要。
                                            DateTime valueTime = DateTime.MinValue;
                                            // Values not recognized as a date are written as OA
                                            // date 0 instead of stopping the save.
                                            if (Information.IsDate(value))
                                                valueTime = Conversions.ToDate(value);
                                            else
                                                valueTime = DateTime.FromOADate(0);
                                            string text = "";
                                            // The fractional part of the OA value is the time of
                                            // day. A value of 10.0 equals its integer part and is
                                            // written with the date only, while 10.25 (six hours)
                                            // is written with the time. In these custom formats
                                            // "/" becomes the current culture's date separator.
                                            if (valueTime.ToOADate() == Conversion.Int(valueTime.ToOADate()))
                                            {
                                                //時刻なし
                                                text = valueTime.ToString("yyyy/MM/dd");
                                            }
                                            else
                                            {
                                                text = valueTime.ToString("yyyy/MM/dd HH:mm:ss");
                                            }
                                            PutFileString(fileNum, text);
                                            break;
                                        }
                                    case DaoDataTypes.dbInteger: //Integer 2バイト
                                        {
                                            // Conversions.ToShort throws for values outside the
                                            // short range, which ends the write through the catch
                                            // below.
                                            FileSystem.FilePut(fileNum, Conversions.ToShort(value));
                                            break;
                                        }
                                    case DaoDataTypes.dbSingle: //Single  4バイト
                                        {
                                            FileSystem.FilePut(fileNum, Conversions.ToSingle(value));
                                            break;
                                        }
                                    case DaoDataTypes.dbByte: //Byte    1バイト
                                        {
                                            FileSystem.FilePut(fileNum, Conversions.ToByte(value));
                                            break;
                                        }
                                    default:
                                        {
                                            //ここには流れてこないはず？
                                            dataWriteError = true;
                                            break;
                                        }
                                }
                                // dataWriteError breaks out of the field, row and table loops in
                                // turn, so nothing more is written and Save returns false.
                                if (dataWriteError) break;
                            }
                        }
                    }
                    if (dataWriteError) break;
                }
                if (dataWriteError) break;
            }
            }
            catch (Exception exKey) { ex = exKey; }
            // The file is closed on success and on failure, before the temporary file is copied or
            // deleted.
            FileSystem.FileClose(fileNum);

            // Copy with overwrite replaces filePath and the temporary file is then removed; an
            // exception from Copy or Delete here is not caught and reaches the caller.
            if (dataWriteError == false && ex == null)
            {
                //正常にファイルへの書き込みが完了した場合、同名のファイルと置き換える
                File.Copy(writingFilePath, filePath, true);
                File.Delete(writingFilePath);
                retunValue = true;
            }
            else
            {
                //エラー発生時は処理結果ファイルを削除する
                try
                {
                    // Cleanup failures are swallowed so that the write exception, if any, is the
                    // one the caller sees.
                    if (File.Exists(writingFilePath))
                    {
                        File.Delete(writingFilePath);
                    }
                }
                catch (Exception)
                {
                    //エラーが発生しても無視する
                }

                //エラー発生時に何か送出されていた場合
                if (ex != null)
                {
                    //例外を送出する
                    throw ex;
                }
            }

            // True after a complete write; false when dataWriteError stopped the write without an
            // exception.
            return retunValue;
        }


        /// <summary>
        /// Writes one index as its name, a checked short count of its fields and, per field, its
        /// name and a one-byte flag (1 descending, 0 ascending), the record layout Load reads in
        /// its index loop.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        static void WriteIndex(int fileNum, DaoIndex daoIndex)
        {
            PutFileString(fileNum, daoIndex.Name);
            FileSystem.FilePut(fileNum, checked((short)daoIndex.Fields.Count));
            foreach (var indexField in daoIndex.Fields)
            {
                PutFileString(fileNum, indexField.Name);
                FileSystem.FilePut(fileNum, indexField.Descending ? (byte)1 : (byte)0);
            }
        }
    }
}
