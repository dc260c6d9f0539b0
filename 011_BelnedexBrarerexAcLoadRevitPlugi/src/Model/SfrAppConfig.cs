/*
 * Keeps the plugin's option settings as a string dictionary keyed by setting name, with typed
 * properties that read through GetValue (falling back to built-in defaults when a key is absent)
 * and write through SetValue, which clears IsSaved. The static LoadFile reads a JSON OptionSetting
 * under a named mutex and replaces the dictionary of the shared Application.SfrConfig instance,
 * using system defaults when nothing could be read. SaveFile serializes this instance to its
 * FilePath under the same mutex naming and then marks it saved, so a second call with no change in
 * between writes nothing. GetStructurePlefix also reads the shared Application.SfrConfig instance
 * rather than a passed one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AlriDex.Common;
using AlriDex.Revit.Model;

using Belnedex.CommonEntity;
using Belnedex.CommonEntity.Building;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class SfrAppConfig
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Combined with the file name part of FilePath, this forms the mutex name that SaveFile
        /// locks; only the constructor sets it.
        /// </summary>
        private string mutexLockHeaderName;
        /// <summary>
        /// Timeout in milliseconds passed to MutexTools.Lock when saving.
        /// </summary>
        private int mutexLockTimeoutMilliSec;

        # region プロパティ

        /// <summary>
        /// Holds every setting as text, with bools kept as "True"/"False". Initialize and LoadFile
        /// replace the whole dictionary, so a reference taken earlier does not see the new values.
        /// </summary>
        public Dictionary<string, string> OptionSettings { get; private set;}
        
        public string FilePath { get; private set; }
        
        /// <summary>
        /// False after construction, after Initialize and after any SetValue or effective Remove;
        /// SaveFile sets it true only once the file has been written. The public setter lets
        /// callers force a save or skip one.
        /// </summary>
        public bool IsSaved { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string SymbolTypeNameWindowGlass { 
            // Each typed property stores its value under its RevitParams key. When the key is
            // missing, the getter returns the SfRConst default without adding it to the
            // dictionary.
            get { return GetValue(RevitParams.SymbolTypeNameWindowGlass_TXT, SfRConst.SymbolTypeName_窓ガラス); } 
            set { SetValue(RevitParams.SymbolTypeNameWindowGlass_TXT, value ); } 
        }
        
        [System.Runtime.Serialization.DataMember]
        public string SymbolTypeNameDoor { 
            get { return GetValue(RevitParams.SymbolTypeNameDoor_TXT, SfRConst.SymbolTypeName_ドア); } 
            set { SetValue(RevitParams.SymbolTypeNameDoor_TXT, value ); } 
        }
        
        [System.Runtime.Serialization.DataMember]
        public string SymbolTypeNameOuterWall { 
            get { return GetValue(RevitParams.SymbolTypeNameOuterWall_TXT, SfRConst.SymbolTypeName_外壁); } 
            set { SetValue(RevitParams.SymbolTypeNameOuterWall_TXT, value ); } 
        }
        
        [System.Runtime.Serialization.DataMember]
        public string SymbolTypeNameRoof { 
            get { return GetValue(RevitParams.SymbolTypeNameRoof_TXT, SfRConst.SymbolTypeName_屋根); } 
            set { SetValue(RevitParams.SymbolTypeNameRoof_TXT, value ); } 
        }
        
        [System.Runtime.Serialization.DataMember]
        public string SymbolTypeNamePilotiFloor { 
            get { return GetValue(RevitParams.SymbolTypeNamePilotiFloor_TXT, SfRConst.SymbolTypeName_ピロティ床); } 
            set { SetValue(RevitParams.SymbolTypeNamePilotiFloor_TXT, value ); } 
        }
        
        [System.Runtime.Serialization.DataMember]
        public string SymbolTypeNameInnerWall { 
            get { return GetValue(RevitParams.SymbolTypeNameInnerWall_TXT, SfRConst.SymbolTypeName_内壁); } 
            set { SetValue(RevitParams.SymbolTypeNameInnerWall_TXT, value ); } 
        }
        
        [System.Runtime.Serialization.DataMember]
        public string SymbolTypeNameCeilingFloor { 
            get { return GetValue(RevitParams.SymbolTypeNameCeilingFloor_TXT, SfRConst.SymbolTypeName_天井_床); } 
            set { SetValue(RevitParams.SymbolTypeNameCeilingFloor_TXT, value ); } 
        }
        
        [System.Runtime.Serialization.DataMember]
        public string SymbolTypeNameUndergroundWall { 
            get { return GetValue(RevitParams.SymbolTypeNameUndergroundWall_TXT, SfRConst.SymbolTypeName_地中壁); } 
            set { SetValue(RevitParams.SymbolTypeNameUndergroundWall_TXT, value ); } 
        }
        
        [System.Runtime.Serialization.DataMember]
        public string SymbolTypeNameUndergroundSlab { 
            get { return GetValue(RevitParams.SymbolTypeNameUndergroundSlab_TXT, SfRConst.SymbolTypeName_土間床); } 
            set { SetValue(RevitParams.SymbolTypeNameUndergroundSlab_TXT, value ); } 
        }
        
        [System.Runtime.Serialization.DataMember]
        public string UserStructureDataFilePath { 
            // Falls back to Application.AppDataRootDirPath when no value is stored under this key.
            get { return GetValue(RevitParams.UserStructureDataFilePath_TXT, Application.AppDataRootDirPath); } 
            set { SetValue(RevitParams.UserStructureDataFilePath_TXT, value ); } 
        }
        
        [System.Runtime.Serialization.DataMember]
        public bool IsExecUpdatecheck { 
            // Uses the bool overload of GetValue, so stored text that bool.TryParse rejects yields
            // false rather than RevitParams.StartingUpdateChecked.
            get { return GetValue(RevitParams.IsExecUpdatecheck_TXT, RevitParams.StartingUpdateChecked); } 
            set { SetValue(RevitParams.IsExecUpdatecheck_TXT, value ); } 
        }

        /// <summary>
        /// Not kept in the dictionary and not marked as a data member, so it starts at 100 for each
        /// instance and setting it does not clear IsSaved.
        /// </summary>
        public int GridSelectionChangedWaitMilliseconds { get; set; } = 100;
        
        #endregion

        /// <summary>
        /// ファイルから設定値をロードしてインスタンスを生成するコンストラクタ       
        /// </summary>
        /// <param name="mutexLockHeaderName"></param>
        /// <param name="mutexLockTimeout"></param>
        /// <param name="filePath"></param>
        public SfrAppConfig(String mutexLockHeaderName, int mutexLockTimeout, String filePath)
        {
            // Fills the settings with system defaults only. Reading the file is done by the static
            // LoadFile, which updates Application.SfrConfig, not this new instance.
            logger.Info(LogUtility.GetStartLog("mutexLockHeaderName:{0} - mutexLockTimeout:{1} - filePath:{2}" ,mutexLockHeaderName, mutexLockTimeout, filePath));

            // ファイルから取得した値をセット
            this.Initialize(new System.Runtime.Serialization.StreamingContext());
            // The mutex name parts and the path are stored after Initialize, which does not use
            // them; SaveFile needs all three.
            this.mutexLockHeaderName = mutexLockHeaderName;
            this.mutexLockTimeoutMilliSec = mutexLockTimeout;
            this.FilePath = filePath;

            logger.Info(LogUtility.GetEndLog("mutexLockHeaderName:{0} - mutexLockTimeout:{1} - filePath:{2}" ,mutexLockHeaderName, mutexLockTimeout, filePath));
        }

        /// <summary>
        /// 生成直後、およびデシリアライズ直後に実行される。
        /// ここでは管理値の初期化のみ行う
        /// </summary>
        /// <param name="context"></param>
        public void Initialize(System.Runtime.Serialization.StreamingContext context)
        {
            // The context is used only in the log lines.
            logger.Info(LogUtility.GetStartLog("StreamingContext:{0}" ,context));

            // Builds the dictionary from the built-in OptionSetting, so the keys are its property
            // names and the values their ToString text; IsSaved is then cleared even though
            // nothing was loaded.
            this.OptionSettings = convertToDictionaryFromOptionSetting(SfrAppConfig.getSystemInitializedOptionSetting());
            IsSaved = false;
            logger.Info(LogUtility.GetEndLog("StreamingContext:{0}" ,context));
        }

        /// <summary>
        /// システム共通のオプション設定情報
        /// </summary>
        /// <returns></returns>
        internal static OptionSetting getSystemInitializedOptionSetting()
        {
            logger.Info(LogUtility.GetStartLog(""));

            // Every symbol-type name comes from SfRConst and the option items from
            // GetInitialOptionItems, so each call returns a fresh object that callers can change
            // without affecting later defaults.
            var setting = new OptionSetting()
            {
                OptionItems = GetInitialOptionItems(),
                SymbolTypeNameWindowGlass = SfRConst.SymbolTypeName_窓ガラス,
                SymbolTypeNameDoor = SfRConst.SymbolTypeName_ドア,
                SymbolTypeNameOuterWall = SfRConst.SymbolTypeName_外壁,
                SymbolTypeNameRoof = SfRConst.SymbolTypeName_屋根,
                SymbolTypeNamePilotiFloor = SfRConst.SymbolTypeName_ピロティ床,
                SymbolTypeNameInnerWall = SfRConst.SymbolTypeName_内壁,
                SymbolTypeNameCeilingFloor = SfRConst.SymbolTypeName_天井_床,
                SymbolTypeNameUndergroundWall = SfRConst.SymbolTypeName_地中壁,
                SymbolTypeNameUndergroundSlab = SfRConst.SymbolTypeName_土間床,
                UserStructureDataFilePath = Application.AppDataRootDirPath,
                IsExecUpdatecheck = RevitParams.StartingUpdateChecked,
            };
            
            logger.Info(LogUtility.GetEndLog(""));
            return setting;    
        }

        /// <summary>
        /// システム共通の部位オプションリストを取得する
        /// </summary>
        /// <returns></returns>
        public static List<OptionItem> GetInitialOptionItems()
        {
            logger.Info(LogUtility.GetStartLog(""));

            List<OptionItem> optionItems = new List<OptionItem>();
            // Nine entries, one per component type, each pairing the SfRConst type name with the
            // same symbol-type default that getSystemInitializedOptionSetting uses. The piloti
            // entry uses ComponentTypes.ピロティ with the ピロティ床 names.
            optionItems.Add(new OptionItem() { ComponentType = ComponentTypes.窓ガラス, TypeName = SfRConst.ComponentTypeName_窓ガラス, SymbolTypeName = SfRConst.SymbolTypeName_窓ガラス });
            optionItems.Add(new OptionItem() { ComponentType = ComponentTypes.ドア, TypeName = SfRConst.ComponentTypeName_ドア, SymbolTypeName = SfRConst.SymbolTypeName_ドア });
            optionItems.Add(new OptionItem() { ComponentType = ComponentTypes.外壁, TypeName = SfRConst.ComponentTypeName_外壁, SymbolTypeName = SfRConst.SymbolTypeName_外壁 });
            optionItems.Add(new OptionItem() { ComponentType = ComponentTypes.屋根, TypeName = SfRConst.ComponentTypeName_屋根, SymbolTypeName = SfRConst.SymbolTypeName_屋根 });
            optionItems.Add(new OptionItem() { ComponentType = ComponentTypes.ピロティ, TypeName = SfRConst.ComponentTypeName_ピロティ床, SymbolTypeName = SfRConst.SymbolTypeName_ピロティ床 });
            optionItems.Add(new OptionItem() { ComponentType = ComponentTypes.内壁, TypeName = SfRConst.ComponentTypeName_内壁, SymbolTypeName = SfRConst.SymbolTypeName_内壁 });
            optionItems.Add(new OptionItem() { ComponentType = ComponentTypes.天井_床, TypeName = SfRConst.ComponentTypeName_天井_床, SymbolTypeName = SfRConst.SymbolTypeName_天井_床 });
            optionItems.Add(new OptionItem() { ComponentType = ComponentTypes.地中壁, TypeName = SfRConst.ComponentTypeName_地中壁, SymbolTypeName = SfRConst.SymbolTypeName_地中壁 });
            optionItems.Add(new OptionItem() { ComponentType = ComponentTypes.土間床, TypeName = SfRConst.ComponentTypeName_土間床, SymbolTypeName = SfRConst.SymbolTypeName_土間床 });

            logger.Info(LogUtility.GetEndLog(""));
            return optionItems;
        }

        public static string GetStructurePlefix(ComponentTypes componentType)
        {
            var prefix = "";

            // Looks up the symbol-type name in the shared Application.SfrConfig dictionary; the
            // indexer throws KeyNotFoundException if that key is absent. Example:
            // ComponentTypes.ドア returns the value stored under RevitParams.SymbolTypeNameDoor_TXT.
            switch (componentType)
            {
                case ComponentTypes.窓ガラス: prefix = Application.SfrConfig.OptionSettings[RevitParams.SymbolTypeNameWindowGlass_TXT]; break;
                case ComponentTypes.ドア: prefix = Application.SfrConfig.OptionSettings[RevitParams.SymbolTypeNameDoor_TXT]; break;
                case ComponentTypes.外壁: prefix = Application.SfrConfig.OptionSettings[RevitParams.SymbolTypeNameOuterWall_TXT]; break;
                case ComponentTypes.屋根: prefix = Application.SfrConfig.OptionSettings[RevitParams.SymbolTypeNameRoof_TXT]; break;
                case ComponentTypes.ピロティ: prefix = Application.SfrConfig.OptionSettings[RevitParams.SymbolTypeNamePilotiFloor_TXT]; break;
                case ComponentTypes.内壁: prefix = Application.SfrConfig.OptionSettings[RevitParams.SymbolTypeNameInnerWall_TXT]; break;
                case ComponentTypes.土間床: prefix = Application.SfrConfig.OptionSettings[RevitParams.SymbolTypeNameUndergroundSlab_TXT]; break;
                case ComponentTypes.地中壁: prefix = Application.SfrConfig.OptionSettings[RevitParams.SymbolTypeNameUndergroundWall_TXT]; break;
                case ComponentTypes.天井_床: prefix = Application.SfrConfig.OptionSettings[RevitParams.SymbolTypeNameCeilingFloor_TXT]; break;
                // Any component type without a case above gets the fixed prefix "NN-".
                default: prefix = "NN-"; break;
            }

            return prefix;
        }

        /// <summary>
        /// オプション設定値されたOption.jsonのクラスをDictionary型に格納する
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        internal static Dictionary<String, String> convertToDictionaryFromOptionSetting(OptionSetting option)
        {
            logger.Info(LogUtility.GetStartLog("OptionSetting:{0}" ,option));

            // The fallback source for properties that are null in option; a new one is built on
            // each call.
            OptionSetting initialSetting = getSystemInitializedOptionSetting();
            Dictionary<String, String> ret = new Dictionary<string, string>();

            // The keys come from the runtime type of option through reflection, so every public
            // property becomes an entry, including OptionItems.
            var propertyKeys = option?.GetType()?.GetProperties();
            
            foreach (System.Reflection.PropertyInfo property in propertyKeys)
            {
                object val = property.GetValue(option, null);

                // optionがNullのプロパティは初期化値として初期値から取得
                if (val == null)
                {
                    // Example: if SymbolTypeNameRoof is null in option, the entry gets
                    // SfRConst.SymbolTypeName_屋根 from initialSetting.
                    val = property.GetValue(initialSetting, null);
                }

                // Values are stored through ToString, so bools become "True"/"False" and a
                // collection stores its ToString text, not its items.
                var valueString = val.ToString();

                ret.Add(property.Name, valueString);

            }
            
            logger.Info(LogUtility.GetEndLog("OptionSetting:{0}" ,option));
            return ret;
        }

        
        /// <summary>
        /// ファイルから設定値をロードする
        /// </summary>
        /// <param name="mutexLockHeaderName"></param>
        /// <param name="mutexLockTimeoutMilliSec"></param>
        /// <param name="filePath"></param>
        public static void LoadFile(string mutexLockHeaderName, int mutexLockTimeoutMilliSec, String filePath)
        {
            logger.Info(LogUtility.GetStartLog("mutexLockHeaderName:{0} - mutexLockTimeout:{1} - filePath:{2}" ,mutexLockHeaderName, mutexLockTimeoutMilliSec, filePath));

            // 値をファイルから取得
            OptionSetting setting = null;
            // The mutex name is the header plus the file name without its directory, the same
            // scheme SaveFile uses, so with the same header loading and saving one file exclude
            // each other.
            var lockHandle = MutexTools.Lock(mutexLockHeaderName + Path.GetFileName(filePath), mutexLockTimeoutMilliSec);
            logger.DebugFormat("lockHandle:{0} ", lockHandle);
            // If no lock handle comes back, the file is not read and the defaults below are used.
            if (lockHandle != null)
            {
                ExceptionUtility.Try(() =>
                {
                    // A missing file leaves setting null.
                    if (File.Exists(filePath))
                    {
                        setting = EntityBase.DeserializeJsonFile<OptionSetting>(filePath);
                    }
                });
                // Unlock runs after the Try wrapper returns, outside the lambda.
                MutexTools.Unlock(lockHandle);
            }
            logger.DebugFormat("item:{0} ", setting);

            // Setting is still null here when there was no lock, no file, or no result from
            // deserialization, and the defaults are used instead.
            if (setting == null)
            {
                setting = getSystemInitializedOptionSetting();
            }

            // ファイルから取得した値をセット
            Application.SfrConfig.OptionSettings = convertToDictionaryFromOptionSetting(setting);
            

            logger.Info(LogUtility.GetEndLog("mutexLockHeaderName:{0} - mutexLockTimeout:{1} - filePath:{2}" ,mutexLockHeaderName, mutexLockTimeoutMilliSec, filePath));
        }
	
        /// <summary>
        /// ファイルに設定値を保存する
        /// </summary>
        public void SaveFile()
        {
            logger.Info(LogUtility.GetStartLog("" ));
            logger.DebugFormat("this.IsSaved:{0} ", this.IsSaved);

            // Returns early, without taking the lock, when nothing has changed since the last
            // successful save.
            if (IsSaved)
            {
                logger.Info(LogUtility.GetEndLog("" ));
                return;
            }

            // Uses the mutex name parts stored by the constructor. If no handle comes back,
            // nothing is written and IsSaved stays false, so a later call tries again.
            var lockHandle = MutexTools.Lock(mutexLockHeaderName + Path.GetFileName(FilePath), mutexLockTimeoutMilliSec);
            logger.DebugFormat("lockHandle:{0} ", lockHandle);
            if (lockHandle != null)
            {
                // 値をファイルに保存
                ExceptionUtility.Try(() =>
                {
                    // ファイルのディレクトリ生成
                    var dirName = Path.GetDirectoryName(FilePath);
                    // Creates the target directory first so that File.WriteAllText does not fail
                    // on a missing folder.
                    if (!Directory.Exists(dirName))
                    {
                        Directory.CreateDirectory(dirName);
                    }

                    // ファイル更新
                    var jsonString = EntityBase.SerializeJson(this, null);
                    // Replaces any existing file; Encoding.UTF8 makes File.WriteAllText write a
                    // byte-order mark before the JSON.
                    File.WriteAllText(FilePath, jsonString, System.Text.Encoding.UTF8);
                    // Set only after the write returns, so a failure while writing leaves the
                    // instance unsaved.
                    IsSaved = true;
                });

                MutexTools.Unlock(lockHandle);
            }
            
            logger.Info(LogUtility.GetEndLog("" ));
        }

        /// <summary>
        /// Reads the string value with a null default, so a missing key returns defaultValue.
        /// Example: stored "false" gives false, while stored "yes" makes TryParse fail and set ret
        /// to false, not to defaultValue.
        /// </summary>
        public bool GetValue(String name, bool defaultValue)
        {
            var ret = defaultValue;

            string tmpVal = GetValue(name, null);
            if (tmpVal != null)
            {
                bool.TryParse(tmpVal, out ret);
            }
            
            return ret;
        }

        public String GetValue(String name, String defaultValue)
        {
            var ret = defaultValue;
            // ContainsKey guards the indexer, and an empty-string value counts as present and is
            // returned as it is.
            if (this.OptionSettings.ContainsKey(name))
            {
                ret = this.OptionSettings[name];
            }
            return ret;
        }

        public void SetValue(String name, bool value)
        {
            // Stores "True" or "False", the form that bool.TryParse reads back in GetValue.
            SetValue(name, value.ToString());
        }

        public void SetValue(String name, String value)
        {
            // The indexer adds or overwrites, and IsSaved is cleared even when the value is
            // unchanged.
            this.OptionSettings[name] = value;
            IsSaved = false;
        }

        public void Remove(String name)
        {
            // Only an existing key clears IsSaved, and removing a missing key changes nothing.
            // After removal, the typed getter for that key returns its default again.
            if (this.OptionSettings.ContainsKey(name))
            {
                this.OptionSettings.Remove(name);
                IsSaved = false;
            }
        }
    }
}
