// 代替 (stand-in): ODA Teigha (Drawings .NET) の図面データベース (Database / TransactionManager / Transaction)。
// 図面はメモリ上にだけ保持する。DWG/DXF ファイルの読み書きと、別データベースの挿入は Teigha 本体が必要なため、
// NotSupportedException を送出する。
using System;
using System.Collections.Generic;
using System.IO;
using Teigha.Geometry;

namespace Teigha.DatabaseServices
{
    /// <summary>図面データベース。</summary>
    public partial class Database : IDisposable
    {
        private readonly TransactionManager _transactionManager = new TransactionManager();
        private readonly BlockTable _blockTable = new BlockTable();
        private readonly LayerTable _layerTable = new LayerTable();
        private readonly TextStyleTable _textStyleTable = new TextStyleTable();
        private readonly DBDictionary _layoutDictionary = new DBDictionary();
        private DBDictionary _imageDictionary;

        /// <summary>コンストラクタ。</summary>
        /// <param name="buildDefaultDrawing">既定の図面 (画層 "0"、文字スタイル "Standard"、モデル空間とペーパー空間、レイアウト "Model" と "Layout1") を作るかどうか。</param>
        /// <param name="noDocument">ドキュメントに関連付けないかどうか。</param>
        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            _blockTable.SetOwner(this, ObjectId.Null);
            _layerTable.SetOwner(this, ObjectId.Null);
            _textStyleTable.SetOwner(this, ObjectId.Null);
            _layoutDictionary.SetOwner(this, ObjectId.Null);
            if (buildDefaultDrawing)
            {
                Clayer = _layerTable.Add(new LayerTableRecord { Name = "0" });
                _textStyleTable.Add(new TextStyleTableRecord { Name = "Standard" });
                var modelSpaceId = _blockTable.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
                var paperSpaceId = _blockTable.Add(new BlockTableRecord { Name = BlockTableRecord.PaperSpace });
                _layoutDictionary.SetAt("Model", new Layout { LayoutName = "Model", BlockTableRecordId = modelSpaceId });
                _layoutDictionary.SetAt("Layout1", new Layout { LayoutName = "Layout1", BlockTableRecordId = paperSpaceId });
            }
        }

        /// <summary>トランザクションの管理。</summary>
        public TransactionManager TransactionManager
        {
            get { return _transactionManager; }
        }

        public ObjectId BlockTableId
        {
            get { return _blockTable.ObjectId; }
        }

        public ObjectId LayerTableId
        {
            get { return _layerTable.ObjectId; }
        }

        public ObjectId TextStyleTableId
        {
            get { return _textStyleTable.ObjectId; }
        }

        public ObjectId LayoutDictionaryId
        {
            get { return _layoutDictionary.ObjectId; }
        }

        /// <summary>現在の画層。</summary>
        public ObjectId Clayer { get; set; }

        /// <summary>図形範囲の最小点。</summary>
        public Point3d Extmin { get; set; }

        /// <summary>図形範囲の最大点。</summary>
        public Point3d Extmax { get; set; }

        /// <summary>ラスタ画像定義の辞書を取得する。無ければ作成する。</summary>
        internal ObjectId GetImageDictionary()
        {
            if (_imageDictionary == null)
            {
                _imageDictionary = new DBDictionary();
                _imageDictionary.SetOwner(this, ObjectId.Null);
            }
            return _imageDictionary.ObjectId;
        }

        /// <summary>モデル空間の図形から図形範囲を更新する。</summary>
        public void UpdateExt(bool bestFit)
        {
            bool found = false;
            double minX = 0, minY = 0, minZ = 0, maxX = 0, maxY = 0, maxZ = 0;
            var modelSpace = (BlockTableRecord)_blockTable[BlockTableRecord.ModelSpace].Object;
            foreach (var id in modelSpace)
            {
                Extents3d? bounds = id.Object.Bounds;
                if (bounds.HasValue)
                {
                    Point3d min = bounds.Value.MinPoint, max = bounds.Value.MaxPoint;
                    minX = found ? Math.Min(minX, min.X) : min.X;
                    minY = found ? Math.Min(minY, min.Y) : min.Y;
                    minZ = found ? Math.Min(minZ, min.Z) : min.Z;
                    maxX = found ? Math.Max(maxX, max.X) : max.X;
                    maxY = found ? Math.Max(maxY, max.Y) : max.Y;
                    maxZ = found ? Math.Max(maxZ, max.Z) : max.Z;
                    found = true;
                }
            }
            if (found)
            {
                Extmin = new Point3d(minX, minY, minZ);
                Extmax = new Point3d(maxX, maxY, maxZ);
            }
        }

