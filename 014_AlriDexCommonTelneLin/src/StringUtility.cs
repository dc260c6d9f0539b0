/*
 * String helpers pad text that mixes full-width characters, fill message templates, convert text
 * to and from Deflate-compressed Base64, and check, cut or name values. The compression pair is
 * symmetric: one side encodes, deflates and Base64-encodes, and the other reverses each step, so
 * both sides must use the same encoding. The Try variants wrap both through ExceptionUtility.Try.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace AlriDex.Common
{
    /// <summary>
    /// 文字列に関するユーティリティです。
    /// </summary>
    public static class StringUtility
    {
        /// <summary>
        /// 指定文字数になるまで右端に空白を追加した新しい文字列 T: 文字列を返します。
        /// </summary>
        /// <param name="str">対象となる文字列。</param>
        /// <param name="totalWidth">
        /// 結果の文字列の合計文字数。
        /// これが this インスタンスの長さより小さい場合は、this インスタンスと同じ値が返されます。
        /// </param>
        /// <returns></returns>
        public static string PadRight(string str, int totalWidth)
        {
            if (str == null) return "";

            //日本語多バイト文字を含む場合、正しくパディングでない（正常に出力されない）ため、文字数＋日本語多バイト文字で調整する。
            var byteCount = System.Text.Encoding.GetEncoding(CommonParams.メッセージ_文字コード_Shift_JIS).GetByteCount(str);
            var moji = str.Length;
            // Subtracts one column for each extra byte the encoding needs, so padding follows byte
            // width rather than character count. If each full-width character takes two bytes,
            // "あいう" (3 characters, 6 bytes) with totalWidth 10 gives a width of 7, which adds four
            // spaces so the result spans ten byte columns.
            totalWidth = totalWidth + (moji - byteCount);
            // Clamps at zero because String.PadRight throws on a negative width. A string already
            // wider than the target comes back unchanged.
            totalWidth = Math.Max(0, totalWidth);

            return str.PadRight(totalWidth);
        }

        /// <summary>
        /// 日本語メッセージとして、引数が与えられればそれに応じた文字列を作成します
        /// </summary>
        /// <param name="format">フォーマットを含む文字列。</param>
        /// <param name="args">書式設定対象の文字列</param>
        /// <returns></returns>
        public static string GetMessage(string format, params string[] args)
        {
            return GetJPMessage(format, args);
        }

        /// <summary>
        /// 日本語メッセージを指定したフォーマットで出力します。
        /// </summary>
        /// <param name="format">フォーマットを含む文字列。</param>
        /// <param name="args">書式設定対象の文字列</param>
        /// <returns></returns>
        public static string GetJPMessage(string format, params string[] args)
        {
            var str = format;
            // Typing the array as object[] passes each string as its own format argument, so
            // args[0] fills {0} and args[1] fills {1}. A placeholder index beyond the array makes
            // string.Format throw FormatException.
            object[] words = args;
            return string.Format(str, words);
        }

        /// <summary>
        /// %s01 ～ %s99 の文字列を引数で指定した文字列配列で置き換えます。
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="words"></param>
        /// <returns></returns>
        public static string GetFormatAryMessage(string msg, params string[] words)
        {
            string wordsAry = msg;

            if (words != null)
            {
                // Numbering starts at one and is written with two digits, so the first word
                // replaces every "%s01" and the second every "%s02". From the hundredth word on,
                // the token has three digits, such as "%s100".
                int index = 1;
                foreach (var word in words)
                {
                    // Replacements run in order over the growing result, so a word that itself
                    // contains a later token such as "%s02" gets replaced again in a later pass.
                    wordsAry = wordsAry.Replace(string.Format(@"%s{0:D2}", index), word);
                    index++;
                }
            }

            return wordsAry;
        }

        /// <summary>
        /// 文字列から圧縮Base64文字列を生成します。
        /// </summary>
        /// <param name="str">Stretching XMLデータ</param>
        /// <param name="encoding">文字コード</param>
        /// <returns>圧縮Base64文字列</returns>
        public static string Base64FromStringComp(string str, System.Text.Encoding encoding)
        {
            var bytes = (encoding ?? System.Text.Encoding.UTF8).GetBytes(str);
            
            var ms = new System.IO.MemoryStream();
            // leaveOpen is true so the memory stream stays readable after the Deflate stream
            // closes.
            var ds = new System.IO.Compression.DeflateStream(ms, System.IO.Compression.CompressionMode.Compress, true);

            ds.Write(bytes, 0, bytes.Length);
            // Closing flushes the final compressed block. Reading ms before this point would
            // return incomplete data.
            ds.Close();

            // InsertLineBreaks wraps the Base64 output every 76 characters, and
            // Convert.FromBase64String skips that whitespace when decoding.
            return Convert.ToBase64String(ms.ToArray(), Base64FormattingOptions.InsertLineBreaks);
        }

        /// <summary>
        /// 文字列から圧縮Base64文字列を生成します。
        /// </summary>
        /// <param name="str">Stretching XMLデータ</param>
        /// <returns>圧縮Base64文字列</returns>
        public static string Base64FromStringComp(string str)
        {
            return Base64FromStringComp(str, System.Text.Encoding.UTF8);
        }

        /// <summary>
        /// 【エラーなし】圧縮Base64文字列を返却値として生成します。
        /// </summary>
        /// <param name="str">Stretching XMLデータ</param>
        /// <param name="encoding">文字コード</param>
        /// <param name="compression">圧縮Base64文字列</param>
        public static bool TryBase64FromStringComp(
            string str, System.Text.Encoding encoding, ref string compression)
        {
            string setData = "";
            var result = ExceptionUtility.Try(
                () =>
                {
                    setData = Base64FromStringComp(str, encoding);
                }
            );

            // The caller's compression value is replaced only when ExceptionUtility.Try returns
            // true; on false it is left as it was.
            if (result) compression = setData;

            return result;
        }

        /// <summary>
        /// 【エラーなし】圧縮Base64文字列を返却値として生成します。
        /// </summary>
        /// <param name="str">Stretching XMLデータ</param>
        /// <param name="compression">圧縮Base64文字列</param>
        public static bool TryBase64FromStringComp(string str, ref string compression)
        {
            return TryBase64FromStringComp(str, System.Text.Encoding.UTF8, ref compression);
        }

        /// <summary>
        /// 圧縮Base64文字列から展開XMLデータを生成します。
        /// </summary>
        /// <param name="str"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string StringFromBase64Comp(string str, System.Text.Encoding encoding = null)
        {
            var enc = encoding ?? System.Text.Encoding.UTF8;
            // The input must be valid Base64, or a FormatException is thrown. It must hold raw
            // Deflate data with no zlib or GZip header, which is what Base64FromStringComp
            // produces.
            var ms = new System.IO.MemoryStream(Convert.FromBase64String(str));
            var resultStream = new System.IO.MemoryStream();
            var ds = new System.IO.Compression.DeflateStream(ms, System.IO.Compression.CompressionMode.Decompress);
            while (true)
            {
                // Copies the decompressed output one byte at a time until ReadByte returns -1 at
                // the end of the stream.
                int readSize = ds.ReadByte();
                if (readSize == -1)
                {
                    break;
                }
                resultStream.WriteByte((byte)readSize);
            }

            // Decoding with an encoding other than the one used for compression gives garbled
            // text.
            return enc.GetString(resultStream.ToArray());
        }

        /// <summary>
        /// 圧縮Base64文字列から展開データを取得します。
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string StringFromBase64Comp(string str)
        {
            // With a single argument, C# picks this overload over the one with an optional
            // parameter, and it forwards with UTF-8.
            return StringFromBase64Comp(str, System.Text.Encoding.UTF8);
        }

        /// <summary>
        /// 【エラーなし】圧縮Base64文字列から展開XMLデータを生成します。
        /// </summary>
        /// <param name="str">圧縮Base64文字列</param>
        /// <param name="encoding">文字コード</param>
        /// <param name="decompression">Stretching XMLデータ</param>
        public static bool TryStringFromBase64Comp(
            string str, System.Text.Encoding encoding, ref string decompression)
        {
            string setData = "";
            var result = ExceptionUtility.Try(
                () =>
                {
                    setData = StringFromBase64Comp(str, encoding);
                }
            );

            if (result) decompression = setData;

            return result;
        }

        /// <summary>
        /// 【エラーなし】圧縮Base64文字列から展開XMLデータを生成します。
        /// </summary>
        /// <param name="str">圧縮Base64文字列</param>
        /// <param name="decompression">Stretching XMLデータ</param>
        public static bool TryStringFromBase64Comp(string str, ref string decompression)
        {
            return TryStringFromBase64Comp(str, System.Text.Encoding.UTF8, ref decompression);
        }

        /// <summary>
        /// 空かどうかを調べます。
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty(object value)
        {
            var result = false;
            if (value != null)
            {
                //bool型の場合はfalseを空と判定する
                if (value is bool || value is bool?)
                {
                    var wkFlg = false;
                    bool.TryParse(value.ToString(), out wkFlg);

                    result = !wkFlg;
                }
                else
                {
                    // Other types count as empty only when ToString gives null or an empty string.
                    // Numeric zero gives "0" and so is not empty.
                    result = string.IsNullOrEmpty(value.ToString());
                }

            }
            else
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// 指定したvalueから開始位置から指定文字数分に入っている文字列を返します。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="startIndex">文字列の開始位置 0～</param>
        /// <param name="length">文字列の文字数</param>
        /// <returns></returns>
        public static string Substring(string value, int startIndex, int length)
        {
            var result = value;

            if (startIndex < 0 || value == null) return null;

            // For "abcdef" with startIndex 4 and length 10, the length is cut to the 2 remaining
            // characters, giving "ef". A startIndex equal to the length gives an empty string, and
            // a larger startIndex returns value unchanged. A negative length makes
            // String.Substring throw.
            if (startIndex <= value.Length)
            {
                result = value.Substring(startIndex, Math.Min(length, value.Length - startIndex));
            }

            return result;
        }

        /// <summary>
        /// Returns the Name of the DisplayAttribute on the enum member, or the member name when
        /// there is none. The field is looked up by value.ToString(), so a combined or undefined
        /// value finds no field and the call chain throws.
        /// </summary>
        public static string DisplayName<TEnum>(TEnum value)
            where TEnum : struct
        {
            string result = null;
            var attribute = value
                .GetType()
                .GetField(value.ToString())
                .GetCustomAttributes(typeof(DisplayAttribute), false)
                as DisplayAttribute[];
            if (attribute != null && attribute.Any())
            {
                // If the attribute's Name is unset, this returns null rather than the member name.
                result = attribute[0].Name;
            }
            else
            {
                result = Enum.GetName(typeof(TEnum), value);
            }

            return result;
        }
    }
}
