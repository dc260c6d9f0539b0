//  計算のような一般的な処理を行うクラス

using System;
using AlriDex.Geometory;

namespace Geometory
{
    /// <summary>
    /// Static 2D geometry helpers on CartesianPoint. Most segment tests rotate all points about one
    /// segment's start by minus that segment's angle (GetLineAngle, then GetRotationPoint), so that
    /// segment lies horizontally to the right of its start. They then compare plain coordinates
    /// with a 0.0001 tolerance. Z is ignored except where a method copies or averages it.
    /// </summary>
    public class BasicTool
    {

        // 距離判定許容範囲（meter）　※1mmまで
        public const Double PointPermitRange = 0.001;

        // 引数が同値か判定
        // 引数：数値a 数値b
        // 戻値：同値の場合、TRUE その他 FALSE
        public static bool EQ(double a, double  b)
        {
            // The tolerance is absolute and the comparison is strict: EQ(1.0, 1.0005) is true,
            // EQ(1.0, 1.002) is false.
            return Math.Abs(a - b) < PointPermitRange;
        }


        // 四捨五入/0終端削除を行った文字列を返す
        // 引数：double値
        // 戻値：Stringに変換された値
        public static string RoundAndStr(double value, int round)
        {
            // 四捨五入
            value = Math.Round(value, round, MidpointRounding.AwayFromZero);

            // 文字列化
            string val = value.ToString();

            // 小数が無い場合は四捨五入だけして返す
            if (val.IndexOf(".") == -1)
            {
                // ToString uses the current culture, so with a comma decimal separator no "." is
                // found and the rounded text is returned here untrimmed.
                return val;
            }

            // 下位が"0"の間繰り返す
            while (0 < val.Length && val.Substring(val.Length - 1, 1).Equals("0"))
            {
                // 0を削る
                val = val.Substring(0, val.Length - 1);
            }

            // 最後が"."で終わった場合は"."の分も削る
            if (0 < val.Length && val.Substring(val.Length - 1, 1).Equals("."))
            {
                // Zeros are cut first, then a dangling "." is cut. So a value whose digits after
                // the point are all zeros ends as a whole number, while nonzero digits stay.
                val = val.Substring(0, val.Length - 1);
            }

            return val;
        }

        // 外積算出
        // 引数：v1 v2
        // 戻値：外積
        public static double Cross(CartesianPoint v1, CartesianPoint v2)
        {
            // Only the z component of the 2D cross product; Z inputs are ignored. (1,0)×(0,1)
            // gives 1, positive when v2 turns counterclockwise from v1, and 0 for parallel
            // vectors, which IsParallel relies on.
            return Convert.ToDouble(v1.X * v2.Y - v1.Y * v2.X);
        }

        // 点pが線分l上にあるか否か
        // ※線分lの一点が、pと同じ点の場合も、TRUEを返します。
        // 引数：p lp1 lp2 limit
        // 戻値：点が線分上である場合、TRUE その他 FALSE
        public static bool PointOnLine(CartesianPoint p, CartesianPoint lp1, 
            CartesianPoint lp2, double limit = 0)
        {

            // 誤差最大値 (0.1mm)
            if (0 == limit)
            {
                // A limit of 0 means "use the default", so callers cannot ask for an exact test.
                // Every caller here that passes 0 gets 0.0001.
                limit = Convert.ToDouble(1.000/10000);
            }
            // Endpoint matches short-circuit with a fixed 0.0001, whatever limit was given.
            if (p.IsAlmostEqualToXY(lp1, 0.0001))
            {
                return true;
            }
            if (p.IsAlmostEqualToXY(lp2, 0.0001))
            {
                return true;
            }

            // 戻値用
            bool rst = false;
            
            // 座標を回転させたときの値
            CartesianPoint l1rt = null;
            CartesianPoint prt = null;

            // lp2をlp1を中心に、角度(-la)分回転させた位置
            double rotation = GetLineAngle(lp1, lp2);
            // Rotating about lp1 by minus the segment's angle lays lp1→lp2 along +x, and lp1
            // itself keeps its coordinates. Example: lp1 (0,0), lp2 (0,2), p (0,1); the angle is
            // π/2, lp2 becomes (2,0) and p becomes (1,0), which lies on the segment.
            l1rt = GetRotationPoint(lp2, lp1, -rotation);

            // pをlp1を中心に、角度(-la)分回転させた位置
            prt = GetRotationPoint(p, lp1, -rotation);

            // 点pからlp2（回転後）のyが等価
            if (CartesianPoint.IsAlmostEqualTo(prt.Y, l1rt.Y, limit))
            {
                // pからlp2（回転後）のxが範囲内
                if (CartesianPoint.IsAlmostEqualTo(prt.X, lp1.X, limit) || prt.X > lp1.X)
                {
                    // The rotated segment spans lp1.X to l1rt.X. p passes when its rotated X is
                    // inside that span, with values within limit of either end also counting.
                    if (CartesianPoint.IsAlmostEqualTo(prt.X, l1rt.X, limit) || prt.X < l1rt.X)
                    {
                        rst = true;
                    }
                }
            }

            return rst;
        }

