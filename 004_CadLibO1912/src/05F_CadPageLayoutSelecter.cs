/*
 * Keeps the wrappers for every entry in the database's layout dictionary and remembers the
 * model-space one in ModelLayout. Load rebuilds both. Update writes each layout's view in one
 * transaction, creating and committing its own when given null.
 */
namespace Belnedex.CadDrawing
{
    using DB = Teigha.DatabaseServices;


    /// <summary>レイアウト集合編集クラス。</summary>
    /// <remarks>内部作成クラスはフランク宣言して利用する。通常は使用しないこと。</remarks>
    public class CadPageLayoutSelecter : CadPageObjectSelecterBase<CadPageLayout>
    {
        /// <summary>モデル空間を取得する。</summary>
        private CadPageLayout _modelLayout;

        /// <summary>内部コンストラクタ。</summary>
        /// <param name="pageData"></param>
        public CadPageLayoutSelecter(CadPageData pageData) : base(pageData)
        {
            _modelLayout = null;
        }

        /// <summary>リソースの開放を行う。</summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // ModelLayout returns null after Dispose, while the base clears Items.
            _modelLayout = null;
            base.Dispose(disposing);
        }

        /// <summary>モデル空間を取得する。</summary>
        public CadPageLayout ModelLayout
        {
            get { return _modelLayout; }
        }

        /// <summary>読み込みを行う。</summary>
        public override void Load()
        {
            // ModelLayout is not reset here, so when the database is null or no entry is model
            // type it still holds the wrapper from an earlier Load.
            base.Load();
            if (PageData.Database != null)
            {
                using (DB.DBObject ltbl = PageData.Database.LayoutDictionaryId.GetObject(DB.OpenMode.ForRead))
                {
                    if (ltbl is DB.DBDictionary dic)
                    {
                        foreach (DB.DBDictionaryEntry kv in dic)
                        {
                            CadPageLayout layout = new CadPageLayout(kv.Value);
                            Items.Add(layout);
                            // If several entries were model type, the last one in dictionary order
                            // would be kept.
                            if (layout.ModelType)
                            {
                                _modelLayout = layout;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>更新を行う。</summary>
        public override void Update(CadPageTransaction taCreated)
        {
            CadPageTransaction ta = taCreated;
            if (ta == null)
            {
                ta = PageData.CreateTransaction();
            }
            foreach (CadPageLayout layout in Items)
            {
                layout.Update(ta);
            }
            // Only a transaction created here is committed; unlike the layer selecter, no events
            // are raised around the update.
            if (taCreated == null)
            {
                PageData.CommitTransaction(ta);
            }
        }
    }

}
