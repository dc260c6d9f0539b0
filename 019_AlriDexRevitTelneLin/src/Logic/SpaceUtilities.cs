/*
 * Computes geometry and heights for MEP spaces. Boundary segments are fetched from Revit and
 * tessellated into points, and those points give a bounding-box center and X/Y extents. The same
 * segments are also rotated into project coordinates and grouped into closed loops to measure
 * floor area. Ceiling height comes from a named parameter, from volume divided by area, or from
 * the upper limit minus the base level, with two chaining methods that try these in order. Most
 * Get methods have a Try twin that runs them through ExceptionUtility.Try and passes the result
 * back by ref.
 */
using Autodesk.Revit.DB;
using AlriDex.Common;
using AlriDex.Geometory;
using AlriDex.Revit.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Space = Autodesk.Revit.DB.Mechanical.Space;

namespace AlriDex.Revit.Logic
{
    /// <summary>
    /// 空間オブジェクト関連のユーティリティ
    /// </summary>
    public static class SpaceUtilities
    {

        #region public method
        /// <summary>
        /// 空間のあるレベルの標高を取得
        /// </summary>
        /// <param name="space">空間オブジェクト</param>
        /// <returns>elevation</returns>
        public static double GetLevelHeight(Space space) 
        {
            // A null space gives 0; only space is null-checked, not its Level.
            return space?.Level.Elevation ?? 0;
        }

        /// <summary>
        /// 空間の上限となるレベルの標高を取得
        /// </summary>
        /// <param name="space">空間オブジェクト</param>
        /// <returns>elevation</returns>
        public static double GetUpperLevelHeight(Space space) 
        {
            // A space with no UpperLimit level also gives 0.
            return space?.UpperLimit?.Elevation ?? 0;
        }

        /// <summary>
        /// 空間の中心座標を取得
        /// </summary>
        /// <param name="space">空間オブジェクト</param>
        /// <returns>空間の座標</returns>
        public static XYZ GetSpaceCenterCoordinate(Space space)
        {
            // A null space yields the origin point.
            if(space == null) return new XYZ();
            var samples = new List<XYZ>();
            bool isSuccessed = tryGetSpacePointList(space, ref samples);
            // When boundary sampling fails or yields no points, the space's location point is
            // returned unchanged.
            if(!isSuccessed || samples.Count == 0)
                return new XYZ(
                    (space.Location as LocationPoint).Point.X, 
                    (space.Location as LocationPoint).Point.Y,
                    (space.Location as LocationPoint).Point.Z);
            // The center is the midpoint of the X/Y bounding box of the boundary samples, not an
            // area centroid; for x from 0 to 10 and y from 2 to 6 it is (5, 4), with Z taken from
            // the location point.
            var xmin = samples.Select(g => g.X).Min();
            var ymin = samples.Select(g => g.Y).Min();
            var xmax = samples.Select(g => g.X).Max();
            var ymax = samples.Select(g => g.Y).Max();
            return new XYZ( 
                xmin + System.Math.Abs(xmax - xmin) / 2,
                ymin + System.Math.Abs(ymax - ymin) / 2,
                (space.Location as LocationPoint).Point.Z
                );
        }

        /// <summary>
        /// 空間の中心座標を取得
        /// </summary>
        /// <param name="space">空間オブジェクト</param>
        /// <param name="centerCoordinate">結果</param>
        /// <returns>失敗した場合はfalse</returns>
        public static bool TryGetSpaceCenterCoordinate(Space space, ref XYZ centerCoordinate)
        {
            XYZ resultValue = null;
            bool isSuccessed = ExceptionUtility.Try(() => 
                { 
                    resultValue = GetSpaceCenterCoordinate(space);
                });
            // centerCoordinate is always overwritten, and becomes null when the wrapped call
            // fails.
            centerCoordinate = resultValue;
            return isSuccessed;
        }