        // 始点終点が重複していない２線分が被っているかを判定
        // ※角度がx軸と平行でがなくても、水平方向に片方の線分がもう片方の線分に被さるような重複は認識する
        // ※垂直方向においては誤差を持つため、数値をset
        // 引数：lp11,lp12,lp21,lp22,limitHeight 戻値：被っている場合、TRUE その他 FALSE
        public static bool LineSegmentOnLineSegment(CartesianPoint lp11, CartesianPoint lp12, CartesianPoint lp21, CartesianPoint lp22, Double limitLength)
        {
            // True only when both ends of segment 2 lie on segment 1, so segment 2 must sit inside
            // segment 1. A partial overlap returns false. A limitLength of 0 falls back to 0.0001
            // inside PointOnLine.
            if (PointOnLine(lp21, lp11, lp12, limitLength) && PointOnLine(lp22, lp11, lp12, limitLength))
            {
                return true;
            }
            return false;
        }



        // 2点の距離を求める
        // 引数：p1(x1,y1),p2(x2,y2) 戻値：長さ
        // 戻値：距離
        public static double GetPointDistance(CartesianPoint p1, CartesianPoint p2)
        {
            return GetPointDistance(p1.X, p1.Y, p2.X, p2.Y);
        }

        // 2点の距離を求める
        // 引数：x1,y1,x2,y2 戻値：長さ
        // 戻値：距離
        public static double GetPointDistance(double x1, double y1, double x2, double y2)
        {
            // Plain 2D Euclidean distance; Z is ignored.
            return Math.Sqrt(Math.Pow(x1 - x2, 2) + Math.Pow(y1 - y2, 2));
        }

        // 回転後の座標を求める
        // 原点の座標が与えられていないので、
        // 原点が中心の座標の回転計算によって、回転する点をもとめる
        // 引数：回転位置 回転中心位置 角度
        // 戻値：回転後の座標
        public static CartesianPoint GetRotationPoint(CartesianPoint targetPoint, CartesianPoint  centerPoint, double angle)
        {
            CartesianPoint pt = new CartesianPoint();

            if (0 == angle)
            {
                // For angle 0 the caller gets targetPoint itself, not a new point, so changing the
                // result also changes the input.
                pt = targetPoint;
                return pt;
            }

            // 角度
            double sin = Math.Cos(-angle);
            // sin holds cos(-angle) and cos holds sin(-angle). With the signs below this gives x'
            // = dx·cos(angle) − dy·sin(angle) and y' = dx·sin(angle) + dy·cos(angle), a
            // counterclockwise rotation by angle about centerPoint.
            double cos = Math.Sin(-angle);

            CartesianPoint diff = new CartesianPoint();
            // Offsets within 0.0001 are snapped to exactly 0, so points nearly level with the
            // center rotate without carrying tiny float noise into the result.
            if (CartesianPoint.IsAlmostEqualTo(targetPoint.X, centerPoint.X, 0.0001))
            {
                diff.X = 0;
            }
            else
            {
                diff.X = targetPoint.X - centerPoint.X;
            }
            if (CartesianPoint.IsAlmostEqualTo(targetPoint.Y, centerPoint.Y, 0.0001))
            {
                diff.Y = 0;
            }
            else
            {
                diff.Y = targetPoint.Y - centerPoint.Y;
            }
            
            // 計算式
            pt.X = Convert.ToDouble(diff.X * sin + diff.Y * cos + centerPoint.X);
            // Example: target (1,0), center (0,0), angle π/2 gives sin variable 0 and cos variable
            // −1, so the result is (0,1).
            pt.Y = Convert.ToDouble(-diff.X * cos + diff.Y * sin + centerPoint.Y);
            return pt;
        }

        // 点と点の傾きを取得する, 回転もの
        // 引数：centerXY angleXY
        // 戻値：角度
        public static double GetLineAngle(CartesianPoint centerPoint, CartesianPoint anglePoint)
        {
            // Here y holds the x offset and x holds the y offset. The branches below work with
            // these swapped names.
            double y = anglePoint.X - centerPoint.X;
            double x = anglePoint.Y - centerPoint.Y;

            double rotation = 0;
            // retu counts quarter turns. Each branch rotates the offset into the first quadrant
            // and records how many multiples of π/2 to add back.
            int    retu = 0;

            if (0 <= y)
            {
                if (0 <= x)
                {
                    retu = 0;
                }
                else
                {
                    // x offset ≥ 0 and y offset < 0 is the fourth quadrant. Example: offset (1,−1)
                    // becomes y 1, x 1, giving π/4 + 3π/2 = 7π/4.
                    retu = 3;
                    double tmp = y;
                    y = -1 * x;
                    x = tmp;
                }
            }
            else
            {
                if (0 <= x)
                {
                    // Second quadrant: offset (−1,0) becomes y 0, x 1, giving π/2 + π/2 = π.
                    retu = 1;
                    double tmp = y;
                    y = x;
                    x = -1 * tmp;
                }
                else
                {
                    // Third quadrant: both offsets negate, so (−1,−1) gives π/4 + π = 5π/4.
                    retu = 2;
                    y = -1 * y;
                    x = -1 * x;
                }
            }

            // Both branches compute the angle from the folded +x axis, atan(x/y) in this naming.
            // The split keeps the atan argument at most 1: π/2 − atan(y/x) equals atan(x/y) for
            // positive values.
            if (y < x)
            {
                if (0 == x)
                {
                    rotation = 0;
                }
                else
                {
                    rotation = Math.PI / 2 - Math.Atan(y / x);
                }
            }
            else
            {
                if (0 == y)
                {
                    rotation = 0;
                }
                else
                {
                    rotation = Math.Atan(x / y);
                }
            }

            // The result is the counterclockwise angle of centerPoint→anglePoint in [0, 2π), where
            // the modulo turns an exact 2π into 0. Coincident points give 0.
            return Convert.ToDouble((rotation + retu * (Math.PI / 2)) % (Math.PI * 2));
        }

