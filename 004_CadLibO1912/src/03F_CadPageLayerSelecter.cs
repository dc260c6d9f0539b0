/*
 * Manages the layer wrappers of one page. Load rebuilds Items from every record in the database's
 * layer table, and Update writes each wrapper back in one transaction, raising Updating before and
 * Updated after. Update and CreateItem open and commit their own transaction from PageData when
 * given null, and leave a passed-in transaction for the caller to commit. Import replaces Items
 * with copies of another selecter's layers, reusing wrappers whose object id matches.
 * UnlockAllLayer returns exactly the layers it unlocked, and that list is the input LockLayer
 * needs to lock them again.
 */
namespace Belnedex.CadDrawing
{

    using System;
    using Belnedex.Utilities;
    using DB = Teigha.DatabaseServices;


    /// <summary>レイヤ集合編集クラス。</summary>
    /// <remarks>内部作成クラスはフランク宣言して利用する。通常は使用しないこと。</remarks>
    public class CadPageLayerSelecter : CadPageObjectSelecterBase<CadPageLayer>
    {
        /// <summary>保存開始イベントのハンドラ型。</summary>
        public delegate void UpdatingEventHandler(object sender, EventArgs e);

        /// <summary>保存終了イベントのハンドラ型。</summary>
        public delegate void UpdatedEventHandler(object sender, EventArgs e);

        /// <summary>保存開始イベント。</summary>
        public event UpdatingEventHandler Updating;

        /// <summary>保存終了イベント。</summary>
        public event UpdatedEventHandler Updated;

        /// <summary>内部コンストラクタ。</summary>
        /// <param name="pageData"></param>
        public CadPageLayerSelecter(CadPageData pageData) : base(pageData)
        {
        }

        /// <summary>読み込みを行う。</summary>
        public override void Load()
        {
            base.Load();
            // With no database, Items stays empty after base.Load cleared it.
            if (PageData.Database != null)
            {
                using (DB.DBObject ltbl = PageData.Database.LayerTableId.GetObject(DB.OpenMode.ForRead))
                {
                    if (ltbl is DB.LayerTable ltl)
                    {
                        // Each wrapper reads its own record in its constructor, and wrappers are
                        // added in the layer table's enumeration order.
                        foreach(DB.ObjectId objId in ltl)
                        {
                            Items.Add(new CadPageLayer(objId));
                        }
                    }
                }
            }
        }

        /// <summary>更新を行う。</summary>
        /// <param name="taCreated">トランザクション。</param>
        public override void Update(CadPageTransaction taCreated)
        {
            // Updating is raised before any transaction exists and Updated only after the commit;
            // if a layer's Update throws, Updated is not raised and a transaction created here is
            // not committed.
            OnUpdating(EventArgs.Empty);
            CadPageTransaction ta = taCreated;
            if (ta == null)
            {
                ta = PageData.CreateTransaction();
            }
            foreach(CadPageLayer layer in Items)
            {
                layer.Update(ta);
            }
            // Only a transaction created here is committed; a caller-supplied one stays open for
            // further work.
            if (taCreated == null)
            {
                PageData.CommitTransaction(ta);
            }
            OnUpdated(EventArgs.Empty);
        }

        /// <summary>インポートする。</summary>
        /// <param name="source">コピー元。</param>
        public void Import(CadPageLayerSelecter source)
        {
            // The current wrappers are set aside so layers already present can be matched by
            // object id and reused; wrappers with no match in source are dropped from Items.
            var sourcee = new CadPageObjectCollectionBase<CadPageLayer>();
            sourcee.AddRange(Items);
            Items.Clear();
            foreach(CadPageLayer layer in source.Items)
            {
                // With no wrapper of the same ObjectId a blank template is created; either way
                // Import then copies the source's id, name, visibility and color into it.
                var target = sourcee.ObjectIdOf(layer.ObjectId);
                if (target == null)
                {
                    target = new CadPageLayer();
                }
                target.Import(layer);
                Items.Add(target);
            }
        }

