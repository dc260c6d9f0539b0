using Autodesk.Revit.DB;
using AlriDex.Common;
using System;

namespace AlriDex.Revit.Model
{
    /// <summary>
    /// エレメントから名前でパラメータを取得する処理が定義されている <see cref="IParameter"/> の実装クラスです。
    /// </summary>
    public class NameParameter : IParameter, IEntityKey<object>
    {
        /// <summary>
        /// 指定したパラメータ名でパラメータを取得するインスタンスを初期化します。
        /// </summary>
        /// <param name="key">名前</param>
        /// <param name="name">名前</param>
        public NameParameter(string key, string name)
        {
            // Only Key is used for the lookup. Name is used only for display through ToString.
            Key = key;
            Name = name;
        }

        /// <summary>
        /// 名前を取得します。
        /// </summary>
        public object Key { get; }

        /// <summary>
        /// 名前を取得します。
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// 単位のUidを取得します。
        /// </summary>
        public Guid UnitUid { get; }

        /// <summary>
        /// エレメントから名前でパラメータを取得します。
        /// </summary>
        /// <param name="element">エレメント。</param>
        /// <returns>取得したパラメータ。</returns>
        public Parameter GetRevitParameter(Element element)
        {
            // This matches by parameter name, so renaming the parameter or a localized name stops
            // the match. A null element returns null.
            return element?.LookupParameter(Key.ToString());
        }

        /// <summary>
        /// 名前を返します。
        /// </summary>
        /// <returns>文字列。</returns>
        public override string ToString()
        {
            return Name;
        }
    }
}
