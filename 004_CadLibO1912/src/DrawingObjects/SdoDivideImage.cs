namespace Belnedex.DrawingObjects
{

    using System;
    using System.Drawing;


    /// <summary>格子状に分割して持つ画像。</summary>
    [Serializable]
    public class SdoDivideImage
    {
        /// <summary>分割した画像([行, 列])。</summary>
        private readonly Image[,] _images;

        /// <summary>コンストラクタ。</summary>
        /// <param name="images">分割した画像([行, 列])。同じ行は同じ高さ、同じ列は同じ幅であること。</param>
        public SdoDivideImage(Image[,] images)
        {
            _images = images;
        }

        /// <summary>1枚の画像につなげて返す。</summary>
        public Image ToOneImage()
        {
            int width = 0;
            int height = 0;
            for (int col = 0; col < _images.GetLength(1); col++)
            {
                width += _images[0, col].Width;
            }
            for (int row = 0; row < _images.GetLength(0); row++)
            {
                height += _images[row, 0].Height;
            }
            var ret = new Bitmap(width, height);
            using (var g = Graphics.FromImage(ret))
            {
                int y = 0;
                for (int row = 0; row < _images.GetLength(0); row++)
                {
                    int x = 0;
                    for (int col = 0; col < _images.GetLength(1); col++)
                    {
                        g.DrawImage(_images[row, col], x, y, _images[row, col].Width, _images[row, col].Height);
                        x += _images[row, col].Width;
                    }
                    y += _images[row, 0].Height;
                }
            }
            return ret;
        }
    }

}
