namespace Belnedex.CadDrawing
{

    using System;


    /// <summary>CADの色インデックス。</summary>
    public static class CadColor
    {
        /// <summary>色インデックス。</summary>
        public enum ColorIndexes
        {
            /// <summary>色インデックスで表せない(色を直接指定する)。</summary>
            Unspecified = -1,
            Red = 1,
            Yellow = 2,
            Green = 3,
            Cyan = 4,
            Blue = 5,
            Magenta = 6,
            White = 7,
        }

        /// <summary>色インデックス 1～7 のRGB。</summary>
        private static readonly int[] _indexRgbs = { 0, 0xFF0000, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x0000FF, 0xFF00FF, 0xFFFFFF };

        /// <summary>色に当たる色インデックスを返す。</summary>
        /// <param name="color">色。</param>
        /// <returns>標準色(赤・黄・緑・シアン・青・マゼンタ・白)と同じ不透明のRGBなら、その色インデックス。それ以外は Unspecified。</returns>
        public static ColorIndexes GetColorIndex(System.Drawing.Color color)
        {
            ColorIndexes ret = ColorIndexes.Unspecified;
            if (!color.IsEmpty && color.A == 255)
            {
                int rgb = color.ToArgb() & 0xFFFFFF;
                for (int index = 1; index < _indexRgbs.Length; index++)
                {
                    if (_indexRgbs[index] == rgb)
                    {
                        ret = (ColorIndexes)index;
                        break;
                    }
                }
            }
            return ret;
        }
    }

}
