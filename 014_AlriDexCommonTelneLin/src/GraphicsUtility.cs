/*
 * Joins two bitmaps side by side or stacked into a new bitmap, and loads image files as bytes.
 */
using System;
using System.Drawing;
using System.Linq;

namespace AlriDex.Common
{
    public class GraphicsUtility
    {
        public static Bitmap Chain(Bitmap img1, Bitmap img2, bool isHorizontal = true)
        {
            if (img1 == null || img2 == null) { return null; }
            // Example: horizontal 100x50 and 80x60 give a width of 180 and a height of 60, with
            // img2 drawn at (100, 0).
            int width = isHorizontal ? img1.Width + img2.Width : Math.Max(img1.Width, img2.Width);
            int height = isHorizontal ? Math.Max(img1.Height, img2.Height) : img1.Height + img2.Height;
            Point p2 = isHorizontal ? new Point(img1.Width, 0) : new Point(0, img1.Height);
            Bitmap newImage = new Bitmap(width + 10, height);
            using (Graphics graphics = Graphics.FromImage(newImage))
            {
                graphics.DrawImage(img1, new Point(0, 0));
                graphics.DrawImage(img2, p2);

                // Only the Graphics is disposed here; the returned bitmap belongs to the caller.
                return newImage;
            }
        }

        public static byte[] LoadImage(string filePath)
        {
            return FileUtility.LoadBytes(filePath);
        }
    }
}
