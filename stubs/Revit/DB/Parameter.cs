// スタブ: Revit API (RevitAPI.dll) のパラメータと定義 (Parameter, ParameterSet, StorageType, Definition, InternalDefinition,
// ExternalDefinition, ParameterElement, SharedParameterElement) の代わり。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum StorageType
    {
        None,
        Integer,
        Double,
        String,
        ElementId,
    }

    public class Parameter
    {
        private object value;

        public Parameter(Definition definition, StorageType storageType)
        {
            Definition = definition;
            StorageType = storageType;
        }

        public Definition Definition { get; }

        public StorageType StorageType { get; }

        public bool IsReadOnly { get; set; }

        public int AsInteger() => StorageType == StorageType.Integer && value is int i ? i : 0;

        public double AsDouble() => StorageType == StorageType.Double && value is double d ? d : 0.0;

        public string AsString() => StorageType == StorageType.String ? value as string : null;

        public ElementId AsElementId() => StorageType == StorageType.ElementId ? value as ElementId ?? ElementId.InvalidElementId : null;

        public bool Set(int value) => set(StorageType.Integer, value);

        public bool Set(double value) => set(StorageType.Double, value);

        public bool Set(string value) => set(StorageType.String, value);

        public bool Set(ElementId value) => set(StorageType.ElementId, value);

        internal Parameter Clone() => (Parameter)MemberwiseClone();

        private bool set(StorageType storageType, object newValue)
        {
            if (IsReadOnly || StorageType != storageType)
            {
                return false;
            }

            value = newValue;
            return true;
        }
    }

    public class ParameterSet : IEnumerable<Parameter>
    {
        private readonly List<Parameter> items = new List<Parameter>();

        public bool Insert(Parameter item)
        {
            if (items.Contains(item))
            {
                return false;
            }

            items.Add(item);
            return true;
        }

        public IEnumerator<Parameter> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract partial class Definition
    {
        public string Name { get; set; }

        public UnitType UnitType { get; set; } = UnitType.UT_Undefined;
    }

    public class InternalDefinition : Definition
    {
        public ElementId Id { get; set; }

        public BuiltInParameter BuiltInParameter { get; set; } = BuiltInParameter.INVALID;
    }

    public class ExternalDefinition : Definition
    {
        public Guid GUID { get; set; }
    }

    public class ParameterElement : Element
    {
        public InternalDefinition Definition { get; set; }

        public InternalDefinition GetDefinition() => Definition;
    }

    public class SharedParameterElement : ParameterElement
    {
        public Guid GuidValue { get; set; }

        public static SharedParameterElement Lookup(Document document, Guid guid)
        {
            return document.Elements.OfType<SharedParameterElement>().FirstOrDefault(e => e.GuidValue == guid);
        }
    }
}
