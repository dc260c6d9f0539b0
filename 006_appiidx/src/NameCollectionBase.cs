/*
 * Provides name-keyed collections in which each item knows its owner and lookups ignore letter
 * case, because every key is the item's Name passed through ToLower. Adding or clearing drops a
 * cached name-to-position map, and IndexAt rebuilds it on its next call by numbering the keys in
 * enumeration order, so positions match the order GetEnumerator yields. Concrete item and
 * collection pairs describe index fields, indexes and table fields.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Belnedex.AlmFileAccess
{
    /// <summary>
    /// ユニーク文字列に対する項目を_itemとして保持するObject
    /// </summary>
    public abstract class DaoNameItemBase<T> where T : DaoNameItemBase<T>
    {
        /// <summary>
        /// Set by the collection's Add. It stays null for an item that was never added, and IndexOf
        /// then throws NullReferenceException.
        /// </summary>
        protected DaoNameCollectionBase<T> _ownerCollection;
        public DaoNameCollectionBase<T> OwnerCollection
        {
            get { return _ownerCollection; }
            set { _ownerCollection = value; }
        }

        protected string _name;
        public string Name
        {
            get { return _name; }
            // Renaming after Add does not re-key the owner's dictionary: the old name still finds
            // the item, but IndexOf uses the new name and returns -1.
            set { _name = value; }
        }

        /// <summary>
        /// 並び順番を返す 
        /// </summary>
        public int IndexOf()
        {
            return _ownerCollection.IndexAt((T)this);
        }

        public DaoNameItemBase(string name)
        {
            _ownerCollection = null;
            _name = "";
            _name = name;
        }
    }

    /// <summary>
    /// Dictionaryを使用して、ユニーク文字列を保持するCollection
    /// 大文字小文字の区別をなくす
    /// </summary>
    public abstract class DaoNameCollectionBase<T> : IEnumerable<T> where T : DaoNameItemBase<T>
    {

        /// <summary>
        /// Keys are lowered names and values are the items.
        /// </summary>
        protected Dictionary<string, T> _itemDic;
        /// <summary>
        /// Position cache: null until IndexAt needs it, and reset to null whenever Add or Clear
        /// changes the contents.
        /// </summary>
        protected Dictionary<string, int> _itemIndexDic;

        /// <summary>
        /// 保持Item数
        /// </summary>
        public int Count { get { return _itemDic.Count; } }

        public DaoNameCollectionBase()
        {
            _itemDic = new Dictionary<string, T>();
            _itemIndexDic = null;
        }

        /// <summary>
        /// 特定の要素を含んでいるかどうか
        /// 小文字に置き換えて判定しています。
        /// </summary>
        /// <param name="name">検索する文字列</param>
        public bool Contains(string name)
        {
            // ToLower uses the current culture, so matching follows that culture's casing rules,
            // and a null name throws.
            return _itemDic.ContainsKey(name.ToLower());
        }

        /// <summary>
        /// Collectionの要素を消去
        /// </summary>
        public virtual void Clear()
        {
            _itemDic.Clear();
            _itemIndexDic = null;
        }

        /// <summary>
        /// 要素を追加
        /// </summary>
        /// <param name="item">追加する項目</param>
        public virtual void Add(T item)
        {
            // The owner is assigned before the dictionary insert. A duplicate name ("Room" after
            // "ROOM") therefore throws ArgumentException yet leaves the rejected item pointing at
            // this collection.
            item.OwnerCollection = this;
            _itemDic.Add(item.Name.ToLower(), item);
            _itemIndexDic = null;
        }

        /// <summary>
        /// 添え字による検索ではなくName文字列で検索する。
        /// </summary>
        public T this[string name]
        {
            get
            {
                // Throws KeyNotFoundException for an absent name, whereas TryItem returns null
                // instead.
                return _itemDic[name.ToLower()];
            }
        }

        /// <summary>
        /// 見つからない場合はNullを返す
        /// </summary>
        public T TryItem(string name)
        {
            T t = null;

            name = name.ToLower();
            if (_itemDic.ContainsKey(name))
            {
                t = _itemDic[name];
            }

            return t;
        }


        public IEnumerator<T> GetEnumerator()
        {
            return _itemDic.Values.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _itemDic.Values.GetEnumerator();
        }

        /// <summary>
        /// itemの並び順番を返す
        /// </summary>
        public int IndexAt(T item)
        {
            int index = -1;

            // Built lazily by numbering the keys 0, 1, 2 and so on in the order the dictionary
            // enumerates them, the same order GetEnumerator yields values.
            if (_itemIndexDic == null)
            {
                _itemIndexDic = new Dictionary<string, int>();
                int i = 0;
                foreach (string key in _itemDic.Keys)
                {
                    _itemIndexDic.Add(key, i);
                    i++;
                }
            }

            // Looks up by name, not by reference, so a different item with the same name gets the
            // stored item's position, and a name that is not stored gives -1.
            string inKey = item.Name.ToLower();
            if (_itemIndexDic.ContainsKey(inKey))
            {
                index = _itemIndexDic[inKey];
            }
            return index;
        }
    };

    public class DaoIndexField : DaoNameItemBase<DaoIndexField>
    {
        public bool Descending;

        public DaoIndexField(string name) : base(name)
        {
            this.Descending = false;
        }
    }

    public class DaoIndexFieldCollection : DaoNameCollectionBase<DaoIndexField>
    {
    }


    public class DaoIndex : DaoNameItemBase<DaoIndex>
    {
        public bool Primary;
        public DaoIndexFieldCollection Fields;

        public DaoIndex(string name) : base(name)
        {
            Primary = false;
            // Each index starts with its own empty field collection.
            Fields = new DaoIndexFieldCollection();
        }
    }

    public class DaoDataIndexCollection : DaoNameCollectionBase<DaoIndex>
    {
    }

    public class DaoField : DaoNameItemBase<DaoField>
    {
        public int Attributes;
        public DaoDataTypes DataType;
        public int Size;

        public DaoField(string name) : base(name)
        {
            this.Attributes = 0;
            this.DataType = DaoDataTypes.none;
            this.Size = 0;
        }
    }

    public class DaoFieldCollection : DaoNameCollectionBase<DaoField>
    {
        public override void Add(DaoField item)
        {
            base.Add(item);
        }
    }
}
