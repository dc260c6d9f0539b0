/*
 * Downloads a maker family file in two steps. It first queries the family API with the Revit
 * version, company and model, then treats a 200 OK response body as the file's download URL and
 * saves the file to the given local path. Execute returns true only after the file is written. A
 * non-OK status, or any exception passed to DebugException, returns false. The constructor sets
 * the static folder path, so GetLocalDownloadPath needs an instance to have been created. All
 * instances share that path and the HttpClient.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using AlriDex.Common;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using log4net;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// メーカファミリーダウンロード
    /// </summary>
    public class MakerFamilyDownloader
    {
        private static string makerFamilyFolderPath = null;
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly int downloadtimeOutSecond = 5;
        private static readonly string mainUrl = "https://family-api.example/dev";
        /// <summary>
        /// The five-second timeout applies only to the API query; the later WebClient download has
        /// no such limit.
        /// </summary>
        private static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(downloadtimeOutSecond) };

        public MakerFamilyDownloader()
        {
            // Gives "<AppData root>/<Revit version>/MakerFamily".
            makerFamilyFolderPath = Path.Combine(Path.Combine(Application.AppDataRootDirPath, Application.RevitVersion), "MakerFamily");
        }

        public IFile GetLocalDownloadPath(string familyFile)
        {
            return new FamilyFile(makerFamilyFolderPath, familyFile);
        }

        /// <summary>
        /// 機器のメーカーファミリータイプのファイルのファイルをダウンロード
        /// </summary>
        public bool Execute(string makerName, IFile familyFilePath)
        {
            string localResourceDirPath = Application.MakerFamilyDirPath;

            if (!Directory.Exists(localResourceDirPath))
            {
                Directory.CreateDirectory(localResourceDirPath);
            }

            // Version has no space, for example "Revit<version>", and Model is the local file's
            // name.
            var param = new DownloadFamily($"Revit{Application.RevitVersion}", makerName, familyFilePath.Name);

            var values = new Dictionary<string, string>
            {
                { "Version", param.Version },
                { "Company", param.Company },
                { "Model", param.Model },
            };

            try
            {
                // Form-encodes the three values into an escaped query string such as
                // "Version=...&Company=...&Model=...".
                var content = new FormUrlEncodedContent(values);
                var data = Task.Run(content.ReadAsStringAsync).GetAwaiter().GetResult();

                HttpResponseMessage res = Task.Run(() => client.GetAsync(mainUrl + "?" + data)).GetAwaiter().GetResult();

                if (res.StatusCode == HttpStatusCode.OK)
                {
                    var urlmessage = Task.Run (res.Content.ReadAsStringAsync).GetAwaiter().GetResult();
                    using (var waadClient = new WebClient())
                    {
                        // The response body is used directly as the download URL.
                        waadClient.DownloadFile(urlmessage, familyFilePath.FullPath);
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                ex.DebugException();
            }

            // Reached on any status other than OK or after an exception.
            return false;
        }

        private class DownloadFamily
        {
            public DownloadFamily(string version, string conmapny, string model)
            {
                Version = version;
                Company = conmapny;
                Model = model;
            }
            public string Version { get; }
            public string Company { get; }
            public string Model { get; }
        }
    }
}
