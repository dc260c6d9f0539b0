/*
 * Pairs a component type with the original element GUIDs behind it. The list is filled either from
 * a Construction's OrgElemIds or from a given list. ToString returns the object as JSON.
 */
using Belnedex.CommonEntity;
using Belnedex.CommonEntity.Building;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace AlriDex.SurfaceModel
{
    [DataContract]
    public class DetailItemGuid
    {
        [DataMember]
        public ComponentTypes ComponentType { get; set; }

        [DataMember]
        public List<ElementGuid> OrgElemIds { get; set; } = new List<ElementGuid>();

        public DetailItemGuid()
        {

        }

        /// <summary>
        /// A null construction leaves ComponentType at its default and the list empty.
        /// </summary>
        public DetailItemGuid(ComponentTypes componentType, Construction construction)
        {
            if (construction == null) { return; }
            ComponentType = componentType;
            OrgElemIds = OrgElemIds ?? new List<ElementGuid>();
            OrgElemIds.AddRange(construction.OrgElemIds);
        }
        /// <summary>
        /// A null elemIdList makes AddRange throw ArgumentNullException.
        /// </summary>
        public DetailItemGuid(ComponentTypes componentType, List<ElementGuid> elemIdList)
        {
            ComponentType = componentType;
            OrgElemIds = OrgElemIds ?? new List<ElementGuid>();
            OrgElemIds.AddRange(elemIdList);
        }

        public override string ToString()
        {
            return EntityBase.SerializeJson(this);
        }
    }

}
