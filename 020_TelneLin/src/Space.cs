/*
 * Represents a room as a data contract. It holds identification, storey and zone references, a
 * perimeter polygon with its perimeter segments, surface id lists, and thermal load and set-point
 * values. Air-conditioning state is kept as a string and interpreted through ACCondition and
 * IsAirControlled. The geometric helpers work on the perimeter. HaveSheardEdge checks whether a
 * line lies along one of its edges. getReorderedPSList rotates a segment list so that the segment
 * getStartPelimeter picks, mostly the one with the highest and then leftmost upper end, comes
 * last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using AlriDex.Geometory;
using Belnedex.CommonEntity;
using Belnedex.CommonEntity.Building;
using AlriDex.Common;

namespace AlriDex.SurfaceModel
{
    /// <summary>
    /// 空間
    /// </summary>
    [DataContract]
    public class Space :EntityUidBase
    {
        /// <summary>
        /// IDプレフィックス
        /// </summary>
        public const string ID_PREFIX = "sp-";

        /// <summary>
        /// ACCondition compares ACConditionString against these strings exactly; any other value,
        /// including the empty default, reads as Unconditioned.
        /// </summary>
        public const string ROOM_AC_CONDITION_HEATED = "Heated";
        public const string ROOM_AC_CONDITION_COOLED = "Cooled";
        public const string ROOM_AC_CONDITION_HEATEDANDCOOLED = "HeatedAndCooled";
        public const string ROOM_AC_CONDITION_UNCONDITIONED = "Unconditioned";
        public const string ROOM_AC_CONDITION_VENTED = "Vented";
        public const string ROOM_AC_CONDITION_NATURALLYVENTEDONLY = "NaturallyVentedOnly";

        /// <summary>
        /// ウォークスルー独自GUID（Obsolete）
        /// </summary>
        [DataMember]
        public string Id { get; set; } = "";

        /// <summary>
        /// ゾーンGUID
        /// </summary>
        [DataMember]
        public string ZoneIdRef { get; set; } = "";

        /// <summary>
        /// 空調条件
        /// </summary>
        [DataMember]
        public string ACConditionString { get; set; } = "";

        /// <summary>
        /// 室種別
        /// Office、Specitial、Warehouse
        /// </summary>
        [DataMember]
        public string SpaceTypeString { get; set; } = "";


        /// <summary>
        /// 階構成GUID
        /// </summary>
        [DataMember]
        public string BuildingStoreyIdRef { get; set; } = "";

        /// <summary>
        /// 番号
        /// </summary>
        [DataMember]
        public string Number { get; set; } = "";

        /// <summary>
        /// 名称
        /// </summary>
        [DataMember]
        public string Name { get; set; } = "";

        /// <summary>
        /// 天井高
        /// </summary>
        [DataMember]
        public double CeilingHeight { get; set; }

        /// <summary>
        /// 含まれる面のリスト
        /// </summary>
        [DataMember]
        public List<string> SurfaceIds { get; set; } = new List<string>();

        /// <summary>
        /// ペリメータ
        /// </summary>
        [DataMember]
        public PolyLoop Pelimeter { get; set; } = new PolyLoop();

        /// <summary>
        /// ペリメータセグメントのリスト
        /// </summary>
        [DataMember]
        public List<PelimeterSegment> PelimeterSegments { get; set; } = new List<PelimeterSegment>();

        /// <summary>
        /// 上側が含まれる面のリスト
        /// </summary>
        [DataMember]
        public List<string> UpperSurfaceIds { get; set; } = new List<string>();

        /// <summary>
        /// 下側が含まれる面のリスト
        /// </summary>
        [DataMember]
        public List<string> LowerSurfaceIds { get; set; } = new List<string>();

        /// <summary>
        /// 面積
        /// </summary>
        public double Area { get; set; }

        /// <summary>
        /// 壁心面積
        /// </summary>
        public double AreaByWallCenter { get; set; }

        /// <summary>
        /// 体積
        /// </summary>
        public double Volume { get; set; }

        /// <summary>
        /// 床高
        /// </summary>
        [DataMember]
        public decimal FloorHeight { get; set; }

        /// <summary>
        /// CAD上のオブジェクトID
        /// </summary>
        [DataMember]
        public string CadObjectId { get; set; } = "";

        /// <summary>
        /// プレナムかどうか
        /// </summary>
        public bool IsPlenum
        {
            get
            {
                // The comparison is exact and case-sensitive, so only "Plenum" marks a plenum;
                // "plenum" does not.
                if (SpaceTypeString.Equals("Plenum"))
                    return true;
                else
                    return false;
            }
        }

        public Space()
        {
        }

        public enum RoomACCondition
        {
            Heated,
            Cooled,
            HeatedAndCooled,
            Unconditioned,
            Vented,
            NaturallyVentedOnly
        }

        /// <summary>
        /// 室空調条件 enum
        /// </summary>
        public RoomACCondition ACCondition
        {
            get
            {
                // An empty or unrecognised string maps to the same result as the explicit
                // Unconditioned value.
                switch (this.ACConditionString)
                {
                    case ROOM_AC_CONDITION_HEATED:
                        return RoomACCondition.Heated;
                    case ROOM_AC_CONDITION_COOLED:
                        return RoomACCondition.Cooled;
                    case ROOM_AC_CONDITION_HEATEDANDCOOLED:
                        return RoomACCondition.HeatedAndCooled;
                    case ROOM_AC_CONDITION_UNCONDITIONED:
                        return RoomACCondition.Unconditioned;
                    case ROOM_AC_CONDITION_VENTED:
                        return RoomACCondition.Vented;
                    case ROOM_AC_CONDITION_NATURALLYVENTEDONLY:
                        return RoomACCondition.NaturallyVentedOnly;
                    default:
                        return RoomACCondition.Unconditioned;
                }
            }
        }

        /// <summary>
        /// 空調されているかどうか
        /// </summary>
        public bool IsAirControlled
        {
            get
            {
                // Only the three heating or cooling states count. Vented, NaturallyVentedOnly and
                // Unconditioned, including unknown strings, do not.
                switch (this.ACCondition)
                {
                    case RoomACCondition.Heated:
                    case RoomACCondition.Cooled:
                    case RoomACCondition.HeatedAndCooled:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// 室人密度
        /// </summary>
        [DataMember]
        public double PeopleDensity { get; set; }

        /// <summary>
        /// 室人数
        /// </summary>
        [DataMember]
        public double PeopleNumber { get; set; }

        /// <summary>
        /// 人体由来内部顕熱発熱（W/人）
        /// </summary>
        [DataMember]
        public double PeopleHeatGainSensible { get; set; }

        /// <summary>
        /// 人体由来内部潜熱発熱（W/人）
        /// </summary>
        [DataMember]
        public double PeopleHeatGainLatent { get; set; }

        /// <summary>
        /// 照明器具電力
        /// </summary>
        [DataMember]
        public double LightPowerPerArea { get; set; }

        /// <summary>
        /// 機械器具などの内部発熱
        /// </summary>
        [DataMember]
        public double EquipPowerPerArea { get; set; }

        /// <summary>
        /// 冷却設定温度
        /// </summary>
        [DataMember]
        public double CoolingSetPoint { get; set; }

        /// <summary>
        /// 加熱設定温度
        /// </summary>
        [DataMember]
        public double HeatingSetPoint { get; set; }

        /// <summary>
        /// 除湿設定湿度
        /// </summary>
        [DataMember]
        public double DehumidificationSetPoint { get; set; }

        /// <summary>
        /// 加湿設定湿度
        /// </summary>
        [DataMember]
        public double HumidificationSetPoint { get; set; }
        
        /// <summary>
        /// 風量
        /// </summary>
        [DataMember]
        public double AirFlow { get; set; }

        /// <summary>
        /// 室全風量
        /// </summary>
        [DataMember]
        public double ZoneAirFlow { get; set; }

        /// <summary>
        /// 室全風量 外気量
        /// </summary>
        [DataMember]
        public double ZoneAirFlowPerPerson { get; set; }

        /// <summary>
        /// 表示名称
        /// </summary>
        public string DisplayName
        {
            // Joins Number and Name with one space, so "101" and "Office" give "101 Office"; a
            // blank or whitespace Number is left out, giving just "Office".
            get { return (string.IsNullOrWhiteSpace(this.Number) ? "" : this.Number + " ") + this.Name; }
        }

        /// <summary>
        /// IDから数値部分を返す
        /// </summary>
        /// <returns></returns>
        public int GetIdNumber()
        {
            // The prefix length is cut off before parsing, so "sp-12" yields 12. idVal stays 0
            // unless int.Parse completes inside ExceptionUtility.Try.
            int idVal = 0;
            ExceptionUtility.Try(() =>
            {
                idVal = int.Parse(this.Id.Substring(ID_PREFIX.Length));
            });
            return idVal;
        }

        /// <summary>
        /// 領域の外形線にこのラインが含まれているかどうか
        /// 含まれていた場合、領域の外形線と同じ向きかどうか
        /// </summary>
        /// <param name="lineP1"></param>
        /// <param name="lineP2"></param>
        /// <param name="isSameDirection"></param>
        /// <returns></returns>
        public bool HaveSheardEdge(CartesianPoint lineP1, CartesianPoint lineP2, out bool isSameDirection)
        {
            // As an out parameter, isSameDirection must be assigned on every path, so it is set to
            // false before any early return.
            isSameDirection = false;
            if (lineP1 == null || lineP2 == null)
                return false;

            // targetLine is built once, and only its unit direction is used below.
            var targetLine = new Line(lineP1, lineP2);

            // Each edge runs from point i to the point NextCartesianPoint returns for i. An edge
            // is considered only when IsPointOnLine accepts both end points of the target line for
            // that edge.
            for (int i = 0; i < this.Pelimeter.Count; i++)
            {
                var p1 = this.Pelimeter.CartesianPoints[i];
                var p2 = this.Pelimeter.NextCartesianPoint(i);
                var line = new Line(p1, p2);

                if (!GeomUtil2D.IsPointOnLine(lineP1, line) || !GeomUtil2D.IsPointOnLine(lineP2, line))
                {
                    continue;
                }

                // Unit directions are compared with a tolerance of 0.0001. The same direction
                // returns true with isSameDirection true, and the reversed edge direction returns
                // true with it false. An edge matching neither lets the loop move on to later
                // edges.
                if (line.UnitDirection.IsAlmostEqual(targetLine.UnitDirection, 0.0001))
                {
                    isSameDirection = true;
                    return true;
                }
                else if (Line.GetReverseDirectionLine(line).UnitDirection.IsAlmostEqual(targetLine.UnitDirection, 0.0001))
                {
                    isSameDirection = false;
                    return true;
                }
            }
            // Reached when no edge matched or the perimeter has no points.
            return false;
        }

        /// <summary>
        /// 2つの線が同じ向きかどうか
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <param name="lineP1"></param>
        /// <param name="linep2"></param>
        /// <returns></returns>
        public bool isSameDirectionToLine(CartesianPoint point1, CartesianPoint point2, CartesianPoint lineP1, CartesianPoint linep2)
        {
            //中央線の角度を求める  
            double angle = Math.Abs((GeomUtil2D.GetLineAngle(point1, point2)
                                   - GeomUtil2D.GetLineAngle(lineP1, linep2)) % (2 * Math.PI));
            // Angles are in radians. The difference is folded into 0..π so wrap-around counts as
            // close: 358° and 3° differ by 355°, which folds to 5° and counts as the same
            // direction.
            angle = Math.Min(angle, 2 * Math.PI - angle);
            //2つの線の角度が10度以内の場合 true
            if (angle < 10.0 / 180.0 * Math.PI)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 開始部となるセグメントを最後尾にもってくる
        /// </summary>
        /// <param name="pelimeterSegments"></param>
        /// <returns></returns>
        public List<PelimeterSegment> getReorderedPSList(List<PelimeterSegment> pelimeterSegments)
        {
            // lastPS starts null, so getStartPelimeter takes the first segment in the list as its
            // initial candidate.
            PelimeterSegment lastPS = null;
            double startPointX = 0;
            double startPointY = 0;
            double endPointX = 0;
            double endPointY = 0;


            getStartPelimeter(pelimeterSegments, ref lastPS, startPointX, startPointY, endPointX, endPointY);
            // An empty list leaves lastPS null and is returned as it is.
            if (lastPS == null)
                return pelimeterSegments;

            var index = pelimeterSegments.IndexOf(lastPS);
            // When the chosen segment is already first, the input list itself is returned
            // unchanged rather than a rotated copy.
            if (index == 0)
                return pelimeterSegments;

            // Rotates the list so the chosen segment comes last. For [A, B, C, D] with C at index
            // 2, the segments after it give [D], then the first three are appended, producing [D,
            // A, B, C]. The result is a new list and the input is not modified.
            var rebuiltListPs = new List<PelimeterSegment>(pelimeterSegments.Skip(index + 1));
            rebuiltListPs.AddRange(pelimeterSegments.GetRange(0, index + 1));

            return rebuiltListPs;
        }

        /// <summary>
        /// 始点と終点を分割する
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <param name="startPointX"></param>
        /// <param name="startPointY"></param>
        /// <param name="endPointX"></param>
        /// <param name="endPointY"></param>
        private void divisionStartPointAndEndPoint(CartesianPoint startPoint, CartesianPoint endPoint, ref double startPointX, ref double startPointY, ref double endPointX, ref double endPointY)
        {
            // Copies the X and Y of the first point into the start arguments and those of the
            // second point into the end arguments.
            startPointX = startPoint.X;
            startPointY = startPoint.Y;
            endPointX = endPoint.X;
            endPointY = endPoint.Y;
        }

        /// <summary>
        /// ペリメータセグメントの始点となる線を計算する
        /// </summary>
        /// <param name="psList"></param>
        /// <param name="lastPS"></param>
        /// <param name="startPointX"></param>
        /// <param name="startPointY"></param>
        /// <param name="endPointX"></param>
        /// <param name="endPointY"></param>
        private void getStartPelimeter(IList<PelimeterSegment> psList, ref PelimeterSegment lastPS, double startPointX, double startPointY, double endPointX, double endPointY)
        {
            // posYBase and posxBase hold the upper end point of the current best segment; each
            // branch below decides whether a later segment replaces it.
            double posYBase = 0;
            double posxBase = 0;
            // For example, with A (0,0)-(0,5) then B (0,5)-(4,5): A seeds the reference (0,5),
            // then B is horizontal at Y 5, which is at least 5, so B becomes the result with
            // reference X 0.
            foreach (var ps in psList)
            {
                if (lastPS == null)
                {
                    lastPS = ps;
                    // The first segment is always accepted, and its end with the larger Y (BaseP2
                    // on a tie) seeds the reference point.
                    if (ps.BaseP1.Y <= ps.BaseP2.Y) //始点
                    {
                        posYBase = ps.BaseP2.Y;
                        posxBase = ps.BaseP2.X;
                        divisionStartPointAndEndPoint(ps.BaseP1, ps.BaseP2, ref startPointX, ref startPointY, ref endPointX, ref endPointY);
                    }
                    else
                    {
                        posYBase = ps.BaseP1.Y;
                        posxBase = ps.BaseP1.X;
                        divisionStartPointAndEndPoint(ps.BaseP2, ps.BaseP1, ref startPointX, ref startPointY, ref endPointX, ref endPointY);
                    }
                }
                else if (ps.BaseP1.Y == ps.BaseP2.Y) //Y座標が同じ場合は
                {
                    // A horizontal segment at or above the reference height always takes over,
                    // with no X comparison. The reference X becomes its smaller X, so a segment
                    // from (4,5) to (0,5) sets it to 0.
                    if (posYBase <= ps.BaseP2.Y)
                    {
                        posYBase = ps.BaseP2.Y;
                        if (ps.BaseP2.X <= ps.BaseP1.X)
                        {
                            posxBase = ps.BaseP2.X;
                            lastPS = ps;
                            divisionStartPointAndEndPoint(ps.BaseP1, ps.BaseP2, ref startPointX, ref startPointY, ref endPointX, ref endPointY);
                        }
                        else
                        {
                            posxBase = ps.BaseP1.X;
                            lastPS = ps;
                            divisionStartPointAndEndPoint(ps.BaseP2, ps.BaseP1, ref startPointX, ref startPointY, ref endPointX, ref endPointY);
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
                else if (ps.BaseP1.Y <= ps.BaseP2.Y)
                {
                    // A rising segment whose top, BaseP2, is higher replaces the candidate only if
                    // BaseP2.X <= BaseP1.X; otherwise it is ignored and the reference stays
                    // unchanged. At equal height, a strictly smaller X wins.
                    if (posYBase < ps.BaseP2.Y)
                    {
                        if (ps.BaseP2.X <= ps.BaseP1.X)
                        {
                            posYBase = ps.BaseP2.Y;
                            posxBase = ps.BaseP2.X;
                            lastPS = ps;
                            divisionStartPointAndEndPoint(ps.BaseP1, ps.BaseP2, ref startPointX, ref startPointY, ref endPointX, ref endPointY);
                        }
                    }
                    else if (posYBase == ps.BaseP2.Y)
                    {
                        if (ps.BaseP2.X < posxBase)
                        {
                            posxBase = ps.BaseP2.X;
                            lastPS = ps;
                            divisionStartPointAndEndPoint(ps.BaseP1, ps.BaseP2, ref startPointX, ref startPointY, ref endPointX, ref endPointY);
                        }
                    }
                }
                else
                {
                    // A falling segment's top is BaseP1; it wins when that point is higher, or
                    // equally high with a strictly smaller X.
                    if (posYBase < ps.BaseP1.Y)
                    {
                        posYBase = ps.BaseP1.Y;
                        posxBase = ps.BaseP1.X;
                        lastPS = ps;
                        divisionStartPointAndEndPoint(ps.BaseP2, ps.BaseP1, ref startPointX, ref startPointY, ref endPointX, ref endPointY);
                    }
                    else if (posYBase == ps.BaseP1.Y)
                    {
                        if (ps.BaseP1.X < posxBase)
                        {
                            posxBase = ps.BaseP1.X;
                            lastPS = ps;
                            divisionStartPointAndEndPoint(ps.BaseP2, ps.BaseP1, ref startPointX, ref startPointY, ref endPointX, ref endPointY);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// 文字列表記を返す
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns DisplayName, so string conversion shows the number and name.
            return this.DisplayName;
        }
    }

}
