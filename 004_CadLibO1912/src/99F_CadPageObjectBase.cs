/*
 * Base for page objects that mirror one database object. It holds the object's ObjectId, lets
 * library code read and reassign it, and gives subclasses an empty Update to override. Dispose
 * resets the id to a null ObjectId once, and subclasses chain their own guarded Dispose(bool) to
 * it.
 */
namespace Belnedex.CadDrawing
{

    using System;
    using Belnedex.DrawingObjects;
    using DB = Teigha.DatabaseServices;


    /// <summary>ドローン図面ページオブジェクトスーパークラス。</summary>
    /// <remarks>レイン型を作る場合はこのクラスを継承する。</remarks>
    /// <see cref="CadPageObjectCollectionBase{TItem}"/>
    public abstract class CadPageObjectBase : IDisposable
    {
        /// <summary>オブジェクトID。</summary>
        protected DB.ObjectId _objectId;

        /// <summary>リソースは開放済みかどうかのフラグ。</summary>
        private bool _isDisposed;

        /// <summary>コンストラクタ。</summary>
        public CadPageObjectBase() : this(new DB.ObjectId())
        {
        }

        /// <summary>コンストラクタ。</summary>
        /// <param name="objectId">オブジェクトID。</param>
        internal CadPageObjectBase(DB.ObjectId objectId)
        {
            _objectId = new DB.ObjectId();
            _isDisposed = false;
            // The stored id is exactly the one passed, which may be null; subclasses test IsNull
            // before touching the database.
            _objectId = objectId;
        }

        /// <summary>リソースの開放を行う。</summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                // After disposal ObjectId reads as null, so subclass constructors and Update calls
                // that check IsNull skip the database.
                _objectId = new DB.ObjectId();
                _isDisposed = true;
            }
        }

        /// <summary>リソースの開放を行う。</summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>オブジェクトIDを返す。</summary>
        internal DB.ObjectId ObjectId
        {
            get { return _objectId; }
            set { _objectId = value; }
        }

        /// <summary>更新を行う。</summary>
        /// <param name="ta">トランザクション。</param>
        public virtual void Update(CadPageTransaction ta)
        {
        }
    }

}
