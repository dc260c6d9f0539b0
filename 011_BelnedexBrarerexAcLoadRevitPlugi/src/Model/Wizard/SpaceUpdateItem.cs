/*
 * Records change flags for one space, keyed by its CadObjectId: new, deleted, name, condition and
 * structure-area updates. All flags start false. The Space constructor copies only the id, and a
 * null space leaves the id null.
 */
using AlriDex.SurfaceModel;
using System;


namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard
{
    /// <summary>
    /// Space変更差分反映クラス
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class SpaceUpdateItem
    {
        [System.Runtime.Serialization.DataMember]
        public String CadObjectId { get; set; }

        [System.Runtime.Serialization.DataMember]
        public Boolean IsNew { get; set; }

        [System.Runtime.Serialization.DataMember]
        public Boolean IsDeleted { get; set; }

        /// <summary>
        /// These three flags are virtual, so a subclass can compute them instead of storing them.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public virtual Boolean IsNameUpdate { get; set; }

        [System.Runtime.Serialization.DataMember]
        public virtual Boolean IsConditionUpdate { get; set; }

        [System.Runtime.Serialization.DataMember]
        public virtual Boolean IsStructureAreaUpdate { get; set; }

        public SpaceUpdateItem()
        {
        }

        public SpaceUpdateItem(Space space)
        {
            this.CadObjectId = space?.CadObjectId;
        }
    }
}
