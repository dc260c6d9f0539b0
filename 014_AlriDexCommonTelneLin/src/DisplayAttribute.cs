/*
 * Attribute carrying only a settable display Name for the member it marks.
 */
using System;

namespace AlriDex.Common
{
    /// <summary>
    /// クラスプロパティの表示ツール属性クラス
    /// </summary>
    public class DisplayAttribute : Attribute
    {
        public string Name
        {
            get;
            set;
        }
    }
}
