// 代替 (stand-in): ODA Teigha (Drawings .NET) の図面データベース・記号テーブルのうち、3D ビューアと描画部品
// (Belnedex.Win.Drawing) が呼び出すメンバー (現在の空間・ビューポート、画層の凍結、ブロック定義の範囲)。値を保持するだけ。
using System.Collections.Generic;
using Teigha.Geometry;

namespace Teigha.DatabaseServices
{
    public partial class Database
    {
        private ViewportTableRecord _activeViewport;

        /// <summary>モデル空間を表示しているかどうか (false ならペーパー空間)。</summary>
        public bool TileMode { get; set; } = true;

        /// <summary>線の太さを表示するかどうか。</summary>
        public bool LineWeightDisplay { get; set; }

        /// <summary>現在の空間 (モデル空間またはペーパー空間のブロック定義) のID。</summary>
        public ObjectId CurrentSpaceId
        {
            get { return _blockTable[TileMode ? BlockTableRecord.ModelSpace : BlockTableRecord.PaperSpace]; }
        }

        /// <summary>モデル空間の現在のビューポート ("*Active") のID。無ければ作成する。</summary>
        public ObjectId CurrentViewportTableRecordId
        {
            get
            {
                if (_activeViewport == null)
                {
                    _activeViewport = new ViewportTableRecord { Name = "*Active" };
                    _activeViewport.SetOwner(this, ObjectId.Null);
                }
                return _activeViewport.ObjectId;
            }
        }

        /// <summary>空間 (ブロック定義) のレイアウトのIDを返す。無ければ Null。</summary>
        internal ObjectId LayoutIdOf(ObjectId blockTableRecordId)
        {
            foreach (var entry in _layoutDictionary)
            {
                if (((Layout)entry.Value.Object).BlockTableRecordId == blockTableRecordId)
                {
                    return entry.Value;
                }
            }
            return ObjectId.Null;
        }
    }

    public abstract partial class SymbolTable
    {
        /// <summary>名前 (大文字小文字を区別しない) の記録があるかどうか。</summary>
        public bool Has(string key)
        {
            foreach (var id in this)
            {
                if (string.Equals(((SymbolTableRecord)id.Object).Name, key, System.StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public partial class BlockTableRecord
    {
        /// <summary>この空間のレイアウトのID。</summary>
        public ObjectId LayoutId
        {
            get { return Database == null ? ObjectId.Null : Database.LayoutIdOf(ObjectId); }
        }

        /// <summary>範囲 (図形の範囲を合わせたもの)。範囲のある図形が無ければ null。</summary>
        public override Extents3d? Bounds
        {
            get
            {
                var points = new List<Point3d>();
                foreach (var id in this)
                {
                    Extents3d? bounds = id.Object.Bounds;
                    if (bounds.HasValue)
                    {
                        points.Add(bounds.Value.MinPoint);
                        points.Add(bounds.Value.MaxPoint);
                    }
                }
                return BoundsOf(points);
            }
        }
    }

    public partial class LayerTableRecord
    {
        /// <summary>凍結されているかどうか。</summary>
        public bool IsFrozen { get; set; }
    }
}
