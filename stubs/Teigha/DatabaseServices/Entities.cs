// 代替 (stand-in): ODA Teigha (Drawings .NET) の図形クラス (線・円弧・円・楕円・ポリライン・文字・ラスタ画像・ブロック参照) と範囲。
// 呼び出されているメンバーのみ。プロパティは値を保持し、範囲は形状から求める (文字の範囲はフォントが無いので求めない)。
using System;
using System.Collections.Generic;
using Teigha.Geometry;

namespace Teigha.DatabaseServices
{
    /// <summary>範囲 (最小点と最大点)。</summary>
    public partial struct Extents3d
    {
        public Extents3d(Point3d min, Point3d max)
        {
            MinPoint = min;
            MaxPoint = max;
        }

        public Point3d MinPoint { get; }
        public Point3d MaxPoint { get; }
    }

    /// <summary>楕円 (円・円弧を含む) の範囲を求める。</summary>
    internal static class EllipseBounds
    {
        /// <summary>範囲を返す。</summary>
        /// <param name="center">中心。</param>
        /// <param name="major">長軸の半径。</param>
        /// <param name="minor">短軸の半径。</param>
        /// <param name="rotation">長軸の向き(ラジアン)。</param>
        /// <param name="start">開始パラメータ(ラジアン)。</param>
        /// <param name="end">終了パラメータ(ラジアン)。</param>
        public static Extents3d? Of(Point3d center, double major, double minor, double rotation, double start, double end)
        {
            double cos = Math.Cos(rotation), sin = Math.Sin(rotation);
            double sweep = end - start;
            while (sweep <= 0)
            {
                sweep += Math.PI * 2;
            }
            var parameters = new List<double> { start, start + sweep };
            // X と Y がそれぞれ極値になるパラメータ
            double tx = Math.Atan2(-minor * sin, major * cos);
            double ty = Math.Atan2(minor * cos, major * sin);
            foreach (var t in new[] { tx, tx + Math.PI, ty, ty + Math.PI })
            {
                double offset = t - start;
                offset -= Math.Floor(offset / (Math.PI * 2)) * Math.PI * 2;
                if (offset <= sweep)
                {
                    parameters.Add(t);
                }
            }
            var points = new List<Point3d>();
            foreach (var t in parameters)
            {
                double x = major * Math.Cos(t), y = minor * Math.Sin(t);
                points.Add(new Point3d(center.X + x * cos - y * sin, center.Y + x * sin + y * cos, center.Z));
            }
            return DBObject.BoundsOf(points);
        }
    }

    /// <summary>線分。</summary>
    public class Line : Entity
    {
        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }

