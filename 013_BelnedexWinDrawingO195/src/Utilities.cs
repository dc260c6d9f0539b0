using System;

namespace Belnedex.Win.Drawing
{
    /// <summary>
    /// 描画の単位換算
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// 角度 (度) をラジアンにする
        /// </summary>
        /// <param name="degree">角度 (度)</param>
        /// <returns>ラジアン</returns>
        public static double OdaToRadian(double degree)
        {
            return degree * Math.PI / 180.0;
        }
    }
}