        /// <summary>
        /// 空間の2点の座標値を使用して、対角線の水平距離と垂直距離を取得
        /// </summary>
        /// <param name="space">空間オブジェクト</param>
        /// <param name="verticalLength">垂直距離</param>
        /// <param name="horizontalLength">水平距離</param>
        public static void GetSpaceDiagonalSize(Space space, 
            ref decimal verticalLength,
            ref decimal horizontalLength)
        {
            // "Vertical" is the Y extent and "horizontal" the X extent of the boundary samples, in
            // the document's internal length units.
            var samples = new List<XYZ>();
            bool isSuccessed = tryGetSpacePointList(space, ref samples);
            if(isSuccessed && samples.Count > 0)
            {
                var xmin = (decimal)samples.Select(g => g.X).Min();
                var ymin = (decimal)samples.Select(g => g.Y).Min();
                var xmax = (decimal)samples.Select(g => g.X).Max();
                var ymax = (decimal)samples.Select(g => g.Y).Max();
                // Rounds to five decimals with halves away from zero, e.g. ymin 1.0 and ymax
                // 4.123456 give 3.12346.
                verticalLength = System.Math.Round(ymax - ymin, 5, System.MidpointRounding.AwayFromZero);
                horizontalLength =  System.Math.Round(xmax - xmin, 5, System.MidpointRounding.AwayFromZero);
                return;
            }
            // --サイズ初期化
            verticalLength = 0.0M;
            horizontalLength = 0.0M;
        }

        /// <summary>
        /// 空間の2点の座標値を使用して、対角線の水平距離と垂直距離を取得
        /// </summary>
        /// <param name="space">空間オブジェクト</param>
        /// <param name="verticalLength">垂直距離</param>
        /// <param name="horizontalLength">水平距離</param>
        /// <returns>失敗した場合はfalse</returns>
        public static bool TryGetSpaceDiagonalSize(Space space,
            ref decimal verticalLength,
            ref decimal horizontalLength)
        {
            decimal resultValueV = 0.0M;
            decimal resultValueH = 0.0M;
            var isSuccessed = ExceptionUtility.Try(() => 
                { 
                    GetSpaceDiagonalSize(space, ref resultValueV, ref resultValueH); 
                });
            // Both outputs are always written; when the wrapped call fails they are normally the
            // initial zeros.
            verticalLength = resultValueV;
            horizontalLength = resultValueH;
            return isSuccessed;
        }

        /// <summary>
        /// 空間の境界情報を取得
        /// </summary>
        /// <param name="space">空間オブジェクト</param>
        /// <param name="isFreeBoundaryFace">含むかフラグ</param>
        /// <param name="location">SpatialElementBoundaryLocation</param>
        /// <returns>境界情報</returns>
        public static IList<IList<BoundarySegment>> GetBoundarySegmentList(Space space, 
            bool isFreeBoundaryFace = true,
            SpatialElementBoundaryLocation location = SpatialElementBoundaryLocation.Center)
        {
            if(space == null) return null;
            var spatialElementBoundaryOptions = new SpatialElementBoundaryOptions();
            // Defaults measure boundaries at the wall centerline and keep free boundary faces;
            // GetAreaWallCenter and the point sampling depend on these defaults.
            spatialElementBoundaryOptions.StoreFreeBoundaryFaces = isFreeBoundaryFace;
            spatialElementBoundaryOptions.SpatialElementBoundaryLocation = location;
            // Returns one list per boundary loop, each a list of segments; a null space returns
            // null.
            return space.GetBoundarySegments(spatialElementBoundaryOptions);
        }

       /// <summary>
        /// 空間の境界情報を取得
        /// </summary>
        /// <param name="space">空間オブジェクト</param>
        /// <param name="boundySegments">境界情報</param>
        /// <param name="isFreeBoundaryFace">含むかフラグ</param>
        /// <param name="location">SpatialElementBoundaryLocation</param>
        /// <returns></returns>
        public static bool TryGetBoundarySegmentList(Space space, 
            ref IList<IList<BoundarySegment>> boundySegments,
            bool isFreeBoundaryFace = true,
            SpatialElementBoundaryLocation location = SpatialElementBoundaryLocation.Center)
        {
            IList<IList<BoundarySegment>> resultValues = null;
           var isSuccessed = ExceptionUtility.Try(() => 
                {
                    resultValues = GetBoundarySegmentList(space, isFreeBoundaryFace, location);
                });
            // boundySegments is always overwritten and becomes null when the wrapped call fails.
            boundySegments = resultValues;
            return isSuccessed;
        }
        #endregion