        public override Extents3d? Bounds
        {
            get { return BoundsOf(new[] { StartPoint, EndPoint }); }
        }
    }

    /// <summary>円弧。</summary>
    public class Arc : Entity
    {
        public Point3d Center { get; set; }
        public double Radius { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }

        public override Extents3d? Bounds
        {
            get { return EllipseBounds.Of(Center, Radius, Radius, 0, StartAngle, EndAngle); }
        }
    }

    /// <summary>円。</summary>
    public class Circle : Entity
    {
        public Point3d Center { get; set; }
        public double Radius { get; set; }

        public override Extents3d? Bounds
        {
            get { return EllipseBounds.Of(Center, Radius, Radius, 0, 0, Math.PI * 2); }
        }
    }

    /// <summary>楕円。</summary>
    public class Ellipse : Entity
    {
        public Point3d Center { get; private set; }
        public Vector3d Normal { get; private set; }
        public Vector3d MajorAxis { get; private set; }
        public double RadiusRatio { get; private set; }
        public double StartAngle { get; private set; }
        public double EndAngle { get; private set; }

        /// <summary>形状を設定する。</summary>
        public void Set(Point3d center, Vector3d unitNormal, Vector3d majorAxis, double radiusRatio, double startAngle, double endAngle)
        {
            Center = center;
            Normal = unitNormal;
            MajorAxis = majorAxis;
            RadiusRatio = radiusRatio;
            StartAngle = startAngle;
            EndAngle = endAngle;
        }

        public override Extents3d? Bounds
        {
            get
            {
                double major = Math.Sqrt(MajorAxis.X * MajorAxis.X + MajorAxis.Y * MajorAxis.Y);
                return EllipseBounds.Of(Center, major, major * RadiusRatio, Math.Atan2(MajorAxis.Y, MajorAxis.X), StartAngle, EndAngle);
            }
        }
    }

    /// <summary>2D ポリラインの頂点。</summary>
    public class Vertex2d : Entity
    {
        public Point3d Position { get; set; }
        public double StartWidth { get; set; }
        public double EndWidth { get; set; }
    }

    /// <summary>2D ポリライン。</summary>
    public class Polyline2d : Entity
    {
        private List<Vertex2d> _vertices = new List<Vertex2d>();

        /// <summary>閉じているかどうか。</summary>
        public bool Closed { get; set; }

        /// <summary>頂点を追加する。</summary>
        public ObjectId AppendVertex(Vertex2d vertexToAppend)
        {
            UpgradeOpen();
            _vertices.Add(vertexToAppend);
            return vertexToAppend.ObjectId;
        }

        public override Extents3d? Bounds
        {
            get { return BoundsOf(_vertices.ConvertAll(v => v.Position)); }
        }
    }

    /// <summary>1行文字。</summary>
    public class DBText : Entity
    {
        public string TextString { get; set; }
        public double Height { get; set; }
        public AttachmentPoint Justify { get; set; } = AttachmentPoint.BaseLeft;
        public TextVerticalMode VerticalMode { get; set; }
        public Point3d AlignmentPoint { get; set; }
        public Point3d Position { get; set; }
        public double Rotation { get; set; }
        public ObjectId TextStyleId { get; set; }

        internal override IEnumerable<ObjectId> ReferencedIds()
        {
            foreach (var id in base.ReferencedIds())
            {
                yield return id;
            }
            yield return TextStyleId;
        }
    }

    /// <summary>ラスタ画像定義。</summary>
    public class RasterImageDef : DBObject
    {
        /// <summary>画像ファイルのパス。</summary>
        public string SourceFileName { get; set; }

        /// <summary>画像の記述。</summary>
        public IntPtr ImageDescriptor { get; private set; }

        /// <summary>画像の画素。</summary>
        public IntPtr ImageData { get; private set; }

        /// <summary>画像を設定する。</summary>
        public void SetImage(IntPtr imageDescriptor, IntPtr imageData, bool modifyDatabase)
        {
            ImageDescriptor = imageDescriptor;
            ImageData = imageData;
        }

        /// <summary>ラスタ画像定義の辞書を取得する。無ければ作成する。</summary>
        public static ObjectId CreateImageDictionary(Database database)
        {
            return database.GetImageDictionary();
        }
    }

    /// <summary>ラスタ画像。</summary>
    public class RasterImage : Entity
    {
        public ObjectId ImageDefId { get; set; }
        public CoordinateSystem3d Orientation { get; set; }
        public ImageDisplayOptions DisplayOptions { get; set; }
        public double Rotation { get; set; }

        public override Extents3d? Bounds
        {
            get
            {
                Point3d o = Orientation.Origin;
                Vector3d u = Orientation.Xaxis, v = Orientation.Yaxis;
                return BoundsOf(new[]
                {
                    o,
                    new Point3d(o.X + u.X, o.Y + u.Y, o.Z + u.Z),
                    new Point3d(o.X + v.X, o.Y + v.Y, o.Z + v.Z),
                    new Point3d(o.X + u.X + v.X, o.Y + u.Y + v.Y, o.Z + u.Z + v.Z),
                });
            }
        }

        internal override IEnumerable<ObjectId> ReferencedIds()
        {
            foreach (var id in base.ReferencedIds())
            {
                yield return id;
            }
            yield return ImageDefId;
        }
    }

    /// <summary>ブロック参照。</summary>
    public partial class BlockReference : Entity
    {
        /// <summary>ブロック定義のID。</summary>
        public ObjectId BlockTableRecord { get; set; }

        /// <summary>分解して所有者の空間に追加する。</summary>
        public void ExplodeToOwnerSpace()
        {
            throw new NotSupportedException("ブロック参照の分解は Teigha 本体が必要。");
        }

        internal override IEnumerable<ObjectId> ReferencedIds()
        {
            foreach (var id in base.ReferencedIds())
            {
                yield return id;
            }
            yield return BlockTableRecord;
        }
    }
}
