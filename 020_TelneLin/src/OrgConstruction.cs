/*
 * Holds an original construction record for serialization: ID, name, Description, U-value,
 * material list and component type. ConstructionExId carries the element GUIDs as serialized text,
 * which the Construction constructor deserializes. Records sort by Name.
 */
using Belnedex.CommonEntity;
using Belnedex.CommonEntity.Building;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using AlriDex.Common;
using log4net;

namespace AlriDex.SurfaceModel
{
    [DataContract]
    public class OrgConstruction : EntityUidBase, ICloneable, IComparable
    {
        public enum RevitStructureType
        {
            None = 0,
            Window = 1,
            ExteriorWall = 2,
            Roof = 3,
            Pilotis = 4,
            InteriorWall = 5,
            InnerFloor = 6,
            GroundWall = 7,
            GroundFloor = 8
        }

        [DataMember]
        public string Id { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Description { get; set; }//= OrgElemIds, 部位番号(ユニークキー)

        [DataMember]
        public double UValue { get; set; }

        /// <summary>
        /// 部位番号のリスト:部位番号(ユニークキー)
        /// </summary>
        [DataMember]
        public string ConstructionExId { get; set; }

        /// <summary>
        /// この部位を構成する材料リスト
        /// </summary>

        [DataMember]
        public List<Material> Materials { get; set; } = new List<Material>();

        [DataMember]
        public ComponentTypes ComponentType { get; set; } = ComponentTypes.None;




        /// <summary>
        /// Shallow copy: the clone shares the same Materials list.
        /// </summary>
        public virtual Object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Reachable only through IComparable, for example when sorting. A null obj sorts after
        /// this instance. Any other runtime type throws, including a subclass. Names compare with
        /// culture-sensitive string.Compare, where a null Name sorts before any non-null one.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            if (null == obj)
            {
                return 1;
            }
            if (GetType() != obj.GetType())
            {
                throw new System.ArgumentException("別の型とは比較できません。", "obj");
            }
            return string.Compare(Name, ((OrgConstruction)obj).Name);
        }

        #region ToString
        public override String ToString()
        {
            return string.IsNullOrWhiteSpace(Name) ? base.ToString() : Name;
        }
        #endregion


    }
}
