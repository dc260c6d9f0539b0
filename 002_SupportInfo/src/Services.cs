/*
 * Hands the application information to a separate executable. It serializes the object to JSON in
 * a temp file, finds SupportInfoDesktop.exe next to the running assembly, starts it with the
 * quoted JSON path as its only argument, and waits for it to exit. Failures are shown in a warning
 * MessageBox instead of being thrown to the caller.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;

using SupportInfo.Tools;

namespace SupportInfo
{
    /// <summary>
    /// サポート情報送信サービス
    /// </summary>
    public static class Services
    {
        /// <summary>
        /// サポート情報送信サービスの起動
        /// </summary>
        /// <param name="appInfo"></param>
        public static void Start(AppInformation appInfo)
        {
            try
            {
                var json = IOTools.ObjToJson(appInfo);
                // GetTempFileName creates an empty file that is then overwritten; it is not
                // deleted here, so the launched process gets a path that still exists.
                var jsonPath = Path.GetTempFileName();
                File.WriteAllText(jsonPath, json, Encoding.UTF8);

                var supportInfoPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Constans.SupportInfoExeName);
                if (!File.Exists(supportInfoPath))
                {
                    // The text comes from a default FileNotFoundException, and the path is carried
                    // in FileName so that the first catch block can display it.
                    throw new FileNotFoundException(
                        message: new FileNotFoundException().Message,
                        fileName: supportInfoPath);
                }

                // The path is wrapped in quotes so that a temp directory containing spaces still
                // arrives as a single argument.
                var p = new Process()
                {
                    StartInfo =
                    {
                        FileName = supportInfoPath,
                        Arguments = "\""+ jsonPath + "\"",
                    }
                };

                p.Start();
                // Blocks the calling thread until the external program closes.
                p.WaitForExit();
            }
            catch (FileNotFoundException fex)
            {
                MessageBox.Show(NotServiceStartMessage + "\n\n" + fex.Message + "\n\n" + fex.FileName, ServiceTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            catch (Exception ex)
            {
                MessageBox.Show(NotServiceStartMessage + "\n\n" + ex.Message + "\n\n" + ex.StackTrace, ServiceTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// サポート情報送信サービスタイトル
        /// </summary>
        public static readonly string ServiceTitle = "サポート情報の送信";

        /// <summary>
        /// サポート情報送信サービスが起動できないメッセージ
        /// </summary>
        public static readonly string NotServiceStartMessage = "サポート情報送信プロセスを起動できません。";        
    }
}
