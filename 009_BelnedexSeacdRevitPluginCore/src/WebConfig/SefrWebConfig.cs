/*
 * Holds the plugin's web-related settings, each a string read from a two-level XML file whose root
 * holds section elements that in turn hold key elements. LoadAndUpdateFile chooses the working
 * copy of that file: it seeds it from the installed copy when the working copy is missing or the
 * installed version wins the CompareDateTime test. It then downloads the primary or secondary
 * update file named in the settings and saves it over the working copy when that version wins the
 * same test. UpdateContant fills the properties through GetValue, and LoadFile wraps parsing so an
 * unreadable file yields an instance with null properties.
 */
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.WebFileUpdater;
using System;
using System.IO;
using System.Xml;

namespace Belnedex.Seacd.Revit.Plugin.Core.WebConfig
{
    public class SefrWebConfig
    {
        /// <summary>
        /// 設定ファイル名
        /// </summary>
        public const string ConfigFileName = "SefrWebConfig.xml";
        /// <summary>
        /// 既定の設定ファイル配置フォルダ名（installフォルダからの相対位置）
        /// </summary>
        public const string DefaultConfigDirName = "DefaultConfig";

        #region プロパティ

        /// <summary>
        /// データバージョン
        /// </summary>
        public string DataVersion { get; set; }

        /// <summary>
        /// 自動更新ファイル
        /// </summary>
        public string PrimaryUpdateFile { get; set; }

        /// <summary>
        /// 自動更新ファイル（予備）
        /// </summary>
        public string SecondaryUpdateFile { get; set; }

        /// <summary>
        /// 購入サーバーディレクトリ
        /// </summary>
        public string LicenseServerDir { get; set; }

        /// <summary>
        /// お知らせ
        /// </summary>
        public string PrimaryInformationFile { get; set; }

        /// <summary>
        /// お知らせ（予備）
        /// </summary>
        public string SecondaryInformationFile { get; set; }

        /// <summary>
        /// Revitモデル置き場ディレクトリ
        /// </summary>
        public string RevitResourceDir { get; set; }

        /// <summary>
        /// アップデート情報ファイル
        /// </summary>
        public string UpdateInfoFileUrl { get; set; }

        /// <summary>
        /// アップデート履歴ファイル（フォーマット）
        /// </summary>
        public string UpdateHistoryUrlFormat { get; set; }

        #endregion

        #region インスタンスメソッド

        /// <summary>
        /// インスタンスを更新する
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <returns></returns>
        public void UpdateContant(XmlDocument xmlDoc)
        {
            // A missing section or a key absent from its section gives an empty string here rather
            // than null.
            DataVersion = GetValue(xmlDoc, "DataInformation", "Version", "");

            PrimaryUpdateFile = GetValue(xmlDoc, "UpdateConfig", "PrimaryUpdateFile", "");
            SecondaryUpdateFile = GetValue(xmlDoc, "UpdateConfig", "SecondaryUpdateFile", "");

            LicenseServerDir = GetValue(xmlDoc, "ServerConfig", "LicenseServerDir", "");
            PrimaryInformationFile = GetValue(xmlDoc, "ServerConfig", "PrimaryInformationFile", "");
            SecondaryInformationFile = GetValue(xmlDoc, "ServerConfig", "SecondaryInformationFile", "");
            RevitResourceDir = GetValue(xmlDoc, "ServerConfig", "RevitResourceDir", "");

            UpdateInfoFileUrl = GetValue(xmlDoc, "UpdateInfo", "UpdateInfoFileUrl", "");
            UpdateHistoryUrlFormat = GetValue(xmlDoc, "UpdateInfo", "UpdateHistoryUrlFormat", "");
        }

        #endregion

        #region クラスメソッド

