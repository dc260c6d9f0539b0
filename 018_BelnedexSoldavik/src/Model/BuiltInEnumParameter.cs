using System;
using Autodesk.Revit.DB;

namespace AlriDex.Revit.Model
{
    /// <summary>
    /// Revit のビルトイン パラメータで特定するパラメータです。
    /// </summary>
    public class BuiltInEnumParameter : IParameter
    {
        private readonly BuiltInParameter builtInParameter;

        /// <summary>
        /// 指定したキーで初期化します。
        /// </summary>
        /// <param name="key">パラメータの一意キー</param>
        /// <param name="builtInParameter">ビルトイン パラメータ</param>
        /// <param name="name">パラメータの名称</param>
        public BuiltInEnumParameter(Guid key, BuiltInParameter builtInParameter, string name)
        {
            Key = key;
            this.builtInParameter = builtInParameter;
            Name = name;
        }

        /// <summary>
        /// パラメータの一意キーを返します。
        /// </summary>
        public Guid Key { get; }

        /// <summary>
        /// Revitが管理するオブジェクト (ビルトイン パラメータ) を返します。
        /// </summary>
        public object RevitKey => builtInParameter;

        /// <summary>
        /// パラメータの名称を返します。
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// 指定したエレメントからパラメータを取得します。
        /// </summary>
        /// <param name="element">パラメータを取得するエレメント</param>
        /// <returns>指定したエレメントのパラメータ (無い場合はnull)</returns>
        public Parameter GetRevitParameter(Element element)
        {
            return element?.get_Parameter(builtInParameter);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