        #region private method
        /// <summary>
        /// 空間オブジェクトから、座標を取得
        /// </summary>
        /// <param name="space">空間オブジェクト</param>
        /// <returns>座標リスト</returns>
        private static List<XYZ> getSpacePointList(Space space)
        {
            if(space == null) return null;
            var pointList = new List<XYZ>();
            // All loops, inner and outer, are flattened into one point list, which is enough for
            // min/max extents.
            var segments = GetBoundarySegmentList(space, true, SpatialElementBoundaryLocation.Center);
            if(segments != null)
            {
                foreach(var setSegment in segments)
                {
                    foreach(var segment in setSegment)
                    {
                        // Tessellate includes each curve's endpoints, so a vertex shared by two
                        // segments appears twice; this does not change min/max results.
                        var points = segment.GetCurve().Tessellate().Select(point => 
                            { return new XYZ(point.X, point.Y, point.Z); });
                        pointList.AddRange(points);
                    }
                }
            }
            return pointList;
        }

        /// <summary>
        /// 空間オブジェクトから、座標を取得
        /// </summary>
        /// <param name="space">空間オブジェクト</param>
        /// <param name="pointList">座標リスト</param>
        /// <returns>失敗した場合はfalse</returns>
        private static bool tryGetSpacePointList(Space space, ref List<XYZ> pointList)
        {
            // The caller's list is cleared first, so a failure leaves it empty rather than stale.
            if(pointList != null) pointList.Clear();
            List<XYZ> samples = new List<XYZ>();
            // --取得操作
            bool isSuccessed = ExceptionUtility.Try(() => 
                { 
                    samples = getSpacePointList(space); 
                });
            // --失敗した場合は空にする
            if(!isSuccessed) 
            {
                if(pointList != null) pointList.Clear();
                return isSuccessed;
            }
            // --成功した場合はリスト更新
            if(samples != null) pointList = samples;
            return isSuccessed;
        }
        #endregion






        #region 天井高さ取得

