/*
 * Wraps Revit Extensible Storage with one schema that has a single string-to-string map field.
 * Each SystemReferenceKey name is a key in that map, and its value is an object serialized to
 * JSON. Every instance builds the schema in its constructor. Reads fetch the map from the
 * element's entity. Writes copy the existing map, replace one key and store the whole entity
 * again, so data under other keys survives. Vendor access limits reading and writing to add-ins
 * registered with the same vendor id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using AlriDex.Common;
using log4net;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// Revitのカスタムデータ保存機能ユーティリティ。
    /// インスタンスごとにスキーマを生成
    /// </summary>
    public class CustomParameterStorage
    {
        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Members become map keys through ToString, so renaming a member leaves data stored under
        /// the old name unreachable.
        /// </summary>
        public enum SystemReferenceKey
        {
            Seacd, Brarerex, Test
        }

        /// <summary>
        /// スキーマ内のフィールド名
        /// </summary>
        private static readonly string schemaFieldName = "JsonMap";
        /// <summary>
        /// スキーマのguid
        /// </summary>
        private static readonly Guid schemaGuid = new Guid(AlriDex.Revit.Model.RevitParams.スキーマGUID);
        /// <summary>
        /// スキーマの名称
        /// </summary>
        private static readonly string schemaName = "BelnedexCustomParams";
        /// <summary>
        /// ベンダーID
        /// </summary>
        private static readonly string vendorID = "MIDERIO";
        /// <summary>
        /// 現在のスキーマ
        /// </summary>
        private Schema currentSchema;

        /// <summary>
        /// If schema creation fails, currentSchema stays null and every instance method returns
        /// false.
        /// </summary>
        public CustomParameterStorage()
        {
            CreateSchema();
        }

        /// <summary>
        /// スキーマを作成し、
        /// </summary>
        private bool CreateSchema()
        {
            // Any exception from the builder calls is handled inside ExceptionUtilities.Try, and
            // its bool result is returned. On failure, currentSchema is left unset.
            return ExceptionUtilities.Try(() =>
            {
                SchemaBuilder schemaBuilder = new SchemaBuilder(schemaGuid);
                schemaBuilder.SetReadAccessLevel(AccessLevel.Vendor);
                schemaBuilder.SetWriteAccessLevel(AccessLevel.Vendor);
                schemaBuilder.SetVendorId(vendorID);
                schemaBuilder.SetSchemaName(schemaName);

                // The map has string keys and string values; typed data is kept only as JSON text.
                schemaBuilder.AddMapField(schemaFieldName, typeof(string), typeof(string));
                currentSchema = schemaBuilder.Finish();
            });
        }

        /// <summary>
        /// 指定したKeyのデータがあるか判定
        /// </summary>
        public bool DataExists(SystemReferenceKey key, Element element)
        {
            // Only the presence of the key counts; the stored value is not parsed.
            if (currentSchema == null || element == null) return false;
            IDictionary<string, string> dataDictionary = new Dictionary<string, string>();
            if (!tryGetJsonMap(element, ref dataDictionary)) return false;
            string data = "";
            return dataDictionary.TryGetValue(key.ToString(), out data);

        }
        /// <summary>
        /// 指定したKeyのデータを取得(null許容型不可。)
        /// </summary>
        public bool TryGetData<T>(SystemReferenceKey key, Element element, ref T data)
        {
            // The ref data is assigned only when the key is found, so on false the caller's value
            // is unchanged. Errors from deserialization are not caught here.
            if (currentSchema == null || element == null) return false;
            IDictionary<string, string> dataDictionary = new Dictionary<string, string>();
            if (!tryGetJsonMap(element, ref dataDictionary)) return false;
            string dataStr = "";
            if (!dataDictionary.TryGetValue(key.ToString(), out dataStr)) return false;
            data = CommonEntity.EntityBase.DeserializeJsonString<T>(dataStr);
            return true;
        }

        /// <summary>
        /// 指定したkeyにデータを紐づけ
        /// </summary>
        public bool TrySetJsonMap<T>(SystemReferenceKey key, Element element, T data)
        {
            if (currentSchema == null || element == null) return false;
            string jsonMap = CommonEntity.EntityBase.SerializeJson(data);
            //jsonMapをDictionary化
            IDictionary<string, string> dataDictionary = new Dictionary<string, string>();
            // The stored map is copied into a new Dictionary before it is changed. Example: stored
            // {Brarerex: x} plus a Seacd write gives {Brarerex: x, Seacd: json}.
            IDictionary<string, string> dataSource = tryGetJsonMap(element, ref dataDictionary) ? new Dictionary<string, string>(dataDictionary) : new  Dictionary<string, string>();
            if (dataSource.ContainsKey(key.ToString()))
            {
                dataSource[key.ToString()] = jsonMap;
            }
            else
            {
                dataSource.Add(key.ToString(), jsonMap);
            }
            #region Revitのエンテティに設定
            //エンテティを作成
            Entity entity = new Entity(currentSchema);
            Field field = currentSchema.GetField(schemaFieldName);
            entity.Set(field, dataSource);

            // SetEntity replaces this schema's whole entity on the element. It changes the
            // document, so it needs an open Revit transaction.
            element.SetEntity(entity);
            #endregion
            return true;
        }

        /// <summary>
        /// revitの要素からjson文字列を取り出し、
        /// パースした結果がjson Dictionaryに代入される。
        /// </summary>
        private bool tryGetJsonMap(Element element, ref IDictionary<string, string> jsonMap)
        {
            var entity = element.GetEntity(currentSchema);
            // GetEntity returns an invalid entity when the element has none, so IsValid is what
            // tells absent data apart.
            if (entity == null || !entity.IsValid()) return false;
            jsonMap = entity.Get<IDictionary<string, string>>(schemaFieldName);
            return true;
        }
        /// <summary>
        /// RevitのElementに保存してあるデータの削除。
        /// 現状はカスタムパラメータの削除だけを行います
        /// </summary>
        public static bool TryDeleteCustomParameter(Element element)
        {
            // This method is static and has no built schema, so it uses Schema.Lookup instead. It
            // returns false when that schema is not loaded in the session.
            if (element == null) return false;

            logger.Info(LogUtilities.GetStartLog("Element:{0}", element));
            Schema schema = Schema.Lookup(schemaGuid);
            if (schema == null) return false;
            logger.Info(LogUtilities.GetEndLog("Element:{0}", element));
            return element.DeleteEntity(schema);
        }
    }
}
