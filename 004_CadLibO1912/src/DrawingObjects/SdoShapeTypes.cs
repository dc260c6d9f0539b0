namespace Belnedex.DrawingObjects
{

    /// <summary>図形の種類。</summary>
    public enum SdoShapeTypes
    {
        CLine,
        CArc,
        CCircle,
        CEllipse,
        CText,
        CRasterImage,
        CDrawGroup,
        CMeasureGroup,
        CCadPage,
        CSingle,
        CPolyline,
        CTriangle,
        CRectangle,
        CRoundRect,
        CChordTable,
        ShapeTypePictureFrame,
    }

    /// <summary>図形の基点の位置(図形の矩形上)。</summary>
    public enum SdoShapePinTypes
    {
        /// <summary>左上。</summary>
        Left,
        /// <summary>左中。</summary>
        LeftCenter,
        /// <summary>左下。</summary>
        LeftBottom,
        /// <summary>中上。</summary>
        Center,
        /// <summary>中央。</summary>
        CenterCenter,
        /// <summary>中下。</summary>
        CenterBottom,
        /// <summary>右上。</summary>
        Right,
        /// <summary>右中。</summary>
        RightCenter,
        /// <summary>右下。</summary>
        RightBottom,
    }

    /// <summary>文字の水平配置。</summary>
    public enum SdoTextHAlignTypes
    {
        Left,
        Center,
        Right,
    }

    /// <summary>文字の垂直配置。</summary>
    public enum SdoTextVAlignTypes
    {
        Top,
        Middle,
        Bottom,
    }

}
