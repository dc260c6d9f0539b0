/*
 * Base for the selecter classes. It ties one page's data to a collection of page-object wrappers,
 * and Load only clears Items for subclasses to refill. Update() forwards null to
 * Update(CadPageTransaction), which subclasses override and treat null as "open and commit your
 * own". Dispose clears Items and drops the page-data reference once.
 */
namespace Belnedex.CadDrawing
{

    using Belnedex.DrawingObjects;
    using System;


    /// <summary>ページ内オブジェクト編集クラス。</summary>
    /// <remarks>内部作成クラスはフランク宣言して利用する。通常は使用しないこと。</remarks>
    /// <see cref="Belnedex.CadDrawing.CadPageObjectBase"/>
    [Serializable]
    public abstract class CadPageObjectSelecterBase<TItem> : IDisposable where TItem : CadPageObjectBase
    {
        /// <summary>ドローン図面ページデータ。</summary>
        private CadPageData pageData;

        ///<summary>すべてのパートを取得する。</summary>
        private CadPageObjectCollectionBase<TItem> items;

        /// <summary>IDisposable の実装。</summary>
        private bool isDisposed;

        /// <summary>内部コンストラクタ。</summary>
        /// <param name="pageData"></param>
        internal CadPageObjectSelecterBase(CadPageData pageData)
        {
            this.pageData = null;
            items = null;
            isDisposed = false;
            this.pageData = pageData;
            // Items is created once and never replaced, so a reference taken from Items stays
            // valid across Load calls, which only clear it.
            items = new CadPageObjectCollectionBase<TItem>();
        }

        /// <summary>リソースの開放を行う。</summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                // Clear removes the wrappers from the list without calling their Dispose.
                items.Clear();
                pageData = null;
            }
            isDisposed = true;
        }

        /// <summary>リソースの開放を行う。</summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>ドローン図面ページデータ。</summary>
        public CadPageData PageData
        {
            get
            {
                return pageData;
            }
        }

        ///<summary>すべてのパートを取得する。</summary>
        /// <remarks>一つずつ走査する場合にはこちらを使用する。</remarks>
        public CadPageObjectCollectionBase<TItem> Items
        {
            get
            {
                return items;
            }
        }

        /// <summary>読み込みを行う。</summary>
        public virtual void Load()
        {
            items.Clear();
        }

        /// <summary>更新を行う。</summary>
        public virtual void Update()
        {
            // Null means no outside transaction; the layer and layout selecters then create and
            // commit their own.
            Update(null);
        }

        /// <summary>更新を行う。</summary>
        /// <param name="taCreated">トランザクション。</param>
        public virtual void Update(CadPageTransaction taCreated)
        {
        }
    }

}
