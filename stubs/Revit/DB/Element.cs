// スタブ: Revit API (RevitAPI.dll) の Autodesk.Revit.DB.Element, ElementId, Reference, Location, LocationPoint, XYZ の代わり。
using System;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Element : IDisposable
    {
        private Document document;

        public ElementId Id { get; set; }

        public string UniqueId { get; set; }

        public virtual string Name { get; set; }

        public Category Category { get; set; }

        public Location Location { get; set; }

        public ParameterSet Parameters { get; private set; } = new ParameterSet();

        /// <summary>要素が属するドキュメント。設定したドキュメントが要素を保持します。</summary>
        public Document Document
        {
            get => document;
            set
            {
                document?.Remove(this);
                document = value;
                document?.Add(this);
            }
        }

        public Parameter get_Parameter(BuiltInParameter parameterId)
        {
            return Parameters.FirstOrDefault(p => p.Definition is InternalDefinition d && d.BuiltInParameter == parameterId);
        }

        public Parameter get_Parameter(Guid guid)
        {
            return Parameters.FirstOrDefault(p => p.Definition is ExternalDefinition d && d.GUID == guid);
        }

        public Parameter get_Parameter(Definition parameterDefinition)
        {
            return Parameters.FirstOrDefault(p => p.Definition == parameterDefinition);
        }

        public Parameter LookupParameter(string name)
        {
            return Parameters.FirstOrDefault(p => p.Definition?.Name == name);
        }

        public void Dispose()
        {
        }

        /// <summary>パラメータも複製した、ドキュメントに属さない写しを作ります。</summary>
        internal Element CloneWithParameters()
        {
            var copy = (Element)MemberwiseClone();
            copy.document = null;
            copy.Id = null;
            copy.UniqueId = null;
            copy.Parameters = new ParameterSet();
            foreach (var parameter in Parameters)
            {
                copy.Parameters.Insert(parameter.Clone());
            }

            return copy;
        }
    }

    public class ElementId : IEquatable<ElementId>
    {
        public static ElementId InvalidElementId { get; } = new ElementId(-1);

        public ElementId(int id)
        {
            IntegerValue = id;
        }

        public int IntegerValue { get; }

        public bool Equals(ElementId other) => other is object && other.IntegerValue == IntegerValue;

        public override bool Equals(object obj) => Equals(obj as ElementId);

        public override int GetHashCode() => IntegerValue;

        public override string ToString() => IntegerValue.ToString();
    }

    public partial class Reference
    {
    }

    public class Location
    {
    }

    public class LocationPoint : Location
    {
        public XYZ Point { get; set; }
    }

    public class XYZ
    {
        public XYZ()
        {
        }

        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }
    }
}
