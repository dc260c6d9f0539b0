/*
 * Serializable pair of string identifiers, one for a link and one for an element, built either
 * from two strings or copied from another pair.
 */
using System.Runtime.Serialization;
using Belnedex.CommonEntity;
using Belnedex.Utilities;

namespace AlriDex.SurfaceModel
{
    [DataContract]
    public class ElementGuid
    {
        /// <summary>
        /// リンクのGUID
        /// </summary>
        [DataMember]
        public string LinkGUID { get; set; }

        /// <summary>
        /// 要素のGUID
        /// </summary>
        [DataMember]
        public string ElementGUID { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="linkGuid"></param>
        /// <param name="elementGuid"></param>
        public ElementGuid(string linkGuid, string elementGuid)
        {
            this.LinkGUID = linkGuid;
            this.ElementGUID = elementGuid;
        }

        public ElementGuid(ElementGuid id)
        {
            // A null source is tolerated: the new instance keeps both properties null instead of
            // throwing.
            if (id == null)
                return;
            this.LinkGUID = id.LinkGUID;
            this.ElementGUID = id.ElementGUID;
        }
    }
}
