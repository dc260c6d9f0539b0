/*
 * Describes an opening in a surface, such as a window or door, as a data contract. It holds the
 * outline, optional pre-split point lists, size, host surface reference and type. The type is
 * stored as a string and read back through OpeningType, which maps the known strings onto an enum.
 * IsGlass and Area are computed from the stored values each time rather than serialized.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using AlriDex.Geometory;
using Belnedex.CommonEntity.Building;
using Belnedex.CommonEntity;
using AlriDex.Common;
using Belnedex.Utilities;

namespace AlriDex.SurfaceModel
{
    /// <summary>
    /// 開口部。窓とか
    /// </summary>
    [DataContract]
    public class Opening : EntityUidBase
    {
        /// <summary>
        /// These are the values OpeningTypeString is expected to hold; OpeningType compares against
        /// them exactly, so a difference in case or spelling falls through to None.
        /// </summary>
        public const string OPENING_TYPES_NONE = "None";
        public const string OPENING_TYPES_OPERABLEWINDOW = "OperableWindow";
        public const string OPENING_TYPES_NONSLIDINGDOOR = "NonSlidingDoor";
        public const string OPENING_TYPES_OPERABLESKYLIGHT = "OperableSkylight";
        public const string OPENING_TYPES_FIXEDWINDOW = "FixedWindow";
        public const string OPENING_TYPES_AIR = "Air";

        /// <summary>
        /// 開放部タイプ
        /// </summary>
        [DataMember]
        public string OpeningTypeString { get; set; } = "";


        /// <summary>
        /// 多角形
        /// </summary>
        [DataMember]
        public PolyLoop PolyLoop { get; set; } = new PolyLoop();

        /// <summary>
        /// 分割済の座標値。
        /// One.cadの分割処理で分割して作成
        /// </summary>
        [DataMember]
        public List<List<AlriDex.Geometory.CartesianPoint>> TesselatedPolyLoopList { get; set; } = new List<List<CartesianPoint>>();

        public Opening()
        {
        }

        /// <summary>
        /// ウォークスルー独自GUID（Obsolete）
        /// </summary>
        [DataMember]
        public string Id { get; set; }

        /// <summary>
        /// OpeningType can return only the first six members; the remaining members have no
        /// matching string constant, so that getter never produces them.
        /// </summary>
        public enum OpeningTypes
        {
            None,
            OperableWindow,
            NonSlidingDoor,
            OperableSkylight,
            FixedWindow,
            Air,
            開口,
            建具,
            床下換気口,
            町象替気口,
            給気口,
        }

        /// <summary>
        /// Derived on every read from OpeningTypeString and has no setter, so changing the type
        /// means assigning the string.
        /// </summary>
        public OpeningTypes OpeningType
        {
            get
            {
                // A null string reads as None, the same result as an empty string or an unknown
                // value such as "Door".
                if (this.OpeningTypeString == null)
                    return OpeningTypes.None;
                switch (this.OpeningTypeString)
                {
                    case Opening.OPENING_TYPES_OPERABLEWINDOW:
                        return OpeningTypes.OperableWindow;
                    case Opening.OPENING_TYPES_NONSLIDINGDOOR:
                        return OpeningTypes.NonSlidingDoor;
                    case Opening.OPENING_TYPES_OPERABLESKYLIGHT:
                        return OpeningTypes.OperableSkylight;
                    case Opening.OPENING_TYPES_FIXEDWINDOW:
                        return OpeningTypes.FixedWindow;
                    case Opening.OPENING_TYPES_AIR:
                        return OpeningTypes.Air;
                    case Opening.OPENING_TYPES_NONE:
                    default:
                        return OpeningTypes.None;
                }
            }
        }

        /// <summary>
        /// BuildingComponentType
        /// </summary>
        [DataMember]
        public ComponentTypes ComponentType { get; set; }

        [DataMember]
        public string WindowTypeIdRef { get; set; }

        /// <summary>
        /// ResidentialSupporterの掃き出し窓、掃き出し戸の切り替えに使用
        /// </summary>
        [DataMember]
        public string ConstructionExId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// 高さ
        /// </summary>
        [DataMember]
        public double Height { get; set; }

        /// <summary>
        /// 幅
        /// </summary>
        [DataMember]
        public double Width { get; set; }

        /// <summary>
        /// CAD上のオブジェクトID
        /// </summary>
        [DataMember]
        public string CadObjectId { get; set; }

        /// <summary>
        /// 開口部ユニークID
        /// </summary>
        [DataMember]
        public string OpeningUniqueId { get; set; }

        /// <summary>
        /// 開口部をホストする面のID
        /// </summary>
        [DataMember]
        public string HostIdRef { get; set; }


        /// <summary>
        /// 開口部のオリジナルの意味付け。ResidentialSupporterの掃き出し窓、掃き出し戸など
        /// </summary>
        [DataMember]
        public string OriginalDescription { get; set; }

        /// <summary>
        /// 面積
        /// </summary>
        public double Area
        {
            // Not serialized and recomputed from the stored size on each read; for example, Height
            // 2.0 by Width 0.8 gives 1.6.
            get
            {
                return this.Height * this.Width;
            }
        }

        /// <summary>
        /// ガラスかどうか
        /// </summary>
        public bool IsGlass
        {
            get
            {
                // Fixed windows, operable skylights and operable windows count as glass; doors,
                // Air, None and every other member do not.
                switch (this.OpeningType)
                {
                    case OpeningTypes.FixedWindow:
                    case OpeningTypes.OperableSkylight:
                    case OpeningTypes.OperableWindow:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// 分割が済んで入るかどうか
        /// </summary>
        [DataMember]
        public bool IsTesselated { get; set; }

    }
}
