// 代替 (stand-in): ODA Teigha (Drawings .NET) の図形のうち、3D ビューアが呼び出すもの
// (3D ポリライン・ポリフェイスメッシュ・マルチテキスト・リージョン・ブロック参照の属性・透明度)。
// 呼び出されているメンバーのみ。プロパティは値を保持し、頂点などは追加されたものを保持する。
// リージョンは閉じた平面の 3D ポリラインからだけ作る (ACIS のモデリングは Teigha 本体にしかできない)。
using System;
using System.Collections;
using System.Collections.Generic;
using Teigha.Geometry;

namespace Teigha.DatabaseServices
{
    /// <summary>透明度 (アルファ値)。</summary>
    public struct Transparency
    {
        public Transparency(byte alpha)
        {
            Alpha = alpha;
        }

        public byte Alpha { get; }
    }

    public abstract partial class Entity
    {
        /// <summary>透明度。</summary>
        public Transparency Transparency { get; set; } = new Transparency(255);
    }

    public partial struct Extents3d
    {
        /// <summary>範囲を広げて、指定の範囲を含める。</summary>
        public void AddExtents(Extents3d src)
        {
            this = BoundsOf(new[] { MinPoint, MaxPoint, src.MinPoint, src.MaxPoint }).Value;
        }

        private static Extents3d? BoundsOf(IEnumerable<Point3d> points)
        {
            return DBObject.BoundsOf(points);
        }
    }

    /// <summary>DBObject のコレクション。</summary>
    public class DBObjectCollection : IEnumerable<DBObject>, IDisposable
    {
        private readonly List<DBObject> _items = new List<DBObject>();

        public int Count
        {
            get { return _items.Count; }
        }

        public int Add(DBObject value)
        {
            _items.Add(value);
            return _items.Count - 1;
        }

        public IEnumerator<DBObject> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        /// <summary>リソースの開放を行う。</summary>
        /// <remarks>開放するネイティブ資源はない。</remarks>
        public void Dispose()
        {
        }
    }

    /// <summary>図形の子 (頂点・面) を保持する。</summary>
    internal class SubEntityList<T> : IEnumerable<ObjectId> where T : DBObject
    {
        private readonly List<T> _items = new List<T>();

        public List<T> Items
        {
            get { return _items; }
        }

        /// <summary>追加する。親がデータベースにあれば、子もそのデータベースに登録する。</summary>
        public ObjectId Add(Entity owner, T item)
        {
            owner.UpgradeOpen();
            if (owner.Database != null)
            {
                item.SetOwner(owner.Database, owner.ObjectId);
            }
            _items.Add(item);
            return new ObjectId(item);
        }