        // 2つのベクトルが成す角度を求める   
        public static double GetVectorBetweenAngle(CartesianPoint v1, CartesianPoint v2)
        {
            double v1len = Math.Sqrt(Math.Pow(v1.X, 2) + Math.Pow(v1.Y, 2));
            double v2len = Math.Sqrt(Math.Pow(v2.X, 2) + Math.Pow(v2.Y, 2));
          
            // Rounding to 5 decimals keeps float drift such as 1.0000000002 from pushing the Acos
            // argument out of [−1, 1].
            double cos   = Math.Round((v1.X * v2.X + v1.Y * v2.Y) / v1len / v2len, 5, MidpointRounding.ToEven);

            if (cos == 1) return 0;
            if (cos == -1) return Convert.ToDouble(Math.PI);

            // The result is unsigned, in [0, π]. (1,0) and (0,1) give π/2. A zero-length vector
            // divides by zero, and the NaN carries through Round and Acos.
            return Convert.ToDouble(Math.Acos(cos));

        }

        // 線分と線分の接触 (兄弟が１回転しているものと線分が接触していることが前提)
        // 引数：線分１頂点１座標 線分１頂点２座標 線分２頂点１座標 線分２頂点２座標
        // 戻値：線分と線分が接触している場合、TRUE、 その他 FALSE
        public static bool LineContactLine(CartesianPoint l1p1, CartesianPoint l1p2, CartesianPoint l2p1, CartesianPoint l2p2)
        {
            double angle = 0;
            CartesianPoint l1rp1 = null;
            CartesianPoint l2rp1 = null;
            CartesianPoint l2rp2 = null;
            double x2 = 0;
            double a = 0;
            double b = 0;
            double c = 0;

            bool rst = true;

            // Any pair of coincident endpoints counts as contact before any rotation is done.
            if (l1p1.IsAlmostEqualToXY(l2p1, 0.0001))
            {
                return rst;
            }
            if (l1p1.IsAlmostEqualToXY(l2p2, 0.0001))
            {
                return rst;
            }
            if (l1p2.IsAlmostEqualToXY(l2p1, 0.0001))
            {
                return rst;
            }
            if (l1p2.IsAlmostEqualToXY(l2p2, 0.0001))
            {
                return rst;
            }

            // ベクトル角度
            angle = GetLineAngle(l1p1, l1p2);

            // After rotation, segment 1 runs along y = l1p1.Y from l1p1.X to l1rp1.X, and l1rp1.X
            // ≥ l1p1.X. Segment 2 is rotated the same way so it can be tested against that
            // interval.
            l1rp1 = GetRotationPoint(l1p2, l1p1, -angle);
            l2rp1 = GetRotationPoint(l2p1, l1p1, -angle);
            l2rp2 = GetRotationPoint(l2p2, l1p1, -angle);

            rst = false;

            // 水平線であるとき
            if (CartesianPoint.IsAlmostEqualTo(l2rp2.Y, l2rp1.Y, 0.0001))
            {
                // ２線分が始点終点で重なるとき
                if (CartesianPoint.IsAlmostEqualTo(l2rp1.Y, l1p1.Y, 0.0001))
                {
                    // Segment 2 is horizontal and on the same line. It touches when either of its
                    // ends falls in segment 1's X range widened by 0.0001.
                    if ((l1p1.X - 0.0001) <= l2rp1.X && l2rp1.X <= (l1rp1.X + 0.0001))
                    {
                        rst = true;
                    }
                    else if ((l1p1.X - 0.0001) <= l2rp2.X && l2rp2.X <= (l1rp1.X + 0.0001))
                    {
                        rst = true;
                    }
                    else if ((l2rp1.X - l1p1.X) * (l2rp2.X - l1p1.X) <= 0)
                    {
                        // Ends on opposite sides of l1p1.X make the product ≤ 0. For example, ends
                        // at −1 and 5 around a start at 0 mean segment 2 covers segment 1's start.
                        rst = true;
                    }
                }
                // 被っていない場合誤差が生じるようなので、誤差範囲しか他の判定はしませんように。
            }
            else
            {
                // 始点より小さい終点があるとき
                if ((l1p1.Y - 0.0001) <= l2rp1.Y || (l1p1.Y - 0.0001) <= l2rp2.Y)
                {
                    // 終点より大きすぎる始点があるとき
                    if (l2rp1.Y <= (l1p1.Y + 0.0001) || l2rp2.Y <= (l1p1.Y + 0.0001))
                    {

                        // 垂直線であるとき
                        if (CartesianPoint.IsAlmostEqualTo(l2rp1.X, l2rp2.X, 0.0001))
                        {
                            // The two enclosing tests pass when segment 2's Y range meets l1p1.Y ±
                            // 0.0001. A vertical segment 2 crosses that line at its own X.
                            x2 = Convert.ToDouble(l2rp1.X);
                        }
                        else
                        {
                            // alな場合は少数の桁をつめるため、別の値とする
                            if (CartesianPoint.IsAlmostEqualTo(l2rp1.Y, l1p1.Y, 0.0001))
                            {
                                a = 0;
                            }
                            else
                            {
                                a = Convert.ToDouble(l2rp1.Y - l1p1.Y);
                            }

                            // alな場合は少数の桁をつめるため、別の値とする
                            if (CartesianPoint.IsAlmostEqualTo(l2rp2.X, l2rp1.X, 0.0001))
                            {
                                b = 0;
                            }
                            else
                            {
                                b = Convert.ToDouble(l2rp2.X - l2rp1.X);
                            }

                            c = a * b;

                            // alな場合は少数の桁をつめるため別の値とする
                            if (CartesianPoint.IsAlmostEqualTo(l2rp1.X, c, 0.0001))
                            {
                                x2 = 0;
                            }
                            else
                            {
                                // Linear interpolation of the X where segment 2 meets y = l1p1.Y.
                                // Example: rotated ends (1,−1) and (3,1) with l1p1.Y 0 give a =
                                // −1, b = 2, c = −2, x2 = 1 − (−2/2) = 2.
                                x2 = Convert.ToDouble(l2rp1.X - (c / (l2rp2.Y - l2rp1.Y)));
                            }
                        }

                        // 回転後の線分が他線分X座標範囲の幅にかするとき
                        if ((l1p1.X - 0.0001) <= x2 && x2 <= (l1rp1.X + 0.0001))
                        {
                            // The crossing counts only if it falls within segment 1's X range
                            // widened by 0.0001.
                            rst = true;
                        }
                    }
                    // 被っていない場合誤差が生じるようなので、誤差範囲しか他の判定はしませんように。
                }
                // 被っていない場合誤差が生じるようなので、誤差範囲しか他の判定はしませんように。

            }
            return rst;
        }

