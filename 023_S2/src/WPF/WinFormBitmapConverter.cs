/*
 * Converts a System.Drawing.Bitmap into a frozen WPF BitmapSource for one-way bindings. It does
 * this by encoding the bitmap as PNG in memory and decoding that stream back into a
 * WriteableBitmap.
 */
using System;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace AlriDex.WPF
{
    /// <summary>
    /// Any value that is not a System.Drawing.Bitmap, including other System.Drawing images,
    /// converts to null.
    /// </summary>
    public class WinFormBitmapConverter : IValueConverter
    {
        #region IValueConverter メンバ

        /// <summary>
        /// System.Windows.Forms.Imageクラスまたはそのサブクラス型のオブジェクトを
        /// System.Windows.Media.Imageing.BitmapSourceクラスのオブジェクトへ変更する。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // まずvalueをBitmap型にキャストします。
            var originalBitmap = value as System.Drawing.Bitmap;

            // originalBitmapが無ければ、null返す。
            if (originalBitmap == null) return null;
            // 元のBitmapからBitmapSourceを作る
            try
            {
                using (var memory = new MemoryStream())
                {
                    // PNG is written as an in-memory transfer format, then the stream is rewound
                    // so the decoder reads from byte 0.
                    originalBitmap.Save(memory, ImageFormat.Png);
                    memory.Seek(0, SeekOrigin.Begin);
                    // The decode happens inside the using block, so the stream is still open while
                    // it is read.
                    return CreateBitmapSourceFromBitmap(memory);
                }
            }
            catch (Exception)
            {
                // Any failure in encoding or decoding yields null, so the bound image shows
                // nothing instead of throwing.
                return null;
            }
        }

        /// <summary>
        /// 逆変換はサポートしない
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any TwoWay or OneWayToSource binding that writes back through this converter will
            // throw.
            throw new NotSupportedException();
        }

        /// <summary> ストリームからBitmapSourceを作成する </summary>
        private static BitmapSource CreateBitmapSourceFromBitmap(Stream stream)
        {
            // OnLoad makes the decoder read all pixels at once, so the bitmap stays valid after
            // the stream is disposed. Single() requires exactly one frame.
            WriteableBitmap writeable = new WriteableBitmap(BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad).Frames.Single());
            // Freezing makes the bitmap read-only and usable from threads other than the one that
            // created it.
            writeable.Freeze();

            return writeable;
        }
        #endregion
    }
}
