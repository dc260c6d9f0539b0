// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad.Model.Logic.Calc) の HeatCalcClass (湿り空気の計算) の代わり。
// 飽和水蒸気圧は Tetens の式、大気圧は 101.325 kPa として求める。
using System;

namespace Belnedex.Brarerex.AcLoad.Model.Logic.Calc
{
    /// <summary>湿り空気の計算</summary>
    public static class HeatCalcClass
    {
        private const double AtmosphericPressure = 101.325; // kPa

        /// <summary>乾球温度として扱える範囲 (℃)</summary>
        public const decimal MinTempDB = -50m;
        public const decimal MaxTempDB = 100m;

        /// <summary>
        /// 乾球温度と相対湿度から絶対湿度 [kg/kg(DA)] と比エンタルピー [kJ/kg(DA)] を求めます。
        /// </summary>
        public static void CalcAirTempXAndH(decimal? db, decimal? rh, ref decimal? x, ref decimal? h)
        {
            if (!db.HasValue || !rh.HasValue)
            {
                x = null;
                h = null;
                return;
            }
            var t = (double)db.Value;
            var saturation = 0.61078 * Math.Exp(17.27 * t / (t + 237.3)); // kPa
            var vapor = saturation * (double)rh.Value / 100.0;
            var absolute = 0.622 * vapor / (AtmosphericPressure - vapor);
            var enthalpy = 1.006 * t + absolute * (2501.0 + 1.805 * t);
            x = Math.Round((decimal)absolute, 4, MidpointRounding.AwayFromZero);
            h = Math.Round((decimal)enthalpy, 1, MidpointRounding.AwayFromZero);
        }

        /// <summary>乾球温度が扱える範囲ならその値を、範囲外なら null を返します。</summary>
        public static decimal? ValidateTempDB(decimal db)
        {
            return db >= MinTempDB && db <= MaxTempDB ? db : (decimal?)null;
        }
    }
}
