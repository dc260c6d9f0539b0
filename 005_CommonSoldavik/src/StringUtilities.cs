/*
 * Helpers for strings: width-aware padding, message formatting with numbered placeholders,
 * null-or-empty checks for any value, bounded substrings, and enum display names. Every method is
 * static and keeps no state, so calls can come in any order.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;

namespace AlriDex.Common
{
    /// <summary>
    /// 共通メソッド：文字列
    /// </summary>
    public static class StringUtilities
    {
        /// <summary>
        /// 文字列を右づめで敷き詰める。（全角半角対策）
        /// </summary>
        /// <param name="str"></param>
        /// <param name="totalWidth"></param>
        /// <returns></returns>
        public static string PadRight(string str, int totalWidth)
        {
            if (str == null)
            {
                return "";
            }

            // The byte count in the configured encoding measures display width: a character that
            // encodes to two bytes counts as two columns.
            var byteLen = Encoding.GetEncoding(CommonParams.メッセージ_文字コード_Shift_JIS).GetByteCount(str);
            var len = str.Length;
            // Example: 3 characters taking 5 bytes with totalWidth 10 give 10 + (3 - 5) = 8, so
            // three padding spaces bring the text to 10 bytes.
            totalWidth = totalWidth + (len - byteLen);
            // The width is clamped at zero, and string.PadRight returns the text unchanged when
            // the width is not above its length.
            totalWidth = Math.Max(0, totalWidth);

            return str.PadRight(totalWidth);
        }

        /// <summary>
        /// メッセージを取得する（現在[日本語]のみ）
        /// <remarks>Multi-languageが必要なら関数を追加しよう。</remarks>
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        public static string GetMessage(this string format, params string[] args)
        {
            return GetJPMessage(format, args);
        }

        /// <summary>
        /// メッセージを取得する（[日本語]）
        /// </summary>
        /// <returns>The message.</returns>
        /// <param name="format">Format.</param>
        public static string GetJPMessage(string format, params string[] args)
        {
            // Uses composite format slots such as {0}, and string.Format throws FormatException
            // when a slot index has no matching argument.
            return string.Format(format, args);
        }

        /// <summary>
        /// メッセージを（可変）
        /// </summary>
        /// <returns>置換したメッセージ.</returns>
        /// <param name="msg">メッセージ.</param>
        /// <param name="words">置換したい単語.</param>
        public static string GetFormatAryMessage(string msg, params string[] words)
        {
            if (words == null)
            {
                return msg;
            }

            // Placeholders are numbered from 1 with two digits: "%s01 of %s02" with words "a" and
            // "b" gives "a of b"; a 100th word would look for "%s100".
            int cnt = 1;
            foreach (var word in words)
            {
                msg = msg.Replace(string.Format("%s{0:D2}", cnt), word);
                cnt++;
            }

            return msg;
        }

        /// <summary>
        /// Nullまたは空文字の判定を行う。
        /// </summary>
        /// <returns>nullまたは空文字の場合trueを返す。それ以外の場合false.</returns>
        /// <param name="value">判定を行いたい文字列.</param>
        public static bool IsNullOrEmpty(object value)
        {
            bool result = false;
            if (value != null)
            {
                // A boxed bool? is either a plain bool or null, so false counts as empty and true
                // as filled.
                if (value is bool || value is bool?)
                {
                    bool b = false;
                    bool.TryParse(value.ToString(), out b);
                    result = !b;
                }
                else
                {
                    // Every other value uses its ToString text, so 0 or a blank space is not
                    // empty.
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
        /// 対象の文字列の任意のインデックスから長さ分文字列を取得する。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string Substring(string value, int startIndex, int length)
        {
            string result = value;
            if (startIndex < 0 || value == null)
            {
                return null;
            }

            // When startIndex exceeds the length, the value comes back unchanged rather than
            // empty.
            if (startIndex <= value.Length)
            {
                // The length is capped at the characters that remain: "abcdef" with start 4 and
                // length 10 gives "ef", and start 6 gives "".
                result = value.Substring(startIndex, Math.Min(length, value.Length - startIndex));
            }

            return result;
        }

        /// <summary>
        /// <see cref="DisplayAttribute"/>で表示名を定義している場合は表示名、<br />
        /// 表示名が定義されていない場合は該当するEnum値を返します。<br />
        /// </summary>
        /// <typeparam name="TEnum">Enum型</typeparam>
        /// <param name="value">Enumの値</param>
        /// <returns>表示名</returns>
        ///
        /// <example>
        /// 以下の様なEnum型がある場合
        /// <code>
        /// enum TestEnum
        /// {
        ///     [Display(Name = "表示名定義")]
        ///     TestEnum,
        ///     Test1
        /// }
        /// </code>
        /// 以下の様にDisplayNameメソッドを使用することで表示名を取得可能です。
        /// <code>
        /// TestEnum eValue1 = TestEnum.TestEnum;
        /// TestEnum eValue2 = TestEnum.Test1;
        /// string TestEnumName = eValue1.DisplayName(); // "表示名定義"
        /// string Test1Name = eValue2.DisplayName(); // "Test1"
        /// </code>
        /// </example>
        public static string DisplayName<TEnum>(this TEnum value)
            where TEnum : struct
        {
            string result = null;

            // Looks up the public field named by the value, then reads its DisplayAttribute
            // without searching inherited attributes.
            var attributes = value.GetType()
                                  .GetField(value.ToString())
                                  .GetCustomAttributes(typeof(System.ComponentModel.DataAnnotations.DisplayAttribute), false) as System.ComponentModel.DataAnnotations.DisplayAttribute[];

            if (attributes != null && attributes.Any())
            {
                // Only the first attribute's Name is used, and that Name may itself be null.
                result = attributes[0].Name;
            }
            else
            {
                result = Enum.GetName(typeof(TEnum), value);
            }

            return result;
        }
    }
}
