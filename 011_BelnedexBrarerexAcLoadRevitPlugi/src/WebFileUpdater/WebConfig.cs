/*
 * Keeps a locally stored XML settings file current and exposes the values read from it. While
 * holding a mutex, LoadAndUpdateFile first refreshes the local copy from the setup copy when the
 * local one is absent or older. It then downloads a remote version through
 * FileUpdaterBase.DownloadText and saves it over the local copy when its DataVersion is later.
 * Versions are date strings compared with FileUpdaterBase.CompareDateTime. loadFile and
 * UpdateContant turn an XML document into a WebConfig, reading each property with GetValue from a
 * section and key under the root element.
 */
namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.WebFileUpdater
{
    using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic;

    /// <summary>
    /// Webからの設定ファイルUpdater
    /// </summary>
    public class WebConfig
    {
        /// <summary>
        /// ログ
        /// </summary>
        private static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// 設定ファイル名
        /// </summary>
        public static readonly string ConfigFileName = "WebConfig.xml";
        /// <summary>
        /// デフォルト設定フォルダ
        /// </summary>
        public static readonly string DefaultConfigDirName = "DefaultConfig";

        /// <summary>
        /// データバージョン
        /// </summary>
        public string DataVersion { get; set; }

        /// <summary>
        /// アップデート通知サイト
        /// </summary>
        public string UpdateInfoFileUrl { get; set; }

        /// <summary>
        /// 更新履歴ページURL
        /// </summary>
        public string UpdateHistoryUrlFormat { get; set; }

        /// <summary>
        /// 主アップデートサイト
        /// </summary>
        public string PrimaryUpdateFile { get; set; }

        /// <summary>
        /// 副アップデートサイト
        /// </summary>
        public string SecondaryUpdateFile { get; set; }

        /// <summary>
        /// ライセンスサーバーフォルダ
        /// </summary>
        public string LicenseServerDir { get; set; }

        /// <summary>
        /// お知らせサイト（主）
        /// </summary>
        public string PrimaryInformationFile { get; set; }

        /// <summary>
        /// お知らせサイト（副）
        /// </summary>
        public string SecondaryInformationFile { get; set; }

        /// <summary>
        /// アプリからダウンロードしたりする識別名が必要なソースのサーバーのフォルダ
        /// </summary>
        public string RevitResourceDir { get; set; }

        /// <summary>
        /// データの更新
        /// </summary>
        /// <param name="xmlDoc"></param>
        public void UpdateContant(System.Xml.XmlDocument xmlDoc)
        {
            // A null document leaves every property unchanged.
            if (xmlDoc == null)
            {
                return;
            }
            logger.Info(AlriDex.Common.LogUtility.GetStartLog("XmlDocument:{0}", xmlDoc));
            // Each property comes from a fixed section and key under the root. A missing section
            // or key sets the property to "" rather than keeping its previous value.
            DataVersion = GetValue(xmlDoc, "DataInformation", "Version", "");
            UpdateInfoFileUrl = GetValue(xmlDoc, "UpdateInfo", "UpdateInfoFileUrl", "");
            UpdateHistoryUrlFormat = GetValue(xmlDoc, "UpdateInfo", "UpdateHistoryUrlFormat", "");
            PrimaryUpdateFile = GetValue(xmlDoc, "UpdateConfig", "PrimaryUpdateFile", "");
            SecondaryUpdateFile = GetValue(xmlDoc, "UpdateConfig", "SecondaryUpdateFile", "");
            LicenseServerDir = GetValue(xmlDoc, "ServerConfig", "LicenseServerDir", "");
            PrimaryInformationFile = GetValue(xmlDoc, "ServerConfig", "PrimaryInformationFile", "");
            SecondaryInformationFile = GetValue(xmlDoc, "ServerConfig", "SecondaryInformationFile", "");
            RevitResourceDir = GetValue(xmlDoc, "ServerConfig", "RevitResourceDir", "");
            logger.Info(AlriDex.Common.LogUtility.GetEndLog("XmlDocument:{0}", xmlDoc));
        }

        /// <summary>
        /// 接続設定ファイルのロードと更新
        /// </summary>
        /// <param name="mutexLockHeaderName">Mutextロックの頭名</param>
        /// <param name="mutexLockTimeout">Mutexロックのタイムアウト（ミリ秒）</param>
        /// <param name="setupFilePath">セットアップフォルダのパス</param>
        /// <param name="accessFilePath">アクセス時のパス</param>
        /// <returns></returns>
        public static WebConfig LoadAndUpdateFile(string mutexLockHeaderName, int mutexLockTimeout, string setupFilePath, string accessFilePath)
        {
            logger.Info(AlriDex.Common.LogUtility.GetStartLog("mutexLockHeaderName:{0} - mutexLockTimeout:{1} - setupFilePath:{2} - accessFilePath:{3}", mutexLockHeaderName, mutexLockTimeout, setupFilePath, accessFilePath));
            WebConfig newConfig = null;
            // The lock name is the header followed by the setup file's name without its directory,
            // so callers passing the same header and file name share one lock. When the lock
            // cannot be taken within the timeout, the method returns null, so callers must handle
            // a null result.
            System.Threading.Mutex mutex = Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.MutexTools.Lock(mutexLockHeaderName + System.IO.Path.GetFileName(setupFilePath), mutexLockTimeout);
            if (mutex == null) //ロック失敗
            {
                logger.Info(AlriDex.Common.LogUtility.GetStartLog("mutexLockHeaderName:{0} - mutexLockTimeout:{1} - setupFilePath:{2} - accessFilePath:{3}", mutexLockHeaderName, mutexLockTimeout, setupFilePath, accessFilePath));
                return newConfig;
            }
            try
            {

                bool isCopy = false;
                if (!System.IO.File.Exists(accessFilePath))
                {
                    isCopy = true;
                }
                else
                {
                    // If either file cannot be loaded, its properties stay null and
                    // CompareDateTime returns -1, so the setup copy is taken. For example, an
                    // unreadable local file is replaced by the setup file.
                    WebConfig webConfig = loadFile(setupFilePath);
                    WebConfig localConfig = loadFile(accessFilePath);
                    // "< 0" holds when the setup version is later than the local one or either
                    // fails to parse. Equal versions keep the local file.
                    if (WebFileUpdater.FileUpdaterBase.CompareDateTime(webConfig.DataVersion, localConfig.DataVersion) < 0)
                    {
                        isCopy = true;
                        newConfig = webConfig;
                    }
                }
                if (isCopy)
                {
                    string dir = System.IO.Path.GetDirectoryName(accessFilePath);
                    if (!System.IO.Directory.Exists(dir))
                    {
                        System.IO.Directory.CreateDirectory(dir);
                    }
                    // Passing true overwrites the local file. When the copy happened because the
                    // local file was missing, newConfig is still null and is loaded from the fresh
                    // copy just below.
                    System.IO.File.Copy(setupFilePath, accessFilePath, true);
                }

                if (newConfig == null)
                {
                    newConfig = loadFile(accessFilePath);
                }

                // Null or empty URLs are skipped inside DownloadText, and a failed download yields
                // "", so in those cases no remote update is attempted.
                string fileContants = WebFileUpdater.FileUpdaterBase.DownloadText(newConfig.PrimaryUpdateFile, newConfig.SecondaryUpdateFile);
                if (!string.IsNullOrEmpty(fileContants))
                {
                    WebConfig webUpdateConfig = new WebConfig();
                    System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                    // Downloaded text that is not well-formed XML throws here and is caught below,
                    // leaving newConfig as the local settings.
                    xmlDoc.LoadXml(fileContants);
                    webUpdateConfig.UpdateContant(xmlDoc);

                    // The downloaded settings replace the local file only when their version is
                    // later than the current one or either version fails to parse. What is saved
                    // is the parsed document, not the raw downloaded text.
                    if (WebFileUpdater.FileUpdaterBase.CompareDateTime(webUpdateConfig.DataVersion, newConfig.DataVersion) < 0)
                    {
                        xmlDoc.Save(accessFilePath);
                        newConfig = webUpdateConfig;
                    }
                }
            }
            catch { }

            // The mutex is released whether or not an exception occurred above, because the catch
            // swallows everything. newConfig can still be null here when an exception came before
            // any settings were loaded, for example a failed copy while the local file was
            // missing.
            Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.MutexTools.Unlock(mutex);

            logger.Info(AlriDex.Common.LogUtility.GetStartLog("mutexLockHeaderName:{0} - mutexLockTimeout:{1} - setupFilePath:{2} - accessFilePath:{3}", mutexLockHeaderName, mutexLockTimeout, setupFilePath, accessFilePath));
            return newConfig;
        }

        /// <summary>
        /// WebConfigの読み込み
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <returns>WebConfig</returns>
        static WebConfig loadFile(string filePath)
        {
            // Never returns null. A missing or unparsable file yields a WebConfig whose properties
            // are all null, because UpdateContant is then never reached.
            logger.Info(AlriDex.Common.LogUtility.GetStartLog("filePath:{0}", filePath));

            WebConfig newConfig = new WebConfig();
            try
            {
                var xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.Load(filePath);
                newConfig.UpdateContant(xmlDoc);
            }
            catch { }

            logger.Info(AlriDex.Common.LogUtility.GetEndLog("filePath:{0}", filePath));
            return newConfig;
        }

        /// <summary>
        /// データの取得
        /// </summary>
        /// <param name="xmlDoc">XmlDocument</param>
        /// <param name="parentKeyName">第一キー名</param>
        /// <param name="dataKeyName">第二キー名</param>
        /// <param name="defaultData">取得できなかったときのデフォルト値</param>
        /// <returns>取得文字列</returns>
        static public string GetValue(System.Xml.XmlDocument xmlDoc, string parentKeyName, string dataKeyName, string defaultData)
        {
            if (xmlDoc == null)
            {
                return defaultData;
            }
            logger.Info(AlriDex.Common.LogUtility.GetStartLog("XmlDocument:{0} - parentKeyName:{1} - dataKeyName:{2} - defaultData:{3}", xmlDoc, parentKeyName, dataKeyName, defaultData));
            string data = defaultData;
            bool isFind = false;
            // Only direct children of the root are searched as sections, and only their direct
            // children as keys, matched by exact case-sensitive name. If a matching section lacks
            // the key, later sections with the same name are still searched.
            foreach (System.Xml.XmlNode element in xmlDoc.DocumentElement)
            {
                if (element.Name == parentKeyName)
                {
                    foreach (System.Xml.XmlNode textElement in element.ChildNodes)
                    {
                        if (textElement.Name == dataKeyName)
                        {
                            // InnerText joins all text inside the key node, including the text of
                            // any nested elements.
                            data = textElement.InnerText;
                            isFind = true;
                            break;
                        }
                    }
                    // Stops scanning further sections once the key has been found, so the first
                    // match in document order wins.
                    if (isFind) { break; }
                }
            }
            logger.Info(AlriDex.Common.LogUtility.GetEndLog("XmlDocument:{0} - parentKeyName:{1} - dataKeyName:{2} - defaultData:{3}", xmlDoc, parentKeyName, dataKeyName, defaultData));
            return data;

        }
    }
}
