// スタブ: Revit API (RevitAPI.dll) のファミリ ドキュメントのパラメータ管理 (FamilyManager, FamilyParameter, FamilyType,
// FamilyTypeSet) の代わり。パラメータとタイプの値は加えられたものを保持します。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class FamilyManager
    {
        private readonly List<FamilyParameter> parameters = new List<FamilyParameter>();

        public FamilyTypeSet Types { get; } = new FamilyTypeSet();

        public FamilyType CurrentType { get; set; }

        public IList<FamilyParameter> GetParameters() => parameters.ToList();

        public FamilyParameter get_Parameter(Guid guid)
        {
            return parameters.FirstOrDefault(p => p.Definition is ExternalDefinition d && d.GUID == guid);
        }

        public FamilyParameter get_Parameter(BuiltInParameter builtInParameter)
        {
            return parameters.FirstOrDefault(p => p.Definition is InternalDefinition d && d.BuiltInParameter == builtInParameter);
        }

        public FamilyParameter get_Parameter(string name)
        {
            return parameters.FirstOrDefault(p => p.Definition?.Name == name);
        }

        /// <summary>共有パラメータをファミリ パラメータとして加えます。同じ名前のパラメータがあれば例外を投げます。</summary>
        public FamilyParameter AddParameter(ExternalDefinition familyDefinition, BuiltInParameterGroup parameterGroup, bool isInstance)
        {
            if (familyDefinition == null)
            {
                throw new ArgumentNullException(nameof(familyDefinition));
            }

            if (get_Parameter(familyDefinition.Name) != null)
            {
                throw new InvalidOperationException("The parameter name is already in use.");
            }

            var parameter = new FamilyParameter(familyDefinition, isInstance) { ParameterGroup = parameterGroup };
            parameters.Add(parameter);
            return parameter;
        }
    }

    public class FamilyParameter
    {
        public FamilyParameter(Definition definition, bool isInstance)
        {
            Definition = definition;
            IsInstance = isInstance;
        }

        public Definition Definition { get; }

        public bool IsInstance { get; }

        public BuiltInParameterGroup ParameterGroup { get; set; } = BuiltInParameterGroup.INVALID;

        public StorageType StorageType { get; set; } = StorageType.String;
    }

    public class FamilyType
    {
        private readonly Dictionary<FamilyParameter, object> values = new Dictionary<FamilyParameter, object>();

        public FamilyType(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public bool HasValue(FamilyParameter familyParameter) => familyParameter != null && values.ContainsKey(familyParameter);

        public string AsString(FamilyParameter familyParameter) => HasValue(familyParameter) ? values[familyParameter] as string : null;

        /// <summary>値を表示用の文字列で返します。単位の書式は持たないため、値をそのまま文字列にします。</summary>
        public string AsValueString(FamilyParameter familyParameter) => HasValue(familyParameter) ? Convert.ToString(values[familyParameter]) : null;

        public void Set(FamilyParameter familyParameter, object value) => values[familyParameter] = value;
    }

    public class FamilyTypeSet : IEnumerable<FamilyType>
    {
        private readonly List<FamilyType> items = new List<FamilyType>();

        public int Size => items.Count;

        public bool Insert(FamilyType item)
        {
            if (items.Contains(item))
            {
                return false;
            }

            items.Add(item);
            return true;
        }

        public IEnumerator<FamilyType> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
