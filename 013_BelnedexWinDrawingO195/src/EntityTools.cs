using System;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.GraphicsSystem;
using View = Teigha.GraphicsSystem.View;

namespace Belnedex.Win.Drawing
{
    /// <summary>
    /// 描画部品上の図形の扱い
    /// </summary>
    public static class EntityTools
    {
        /// <summary>
        /// 画面の位置 (画素) を世界座標にする (注視点を通り視線に垂直な面の上の点)
        /// </summary>
        /// <param name="page">描画部品</param>
        /// <param name="x">画面の X (画素)</param>
        /// <param name="y">画面の Y (画素)</param>
        /// <returns>世界座標の点</returns>
        public static Point3d ToEyeToWorld(DrawingPage page, int x, int y)
        {
            using (View view = page.HelperDevice.ActiveView)
            {
                Point3d eyePoint = new Point3d(x, y, 0.0);
                eyePoint = eyePoint.TransformBy((view.ScreenMatrix * view.ProjectionMatrix).Inverse());
                eyePoint = new Point3d(eyePoint.X, eyePoint.Y, 0.0);
                using (AbstractViewPE vpPE = new AbstractViewPE(view))
                {
                    return eyePoint.TransformBy(vpPE.EyeToWorld);
                }
            }
        }

        /// <summary>
        /// 画面の位置の周り (aperture 画素以内) に範囲が掛かる図形を取得する
        /// </summary>
        /// <param name="page">描画部品</param>
        /// <param name="location">画面の位置 (画素)</param>
        /// <param name="aperture">ピックの幅 (画素)</param>
        /// <returns>図形の ObjectId</returns>
        public static ObjectIdCollection HitTestEntities(DrawingPage page, System.Drawing.Point location, int aperture)
        {
            ObjectIdCollection ids = new ObjectIdCollection();
            using (View view = page.HelperDevice.ActiveView)
            {
                Matrix3d worldToDevice = view.WorldToDeviceMatrix;
                using (BlockTableRecord btr = (BlockTableRecord)page.Database.CurrentSpaceId.GetObject(OpenMode.ForRead))
                {
                    foreach (ObjectId id in btr)
                    {
                        using (Entity entity = id.GetObject(OpenMode.ForRead) as Entity)
                        {
                            if (entity == null || !entity.Bounds.HasValue)
                            {
                                continue;
                            }

                            // 範囲の 8 隅を画面に投影した矩形
                            Extents3d ext = entity.Bounds.Value;
                            double left = double.MaxValue, top = double.MaxValue, right = double.MinValue, bottom = double.MinValue;
                            foreach (double px in new[] { ext.MinPoint.X, ext.MaxPoint.X })
                            {
                                foreach (double py in new[] { ext.MinPoint.Y, ext.MaxPoint.Y })
                                {
                                    foreach (double pz in new[] { ext.MinPoint.Z, ext.MaxPoint.Z })
                                    {
                                        Point3d devicePoint = new Point3d(px, py, pz).TransformBy(worldToDevice);
                                        left = Math.Min(left, devicePoint.X);
                                        right = Math.Max(right, devicePoint.X);
                                        top = Math.Min(top, devicePoint.Y);
                                        bottom = Math.Max(bottom, devicePoint.Y);
                                    }
                                }
                            }

                            // ピック枠と重なるか
                            if (left <= location.X + aperture && location.X - aperture <= right
                                && top <= location.Y + aperture && location.Y - aperture <= bottom)
                            {
                                ids.Add(id);
                            }
                        }
                    }
                }
            }
            return ids;
        }
    }
}
