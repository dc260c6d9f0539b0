/*
 * Describes one building storey for serialization. It holds its outline points, the IDs of the
 * horizontal and shade surfaces inside it, its level, its floor height and a link to the storey
 * above. Storeys compare by Level, so a list of them sorts from the lowest level to the highest.
 */
using Belnedex.CommonEntity;
using AlriDex.Geometory;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace AlriDex.SurfaceModel
{
    [DataContract]
    public class BuildingStorey : EntityUidBase, IComparable
    {
        public const string ID_PREFIX = "bldg-stry-";

        [DataMember]
        public List<string> HorizontalUpShadeSurfaceIds { get; set; } = new List<string>();

        [DataMember]
        public List<string> HorizontalDownShadeSurfaceIds { get; set; } = new List<string>();

        [DataMember]
        public List<string> VerticalShadeSurfaceIds { get; set; } = new List<string>();

        /// <summary>
        /// building storeyの外縁を定義するCartesian点群 
        /// </summary>
        [DataMember]
        public List<CartesianPoint> Pelimeter { get; set; } = new List<CartesianPoint>();

        /// <summary>
        /// このbuildingStorey内にある水平サーフェスのID一覧.         
        /// </summary>
        [DataMember]
        public List<string> HorizontalSurfaceIdList { get; set; } = new List<string>();

        [DataMember]
        public string Id { get; set; }
        [DataMember]
        public string Name { get; set; }
        /// <summary>
        /// Level = UnitVectorの始点位置
        /// (= building stoleyの提示高さからの位置)
        /// </summary>
        [DataMember]
        public double Level { get; set; }

        [DataMember]
        public double FloorHeight { get; set; }

        /// <summary>
        /// 1つ上にあるBulindingStoreyのID.最上階はnull
        /// </summary>
        [DataMember]
        public string UpperBuildingStoreyId { get; set; }

        /// <summary>
        /// 最上階か？
        /// </summary>
        [DataMember]
        public bool IsTop { get; set; } = false;

        /// <summary>
        /// Orders storeys by Level alone. With Level 3.0 against 0.0 it returns 1, the reverse
        /// returns -1, and equal levels return 0, so storeys on the same level keep no fixed order
        /// after a sort. obj must be a BuildingStorey: any other type fails the cast, and null
        /// fails when dst.Level is read.
        /// </summary>
        public int CompareTo(object obj)
        {
            var src = this;
            var dst = (BuildingStorey)obj;
            if (src.Level > dst.Level)
            {
                return 1;
            }
            else if (src.Level < dst.Level)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Storeys with a null or whitespace Name fall back to the base type's text.
        /// </summary>
        public override String ToString()
        {
            return string.IsNullOrWhiteSpace(Name) ? base.ToString() : Name;
        }



    }
}