        public IEnumerator<ObjectId> GetEnumerator()
        {
            foreach (var item in _items)
            {
                yield return new ObjectId(item);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>3D ポリラインの頂点。</summary>
    public class PolylineVertex3d : Entity
    {
        public Point3d Position { get; set; }
    }

    /// <summary>3D ポリライン。</summary>
    public class Polyline3d : Entity, IEnumerable<ObjectId>
    {
        private SubEntityList<PolylineVertex3d> _vertices = new SubEntityList<PolylineVertex3d>();

        /// <summary>閉じているかどうか。</summary>
        public bool Closed { get; set; }

        /// <summary>頂点を追加する。</summary>
        public ObjectId AppendVertex(PolylineVertex3d vertexToAppend)
        {
            return _vertices.Add(this, vertexToAppend);
        }

        /// <summary>頂点の位置。</summary>
        internal List<Point3d> Positions
        {
            get { return _vertices.Items.ConvertAll(v => v.Position); }
        }

        public override Extents3d? Bounds
        {
            get { return BoundsOf(Positions); }
        }

        /// <summary>頂点のIDを列挙する。</summary>
        public IEnumerator<ObjectId> GetEnumerator()
        {
            return _vertices.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>ポリフェイスメッシュの頂点。</summary>
    public class PolyFaceMeshVertex : Entity
    {
        public Point3d Position { get; set; }
    }

    /// <summary>ポリフェイスメッシュの面 (頂点番号 1 から、0 は頂点なし)。</summary>
    public class FaceRecord : Entity
    {
        private short[] _vertices = new short[4];

        /// <summary>面の index 番目の頂点番号を設定する。</summary>
        public void SetVertexAt(int index, short vertexIndex)
        {
            _vertices[index] = vertexIndex;
        }

        /// <summary>面の index 番目の頂点番号を取得する。</summary>
        public short GetVertexAt(int index)
        {
            return _vertices[index];
        }
    }

    /// <summary>ポリフェイスメッシュ。</summary>
    public class PolyFaceMesh : Entity, IEnumerable<ObjectId>
    {
        private SubEntityList<PolyFaceMeshVertex> _vertices = new SubEntityList<PolyFaceMeshVertex>();
        private SubEntityList<FaceRecord> _faces = new SubEntityList<FaceRecord>();

        /// <summary>頂点を追加する。</summary>
        public ObjectId AppendVertex(PolyFaceMeshVertex vertexToAppend)
        {
            return _vertices.Add(this, vertexToAppend);
        }

        /// <summary>面を追加する。</summary>
        public ObjectId AppendFaceRecord(FaceRecord faceRecordToAppend)
        {
            return _faces.Add(this, faceRecordToAppend);
        }

        public override Extents3d? Bounds
        {
            get { return BoundsOf(_vertices.Items.ConvertAll(v => v.Position)); }
        }

        /// <summary>頂点と面のIDを (頂点、面の順に) 列挙する。</summary>
        public IEnumerator<ObjectId> GetEnumerator()
        {
            foreach (var id in _vertices)
            {
                yield return id;
            }
            foreach (var id in _faces)
            {
                yield return id;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>マルチテキスト。</summary>
    public class MText : Entity
    {
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public Point3d Location { get; set; }
        public double TextHeight { get; set; }
        public AttachmentPoint Attachment { get; set; } = AttachmentPoint.TopLeft;
        public Vector3d Direction { get; set; } = Vector3d.XAxis;
        public string Contents { get; set; }
    }

    /// <summary>属性。</summary>
    public class AttributeReference : DBText
    {
        /// <summary>タグ。</summary>
        public string Tag { get; set; }
    }

    /// <summary>ブロック参照の属性のコレクション。</summary>
    public class AttributeCollection
    {
        private readonly BlockReference _owner;
        private readonly List<ObjectId> _items = new List<ObjectId>();

        internal AttributeCollection(BlockReference owner)
        {
            _owner = owner;
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public ObjectId this[int index]
        {
            get { return _items[index]; }
        }

        /// <summary>属性を追加する。</summary>
        public ObjectId AppendAttribute(AttributeReference attributeToAdd)
        {
            _owner.UpgradeOpen();
            if (_owner.Database != null)
            {
                attributeToAdd.SetOwner(_owner.Database, _owner.ObjectId);
            }
            var id = new ObjectId(attributeToAdd);
            _items.Add(id);
            return id;
        }
    }

    public partial class BlockReference
    {
        private AttributeCollection _attributeCollection;

        public BlockReference()
        {
            _attributeCollection = new AttributeCollection(this);
        }

        /// <summary>挿入点とブロック定義を指定して作成する。</summary>
        public BlockReference(Point3d position, ObjectId blockTableRecord)
            : this()
        {
            Position = position;
            BlockTableRecord = blockTableRecord;
        }

        public Point3d Position { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public Scale3d ScaleFactors { get; set; } = new Scale3d(1.0);

        /// <summary>ブロック定義の名前。</summary>
        public string Name
        {
            get { return BlockTableRecord.IsNull ? "" : ((Teigha.DatabaseServices.BlockTableRecord)BlockTableRecord.Object).Name; }
        }

        /// <summary>属性。</summary>
        public AttributeCollection AttributeCollection
        {
            get { return _attributeCollection; }
        }
    }

    /// <summary>リージョン (閉じた平面の領域)。</summary>
    public class Region : Entity
    {
        private List<Point3d> _points;

        private Region(List<Point3d> points, Vector3d normal)
        {
            _points = points;
            Normal = normal;
        }

        /// <summary>単位法線 (外形の頂点が反時計回りに見える向き)。</summary>
        public Vector3d Normal { get; private set; }

        public override Extents3d? Bounds
        {
            get { return BoundsOf(_points); }
        }

        /// <summary>リージョンのある平面。</summary>
        public Plane GetPlane()
        {
            return new Plane(_points[0], Normal);
        }

        /// <summary>閉じた曲線からリージョンを作成する。</summary>
        /// <remarks>この代替は、閉じた平面の 3D ポリラインを 1 つずつリージョンにする。作れない曲線があれば例外を送出する。</remarks>
        public static DBObjectCollection CreateFromCurves(DBObjectCollection curveSegments)
        {
            var regions = new DBObjectCollection();
            foreach (var curve in curveSegments)
            {
                var polyline = curve as Polyline3d;
                if (polyline == null)
                {
                    throw new NotSupportedException("3D ポリライン以外の曲線からのリージョンは Teigha 本体が必要。");
                }
                List<Point3d> points = polyline.Positions;
                if (points.Count > 1 && points[0] == points[points.Count - 1])
                {
                    points.RemoveAt(points.Count - 1);
                }
                else if (!polyline.Closed)
                {
                    throw new ArgumentException("閉じていない曲線からはリージョンを作れない。");
                }
                if (points.Count < 3)
                {
                    throw new ArgumentException("3 点未満の曲線からはリージョンを作れない。");
                }

                // ニューウェル法で法線を求める
                double nx = 0, ny = 0, nz = 0;
                for (int i = 0; i < points.Count; i++)
                {
                    Point3d p = points[i], q = points[(i + 1) % points.Count];
                    nx += (p.Y - q.Y) * (p.Z + q.Z);
                    ny += (p.Z - q.Z) * (p.X + q.X);
                    nz += (p.X - q.X) * (p.Y + q.Y);
                }
                var normal = new Vector3d(nx, ny, nz);
                Extents3d extents = BoundsOf(points).Value;
                double size = (extents.MaxPoint - extents.MinPoint).Length;
                if (normal.Length <= size * size * 1e-12)
                {
                    throw new ArgumentException("面積の無い曲線からはリージョンを作れない。");
                }
                normal = normal.GetNormal();
                foreach (var p in points)
                {
                    if (Math.Abs((p - points[0]).DotProduct(normal)) > size * 1e-9)
                    {
                        throw new ArgumentException("平面上に無い曲線からはリージョンを作れない。");
                    }
                }
                regions.Add(new Region(points, normal));
            }
            return regions;
        }
    }
}
