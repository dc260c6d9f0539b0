// 代替 (stand-in): ODA Teigha (Drawings .NET) の Teigha.Colors 名前空間 (CAD の色)。
// 呼び出されているメンバーのみ。色インデックス (ACI) と RGB の対応は AutoCAD 標準の色パレットによる。
using System;

namespace Teigha.Colors
{
    /// <summary>色の決め方。</summary>
    public enum ColorMethod
    {
        ByLayer = 192,
        ByBlock = 193,
        ByColor = 194,
        ByAci = 195,
        None = 200,
    }

    /// <summary>CAD の色。</summary>
    public sealed class Color
    {
        /// <summary>色インデックス 1～9 の RGB。</summary>
        private static readonly int[] _baseColors =
        {
            0x000000, 0xFF0000, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x0000FF, 0xFF00FF, 0xFFFFFF, 0x414141, 0x808080,
        };

        /// <summary>色インデックス 250～255 (灰色) の明るさ。</summary>
        private static readonly int[] _grayLevels = { 51, 80, 105, 130, 190, 255 };

        /// <summary>色インデックス 10～249 の明るさ (一の位 / 2 ごと) と、奇数番の彩度を落とした最小値。</summary>
        private static readonly int[] _shadeMax = { 255, 189, 129, 104, 79 };
        private static readonly int[] _shadeMin = { 170, 126, 86, 69, 53 };

        private Color(ColorMethod colorMethod, short colorIndex, System.Drawing.Color colorValue)
        {
            ColorMethod = colorMethod;
            ColorIndex = colorIndex;
            ColorValue = colorValue;
        }

        /// <summary>色の決め方を取得する。</summary>
        public ColorMethod ColorMethod { get; }

        /// <summary>色インデックスを取得する。</summary>
        /// <remarks>RGB 指定の色では、最も近い色インデックス。</remarks>
        public short ColorIndex { get; }

        /// <summary>RGB を取得する。</summary>
        public System.Drawing.Color ColorValue { get; }

        /// <summary>RGB から色を作成する。</summary>
        public static Color FromColor(System.Drawing.Color color)
        {
            short nearest = 1;
            int nearestDistance = int.MaxValue;
            for (short index = 1; index <= 255; index++)
            {
                var aci = AciToColor(index);
                int dr = aci.R - color.R, dg = aci.G - color.G, db = aci.B - color.B;
                int distance = dr * dr + dg * dg + db * db;
                if (distance < nearestDistance)
                {
                    nearest = index;
                    nearestDistance = distance;
                }
            }
            return new Color(ColorMethod.ByColor, nearest, color);
        }

        /// <summary>色インデックスから色を作成する。</summary>
        public static Color FromColorIndex(ColorMethod colorMethod, short colorIndex)
        {
            return new Color(colorMethod, colorIndex, AciToColor(colorIndex));
        }

        /// <summary>色インデックスの RGB を返す。</summary>
        /// <remarks>0 (ByBlock) と 256 (ByLayer) は、実際の色を持たないので黒を返す。</remarks>
        private static System.Drawing.Color AciToColor(short index)
        {
            if (index >= 1 && index <= 9)
            {
                return System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(_baseColors[index]));
            }
            if (index >= 250 && index <= 255)
            {
                int level = _grayLevels[index - 250];
                return System.Drawing.Color.FromArgb(level, level, level);
            }
            if (index >= 10 && index <= 249)
            {
                // 色相は 15 度刻み、一の位で明るさ、奇数は彩度を落とす
                double hue = (index / 10 - 1) * 15.0;
                int shade = (index % 10) / 2;
                double max = _shadeMax[shade];
                double min = (index % 2 == 1) ? _shadeMin[shade] : 0;
                int sector = (int)(hue / 60.0);
                double rising = min + (max - min) * (hue - sector * 60.0) / 60.0;
                double falling = max - (rising - min);
                double r, g, b;
                switch (sector)
                {
                    case 0: r = max; g = rising; b = min; break;
                    case 1: r = falling; g = max; b = min; break;
                    case 2: r = min; g = max; b = rising; break;
                    case 3: r = min; g = falling; b = max; break;
                    case 4: r = rising; g = min; b = max; break;
                    default: r = max; g = min; b = falling; break;
                }
                return System.Drawing.Color.FromArgb((int)Math.Round(r), (int)Math.Round(g), (int)Math.Round(b));
            }
            return System.Drawing.Color.Black;
        }
    }
}