        // 線分と線分の接触 兄弟が１回転しているものと線分が接触していることが前提
        // 引数：線分１頂点１座標 線分１頂点２座標 線分２頂点１座標 線分２頂点２座標
        // 戻値：線分と線分が接触している場合 TRUE その他 FALSE
        public static bool LineTipOnLineTip(CartesianPoint l1p1, CartesianPoint l1p2, CartesianPoint l2p1, CartesianPoint l2p2)
        {
            // 同位置にある場合、TRUE
            return l1p1.IsAlmostEqualToXY(l2p1, 0.0001) || l1p1.IsAlmostEqualToXY(l2p2, 0.0001) || l1p2.IsAlmostEqualToXY(l2p1, 0.0001) || l1p2.IsAlmostEqualToXY(l2p2, 0.0001);
        }

        // 線分と線分の始点終点重複
        // 引数：線分１頂点１座標 線分１頂点２座標 線分２頂点１座標 線分２頂点２座標
        // 戻値：始点終点が重複している場合、true その他 FALSE
        public static bool LineOverlap(CartesianPoint l1p1, CartesianPoint l1p2, CartesianPoint l2p1, CartesianPoint l2p2)
        {
            // 戻値用
            bool rst = false;

            // l1p1 l2p1
            if (l1p1.IsAlmostEqualToXY(l2p1, 0.0001))
            {
                // A shared start point, with the other end of one segment lying on the other,
                // means they run the same way and overlap. With l1 (0,0)-(4,0), l2 (0,0)-(2,0) is
                // true, but (0,0)-(−2,0) is false.
                if (PointOnLine(l1p2, l2p1, l2p2, 0) || PointOnLine(l2p2, l1p1, l1p2, 0))
                {
                    rst = true;
                }
        // l1p2 l2p1
            }
            else if (l1p2.IsAlmostEqualToXY(l2p1, 0.0001))
            {
                if (PointOnLine(l1p1, l2p1, l2p2, 0) || PointOnLine(l2p2, l1p1, l1p2, 0))
                {
                    rst = true;
                }
        // l1p1 l2p2
            }
            else if (l1p1.IsAlmostEqualToXY(l2p2, 0.0001))
            {
                if (PointOnLine(l1p2, l2p1, l2p2, 0) || PointOnLine(l2p1, l1p1, l1p2, 0))
                {
                    rst = true;
                }
        // l1p2 l2p2
            }
            else if (l1p2.IsAlmostEqualToXY(l2p2, 0.0001))
            {
                if (PointOnLine(l1p1, l2p1, l2p2, 0) || PointOnLine(l2p1, l1p1, l1p2, 0))
                {
                    rst = true;
                }
            }
            else if (PointOnLine(l1p1, l2p1, l2p2, 0)) // l1p1 on l2
            {
                // No shared endpoint and l1p1 lies inside l2. They overlap if l1's other end is
                // also in l2, or if either end of l2 is inside l1.
                if (PointOnLine(l1p2, l2p1, l2p2, 0))
                {
                    rst = true;
                }
                else if (PointOnLine(l2p1, l1p1, l1p2, 0))
                {
                    rst = true;
                }
                else if (PointOnLine(l2p2, l1p1, l1p2, 0))
                {
                    rst = true;
                }
            }
            else if (PointOnLine(l1p2, l2p1, l2p2, 0)) // l1p2 on l2
            {
                if (PointOnLine(l2p1, l1p1, l1p2, 0))
                {
                    rst = true;
                }
                else if (PointOnLine(l2p2, l1p1, l1p2, 0))
                {
                    rst = true;
                }
            }
            else if (PointOnLine(l2p1, l1p1, l1p2, 0) && PointOnLine(l2p2, l1p1, l1p2, 0))
            {
                // Reached only when neither end of l1 lies on l2, so l2 must lie wholly inside l1.
                rst = true;
            }  // l2p1,2 on l1
            return rst;
        }

