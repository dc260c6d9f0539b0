// 代替 (stand-in): ODA Teigha (Drawings .NET) の Teigha.GraphicsInterface 名前空間のうち、3D ビューアが使う
// 描画可能なもの (Drawable) と、それを描くときに GS から渡されるもの。GS が無いので、描く側のオブジェクトは作られない。
using Teigha.Geometry;

namespace Teigha.GraphicsInterface
{
    /// <summary>GS が描画するもの。</summary>
    public abstract class Drawable
    {
        /// <summary>描画の属性を設定する。GS から呼ばれる。</summary>
        protected abstract int SubSetAttributes(DrawableTraits traits);

        /// <summary>図形を描く。GS から呼ばれる。</summary>
        protected abstract bool SubWorldDraw(WorldDraw wd);
    }

    /// <summary>描画の属性。</summary>
    public class DrawableTraits
    {
        internal DrawableTraits()
        {
        }
    }

    /// <summary>図形の部分の属性。</summary>
    public class SubEntityTraits
    {
        internal SubEntityTraits()
        {
        }

        /// <summary>色インデックス。</summary>
        public short Color { get; set; }

        /// <summary>線の太さ。</summary>
        public Teigha.DatabaseServices.LineWeight LineWeight { get; set; }
    }

    /// <summary>描画の形状の出力先。</summary>
    public class WorldGeometry
    {
        private readonly System.Collections.Generic.List<Point3dCollection> _polylines = new System.Collections.Generic.List<Point3dCollection>();

        internal WorldGeometry()
        {
        }

        /// <summary>ポリラインを描く。</summary>
        public bool Polyline(Point3dCollection points, Vector3d normal, System.IntPtr subEntityMarker)
        {
            _polylines.Add(points);
            return true;
        }
    }

    /// <summary>描く処理の文脈。</summary>
    public class WorldDraw
    {
        internal WorldDraw()
        {
        }

        public WorldGeometry Geometry { get; } = new WorldGeometry();

        public SubEntityTraits SubEntityTraits { get; } = new SubEntityTraits();
    }
}
