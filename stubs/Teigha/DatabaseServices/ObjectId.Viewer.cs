// 代替 (stand-in): ODA Teigha (Drawings .NET) の ObjectId / ObjectIdCollection のうち、3D ビューアが呼び出すメンバー。
namespace Teigha.DatabaseServices
{
    public partial struct ObjectId
    {
        /// <summary>指しているオブジェクトが削除済みかどうか。</summary>
        public bool IsErased
        {
            get { return _object != null && _object.IsErased; }
        }
    }

    public partial class ObjectIdCollection
    {
        /// <summary>index 番目の ID。</summary>
        public ObjectId this[int index]
        {
            get { return _items[index]; }
        }

        /// <summary>含まれているかどうか。</summary>
        public bool Contains(ObjectId value)
        {
            return _items.Contains(value);
        }

        /// <summary>すべて取り除く。</summary>
        public void Clear()
        {
            _items.Clear();
        }
    }
}
