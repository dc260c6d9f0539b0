/*
 * Stores typed data on Revit elements through Extensible Storage. Each element carries an entity
 * under a fixed map schema whose string-to-string map is keyed by SystemReferenceKey names. A
 * value is either JSON, possibly base64-compressed, or a GUID string that points to a DataStorage
 * element holding the payload as UTF-8 bytes under a byte-array schema built from that GUID. The
 * constructor builds the map schema once, TrySetData writes the GUID reference and the payload,
 * TryGetData follows the reference back, and TryClearData removes the key. The writing methods
 * change the document, so they need an open Revit transaction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Belnedex.CommonEntity;
using Belnedex.Brarerex.AcLoad.Revit.UserMapping;
using AlriDex.Common;
using AlriDex.Geometory;
using AlriDex.Revit;
using AlriDex.Revit.Model;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.CustomParams
{

    public class CustomParamStorage
    {
        /// <summary>
        /// ログ用オブジェクト
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// SchemaのGUID(固定)
        /// </summary>
        private Guid? schemaGuid { get; }  = new Guid(RevitParams.スキーマGuid);
        /// <summary>
        /// GUID of the byte-array schema that holds the payload. TrySetData uses it for every key,
        /// so all keys written through it share one stored payload, and the last write is what any
        /// of them reads back.
        /// </summary>
        private Guid brarerexGuid { get; } = new Guid(RevitParams.Brarerex_スキーマGuid);

        /// <summary>
        /// スキーマ名
        /// </summary>
        private string schemaName { get; } = "BelnedexCustomParams";

        /// <summary>
        /// ベンダーID
        /// </summary>
        private string vendorID { get; } = "VENDORID";

        /// <summary>
        /// 生成されたスキーマ
        /// </summary>
        private Schema currentSchema;

        /// <summary>
        /// スキーマのフィールド名(DictionaryをJson化)
        /// </summary>
        private string schemaFieldName = "JsonMap";

        /// <summary>
        /// Name of the byte-array field in schemas built by tryCreateGetSchema; it holds the UTF-8
        /// bytes of the compressed payload.
        /// </summary>
        private string schemaArrayFieldName = "ArrayData";

        /// <summary>
        /// キー
        /// </summary>
        public enum SystemReferenceKey
        {
            /// <summary>
            /// Keys are stored in the map by their names through ToString, not by their numbers, so
            /// renaming a member orphans data already saved under the old name.
            /// </summary>
            Seacd = 0,
            Brarerex = 1,
            Test = 2,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CustomParamStorage()
        {
            logger.Debug(LogUtility.GetStartLog());

            // スキーマが作成できなければ作成する
            canCreateSchema();

            logger.Debug(LogUtility.GetEndLog());
        }

        /// <summary>
        /// スキーマ取得してない場合取得処理
        /// </summary>
        /// <returns></returns>
        private bool canCreateSchema()
        {
            // The result of ExceptionUtility.Try is returned but the constructor ignores it. If
            // building fails, currentSchema stays null, and IsExistsData, TryGetData, TrySetData
            // and TryClearData all return false.
            return ExceptionUtility.Try(() =>
            {
                // スキーマを生成して保持

                SchemaBuilder schemaBuilder = new SchemaBuilder((Guid)schemaGuid);
                schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
                schemaBuilder.SetWriteAccessLevel(AccessLevel.Public);

                // ベンダーIDの指定
                schemaBuilder.SetVendorId(vendorID);

                // スキーマ名の指定
                schemaBuilder.SetSchemaName(schemaName);

                // フィールドの登録をする
                schemaBuilder.AddMapField(schemaFieldName, typeof(string), typeof(string));

                // SchemaBuilderからスキーマを生み出す
                currentSchema = schemaBuilder.Finish();
            });
        }

        /// <summary>
        /// Builds a schema with the shared vendor ID and name but a single byte-array field, for
        /// whatever GUID is passed. On failure the out schema is set to null and the result of
        /// ExceptionUtility.Try is returned.
        /// </summary>
        private bool tryCreateGetSchema(Guid guid, ref Schema schema)
        {
            Schema resultSchema = null;

            var ret = ExceptionUtility.Try(() =>
            {
                // スキーマを生成して保持

                SchemaBuilder schemaBuilder = new SchemaBuilder(guid);
                schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
                schemaBuilder.SetWriteAccessLevel(AccessLevel.Public);

                // ベンダーIDの指定
                schemaBuilder.SetVendorId(vendorID);

                // スキーマ名の指定
                schemaBuilder.SetSchemaName(schemaName);

                // フィールドの登録をする
                schemaBuilder.AddArrayField(schemaArrayFieldName, typeof(byte));

                // SchemaBuilderからスキーマを生み出す
                resultSchema = schemaBuilder.Finish();
            });

            schema = resultSchema;

            return ret;
        }

        public bool IsExistsData(SystemReferenceKey key, Element element)
        {
            // True only when the key's name is in the map found on the element or, failing that,
            // on a DataStorage; the value is not checked, so a GUID reference whose payload is
            // missing still counts.
            if(currentSchema == null || element == null)
            {
                return false;
            }

            IDictionary<string, string> jsonMap = new Dictionary<string, string>();

            if(!tryGetJsonMap(element, ref jsonMap))
            {
                return false;
            }

            string value = "";

            return jsonMap.TryGetValue(key.ToString(), out value);
        }

        /// <summary>
        /// エンティティの取得処理 キー指定でデータを取得し指定クラスでデシリアライズする
        /// </summary>
        /// <typeparam name="T">取得対象クラス型</typeparam>
        /// <param name="key">キー値</param>
        /// <param name="element">対象Element</param>
        /// <param name="data">取得したデータ</param>
        /// <returns></returns>
        public bool TryGetData<T>(SystemReferenceKey key, Element element, ref T data)
        {
            if (currentSchema == null || element == null)
            {
                return false;
            }

            IDictionary<string, string> jsonMap = new Dictionary<string, string>();

            if(!tryGetJsonMap(element, ref jsonMap))
            {
                return false;
            }

            string json = "";

            if(!jsonMap.TryGetValue(key.ToString(), out json))
            {
                return false;
            }

            Guid tempGuid;
            // A GUID value is a reference: the payload is loaded from the DataStorage whose
            // byte-array schema has that GUID, and if no payload is found the whole read fails.
            if (Guid.TryParse(json, out tempGuid))
            {
                if (!TryGetDataStorageData(tempGuid, element, ref json))
                {
                    return false;
                }
            }

            string tempJson = "";
            // Decompression is tried before deserializing, and a value that is not
            // base64-compressed is treated as plain JSON.
            if(StringUtility.TryStringFromBase64Comp(json, ref tempJson))
            {
                data = EntityBase.DeserializeJsonString<T>(tempJson);
            }
            else
            {
                data = EntityBase.DeserializeJsonString<T>(json);
            }
            // Once deserialization returns, the result is true whatever object it produced.
            return true;
        }

        private bool tryGetJsonMap(Element element, ref IDictionary<string, string> jsonMap)
        {
            if(currentSchema == null || element == null)
            {
                return false;
            }

            // The element's own entity wins, and a DataStorage copy of the map is read only when
            // the element has none.
            Entity entity = element.GetEntity(currentSchema);

            if(entity == null || !entity.IsValid())
            {
                // getDataStorage returns the first DataStorage in the document with a valid entity
                // for the schema, so every element of the document shares this fallback map.
                DataStorage dataStorage = getDataStorage(element?.Document, currentSchema);

                if(dataStorage == null)
                {
                    return false;
                }

                Entity dataStorageEntity = dataStorage.GetEntity(currentSchema);

                if(dataStorageEntity == null || !dataStorageEntity.IsValid())
                {
                    return false;
                }

                entity = dataStorageEntity;
            }

            // JsonMapを取得
            jsonMap = entity.Get<IDictionary<string, string>>(schemaFieldName);

            return true;
        }

        public bool TryGetDataStorageData(Guid guid, Element element, ref string data)
        {
            Schema tempSchema = null;

            // The byte-array schema is rebuilt from the GUID on every call, and a failure to build
            // it makes the read fail.
            if(element == null || !tryCreateGetSchema(guid, ref tempSchema) || tempSchema == null)
            {
                return false;
            }

            DataStorage dataStorage = null;

            dataStorage = getDataStorage(element?.Document, tempSchema);

            if (dataStorage == null)
            {
                return false;
            }

            Entity dataStorageEntity = dataStorage.GetEntity(tempSchema);

            if(dataStorageEntity == null || !dataStorageEntity.IsValid())
            {
                return false;
            }

            // The stored bytes are the UTF-8 text of the base64-compressed JSON, so decoding them
            // and calling StringFromBase64Comp returns the JSON that TrySetData serialized.
            List<byte> list = new List<byte>(dataStorageEntity.Get<IList<byte>>(schemaArrayFieldName));

            string temp = Encoding.UTF8.GetString(list.ToArray());

            data = StringUtility.StringFromBase64Comp(temp);

            // An empty decompressed payload counts as no data.
            return !string.IsNullOrEmpty(data);
        }

        /// <summary>
        /// エンティティの設定を行う 指定クラスをJson化しDataStorageに格納し、その参照をmapに格納
        /// </summary>
        /// <typeparam name="T">格納するクラス</typeparam>
        /// <param name="key">キー値</param>
        /// <param name="element">対象Element</param>
        /// <param name="data">格納する値</param>
        /// <returns></returns>
        public bool TrySetData<T>(SystemReferenceKey key, Element element, T data)
        {
            if(currentSchema == null || element == null)
            {
                return false;
            }

            IDictionary<string, string> jsonMap = new Dictionary<string, string>();

            // The existing map is copied into a new dictionary, or an empty one is used when none
            // can be read, so other keys already on the element are kept.
            IDictionary<string, string> tempJsonMap = tryGetJsonMap(element, ref jsonMap) ?
                new Dictionary<string, string>(jsonMap) : new Dictionary<string, string>();

            // The element's map is updated before the payload is written, so a false result from
            // trySetDataStorage does not undo the new reference.
            trySetJsonMap(key, element, tempJsonMap, brarerexGuid.ToString());

            // Only the GUID string goes into the map; the serialized data goes to the DataStorage.
            string temp = data.SerializeJson();

            return trySetDataStorage(brarerexGuid, element?.Document, temp);
        }

        private void trySetJsonMap(SystemReferenceKey key, Element element, IDictionary<string, string> jsonMap, string data)
        {
            // 指定したキーのデータをJsonMapに上書き
            jsonMap[key.ToString()] = data;

            // Entityを作成の上、JsonMapの値を格納する
            Entity entity = new Entity(currentSchema);
            Field field = currentSchema.GetField(schemaFieldName);
            // Set replaces the whole map field, so jsonMap must already contain every key that
            // should remain.
            entity.Set(field, jsonMap);

            // 対象Elementにセットする
            element.SetEntity(entity);
            // After the element gets its own map, any DataStorage copy is removed so the fallback
            // in tryGetJsonMap no longer finds an older map. Only the first matching DataStorage
            // is found and cleared.
            getDataStorage(element?.Document, currentSchema)?.DeleteEntity(currentSchema);
        }

        private bool trySetDataStorage(Guid guid, Document document, string data)
        {
            Schema tempSchema = null;

            DataStorage dataStorage = null;

            // tryGetDataStorage creates a DataStorage when none carries this schema yet, so the
            // first write adds a new element to the document.
            if (!tryCreateGetSchema(guid, ref tempSchema) || !tryGetDataStorage(document, tempSchema, ref dataStorage))
            {
                return false;
            }

            string tempData = "";
            StringUtility.TryBase64FromStringComp(data, ref tempData);

            // The JSON is base64-compressed and then encoded as UTF-8 bytes, the reverse of the
            // steps in TryGetDataStorageData.
            byte[] bytes = Encoding.UTF8.GetBytes(tempData);

            // Entityを作成の上、データの値を格納する
            Entity entity = new Entity(tempSchema);
            Field field = tempSchema.GetField(schemaArrayFieldName);
            entity.Set<IList<byte>>(field, bytes);
            // SetEntity replaces any earlier entity of this schema on the DataStorage, so the
            // previous payload is overwritten.
            dataStorage.SetEntity(entity);

            return true;
        }

        /// <summary>
        /// エンティティのデータをクリアする
        /// </summary>
        /// <param name="key">キー値</param>
        /// <param name="element">対象Element</param>
        /// <returns></returns>
        public bool TryClearData(SystemReferenceKey key, Element element)
        {
            if (currentSchema == null || element == null)
            {
                return false;
            }

            // The key is removed from the element's map first; the DataStorage steps below run
            // whether or not the key was present.
            clearJsonMap(key, element);

            Schema tempSchema = null;

            DataStorage dataStorage = null;

            tryCreateGetSchema(brarerexGuid, ref tempSchema);

            // tryGetDataStorage creates a DataStorage if none carries the byte-array schema, so
            // clearing can add an element to the document.
            tryGetDataStorage(element?.Document, tempSchema, ref dataStorage);
                            
            // Only the map-schema entity is deleted from that DataStorage; the byte-array payload
            // under brarerexGuid stays in place.
            dataStorage?.DeleteEntity(currentSchema);


            // True is returned whatever the steps above did.
            return true;
        }

        private void clearJsonMap(SystemReferenceKey key, Element element)
        {
            if (currentSchema == null)
            {
                return;
            }

            // The document-level map copy is dropped before the element's map is edited, as in
            // trySetJsonMap.
            getDataStorage(element?.Document, currentSchema)?.DeleteEntity(currentSchema);

            Entity entity = element.GetEntity(currentSchema);

            IDictionary<string, string> jsonMap = new Dictionary<string, string>();

            if (entity != null && entity.IsValid())
            {
                // JsonMapを取得
                jsonMap = entity.Get<IDictionary<string, string>>(schemaFieldName);
            }
            else
            {
                // With no valid entity, an empty map is written, so the element ends up with a map
                // entity even if it had none before.
                entity = new Entity(currentSchema);
            }

            // 指定したキーのデータをJsonMapから削除
            if (jsonMap.ContainsKey(key.ToString()))
            {
                jsonMap.Remove(key.ToString());
            }

            Field field = currentSchema.GetField(schemaFieldName);

            // Entityを作成の上、JsonMapの値を格納する
            entity.Set(field, jsonMap);

            // 対象Elementにセットする
            element.SetEntity(entity);
        }

        private DataStorage getDataStorage(Document document, Schema schema)
        {
            if(schema == null)
            {
                return null;
            }

            // Every DataStorage in the document is scanned on each call, and the first one in
            // collector order with a valid entity for the schema is returned; later matches are
            // ignored.
            List<DataStorage> list = new FilteredElementCollector(document).OfClass(typeof(DataStorage)).OfType<DataStorage>().ToList();

            foreach (var dataStorage in list)
            {
                Entity dataStorageEntity = dataStorage.GetEntity(schema);
                if (dataStorageEntity != null && dataStorageEntity.IsValid())
                {
                    return dataStorage;
                }
            }

            return null;
        }

        private bool tryGetDataStorage(Document document, Schema schema, ref DataStorage dataStorage)
        {
            dataStorage = getDataStorage(document, schema);

            if (dataStorage == null)
            {
                // レポジトリの生成　無かったら作成
                dataStorage = DataStorage.Create(document);
            }

            // Always true, because a missing DataStorage is created rather than reported.
            return true;
        }
    }
}
