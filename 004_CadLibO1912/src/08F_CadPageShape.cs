namespace Belnedex.CadDrawing
{

    using System;
    using Belnedex.DrawingObjects;


    /// <summary>ドローン図面ページを表示するピクチャ枠の図形。</summary>
    /// <remarks>図形の領域に、ページの図面をビューのずれ分だけ移動して置く。</remarks>
    [Serializable]
    public class CadPageShape : SdoShape
    {
        /// <summary>表示するページデータ。</summary>
        [NonSerialized]
        private CadPageData _pageData;

        /// <summary>ページ表示のずれ。</summary>
        private SdoPoint _cadPageViewOffset;

        /// <summary>コンストラクタ。</summary>
        /// <param name="shapes">所属する図形コレクション。</param>
        /// <param name="key">キー。</param>
        /// <param name="layerKey">所属するレイヤのキー。</param>
        /// <param name="backColor">背景色。</param>
        public CadPageShape(SdoShapeCollection shapes, int key, int layerKey, System.Drawing.Color backColor)
            : base(shapes, SdoShapeTypes.ShapeTypePictureFrame, key, layerKey)
        {
            _pageData = null;
            _cadPageViewOffset = new SdoPoint();
            FillColor = backColor;
        }

        /// <summary>表示するページデータを取得及び設定する。</summary>
        public CadPageData PageData
        {
            get { return _pageData; }
            set { _pageData = value; }
        }

        /// <summary>ページ表示のずれを取得及び設定する。</summary>
        public SdoPoint CadPageViewOffset
        {
            get { return _cadPageViewOffset; }
            set { _cadPageViewOffset = value; }
        }
    }

}
