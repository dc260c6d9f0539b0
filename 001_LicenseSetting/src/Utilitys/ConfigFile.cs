/*
 * Keeps an XML settings file in memory as a three-level tree: the root element, key elements under
 * it, and value elements under each key that hold inner text or attributes. The constructor loads
 * the file or starts a new document with a configuration root, then hooks the document's change
 * events so that every later edit marks it unsaved; Save writes the file only while it is marked
 * so. Getters fall back to the caller's default when any level is missing, and setters create
 * missing levels. With an empty path or after Dispose the root is null, so reads return defaults
 * and setters do nothing.
 */
using System;
using System.Linq;
using System.Xml;
using System.IO;

namespace Belnedex.LicenseSetting.Utilitys
{
    /// <summary>
    /// XMLのconfigファイルを操作するクラス
    /// </summary>
    public class ConfigFile : IDisposable
    {
        /// <summary>
        /// Dispose完了フラグ
        /// </summary>
        protected bool _disposed = false;

        /// <summary>
        /// XmlDocumentクラスのインスタンス
        /// </summary>
        protected XmlDocument _xmlDocument;

        /// <summary>
        /// XMLのルートノード
        /// </summary>
        protected XmlElement _xmlRoot;

        /// <summary>
        /// フォルダパス
        /// </summary>
        protected string _folderPath = "";
        /// <summary>
        /// ファイル名
        /// </summary>
        protected string _fileName = "";
        /// <summary>
        /// ファイルパス
        /// </summary>
        protected string _filePath = "";

        /// <summary>
        /// 保存ステータスフラグ
        /// </summary>
        protected bool _seved = true;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="filePath">フルファイルパス</param>
        public ConfigFile(string filePath)
        {
            // With a null or empty path nothing loads and no events are hooked, so the document
            // and root stay null.
            if (filePath != null && filePath.Length != 0) {
                this._filePath = filePath;
                // Example: "C:\App\setting.xml" gives the folder "C:\App" and the file name
                // "setting.xml".
                this._folderPath = Path.GetDirectoryName(filePath);
                this._fileName = Path.GetFileName(filePath);

                // Load runs before the handlers are attached, so building a new empty document
                // doesn't count as a change.
                Load();
                // Any change, insertion or removal anywhere in the document clears the saved flag;
                // the three handlers do nothing else.
                this._xmlDocument.NodeChanged   
                                          += new XmlNodeChangedEventHandler(xmlDocument_NodeChanged);
                this._xmlDocument.NodeInserted 
                                          += new XmlNodeChangedEventHandler(xmlDocument_NodeInserted);
                this._xmlDocument.NodeRemoved   
                                          += new XmlNodeChangedEventHandler(xmlDocument_NodeRemoved);
            }
        }

