// 代替 (stand-in): ODA Teigha (Drawings .NET) の Teigha.GraphicsSystem 名前空間のうち、3D ビューアと描画部品
// (Belnedex.Win.Drawing) が呼び出すメンバー (ビューのカメラ、視線座標系、ビューポートとの結び付け)。
// カメラの値 (位置・注視点・上方向・表示範囲) は保持し、視線座標系への変換はそこから求める。
// 画面の画素に関わる行列・描画・再描画は GS モジュール (ネイティブ) が必要なため NotSupportedException を送出する。
using System;
using System.Collections.Generic;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.GraphicsInterface;
using Teigha.Runtime;

namespace Teigha.GraphicsSystem
{
    /// <summary>投影の方法。</summary>
    public enum Projection
    {
        Parallel = 0,
        Perspective = 1,
    }

    public partial class View
    {
        private readonly List<Drawable> _drawables = new List<Drawable>();

        /// <summary>カメラの位置。</summary>
        public Point3d Position { get; private set; } = new Point3d(0, 0, 1);

        /// <summary>注視点。</summary>
        public Point3d Target { get; private set; }

        /// <summary>上方向。</summary>
        public Vector3d UpVector { get; private set; } = Vector3d.YAxis;

        /// <summary>表示範囲の幅。</summary>
        public double FieldWidth { get; private set; } = 1.0;

        /// <summary>表示範囲の高さ。</summary>
        public double FieldHeight { get; private set; } = 1.0;

        /// <summary>透視投影かどうか。</summary>
        public bool IsPerspective { get; private set; }

        /// <summary>カメラを設定する (投影の方法は変えない)。</summary>
        public void SetView(Point3d position, Point3d target, Vector3d upVector, double fieldWidth, double fieldHeight)
        {
            SetView(position, target, upVector, fieldWidth, fieldHeight, IsPerspective ? Projection.Perspective : Projection.Parallel);
        }

        /// <summary>カメラを設定する。</summary>
        public void SetView(Point3d position, Point3d target, Vector3d upVector, double fieldWidth, double fieldHeight, Projection projection)
        {
            Position = position;
            Target = target;
            UpVector = upVector;
            FieldWidth = fieldWidth;
            FieldHeight = fieldHeight;
            IsPerspective = projection == Projection.Perspective;
        }

        /// <summary>表示範囲を 1 / zoomFactor にする。</summary>
        public void Zoom(double zoomFactor)
        {
            FieldWidth /= zoomFactor;
            FieldHeight /= zoomFactor;
        }

        /// <summary>カメラと注視点を、視線座標系で指定した量だけ動かす。</summary>
        public void Dolly(Vector3d dollyVector)
        {
            Vector3d move = dollyVector.TransformBy(EyeToWorldMatrix());
            Position += move;
            Target += move;
        }

        /// <summary>視線座標系 (原点が注視点、Z がカメラの向き、Y が上方向) から世界座標系への変換。</summary>
        internal Matrix3d EyeToWorldMatrix()
        {
            Vector3d zAxis = (Position - Target).GetNormal();
            Vector3d xAxis = UpVector.CrossProduct(zAxis).GetNormal();
            Vector3d yAxis = zAxis.CrossProduct(xAxis);
            return Matrix3d.FromCoordinateSystem(Target, xAxis, yAxis, zAxis);
        }

        /// <summary>世界座標系から画面の画素への変換。</summary>
        public Matrix3d WorldToDeviceMatrix
        {
            get { throw new NotSupportedException("画面への変換は Teigha の GS モジュールが必要。"); }
        }

        /// <summary>正規化座標から画面の画素への変換。</summary>
        public Matrix3d ScreenMatrix
        {
            get { throw new NotSupportedException("画面への変換は Teigha の GS モジュールが必要。"); }
        }

        /// <summary>視線座標系から正規化座標への投影。</summary>
        public Matrix3d ProjectionMatrix
        {
            get { throw new NotSupportedException("画面への変換は Teigha の GS モジュールが必要。"); }
        }

        /// <summary>ビューポートの範囲 (画素)。</summary>
        public Extents2d Viewport
        {
            get { throw new NotSupportedException("ビューポートの画素の範囲は Teigha の GS モジュールが必要。"); }
        }

        /// <summary>指定の点で、1 単位の正方形が画面で何画素になるか。</summary>
        public Point2d GetNumPixelsInUnitSquare(Point3d givenWorldpt)
        {
            throw new NotSupportedException("画面の画素の計算は Teigha の GS モジュールが必要。");
        }

        /// <summary>一時的な図形をビューに加える。</summary>
        public bool Add(Drawable sceneGraph, Model model)
        {
            _drawables.Add(sceneGraph);
            return true;
        }

        /// <summary>一時的な図形をビューから除く。</summary>
        public bool Erase(Drawable sceneGraph)
        {
            return _drawables.Remove(sceneGraph);
        }
    }

    public partial class LayoutHelperDevice
    {
        /// <summary>描画先の大きさ (画素)。</summary>
        public System.Drawing.Size Size { get; private set; }

        /// <summary>描画先の大きさが変わったことを知らせる。</summary>
        public void OnSize(System.Drawing.Size size)
        {
            Size = size;
        }

        /// <summary>描画する。</summary>
        public void Update()
        {
            throw new NotSupportedException("描画は Teigha の GS モジュールが必要。");
        }

        /// <summary>全体の再描画を要求する。</summary>
        public void Invalidate()
        {
            throw new NotSupportedException("描画は Teigha の GS モジュールが必要。");
        }
    }

    /// <summary>ビューの視線座標系 (プロトコル拡張)。</summary>
    public class AbstractViewPE : RXObject
    {
        private readonly View _view;

        public AbstractViewPE(View view)
        {
            _view = view;
        }

        /// <summary>視線座標系から世界座標系への変換。</summary>
        public Matrix3d EyeToWorld
        {
            get { return _view.EyeToWorldMatrix(); }
        }

        /// <summary>世界座標系から視線座標系への変換。</summary>
        public Matrix3d WorldToEye
        {
            get { return _view.EyeToWorldMatrix().Inverse(); }
        }
    }

    /// <summary>ビューポート (図面のオブジェクト) と GS のビューの結び付け (プロトコル拡張)。</summary>
    public class AbstractViewportData : RXObject
    {
        public AbstractViewportData(DBObject viewport)
        {
            Viewport = viewport;
        }

        /// <summary>ビューポートのオブジェクト。</summary>
        public DBObject Viewport { get; }

        /// <summary>ビューポートを表示している GS のビュー。</summary>
        public View GsView
        {
            get { throw new NotSupportedException("ビューポートと GS のビューの結び付けは Teigha の GS モジュールが必要。"); }
        }

        /// <summary>ビューのカメラをビューポートに書き戻す。</summary>
        public void SetView(View view)
        {
            throw new NotSupportedException("ビューポートと GS のビューの結び付けは Teigha の GS モジュールが必要。");
        }
    }
}
