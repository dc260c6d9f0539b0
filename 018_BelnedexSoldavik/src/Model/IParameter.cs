using System;
using AlriDex.Common;

namespace AlriDex.Revit.Model
{
    /// <summary>
    /// Identified by its Guid key, kept apart from RevitKey, which is typed only as object.
    /// </summary>
    public interface IParameter : IEntityKey<Guid>
    {
        /// <summary>
        /// Revitが管理するオブジェクトを返します。
        /// </summary>
        object RevitKey { get; }

        /// <summary>
        /// パラメータの名称を返します。
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 指定したエレメントからパラメータを取得します。
        /// </summary>
        /// <param name="element">パラメータを取得するエレメント</param>
        /// <returns>指定したエレメントのパラメータ</returns>
        Autodesk.Revit.DB.Parameter GetRevitParameter(Autodesk.Revit.DB.Element element);
    }
}
