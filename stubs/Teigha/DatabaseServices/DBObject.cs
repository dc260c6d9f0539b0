// 代替 (stand-in): ODA Teigha (Drawings .NET) のデータベースオブジェクトと図形の基底 (DBObject / Entity)。
// 呼び出されているメンバーのみ。プロパティは値を保持するだけ。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Teigha.Colors;
using Teigha.Geometry;

namespace Teigha.DatabaseServices
{
    /// <summary>データベースオブジェクト。</summary>
    public abstract class DBObject : IDisposable
    {
        private Database _database;
        private ObjectId _ownerId;
        private bool _isErased;

        /// <summary>所属するデータベース。</summary>
        public Database Database
        {
            get { return _database; }
        }

        /// <summary>オブジェクトID。データベースに登録されていなければ Null。</summary>
        public ObjectId ObjectId
        {
            get { return _database == null ? ObjectId.Null : new ObjectId(this); }
        }

        /// <summary>オブジェクトID。</summary>
        public ObjectId Id
        {
            get { return ObjectId; }
        }

        /// <summary>所有者のオブジェクトID。</summary>
        internal ObjectId OwnerId
        {
            get { return _ownerId; }
        }

        /// <summary>削除済みかどうか。</summary>
        public bool IsErased
        {
            get { return _isErased; }
        }

        /// <summary>範囲。求められない場合は null。</summary>
        public virtual Extents3d? Bounds
        {
            get { return null; }
        }

        /// <summary>削除する。</summary>
        public void Erase()
        {
            UpgradeOpen();
            _isErased = true;
        }

        /// <summary>書き込み用に開き直す。</summary>
        public void UpgradeOpen()
        {
            _database?.TransactionManager.TopTransaction?.Record(this);
        }

        /// <summary>リソースの開放を行う。</summary>
        /// <remarks>データベース内のオブジェクトを閉じるだけで、開放するネイティブ資源はない。</remarks>
        public void Dispose()
        {
        }

        /// <summary>データベースに登録する。</summary>
        internal void SetOwner(Database database, ObjectId ownerId)
        {
            _database = database;
            _ownerId = ownerId;
        }

        /// <summary>現在の状態の複製 (リストは別に複製する) を作る。</summary>
        internal DBObject Snapshot()
        {
            var copy = (DBObject)MemberwiseClone();
            foreach (var field in InstanceFields())
            {
                if (field.GetValue(this) is IList list && field.FieldType.IsGenericType)
                {
                    field.SetValue(copy, Activator.CreateInstance(field.FieldType, list));
                }
            }
            return copy;
        }

        /// <summary>複製から状態を戻す。</summary>
        internal void RestoreFrom(DBObject snapshot)
        {
            foreach (var field in InstanceFields())
            {
                field.SetValue(this, field.GetValue(snapshot));
            }
        }

        private IEnumerable<FieldInfo> InstanceFields()
        {
            for (Type type = GetType(); type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return field;
                }
            }
        }

        /// <summary>点の集まりの範囲を返す。</summary>
        internal static Extents3d? BoundsOf(IEnumerable<Point3d> points)
        {
            bool found = false;
            double minX = 0, minY = 0, minZ = 0, maxX = 0, maxY = 0, maxZ = 0;
            foreach (var p in points)
            {
                minX = found ? Math.Min(minX, p.X) : p.X;
                minY = found ? Math.Min(minY, p.Y) : p.Y;
                minZ = found ? Math.Min(minZ, p.Z) : p.Z;
                maxX = found ? Math.Max(maxX, p.X) : p.X;
                maxY = found ? Math.Max(maxY, p.Y) : p.Y;
                maxZ = found ? Math.Max(maxZ, p.Z) : p.Z;
                found = true;
            }
            return found ? new Extents3d(new Point3d(minX, minY, minZ), new Point3d(maxX, maxY, maxZ)) : (Extents3d?)null;
        }
    }

    /// <summary>図形。</summary>
    public abstract partial class Entity : DBObject
    {
        private ObjectId _layerId;

        /// <summary>色。</summary>
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByLayer, 256);

        /// <summary>線の太さ。</summary>
        public LineWeight LineWeight { get; set; } = LineWeight.ByLayer;

        /// <summary>線種名。</summary>
        public string Linetype { get; set; } = "ByLayer";

        /// <summary>線種のID。</summary>
        public ObjectId LinetypeId { get; set; }

        /// <summary>画層のID。</summary>
        public ObjectId LayerId
        {
            get { return _layerId; }
            set { _layerId = value; }
        }

        /// <summary>画層名。</summary>
        public string Layer
        {
            get { return _layerId.IsNull ? "" : ((LayerTableRecord)_layerId.Object).Name; }
            set
            {
                if (Database == null)
                {
                    throw new InvalidOperationException("データベースに登録されていない図形には、画層名で画層を設定できない。");
                }
                _layerId = ((LayerTable)Database.LayerTableId.Object)[value];
            }
        }

        /// <summary>所属するブロックのID。</summary>
        public ObjectId BlockId
        {
            get { return OwnerId; }
        }

        /// <summary>画層を設定する。</summary>
        public void SetLayerId(ObjectId newValue, bool doSubents)
        {
            _layerId = newValue;
        }

        /// <summary>データベースの既定値 (現在の画層、色・線種・線の太さは画層による) を設定する。</summary>
        public void SetDatabaseDefaults(Database database)
        {
            _layerId = database.Clayer;
            Color = Color.FromColorIndex(ColorMethod.ByLayer, 256);
            Linetype = "ByLayer";
            LineWeight = LineWeight.ByLayer;
        }

        /// <summary>この図形が参照しているオブジェクトのID。</summary>
        internal virtual IEnumerable<ObjectId> ReferencedIds()
        {
            yield return _layerId;
            yield return LinetypeId;
        }
    }
}
