/*
 * Builds multi-line text for log output and writes nothing itself: a snapshot of the runtime
 * environment, a project header, and start and end markers prefixed with a method name from
 * ReflectionUtility. The marker methods treat their name argument as a composite format string
 * filled from the items parameter array.
 */
using System;
using System.Text;

namespace AlriDex.Common
{
    /// <summary>
    /// ログユーティリティ
    /// </summary>
    public static class LogUtilities
    {
        #region ログ出力

        /// <summary>
        /// システム情報の取得
        /// </summary>
        /// <returns></returns>
        public static string GetSystemInformation()
        {
            // AppendLine ends each entry with Environment.NewLine, and the bare AppendLine calls
            // insert blank lines between groups.
            var sb = new StringBuilder();

            sb.AppendLine("System.Environment Properties");
            sb.AppendLine("OSVersion：" + Environment.OSVersion.ToString());
            sb.AppendLine("Is64BitOperatingSystem：" + Environment.Is64BitOperatingSystem.ToString());
            sb.AppendLine("OSVersion.ServicePack：" + Environment.OSVersion.ServicePack);
            sb.AppendLine("OSVersion.Version：" + Environment.OSVersion.Version?.ToString());
            sb.AppendLine("OSVersion.Version.Build：" + Environment.OSVersion.Version.Build.ToString());
            sb.AppendLine();

            sb.AppendLine("Is64BitProcess：" + Environment.Is64BitProcess.ToString());
            sb.AppendLine("Version：" + Environment.Version?.ToString());
            // Arguments are joined with single spaces; the first element of GetCommandLineArgs is
            // the program name.
            sb.AppendLine("GetCommandLineArgs：" + string.Join(" ", Environment.GetCommandLineArgs() ?? new string[0]));
            // WorkingSet is the process's physical memory in bytes.
            sb.AppendLine("WorkingSet=" + Environment.WorkingSet.ToString());
            sb.AppendLine();

            sb.AppendLine("ProcessorCount:" + Environment.ProcessorCount.ToString());
            sb.AppendLine();

            return sb.ToString();
        }

        /// <summary>
        /// アプリケーション情報（プロジェクト情報）
        /// </summary>
        /// <param name="name"></param>
        /// <param name="version"></param>
        /// <param name="build"></param>
        /// <returns></returns>
        public static string GetProjectInformation(string name, string version = "", string build = "")
        {
            var sb = new StringBuilder();

            sb.AppendLine("System：" + name);
            // An empty or null version or build omits that line, so GetProjectInformation("X",
            // "1.2") yields "System：X", "Version：1.2" and then a blank line.
            if (string.IsNullOrEmpty(version) == false)
            {
                sb.AppendLine("Version：" + version);
            }
            if (string.IsNullOrEmpty(build) == false)
            {
                sb.AppendLine("Build：" + build);
            }
            sb.AppendLine();            

            return sb.ToString();
        }

        /// <summary>
        /// ログ出力開始文言
        /// </summary>
        /// <returns></returns>
        public static string GetStartLog(string name = "", params object[] items)
        {
            // The same argument 2 is used in GetEndLog, so both markers get their method name the
            // same way. GetStartLog("件数={0}", 5) appends " 件数=5" after " 開始"; braces in name
            // without matching items make string.Format throw, and an empty name leaves only the
            // prefix.
            var result = ReflectionUtility.GetCurrentMethodName(2) + " 開始";
            if (string.IsNullOrEmpty(name) == false)
            {
                result += " " + string.Format(name, items);
            }
                        
            return result;
        }

        /// <summary>
        /// ログ出力終了文言
        /// </summary>
        /// <returns></returns>
        public static string GetEndLog(string name = "", params object[] items)
        {
            // Mirrors GetStartLog with " 終了", so the two markers differ only in that word and the
            // formatted text.
            var result = ReflectionUtility.GetCurrentMethodName(2) + " 終了";
            if (string.IsNullOrEmpty(name) == false)
            {
                result += " " + string.Format(name, items);
            }

            return result;
        }
        #endregion
    }
}
