/*
 * Holds one window or door type as a serializable data-contract record: identity and description,
 * glass name, thermal values (U-value in W/m2K and solar heat gain), optional width and height,
 * flags, a reference element id, a construction id, a running UsedArea total and a row index. Id
 * and Name are declared with new, so access through an EntityUidBase reference reaches the base
 * members rather than these. The explicit IComparable orders instances by UsedArea alone. ToString
 * falls back to the base text when Name is blank.
 */
using Belnedex.CommonEntity;
using Belnedex.CommonEntity.Building;
using System;
using System.Runtime.Serialization;

namespace AlriDex.SurfaceModel
{
    /// <summary>デフォルトWindowType</summary>
    [DataContract]
    public class OrgWindowType : EntityUidBase, IComparable
    {
        /// <summary>Id</summary>
        [DataMember]
        public new string Id { get; set; }

        /// <summary>名称</summary>
        [DataMember]
        public new string Name { get; set; }

        /// <summary>説明</summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>ガラス名称</summary>
        [DataMember]
        public string GlassName { get; set; }

        /// <summary>熱貫流率。W/m2K</summary>
        [DataMember]
        public double UValue { get; set; }

        /// <summary>日射熱取得率</summary>
        [DataMember]
        public double SolarHeatGainCoeff { get; set; }

        /// <summary>ストラボ構造名称</summary>
        [DataMember]
        public string BrarerexStructName { get; set; }

        /// <summary>幅</summary>
        [DataMember]
        public double? Width { get; set; }

        /// <summary>高さ</summary>
        [DataMember]
        public double? Height { get; set; }

        /// <summary>主要な窓タイプであるか?</summary>
        [DataMember]
        public bool GroupMain { get; set; } = true;

        /// <summary>建具であるか</summary>
        [DataMember]
        public bool IsDoor { get; set; }

        /// <summary>RFAで定義された建具のId</summary>
        [DataMember]
        public ElementGuid OrgElemId { get; set; }



        /// <summary>ガラス種類</summary>
        [DataMember]
        public string ConstructionExId { get; set; }

        /// <summary>使用面積を積算しておく</summary>
        [DataMember]
        public double UsedArea { get; set; }

        /// <summary>所属行</summary>
        [DataMember]
        public int RowIndex { get; set; }

        /// <summary>部位種類</summary>
        [DataMember]
        public ComponentTypes ComponentType { get; set; }

        /// <summary>rowbを整列させたいので独自のを作っている。</summary>
        int IComparable.CompareTo(object obj)
        {
            // A null argument sorts before every instance, because returning 1 makes this object
            // the greater one.
            if (obj == null)
            {
                return 1;
            }
            else if (this.GetType() != obj.GetType())
            {
                // Only the exact same runtime type is accepted, so an instance of a subclass
                // throws ArgumentException even though it is an OrgWindowType.
                throw new ArgumentException("別の型とは比較できません。", "obj");
            }
            else
            {
                // Orders ascending by area, e.g. 3.5 against 12.0 gives a negative result, so 3.5
                // comes first; equal areas give 0. Being an explicit implementation, this is
                // reached only through an IComparable reference, such as a default comparer during
                // sorting.
                return UsedArea.CompareTo(((OrgWindowType)obj).UsedArea);
            }
        }


        /// <summary>OrgWindowType文字列表現</summary>
        public override string ToString()
        {
            // A Name that is whitespace only also counts as blank.
            if (string.IsNullOrWhiteSpace(Name))
                return base.ToString();

            return Name;
        }
    }


}
