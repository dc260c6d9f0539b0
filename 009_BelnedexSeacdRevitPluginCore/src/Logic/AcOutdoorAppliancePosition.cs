/*
 * Lays out a given number of outdoor units in a straight row along X. The row starts at the
 * project base point's east-west and north-south values, and each unit sits 2800 length units,
 * converted to Revit units, from the one before. The constructor sets Orientation (the start
 * point), the count and the spacing, and then fills PositionCollection once through GetPointList.
 * That order matters, because GetPointList reads all three.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using AlriDex.Common;
using AlriDex.Geometory;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Unit.Model;
using System.Collections.Generic;
using System.Linq;
using Point = AlriDex.Geometory.Point;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// 図面上の機器の位置を表す　
    /// </summary>
    public class AcOutdoorAppliancePosition : IPositionable
    {
        /// <summary>
        /// 機器の台数
        /// </summary>
        private int count;

        /// <summary>
        /// 機器の間隔
        /// </summary>
        private IPoint interval;

        /// <summary>
        /// 平面図上の機器の位置を表すコンストラクタ
        /// </summary>
        /// <param name="revitDocument">Revitプロジェクト</param>
        /// <param name="count">機器の台数</param>
        public AcOutdoorAppliancePosition(Autodesk.Revit.DB.Document revitDocument, int count)
        {
            // 位置情報の初期化
            this.Orientation = GetProjectBasePointXY(revitDocument);
            this.count = count;

            //機器の位置
            var poralityDiameter = ParameterUtilities.ToRevitUnitAsDecimal(2800, UnitTypeKeys.Length);
            // The spacing vector has only an X component: X is the converted 2800, and Y and Z are
            // zero. GetPointList multiplies only X by the unit index.
            this.interval = new Point(poralityDiameter, default(decimal), decimal.Zero);
            // This must run last, because it reads Orientation, count and interval.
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
        /// プロジェクト基準点のXY座標を取得する。
        /// </summary>
        /// <param name="revitDocument">Revit文書</param>
        /// <returns>基準点座標</returns>
        private IPoint GetProjectBasePointXY(Autodesk.Revit.DB.Document revitDocument)
        {
            // プロジェクト基準点を取得する。
            var revitElement = new FilteredElementCollector(revitDocument)
                .OfCategory(BuiltInCategory.OST_ProjectBasePoint)
                .ToElements()
                .FirstOrDefault();

            // nullの場合、原点を返す。
            if (revitElement == null)
            {
                // When no project base point element is found, the row starts at the origin.
                return new Point(decimal.Zero, decimal.Zero, decimal.Zero);
            }

            // 東西・南北の値を設定する。
            var x = ConvertUtilities.ToDecimal(revitElement.get_Parameter(BuiltInParameter.BASEPOINT_EASTWEST_PARAM).GetValueFromParameter());
            // Only the east-west and north-south values are used, and Z is always zero.
            var y = ConvertUtilities.ToDecimal(revitElement.get_Parameter(BuiltInParameter.BASEPOINT_NORTHSOUTH_PARAM).GetValueFromParameter());

            return new Point(x, y, decimal.Zero);
        }

        /// <summary>
        /// 機器の位置座標集合を算出
        /// </summary>
        /// <returns>位置座標集合</returns>
        public IList<IPoint> GetPointList()
        {
            // 戻り値
            var pointCollection = new List<IPoint>();
            //  配置　１台ごとの座標を取得していく
            for (int i = 0; i < this.count; i++)
            {
                // 整列の始点を設定する。
                var intervalEachCount = new Point(this.interval.X * i, this.interval.Y,this.interval.Z);

                // 位置を移動させる
                var point = this.Orientation.Translation(intervalEachCount);
                // Unit i is moved from Orientation by (i × spacing X, spacing Y, spacing Z). For
                // example, a count of 3 gives X offsets of 0, s and 2s, where s is the converted
                // 2800. A count of zero or less gives an empty list.
                pointCollection.Add(point);
            }

            // 計算結果
            return pointCollection;
        }
    }
}
