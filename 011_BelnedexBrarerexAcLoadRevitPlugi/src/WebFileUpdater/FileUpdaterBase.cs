/*
 * Fetches text and files over HTTP and offers small helpers for version-checked updates. The two
 * DownloadText overloads chain: the primary/secondary form calls the single-URL form, which reads
 * through WebClientWithTimeOut so each request gives up after DownloadtimeOutSecond seconds.
 * DownloadFile streams a URL's body to disk, CompareDateTime orders two date strings to decide
 * which copy is newer, and CombineUrl joins a base and a relative part. The network methods catch
 * every exception and report failure through their return value ("" or false) instead of throwing.
 */
namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.WebFileUpdater
{
    /// <summary>
    /// ファイルアップデーターの基本クラス
    /// </summary>
    public class FileUpdaterBase
    {
        /// <summary>
        /// ログ
        /// </summary>
        private static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// 中断フラグ
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// ダウンロードタイムアウト
        /// </summary>
        private static readonly int DownloadtimeOutSecond = 5;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FileUpdaterBase()
        {
        }

        /// <summary>
        /// 最新のテキストファイルの内容を取得
        /// </summary>
        /// <param name="primaryUrl">プライマリURL</param>
        /// <param name="secondaryUrl">セカンダリUrl</param>
        /// <param name="enc">文字エンコード</param>
        /// <returns>プライマリ、セカンダリのどちらかから取得したファイル内容</returns>
        public static string DownloadText(string primaryUrl, string secondaryUrl, System.Text.Encoding enc = null)
        {
            // The secondary URL is only a fallback. It is tried when the primary is null or empty,
            // or when the primary read gave an empty string, which is also what the single-URL
            // overload returns on any network or read error. For example, an unreachable primary
            // yields "", so the secondary is fetched next, and a reachable primary serving an
            // empty file falls through the same way.
            logger.Info(AlriDex.Common.LogUtility.GetStartLog("primaryUrl:{0} - secondaryUrl:{1} - Encoding:{2}", primaryUrl, secondaryUrl, enc));
            // Starts empty so the Length check below works even when the primary URL was skipped,
            // and so "" is returned when both URLs are missing or fail.
            string text = "";
            try
            {
                if (!string.IsNullOrEmpty(primaryUrl))
                {
                    text = DownloadText(primaryUrl, enc);
                }
                if (text.Length == 0 && !string.IsNullOrEmpty(secondaryUrl))
                {
                    text = DownloadText(secondaryUrl, enc);
                }
            }
            catch { }
            logger.Info(AlriDex.Common.LogUtility.GetEndLog("primaryUrl:{0} - secondaryUrl:{1} - Encoding:{2}", primaryUrl, secondaryUrl, enc));
            return text;
        }

        /// <summary>
        /// テキストファイルの内容を取得
        /// </summary>
        /// <param name="uri">WebのURL</param>
        /// <param name="enc">文字エンコード</param>
        /// <returns>表示可能な文字リスト</returns>
        public static string DownloadText(string uri, System.Text.Encoding enc = null)
        {
            // Downloads one URL as text and returns "" on any failure, including a response stream
            // that cannot be read.
            logger.Info(AlriDex.Common.LogUtility.GetStartLog("uri:{0} - Encoding:{1}", uri, enc));

            if (enc == null)
            {
                // A null encoding defaults to UTF-8, which is used both by the WebClient and by
                // the StreamReader that decodes the body.
                enc = System.Text.Encoding.UTF8;
            }
            string text = "";
            // ServicePointManager.SecurityProtocol is process-wide, so the current value is saved
            // here and put back in the finally block. In between, new connections in the whole
            // process are limited to TLS 1.2.
            System.Net.SecurityProtocolType nSecurityProtocolType = System.Net.ServicePointManager.SecurityProtocol;
            try
            {
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                // The 5-second setting becomes a 5000 ms request timeout through the GetWebRequest
                // override below.
                using (var wc = new WebClientWithTimeOut(DownloadtimeOutSecond))
                {
                    wc.Encoding = enc;

                    using (var stream = wc.OpenRead(uri))
                    {
                        // A stream that cannot be read leaves text as "".
                        if (stream.CanRead)
                        {
                            using (var sr = new System.IO.StreamReader(stream, enc))
                            {
                                text = sr.ReadToEnd();
                            }
                        }
                    }
                }
            }
            catch { }
            finally
            {
                // Runs after success or a caught exception alike, so the forced TLS 1.2 setting
                // never outlives this call.
                System.Net.ServicePointManager.SecurityProtocol = nSecurityProtocolType;
            }
            logger.Info(AlriDex.Common.LogUtility.GetEndLog("uri:{0} - Encoding:{1}", uri, enc));
            return text;
        }

        /// <summary>
        /// ファイルのダウンロード
        /// </summary>
        /// <param name="uri">WebのURL</param>
        /// <param name="filePath">ファイルパス</param>
        /// <returns>成功/失敗</returns>
        public static bool DownloadFile(string uri, string filePath)
        {
            // Writes the response body to filePath in 1024-byte chunks. Returns true only when the
            // whole copy finished without an exception. Unlike DownloadText, this request gets no
            // timeout of its own.
            logger.Info(AlriDex.Common.LogUtility.GetStartLog("uri:{0} - filePath:{1}", uri, filePath));
            bool result = false;
            try
            {
                decimal total = 0;
                System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)((System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(uri)).GetResponse();
                byte[] bytes = new byte[1024];

                // The file is opened with FileMode.Create, which replaces any existing file. If an
                // exception occurs after it is opened, the method returns false but the partly
                // written file stays on disk.
                using (System.IO.Stream stream = response.GetResponseStream())
                {
                    //ファイルを開く
                    using (System.IO.FileStream fizeStream = new System.IO.FileStream(filePath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                    {
                        while (true)
                        {
                            int dataLength = stream.Read(bytes, 0, bytes.Length);
                            // Read returns 0 only at the end of the stream, which ends the loop. A
                            // smaller positive count is a partial chunk, and only that many bytes
                            // are written.
                            if (dataLength == 0)
                            {
                                break;
                            }
                            fizeStream.Write(bytes, 0, dataLength);
                            total += bytes.Length;
                        }
                    }
                }
                result = true;
            }
            catch { }
            logger.Info(AlriDex.Common.LogUtility.GetEndLog("uri:{0} - filePath:{1}", uri, filePath));
            return result;
        }

        /// <summary>
        /// 日時の比較
        /// </summary>
        /// <param name="dateTimeStr1">日時1</param>
        /// <param name="dateTimeStr2">日時2</param>
        /// <returns>0:等しい  1:日時1が日時2より前  -1:日時1が日時2より新しい、またはエラー</returns>
        public static int CompareDateTime(string dateTimeStr1, string dateTimeStr2)
        {
            // Returns 0 when both strings parse to the same instant and 1 when the first is
            // earlier. It returns -1 when the first is later or when either string fails to parse.
            // Callers testing for "< 0" therefore treat a null or unparsable string the same as a
            // newer one.
            logger.Info(AlriDex.Common.LogUtility.GetStartLog("dateTimeStr1:{0} - dateTimeStr2:{1}", dateTimeStr1, dateTimeStr2));
            // Invariant culture makes parsing independent of the user's regional settings, and
            // AssumeLocal reads strings without a zone as local time.
            var provider = System.Globalization.CultureInfo.InvariantCulture;

            System.DateTime datetime1;
            System.DateTime datetime2;
            bool result1 = System.DateTime.TryParse(dateTimeStr1, provider, System.Globalization.DateTimeStyles.AssumeLocal, out datetime1);
            bool result2 = System.DateTime.TryParse(dateTimeStr2, provider, System.Globalization.DateTimeStyles.AssumeLocal, out datetime2);

            int result = -1;
            if (result1 && result2)
            {
                if (datetime1 == datetime2)
                {
                    result = 0;
                }
                else if (datetime1 < datetime2)
                {
                    result = 1;
                }
            }
            logger.Info(AlriDex.Common.LogUtility.GetEndLog("dateTimeStr1:{0} - dateTimeStr2:{1}", dateTimeStr1, dateTimeStr2));
            return result;
        }
        /// <summary>
        /// URLの結合
        /// </summary>
        /// <param name="url1">URL1</param>
        /// <param name="url2">URL2</param>
        /// <returns>結合したURL</returns>
        public static string CombineUrl(string url1, string url2)
        {
            // Adds one slash only when url1 lacks a trailing one: "a/b" and "c.xml" give
            // "a/b/c.xml", and "a/b/" with "c.xml" gives the same. A leading slash on url2 is kept
            // as is, and a null url1 throws.
            logger.Info(AlriDex.Common.LogUtility.GetStartLog("url1:{0} - url2:{1}", url1, url2));
            string url = "";
            if (url1.EndsWith("/"))
            {
                url = url1 + url2;
            }
            else
            {
                url = url1 + "/" + url2;
            }
            logger.Info(AlriDex.Common.LogUtility.GetEndLog("url1:{0} - url2:{1}", url1, url2));
            return url;
        }

        /// <summary>
        /// Web接続タイムアウトを拡張したWebClientクラス
        /// </summary>
        public class WebClientWithTimeOut : System.Net.WebClient
        {
            /// <summary>
            /// ログ
            /// </summary>
            private static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

            /// <summary>
            /// Web接続タイムアウト
            /// </summary>
            protected virtual int TimeOut { get; set; }

            /// <summary>
            /// WebClientWithTimeOut
            /// </summary>
            /// <param name="timeOutSecond">Web接続タイムアウト（秒）</param>
            public WebClientWithTimeOut(int timeOutSecond)
            {
                // Converts seconds to the milliseconds that WebRequest.Timeout expects, so 5
                // becomes 5000.
                logger.Info(AlriDex.Common.LogUtility.GetStartLog(""));
                //msecに変換
                this.TimeOut = timeOutSecond * 1000;
                logger.Info(AlriDex.Common.LogUtility.GetEndLog(""));
            }

            /// <summary>
            /// WebRequestを作成し、タイムアウトを設定する。
            /// </summary>
            /// <param name="uri">URI</param>
            /// <returns>WebRequest</returns>
            protected override System.Net.WebRequest GetWebRequest(System.Uri uri)
            {
                logger.Info(AlriDex.Common.LogUtility.GetStartLog("Uri:{0}", uri));

                // WebClient builds each of its requests through this method, so the override
                // applies the timeout to OpenRead as well as the other WebClient download calls.
                System.Net.WebRequest webRequest = base.GetWebRequest(uri);
                webRequest.Timeout = this.TimeOut;

                logger.Info(AlriDex.Common.LogUtility.GetEndLog("Uri:{0}", uri));
                return webRequest;
            }
        }
    }
}