        // 始点および終点が挿入関係の接触
        // 引数：mainP1 mainP2 childP1 childP2
        // 戻値：挿入関係である場合TRUE その他 FALSE
        public static bool LineFillInAfter(CartesianPoint mainP1, CartesianPoint mainP2, CartesianPoint childP1, CartesianPoint childP2)
        {
            // 戻値用
            bool rst = false;

            // The child shares an endpoint with main, and its other end lies on main. So the child
            // fits inside main starting from that shared point.
            if (mainP1.IsAlmostEqualToXY(childP1, 0.0001))
            {
                if (PointOnLine(childP2, mainP1, mainP2, 0))
                {
                    rst = true;
                }
            }
            else if (mainP2.IsAlmostEqualToXY(childP1, 0.0001))
            {
                if (PointOnLine(childP2, mainP1, mainP2, 0))
                {
                    rst = true;
                }
            }
            else if (mainP1.IsAlmostEqualToXY(childP2, 0.0001))
            {
                if (PointOnLine(childP1, mainP1, mainP2, 0))
                {
                    rst = true;
                }
            }
            else if (mainP2.IsAlmostEqualToXY(childP2, 0.0001))
            {
                if (PointOnLine(childP1, mainP1, mainP2, 0))
                {
                    rst = true;
                }
            }
            else if (PointOnLine(mainP2, childP1, childP2, 0)) // mainP2が子線分上にある場合
            {
                // mainP2 lies on the child and childP1 lies on main, so the two overlap past
                // mainP2. childP2 is not checked here.
                if (PointOnLine(childP1, mainP1, mainP2, 0))
                {
                    rst = true;
                }
            }
            else if (PointOnLine(childP1, mainP1, mainP2, 0) && PointOnLine(childP2, mainP1, mainP2, 0)) // 子線分の両先端が親線分上にある場合TRUE
            {
                // With no shared or crossing end, the child must lie fully on main.
                rst = true;
            }

            return rst;
        }

        // 同方向の場合判定する。
        // 引数：l1p1 l1p2 l2p1 l2p2
        // 戻値：同方向の場合TRUE その他 FALSE
        public static bool IsSameDirection(CartesianPoint l1p1, CartesianPoint l1p2, CartesianPoint l2p1, CartesianPoint l2p2)
        {
            // 戻値用
            bool rst = false;

            // l1p1 and l2p1
            if (l1p1.IsAlmostEqualToXY(l2p1, 0.0001))
            {
                // Same-role endpoints coincide (start with start). Overlap from there means both
                // segments point the same way.
                if (PointOnLine(l1p2, l2p1, l2p2, 0) || PointOnLine(l2p2, l1p1, l1p2, 0))
                {
                    rst = true;
                }
                // l1p2 and l2p1
            }
            else if (l1p2.IsAlmostEqualToXY(l2p1, 0.0001))
            {
                // なし
                // l1p1 and l2p2
            }
            else if (l1p1.IsAlmostEqualToXY(l2p2, 0.0001))
            {
                // なし
                // l1p2 and l2p2
            }
            else if (l1p2.IsAlmostEqualToXY(l2p2, 0.0001))
            {
                // End meets end and they overlap. Segments that meet head to tail (l1p2 with l2p1,
                // or l1p1 with l2p2) fall into the empty branches above and return false.
                if (PointOnLine(l1p1, l2p1, l2p2, 0) || PointOnLine(l2p1, l1p1, l1p2, 0))
                {
                    rst = true;
                }
            }
            else if (PointOnLine(l1p1, l2p1, l2p2, 0)) // l1p1 on l2
            {
                if (PointOnLine(l1p2, l1p1, l2p2, 0))
                {
                    // l1p1 lies on l2. Same direction is accepted when l1p2 lies between l1p1 and
                    // l2p2, that is, l1 heads toward l2's end.
                    rst = true;
                }
            }
            else if (PointOnLine(l1p2, l2p1, l2p2, 0)) // l1p2 on l2
            {
                if (PointOnLine(l1p1, l2p1, l1p2, 0))
                {
                    // l1p2 lies on l2. Accepted when l1p1 lies between l2p1 and l1p2, that is, l1
                    // comes from l2's start side.
                    rst = true;
                }
            }
            else if (PointOnLine(l2p1, l1p1, l1p2, 0) && PointOnLine(l2p2, l2p1, l1p2, 0)) // l2p1, l2p2 on l1
            {
                // l2p1 lies on l1, and l2p2 lies on the segment from l2p1 to l1p2.
                rst = true;
            }

            return rst;
        }


