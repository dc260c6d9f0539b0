using System.Collections.Generic;
using Belnedex.Utilities;

namespace AlriDex.Common
{
    /// <summary>
    /// 文字列中の数字を数値として比較する（室番号の並べ替え用）
    /// </summary>
    public class CompareNumber : IComparer<string>
    {
        /// <summary>
        /// 比較
        /// </summary>
        public int Compare(string x, string y)
        {
            return TextTools.CompareNumberTo(x, y);
        }
    }
}
