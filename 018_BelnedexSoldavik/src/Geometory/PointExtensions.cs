namespace AlriDex.Geometory
{
    /// <summary>
    /// <see cref="IPoint"/> の移動・回転
    /// </summary>
    public static class PointExtensions
    {
        /// <summary>
        /// 点を移動量だけ平行移動した点を返します。
        /// </summary>
        /// <param name="point">点</param>
        /// <param name="offset">移動量</param>
        public static IPoint Translation(this IPoint point, IPoint offset)
        {
            return new Point(point.X + offset.X, point.Y + offset.Y, point.Z + offset.Z);
        }

        /// <summary>
        /// 点を中心点のまわりに 90 度 (反時計回り) 回転した点を返します。
        /// </summary>
        /// <param name="point">点</param>
        /// <param name="center">回転の中心</param>
        public static IPoint Lotate(this IPoint point, IPoint center)
        {
            var dx = point.X - center.X;
            var dy = point.Y - center.Y;
            return new Point(center.X - dy, center.Y + dx, point.Z);
        }
    }
}