        // 交差している線分の交点取得
        // ※nullはデータ破損している前提
        // 引数：l1p1 l1p2 l2p1 l2p2 戻値：交点 
        // 戻値：本来、交差している場合、TRUE その他 FALSE
        public static bool GetLineIntersectPoint(CartesianPoint l1p1, CartesianPoint l1p2, CartesianPoint l2p1, CartesianPoint l2p2, CartesianPoint intersectPoint)
        {
            // 戻値用
            bool rst = false;

            // 線分l1回転度数
            double l1rd = 0;

            // 回転座標
            CartesianPoint l1rp1 = null;
            CartesianPoint l2rp1 = null;
            CartesianPoint l2rp2 = null;

            // 戻値用
            bool flag = false;

            // Coincident endpoints return true at once, with the shared point, including its Z,
            // copied into intersectPoint.
            rst = true;
            // 端点が一致する場合
            if (l1p1.IsAlmostEqualToXY(l2p1, 0.0001))
            {
                // CopyPoint does nothing for a null destination, so these early returns tolerate a
                // null intersectPoint, while the later branches write to it directly.
                CopyPoint(l1p1, intersectPoint);
                return rst;
            }
            if (l1p1.IsAlmostEqualToXY(l2p2, 0.0001))
            {
                CopyPoint(l1p1, intersectPoint);
                return rst;
            }
            if (l1p2.IsAlmostEqualToXY(l2p1, 0.0001))
            {
                CopyPoint(l1p2, intersectPoint);
                return rst;
            }
            if (l1p2.IsAlmostEqualToXY(l2p2, 0.0001))
            {
                CopyPoint(l1p2, intersectPoint);
                return rst;
            }

            // 回転度算出
            l1rd = GetLineAngle(l1p1, l1p2);

            // 回転後座標算出
            l1rp1 = GetRotationPoint(l1p2, l1p1, -l1rd);
            // The same frame as LineContactLine: segment 1 lies on y = l1p1.Y from l1p1.X to
            // l1rp1.X, and intersections are found in that frame.
            l2rp1 = GetRotationPoint(l2p1, l1p1, -l1rd);
            l2rp2 = GetRotationPoint(l2p2, l1p1, -l1rd);

            flag = false;
            // 水平線である場合
            if (CartesianPoint.IsAlmostEqualTo(l2rp2.Y, l2rp1.Y, 0.0001))
            {
                // 始点一致別線２点回転線の間である場合
                if (CartesianPoint.IsAlmostEqualTo(l2rp1.Y, l1p1.Y, 0.0001))
                {
                    // Collinear horizontal case: the X of the first end of l2 found inside segment
                    // 1's range is taken. There is no straddle test here, so an l2 covering l1
                    // with both ends outside gives false.
                    if (l2rp1.X >= (l1p1.X - 0.0001) && l2rp1.X <= (l1rp1.X + 0.0001))
                    {
                        intersectPoint.X = l2rp1.X;
                        flag = true;
                    }
                    else if (l2rp2.X >= (l1p1.X - 0.0001) && l2rp2.X <= (l1rp1.X + 0.0001))
                    {
                        intersectPoint.X = l2rp2.X;
                        flag = true;
                    }
                }
                // 角度ある線分
            }
            else
            {
                // 回転後の線分の始点がかするまたは終点にかすれる場合
                if (l2rp1.Y >= (l1p1.Y - 0.0001) || l2rp2.Y >= (l1p1.Y - 0.0001))
                {
                    // 回転後の線分の始点が別点にかするまたは終点にかする場合
                    if (l2rp1.Y <= (l1p1.Y + 0.0001) || l2rp2.Y <= (l1p1.Y + 0.0001))
                    {
                        // 回転後の線分が垂直の場合
                        if (CartesianPoint.IsAlmostEqualTo(l2rp1.X, l2rp2.X, 0.0001))
                        {
                            // A vertical rotated l2 meets the line at its own X.
                            intersectPoint.X = l2rp1.X;
                        }
                        else
                        {
                            double a = 0;
                            double b = 0;
                            double c = 0;

                            // 回転後の線分が垂直の場合
                            if (CartesianPoint.IsAlmostEqualTo(l2rp1.Y, l1p1.Y, 0.0001))
                            {
                                a = 0;
                            }
                            else
                            {
                                a = Convert.ToDouble(l2rp1.Y - l1p1.Y);
                            }

                            // 回転後の線分が垂直の場合
                            if (CartesianPoint.IsAlmostEqualTo(l2rp2.X, l2rp1.X, 0.0001))
                            {
                                b = 0;
                            }
                            else
                            {
                                b = Convert.ToDouble(l2rp2.X - l2rp1.X);
                            }

                            c = a * b;

                            // 回転後の線分が水平の場合
                            if (CartesianPoint.IsAlmostEqualTo(l2rp1.X, c, 0.0001))
                            {
                                intersectPoint.X = 0;
                            }
                            else
                            {
                                // The same interpolation as in LineContactLine, of the X where l2
                                // crosses y = l1p1.Y.
                                intersectPoint.X = l2rp1.X - (c / (l2rp2.Y - l2rp1.Y));
                            }
                        }

                        // 回転後の線分が他線分X座標範囲にかするとき
                        if (intersectPoint.X >= (l1p1.X - 0.0001) && intersectPoint.X <= (l1rp1.X + 0.0001))
                        {
                            // Without this range hit, flag stays false. intersectPoint.X may
                            // already have been written before a false return.
                            flag = true;
                        }
                    }
                }
            }

            if (flag)
            {
                // The point is put on the rotated line, rotated back by +l1rd about l1p1 and given
                // l1p1's Z. Example: l1 (0,0)-(0,2) and l2 (−1,1)-(1,1) rotate to a vertical l2 at
                // X 1, and (1,0) rotates back to (0,1).
                intersectPoint.Y = l1p1.Y;
                CopyPoint(GetRotationPoint(intersectPoint, l1p1, l1rd), intersectPoint);
                intersectPoint.Z = l1p1.Z;
            }
            else
            {
                rst = false;
            }
            return rst;
        }

