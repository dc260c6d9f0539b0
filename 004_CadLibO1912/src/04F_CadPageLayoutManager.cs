/*
 * Wraps one layout. When constructed with a non-null id, it reads the layout name and whether it
 * is the model-space layout. If the layout has a current viewport record, it also reads that
 * viewport's center, width and height. SetView stores a new view in memory and marks view data as
 * present. Update then writes center, width and height into the layout's current viewport record.
 * Name is held only in memory, and Update does not write it back.
 */
namespace Belnedex.CadDrawing
{

    using System;
    using Belnedex.DrawingObjects;
    using DB = Teigha.DatabaseServices;


    /// <summary>レイアウト。</summary>
    [Serializable]
    public class CadPageLayout : CadPageObjectBase
    {
        /// <summary>モデル空間レイアウトフラグ。</summary>
        private bool _modelType;

        /// <summary>名称を取得及び設定する。</summary>
        private string _Name;

        /// <summary>ビューポートデータフラグ。</summary>
        private bool _isViewData;

        /// <summary>ビューポート中心座標。</summary>
        private SdoPoint _viewCenter;

        /// <summary>ビューポート幅。</summary>
        private double _viewWidth;

        /// <summary>ビューポート高さ。</summary>
        private double _viewHeight;

        /// <summary>リソースは開放済みかどうかのフラグ。</summary>
        private bool _isDisposed;

        /// <summary>内部用コンストラクタ。</summary>
        /// <param name="objectId">オブジェクトID。</param>
        internal CadPageLayout(DB.ObjectId objectId) : base(objectId)
        {
            _modelType = false;
            _isViewData = false;
            _viewCenter = new SdoPoint();
            _viewWidth = 0D;
            _viewHeight = 0D;
            _isDisposed = false;
            // Without a current viewport, or when its object is not a viewport table record,
            // _isViewData stays false and the view fields keep their zero defaults until SetView
            // is called.
            if (!objectId.IsNull)
            {
                using (DB.DBObject dbo = objectId.GetObject(DB.OpenMode.ForRead))
                {
                    if (dbo is DB.Layout lo)
                    {
                        Name = lo.LayoutName;
                        _modelType = lo.ModelType;
                        if (!lo.CurrentViewportId.IsNull)
                        {
                            using (DB.DBObject cvdbo = lo.CurrentViewportId.GetObject(DB.OpenMode.ForRead))
                            {
                                if (cvdbo is DB.ViewportTableRecord vt)
                                {
                                    _isViewData = true;
                                    // CadPageData converts the point to the library's SdoPoint
                                    // here, and ToPoint2d converts it back in Update.
                                    _viewCenter = CadPageData.ToSdoPoint(vt.CenterPoint);
                                    _viewWidth = vt.Width;
                                    _viewHeight = vt.Height;
                                }
                            }
                        }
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

        /// <summary>名称を取得及び設定する。</summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>モデル空間レイアウトかどうか。</summary>
        public bool ModelType
        {
            get { return _modelType; }
        }

        /// <summary>ビューを設定する。</summary>
        public void SetView(SdoPoint center, double width, double height)
        {
            // The values are stored unchecked and reach the viewport only on the next Update,
            // which must find a current viewport to write them.
            _viewCenter = center;
            _viewWidth = width;
            _viewHeight = height;
            _isViewData = true;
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
                    if (dbo is DB.Layout lo)
                    {
                        // Skipping when no view was read or set keeps a viewport from receiving
                        // the zero defaults.
                        if (_isViewData)
                        {
                            DB.ObjectId cvpOId = lo.CurrentViewportId;
                            if (!lo.CurrentViewportId.IsNull)
                            {
                                // The layout is opened through ta, but its viewport record is
                                // opened through its ObjectId directly.
                                using (DB.DBObject cvpo = cvpOId.GetObject(DB.OpenMode.ForWrite))
                                {
                                    if (cvpo is DB.ViewportTableRecord vt)
                                    {
                                        vt.CenterPoint = CadPageData.ToPoint2d(_viewCenter);
                                        vt.Width = _viewWidth;
                                        vt.Height = _viewHeight;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

}
