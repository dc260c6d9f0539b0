/*
 * Wraps one registry value per object, addressed by a full key path such as "HKLM\Software\A" and
 * a value name. The base class splits the path into a root hive and a subkey, and can remove
 * either the value or the whole key. IntRegistryIO and StringRegistryIO keep the value in memory:
 * their constructors load it through Registry.GetValue, and Write stores it back, creating the key
 * when needed. Reads and writes swallow every exception, so failures show up only as default
 * values or a false result.
 */
using System;
using Microsoft.Win32;

namespace Belnedex.LicenseSetting
{
    /// <summary>
    /// レジストリ情報を使用するクラスのベースクラス
    /// </summary>
    public abstract class RegistryIO
    {
        /// <summary>
        /// キー名 (ルートキーを含めた、フルパス)
        /// </summary>
        public string KeyName
        {
            get;
            set;
        }

        /// <summary>
        /// 値の名称
        /// </summary>
        public string ValueName
        {
            get;
            set;
        }

        /// <summary>
        /// キー名からルートキーを取得する
        /// </summary>
        /// <param name="fullKeyName">キー名 (ルートキーを含めた、フルパス)</param>
        /// <returns>ルートキー</returns>
        protected static RegistryKey GetRootKey(string fullKeyName)
        {
            //ルートキーの取得
            RegistryKey rootKey = Registry.CurrentUser;

            // The text before the first backslash names the hive and is matched case-insensitively
            // against the full hive name or its short form; example: "hklm\Software\A" gives
            // LocalMachine. A path with no backslash, an unknown prefix, or a current-user prefix
            // such as "HKCU" falls through to the CurrentUser default.
            int index = fullKeyName.IndexOf("\\");
            if (index >= 0) {
                //ルートキー名
                string rootKeyName = fullKeyName.Substring(0, index).ToUpper();

                //ルートキーの取得
                if (rootKeyName == Registry.LocalMachine.Name.ToUpper() ||
                    rootKeyName == "HKLM") {

                        rootKey = Registry.LocalMachine;
                } else if (rootKeyName == Registry.ClassesRoot.Name.ToUpper() ||
                           rootKeyName == "HKCR") {

                        rootKey = Registry.ClassesRoot;
                } else if (rootKeyName == Registry.CurrentConfig.Name.ToUpper() ||
                           rootKeyName == "HKCC") {
	
                        rootKey = Registry.CurrentConfig;
                } else if (rootKeyName == Registry.PerformanceData.Name.ToUpper() ||
                           rootKeyName == "HKPD" ) {

                        rootKey = Registry.PerformanceData;
                } else if (rootKeyName == Registry.Users.Name.ToUpper() ||
                           rootKeyName == "HKU") {

                        rootKey = Registry.Users;
                }
            }
            return rootKey;
        }

        /// <summary>
        /// キー名からサブキー名を取得する
        /// </summary>
        /// <param name="fullKeyName">キー名 (ルートキーを含めた、フルパス)</param>
        /// <returns>Key</returns>
        protected static String GetSubKeyName(string fullKeyName)
        {
            // Everything after the first backslash, e.g. "HKLM\Software\A" gives "Software\A"; a
            // path with no backslash gives an empty subkey name.
            string subKeyName = "";

            int index = fullKeyName.IndexOf("\\");
            if (index >= 0) {
                subKeyName = fullKeyName.Substring(index + 1);
            }
            return subKeyName;
        }

        /// <summary>
        /// レジストリキーの削除
        /// </summary>
        public virtual void Remove()
        {
            // Declared outside the try so the key can still be closed after an exception skips the
            // Close inside.
            RegistryKey subKey = null;
            try {
                //ルートキーの取得
                RegistryKey rootKey = GetRootKey(this.KeyName);

                //サブキー名の取得
                String subKeyName = GetSubKeyName(this.KeyName);
                // An empty ValueName means the wrapper stands for the key itself, so the key and
                // all its subkeys go; DeleteSubKeyTree with false doesn't throw when the key is
                // already gone.
                if (this.ValueName.Length == 0) {
                    //KeyNameを削除
                    rootKey.DeleteSubKeyTree(subKeyName, false);
                } else {
                    //ValueNameが指定された場合、
                    //KeyName以下のValueNameの値を削除
                    rootKey.DeleteValue(subKeyName, false);

                    // OpenSubKey with true opens the key for writing and returns null for a
                    // missing key; the resulting exception, like any other here, ends in the empty
                    // catch, so Remove reports nothing.
                    subKey = rootKey.OpenSubKey(subKeyName, true);
                    subKey.DeleteValue(this.ValueName, false);
                    subKey.Close();
                    subKey = null;
                }
            } catch {
            }
            if (subKey != null) {
                subKey.Close();
            }
        }

    } //class RegistryIO

    #region IntRegistryIO

