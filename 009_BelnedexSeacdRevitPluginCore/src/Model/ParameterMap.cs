using Autodesk.Revit.DB;
using AlriDex.Common;
using AlriDex.Revit.Model;
using System;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// スペース (室) パラメータのキーとパラメータと単位の紐づけを行う
    /// </summary>
    public class ParameterMap<TKey> : IEntityKey<TKey>, IParameterMap
    {
        public ParameterMap(TKey key, IParameter parameter, Guid unitUid, ParameterDefinition definition)
        {
            Key = key;

            ParameterValue = new ParameterValue(parameter);

            UnitUid = unitUid;

            Definition = definition;
        }

        /// <summary>
        /// パラメータにアクセスできるキー
        /// </summary>
        public TKey Key { get; }

        /// <summary>
        /// パラメータの絶対の一意キー
        /// </summary>
        public Guid Uid => ParameterValue.Parameter.Key;

        /// <summary>
        /// いずれかの手順でアクセス可能なキー
        /// </summary>
        public object RevitKey => ParameterValue.Parameter.RevitKey;

        /// <summary>
        /// パラメータのバリューを返す
        /// </summary>
        public IParameterValue ParameterValue { get; }

        /// <summary>
        /// パラメータの単位
        /// </summary>
        public Guid UnitUid { get; }

        /// <summary>
        /// パラメータの登録先 (カテゴリとグループ) の定義
        /// </summary>
        public ParameterDefinition Definition { get; }

        /// <summary>
        /// 指定したエレメントにパラメータがあるか
        /// </summary>
        public bool IsValid(Element element)
        {
            return ParameterValue.IsValid(element);
        }

        public override string ToString()
        {
            return ParameterValue.Parameter.Name;
        }
    }
}
