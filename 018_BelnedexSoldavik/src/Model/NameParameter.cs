using System;
using Autodesk.Revit.DB;

namespace AlriDex.Revit.Model
{
    /// <summary>
    /// パラメータ名で特定するパラメータです (ファミリ パラメータなど)。
    /// </summary>
    public class NameParameter : IParameter
    {
        private readonly string parameterName;

        /// <summary>
        /// 指定したキーで初期化します。
        /// </summary>
        /// <param name="key">パラメータの一意キー</param>
        /// <param name="name">パラメータの名称</param>
        /// <param name="parameterName">Revit 上のパラメータ名</param>
        public NameParameter(Guid key, string name, string parameterName)
        {
            Key = key;
            this.parameterName = parameterName;
            Name = name;
        }

        /// <summary>
        /// パラメータの一意キーを返します。
        /// </summary>
        public Guid Key { get; }

        /// <summary>
        /// Revitが管理するオブジェクト (名称) を返します。
        /// </summary>
        public object RevitKey => parameterName;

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
            return element?.LookupParameter(parameterName);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
