/*
 * Associates a maker key, used as the entity Key and as the ToString text, with its collection of
 * family-to-appliance-group maps. The collection has a private setter, and only the constructor
 * assigns it.
 */
using AlriDex.Common;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    public class GenericFamilyMap : IEntityKey<string>
    {
        public GenericFamilyMap(string makerKey, GenericFamilyApplianceGroupMapCollection familyApplianceMapCollection)
        {
            Key = makerKey;

            FamilyApplianceMapCollection = familyApplianceMapCollection;
        }

        public string Key { get; }
        public GenericFamilyApplianceGroupMapCollection FamilyApplianceMapCollection
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return Key;
        }
    }
}