        // 点の座標を別の点へ写す
        // 引数：写す元 写す先
        private static void CopyPoint(CartesianPoint source, CartesianPoint destination)
        {
            // A null destination is ignored, while source is read without a check.
            if (destination == null)
            {
                return;
            }
            destination.X = source.X;
            destination.Y = source.Y;
            destination.Z = source.Z;
        }

        // ２点の中間点を求める
        // 引数：１点目 ２点目
        // 戻値：中間点
        public static CartesianPoint GetMiddlePoint(CartesianPoint p1, CartesianPoint p2)
        {
            // Averages all three coordinates, unlike most helpers here, which ignore Z.
            return new CartesianPoint()
            {
                X = (p1.X + p2.X) / 2,
                Y = (p1.Y + p2.Y) / 2,
                Z = (p1.Z + p2.Z) / 2
            };
        }

        // 右にある距離が近い点を探す
        // 引数：始点 終点 戻値：右にある始点
        // 戻値：求める点
        public static CartesianPoint GetRightNearPoint(CartesianPoint p1, CartesianPoint p2)
        {
            CartesianPoint rst = new CartesianPoint();
            CartesianPoint vec = new CartesianPoint();
            // Identical points make distance 0, and the divisions below then give NaN coordinates.
            double distance = Convert.ToDouble(Math.Sqrt(Math.Pow(p2.X - p1.X, 2) + Math.Pow(p2.Y - p1.Y, 2)));

            // (dy, −dx)/distance is the unit normal to the right of the direction p1→p2, scaled to
            // 0.25. Example: p1 (0,0), p2 (2,0) gives vec (0,−0.25) and a result of (1,−0.25).
            vec.X = (p2.Y - p1.Y) / distance / 4;
            vec.Y = -1 * ((p2.X - p1.X) / distance / 4);

            rst.X = (p1.X + p2.X) / 2 + vec.X;
            rst.Y = (p1.Y + p2.Y) / 2 + vec.Y;
            rst.Z = 0;
            return rst;
        }

        // 三角形の中心を求める
        // 引数：点１ 点２ 点３
        // 戻値：ポイント
        public static CartesianPoint GetTriangleCenter(CartesianPoint point1, CartesianPoint point2, CartesianPoint point3)
        {
            CartesianPoint middle1 = GetMiddlePoint(point2, point3);
            CartesianPoint middle2 = GetMiddlePoint(point3, point1);
            CartesianPoint center = new CartesianPoint();

            // Two medians meet at the centroid. (0,0), (6,0), (0,6) give (2,2). The bool result is
            // ignored, so on failure center keeps whatever new CartesianPoint() holds.
            GetLineIntersectPoint(point1, middle1, point2, middle2, center);

            return center;
        }

        // 線分が平行かを求める
        // 引数: p11, p12, p21, p22
        // 戻値：TRUE 平行　その他 FALSE
        public static bool IsParallel(CartesianPoint p11, CartesianPoint p12, CartesianPoint p21, CartesianPoint p22)
        {
            // The cross product is compared with 0 using EQ's absolute 0.001, so the test scales
            // with segment lengths. (1,0) against (2,0.0004) gives 0.0004 and counts as parallel.
            return EQ(Cross(new CartesianPoint(p11.X - p12.X, p11.Y - p12.Y, 0), new CartesianPoint(p21.X - p22.X, p21.Y - p22.Y, 0)), 0);
        }