    /// <summary>
    /// 整数を読み書きするレジストリクラス
    /// </summary>
    public class IntRegistryIO : RegistryIO
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="keyName">キー名 (ルートキーを含めた、フルパス)</param>
        /// <param name="valueName">値の名称</param>
        public IntRegistryIO(string keyName, string valueName)
        {
            this.KeyName = keyName;
            this.ValueName = valueName;

            // The constructor loads the current registry value at once, falling back to 0.
            Read(0);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="keyName">キー名 (ルートキーを含めた、フルパス)</param>
        /// <param name="valueName">値の名称</param>
        /// <param name="value">値</param>
        public IntRegistryIO(string keyName, string valueName, int value)
            : this(keyName, valueName)
        {
            // The given value replaces what was just read, but nothing is written until Write.
            this.Value = value;
        }

        /// <summary>
        /// 値
        /// </summary>
        public int Value
        {
            get;
            set;
        }

        /// <summary>
        /// 読取処理
        /// </summary>
        public void Read(int defaultValue)
        {
            int value = defaultValue;

            // With no value name there is nothing to read, so Value becomes the default.
            if (this.ValueName != null && this.ValueName.Length != 0) {
                try {
                    // Registry.GetValue returns null when the key doesn't exist and returns the
                    // default when only the value is missing. A stored value that isn't a 32-bit
                    // integer, such as a string, makes the unboxing cast throw; the exception is
                    // caught and the default stays.
                    object regValue 
                        = Microsoft.Win32.Registry.GetValue(this.KeyName, this.ValueName, defaultValue);
                    if (regValue != null) {
                        value = (int)regValue;
                    }
                } catch {
                }
            }
            this.Value = value;
        }

        /// <summary>
        /// 書込み処理
        /// </summary>
        public bool Write()
        {
            bool result = false;
            RegistryKey subKey = null;
            try {
                //ルートキーの取得
                RegistryKey rootKey = GetRootKey(this.KeyName);

                //サブキー名の取得
                String subKeyName = GetSubKeyName(this.KeyName);

                // CreateSubKey opens an existing key or creates the missing path, so Write also
                // works before the key exists; an int is stored as a DWORD.
                subKey = rootKey.CreateSubKey(subKeyName);
                subKey.SetValue(this.ValueName, this.Value);
                subKey.Close();
                subKey = null;

                result = true;

            } catch {
            }
            // Reached with an open key only when SetValue threw after CreateSubKey succeeded.
            if (subKey != null) {
                subKey.Close();
            }
            return result;
        }

    } //class IntRegistryIO

    #endregion

    #region StringRegistryIO

    /// <summary>
    /// 文字列を読み書きするレジストリクラス
    /// </summary>
    public class StringRegistryIO : RegistryIO
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="keyName">キー名 (ルートキーを含めた、フルパス)</param>
        /// <param name="valueName">値の名称</param>
        public StringRegistryIO(string keyName, string valueName)
        {
            this.KeyName = keyName;
            this.ValueName = valueName;

            // Loads the current value, using "" when the value name is empty, the key is missing
            // or reading fails.
            Read("");
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="keyName">キー名 (ルートキーを含めた、フルパス)</param>
        /// <param name="valueName">値の名称</param>
        /// <param name="value">値</param>
        public StringRegistryIO(string keyName, string valueName, string value)
            : this(keyName, valueName)
        {
            // A null value keeps what was read from the registry, so a missing config setting
            // doesn't blank it.
            if (value != null) {
                this.Value = value;
            }
        }

        /// <summary>
        /// 値
        /// </summary>
        public string Value
        {
            get;
            set;
        }

        /// <summary>
        /// 読取処理
        /// </summary>
        public void Read(string defaultValue)
        {
            string value = defaultValue;

            if (this.ValueName != null && this.ValueName.Length != 0) {
                try {
                    object regValue 
                        = Microsoft.Win32.Registry.GetValue(this.KeyName, this.ValueName, defaultValue);
                    if (regValue != null) {
                        // ToString turns registry data that isn't a string into text, e.g. a DWORD
                        // 5 reads as "5".
                        value = regValue.ToString();
                    }
                } catch {
                }
            }
            this.Value = value;
        }

        /// <summary>
        /// 書込み処理
        /// </summary>
        public bool Write()
        {
            bool result = false;
            // A null Value is never written and gives false; this is how values cleared by
            // ProductInfo.ClearValues stay out of the registry.
            if (this.Value != null) {
                RegistryKey subKey = null;
                try {
                    //ルートキーの取得
                    RegistryKey rootKey = GetRootKey(this.KeyName);

                    //サブキー名の取得
                    String subKeyName = GetSubKeyName(this.KeyName);

                    subKey = rootKey.CreateSubKey(subKeyName);
                    subKey.SetValue(this.ValueName, this.Value);
                    subKey.Close();
                    subKey = null;

                    result = true;

                } catch {
                }
                if (subKey != null) {
                    subKey.Close();
                }
            }
            return result;
        }

    } //class StringRegistryIO

    #endregion

}
