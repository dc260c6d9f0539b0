// 代替 (stand-in): ODA Teigha (Drawings .NET) の ObjectId / ObjectIdCollection。
// この代替の ObjectId は、データベースに登録されたオブジェクトそのものを指す。
using System;
using System.Collections;
using System.Collections.Generic;

namespace Teigha.DatabaseServices
{
    /// <summary>データベース内のオブジェクトの ID。</summary>
    public partial struct ObjectId : IEquatable<ObjectId>
    {
        private readonly DBObject _object;

        internal ObjectId(DBObject obj)
        {
            _object = obj;
        }

        /// <summary>何も指さない ID。</summary>
        public static ObjectId Null
        {
            get { return new ObjectId(); }
        }

        /// <summary>何も指さないかどうか。</summary>
        public bool IsNull
        {
            get { return _object == null; }
        }

        /// <summary>データベース内のオブジェクトを指しているかどうか。</summary>
        public bool IsValid
        {
            get { return _object != null && _object.Database != null; }
        }

        /// <summary>指しているオブジェクト。</summary>
        internal DBObject Object
        {
            get { return _object; }
        }

        /// <summary>オブジェクトを開く。</summary>
        /// <remarks>トランザクション中は、最上位のトランザクションで開く。</remarks>
        public DBObject GetObject(OpenMode mode)
        {
            if (_object == null)
            {
                throw new InvalidOperationException("ObjectId が Null のため、オブジェクトを開けない。");
            }
            Transaction ta = _object.Database?.TransactionManager.TopTransaction;
            if (ta != null)
            {
                return ta.GetObject(this, mode);
            }
            return _object;
        }

        public bool Equals(ObjectId other)
        {
            return ReferenceEquals(_object, other._object);
        }

        public override bool Equals(object obj)
        {
            return obj is ObjectId other && Equals(other);
        }

        public override int GetHashCode()
        {
            return _object == null ? 0 : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(_object);
        }

        public static bool operator ==(ObjectId a, ObjectId b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(ObjectId a, ObjectId b)
        {
            return !a.Equals(b);
        }
    }

    /// <summary>ObjectId のコレクション。</summary>
    public partial class ObjectIdCollection : IEnumerable<ObjectId>, IDisposable
    {
        private readonly List<ObjectId> _items = new List<ObjectId>();

        /// <summary>要素数。</summary>
        public int Count
        {
            get { return _items.Count; }
        }

        /// <summary>追加する。</summary>
        public int Add(ObjectId value)
        {
            _items.Add(value);
            return _items.Count - 1;
        }

        /// <summary>取り除く。</summary>
        public void Remove(ObjectId value)
        {
            _items.Remove(value);
        }

        public IEnumerator<ObjectId> GetEnumerator()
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
}