        /// <summary>
        /// リソースの解放処理
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) drops the document references; SuppressFinalize only matters for a
            // subclass that declares a finalizer.
            Dispose(true);
            GC.SuppressFinalize(this);

        }

        /// <summary>
        /// リソースの解放処理
        /// </summary>
        /// <param name="disposing">
        /// マネージドリソースも開放したいときは、disposingにtrueを指定し、
        /// アンマネージリソースの解放だけを行いたいときはfalseを指定する
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Runs once; later calls see _disposed and return. With the root dropped, GetValue and
            // GetAttr return their defaults and SetValue and SetAttr do nothing from then on.
            if (!this._disposed) {
                //アンマネージド領域の解放
                this._xmlDocument = null;
                this._xmlRoot     = null;

                //Dispose済み
                this._disposed = true;
            }
        }

        /// <summary>
        /// ロード処理
        /// </summary>
        protected void Load()
        {
            // An empty path leaves the current document as it is.
            if (this._filePath.Length != 0) {
                // A null result from XmlTools.LoadXml leads to a fresh in-memory document, which
                // reaches the disk only after an edit followed by Save.
                this._xmlDocument = XmlTools.LoadXml(this._filePath);
                if (this._xmlDocument == null) {
                    //ファイル未存在の場合新規作成
                    this._xmlDocument = XmlTools.CreateXmlDocument();
                    //ルート
                    this._xmlRoot = this._xmlDocument.CreateElement("configuration");
                    _xmlDocument.AppendChild(this._xmlRoot);

                } else {
                    //ルートの取得
                    this._xmlRoot = this._xmlDocument.DocumentElement;
                }
                // The loaded state counts as saved, so Save right after loading writes nothing.
                this._seved = true;
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {
            // Nothing is written for an empty path or an unchanged document. The flag is reset
            // only when SaveXml reports success, so a failed save is tried again on the next call.
            if (this._filePath.Length != 0 && !this._seved) {
                if (XmlTools.SaveXml(this._xmlDocument, this._filePath, true)) {
                    //保存が完了したら、保存フラグを立てる
                    this._seved = true;
                }
            }
        }

        /// <summary>
        /// フォルダパス
        /// </summary>
        public string FolderPath
        {
            get { return this._folderPath; }
        }

        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName
        {
            get { return this._fileName; }
        }

        /// <summary>
        /// ファイルパス
        /// </summary>
        public string FilePath
        {
            get { return this._filePath; }
        }

        #region XmlElement取得
        /// <summary>
        /// 指定KeyのXmlElementをを返す
        /// </summary>
        /// <param name="parentElement">親のXmlElement</param>
        /// <param name="keyName">Key名</param>
        /// <returns>XmlElement</returns>
        protected XmlElement GetKey(XmlElement parentElement, string keyName)
        {
            // Returns the first child element of that name, or null when the parent is null or has
            // none; every lookup below goes through this.
            XmlElement element = null;

            if (parentElement != null && XmlTools.ContainsChildElement(parentElement, keyName)) {
                element = parentElement[keyName];
            }
            return element;
        }
        #endregion

        #region 存在確認
        /// <summary>
        /// Keyが存在するかどうか
        /// </summary>
        /// <param name="keyName">Key名</param>
        /// <returns>bool</returns>
        public bool ContainKey(string keyName)
        {
            bool containKey = false;

            // Only direct children of the root count; an element of that name deeper in the tree
            // doesn't.
            if (GetKey(this._xmlRoot, keyName) != null) {
                containKey = true;
            }
            return containKey;
        }

        /// <summary>
        /// 値名が存在するかどうか
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <param name="valueName">値の名称</param>
        /// <returns>bool</returns>
        public bool ContainValueName(string keyName, string valueName)
        {
            bool containValueName = false;

            XmlElement componentKey = GetKey(this._xmlRoot, keyName);
            if (componentKey != null && XmlTools.ContainsChildElement(componentKey, valueName)) {
                containValueName = true;
            }
            return containValueName;
        }

        /// <summary>
        /// 値が存在するかどうか
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <param name="valueName">値の名称</param>
        /// <param name="value">値</param>
        /// <returns>bool</returns>
        public bool ContainValue(string keyName, string valueName, string value)
        {
            bool containValue = false;

            XmlElement componentKey = GetKey(this._xmlRoot, keyName);
            if (componentKey != null &&
                XmlTools.ContainsChildElement(componentKey, valueName)) {
                // Compares the whole inner text with ordinal, case-sensitive equality; when
                // duplicates exist, only the first value element is checked.
                if (componentKey[valueName].InnerText == value) {
                    containValue = true;
                }
            }
            return containValue;
        }

        /// <summary>
        /// 属性が存在するかどうか
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <param name="valueName">値の名称</param>
        /// <param name="attrName">属性名</param>
        /// <returns>bool</returns>
        public bool ContainAttr(string keyName, string valueName, string attrName)
        {
            bool containAttr = false;

            XmlElement componentKey = GetKey(this._xmlRoot, keyName);
            // All three levels must exist: the key, the value element under it, then the attribute
            // on that element.
            if (componentKey != null && XmlTools.ContainsChildElement(componentKey, valueName) &&
                XmlTools.ContainsAttribute(componentKey[valueName], attrName)) {
                containAttr = true;
            }
            return containAttr;
        }
        #endregion

        #region 削除
        /// <summary>
        /// 指定したkeyを削除
        /// </summary>
        /// <param name="keyName">Key名</param>
        public void DeleteKey(string keyName)
        {
            if (this._xmlRoot != null) {
                // Removes only the first key element of that name; any duplicates stay.
                XmlNode element = GetKey(this._xmlRoot, keyName);
                if (element != null) {
                    this._xmlRoot.RemoveChild(element);
                }
            }
        }

        /// <summary>
        /// 指定した値を削除
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <param name="valueName">値の名称</param>
        public void DeleteValue(string keyName, string valueName)
        {
            // Again only the first value element of that name is removed.
            if (ContainValueName(keyName, valueName)) {
                XmlElement element = GetKey(this._xmlRoot, keyName);
                element.RemoveChild(element[valueName]);
            }
        }
        #endregion

        #region 取得
        /// <summary>
        /// 指定した値の文字列を返す
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <param name="valueName">値の名称</param>
        /// <param name="defaultValue">デフォールト値</param>
        /// <returns>値の文字列</returns>
        public string GetValue(string keyName, string valueName, string defaultValue)
        {
            // The default is returned unless both the key and its value element exist; an element
            // that exists but is empty returns "", not the default.
            string result = defaultValue;
            if (this._xmlRoot != null) {
                if (ContainKey(keyName)) {
                    if (ContainValueName(keyName, valueName)) {
                        result = this._xmlRoot[keyName][valueName].InnerText;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 指定した値の整数を返す
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <param name="valueName">値の名称</param>
        /// <param name="defaultValue">デフォールト値</param>
        /// <returns>値の整数</returns>
        public int GetValue(string keyName, string valueName, int defaultValue)
        {
            int result = defaultValue;

            // TryParse sets result to 0 when it fails. A missing entry therefore gives
            // defaultValue through its own text form, while stored text such as "abc" gives 0.
            int.TryParse(GetValue(keyName, valueName, defaultValue.ToString()), out result);

            return result;
        }

        /// <summary>
        /// 指定した値のブール値を返す
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <param name="valueName">値の名称</param>
        /// <param name="defaultValue">デフォールト値</param>
        /// <returns>値のブール値</returns>
        public bool GetValue(string keyName, string valueName, bool defaultValue)
        {
            bool result = defaultValue;

            // bool.TryParse accepts "True" and "False" in any case; any other stored text, e.g.
            // "1", yields false instead of defaultValue.
            bool.TryParse(GetValue(keyName, valueName, defaultValue.ToString()), out result);

            return result;
        }

        /// <summary>
        /// 指定した属性の文字列を返す
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <param name="valueName">値の名称</param>
        /// <param name="attrName">属性名</param>
        /// <param name="defaultAttr">デフォールト属性文字列</param>
        /// <returns>文字列</returns>
        public string GetAttr(string keyName, string valueName, string attrName, string defaultAttr)
        {
            // Reads the attribute of the first value element under the first key of that name; any
            // missing level gives defaultAttr.
            string result = defaultAttr;
            if (this._xmlRoot != null) {
                if (ContainAttr(keyName, valueName, attrName)) {
                    result = this._xmlRoot[keyName][valueName].Attributes[attrName].Value;
                }
            }
            return result;
        }

        /// <summary>
        /// 指定した属性の整数を返す
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <param name="valueName">値の名称</param>
        /// <param name="attrName">属性名</param>
        /// <param name="defaultAttr">デフォールト属性整数</param>
        /// <returns>整数</returns>
        public int GetAttr(string keyName, string valueName, string attrName, int defaultAttr)
        {
            int result = defaultAttr;

            // As with GetValue, attribute text that fails to parse, e.g. "x", gives 0, while a
            // missing attribute gives defaultAttr.
            int.TryParse(GetAttr(keyName, valueName, attrName, defaultAttr.ToString()), out result);

            return result;
        }

        /// <summary>
        /// 指定した属性のブール値を返す
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <param name="valueName">値の名称</param>
        /// <param name="attrName">属性名</param>
        /// <param name="defaultAttr">デフォールト属性ブール値</param>
        /// <returns>ブール値</returns>
        public bool GetAttr(string keyName, string valueName, string attrName, bool defaultAttr)
        {
            bool result = defaultAttr;

            // Attribute text that can't be parsed gives false, not defaultAttr.
            bool.TryParse(GetAttr(keyName, valueName, attrName, defaultAttr.ToString()), out result);

            return result;
        }
        #endregion

        #region 設定
        /// <summary>
        /// 値を設定する
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <param name="valueName">値の名称</param>
        /// <param name="value">値</param>
        /// <param name="add">追加モードフラグ (true時は、同じ名前のエントリがあっても同名追加モード)</param>
        public void SetValue(string keyName, string valueName, string value, bool add)
        {
            if (this._xmlRoot != null) {
                XmlElement componentKey = GetKey(this._xmlRoot, keyName);
                // A missing key element is created and appended to the root, which fires
                // NodeInserted and marks the file unsaved.
                if (componentKey == null) {
                    //キーがない場合は作成
                    componentKey = this._xmlDocument.CreateElement(keyName);
                    this._xmlRoot.AppendChild(componentKey);
                }

                XmlElement element = GetKey(componentKey, valueName);
                // With add true, a new element is appended even when one of that name exists, so
                // duplicates can result, and reads still see only the first; without add, an
                // existing element just gets new text.
                if (element == null || add) {
                    //要素がない場合は新規追加
                    element = this._xmlDocument.CreateElement(valueName);
                    element.InnerText = value;

                    componentKey.AppendChild(element);
                } else {
                    //要素があった場合は更新
                    element.InnerText = value;
                }
            }
        }

        /// <summary>
        /// 値を設定する
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <param name="valueName">値の名称</param>
        /// <param name="value">値</param>
        public void SetValue(string keyName, string valueName, string value)
        {
            // This overload never adds duplicates: it updates the first existing element or
            // creates one.
            SetValue(keyName, valueName, value, false);
        }

        /// <summary>
        /// 値を設定する
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <param name="valueName">値の名称</param>
        /// <param name="value">値</param>
        public void SetValue(string keyName, string valueName, int value)
        {
            // Stored as ToString text, which the int GetValue overload parses back.
            SetValue(keyName, valueName, value.ToString());
        }

        /// <summary>
        /// 値を設定する
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <param name="valueName">値の名称</param>
        /// <param name="value">値</param>
        public void SetValue(string keyName, string valueName, bool value)
        {
            // bool.ToString writes "True" or "False", which the bool GetValue overload reads back.
            SetValue(keyName, valueName, value.ToString());
        }

        /// <summary>
        /// 属性を設定する
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <param name="valueName">値の名称</param>
        /// <param name="attrName">属性名</param>
        /// <param name="attr">属性値</param>
        public void SetAttr(string keyName, string valueName, string attrName, string attr)
        {
            if (this._xmlRoot != null) {
                //Equipment keyの取得
                XmlElement componentKey = GetKey(this._xmlRoot, keyName);

                //componentKeyがなければ作成
                if (componentKey == null) {
                    componentKey = this._xmlDocument.CreateElement(keyName);
                    this._xmlRoot.AppendChild(componentKey);
                }

                // Missing key and value elements are created in turn, so the attribute always has
                // an element to sit on.
                XmlElement element = GetKey(componentKey, valueName);
                if (element == null) {
                    //要素がない場合は新規追加
                    element = this._xmlDocument.CreateElement(valueName);
                    componentKey.AppendChild(element);
                }

                //属性設定
                XmlAttribute attrNode = element.GetAttributeNode(attrName);
                if (attrNode == null) {
                    attrNode = this._xmlDocument.CreateAttribute(attrName);
                    element.Attributes.Append(attrNode);
                }
                attrNode.Value = attr;
            }
        }

        /// <summary>
        /// 属性を設定する
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <param name="valueName">値の名称</param>
        /// <param name="attrName">属性名</param>
        /// <param name="attr">属性値</param>
        public void SetAttr(string keyName, string valueName, string attrName, int attr)
        {
            // Integer attributes are stored as text and come back through the int GetAttr
            // overload.
            SetAttr(keyName, valueName, attrName, attr.ToString());
        }

        /// <summary>
        /// 属性を設定する
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <param name="valueName">値の名称</param>
        /// <param name="attrName">属性名</param>
        /// <param name="attr">属性値</param>
        public void SetAttr(string keyName, string valueName, string attrName, bool attr)
        {
            SetAttr(keyName, valueName, attrName, attr.ToString());
        }

        #endregion

        /// <summary>
        /// xmlDocumentのNodeChangedイベントを処理する
        /// </summary>
        /// <param name="sender">イベントの送信元</param>
        /// <param name="e">イベントのデータ</param>
        private void xmlDocument_NodeChanged(object sender, XmlNodeChangedEventArgs e)
        {
            // No comparison with the loaded content is made; any reported change marks the
            // document unsaved until the next successful Save.
            this._seved = false;
        }

        /// <summary>
        /// xmlDocumentのNodeInsertedイベントを処理する
        /// </summary>
        /// <param name="sender">イベントの送信元</param>
        /// <param name="e">イベントのデータ</param>
        private void xmlDocument_NodeInserted(object sender, XmlNodeChangedEventArgs e)
        {
            // Fires for elements appended by SetValue and SetAttr.
            this._seved = false;
        }

        /// <summary>
        /// xmlDocumentのNodeRemovedイベントを処理する
        /// </summary>
        /// <param name="sender">イベントの送信元</param>
        /// <param name="e">イベントのデータ</param>
        private void xmlDocument_NodeRemoved(object sender, XmlNodeChangedEventArgs e)
        {
            // Fires for elements removed by DeleteKey and DeleteValue.
            this._seved = false;
        }
    } //class ConfigFile
}
