namespace Belnedex.DrawingObjects
{

    using System;
    using Belnedex.DrawingObjects.BaseCollections;


    /// <summary>図形の基底。</summary>
    /// <remarks>
    /// 図形は幅×高さの矩形で、基点(Pin)の位置を基点位置(PinType)が示す矩形上の点に合わせ、基点を中心に角度(Angle)だけ回転して置く。
    /// 座標はY軸上向き。
    /// </remarks>
    [Serializable]
    public class SdoShape
    {
        /// <summary>所属する図形コレクション。</summary>
        private readonly SdoShapeCollection _shapes;

        /// <summary>図形の種類。</summary>
        private readonly SdoShapeTypes _shapeType;

        /// <summary>キー。</summary>
        private readonly int _key;

        /// <summary>所属するレイヤのキー。</summary>
        private readonly int _layerKey;

        /// <summary>作業用の座標(ポリラインとして描く点)。</summary>
        private readonly SdoPointCollection _workDatas;

        /// <summary>コンストラクタ。</summary>
        /// <param name="shapes">所属する図形コレクション。</param>
        /// <param name="shapeType">図形の種類。</param>
        /// <param name="key">キー。</param>
        /// <param name="layerKey">所属するレイヤのキー。</param>
        public SdoShape(SdoShapeCollection shapes, SdoShapeTypes shapeType, int key, int layerKey)
        {
            _shapes = shapes;
            _shapeType = shapeType;
            _key = key;
            _layerKey = layerKey;
            _workDatas = new SdoPointCollection();
            LineColor = System.Drawing.Color.Black;
            LineWidth = 0f;
            FillColor = System.Drawing.Color.Empty;
            PinType = SdoShapePinTypes.LeftBottom;
        }

        /// <summary>図形の種類を取得する。</summary>
        public SdoShapeTypes ShapeType
        {
            get { return _shapeType; }
        }

        /// <summary>キーを取得する。</summary>
        public int Key
        {
            get { return _key; }
        }

        /// <summary>所属するレイヤを取得する。ページに無い場合は null。</summary>
        public SdoLayer Layer
        {
            get
            {
                foreach (SdoLayer layer in _shapes.Page.Layers)
                {
                    if (layer.Key == _layerKey)
                    {
                        return layer;
                    }
                }
                return null;
            }
        }

        /// <summary>線の色を取得及び設定する。</summary>
        public System.Drawing.Color LineColor { get; set; }

        /// <summary>線の太さを取得及び設定する。</summary>
        public float LineWidth { get; set; }

        /// <summary>作業用の座標(ポリラインとして描く点)を取得する。</summary>
        public SdoPointCollection WorkDatas
        {
            get { return _workDatas; }
        }

        /// <summary>閉じた図形かどうかを取得及び設定する。</summary>
        public bool Closed { get; set; }

        /// <summary>一定の線幅を取得及び設定する。0の場合は線幅を持たない。</summary>
        public double ConstantWidth { get; set; }

        /// <summary>塗りつぶすかどうかを取得及び設定する。</summary>
        public bool FillDraw { get; set; }

        /// <summary>塗りつぶしの色を取得及び設定する。</summary>
        public System.Drawing.Color FillColor { get; set; }

        /// <summary>横幅を取得及び設定する。</summary>
        public double Width { get; set; }

        /// <summary>縦幅を取得及び設定する。</summary>
        public double Height { get; set; }

        /// <summary>回転角(度、反時計回り)を取得及び設定する。</summary>
        public double Angle { get; set; }

        /// <summary>回転角(ラジアン)を取得する。</summary>
        public double AngleRadians
        {
            get { return Angle * Math.PI / 180.0; }
        }

        /// <summary>基点を取得及び設定する。</summary>
        public SdoPoint Pin { get; set; }

        /// <summary>基点が矩形上のどこかを取得及び設定する。</summary>
        public SdoShapePinTypes PinType { get; set; }