        /// <summary>
        /// 共有パラメータから取得を試みる
        /// </summary>
        /// <param name="space">The space.</param>
        /// <param name="name">バラメータ名</param>
        /// <param name="height">The height.</param>
        /// <returns>取得できない場合はfalse</returns>
        public static bool TryGetCeilingHeightFromSharedParameter(Space space, string name, ref decimal height)
        {
            if(space == null)
                return false;
            // The parameter value is converted to double; a missing parameter or a value of 0 both
            // count as "not found", so a genuine zero height falls through.
            var param = ConvertUtility.ToDouble(ParameterUtilities.GetValueFromParameter(((Element)space).LookupParameter(name)));
            if(param != 0)
            {
                // The value goes through ParameterUtilities.ToMeters and is rounded to two
                // decimals, halves away from zero; height is written only on this path.
                height = (decimal)Math.Round(ParameterUtilities.ToMeters(param), 2, MidpointRounding.AwayFromZero);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 天井高さ計算（容積 / 床面積）
        /// </summary>
        /// <param name="space">The space.</param>
        /// <returns></returns>
        public static decimal GetCeilingHeightFromVolume(Space space)
        {
            // A zero area is excluded to avoid dividing by zero, and a zero volume to avoid
            // reporting a zero height.
            if(space == null || space.Area == 0 || space.Volume == 0)
                return 0.0M;
            // Volume divided by area gives the average height in the same length unit, e.g. 300 /
            // 100 = 3, which is then converted and rounded to two decimals.
            return (decimal)Math.Round(ParameterUtilities.ToMeters(space.Volume / space.Area), 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 天井高さ計算（容積 / 床面積）
        /// </summary>
        /// <param name="space">The space.</param>
        /// <param name="height">天井高さ</param>
        /// <returns></returns>
        public static bool TryGetCeilingHeightFromVolume(Space space, ref decimal height)
        {
            decimal resultValue = 0.0M;
            var isSuccessed = ExceptionUtility.Try(() =>
                            {
                                resultValue = GetCeilingHeightFromVolume(space);
                            });
            // A zero result counts as failure and leaves height untouched.
            if(isSuccessed && resultValue != 0.0M) height = resultValue;
            return isSuccessed && resultValue != 0.0M;
        }


        /// <summary>
        /// 天井高さ計算（space.UpperLimit.Elevation - space.Levelの標高）
        /// </summary>
        /// <param name="space">The space.</param>
        /// <returns></returns>
        public static decimal GetCeilingHeightFromLevel(Space space)
        {
            if(space == null || space.UpperLimit == null)
                return 0.0M;

            // The base is the level elevation plus the space's base offset, each converted
            // separately.
            var levelBase = ParameterUtilities.ToMetersAsDecimal(GetLevelHeight(space)) + ParameterUtilities.ToMetersAsDecimal(space.BaseOffset);

            // The result is the upper level elevation plus limit offset minus the base, not
            // rounded; e.g. upper 10, limit offset -1 and base 0 give the converted value of 9
            // units.
            return ParameterUtilities.ToMetersAsDecimal(GetUpperLevelHeight(space)) + ParameterUtilities.ToMetersAsDecimal(space.LimitOffset) - levelBase;
        }

        /// <summary>
        /// 天井高さ計算（space.UpperLimit.Elevation - space.Levelの標高）
        /// </summary>
        /// <param name="space">The space.</param>
        /// <param name="height">天井高さ</param>
        /// <returns></returns>
        public static bool TryGetCeilingHeightFromLevel(Space space, ref decimal height)
        {
            decimal resultValue = 0.0M;
            var isSuccessed = ExceptionUtility.Try(() =>
                                {
                                    resultValue = GetCeilingHeightFromLevel(space);
                                });
            // A zero result leaves height unchanged, yet the method still returns true whenever
            // the wrapped call succeeded.
            if(isSuccessed && resultValue != 0.0M) height = resultValue;
            return isSuccessed;
        }

        /// <summary>
        /// 天井高さ計算
        /// </summary>
        /// <param name="space">The space.</param>
        /// <param name="height">天井高さ</param>
        /// <returns>
        /// 取得できない場合はfalse
        /// </returns>
        public static bool TryGetCeilingHeightUsingPriority(Space space, bool[] priorities, string paramName, ref decimal height)
        {
            // Each of the first three flags enables one source: shared parameter, volume/area,
            // then levels, so a non-null array needs at least three entries.
            if(priorities == null)
                return false;

            // height is reset first, so if no enabled source writes a value it stays 0.
            height = 0.0M;

            bool isSuccess = false;
            if(priorities[0])
                isSuccess = TryGetCeilingHeightFromSharedParameter(space, paramName, ref height);

            if(isSuccess)
                return true;

            if(priorities[1])
                isSuccess = TryGetCeilingHeightFromVolume(space, ref height);

            if(isSuccess)
                return true;

            if(priorities[2])
                isSuccess = TryGetCeilingHeightFromLevel(space, ref height);


            // The zero check is needed because the level method can report success without writing
            // a height; a negative level difference still counts as success.
            return isSuccess && height != 0.0M;
        }
        
        /// <summary>
        /// 指定パラメータから天井高さを取得
        /// </summary>
        /// <param name="space">The space.</param>
        /// <param name="parameterName">The parameter name.</param>
        /// <returns>
        /// 天井高さ
        /// </returns>
        public static decimal GetCeilingHeightFromParameterName(Space space, string parameterName)
        {
            if(space == null)
                return 0M;

            // A missing or zero parameter yields 0 here, which makes GetCeilingHeightProperty move
            // on to its next source.
            return MathUtilities.RoundUp(ParameterUtilities.ToMetersAsDecimal(ParameterUtilities.GetValueFromParameter(space.LookupParameter(parameterName))), 2);
        }

        /// <summary>
        /// 天井高さ計算（容積 / 床面積）
        /// </summary>
        /// <param name="space">The space.</param>
        /// <returns></returns>

        public static decimal GetCeilingHeightFromSpace(Space space)
        {
            if(space == null)
                return 0M;

            var result = default(decimal);

            // Only the volume/area method is used; any failure or zero becomes 0.
            if(TryGetCeilingHeightFromVolume(space, ref result))
                return result;
            return 0M;
        }

        /// <summary>
        ///  天井高さを優先順位にそって取得
        ///  ①指定パラメータから取得
        ///  ② 空間の天井高パラメータから取得
        ///   ③天井高さ計算（容積 / 床面積）
        ///  </summary>
        /// <param name="space">The space.</param>
        /// <param name="ceilingParameter">The ceiling parameter.</param>
        /// <param name="parameterName">The parameter name.</param>
        /// <returns></returns>
        public static decimal GetCeilingHeightProperty(this Space space, IParameter ceilingParameter, string parameterName)
        {
            // All three arguments are required, even though parameterName and ceilingParameter are
            // separate sources.
            if(space == null || ceilingParameter == null || string.IsNullOrEmpty(parameterName))
                return 0M;

            // Sources are tried in order and the first non-zero value wins: the named parameter,
            // then the parameter resolved through ceilingParameter, then volume divided by area.
            var value = GetCeilingHeightFromParameterName(space, parameterName);

            if(value != 0M)
                return value;

            // Uses the same conversion and two-decimal RoundUp as the named-parameter source, so
            // both sources give comparable values.
            value = MathUtilities.RoundUp(ParameterUtilities.ToMetersAsDecimal(ParameterUtilities.GetValueFromParameter(ceilingParameter.GetRevitParameter(space))), 2);

            if(value != 0M)
                return value;

            // The final fallback may still be 0, which is returned as is.
            value = GetCeilingHeightFromSpace(space);

            return value;
        }
        #endregion








        #region 面積取得

        /// <summary>
        /// 室外周から室面積を取得する(m2)
        /// </summary>
        /// <param name="space">空間オブジェクト</param>
        /// <returns>面積</returns>
        public static decimal GetAreaWallCenter(Space space)
        {
            // Each tessellated boundary point is rotated by the project position angle and shifted
            // by the EastWest, NorthSouth and Elevation offsets, then converted with ToMeters.
            // Points collect into a PolyLoop, and consecutive repeats within 0.0001 are skipped. A
            // point that returns to the loop's first point closes it, stores it and starts a new
            // one. A null space returns 0.
            if(space == null)
                return 0M;
            // ドキュメント
            var document = space.Document;
            // --プロジェクト位置
            ProjectPosition projectPosition = document.ActiveProjectLocation.GetProjectPosition(new XYZ(0, 0, 0));

            // --ポリループリストを初期化します
            var polyLoops = new List<PolyLoop>();
            // --ポリループを二区画面を区切るため,区分スタート位置を格納変数
            PolyLoop polyLoop = null;
            //// -- ポリループリスト化
            IList<IList<BoundarySegment>> boundaries = GetBoundarySegmentList(space, true, SpatialElementBoundaryLocation.Center);
            // Without boundary data, the area is 0.
            if(boundaries == null) return 0M;
            // --　境界線を切り替える
            foreach(var boundary in boundaries)
            {
                //　--境界線のエッジを切り替える
                foreach(var boundarySegment in boundary)
                {
                    ///// --　境界線の座標を切り替える
                    var xyzs = boundarySegment.GetCurve().Tessellate();
                    //　--　境界線の座標を切り替える
                    for(int i = 0; i < xyzs.Count; i++)
                    {
                        //--y、x座標を反転かつ目標座標に計算された座標を取得 
                        var stPoint = new CartesianPoint(
                                             xyzs[i].X * Math.Cos(projectPosition.Angle) -
                                             xyzs[i].Y * Math.Sin(projectPosition.Angle) +
                                             // --座標間距離-WE
                                             projectPosition.EastWest,
                                             xyzs[i].X * Math.Sin(projectPosition.Angle) +
                                             xyzs[i].Y * Math.Cos(projectPosition.Angle) +
                                             // --座標間距離-NS
                                             projectPosition.NorthSouth,
                                             // --標高
                                             // --レベル座標間距離-UD
                                             xyzs[i].Z + projectPosition.Elevation
                                             );

                        // --座標を作成
                        var point = new CartesianPoint(
                            ParameterUtilities.ToMeters(stPoint.X),
                            ParameterUtilities.ToMeters(stPoint.Y),
                            ParameterUtilities.ToMeters(stPoint.Z)
                            );
                        //　４- -ポリループインスタンスnullをやったら
                        if(polyLoop != null)
                        {
                            // ４- -ポリループリストの座標のレングス>0
                            if(polyLoop.CartesianPoints.Count > 0
                                    //　４- -ポリループリストの最初の座標 ＝ ポイント座標(誤差0.0001) 
                                    && polyLoop.CartesianPoints[0].IsAlmostEqual(point, 0.0001))
                            {
                                //　４- -閉じているポリループを格納する
                                polyLoops.Add(polyLoop);
                                // ４- -新規ポリループを作成
                                polyLoop = new PolyLoop();
                            }
                            else
                                // ４- -ポリループリストの座標のレングス>0
                                if(polyLoop.CartesianPoints.Count <= 0
                                    //　４- -ポリループリストの最後の座標' ＜＞　ポイント座標(誤差0.0001) 
                                    || !polyLoop.CartesianPoints[polyLoop.CartesianPoints.Count - 1].IsAlmostEqual(point, 0.0001))
                            {
                                //　４- -座標をポリループリストに格納する
                                polyLoop.CartesianPoints.Add(point);
                            }
                        }
                        else
                        {
                            // ４- -新規ポリループを作成
                            polyLoop = new PolyLoop();
                            // ４- -座標をポリループリストに格納する
                            polyLoop.CartesianPoints.Add(point);
                        }
                    }//　--　境界線の座標を切り替える
                } //　--境界線のエッジを切り替える
            } //　--　境界線を切り替える
            // A loop that never closed is kept only if it has at least three points.
            if(polyLoop != null && polyLoop.CartesianPoints.Count > 2)
                polyLoops.Add(polyLoop);

            decimal result = 0M;
            // The first loop's area (held in max) is treated as the outer boundary and the
            // remaining loops as holes. With areas 100 and 10, the sum 110 minus 2 × 100 gives
            // -90, whose absolute value is 90. A single loop gives its own absolute area.
            if(polyLoops.Count > 0)
            {
                // ----最大ポリループ
                result = (decimal)Math.Abs(polyLoops[0].Area);
                // --------------最大座標:マイナス値対応する+（ABS)
                decimal max = (decimal)Math.Abs(polyLoops[0].Area);
                // ------３- １-　ポリループリストQty＞１
                if(polyLoops.Count > 1)
                    // ----最大ポリ-QTY
                    result = (decimal)polyLoops.Select(
                            // --各座標の-QTY
                            g => Math.Abs(g.Area)).Sum() -
                            // --最大の<２倍>線を-QTY
                            (2 * max);
                else
                    result = max;
                // The absolute value turns the negative outer-minus-holes result into a positive
                // area.
                result = Math.Abs(result);
            }
            return result;
        }


        /// <summary>
        /// 室外周から室面積を取得する(m2)
        /// </summary>
        /// <param name="space">空間オブジェクト</param>
        /// <param name="area">面積</param>
        /// <returns>失敗した場合はfalse</returns>
        public static bool TryGetAreaWallCenter(Space space, ref decimal area)
        {
            decimal resultValue = 0.0M;
            var bl = ExceptionUtility.Try(() => 
            {
                resultValue = GetAreaWallCenter(space);
            });

            // area is written only when the result is non-zero, but the return value reflects just
            // whether the wrapped call succeeded.
            if(bl && resultValue != 0.0M) area = resultValue;
            return bl;
        }
        #endregion

    }
}
