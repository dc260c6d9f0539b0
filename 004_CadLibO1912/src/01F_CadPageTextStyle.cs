namespace Belnedex.CadDrawing
{

    using System;
    using DB = Teigha.DatabaseServices;


    /// <summary>ページ内のテキストスタイル。</summary>
    [Serializable]
    public class CadPageTextStyle : CadPageObjectBase
    {
        /// <summary>名称。</summary>
        private string _name;

        /// <summary>リソースは開放済みかどうかのフラグ。</summary>
        private bool _isDisposed;

        /// <summary>内部作成コンストラクタ。</summary>
        /// <param name="objectId">オブジェクトID。</param>
        internal CadPageTextStyle(DB.ObjectId objectId) : base(objectId)
        {
            _name = null;
            _isDisposed = false;
            if (!objectId.IsNull)
            {
                using (DB.DBObject dbo = objectId.GetObject(DB.OpenMode.ForRead))
                {
                    if (dbo is DB.TextStyleTableRecord tsr)
                    {
                        _name = tsr.Name;
                    }
                }
            }
        }

        /// <summary>リソースの開放を行う。</summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                base.Dispose(disposing);
                _isDisposed = true;
            }
        }

        /// <summary>テキストスタイル名を取得及び設定する。</summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>更新を行う。</summary>
        /// <param name="ta">トランザクション。</param>
        public override void Update(CadPageTransaction ta)
        {
            base.Update(ta);
            if (!_objectId.IsNull)
            {
                using (DB.DBObject dbo = ta.Ta.GetObject(_objectId, DB.OpenMode.ForWrite))
                {
                    if (dbo is DB.TextStyleTableRecord tsr)
                    {
                        if ((tsr.Name ?? "") != (Name ?? ""))
                        {
                            tsr.Name = Name;
                        }
                    }
                }
            }
        }
    }

}
