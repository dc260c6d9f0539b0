/*
 * Holds the polygon to cut, the tagged point list and the two result lists shared by cutting
 * subclasses. A subclass resets the results, assigns Polygon, and fills PointList with vertices
 * and crossing points in ring order. It then settles their sides and calls SplitShapes, which
 * sorts the points into over and inner sets and cuts each set into pieces.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlriDex.Geometory
{
    /// <summary>
    /// 平面多角形をポリライン、またはポリゴンにてカットする処理の基礎クラス。
    /// 処理本体は継承クラスに記述する。
    /// 
    /// ●使用方法●
    ///  1. 切る平面（ラインまたはポリゴン）をセットする
    ///  2. 切る対象図形をセットする
    ///  3. Execute() を実行する。
    /// </summary>
    public class CutPolygonBase
    {
        private PolyLoop polygon;

        //==========================================================================================

        #region [C] コンストラクタ

        protected CutPolygonBase()
        {
            // Gives each instance an empty PointList before a subclass fills it.
            ResetResult();
        }

        #endregion

        //==========================================================================================

        #region [P] プロパティ

        /// <summary>
        /// カット対象の図形オブジェクト
        /// </summary>
        protected PolyLoop Polygon
        {
            get => polygon;
            set
            {
                // Null is ignored, keeping the previous polygon; plane info is prepared before
                // storing, and its result is not checked here.
                if (value == null) { return; }
                value.PreparePlaneInfo();
                polygon = value;
            }
        }

        /// <summary>
        /// 面を境界にて分割された図形群のうち、法線ベクトルの向きが正まっすぐな図形群を格納する
        /// </summary>
        public List<PolyLoop> OverShapes { get; set; }

        /// <summary>
        /// 面を境界にて分割された図形群のうち、法線ベクトルの向きが正に逆向きな図形群を格納する
        /// </summary>
        public List<PolyLoop> InnerShapes { get; set; }

        // 図形群のカット可能点を格納する
        protected CutPointInfoList PointList { get; set; }

        #endregion

        //==========================================================================================

        #region [M] メソッド

        protected void ResetResult()
        {
            // Results stay null until SplitShapes runs.
            PointList = new CutPointInfoList();
            OverShapes = null;
            InnerShapes = null;
        }

        /// <summary>
        /// 交線が得られたあと呼ばれるメソッド
        /// </summary>
        protected bool SplitShapes()
        {
            if (Polygon == null) { return false; }
            OverShapes = new List<PolyLoop>();   // 正図形コレクションの初期化
            InnerShapes = new List<PolyLoop>();  // 逆図形コレクションの初期化

            //* ---- 境界で面を分割 ----------
            CutPointInfoList overIList = new CutPointInfoList(PointList.PointList.Where(value => value.IsOverPoint));
            // A cut point marked both over and inner is in both lists, so the two sets share
            // points along the cut.
            CutPointInfoList innerIList = new CutPointInfoList(PointList.PointList.Where(value => value.IsInnerPoint == true));
            // Returns false when nothing was split: points all on one side put the whole polygon
            // in that list, and an empty PointList counts as all over.
            if (PointList.PointList.Count == overIList.PointList.Count)
            {
                OverShapes.Add(Polygon);
            }
            else if (PointList.PointList.Count == innerIList.PointList.Count)
            {
                InnerShapes.Add(Polygon);
            }
            else
            {
                List<PolyLoop> sLst1 = overIList.CutShapes();
                if (sLst1?.Count > 0) { OverShapes.AddRange(sLst1); }

                List<PolyLoop> sLst2 = innerIList.CutShapes();
                if (sLst2?.Count > 0) { InnerShapes.AddRange(sLst2); }
                return true;
            }
            return false;
        }

        #endregion
    }
}
