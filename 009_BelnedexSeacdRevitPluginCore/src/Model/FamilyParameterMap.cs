/*
 * Ties a lookup key to a family parameter, its unit uid, its definition and an option giving
 * element type and editability. FamilyParameterMap wraps the parameter in a FamilyParameterValue
 * and exposes the parameter's uid and Revit key through it. FamilyParameterValue passes reads and
 * presence checks to a ParameterValue, and writes only after confirming that the element has the
 * parameter. ParameterOption is an immutable pair.
 */
using Autodesk.Revit.DB;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using AlriDex.Common;
using AlriDex.Revit.Model;
using log4net;
using System;
using System.Reflection;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// ファミリパラメータのキーとファミリパラメータと単位の紐づけを行う
    /// </summary>
    public class FamilyParameterMap<TKey> : IEntityKey<TKey>, IParameterMap
    {
        public FamilyParameterMap(TKey key, IParameter parameter, Guid unitUid, ParameterDefinition definition, ParameterOption option)
        {
            // Key is the caller's lookup key, which is a Guid or a FamilyParameterKeys value in
            // this document. It is separate from Uid, which comes from the wrapped parameter.
            Key = key;

            // Each map builds its own FamilyParameterValue, so ParameterValue is never null after
            // construction.
            this.ParameterValue = new FamilyParameterValue(parameter);

            UnitUid = unitUid;

            Definition = definition;

            Option = option;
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
        ///  パラメータの単位
        /// </summary>
        public Guid UnitUid { get; }

        /// <summary>
        /// パラメータがセット可能かどうか
        /// </summary>
        public ParameterOption Option { get; }

        /// <summary>
        /// パラメータの削除不可設定参照定義
        /// </summary>
        public ParameterDefinition Definition { get; }

        /// <summary>
        /// お名価のパラメータが必ずしも対象のエレメントに特定できないために値を除し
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

    /// <summary>
    /// ファミリパラメータのオプション
    /// </summary>
    public class ParameterOption
    {
        public ParameterOption(SefrConstants.ElementType elementType, bool isEditable)
        {
            ElementType = elementType;
            IsEditable = isEditable;
        }

        /// <summary>
        /// ファミリに設定されているか、ファミリの実体に設定されているか
        /// </summary>
        public SefrConstants.ElementType ElementType { get; }

        /// <summary>
        /// 機器に自動でセットするか否か
        /// </summary>
        public bool IsEditable { get; }

        public override string ToString()
        {
            // Returns object's default text, the full type name, not the option values.
            return base.ToString();
        }

        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }

    /// <summary>
    /// ファミリパラメータバリューパターンに準拠し、バリューの存在確認を行う。
    /// </summary>
    public class FamilyParameterValue : IParameterValue, IEntityKey<Guid>
    {
        private readonly ParameterValue parameterValue;

        public FamilyParameterValue(IParameter parameter)
        {
            // The wrapped ParameterValue is created once here and read by every member afterwards;
            // Key and Parameter pass straight through to it.
            parameterValue = new ParameterValue(parameter);
        }

        /// <summary>
        /// IParameterのキーを返す
        /// </summary>
        public Guid Key => parameterValue.Key;

        /// <summary>
        /// IParameterを返す
        /// </summary>
        public IParameter Parameter => parameterValue.Parameter;

        /// <summary>
        /// 渡された要素にパラメータが存在しているのかどうか
        /// </summary>
        public bool IsValid(Element element)
        {
            return parameterValue.IsValid(element);
        }

        /// <summary>
        /// バリューパターンの値を実体化する
        /// </summary>
        /// <remarks>型推論を行わず、パラメータの型そのままで返す</remarks>
        public object GetValue(Element element)
        {
            return parameterValue.GetValue(element);
        }

        /// <summary>
        /// 要素の値をセットするか
        /// </summary>
        public bool SetValue(Element element, object value)
        {
            // A missing parameter returns false before the setter is called, so GetRevitParameter
            // is reached only for elements that passed IsValid.
            if (!IsValid(element))
            {
                return false;
            }

            // The setter's result becomes SetValue's result, so a false from this line comes from
            // the setter, not from a missing parameter.
            return SefrFamilyUtilities.TrySetValueToFilteredParamter(Parameter.GetRevitParameter(element), value);
        }

        public override string ToString()
        {
            return parameterValue.ToString();
        }
    }
}