        /// <summary>レイヤを作成する。</summary>
        /// <param name="name">レイヤ名。</param>
        public CadPageLayer CreateItem(string name)
        {
            // Passing null makes the overload open and commit its own transaction.
            return CreateItem(name, null);
        }

        /// <summary>レイヤを作成する。</summary>
        /// <param name="name">レイヤ名。</param>
        internal CadPageLayer CreateItem(string name, CadPageTransaction taCreated)
        {
            CadPageLayer item = null;
            CadPageTransaction ta = taCreated;
            if (ta == null)
            {
                ta = PageData.CreateTransaction();
            }
            // The table is opened for write because a record is added; the false argument keeps
            // erased objects from being opened.
            var ltbl = ta.Ta.GetObject(PageData.Database.LayerTableId, DB.OpenMode.ForWrite, false);
            if (ltbl is DB.LayerTable)
            {
                DB.LayerTable lt = ltbl as DB.LayerTable;
                DB.LayerTableRecord ltr = new DB.LayerTableRecord();
                ltr.Name = name;
                // Adding the record to the table yields its ObjectId, through which the new
                // wrapper reads the layer back; the wrapper is not added to Items, so this
                // selecter's Update does not include it unless it is added.
                var ltrid = lt.Add(ltr);
                ltr.Dispose();
                item = new CadPageLayer(ltrid);
                item.Name = name;
            }
            if (ltbl != null)
            {
                ltbl.Dispose();
            }
            if (taCreated == null)
            {
                PageData.CommitTransaction(ta);
            }
            // Null is returned when the opened object is not a layer table.
            return item;
        }

        /// <summary>レイヤ名称から情報を取得する。</summary>
        public CadPageLayer NameOf(string name)
        {
            CadPageLayer item = null;
            foreach(CadPageLayer layer in Items)
            {
                // Null and empty compare equal, so NameOf(null) finds the first layer with an
                // empty or null name; comparison is exact and case-sensitive, and the first match
                // in Items order wins.
                if ((layer.Name ?? "") == (name ?? ""))
                {
                    item = layer;
                    break;
                }
            }
            return item;
        }

        /// <summary>ロックされているすべてのレイヤをアンロックする。</summary>
        /// <returns>アンロックしたレイヤのコレクション</returns>
        public System.Collections.Generic.List<CadPageLayer> UnlockAllLayer()
        {
            var unlockLayers = new System.Collections.Generic.List<CadPageLayer>();
            foreach(CadPageLayer layer in Items)
            {
                // Each record is opened for write through its ObjectId directly, not through a
                // CadPageTransaction.
                using (var dbo = layer.ObjectId.GetObject(DB.OpenMode.ForWrite))
                {
                    if (dbo is DB.LayerTableRecord ltr)
                    {
                        if (ltr.IsLocked)
                        {
                            ltr.IsLocked = false;
                            // Only layers that were locked are collected, so passing this list to
                            // LockLayer locks just those again.
                            unlockLayers.Add(layer);
                        }
                    }
                }
            }
            return unlockLayers;
        }

        /// <summary>レイヤをロックする。</summary>
        /// <param name="layers">ロックするレイヤのコレクション。</param>
        public void LockLayer(System.Collections.Generic.List<CadPageLayer> layers)
        {
            foreach(CadPageLayer layer in layers)
            {
                using (var dbo = layer.ObjectId.GetObject(DB.OpenMode.ForWrite))
                {
                    if (dbo is DB.LayerTableRecord ltr)
                    {
                        // The lock is set without checking the current state; objects that are not
                        // layer records are skipped.
                        ltr.IsLocked = true;
                    }
                }
            }
        }

        /// <summary>保存開始イベント。</summary>
        protected void OnUpdating(EventArgs e)
        {
            Updating?.Invoke(this, e);
        }

        /// <summary>保存終了イベント。</summary>
        protected void OnUpdated(EventArgs e)
        {
            Updated?.Invoke(this, e);
        }
    }

}
