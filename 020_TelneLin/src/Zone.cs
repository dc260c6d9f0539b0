/*
 * Plain serializable zone record with an ID, name, cooling and heating set points,
 * dehumidification and humidification set points, and a CAD object ID. It contains no logic of its
 * own.
 */
using Belnedex.CommonEntity;
using AlriDex.SurfaceModel;
using System.Runtime.Serialization;

namespace AlriDex.SurfaceModel
{
    [DataContract]
    public class Zone : EntityUidBase
    {
        public const string ID_PREFIX = "zone-";

        [DataMember]
        public string Id { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public double CoolingSetPoint { get; set; }
        [DataMember]
        public double HeatingSetPoint { get; set; }
        [DataMember]
        public double DehumidificationSetPoint { get; set; }
        [DataMember]
        public double HumidificationSetPoint { get; set; }
        [DataMember]
        public string CadObjectId { get; set; }
    }

}
