using Belnedex.CommonEntity;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace AlriDex.SurfaceModel
{
    [DataContract]
    internal class AnalyzeConfig
    {
        [DataMember]
        public decimal? SummerAlphaO { get; set; }
        [DataMember]
        public decimal? WinterAlphaO { get; set; }
        [DataMember]
        public decimal? SummerAlphaI { get; set; }
        [DataMember]
        public decimal? WinterAlphaI { get; set; }

        private List<string> plenumKeywordsList = new List<string>();

        public void setDefault()
        {
            var outSummer = 23;
            var inSummer = 9;

            SummerAlphaO = outSummer;
            WinterAlphaO = outSummer;
            SummerAlphaI = inSummer;
            WinterAlphaI = inSummer;
        }

    }
}
