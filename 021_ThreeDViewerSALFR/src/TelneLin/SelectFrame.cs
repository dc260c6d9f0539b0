using System;
using System.Collections.Generic;
using System.Linq;
using AlriDex.Geometory;
using AlriDex.SurfaceModel;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.GraphicsInterface;
using Surface = AlriDex.SurfaceModel.Surface;
using View = Teigha.GraphicsSystem.View;

namespace AlriDex.ThreeDViewer.SALFR.TelneLin
{
    /// <summary>
    /// 選択 (またはマウスが上にある) 面・開口の外形を強調して描く選択枠
    /// </summary>
    public class SelectFrame : Drawable
    {
        #region フィールド

        private const short SelectColorIndex = 1;   // 選択の色 (赤)
        private const short TempColorIndex = 4;     // ハイライトの色 (シアン)

        private readonly List<Point3dCollection> frames = new List<Point3dCollection>();  // 外形 (mm、閉じた点列)
        private readonly bool isTemp;               // マウスが上にあるだけのハイライトか

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 選択枠の作成
        /// </summary>
        /// <param name="document">表示している幾何モデル</param>
        /// <param name="objectDic">図形の ObjectId と面・開口のIdの辞書</param>
        /// <param name="selected">選択した図形の ObjectId</param>
        /// <param name="isTemp">マウスが上にあるだけのハイライトか</param>
        public SelectFrame(Document document, Dictionary<ObjectId, string> objectDic, ObjectIdCollection selected, bool isTemp)
        {
            this.isTemp = isTemp;

            List<string> ids = new List<string>();
            foreach (ObjectId id in selected)
            {
                string surfaceId;
                if (objectDic != null && objectDic.TryGetValue(id, out surfaceId) && !ids.Contains(surfaceId))
                {
                    ids.Add(surfaceId);
                }
            }

            foreach (string id in ids)
            {
                Surface surface = document.AllSurfaces.FirstOrDefault(item => item.Id == id);
                if (surface != null)
                {
                    frames.Add(ToFrame(surface.PolyLoop.CartesianPoints));
                    continue;
                }
                Opening opening = document.AllSurfaces.SelectMany(item => item.Openings).FirstOrDefault(item => item.Id == id);
                if (opening != null)
                {
                    frames.Add(ToFrame(opening.PolyLoop.CartesianPoints));
                }
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// ビューに選択枠を加える
        /// </summary>
        /// <param name="view">ビュー</param>
        public void Add(View view)
        {
            view.Add(this, null);
        }

        /// <summary>
        /// 描画の属性の設定 (特になし)
        /// </summary>
        /// <param name="traits"></param>
        /// <returns></returns>
        protected override int SubSetAttributes(DrawableTraits traits)
        {
            return 0;
        }

        /// <summary>
        /// 外形を太線で描く
        /// </summary>
        /// <param name="wd"></param>
        /// <returns></returns>
        protected override bool SubWorldDraw(WorldDraw wd)
        {
            wd.SubEntityTraits.Color = isTemp ? TempColorIndex : SelectColorIndex;
            wd.SubEntityTraits.LineWeight = LineWeight.LineWeight050;
            foreach (Point3dCollection frame in frames)
            {
                wd.Geometry.Polyline(frame, Vector3d.ZAxis, IntPtr.Zero);
            }
            return true;
        }

        /// <summary>
        /// 頂点 (m) を閉じた外形 (mm) にする
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        private static Point3dCollection ToFrame(List<CartesianPoint> points)
        {
            Point3dCollection frame = new Point3dCollection();
            foreach (CartesianPoint point in points)
            {
                frame.Add(new Point3d(point.X * 1000, point.Y * 1000, point.Z * 1000));
            }
            if (points.Count > 0)
            {
                frame.Add(frame[0]);
            }
            return frame;
        }

        #endregion
    }
}