        // 交点判定
        // 引数：p1_1, p1_2, p2_1, p2_2, result
        // 戻値：True　点があった場合 その他 False
        public static bool IsLineInterSection(CartesianPoint p1_1, CartesianPoint p1_2, CartesianPoint p2_1, CartesianPoint p2_2, CartesianPoint result)
        {
            double denominater;   // 分母
            CartesianPoint p12;
            double numerator;     // 分子
            double tParameter;    // S点についてのパラメータ t
            double uParameter;    // S点についてのパラメータ u

            // 分母が 0 の時は、平行のため交点なし
            denominater = (p1_2.X - p1_1.X) * (p2_2.Y - p2_1.Y) - (p1_2.Y - p1_1.Y) * (p2_2.X - p2_1.X);

            // Exact zero only. Nearly parallel segments go on and can produce very large
            // parameters.
            if (0 == denominater)
                return false;

            // 点Pから始点P1への値
            p12 = new CartesianPoint(p2_1.X - p1_1.X, p2_1.Y - p1_1.Y, 0);

            // 分子（パラメータ t のもの）
            numerator = (p2_2.Y - p2_1.Y) * p12.X - (p2_2.X - p2_1.X) * p12.Y;

            // S点のパラメータが算出される
            tParameter = numerator / denominater;
            // t is the position along segment 1 and u the position along segment 2, both as
            // fractions of each segment's length.
            uParameter = ((p1_2.Y - p1_1.Y) * p12.X - (p1_2.X - p1_1.X) * p12.Y) / denominater;

            // pt が 0 ～ 1.0 に存在し、
            // pu が 0 ～ 1.0 に存在する時交差している
            if (0 <= tParameter && tParameter <= 1 && 0 <= uParameter && uParameter <= 1)
            {
                // Example: (0,0)-(2,2) with (0,2)-(2,0) gives denominator −8, t = u = 0.5, and
                // result (1,1). result.Z is left untouched.
                result.X = Convert.ToDouble(p1_1.X + tParameter * (p1_2.X - p1_1.X));
                result.Y = Convert.ToDouble(p1_1.Y + tParameter * (p1_2.Y - p1_1.Y));
                return true;
            }

            return false;
        }

        // 二つのベクトルの内積を求める
        // 引数： v1, v2 1点目 　2点目
        // 戻値：内積
        public static double Dot(CartesianPoint v1, CartesianPoint v2)
        {
            // Only X and Y enter the dot product.
            return Convert.ToDouble(v1.X * v2.X + v1.Y * v2.Y);
        }

        // 点から、指定した線への垂線の足の座標を求める
        // 引数： p 指定点　lp1 指定線始点　lp2指定線終点
        // 戻値：垂線座標
        public static CartesianPoint GetProjectionToLine(CartesianPoint p, CartesianPoint lp1, CartesianPoint lp2)
        {
            double time = Dot(new CartesianPoint(p.X - lp1.X, p.Y - lp1.Y, 0),
                              new CartesianPoint(lp2.X - lp1.X, lp2.Y - lp1.Y, 0));
            // This is the squared length, so time/len is the fraction along lp1→lp2, not clamped
            // to [0,1]. Example: p (1,1), lp1 (0,0), lp2 (2,0) gives 2/4 and foot (1,0).
            // Coincident lp1 and lp2 give NaN.
            double len = Convert.ToDouble((lp1.X - lp2.X) * (lp1.X - lp2.X) + (lp1.Y - lp2.Y) * (lp1.Y - lp2.Y));

            return new CartesianPoint(lp1.X + (time / len) * (lp2.X - lp1.X),
                                lp1.Y + (time / len) * (lp2.Y - lp1.Y),
                                0);
        }

        // 記入と逆順か判定する
        // 引数： p lp1 lp2
        // 戻値：TRUE 逆順 FALSE その他
        public static Boolean IsPointOnReverseOrder(CartesianPoint p, CartesianPoint lp1, CartesianPoint lp2)
        {
            // X is preferred when the line spans more than 0.1 in X, then Y. After that any
            // nonzero X span is tried, then any nonzero Y span.
            if (0.1 < Math.Abs(lp1.X - lp2.X))
            {
                if (lp1.X < lp2.X)
                {
                    if (lp1.X < p.X)
                    {
                        return false;
                    }

                    // True when p is not on lp2's side of lp1 along the chosen axis. A tie with
                    // lp1 counts as reversed here but not in the mirrored branch. Example: lp1
                    // (0,0), lp2 (5,0), p (−1,3) gives true.
                    return true;
                }
                else
                {
                    if (lp1.X < p.X)
                    {
                        return true;
                    }

                    return false;
                }
            }
            else if (0.1 < Math.Abs(lp1.Y - lp2.Y))
            {
                if (lp1.Y < lp2.Y)
                {
                    if (lp1.Y < p.Y)
                    {
                        return false;
                    }

                    return true;
                }
                else
                {
                    if (lp1.Y < p.Y)
                    {
                        return true;
                    }

                    return false;
                }
            }
            else if (0 < Math.Abs(lp1.X - lp2.X))
            {
                // Short lines use the same side test on whichever axis has any span at all.
                if (lp1.X < lp2.X)
                {
                    if (lp1.X < p.X)
                    {
                        return false;
                    }

                    return true;
                }
                else
                {
                    if (lp1.X < p.X)
                    {
                        return true;
                    }

                    return false;
                }
            }
            else if (0 < Math.Abs(lp1.Y - lp2.Y))
            {
                if (lp1.Y < lp2.Y)
                {
                    if (lp1.Y < p.Y)
                    {
                        return false;
                    }

                    return true;
                }
                else
                {
                    if (lp1.Y < p.Y)
                    {
                        return true;
                    }

                    return false;
                }
            }
            else
            {
                // Coincident lp1 and lp2 give no axis and return false.
                return false;
            }
        }
    }
}
