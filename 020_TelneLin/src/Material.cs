/*
 * Data contract for one material layer: a name, an optional number in a material master, a
 * thickness, and optional thermal resistance and conductivity values. When a document is given,
 * the id comes from that document's material counter.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace AlriDex.SurfaceModel
{
    /// <summary>
    /// 材料
    /// </summary>
    [DataContract]
    public class Material
    {
        public const string ID_PREFIX = "mat-";

        public Material()
        {
        }

        public Material(Document doc, string name, int? masterMaterialNo, double? conductivity, double? rValue)
        {
            // Without a document the object is left unset, so Id, Name and the optional values
            // stay null and Thickness stays 0.
            if (doc == null)
                return;
            // The id is the prefix followed by the document's next material number, so a value of
            // 7 gives "mat-7".
            Id = ID_PREFIX + doc.GetNextId(Document.IdGenerateKey.Material);
            Name = name;
            MasterMaterialNo = masterMaterialNo;
            // Conductivity and RValue are assigned only when supplied, so an omitted value stays
            // null; the constructor never sets Thickness.
            if (conductivity != null)
                Conductivity = conductivity.Value;
            if (rValue != null)
                RValue = rValue.Value;
        }

        /// <summary>
        /// ウォークスルー独自GUID（Obsolete）
        /// </summary>
        [DataMember]
        public string Id { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// 材料マスタ内の材料No
        /// </summary>
        [DataMember]
        public int? MasterMaterialNo { get; set; }

        /// <summary>
        /// 厚さ
        /// </summary>
        [DataMember]
        public double Thickness { get; set; }

        /// <summary>
        /// 熱抵抗値
        /// </summary>
        [DataMember]
        public double? RValue { get; set; }

        /// <summary>
        /// 熱伝導率
        /// </summary>
        [DataMember]
        public double? Conductivity { get; set; }
    }
}
