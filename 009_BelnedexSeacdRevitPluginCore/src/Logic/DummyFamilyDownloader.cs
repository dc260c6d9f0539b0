/*
 * Downloads a fixed set of generic family (.rfa) files for the running Revit version from the
 * configured remote resource directory into the local generic family folder. Files already present
 * locally are skipped. Downloads run one after another, and each one blocks until it finishes. The
 * first exception stops the remaining downloads and is passed to DebugException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using AlriDex.Common;
using Belnedex.Seacd.Revit.Plugin.Core.Model;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    public class DummyFamilyDownloader
    {
        /// <summary>
        /// Family仮置き用。
        /// </summary>
        private IReadOnlyList<string> families = new List<string>
        {
            "汎用室外機",
            "汎用室内機",
            "汎用送風機",
        };

        #region メソッド

        public void Execute()
        {
            string remoteResourceDirPath = Application.SefrWebConfig?.RevitResourceDir;
            string localResourceDirPath = Application.GenericFamilyDirPath;

            // The local folder must exist before any download writes into it.
            if (!Directory.Exists(localResourceDirPath))
            {
                Directory.CreateDirectory(localResourceDirPath);
            }

            try
            {
                foreach (var familyName in this.families)
                {
                    // For family "汎用送風機" this gives "Revit <version> 汎用送風機.rfa", fetched from
                    // "<remote dir>/Revit <version>/" under the same name.
                    var filename = "Revit " + Application.RevitVersion + " " + familyName + ".rfa";
                    string remoteFileName = remoteResourceDirPath + "/" + "Revit " + Application.RevitVersion + "/" + filename;

                    var localFile = new CommonFile(localResourceDirPath, filename);

                    // Any existing file counts as done, so a file already on disk is never
                    // refreshed.
                    if (File.Exists(localFile.FullPath))
                    {
                        continue;
                    }

                    using (var webClient = new System.Net.WebClient())
                    {
                        // The download runs on the thread pool and this thread waits for it, so
                        // each file is complete before the next begins.
                        Task.Run(() => webClient.DownloadFileTaskAsync(remoteFileName, localFile.FullPath)).GetAwaiter().GetResult();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.DebugException();
            }
        }

        #endregion
    }
}