        /// <summary>回転後の図形を囲む領域を取得する。</summary>
        public SdoRectRegion RectRegion
        {
            get
            {
                var p1 = GetPinOffset(SdoShapePinTypes.LeftBottom);
                var p2 = GetPinOffset(SdoShapePinTypes.RightBottom);
                var p3 = GetPinOffset(SdoShapePinTypes.Right);
                var p4 = GetPinOffset(SdoShapePinTypes.Left);
                var region = new SdoRectRegion(
                    Math.Min(Math.Min(p1.X, p2.X), Math.Min(p3.X, p4.X)),
                    Math.Min(Math.Min(p1.Y, p2.Y), Math.Min(p3.Y, p4.Y)),
                    Math.Max(Math.Max(p1.X, p2.X), Math.Max(p3.X, p4.X)),
                    Math.Max(Math.Max(p1.Y, p2.Y), Math.Max(p3.Y, p4.Y)));
                region.X1 += Pin.X;
                region.X2 += Pin.X;
                region.Y1 += Pin.Y;
                region.Y2 += Pin.Y;
                return region;
            }
        }

        /// <summary>回転前の左下の座標を返す。</summary>
        public SdoPoint GetLeftBottomPoint()
        {
            var ret = Pin;
            ret.Subtract(GetLocalPoint(PinType));
            return ret;
        }

        /// <summary>基点から、指定した矩形上の点までの移動量(回転後)を返す。</summary>
        /// <param name="pinType">矩形上の点。</param>
        public SdoPoint GetPinOffset(SdoShapePinTypes pinType)
        {
            var ret = GetLocalPoint(pinType);
            ret.Subtract(GetLocalPoint(PinType));
            ret.Rotation(new SdoPoint(0, 0), AngleRadians);
            return ret;
        }

        /// <summary>回転前の矩形の左下から、指定した矩形上の点までの移動量を返す。</summary>
        private SdoPoint GetLocalPoint(SdoShapePinTypes pinType)
        {
            var ret = new SdoPoint();
            switch (pinType)
            {
                case SdoShapePinTypes.Left: ret = new SdoPoint(0, Height); break;
                case SdoShapePinTypes.LeftCenter: ret = new SdoPoint(0, Height / 2.0); break;
                case SdoShapePinTypes.LeftBottom: ret = new SdoPoint(0, 0); break;
                case SdoShapePinTypes.Center: ret = new SdoPoint(Width / 2.0, Height); break;
                case SdoShapePinTypes.CenterCenter: ret = new SdoPoint(Width / 2.0, Height / 2.0); break;
                case SdoShapePinTypes.CenterBottom: ret = new SdoPoint(Width / 2.0, 0); break;
                case SdoShapePinTypes.Right: ret = new SdoPoint(Width, Height); break;
                case SdoShapePinTypes.RightCenter: ret = new SdoPoint(Width, Height / 2.0); break;
                case SdoShapePinTypes.RightBottom: ret = new SdoPoint(Width, 0); break;
            }
            return ret;
        }
    }

    /// <summary>線分(折れ線)図形。</summary>
    [Serializable]
    public class SdoLineShape : SdoShape
    {
        /// <summary>頂点。</summary>
        private readonly SdoPointCollection _vertexes;

        /// <summary>コンストラクタ。</summary>
        public SdoLineShape(SdoShapeCollection shapes, int key, int layerKey) : base(shapes, SdoShapeTypes.CLine, key, layerKey)
        {
            _vertexes = new SdoPointCollection();
        }

        /// <summary>頂点を取得する。</summary>
        public SdoPointCollection Vertexes
        {
            get { return _vertexes; }
        }
    }

    /// <summary>円弧図形。</summary>
    [Serializable]
    public class SdoArcShape : SdoShape
    {
        /// <summary>コンストラクタ。</summary>
        public SdoArcShape(SdoShapeCollection shapes, int key, int layerKey) : base(shapes, SdoShapeTypes.CArc, key, layerKey)
        {
        }

        /// <summary>中心を取得及び設定する。</summary>
        public SdoPoint Center { get; set; }

        /// <summary>半径を取得及び設定する。</summary>
        public double Radius { get; set; }

        /// <summary>開始角(ラジアン)を取得及び設定する。</summary>
        public double StartAngle { get; set; }

        /// <summary>終了角(ラジアン)を取得及び設定する。</summary>
        public double EndAngle { get; set; }
    }

    /// <summary>円図形。</summary>
    [Serializable]
    public class SdoCircleShape : SdoShape
    {
        /// <summary>コンストラクタ。</summary>
        public SdoCircleShape(SdoShapeCollection shapes, int key, int layerKey) : base(shapes, SdoShapeTypes.CCircle, key, layerKey)
        {
        }

        /// <summary>中心を取得及び設定する。</summary>
        public SdoPoint Center { get; set; }

        /// <summary>半径を取得及び設定する。</summary>
        public double Radius { get; set; }
    }

