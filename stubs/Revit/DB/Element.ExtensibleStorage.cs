// スタブ: Revit API (RevitAPI.dll) の Element の拡張ストレージ (GetEntity, SetEntity, DeleteEntity) と GetTypeId, LevelId の代わり。
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        private readonly Dictionary<Guid, Entity> entities = new Dictionary<Guid, Entity>();

        /// <summary>要素の型の Id (型を持たない要素は InvalidElementId)</summary>
        public ElementId TypeId { get; set; } = ElementId.InvalidElementId;

        public ElementId GetTypeId() => TypeId;

        /// <summary>要素が属するレベルの Id (レベルに属さない要素は InvalidElementId)</summary>
        public ElementId LevelId { get; set; } = ElementId.InvalidElementId;

        /// <summary>スキーマのエンティティの写しを返します。無ければ無効なエンティティを返します。</summary>
        public Entity GetEntity(Schema schema)
        {
            return entities.TryGetValue(schema.GUID, out var entity) ? entity.Copy() : new Entity();
        }

        public void SetEntity(Entity entity)
        {
            if (entity == null || !entity.IsValid())
            {
                throw new ArgumentException("The entity is not valid.", nameof(entity));
            }

            if (Document != null && !Document.IsModifiable)
            {
                throw new InvalidOperationException("The document is not in a transaction.");
            }

            entities[entity.Schema.GUID] = entity.Copy();
        }

        public bool DeleteEntity(Schema schema)
        {
            if (Document != null && !Document.IsModifiable)
            {
                throw new InvalidOperationException("The document is not in a transaction.");
            }

            return entities.Remove(schema.GUID);
        }
    }
}
