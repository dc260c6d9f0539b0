/*
 * Static helpers that turn strings into numbers, dates, byte arrays and colors, and turn a few
 * values back into text. The string parsers share one rule: null, empty or all-blank input and
 * text that fails to parse both give the type's zero value instead of throwing. The color helpers
 * read integer ARGB values and VB6-style BGR values in decimal or "&H" form, and can pack a color
 * into one integer of hue, saturation and lightness.
 */
using System;
using System.Linq;
using System.Text;

namespace Belnedex.LicenseSetting.Utilitys
{
    /// <summary>
    /// 値型の相互変換を行うクラス
    /// </summary>
    public static class ConvertValue
    {
        /// <summary>
        /// 文字列からバイトを返す (失敗時は 0)
        /// </summary>
        /// <param name="s">...</param>
        /// <returns></returns>
        /// <remarks>引数が null または空文字や空白文字の場合は、0を返す</remarks>
        public static byte ToByte(string s)
        {
            byte value = 0;
            // TryParse leaves value at 0 on failure; example: "300" overflows a byte and gives 0,
            // while " 12 " parses as 12 because surrounding whitespace is allowed.
            if (s != null && s.Trim().Length != 0) {
                byte.TryParse(s, out value);
            }
            return value;
        }

        /// <summary>
        /// 文字列から16ビット整数を返す (失敗時は 0)
        /// </summary>
        /// <param name="s">...</param>
        /// <returns></returns>
        /// <remarks>引数が null または空文字や空白文字の場合は、0を返す</remarks>
        public static short ToShort(string s)
        {
            short value = 0;
            if (s != null && s.Trim().Length != 0) {
                short.TryParse(s, out value);
            }
            return value;
        }

        /// <summary>
        /// 文字列から整数を返す (失敗時は 0)
        /// </summary>
        /// <param name="s">...</param>
        /// <returns></returns>
        /// <remarks>引数が null または空文字や空白文字の場合は、0を返す</remarks>
        public static int ToInt(string s)
        {
            int value = 0;
            if (s != null && s.Trim().Length != 0) {
                // Example: "12.5" isn't an integer, so ToInt returns 0, and values outside the int
                // range also give 0.
                int.TryParse(s, out value);
            }
            return value;
        }

        /// <summary>
        /// 文字列から符号なし整数を返す (失敗時は 0)
        /// </summary>
        /// <param name="s">...</param>
        /// <returns></returns>
        /// <remarks>引数が null または空文字や空白文字の場合は、0を返す</remarks>
        public static uint ToUInt(string s)
        {
            uint value = 0;
            if (s != null && s.Trim().Length != 0) {
                uint.TryParse(s, out value);
            }
            return value;
        }

        /// <summary>
        /// 文字列から10進数を返す (失敗時は 0)
        /// </summary>
        /// <param name="s">...</param>
        /// <returns></returns>
        /// <remarks>引数が null または空文字や空白文字の場合は、0を返す</remarks>
        public static decimal ToDecimal(string s)
        {
            decimal value = 0;
            if (s != null && s.Trim().Length != 0) {
                // Parsing follows the current culture, so the accepted decimal separator depends
                // on it.
                decimal.TryParse(s, out value);
            }
            return value;
        }

        /// <summary>
        /// 文字列から単精度浮動小数点数を返す (失敗時は 0)
        /// </summary>
        /// <param name="s">...</param>
        /// <returns></returns>
        /// <remarks>引数が null または空文字や空白文字の場合は、0を返す</remarks>
        public static float ToSingle(string s)
        {
            float value = 0;
            if (s != null && s.Trim().Length != 0) {
                float.TryParse(s, out value);
            }
            return value;
        }

        /// <summary>
        /// 文字列から倍精度浮動小数点数を返す (失敗時は 0)
        /// </summary>
        /// <param name="s">...</param>
        /// <returns></returns>
        /// <remarks>引数が null または空文字や空白文字の場合は、0を返す</remarks>
        public static double ToDouble(string s)
        {
            double value = 0;
            if (s != null && s.Trim().Length != 0) {
                double.TryParse(s, out value);
            }
            return value;
        }

        /// <summary>
        /// 文字列からブール値を返す (失敗時は false)
        /// </summary>
        /// <param name="s">...</param>
        /// <returns></returns>
        /// <remarks>引数が null または空文字や空白文字の場合は、falseを返す</remarks>
        public static bool ToBool(string s)
        {
            bool value = false;
            if (s != null && s.Trim().Length != 0) {
                // Only "true" or "false" in any case parse; "1" or "yes" give false.
                bool.TryParse(s, out value);
            }
            return value;
        }

        /// <summary>
        /// 文字列をDateTime値に変換して返す
        /// </summary>
        /// <param name="s">...</param>
        /// <returns></returns>
        /// <remarks>引数が null または空文字や空白文字の場合は、デフォールトインスタンスを返す</remarks>
        public static DateTime ToDate(string s)
        {
            // A default DateTime is DateTime.MinValue, which is also what a failed parse leaves.
            DateTime value = new DateTime();
            if (s != null && s.Trim().Length != 0) {
                DateTime.TryParse(s, out value);
            }
            return value;
        }

