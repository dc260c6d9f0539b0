using System;
using Teigha.GraphicsSystem;
using Teigha.Geometry;
using View = Teigha.GraphicsSystem.View;

namespace Belnedex.Win.Drawing
{
    /// <summary>
    /// マウスのドラッグでビューを回転させる
    /// </summary>
    public class OrbitTracker
    {
        #region 列挙体

        /// <summary>
        /// 回転させる軸
        /// </summary>
        public enum Axis
        {
            /// <summary>上下・左右とも</summary>
            All = 0,
            /// <summary>左右 (上方向の軸回り) のみ</summary>
            Horizontal = 1,
            /// <summary>上下 (画面横方向の軸回り) のみ</summary>
            Vertical = 2,
        }

        #endregion

        #region フィールド

        private View view;                  // 回転させるビュー (null は操作なし)
        private Point3d startPoint;         // 開始時のマウス位置 (視線座標)
        private Point3d position;           // 開始時のカメラ位置
        private Point3d target;             // 開始時の注視点
        private Vector3d upVector;          // 開始時の上方向
        private Point3d center;             // 回転の中心

        #endregion

        #region プロパティ

        /// <summary>
        /// 回転させる軸
        /// </summary>
        public Axis AxisMode { get; set; } = Axis.All;

        /// <summary>
        /// 回転の速さ (表示範囲の幅をドラッグして半回転する速さが 1.0)
        /// </summary>
        public double RotationRate { get; set; } = 1.0;

        #endregion

        #region メソッド

        /// <summary>
        /// 回転の開始
        /// </summary>
        /// <param name="page">描画部品</param>
        /// <param name="view">回転させるビュー</param>
        /// <param name="point">マウス位置 (世界座標)</param>
        public void Init(DrawingPage page, View view, Point3d point)
        {
            this.view = view;
            position = view.Position;
            target = view.Target;
            upVector = view.UpVector;
            center = page.IsSetTarget ? page.TargetLocation : view.Target;
            startPoint = ToEye(point);
        }

        /// <summary>
        /// マウス位置までの移動量でビューを回転させる
        /// </summary>
        /// <param name="point">マウス位置 (世界座標)</param>
        public void SetValue(Point3d point)
        {
            if (view == null)
            {
                return;
            }
            Vector3d delta = ToEye(point) - startPoint;
            double size = Math.Max(view.FieldWidth, view.FieldHeight);

            // 視線座標系の軸 (開始時)
            Vector3d zAxis = (position - target).GetNormal();
            Vector3d xAxis = upVector.CrossProduct(zAxis).GetNormal();
            Vector3d yAxis = zAxis.CrossProduct(xAxis);

            double horizontalAngle = AxisMode == Axis.Vertical ? 0.0 : -delta.X / size * Math.PI * RotationRate;
            double verticalAngle = AxisMode == Axis.Horizontal ? 0.0 : delta.Y / size * Math.PI * RotationRate;
            Matrix3d rotation = Matrix3d.Rotation(horizontalAngle, yAxis, center) * Matrix3d.Rotation(verticalAngle, xAxis, center);

            view.SetView(position.TransformBy(rotation), target.TransformBy(rotation), yAxis.TransformBy(rotation),
                view.FieldWidth, view.FieldHeight, view.IsPerspective ? Projection.Perspective : Projection.Parallel);
        }

        /// <summary>
        /// 回転の終了
        /// </summary>
        public void Reset()
        {
            view = null;
        }

        /// <summary>
        /// 世界座標の点を、現在のビューの視線座標 (注視点が原点) にする
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private Point3d ToEye(Point3d point)
        {
            using (AbstractViewPE pe = new AbstractViewPE(view))
            {
                return point.TransformBy(pe.WorldToEye);
            }
        }

        #endregion
    }
}
