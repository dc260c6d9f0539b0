/*
 * A data contract holding the Guids of an appliance, its floor and its room. It is stored as a
 * JSON string on a Revit element. GetApplianceParameter reads that string through
 * CustomParameterUtilities and deserializes it; a blank string or any thrown exception yields
 * null.
 */
using System;
using Autodesk.Revit.DB;
using AlriDex.Common;
using log4net;
using System.Runtime.Serialization;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    [Serializable]
    [DataContract]
    public class ApplianceCustomParameter
    {
        [DataMember]
        public Guid? ApplianceUid { get; set; }

        [DataMember]
        public Guid? InstalledFloorUid { get; set; }

        [DataMember]
        public Guid? InstalledRoomUid { get; set; }

        public ApplianceCustomParameter() { }
        public ApplianceCustomParameter(Guid? appUid, Guid? floorUid, Guid? roomUid)
        {
            ApplianceUid = appUid;
            InstalledFloorUid = floorUid;
            InstalledRoomUid = roomUid;
        }

        public static ApplianceCustomParameter GetApplianceParameter(Element element)
        {
            ApplianceCustomParameter parameter = null;
            // If the lambda throws before the assignment, parameter stays null and null is
            // returned.
            ExceptionUtilities.Try(() =>
            {
                var jsonStr = CustomParameterUtilities.GetEntityStringKey(element);

                if (String.IsNullOrWhiteSpace(jsonStr)) return;
                parameter = CommonEntity.EntityBase.DeserializeJsonString<ApplianceCustomParameter>(jsonStr);
            });
            return parameter;
        }

        /// <summary>
        /// Returns Guid.Empty when there is no parameter or ApplianceUid is null, so callers cannot
        /// tell a missing value from an empty Guid.
        /// </summary>
        public static Guid GetApplianceUid(Element element) { return GetApplianceParameter(element)?.ApplianceUid ?? default(Guid); }
    }
}
