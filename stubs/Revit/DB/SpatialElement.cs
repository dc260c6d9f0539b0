// スタブ: Revit API (RevitAPI.dll) の空間要素と境界 (SpatialElement, SpatialElementBoundaryOptions, BoundarySegment, Curve, Line) の代わり。
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class SpatialElement : Element
    {
        public double Area { get; set; }

        public Level Level { get; set; }

        /// <summary>境界のループ。壁から境界を求める Revit 本体が無いため、加えられたループをそのまま返します。</summary>
        public IList<IList<BoundarySegment>> BoundarySegments { get; } = new List<IList<BoundarySegment>>();

        public IList<IList<BoundarySegment>> GetBoundarySegments(SpatialElementBoundaryOptions options) => BoundarySegments;
    }

    public enum SpatialElementBoundaryLocation
    {
        Finish,
        Center,
        CoreBoundary,
        CoreCenter,
    }

    public class SpatialElementBoundaryOptions
    {
        public bool StoreFreeBoundaryFaces { get; set; }

        public SpatialElementBoundaryLocation SpatialElementBoundaryLocation { get; set; }
    }

    public class BoundarySegment
    {
        public BoundarySegment(Curve curve)
        {
            this.curve = curve;
        }

        private readonly Curve curve;

        public Curve GetCurve() => curve;
    }

    public abstract class Curve
    {
        public abstract IList<XYZ> Tessellate();
    }

    public class Line : Curve
    {
        private readonly XYZ endpoint1;

        private readonly XYZ endpoint2;

        private Line(XYZ endpoint1, XYZ endpoint2)
        {
            this.endpoint1 = endpoint1;
            this.endpoint2 = endpoint2;
        }

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2) => new Line(endpoint1, endpoint2);

        public override IList<XYZ> Tessellate() => new List<XYZ> { endpoint1, endpoint2 };
    }
}
