// 代替 (stand-in): ODA Teigha (Drawings .NET) の記号テーブル (ブロック・画層・文字スタイル)、その記録、レイアウトと辞書。
// 呼び出されているメンバーのみ。テーブルと辞書は追加されたものを保持する。
using System;
using System.Collections;
using System.Collections.Generic;
using Teigha.Colors;
using Teigha.Geometry;
using Teigha.GraphicsInterface;

namespace Teigha.DatabaseServices
{
    /// <summary>記号テーブルの記録。</summary>
    public abstract class SymbolTableRecord : DBObject
    {
        /// <summary>名前。</summary>
        public string Name { get; set; }
    }

    /// <summary>記号テーブル。</summary>
    public abstract partial class SymbolTable : DBObject, IEnumerable<ObjectId>
    {
        private List<ObjectId> _records = new List<ObjectId>();

        /// <summary>名前 (大文字小文字を区別しない) で記録のIDを取得する。</summary>
        public ObjectId this[string key]
        {
            get
            {
                foreach (var id in this)
                {
                    if (string.Equals(((SymbolTableRecord)id.Object).Name, key, StringComparison.OrdinalIgnoreCase))
                    {
                        return id;
                    }
                }
                throw new KeyNotFoundException("'" + key + "' はテーブルに無い。");
            }
        }

        /// <summary>記録を追加する。</summary>
        public ObjectId Add(SymbolTableRecord value)
        {
            UpgradeOpen();
            value.SetOwner(Database, ObjectId);
            _records.Add(value.ObjectId);
            return value.ObjectId;
        }

        /// <summary>削除されていない記録のIDを列挙する。</summary>
        public IEnumerator<ObjectId> GetEnumerator()
        {
            foreach (var id in _records)
            {
                if (!id.Object.IsErased)
                {
                    yield return id;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>ブロックテーブル。</summary>
    public class BlockTable : SymbolTable
    {
    }

    /// <summary>画層テーブル。</summary>
    public class LayerTable : SymbolTable
    {
    }

    /// <summary>文字スタイルテーブル。</summary>
    public class TextStyleTable : SymbolTable
    {
    }

    /// <summary>ブロック定義 (モデル空間・ペーパー空間を含む)。</summary>
    public partial class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        /// <summary>モデル空間の名前。</summary>
        public const string ModelSpace = "*Model_Space";

        /// <summary>ペーパー空間の名前。</summary>
        public const string PaperSpace = "*Paper_Space";

        private List<ObjectId> _entities = new List<ObjectId>();

        /// <summary>外部参照の状態。</summary>
        public XrefStatus XrefStatus { get; set; } = XrefStatus.NotAnXref;

        /// <summary>図形を追加する。画層が未設定なら現在の画層にする。</summary>
        public ObjectId AppendEntity(Entity entity)
        {
            UpgradeOpen();
            entity.SetOwner(Database, ObjectId);
            if (entity.LayerId.IsNull)
            {
                entity.LayerId = Database.Clayer;
            }
            _entities.Add(entity.ObjectId);
            return entity.ObjectId;
        }

        /// <summary>削除されていない図形のIDを列挙する。</summary>
        public IEnumerator<ObjectId> GetEnumerator()
        {
            foreach (var id in _entities)
            {
                if (!id.Object.IsErased)
                {
                    yield return id;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>画層。</summary>
    public partial class LayerTableRecord : SymbolTableRecord
    {
        public bool IsOff { get; set; }
        public bool IsLocked { get; set; }
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByAci, 7);
        public ObjectId LinetypeObjectId { get; set; }
        public LineWeight LineWeight { get; set; } = LineWeight.ByLineWeightDefault;
    }

    /// <summary>文字スタイル。</summary>
    public class TextStyleTableRecord : SymbolTableRecord
    {
        public FontDescriptor Font { get; set; }
    }

    /// <summary>線種。</summary>
    public class LinetypeTableRecord : SymbolTableRecord
    {
    }

    /// <summary>ビューポート。</summary>
    public class ViewportTableRecord : SymbolTableRecord
    {
        public Point2d CenterPoint { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    /// <summary>レイアウト。</summary>
    public class Layout : DBObject
    {
        /// <summary>レイアウト名。</summary>
        public string LayoutName { get; set; }

        /// <summary>空間 (ブロック定義) のID。</summary>
        public ObjectId BlockTableRecordId { get; internal set; }

        /// <summary>現在のビューポートのID。</summary>
        public ObjectId CurrentViewportId { get; internal set; }

        /// <summary>モデル空間のレイアウトかどうか。</summary>
        public bool ModelType
        {
            get { return !BlockTableRecordId.IsNull && ((BlockTableRecord)BlockTableRecordId.Object).Name == BlockTableRecord.ModelSpace; }
        }
    }

    /// <summary>辞書の項目。</summary>
    public struct DBDictionaryEntry
    {
        public DBDictionaryEntry(string key, ObjectId value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }
        public ObjectId Value { get; }
    }

    /// <summary>名前付きオブジェクトの辞書。</summary>
    public class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>
    {
        private List<DBDictionaryEntry> _entries = new List<DBDictionaryEntry>();

        /// <summary>名前でオブジェクトを登録する (同じ名前があれば置き換える)。</summary>
        public ObjectId SetAt(string searchKey, DBObject newValue)
        {
            UpgradeOpen();
            newValue.SetOwner(Database, ObjectId);
            var entry = new DBDictionaryEntry(searchKey, newValue.ObjectId);
            int index = _entries.FindIndex(e => string.Equals(e.Key, searchKey, StringComparison.OrdinalIgnoreCase));
            if (index >= 0)
            {
                _entries[index] = entry;
            }
            else
            {
                _entries.Add(entry);
            }
            return entry.Value;
        }

        /// <summary>削除されていない項目を列挙する。</summary>
        public IEnumerator<DBDictionaryEntry> GetEnumerator()
        {
            foreach (var entry in _entries)
            {
                if (!entry.Value.Object.IsErased)
                {
                    yield return entry;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
