namespace Belnedex.DrawingObjects
{

    using System;


    /// <summary>図面上の座標。</summary>
    [Serializable]
    public struct SdoPoint
    {
        /// <summary>X座標。</summary>
        public double X;

        /// <summary>Y座標。</summary>
        public double Y;

        /// <summary>コンストラクタ。</summary>
        /// <param name="x">X座標。</param>
        /// <param name="y">Y座標。</param>
        public SdoPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>移動する。</summary>
        /// <param name="dx">X方向の移動量。</param>
        /// <param name="dy">Y方向の移動量。</param>
        public void Offset(double dx, double dy)
        {
            X += dx;
            Y += dy;
        }

        /// <summary>移動する。</summary>
        /// <param name="offset">移動量。</param>
        public void Offset(SdoPoint offset)
        {
            Offset(offset.X, offset.Y);
        }

        /// <summary>逆方向に移動する。</summary>
        /// <param name="offset">移動量。</param>
        public void Subtract(SdoPoint offset)
        {
            Offset(-offset.X, -offset.Y);
        }

        /// <summary>基点を中心に回転する。</summary>
        /// <param name="pin">回転の中心。</param>
        /// <param name="radians">回転角(ラジアン、反時計回り)。</param>
        public void Rotation(SdoPoint pin, double radians)
        {
            double dx = X - pin.X;
            double dy = Y - pin.Y;
            double cos = Math.Cos(radians);
            double sin = Math.Sin(radians);
            X = pin.X + dx * cos - dy * sin;
            Y = pin.Y + dx * sin + dy * cos;
        }
    }

    /// <summary>図面上の大きさ。</summary>
    [Serializable]
    public struct SdoSize
    {
        /// <summary>横幅。</summary>
        public double Width;

        /// <summary>縦幅。</summary>
        public double Height;

        /// <summary>コンストラクタ。</summary>
        /// <param name="width">横幅。</param>
        /// <param name="height">縦幅。</param>
        public SdoSize(double width, double height)
        {
            Width = width;
            Height = height;
        }
    }

    /// <summary>図面上の矩形領域(座標軸に平行)。</summary>
    [Serializable]
    public struct SdoRectRegion
    {
        /// <summary>左(最小X)。</summary>
        public double X1;

        /// <summary>下(最小Y)。</summary>
        public double Y1;

        /// <summary>右(最大X)。</summary>
        public double X2;

        /// <summary>上(最大Y)。</summary>
        public double Y2;

        /// <summary>コンストラクタ。</summary>
        /// <remarks>2点の順序は問わない。</remarks>
        public SdoRectRegion(double x1, double y1, double x2, double y2)
        {
            X1 = Math.Min(x1, x2);
            Y1 = Math.Min(y1, y2);
            X2 = Math.Max(x1, x2);
            Y2 = Math.Max(y1, y2);
        }

        /// <summary>中心座標を取得する。</summary>
        public SdoPoint Center
        {
            get { return new SdoPoint((X1 + X2) / 2.0, (Y1 + Y2) / 2.0); }
        }

        /// <summary>左下の座標を返す。</summary>
        public SdoPoint ToPoint1()
        {
            return new SdoPoint(X1, Y1);
        }

        /// <summary>座標が領域内(境界を含む)にあるかどうか。</summary>
        public bool InPoint(SdoPoint point)
        {
            return point.X >= X1 && point.X <= X2 && point.Y >= Y1 && point.Y <= Y2;
        }
    }

}
