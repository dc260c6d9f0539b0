using Autodesk.Revit.DB;
using AlriDex.Common;
using System;

namespace AlriDex.Revit.Model
{
    /// <summary>
    /// パラメーター値インターフェース
    /// </summary>
    public interface IParameterValue : IEntityKey<Guid>
    {
        /// <summary>
        /// パラメータ―
        /// </summary>
        IParameter Parameter { get; }

        /// <summary>
        /// 値を取得する
        /// </summary>
        /// <param name="element">対象要素</param>
        /// <returns></returns>
        object GetValue(Element element);

        /// <summary>
        /// 値を設定する
        /// </summary>
        /// <param name="element">対象要素</param>
        /// <param name="value">値</param>
        /// <returns></returns>
        bool SetValue(Element element, Object value);
    }
}
