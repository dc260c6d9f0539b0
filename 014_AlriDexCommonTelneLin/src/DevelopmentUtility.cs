/*
 * Provides debugging aids: a reflection-based diff of property values between two objects,
 * returned as tuples or as formatted text, and lap timing that logs elapsed milliseconds through
 * log4net. The diff matches the public instance properties of both objects by name and reports
 * read failures only through ExceptionUtility.DebugException. The lap timer keeps its stopwatch
 * and running total in static properties shared by every caller: RestartRap begins a series, and
 * each WatchRapAndTotal call closes one lap and starts the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reflection;
using AlriDex.Common;
using System.Text;
using System.Transactions;
using System.Diagnostics;
using log4net;

namespace AlriDex.Common
{
    /// <summary>
    /// 開発支援系のメソッド群
    /// </summary>
    public static class DevelopmentUtility
    {
        static ILog logger = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        #region リフレクション関連
        /// <summary>
        /// valueプロパティの差分を返す
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        public static List<Tuple<string, object, object>> GetDifferentValueProperty(object value1,object value2)
        {
            //差分情報
            List<Tuple<string,object,object>> result = new List<Tuple<string,object,object>>();
            //クローンと同じならコピーは入らないので、差分はないものとして返す
            if (value1 == null || value2 == null || value1 == value2)
            {
                return result;
            }
            // The == check above compares references, because both operands are typed object, so
            // distinct instances with equal contents still get compared property by property.
            Type type1 = value1.GetType();
            Type type2 = value2.GetType();
            var members = type1.GetMembers(BindingFlags.Instance | BindingFlags.Public);
            // Only names are collected from the second type, so a property pairs up whenever both
            // types declare that name, even if the objects are of unrelated types.
            var type2props = type2.GetMembers(BindingFlags.Instance | BindingFlags.Public)
                .Where(m => m.MemberType == MemberTypes.Property)
                .Select(m => m.Name).ToList();
            foreach (MemberInfo member in members.Where(m => m.MemberType == MemberTypes.Property))
            {
                if (type2props.Contains(member.Name))
                {
                    try
                    {
                        // GetProperty throws when several properties share a name, and an indexer
                        // throws on GetValue without arguments; either case is caught below and
                        // that property is skipped.
                        object retValue1 = type1.GetProperty(member.Name).GetValue(value1, null);
                        object retValue2 = type2.GetProperty(member.Name).GetValue(value2, null);
                        // Two nulls count as equal; otherwise retValue1.Equals decides, so
                        // reference-type values without an overridden Equals differ unless they
                        // are the same instance. For example, Name "A" against "B" adds ("Name",
                        // "A", "B").
                        if ((retValue1 == null && retValue2 != null) || (retValue1 != null && !retValue1.Equals(retValue2)))
                        {
                            result.Add(new Tuple<string, object, object>(member.Name, retValue1, retValue2));
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionUtility.DebugException(ex, "■■■Exception Information■■■\r\n");
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// valueプロパティの差分を書式化した文字列で返す
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static string GetDifferentValuePropertyInfo(object value1, object value2, string format = "{0,10}:{1,10} - {2,10}\r\n")
        {
            try
            {
                // Each difference fills the format with name, first value and second value; the
                // default right-aligns each in ten characters and ends the line with CRLF, and a
                // format error is logged at debug level and gives an empty string.
                StringBuilder sb = new StringBuilder();
                var diffList = GetDifferentValueProperty(value1, value2);
                foreach (var info in diffList)
                {
                    sb.AppendFormat(format, info.Item1, info.Item2, info.Item3);
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                ExceptionUtility.DebugException(ex, "■■■Exception Information■■■\r\n");
                return string.Empty;
            }
        }
        #endregion

        #region 経過時間測定関連
        /// <summary>
        /// ストップウォッチ本体
        /// </summary>
        public static Stopwatch RapSw { get; set; } = new Stopwatch();

        /// <summary>
        /// Sum of lap milliseconds since the last RestartRap; for example, laps of 120 ms and 80 ms
        /// leave it at 200.
        /// </summary>
        public static long RapTotalTime { get; set; } = 0;

        /// <summary>
        ///     <para>指定の処理を実行します（計測は行わず、常にnullを返します）</para>
        ///     <para>使用例：WatchElapsedMilliseconds(()=>{レイヤ情報取得();});</para>
        /// </summary>
        /// <param name="action">処理対象</param>
        /// <returns></returns>
        public static Stopwatch WatchElapsedMilliseconds(Action action)
        {
            return WatchElapsedMilliseconds(null, action);
        }
        /// <summary>
        ///     <para>指定の処理を実行します（計測は行わず、常にnullを返します）</para>
        ///     <para>使用例：WatchElapsedMilliseconds("レイヤ情報取得",()=>{レイヤ情報取得();});</para>
        /// </summary>
        /// <param name="msg">処理概要</param>
        /// <param name="action">処理対象</param>
        /// <returns></returns>
        public static Stopwatch WatchElapsedMilliseconds(string msg, Action action)
        {
            if (action == null)
            {
                return null;
            }

            // The action runs on the calling thread, and its exceptions propagate to the caller.
            action();

            return null;
        }
        public static void WatchRapAndTotal(String msg = null)
        {
            // Stopping first freezes ElapsedMilliseconds, so the amount added to the total matches
            // the amount logged; Restart afterwards zeroes the stopwatch so the next lap is
            // measured from this point.
            RapSw.Stop();
            RapTotalTime = RapTotalTime + RapSw.ElapsedMilliseconds;
            string methodName = ReflectionUtility.GetCurrentMethodName(2);
            logger.DebugFormat("{0}：処理終了：経過時間(ms)\t{1}\t合計時間\t{2}", msg ?? methodName, RapSw.ElapsedMilliseconds, RapTotalTime);
            RapSw.Restart();
        }
        public static void RestartRap()
        {
            RapTotalTime = 0;
            RapSw.Restart();
        }
        #endregion
    }
}
