/*
 * Immutable segment from Start to End; its displacement, unit direction and length are computed
 * once in the constructor. The operators and helpers build new lines from the stored displacement
 * and never change an existing one.
 */
namespace AlriDex.Geometory
{
    /// <summary>
    /// 線分
    /// </summary>
    public class Line
    {
        private readonly CartesianPoint displacement;

        public Line(CartesianPoint start, CartesianPoint end)
        {
            this.Start = start;
            this.End = end;
            this.displacement = end - start;

            this.UnitDirection = CartesianPoint.GetUnitVector(displacement);
            this.Length = CartesianPoint.GetDistanceByZero(displacement);
        }

        public CartesianPoint Start { get; }

        public CartesianPoint End { get; }

        public double Length { get; }

        public CartesianPoint UnitDirection { get; }

        /// <summary>
        /// 単項プラス演算子のオーバーロード
        /// </summary>
        public static Line operator +(Line line)
        {
            return line;
        }

        /// <summary>
        /// 単項マイナス演算子のオーバーロード
        /// </summary>
        public static Line operator -(Line line)
        {
            // Keeps Start and points the other way, unlike GetReverseDirectionLine, which swaps
            // Start and End.
            return -1 * line;
        }

        /// <summary>
        /// スカラー倍演算子のオーバーロード。
        /// 直線の長さが指定値の指定倍になるよう、Startを固定した直線を生成する
        /// </summary>
        public static Line operator *(double a, Line line)
        {
            // Start stays fixed and the displacement is scaled: a = 2 doubles the length, and a =
            // -1 flips the direction about Start.
            return new Line(line.Start, line.Start + CartesianPoint.Multiply(a, line.displacement));
        }

        /// <summary>
        /// 逆向き直線を返す
        /// </summary>
        public static Line GetReverseDirectionLine(Line line)
        {
            return new Line(line.End, line.Start);
        }

        /// <summary>
        /// 並進して目標地点と一致するLineを返す 
        /// </summary>
        public static Line GetTranslationLineToTargetPoint(Line line, CartesianPoint targetPoint)
        {
            // Same displacement, so direction and length are kept.
            return new Line(targetPoint, targetPoint + line.displacement);
        }

        /// <summary>
        /// 2直線がほぼ同じか判定
        /// </summary>
        /// <param name="line1">1つめの直線</param>
        /// <param name="line2">2つめの直線</param>
        /// <param name="limit">許容誤差</param>
        /// <returns>同じならTrue、違っていたらFalse</returns>
        public static bool NearlyEqual(Line line1, Line line2, double limit = 0.0001)
        {
            return line1.Start.IsAlmostEqual(line2.Start, limit) && line1.End.IsAlmostEqual(line2.End, limit);
        }

        public override bool Equals(object obj)
        {
            if ((obj == null) || !(obj is Line))
            {
                return false;
            }
            else
            {
                // Equality uses NearlyEqual, so endpoints within 0.0001 match; a reversed line is
                // not equal.
                return NearlyEqual((Line)obj, this, 0.0001);
            }
        }

        public override int GetHashCode()
        {
            // The hash is built from the endpoints' string forms.
            return (this.Start.ToString() + "@" + this.End.ToString()).GetHashCode();
        }
    }
}