    /// <summary>楕円図形。図形の矩形に内接する。</summary>
    [Serializable]
    public class SdoEllipseShape : SdoShape
    {
        /// <summary>コンストラクタ。</summary>
        public SdoEllipseShape(SdoShapeCollection shapes, int key, int layerKey) : base(shapes, SdoShapeTypes.CEllipse, key, layerKey)
        {
        }
    }

    /// <summary>文字図形。図形の矩形の中に、余白を除いて文字を置く。</summary>
    [Serializable]
    public class SdoTextShape : SdoShape
    {
        /// <summary>引出線の座標。</summary>
        private readonly SdoPointCollection _textDrawerLinePoints;

        /// <summary>コンストラクタ。</summary>
        public SdoTextShape(SdoShapeCollection shapes, int key, int layerKey) : base(shapes, SdoShapeTypes.CText, key, layerKey)
        {
            _textDrawerLinePoints = new SdoPointCollection();
            TextFontName = "";
            TextFontStyle = System.Drawing.FontStyle.Regular;
            TextHAligin = SdoTextHAlignTypes.Left;
            TextVAligin = SdoTextVAlignTypes.Top;
            TextDrawerLineColor = System.Drawing.Color.Black;
        }

        /// <summary>文字列(改行は CR+LF)を取得及び設定する。</summary>
        public string Text { get; set; }

        /// <summary>フォント名を取得及び設定する。</summary>
        public string TextFontName { get; set; }

        /// <summary>フォントの書式を取得及び設定する。</summary>
        public System.Drawing.FontStyle TextFontStyle { get; set; }

        /// <summary>1行の文字の高さを取得及び設定する。</summary>
        public double TextFontHeight { get; set; }

        /// <summary>左余白を取得及び設定する。</summary>
        public double TextMarginLeft { get; set; }

        /// <summary>右余白を取得及び設定する。</summary>
        public double TextMarginRight { get; set; }

        /// <summary>上余白を取得及び設定する。</summary>
        public double TextMarginTop { get; set; }

        /// <summary>下余白を取得及び設定する。</summary>
        public double TextMarginBottom { get; set; }

        /// <summary>大きさを文字に合わせないかどうかを取得及び設定する。</summary>
        public bool TextNonAutoSize { get; set; }

        /// <summary>矩形に収まるよう文字を縮小するかどうかを取得及び設定する。</summary>
        public bool TextShrinkToFit { get; set; }

        /// <summary>文字の垂直配置を取得及び設定する。</summary>
        public SdoTextVAlignTypes TextVAligin { get; set; }

        /// <summary>文字の水平配置を取得及び設定する。</summary>
        public SdoTextHAlignTypes TextHAligin { get; set; }

        /// <summary>複数行の文字かどうかを取得及び設定する。</summary>
        public bool IsMultiLineText { get; set; }

        /// <summary>枠線を描くかどうかを取得及び設定する。</summary>
        public bool LineDraw { get; set; }

        /// <summary>引出線を描くかどうかを取得及び設定する。</summary>
        public bool TextDrawerLineDraw { get; set; }

        /// <summary>引出線の座標を取得する。</summary>
        public SdoPointCollection TextDrawerLinePoints
        {
            get { return _textDrawerLinePoints; }
        }

        /// <summary>引出線の色を取得及び設定する。</summary>
        public System.Drawing.Color TextDrawerLineColor { get; set; }

        /// <summary>引出線の太さを取得及び設定する。</summary>
        public float TextDrawerLineWidth { get; set; }
    }

    /// <summary>ラスタ画像図形。</summary>
    [Serializable]
    public class SdoImageShape : SdoShape
    {
        /// <summary>コンストラクタ。</summary>
        public SdoImageShape(SdoShapeCollection shapes, int key, int layerKey) : base(shapes, SdoShapeTypes.CRasterImage, key, layerKey)
        {
        }

        /// <summary>画像を取得及び設定する。</summary>
        public System.Drawing.Image Image { get; set; }

        /// <summary>分割して持つ画像を取得及び設定する(Image が無い場合に使う)。</summary>
        public SdoDivideImage DivideImage { get; set; }

        /// <summary>画像の横の画素数を取得及び設定する。</summary>
        public int ImageWidth { get; set; }

        /// <summary>画像の縦の画素数を取得及び設定する。</summary>
        public int ImageHeight { get; set; }
    }

}
