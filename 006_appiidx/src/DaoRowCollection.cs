namespace Belnedex.AlmFileAccess;

/// <summary>
/// レコードのコレクション
/// </summary>
public class DaoRowCollection: System.Collections.Generic.IEnumerable<DaoRow>
{

    //テーブル
    private DaoTable _table;

    //レコードのコレクション
    private System.Collections.Generic.List<DaoRow> _items;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="table">テーブル</param>
    public DaoRowCollection(DaoTable table)
    {
        _table = null;
        _items = new System.Collections.Generic.List<DaoRow>();
        // The table is fixed here; rows added later find their fields through it.
        _table = table;
    }

    /// <summary>
    /// テーブル
    /// </summary>
    public DaoTable Table
    {
        get
        {
            return _table;
        }
    }

    /// <summary>
    /// レコードの総数
    /// </summary>
    public int Count
    {
        get
        {
            return _items.Count;
        }
    }


    /// <summary>
    /// DaoRow を追加する
    /// </summary>
    /// <param name="item">追加するアイテム</param>
    public virtual void Add(DaoRow item)
    {
        //親子関係を設定
        item.OwnerCollection = this;

        //コレクションに追加
        _items.Add(item);
    }


    /// <summary>
    /// DaoRow コレクションをクリアする
    /// </summary>
    public virtual void Clear()
    {
        // Clear and Remove leave each row's OwnerCollection pointing here, so a removed row still
        // resolves field names through this table.
        _items.Clear();
    }


    /// <summary>
    /// IEnumerator インターフェイスの実装
    /// </summary>
    /// <returns>IEnumerator</returns>
    public System.Collections.Generic.IEnumerator<DaoRow> GetEnumerator()
    {
        return (System.Collections.Generic.IEnumerator<DaoRow>)_items.GetEnumerator();
    }


    /// <summary>
    /// IEnumerator インターフェイスの実装
    /// </summary>
    /// <returns>IEnumerator</returns>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return (System.Collections.IEnumerator)_items.GetEnumerator();
    }


    /// <summary>
    /// DaoRow を削除する
    /// </summary>
    /// <param name="item">削除アイテム</param>
    public virtual void Remove(DaoRow item)
    {
        // A row that is not in the list is ignored.
        _items.Remove(item);
    }

    /// <summary>
    /// アイテムのインデクサー
    /// </summary>
    /// <param name="index">アイテムのインデックス</param>
    /// <returns>アイテム</returns>
    public DaoRow this[int index]
    {
        get
        {
            // Throws ArgumentOutOfRangeException for an index outside 0..Count-1.
            return _items[index];
        }
    }
}
