// スタブ: Revit API (RevitAPI.dll) の Autodesk.Revit.DB.ExtensibleStorage (Schema, SchemaBuilder, Field, Entity, DataStorage,
// AccessLevel) の代わり。エンティティはフィールド名ごとの値を持ち、要素はスキーマ GUID ごとのエンティティを持ちます。
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public enum AccessLevel
    {
        Public = 1,
        Vendor = 2,
        Application = 3,
    }

    public class Field
    {
        internal Field(Schema schema, string fieldName, Type valueType)
        {
            Schema = schema;
            FieldName = fieldName;
            ValueType = valueType;
        }

        public Schema Schema { get; }

        public string FieldName { get; }

        public Type ValueType { get; }
    }

    public class Schema
    {
        private static readonly Dictionary<Guid, Schema> registered = new Dictionary<Guid, Schema>();

        private readonly List<Field> fields = new List<Field>();

        internal Schema(Guid guid)
        {
            GUID = guid;
        }

        public Guid GUID { get; }

        public string SchemaName { get; internal set; }

        public string VendorId { get; internal set; }

        public AccessLevel ReadAccessLevel { get; internal set; }

        public AccessLevel WriteAccessLevel { get; internal set; }

        public static Schema Lookup(Guid guid) => registered.TryGetValue(guid, out var schema) ? schema : null;

        public Field GetField(string fieldName) => fields.FirstOrDefault(f => f.FieldName == fieldName);

        public IList<Field> ListFields() => fields.ToList();

        internal void AddField(Field field) => fields.Add(field);

        /// <summary>同じ GUID のスキーマが登録済みならそれを返し、無ければ登録します (Revit の SchemaBuilder.Finish と同じ)。</summary>
        internal static Schema Register(Schema schema)
        {
            if (registered.TryGetValue(schema.GUID, out var existing))
            {
                return existing;
            }

            registered.Add(schema.GUID, schema);
            return schema;
        }
    }

    public class SchemaBuilder
    {
        private readonly Schema schema;

        public SchemaBuilder(Guid guid)
        {
            schema = new Schema(guid);
        }

        public SchemaBuilder SetReadAccessLevel(AccessLevel readAccessLevel)
        {
            schema.ReadAccessLevel = readAccessLevel;
            return this;
        }

        public SchemaBuilder SetWriteAccessLevel(AccessLevel writeAccessLevel)
        {
            schema.WriteAccessLevel = writeAccessLevel;
            return this;
        }

        public SchemaBuilder SetVendorId(string vendorId)
        {
            schema.VendorId = vendorId;
            return this;
        }

        public SchemaBuilder SetSchemaName(string schemaName)
        {
            schema.SchemaName = schemaName;
            return this;
        }

        public SchemaBuilder AddSimpleField(string fieldName, Type fieldType)
        {
            schema.AddField(new Field(schema, fieldName, fieldType));
            return this;
        }

        public SchemaBuilder AddArrayField(string fieldName, Type fieldType)
        {
            schema.AddField(new Field(schema, fieldName, typeof(IList<>).MakeGenericType(fieldType)));
            return this;
        }

        public SchemaBuilder AddMapField(string fieldName, Type keyType, Type valueType)
        {
            schema.AddField(new Field(schema, fieldName, typeof(IDictionary<,>).MakeGenericType(keyType, valueType)));
            return this;
        }

        public Schema Finish() => Schema.Register(schema);
    }

    public class Entity
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Entity()
        {
        }

        public Entity(Schema schema)
        {
            Schema = schema;
        }

        public Schema Schema { get; }

        public bool IsValid() => Schema != null;

        public void Set<FieldType>(Field field, FieldType value)
        {
            if (Schema == null || field == null || field.Schema.GUID != Schema.GUID)
            {
                throw new ArgumentException("The field does not belong to the schema of the entity.", nameof(field));
            }

            values[field.FieldName] = value;
        }

        public void Set<FieldType>(string fieldName, FieldType value) => Set(Schema?.GetField(fieldName), value);

        public FieldType Get<FieldType>(Field field) => Get<FieldType>(field?.FieldName);

        public FieldType Get<FieldType>(string fieldName)
        {
            if (Schema?.GetField(fieldName) == null)
            {
                throw new ArgumentException("The field does not exist in the schema of the entity.", nameof(fieldName));
            }

            if (values.TryGetValue(fieldName, out var value) && value is FieldType typed)
            {
                return typed;
            }

            // 値の無いフィールドは Revit と同じく空のコレクションを返す
            var type = typeof(FieldType);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IList<>))
            {
                return (FieldType)Activator.CreateInstance(typeof(List<>).MakeGenericType(type.GetGenericArguments()));
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IDictionary<,>))
            {
                return (FieldType)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(type.GetGenericArguments()));
            }

            return default(FieldType);
        }

        /// <summary>値を写した別のエンティティ (要素へ格納するときの写し)</summary>
        internal Entity Copy()
        {
            var copy = new Entity(Schema);
            foreach (var pair in values)
            {
                copy.values[pair.Key] = copyValue(pair.Value);
            }

            return copy;
        }

        private static object copyValue(object value)
        {
            if (value is System.Collections.IDictionary dictionary)
            {
                var copy = (System.Collections.IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(value.GetType().GetInterfaces()
                    .First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>)).GetGenericArguments()));
                foreach (System.Collections.DictionaryEntry entry in dictionary)
                {
                    copy.Add(entry.Key, entry.Value);
                }

                return copy;
            }

            if (value is System.Collections.IList list)
            {
                var copy = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(value.GetType().GetInterfaces()
                    .First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>)).GetGenericArguments()));
                foreach (var item in list)
                {
                    copy.Add(item);
                }

                return copy;
            }

            return value;
        }
    }

    public class DataStorage : Element
    {
        public static DataStorage Create(Document document)
        {
            if (!document.IsModifiable)
            {
                throw new InvalidOperationException("The document is not in a transaction.");
            }

            return new DataStorage { Document = document };
        }
    }
}
