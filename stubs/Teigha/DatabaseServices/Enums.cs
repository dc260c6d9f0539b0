// 代替 (stand-in): ODA Teigha (Drawings .NET) の Teigha.DatabaseServices 名前空間の列挙型。
// 呼び出されているメンバーのみ (値は Teigha と同じ)。
using System;

namespace Teigha.DatabaseServices
{
    /// <summary>オブジェクトを開く目的。</summary>
    public enum OpenMode
    {
        ForRead = 0,
        ForWrite = 1,
    }

    /// <summary>保存形式。</summary>
    public enum SaveType
    {
        Dwg = 0,
        Dxf = 1,
    }

    /// <summary>DWG のバージョン。</summary>
    public enum DwgVersion
    {
        AC1009,
        AC1012,
        AC1014,
        AC1015,
        AC1800,
        AC1021,
        AC1024,
        AC1027,
        AC1032,
        Current = AC1032,
    }

    /// <summary>線の太さ (1/100 mm)。</summary>
    public enum LineWeight
    {
        ByLineWeightDefault = -3,
        ByBlock = -2,
        ByLayer = -1,
        LineWeight000 = 0,
        LineWeight005 = 5,
        LineWeight009 = 9,
        LineWeight013 = 13,
        LineWeight015 = 15,
        LineWeight018 = 18,
        LineWeight020 = 20,
        LineWeight025 = 25,
        LineWeight030 = 30,
        LineWeight035 = 35,
        LineWeight040 = 40,
        LineWeight050 = 50,
        LineWeight053 = 53,
        LineWeight060 = 60,
        LineWeight070 = 70,
        LineWeight080 = 80,
        LineWeight090 = 90,
        LineWeight100 = 100,
        LineWeight106 = 106,
        LineWeight120 = 120,
        LineWeight140 = 140,
        LineWeight158 = 158,
        LineWeight200 = 200,
        LineWeight211 = 211,
    }

    /// <summary>文字の配置点。</summary>
    public enum AttachmentPoint
    {
        TopLeft = 1,
        TopCenter = 2,
        TopRight = 3,
        MiddleLeft = 4,
        MiddleCenter = 5,
        MiddleRight = 6,
        BaseLeft = 10,
        BaseCenter = 11,
        BaseRight = 12,
        BaseMid = 21,
        MiddleMid = 23,
        TopMid = 24,
    }

    /// <summary>文字の垂直位置。</summary>
    public enum TextVerticalMode
    {
        TextBase = 0,
        TextBottom = 1,
        TextVerticalMid = 2,
        TextTop = 3,
    }

    /// <summary>ラスタ画像の表示方法。</summary>
    [Flags]
    public enum ImageDisplayOptions
    {
        Show = 1,
        ShowUnaligned = 2,
    }

    /// <summary>外部参照の状態。</summary>
    public enum XrefStatus
    {
        NotAnXref = 0,
        FileNotFound = 4,
    }
}