        /// <summary>
        /// 更新する
        /// </summary>
        /// <param name="setupFilePath"></param>
        /// <param name="accessFilePath"></param>
        /// <returns></returns>
        public static SefrWebConfig LoadAndUpdateFile(string setupFilePath, string accessFilePath)
        {
            // Stays null until a config is chosen; the catch below swallows every exception, so a
            // failure before then, such as File.Copy throwing, makes the method return null.
            SefrWebConfig result = null;

            try
            {
                // インストールディレクトリの設定ファイルと作業ファイルのバージョンを取得
                bool needsCopy = false;
                if (!File.Exists(accessFilePath))
                {
                    // 作業ファイルが存在しない場合はインストールディレクトリのものを引き継ぐ
                    needsCopy = true;
                }
                else
                {
                    SefrWebConfig setupfileConfig = LoadFile(setupFilePath);
                    SefrWebConfig accessfileConfig = LoadFile(accessFilePath);
                    // Candidate first, current second: a negative result makes the installed copy
                    // replace the working file, and that installed config becomes the result
                    // without being reloaded.
                    if (FileUpdaterBase.CompareDateTime(setupfileConfig.DataVersion, accessfileConfig.DataVersion) < 0)
                    {
                        // データのバージョンが古い場合に上書きする
                        needsCopy = true;
                        result = setupfileConfig;
                    }
                }
                if (needsCopy)
                {
                    // 上書きする場合
                    string accessDirectoryPath = Path.GetDirectoryName(accessFilePath);
                    if (!Directory.Exists(accessDirectoryPath))
                    {
                        Directory.CreateDirectory(accessDirectoryPath);
                    }
                    // Passing true overwrites a working file that already exists.
                    File.Copy(setupFilePath, accessFilePath, true);
                }
                if (result == null)
                {
                    // Reached when the working file was just created from the installed copy or
                    // won the comparison; the result is then read back from the working file.
                    result = LoadFile(accessFilePath);
                }

                // 更新ファイルからダウンロードする
                string downloadText = FileUpdaterBase.DownloadText(result.PrimaryUpdateFile, result.SecondaryUpdateFile);
                if (!string.IsNullOrEmpty(downloadText))
                {
                    // 更新ファイルからダウンロードした場合
                    SefrWebConfig newConfig = new SefrWebConfig();

                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(downloadText);

                    newConfig.UpdateContant(doc);

                    // データバージョンがダウンロードしたものの方が新しい場合に上書きする
                    if (FileUpdaterBase.CompareDateTime(newConfig.DataVersion, result.DataVersion) < 0)
                    {
                        doc.Save(accessFilePath);

                        result = newConfig;
                    }
                }
            }
            catch
            {
            }
            // May be null, or the installed, working or downloaded config, or whatever result held
            // when an exception was swallowed.
            return result;
        }

        /// <summary>
        /// ファイルを読み込む
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private static SefrWebConfig LoadFile(string filePath)
        {
            // Created before parsing, so a failed Load still returns an object; its properties
            // stay null because UpdateContant is never reached.
            SefrWebConfig result = new SefrWebConfig();

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(filePath);

                result.UpdateContant(doc);
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// データを取得する
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="parentKeyName"></param>
        /// <param name="dataKeyName"></param>
        /// <param name="defaultData"></param>
        /// <returns></returns>
        public static string GetValue(XmlDocument xmlDoc, string parentKeyName, string dataKeyName, string defaultData)
        {
            // Only direct children of the root are scanned, then direct children of a matching
            // section; e.g. for a root holding an UpdateConfig element whose PrimaryUpdateFile
            // child has the text a, asking for UpdateConfig and PrimaryUpdateFile returns a, and a
            // missing key returns defaultData.
            string result = defaultData;
            // A null document returns defaultData unchanged.
            if (xmlDoc != null)
            {
                bool breakFlag = false;
                foreach (XmlNode rootleftElement in xmlDoc.DocumentElement)
                {
                    if (rootleftElement.Name == parentKeyName)
                    {
                        // The first matching key wins; if a section with the right name lacks the
                        // key, later sections with the same name are still searched.
                        foreach (XmlNode rootrightElement in rootleftElement.ChildNodes)
                        {
                            if (rootrightElement.Name == dataKeyName)
                            {
                                // InnerText joins all text beneath the key element, so nested
                                // markup is flattened into one string.
                                result = rootrightElement.InnerText;
                                breakFlag = true;
                                break;
                            }
                        }
                        // breakFlag carries a match out of the inner loop so that the outer loop
                        // stops as well.
                        if (breakFlag)
                        {
                            break;
                        }
                    }
                }
            }
            return result;
        }

        #endregion

    }
}
