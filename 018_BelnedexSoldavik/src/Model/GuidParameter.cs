using System;
using Autodesk.Revit.DB;

namespace AlriDex.Revit.Model
{
    /// <summary>
    /// 共有パラメータの GUID で特定するパラメータです。
    /// </summary>
    public class GuidParameter : IParameter
    {
        private readonly Guid guid;

        /// <summary>
        /// 指定したキーで初期化します。
        /// </summary>
        /// <param name="key">パラメータの一意キー</param>
        /// <param name="guid">共有パラメータの GUID</param>
        /// <param name="name">パラメータの名称</param>
        public GuidParameter(Guid key, Guid guid, string name)
        {
            Key = key;
            this.guid = guid;
            Name = name;
        }

        /// <summary>
        /// パラメータの一意キーを返します。
        /// </summary>
        public Guid Key { get; }

        /// <summary>
        /// Revitが管理するオブジェクト (GUID) を返します。
        /// </summary>
        public object RevitKey => guid;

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
            return element?.get_Parameter(guid);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
