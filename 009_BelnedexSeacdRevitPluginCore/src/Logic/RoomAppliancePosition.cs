/*
 * Places a given number of indoor units on the plan of a Revit space. The constructor reads the
 * space's boundary curves and reduces them to an axis-aligned bounding box. From that box it
 * derives the center, the long and short sides, the row count, the column count and the spacing,
 * in that order, because each step reads fields set by the earlier ones. GetPointList then lays
 * the units out as if the long side ran along X. When the long side runs along Y, it passes each
 * point through Lotate with the center as reference, and the results are exposed through
 * Orientation and PositionCollection.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using AlriDex.Geometory;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Unit.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Point = AlriDex.Geometory.Point;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// 室内機の平面図上の位置を表すクラス
    /// </summary>
    public class RoomAppliancePosition : IPositionable
    {
        /// <summary>
        /// 機器の台数
        /// </summary>
        private int count;

        /// <summary>
        /// 室内
        /// </summary>
        private Autodesk.Revit.DB.Mechanical.Space space;

        /// <summary>
        /// 室内の長辺の長さ
        /// </summary>
        private decimal longLength;

        /// <summary>
        /// 室内の短辺の長さ
        /// </summary>
        private decimal shortLength;

        /// <summary>
        /// 機器の配置列数
        /// </summary>
        private int rowCount;

        /// <summary>
        /// 機器の配置行数
        /// </summary>
        private int colCount;

        /// <summary>
        /// 機器の間隔
        /// </summary>
        private IPoint interval;

        /// <summary>
        /// 配置角度
        /// </summary>
        private decimal degree=default(decimal);

        /// <summary>
        /// 平面図上の機器の位置を表すコンストラクタ
        /// </summary>
        public RoomAppliancePosition(Autodesk.Revit.DB.Mechanical.Space space,int count)
        {
            // 位置情報の初期化
            this.space = space;
            this.count = count;

            // Only the extremes of these points are used later, so if the space yields no boundary
            // points, Min receives an empty sequence and LINQ throws.
            var list = GetSpacePointList(space);
            var xMin = list.Min(p => p.X);
            var xMax = list.Max(p => p.X);
            var xLenght = xMax - xMin;
            var yMin = list.Min(p => p.Y);
            var yMax = list.Max(p => p.Y);
            var yLenght = yMax - yMin;
            decimal lenght,width;
            // Ties take the first branch, so a square room keeps degree 0; degree is only ever 0
            // or 90, and GetPointList uses it to decide whether to rotate.
            if (xLenght>= yLenght)
            {
                lenght = xLenght;
                width = yLenght;
                degree = 0;
            }
            else
            {
                lenght = yLenght;
                width = xLenght;
                degree = 90;
            }
            // Orientation holds the center of the bounding box, not a direction, and every unit
            // position is measured from it.
            var x = xMin + (xMax - xMin) / 2;
            var y = yMin + (yMax - yMin) / 2;
            this.Orientation = new Point(x,y);
            this.longLength = lenght;
            this.shortLength = width;
            // GetRowCount only returns 1 or 2.
            this.rowCount = GetRowCount(lenght, width);
            // Integer division: with 2 rows and count 5, colCount is 2 and GetPointList places the
            // leftover unit at the center; with one row, colCount equals count.
            this.colCount = count / rowCount;

            //機器の位置
            this.interval =GetInterval();
            // GetInterval must run after longLength, shortLength, rowCount and colCount are set,
            // and GetPointList must run after interval is set, or they would read default zeros.
            this.PositionCollection = GetPointList();
        }

        /// <summary>
        /// 機器の向き
        /// </summary>
        public IPoint Orientation { get; }

        /// <summary>
        /// 機器の位置集合
        /// </summary>
        public IEnumerable<IPoint> PositionCollection { get; }

        /// <summary>
        /// 空間の座標集合を取得
        /// </summary>
        /// <param name="space">空間</param>
        /// <returns>座標集合</returns>
        private IList<IPoint> GetSpacePointList(Autodesk.Revit.DB.Mechanical.Space space)
        {
            // 部屋情報
            var roomBoundaryOption = new SpatialElementBoundaryOptions
            {
                StoreFreeBoundaryFaces = true,
                SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.CoreBoundary,
            };

            // 室内の座標を取得する
            var spacePointCollection = new List<IPoint>();
            // Points from every returned loop are added, but only the overall extremes matter
            // afterwards.
            var spaceBoundaries = space.GetBoundarySegments(roomBoundaryOption);
            if (spaceBoundaries != null)
            {
                foreach (var spaceBoundary in spaceBoundaries)
                {
                    foreach (var boundarySegment in spaceBoundary)
                    {
                        // 壁の位置座標（３次元座標）
                        var pointCollection = boundarySegment.GetCurve()
                            .Tessellate()
                            .Select(point => new Point((decimal)point.X, (decimal)point.Y));

                        // 平面図上の座標のみ抽出する
                        foreach (var point in pointCollection)
                        {
                            // Z is dropped here, and adjacent segments share endpoints, so the
                            // same plan point can be added more than once.
                            spacePointCollection.Add(point);
                        }
                    }
                }
            }
            // Distinct removes repeats as Point's equality defines them; repeats would not change
            // the min and max anyway.
            return spacePointCollection.Distinct().ToList();
        }

        /// <summary>
        /// 機器の行数を計算
        /// </summary>
        /// <param name="longLength">室内の長辺の長さ</param>
        /// <param name="shortLength">室内の短辺の長さ</param>
        /// <returns>行数</returns>
        private int GetRowCount(decimal longLength, decimal shortLength)
        {
            // 室内機が3台以下の場合は一行で配置する
            if (this.count <= 3)
            {
                // Up to three units always go in a single row, whatever the room size, and a count
                // of zero leads to no positions.
                return 1;
            }

            // 室内機の長辺方向の幅
            const decimal comparingWidth = 4600m;
            // The 4600 width is converted to Revit's internal length and rounded to 5 places so it
            // can be compared with the boundary-derived lengths.
            var yRevitWidthCompareValue = Math.Round(ParameterUtilities.ToRevitUnitAsDecimal((double)comparingWidth, UnitTypeKeys.Length), 5);

            // 二段で配置した場合の長さが部屋に収まらない場合は一段で配置する
            var xRevitLengthCompareValue = Math.Round(ParameterUtilities.ToRevitUnitAsDecimal((double)(comparingWidth * Math.Floor((decimal)((this.count - 2) / 2))), UnitTypeKeys.Length), 5);
            // (count - 2) / 2 is integer division before Floor, so counts 6 and 7 both give 2 and
            // require a long side of 9200 converted; two rows need both the long and short checks
            // to pass.
            if (!(longLength >= xRevitLengthCompareValue && shortLength >= yRevitWidthCompareValue))
            {
                return 1;
            }

            // 二段で設置する
            return 2;
        }

        /// <summary>
        /// 室内機の間隔を計算
        /// </summary>
        /// <returns>室内機の間隔</returns>
        public IPoint GetInterval()
        {
            // 長辺・短辺をそれぞれ配置数で等分する
            var x = this.longLength / (this.colCount + 1);
            // Dividing by count + 1 leaves equal gaps at both ends: a long side of 12 with 3
            // columns gives 3, putting units at 3, 6 and 9 from the starting edge.
            var y = this.shortLength / (this.rowCount + 1);
            return new Point(x, y);
        }

        /// <summary>
        /// 室内機の位置座標集合を算出
        /// </summary>
        /// <returns>位置座標集合</returns>
        public IList<IPoint> GetPointList()
        {
            // 長辺方向の先頭と短手方向の先頭に移動してずらす
            var pointCollection = new List<IPoint>();
            // The start is the box corner in the long/short frame, moved in by one interval, so
            // the first unit sits one gap from each edge.
            var startPostion = this.Orientation
                .Translation(new Point(-this.longLength/2, -this.shortLength/2))
                .Translation(this.interval);

            // 一段の場合
            if (this.rowCount == 1)
            {
                // 一段で配置
                for (int i = 0; i < this.colCount; i++)
                {
                    // 値を計算
                    var intervalEachCount = new Point(this.interval.X * i, 0);

                    // 位置を移動させる
                    var point = startPostion.Translation(intervalEachCount);
                    pointCollection.Add(point);
                }
            }
            else
            {
                // 一段目を配置
                for (int i = 0; i < this.colCount; i++)
                {
                    // 値を計算
                    var intervalEachCount = new Point(this.interval.X * i, 0);

                    // 位置を移動させる
                    var point = startPostion.Translation(intervalEachCount);
                    // This first row lies one Y interval from the edge and the second row lies one
                    // more interval up, so a short side of 6 with 2 rows gives rows at 2 and 4.
                    pointCollection.Add(point);
                }

                // 台数が奇数の場合は中央を加える
                if (this.count % 2 == 1)
                {
                    // 中心を加える
                    pointCollection.Add(this.Orientation);
                }

                // 二段目を配置
                for (int i = 0; i < this.colCount; i++)
                {
                    // 値を計算
                    var intervalEachCount = new Point(this.interval.X * i, this.interval.Y);

                    // 位置を移動させる
                    var point = startPostion.Translation(intervalEachCount);
                    // The resulting order is the first row, then the optional center, then the
                    // second row.
                    pointCollection.Add(point);
                }
            }

            // 長辺がY方向の場合は中心を基準に回転させる
            if (this.degree == 90)
            {
                // Points were laid out with the long side along X, so for a room whose long side
                // runs along Y, each point is passed through Lotate with the center as reference.
                pointCollection = pointCollection.Select(point => point.Lotate(this.Orientation)).ToList();
            }

            // 計算結果
            return pointCollection;
        }
    }
}