        /// <summary>
        /// Byte配列 => 16進数表記テキスト
        /// </summary>
        /// <param name="values">Byte配列</param>
        /// <returns></returns>
        public static string ToHexText(byte[] values)
        {
            StringBuilder sb = new StringBuilder(values.Length * 2);
            for (int i = 0; i <= values.Length - 1; i++) {
                // Two uppercase hex digits per byte, e.g. {0x0A, 0xFF} gives "0AFF".
                sb.Append(values[i].ToString("X02"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 16進数表記テキスト => Byte配列
        /// </summary>
        /// <param name="hexText">16進数 表記データのテキスト</param>
        /// <returns></returns>
        public static byte[] ToBytes(string hexText)
        {
            byte[] bytes = new byte[0];
            // Input needs an even number of hex digits, and each pair becomes one byte, e.g.
            // "0AFF" gives {0x0A, 0xFF}; a string shorter than 2 gives an empty array, and a pair
            // that isn't hex makes Convert.ToByte throw.
            if (hexText.Length >= 2) {
                bytes = new byte[hexText.Length / 2];
                int j = 0;
                for (int i = 0; i <= hexText.Length - 1; i += 2) {
                    bytes[j] = System.Convert.ToByte(hexText.Substring(i, 2), 16);
                    j += 1;
                }
            }
            return bytes;
        }

        /// <summary>
        /// .NET Frameworkの SystemColors から Color への変換
        /// 文字列をSystem.Drawing.Color値に変換して返す
        /// </summary>
        /// <param name="s">...</param>
        /// <returns></returns>
        /// <remarks>引数が null または空文字や空白文字の場合は、Emptyを返す</remarks>
        public static System.Drawing.Color ToColor(string s)
        {
            System.Drawing.Color color = System.Drawing.Color.Empty;
            if (s != null && s.Trim().Length != 0) {
                int colorInt = ToInt(s);
                // 0 means unset and maps to Color.Empty; other integers are read as 0xAARRGGBB, so
                // "-16777216" (0xFF000000) is opaque black and "16711680" (0x00FF0000) is fully
                // transparent red.
                if (colorInt != 0) {
                    color = System.Drawing.Color.FromArgb(colorInt);
                }
            }
            return color;
        }

        /// <summary>
        /// .NET Frameworkの SystemColors から Color への変換
        /// 整数をSystem.Drawing.Color値に変換して返す
        /// </summary>
        /// <param name="colorInt">色の整数</param>
        /// <returns></returns>
        /// <remarks>引数が 0 の場合は、Emptyを返す</remarks>
        public static System.Drawing.Color ToColor(int colorInt)
        {
            System.Drawing.Color color = System.Drawing.Color.Empty;
            if (colorInt != 0) {
                color = System.Drawing.Color.FromArgb(colorInt);
            }
            return color;
        }

        /// <summary>
        /// VB6(VBA) の &H00FFFFFF& スタイル (Long:BGR値（16進表記）) から
        /// Colorへ変換にする。
        /// </summary>
        /// <param name="s">...</param>
        /// <returns></returns>
        public static System.Drawing.Color VB6ToColor(string s)
        {
            System.Drawing.Color color = System.Drawing.Color.Empty;
            //空ならば無条件でEmptyを返す
            if (s != null && s.Trim().Length != 0) {
                //整数に変換
                int colorInt = ConvertValue.ToInt(s);
                // Plain decimal text was already converted above. Text starting with "&H" is
                // parsed again as hex after the prefix and any trailing "&" are dropped, e.g.
                // "&H0000FF&" gives 255; a failed hex parse leaves 0.
                string t = s.Trim();
                if (t.StartsWith("&H", StringComparison.OrdinalIgnoreCase)) {
                    int.TryParse(t.Substring(2).TrimEnd('&'), System.Globalization.NumberStyles.HexNumber, null, out colorInt);
                }
                // Negative values give Color.Empty; 0, unlike in ToColor, becomes opaque black.
                if (colorInt >= 0) {
                    string sc = colorInt.ToString("X06");
                    // Pure white "FFFFFF" is turned into black before the split.
                    if (sc == "FFFFFF") {
                        sc = "000000";
                    }
                    // The six digits are BBGGRR, so the variables named r and b actually hold blue
                    // and red, and FromArgb receives them as red, green, blue; example: 255 gives
                    // "0000FF", which becomes red 255, green 0, blue 0.
                    int r = System.Convert.ToInt32(sc.Substring(0, 2), 16);
                    int g = System.Convert.ToInt32(sc.Substring(2, 2), 16);
                    int b = System.Convert.ToInt32(sc.Substring(4, 2), 16);
                    color = System.Drawing.Color.FromArgb(b, g, r);
                }
            }
            return color;
        }

        /// <summary>
        /// 文字列の書式設定
        /// </summary>
        /// <param name="s">書式設定したい文字列</param>
        /// <param name="formatStr">書式設定文字</param>
        /// <returns></returns>
        public static string Format(string s, string formatStr)
        {
            string formattedString = "";
            if (s != null && s.Trim().Length != 0) {
                // Non-numeric text formats as 0, e.g. Format("abc", "0") gives "0"; blank input
                // gives "" without formatting.
                formattedString = ConvertValue.ToDecimal(s).ToString(formatStr);
            }
            return formattedString;
        }

        /// <summary>
        /// 配列要素 => 連結された一つの文字列
        /// </summary>
        /// <param name="values">配列</param>
        /// <param name="separator">区切り文字</param>
        /// <returns></returns>
        public static string ToString(Array values, string separator)
        {
            string s = "";
            for (int i = 0; i <= values.Length - 1; i++) {
                // Each element is prefixed with the separator and the leading one is cut off
                // afterwards, e.g. {1, 2, 3} with ", " builds ", 1, 2, 3" and returns "1, 2, 3";
                // an empty array gives "".
                s = s + separator + values.GetValue(i).ToString();
            }
            if (s.Length != 0) {
                s = s.Substring(separator.Length);
            }
            return s;
        }

        /// <summary>
        /// "1,2,3つ……"という文字列を数値配列へ変換して返す
        /// </summary>
        /// <param name="text">文字列</param>
        /// <param name="separator">区切り文字</param>
        /// <returns></returns>
        public static int[] ToIntArray(string text, string separator)
        {
            int[] intArrays = new int[0];

            // Empty pieces are dropped and pieces that can't be parsed become 0, e.g. "1,,x,3"
            // with "," gives {1, 0, 3}.
            string[] ns = text.Split(new string[] { separator }, 
                                     StringSplitOptions.RemoveEmptyEntries);
            if (ns.Length != 0) {
                intArrays = new int[ns.Length];
                int j = 0;
                foreach (string cns in ns) {
                    intArrays[j] = ConvertValue.ToInt(cns);
                    j += 1;
                }
            }
            return intArrays;
        }

        /// <summary>
        /// 色をカラーダイアログで使う 値へ変換する
        /// </summary>
        /// <param name="color">...</param>
        /// <returns></returns>
        public static int ToHSL(System.Drawing.Color color)
        {
            int r = color.R;
            int g = color.G;
            int b = color.B;
            int h = 0;
            int s = 0;
            int delta = 0;
            int cmax = 0;
            int cmin = 0;

            cmax = System.Math.Max(r, g);
            cmax = System.Math.Max(cmax, b);

            cmin = System.Math.Min(r, g);
            cmin = System.Math.Min(cmin, b);


            // Lightness is the mean of the largest and smallest channel on the 0 to 255 scale,
            // rounded down.
            int l = (cmax + cmin) / 2; // 輝度

            delta = cmax - cmin;

            //delta=0 は彩度０、色相輝度は0値なので処理しない
            if (delta != 0)
            {
                // 彩度計算
                if ((cmax + cmin) <= 255)
                {
                    // Saturation divides delta by max+min when lightness is in the lower half and
                    // by 510 minus that sum otherwise, scaled to 0 to 255.
                    s = delta * 255 / (cmax + cmin);
                }
                else
                {
                    s = delta * 255 / (2 * 255 - (cmax + cmin));
                }

                // 色相計算
                if (r == cmax)
                {
                    // Hue is first kept in sixths of the circle times 256 so that integer division
                    // keeps precision; when channels tie for the maximum, red is checked first.
                    h = (g - b) * 256 / delta;
                }
                else if (g == cmax)
                {//(g ≧ 0), (max=g)のとき:   h = (b – r)/delta + 2
                    h = 2 * 256 + (b - r) * 256 / delta;
                }
                else if (b == cmax)
                {//(r, g ≧ 0), (max=b)のとき:  h = (r – g)/delta + 4
                    h = 4 * 256 + (r - g) * 256 / delta;
                }

                // Multiplying by 60 gives degrees times 256; a negative result is wrapped by a
                // full turn, and dividing by 360 maps it to 0 to 255. Example: green (0,255,0)
                // gives 512, then 30720, then 85; magenta (255,0,255) gives -256, then -15360,
                // wrapped to 76800, then 213.
                h = h * 60;
                if (h < 0)
                {
                    h = h + 360 * 256;
                }
                h = h / 360; // 色相(0～255)に正規化
            }
            h = h & 0xFF;
            s = s & 0xFF;
            // Packs lightness, saturation and hue into bytes 2, 1 and 0; pure red gives l 127, s
            // 255 and h 0, so 0x7FFF00, while a gray has delta 0 and carries only lightness.
            return (l & 0xFF) * 0x10000 + (s & 0xFF) * 0x100 + h;

        } //ColorToHSL

    } //class ConvertValue
}
