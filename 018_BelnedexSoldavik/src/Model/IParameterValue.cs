using System;
using AlriDex.Common;

namespace AlriDex.Revit.Model
{
    /// <summary>
    /// Not tied to one element: every check, read and write takes the element. SetValue returns
    /// false whenever no update was made, not only on failure.
    /// </summary>
    public interface IParameterValue : IEntityKey<Guid>
    {
        /// <summary>
        /// パラメータを返します。
        /// </summary>
        IParameter Parameter { get; }

        /// <summary>
        /// 指定したエレメントに対して、この値の有効状態を確認します。
        /// </summary>
        /// <param name="element">値を確認するエレメント</param>
        /// <returns>有効な場合はtrue 無効な場合はfalse</returns>
        bool IsValid(Autodesk.Revit.DB.Element element);

        /// <summary>
        /// 指定したエレメントの値を取得します。
        /// </summary>
        /// <param name="element">値を取得するエレメント</param>
        /// <returns>エレメントの値</returns>
        object GetValue(Autodesk.Revit.DB.Element element);

        /// <summary>
        /// 指定したエレメントに対して、値を設定します。
        /// </summary>
        /// <param name="element">値を設定するエレメント</param>
        /// <param name="value">設定する値</param>
        /// <returns>値の更新が行われた場合はtrue それ以外はfalse</returns>
        bool SetValue(Autodesk.Revit.DB.Element element, object value);
    }
}
