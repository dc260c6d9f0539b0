namespace Belnedex.DrawingObjects
{

    using System;
    using System.Collections.Generic;


    /// <summary>図面ページ。レイヤと図形を保持する。</summary>
    [Serializable]
    public class SdoPage
    {
        /// <summary>レイヤ。</summary>
        private readonly SdoLayerCollection _layers;

        /// <summary>図形。</summary>
        private readonly SdoShapeCollection _shapes;

        /// <summary>コンストラクタ。</summary>
        public SdoPage()
        {
            _layers = new SdoLayerCollection();
            _shapes = new SdoShapeCollection(this);
        }

        /// <summary>レイヤを取得する。</summary>
        public SdoLayerCollection Layers
        {
            get { return _layers; }
        }

        /// <summary>図形を取得する。</summary>
        public SdoShapeCollection Shapes
        {
            get { return _shapes; }
        }
    }

    /// <summary>図面ページのレイヤ。</summary>
    [Serializable]
    public class SdoLayer
    {
        /// <summary>キー。</summary>
        private readonly int _key;

        /// <summary>コンストラクタ。</summary>
        /// <param name="key">キー。図形はこのキーでレイヤを指す。</param>
        /// <param name="text">レイヤ名。</param>
        public SdoLayer(int key, string text)
        {
            _key = key;
            Text = text;
            Visible = true;
            IsShapeUse = true;
            DrawColor = System.Drawing.Color.Empty;
        }

        /// <summary>キーを取得する。</summary>
        public int Key
        {
            get { return _key; }
        }

        /// <summary>レイヤ名を取得及び設定する。</summary>
        public string Text { get; set; }

        /// <summary>表示するかどうかを取得及び設定する。</summary>
        public bool Visible { get; set; }

        /// <summary>図形の配置に使うかどうかを取得及び設定する。</summary>
        public bool IsShapeUse { get; set; }

        /// <summary>レイヤの描画色を取得及び設定する。空の場合は図形ごとの色で描く。</summary>
        public System.Drawing.Color DrawColor { get; set; }
    }

    /// <summary>レイヤのコレクション。</summary>
    [Serializable]
    public class SdoLayerCollection : List<SdoLayer>
    {
    }

    /// <summary>図形のコレクション。</summary>
    [Serializable]
    public class SdoShapeCollection : List<SdoShape>
    {
        /// <summary>所属するページ。</summary>
        private readonly SdoPage _page;

        /// <summary>コンストラクタ。</summary>
        /// <param name="page">所属するページ。</param>
        public SdoShapeCollection(SdoPage page)
        {
            _page = page;
        }

        /// <summary>所属するページを取得する。</summary>
        public SdoPage Page
        {
            get { return _page; }
        }

        /// <summary>標準の図形を作成する。</summary>
        /// <remarks>コレクションへの追加は呼び出し側で行う。</remarks>
        /// <param name="shapes">図形コレクション。</param>
        /// <param name="shapeType">図形の種類。</param>
        /// <param name="key">図形のキー。</param>
        /// <param name="layerKey">所属するレイヤのキー。</param>
        public static SdoShape CreateShapeStandard(SdoShapeCollection shapes, SdoShapeTypes shapeType, int key, int layerKey)
        {
            SdoShape shape = null;
            switch (shapeType)
            {
                case SdoShapeTypes.CLine: shape = new SdoLineShape(shapes, key, layerKey); break;
                case SdoShapeTypes.CArc: shape = new SdoArcShape(shapes, key, layerKey); break;
                case SdoShapeTypes.CCircle: shape = new SdoCircleShape(shapes, key, layerKey); break;
                case SdoShapeTypes.CEllipse: shape = new SdoEllipseShape(shapes, key, layerKey); break;
                case SdoShapeTypes.CText: shape = new SdoTextShape(shapes, key, layerKey); break;
                case SdoShapeTypes.CRasterImage: shape = new SdoImageShape(shapes, key, layerKey); break;
                default: shape = new SdoShape(shapes, shapeType, key, layerKey); break;
            }
            return shape;
        }
    }

}
