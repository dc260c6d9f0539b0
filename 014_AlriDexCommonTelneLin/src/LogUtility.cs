/*
 * Builds multi-line text blocks for logs: environment details, a project name and version header,
 * and start and end messages prefixed with a method name from ReflectionUtility.
 */
using System;
using System.Text;

namespace AlriDex.Common
{
    /// <summary>
    /// ログユーティリティ
    /// </summary>
    public static class LogUtility
    {
        /// <summary>
        /// システム情報を取得
        /// </summary>
        public static string GetSysmteInfometion()
        {

            // Each value goes on its own line, with blank lines between groups; the result ends
            // with a line break.
            StringBuilder buf = new StringBuilder();

            buf.AppendLine("System.Environment Properties");

            buf.AppendLine("OSVersion：" + System.Environment.OSVersion.ToString());
            buf.AppendLine("Is64BitOperatingSystem：" + System.Environment.Is64BitOperatingSystem.ToString());
            buf.AppendLine("OSVersion.ServicePack：" + System.Environment.OSVersion.ServicePack);
            buf.AppendLine("OSVersion.Version：" + System.Environment.OSVersion.Version?.ToString());
            buf.AppendLine("OSVersion.Version.Build：" + System.Environment.OSVersion.Version.Build.ToString());
            buf.AppendLine();
            buf.AppendLine("Is64BitProcess：" + System.Environment.Is64BitProcess.ToString());
            buf.AppendLine("Version：" + System.Environment.Version?.ToString());
            buf.AppendLine("GetCommandLineArgs：" + System.Environment.GetCommandLineArgs()?.ToString());
            // WorkingSet is the process's physical memory in bytes.
            buf.AppendLine("WorkingSet=" + System.Environment.WorkingSet.ToString());
            buf.AppendLine();

            // プロセッシング数
            buf.AppendLine("ProcessorCount:" + System.Environment.ProcessorCount.ToString());
            buf.AppendLine();

            return buf.ToString();
        }


        /// <summary>
        /// システム情報を取得
        /// </summary>
        public static string GetProjectInfometion(string name, string version = "", string build = "")
        {
            StringBuilder buf = new StringBuilder();

            buf.AppendLine("System：" + name);
            // Null or empty version and build are left out, so GetProjectInfometion("App") yields
            // only the System line and a blank line.
            if (!string.IsNullOrEmpty(version)) buf.AppendLine("Version：" + version);
            if (!string.IsNullOrEmpty(build)) buf.AppendLine("Build：" + build);
            buf.AppendLine();

            return buf.ToString();
        }

        /// <summary>
        /// 開始時
        /// </summary>
        public static string GetStartLog(string name = "", params object[] items)
        {
            // name is a composite format string filled from items: GetStartLog("id={0}", 5)
            // appends " id=5"; unmatched braces make string.Format throw.
            var ret = ReflectionUtility.GetCurrentMethodName(2) + " 開始";
            if (!string.IsNullOrEmpty(name))
                ret += " " + string.Format(name, items);
            return ret;
        }

        /// <summary>
        /// 終了時
        /// </summary>
        public static string GetEndLog(string name = "", params object[] items)
        {
            // Mirrors GetStartLog with 終了 instead of 開始; without a name the result is just the
            // method name and that word.
            var ret = ReflectionUtility.GetCurrentMethodName(2) + " 終了";
            if (!string.IsNullOrEmpty(name))
                ret += " " + string.Format(name, items);
            return ret;
        }
    }
}