        /// <summary>参照されているものを除き、削除できるオブジェクトだけをコレクションに残す。</summary>
        public void Purge(ObjectIdCollection ids)
        {
            var referenced = new HashSet<ObjectId>();
            foreach (var btrId in _blockTable)
            {
                foreach (var id in (BlockTableRecord)btrId.Object)
                {
                    referenced.UnionWith(((Entity)id.Object).ReferencedIds());
                }
            }
            foreach (var entry in _layoutDictionary)
            {
                referenced.Add(((Layout)entry.Value.Object).BlockTableRecordId);
            }
            foreach (var id in new List<ObjectId>(ids))
            {
                if (referenced.Contains(id))
                {
                    ids.Remove(id);
                }
            }
        }

        /// <summary>DWG ファイルを読み込む。</summary>
        public void ReadDwgFile(string fileName, FileShare fileSharing, bool allowCPConversion, string password, bool partialLoad)
        {
            throw new NotSupportedException("DWG ファイルの読み込みは Teigha 本体が必要。");
        }

        /// <summary>DXF ファイルを読み込む。</summary>
        public void DxfIn(string fileName, string logFilename)
        {
            throw new NotSupportedException("DXF ファイルの読み込みは Teigha 本体が必要。");
        }

        /// <summary>ファイルに保存する。</summary>
        public void SaveAs(string fileName, SaveType saveType, DwgVersion version, bool saveThumbnailImage, int precision)
        {
            throw new NotSupportedException("DWG/DXF ファイルの書き出しは Teigha 本体が必要。");
        }

        /// <summary>DWG ファイルに保存する。</summary>
        public void SaveAs(string fileName, DwgVersion version)
        {
            throw new NotSupportedException("DWG ファイルの書き出しは Teigha 本体が必要。");
        }

        /// <summary>別のデータベースの図形を変換して挿入する。</summary>
        public void Insert(Matrix3d transform, Database dataBase, bool preserveSourceDatabase)
        {
            throw new NotSupportedException("データベースの挿入は Teigha 本体が必要。");
        }

        /// <summary>リソースの開放を行う。</summary>
        /// <remarks>開放するネイティブ資源はない。</remarks>
        public void Dispose()
        {
        }
    }

    /// <summary>トランザクションの管理。</summary>
    public class TransactionManager
    {
        internal TransactionManager()
        {
        }

        /// <summary>最上位 (最も内側) のトランザクション。</summary>
        public Transaction TopTransaction { get; internal set; }

        /// <summary>トランザクションを開始する。</summary>
        public Transaction StartTransaction()
        {
            var ta = new Transaction(this, TopTransaction);
            TopTransaction = ta;
            return ta;
        }
    }

    /// <summary>トランザクション。</summary>
    /// <remarks>書き込み用に開いたオブジェクトの変更前の状態を覚え、Abort で元に戻す。</remarks>
    public class Transaction : IDisposable
    {
        private readonly TransactionManager _manager;
        private readonly Transaction _outer;
        private readonly Dictionary<DBObject, DBObject> _snapshots = new Dictionary<DBObject, DBObject>();
        private bool _isEnded;

        internal Transaction(TransactionManager manager, Transaction outer)
        {
            _manager = manager;
            _outer = outer;
        }

        /// <summary>オブジェクトを開く。</summary>
        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            return GetObject(id, mode, false);
        }

        /// <summary>オブジェクトを開く。</summary>
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
        {
            if (id.IsNull)
            {
                throw new ArgumentException("ObjectId が Null のため、オブジェクトを開けない。", nameof(id));
            }
            if (mode == OpenMode.ForWrite)
            {
                Record(id.Object);
            }
            return id.Object;
        }

        /// <summary>変更前の状態を覚える。</summary>
        internal void Record(DBObject obj)
        {
            if (!_snapshots.ContainsKey(obj))
            {
                _snapshots.Add(obj, obj.Snapshot());
            }
        }

        /// <summary>変更を確定する。</summary>
        public void Commit()
        {
            if (_outer != null)
            {
                foreach (var kv in _snapshots)
                {
                    if (!_outer._snapshots.ContainsKey(kv.Key))
                    {
                        _outer._snapshots.Add(kv.Key, kv.Value);
                    }
                }
            }
            End();
        }

        /// <summary>変更を取り消す。</summary>
        public void Abort()
        {
            foreach (var kv in _snapshots)
            {
                kv.Key.RestoreFrom(kv.Value);
            }
            End();
        }

        private void End()
        {
            _snapshots.Clear();
            _isEnded = true;
            if (_manager.TopTransaction == this)
            {
                _manager.TopTransaction = _outer;
            }
        }

        /// <summary>確定していなければ取り消す。</summary>
        public void Dispose()
        {
            if (!_isEnded)
            {
                Abort();
            }
        }
    }
}
