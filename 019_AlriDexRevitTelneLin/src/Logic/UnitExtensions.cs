using AlriDex.Revit.Model;

namespace AlriDex.Revit.Logic
{
    /// <summary>
    /// ParameterUtilities の単位変換を拡張メソッドとして呼ぶためのクラス
    /// </summary>
    public static class UnitExtensions
    {
        /// <summary>
        /// Revit の内部単位(フィート)の長さをメートルに変換する。
        /// </summary>
        /// <param name="value">内部単位の長さ</param>
        /// <returns>メートル</returns>
        public static double ToMeters(this double value)
        {
            return ParameterUtilities.ToMeters(value);
        }

        /// <summary>
        /// Revit の内部単位の数値を、指定した測定単位のプロジェクト単位の数値に変換する。
        /// </summary>
        /// <param name="value">内部単位の数値</param>
        /// <param name="unitTypeKey">測定単位</param>
        /// <returns>プロジェクト単位の数値</returns>
        public static double ToProjectUnitAsDouble(this double value, UnitTypeKeys unitTypeKey)
        {
            return ParameterUtilities.ToProjectUnitAsDouble(value, unitTypeKey);
        }
    }
}
