using System;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.GraphicsSystem;
using View = Teigha.GraphicsSystem.View;

namespace Belnedex.Win.Drawing
{
    public static partial class ViewTools
    {
        /// <summary>
        /// 図形範囲 (Extmin～Extmax) 全体が入るようにビューポートのビューを合わせる
        /// </summary>
        /// <param name="page">描画部品</param>
        /// <param name="pVpObj">ビューポート</param>
        /// <param name="extentsCoef">表示範囲の図形範囲に対する倍率</param>
        public static void ZoomExtents(DrawingPage page, DBObject pVpObj, double extentsCoef)
        {
            using (AbstractViewportData vd = new AbstractViewportData(pVpObj))
            {
                View view = vd.GsView;
                using (AbstractViewPE vpPE = new AbstractViewPE(view))
                {
                    Point3d minPoint = page.Database.Extmin;
                    Point3d maxPoint = page.Database.Extmax;

                    // 図形範囲の 8 隅を視線座標にして、表示に要る幅と高さを求める
                    double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
                    foreach (double x in new[] { minPoint.X, maxPoint.X })
                    {
                        foreach (double y in new[] { minPoint.Y, maxPoint.Y })
                        {
                            foreach (double z in new[] { minPoint.Z, maxPoint.Z })
                            {
                                Point3d eyePoint = new Point3d(x, y, z).TransformBy(vpPE.WorldToEye);
                                minX = Math.Min(minX, eyePoint.X);
                                minY = Math.Min(minY, eyePoint.Y);
                                maxX = Math.Max(maxX, eyePoint.X);
                                maxY = Math.Max(maxY, eyePoint.Y);
                            }
                        }
                    }
                    double fieldWidth = (maxX - minX) * extentsCoef;
                    double fieldHeight = (maxY - minY) * extentsCoef;
                    if (fieldWidth <= 0.0 && fieldHeight <= 0.0)
                    {
                        return;
                    }

                    // 描画部品の縦横比に合わせる
                    if (page.Width > 0 && page.Height > 0)
                    {
                        double aspect = (double)page.Width / page.Height;
                        if (fieldWidth < fieldHeight * aspect)
                        {
                            fieldWidth = fieldHeight * aspect;
                        }
                        else
                        {
                            fieldHeight = fieldWidth / aspect;
                        }
                    }

                    // 図形範囲の中心を注視点にする (視線の向きは変えない)
                    Point3d target = (minPoint + maxPoint.GetAsVector()) / 2.0;
                    Vector3d direction = view.Position - view.Target;
                    view.SetView(target + direction, target, view.UpVector, fieldWidth, fieldHeight,
                        view.IsPerspective ? Projection.Perspective : Projection.Parallel);
                }
            }
        }
    }
}
