using System;

namespace Belnedex.Utilities
{
    /// <summary>
    /// 文字列操作を行うクラス
    /// </summary>
    public static class TextTools
    {
        /// <summary>
        /// 文字列中の数字部分を数値として比較します（"2" &lt; "10"）
        /// </summary>
        /// <param name="x">比較する文字列</param>
        /// <param name="y">比較する文字列</param>
        /// <returns>x が小さい場合は負、等しい場合は 0、大きい場合は正</returns>
        public static int CompareNumberTo(string x, string y)
        {
            if (x == null || y == null)
            {
                return x == null ? (y == null ? 0 : -1) : 1;
            }

            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    // 数字部分は先頭の 0 を除いた桁数、次に文字列で比較する
                    int si = i, sj = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    var nx = x.Substring(si, i - si).TrimStart('0');
                    var ny = y.Substring(sj, j - sj).TrimStart('0');
                    int result = nx.Length != ny.Length ? nx.Length.CompareTo(ny.Length) : string.CompareOrdinal(nx, ny);
                    if (result != 0)
                    {
                        return result;
                    }
                }
                else
                {
                    int result = x[i].CompareTo(y[j]);
                    if (result != 0)
                    {
                        return result;
                    }
                    i++;
                    j++;
                }
            }
            return (x.Length - i).CompareTo(y.Length - j);
        }
    }
}
