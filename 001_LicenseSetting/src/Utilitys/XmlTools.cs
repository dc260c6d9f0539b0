using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Belnedex.LicenseSetting.Utilitys
{
    /// <summary>
    /// XMLファイルを操作するユーティリティクラス
    /// </summary>
    public static class XmlTools
    {
        /// <summary>
        /// XMLファイルを読み込む
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <returns>XmlDocument (ファイルが存在しない、または読み込めない場合は null)</returns>
        public static XmlDocument LoadXml(string filePath)
        {
            XmlDocument xmlDocument = null;

            if (File.Exists(filePath)) {
                try {
                    xmlDocument = new XmlDocument();
                    xmlDocument.Load(filePath);
                } catch {
                    xmlDocument = null;
                }
            }
            return xmlDocument;
        }

        /// <summary>
        /// XML宣言付きの空のXmlDocumentを作成する
        /// </summary>
        /// <returns>XmlDocument</returns>
        public static XmlDocument CreateXmlDocument()
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.AppendChild(xmlDocument.CreateXmlDeclaration("1.0", "utf-8", null));

            return xmlDocument;
        }

        /// <summary>
        /// XMLファイルを保存する
        /// </summary>
        /// <param name="xmlDocument">XmlDocument</param>
        /// <param name="filePath">ファイルパス</param>
        /// <param name="indent">インデントするかどうか</param>
        /// <returns>true:保存成功</returns>
        public static bool SaveXml(XmlDocument xmlDocument, string filePath, bool indent)
        {
            bool result = false;
            try {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Encoding = new UTF8Encoding(false);
                settings.Indent = indent;

                using (XmlWriter writer = XmlWriter.Create(filePath, settings)) {
                    xmlDocument.Save(writer);
                }
                result = true;
            } catch {
            }
            return result;
        }

        /// <summary>
        /// 指定名の子要素を持つかどうか
        /// </summary>
        /// <param name="element">親のXmlElement</param>
        /// <param name="name">子要素名</param>
        /// <returns>bool</returns>
        public static bool ContainsChildElement(XmlElement element, string name)
        {
            return !string.IsNullOrEmpty(name) && element[name] != null;
        }

        /// <summary>
        /// 指定名の属性を持つかどうか
        /// </summary>
        /// <param name="element">XmlElement</param>
        /// <param name="name">属性名</param>
        /// <returns>bool</returns>
        public static bool ContainsAttribute(XmlElement element, string name)
        {
            return element.HasAttribute(name);
        }
    } //class XmlTools
}
