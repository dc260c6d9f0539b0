/*
 * Models one planar building surface as a serializable data contract: its identity, component and
 * CAD type, the one or two spaces it separates, orientation and size values, a polygon loop,
 * tessellated pieces and openings. Area, the top and bottom levels, the planar edge and the base
 * points are all read from the PolyLoop, while the horizontal and vertical tests read only
 * NormalVector, and neither is recomputed from the other. The copy constructor builds a new
 * surface on a given loop, draws a fresh Id from the document and copies the attributes of a
 * source surface. ChangeComponentType also makes the referenced construction hold a detail item
 * for the new type.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using AlriDex.Geometory;
using AlriDex.Common;
using Belnedex.CommonEntity.Building;
using log4net;
using System.Linq;

namespace AlriDex.SurfaceModel
{
    /// <summary>サーフェス</summary>
    [DataContract]
    public class Surface : Belnedex.CommonEntity.EntityUidBase
    {
        /// <summary>Surfaceの文字列表現</summary>
        public override string ToString()
        {
            // Joins the CAD type text and the original description with " : ". If only one of them
            // is blank the separator is still written, e.g. "Roof : " when the description is
            // null.
            var txt1 = CadSurfaceTypeString;
            var txt2 = OriginalDescription;
            if (string.IsNullOrWhiteSpace(txt1) && string.IsNullOrWhiteSpace(txt2))
                return base.ToString();

            return txt1 + " : " + txt2;
        }

        /// <summary>ID接頭詞</summary>
        public const string ID_PREFIX = "su-";

        /// <summary>CAD部位種類:内壁</summary>
        public const string CAD_SURFACE_TYPE_INTERIORWALL = "InteriorWall";
        /// <summary>CAD部位種類:外壁</summary>
        public const string CAD_SURFACE_TYPE_EXTERIORWALL = "ExteriorWall";
        /// <summary>CAD部位種類:屋根</summary>
        public const string CAD_SURFACE_TYPE_ROOF = "Roof";
        /// <summary> CAD部位種類:内床</summary>
        public const string CAD_SURFACE_TYPE_INTERIORFLOOR = "InteriorFloor";
        /// <summary> CAD部位種類:地中の壁</summary>
        public const string CAD_SURFACE_TYPE_UNDERGROUNDWALL = "UndergroundWall";
        /// <summary> CAD部位種類:地中の床</summary>
        public const string CAD_SURFACE_TYPE_UNDERGROUNDSLAB = "UndergroundSlab";
        /// <summary> CAD部位種類:内天井</summary>
        public const string CAD_SURFACE_TYPE_CEILING = "Ceiling";
        /// <summary> CAD部位種類:地中の天井</summary>
        public const string CAD_SURFACE_TYPE_UNDERGROUNDCEILING = "UndergroundCeiling";
        /// <summary> CAD部位種類:独立柱</summary>
        public const string CAD_SURFACE_TYPE_FREESTANDINGCOLUMN = "FreestandingColumn";
        /// <summary> CAD部位種類:内柱</summary>
        public const string CAD_SURFACE_TYPE_EMBEDDEDCOLUMN = "EmbeddedColumn";
        /// <summary> CAD部位種類:庇</summary>
        public const string CAD_SURFACE_TYPE_SHADE = "Shade";
        /// <summary> CAD部位種類:フローリング</summary>
        public const string CAD_SURFACE_TYPE_RAISEDFLOOR = "RaisedFloor";
        /// <summary> CAD部位種類:コンクリート打ち続き</summary>
        public const string CAD_SURFACE_TYPE_SLABONGRADE = "SlabOnGrade";
        /// <summary> CAD部位種類:なし </summary>
        public const string CAD_SURFACE_TYPE_NONE = "None";

        /// <summary> CAD部位種類:シェードにするかエアリアにするか迷い中 </summary>
        public const string CAD_SURFACE_TYPE_AIR = "SurfaceAir";
        
        /// <summary> 水平とみなす許容勾配 左右にこの値の傾きをとる。 水平角度で45度傾斜しているときは勾配1なので許容勾配は1。</summary>
        public const double HORIZONTAL_ALLWABLE_SLOPE = 1.0;

        /// <summary> CAD部位種類 </summary>
        public enum CadSurfaceTypes
        {
            /// <summary>
            /// InteriorWall is 1 and each later member counts up by one, so Air is 10 and
            /// SlabOnGrade is 14; inserting a member in the middle shifts every later value. The
            /// member name Air differs from the text of CAD_SURFACE_TYPE_AIR.
            /// </summary>
            None = 0,
            InteriorWall = 1,
            ExteriorWall,
            Roof,
            InteriorFloor,
            Ceiling,
            FreestandingColumn,
            EmbeddedColumn,
            Shade,
            RaisedFloor,
            Air,
            UndergroundWall,
            UndergroundSlab,
            UndergroundCeiling,
            SlabOnGrade
        }

        /// <summary> 水平位置種類 </summary>
        public enum HorizontalPositionTypes
        {
            None = 0,
            Upper,
            Lower,
            // AcLoad プラグイン (011) の名前: 室の上面 (屋根・天井) と下面 (床)
            UpperSurface = Upper,
            上面 = Upper,
            Roof = Upper,
            下面 = Lower,
            Floor = Lower,
        }

        /// <summary>部位の位置 </summary>
        [DataMember]
        public CartesianPoint Corner { get; set; } = new CartesianPoint();


        /// <summary>Id</summary>
        [DataMember]
        public string Id { get; set; }

        /// <summary> 部位種類</summary>
        [DataMember]
        public Belnedex.CommonEntity.Building.ComponentTypes ComponentType { get; set; }


        /// <summary>CAD部位種類文字列 Air WallLimitLine WallBoundaryLine WallExternal Air には、シェードにするかエアリアにするか迷い中</summary>
        [DataMember]
        public string CadSurfaceTypeString { get; set; }

        /// <summary>ConstructionID 　DB上にはNOTNULLにしないこと。　</summary>
        [DataMember]
        public string ConstructionIdRef { get; set; }

        /// <summary>サーフェス名称(属性名でもないidでもない、部位の名称。梁とか柱とか)</summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>隣接空間ID 1</summary>
        [DataMember]
        public string SpaceIdRef1 { get; set; }

        /// <summary>隣接空間ID 2</summary>
        [DataMember]
        public string SpaceIdRef2 { get; set; }
        /// <summary>Azimuth</summary>
        [DataMember]
        public double Azimuth { get; set; }

        /// <summary>Tilt</summary>
        [DataMember]
        public double Tilt { get; set; }

        /// <summary>高さ</summary>
        [DataMember]
        public double Height { get; set; }

        /// <summary>幅</summary>
        [DataMember]
        public double Width { get; set; }


        /// <summary>厚さ</summary>
        [DataMember]
        public double Thickness { get; set; }

        /// <summary>法線ベクトル(外向きベクトル)</summary>
        [DataMember]
        public CartesianPoint NormalVector { get; set; }

        /// <summary>基本位置</summary>
        [DataMember]
        public CartesianPoint BaseP1 { get; set; }

        /// <summary>基本位置</summary>
        [DataMember]
        public CartesianPoint BaseP2 { get; set; }

        /// <summary>AutoCADのオブジェクトID</summary>
        [DataMember]
        public string CadObjectId { get; set; }

        /// <summary>元図形の説明</summary>
        [DataMember]
        public string OriginalDescription { get; set; }

        /// <summary>施工ガイドコード </summary>
        [DataMember]
        public string ConstructionGuid { get; set; }

        /// <summary>Openings</summary>
        [DataMember]
        public UidCollection<Opening> Openings { get; set; } = new UidCollection<Opening>();

        /// <summary>PolyLoop</summary>
        [DataMember]
        public PolyLoop PolyLoop { get; set; } = new PolyLoop();

        /// <summary>形状複雑なサーフェス</summary>
        public bool IsComplicated { get; set; }

        /// <summary>テセレーション済みポリゴンデータ</summary>
        [DataMember]
        public List<List<CartesianPoint>> TesselatedPolyLoopList { get; set; } = new List<List<CartesianPoint>>();
        /// <summary>テセレーション済みかどうか</summary>
        [DataMember]
        public bool IsTesselated { get; set; }
        /// <summary>一時的に追加された施工種類であるか</summary>
        [DataMember]
        public bool IsTempConstruction { get; set; }
        /// <summary> 水平位置を表す種別 </summary>
        [DataMember]
        public HorizontalPositionTypes HorizontalPosition { get; set; }

        /// <summary> default constructor </summary>
        public Surface() : base()
        {
        }



        /// <summary> 
        /// コピーコンストラクタ
        /// </summary>
        /// <param name="surface"></param>
        /// <param name="document"></param>
        /// <param name="loop"></param>
        public Surface(Surface surface, Document document, PolyLoop loop, string dupkeyword = "")
        {
            // The Id is "su-" plus the next number from the document's surface counter; without a
            // document it is the empty string, and the name then ends in "[]".
            Id = document != null ? ID_PREFIX + document.GetNextId(Document.IdGenerateKey.Surface).ToString() : "";
            // Gives the copy a new random GUID string, so it never shares the source's CAD object
            // id.
            CadObjectId = Guid.NewGuid().ToString();
            PolyLoop = loop;
            // Plane information is prepared before ZAxis is read, and the loop's axis becomes the
            // provisional normal.
            PolyLoop.PreparePlaneInfo();
            NormalVector = PolyLoop.ZAxis;

            // When the source has no normal, the copy keeps only its Id, CadObjectId, loop and
            // loop normal; every other member stays at its default, including a null Name and an
            // empty Openings collection.
            if (surface.NormalVector == null)
                return;

            ComponentType = surface.ComponentType;
            CadSurfaceTypeString = surface.CadSurfaceTypeString;
            ConstructionIdRef = surface.ConstructionIdRef;

            // The keyword is appended only if it is not already in the name. With the default ""
            // Contains is always true, so a non-null name is kept as is, while a null name becomes
            // "". Example: "Wall" with "-copy" becomes "Wall-copy[su-12]", and copying that again
            // gives "Wall-copy[su-12][su-13]".
            if (surface.Name == null || !surface.Name.Contains(dupkeyword))
                Name = surface.Name + dupkeyword;
            else
                Name = surface.Name;

            Name += "[" + Id + "]";

            SpaceIdRef1 = surface.SpaceIdRef1;
            SpaceIdRef2 = surface.SpaceIdRef2;
            Corner = surface.Corner;
            Azimuth = surface.Azimuth;
            Tilt = surface.Tilt;
            Width = surface.Width;
            Height = surface.Height;
            Thickness = surface.Thickness;
            // Overwrites the normal taken from the new loop, so the copy's orientation follows the
            // source surface and not the loop it was given.
            NormalVector = surface.NormalVector;
            BaseP1 = surface.BaseP1;
            BaseP2 = surface.BaseP2;
            OriginalDescription = surface.OriginalDescription;

            ConstructionGuid = surface.ConstructionGuid;

            IsTesselated = surface.IsTesselated;
            IsTempConstruction = surface.IsTempConstruction;
            // The list is assigned by reference, so the copy and the source share one tessellation
            // list, and changes made through either surface show in both.
            TesselatedPolyLoopList = surface.TesselatedPolyLoopList;

            HorizontalPosition = surface.HorizontalPosition;
            // Openings are copied through ReflectionUtility.CopyInstance rather than assigned
            // directly like the tessellation list.
            Openings = ReflectionUtility.CopyInstance<UidCollection<Opening>>(surface.Openings, true);
        }


        /// <summary> Area </summary>
        public double Area
        {
            get
            {
                // Taking the absolute value keeps the area non-negative, whatever sign
                // PolyLoop.Area has.
                return Math.Abs(PolyLoop.Area);
            }
        }

        /// <summary>最高高さ</summary>
        public double PlannarGeometoryTopLevel
        {
            get
            {
                return PolyLoop.MaxZ;
            }
        }

        /// <summary>最低高さ</summary>
        public double PlannarGeometoryBottomLevel
        {
            get
            {
                return PolyLoop.MinZ;
            }
        }






        /// <summary>Idの番号を取得する。</summary>
        public int GetIdNumber()
        {
            int result = 0;
            ExceptionUtility.Try(() =>
            {
                // Skips the three-character prefix without checking it, so "su-42" gives 42. If
                // the parse throws, result is never assigned and stays 0.
                result = int.Parse(Id.Substring(ID_PREFIX.Length));
            });
            return result;
        }


        /// <summary>地中にあるか?を調べる。</summary>
        /// <returns>地中ならtrue</returns>
        public static bool IsUnderGround(CadSurfaceTypes surfaceType)
        {
            // Only the three underground CAD types return true.
            switch (surfaceType)
            {
                case CadSurfaceTypes.UndergroundWall:
                case CadSurfaceTypes.UndergroundSlab:
                case CadSurfaceTypes.UndergroundCeiling:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary> 地中にあるか?を調べる。</summary>
        /// <returns></returns>
        public static bool IsUnderGround(ComponentTypes surfaceType)
        {
            // Only UndergroundWall and UndergroundSlab return true. The cases listed as false
            // behave the same as the default, so any other value also gives false.
            switch (surfaceType)
            {
                case ComponentTypes.Undefined:
                case ComponentTypes.Wall:
                case ComponentTypes.Roof:
                case ComponentTypes.Floor:
                case ComponentTypes.Ceiling:
                case ComponentTypes.Window:
                case ComponentTypes.RaisedFloor:
                case ComponentTypes.Door:
                    return false;
                case ComponentTypes.UndergroundWall:
                case ComponentTypes.UndergroundSlab:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>地中にあるか?を調べる。</summary>
        /// <returns>地中ならtrue</returns>
        public bool IsGround()
        {
            // Decides from ComponentType alone; CadSurfaceTypeString is not consulted.
            return Surface.IsUnderGround(ComponentType);
        }

        /// <summary>指定した空間に隣接しているかを調べる。</summary>
        /// <param name="spaceId"></param>
        /// <returns></returns>
        public bool IsNeighbourSpace(string spaceId)
        {
            // A null spaceId never matches, because Equals on a non-null string returns false for
            // null.
            if (SpaceIdRef1 != null && SpaceIdRef1.Equals(spaceId))
            {
                return true;
            }
            if (SpaceIdRef2 != null && SpaceIdRef2.Equals(spaceId))
            {
                return true;
            }
            return false;
        }

        /// <summary>空間番号を一つの文字列で返す。</summary>
        /// <param name="spaceId"></param>
        /// <returns></returns>
        public string GetNeighbourSpaceId(string spaceId)
        {
            // Returns the other reference even when it is null. Unlike OtherSideSpaceId, an
            // empty-string reference here can match an empty spaceId.
            if (SpaceIdRef1 != null && SpaceIdRef1.Equals(spaceId))
            {
                return SpaceIdRef2;
            }
            else if (SpaceIdRef2 != null && SpaceIdRef2.Equals(spaceId))
            {
                return SpaceIdRef1;
            }
            return null;
        }

        /// <summary>単位法線ベクトルが水平かどうか知らべる</summary>
        /// <param name="surface">サーフェス</param>
        /// <param name="allowableSlope">許容勾配</param>
        /// <returns></returns>
        static public bool IsHorizontal(Surface surface, double allowableSlope = Surface.HORIZONTAL_ALLWABLE_SLOPE)
        {
            if (surface == null || surface.NormalVector == null)
                return false;

            // dx is the horizontal length of the normal; the surface counts as horizontal when the
            // normal points mostly up or down. Example: the normal (0.6, 0, 0.8) gives a ratio of
            // 0.75, which is within slope 1, so it is horizontal. Only the ratio is used, so the
            // normal need not be unit length.
            var dx = Math.Sqrt(surface.NormalVector.X * surface.NormalVector.X + surface.NormalVector.Y * surface.NormalVector.Y);
            // A normal with a Z of almost 0 lies flat, which means the surface stands upright;
            // rejecting it here also prevents a division by zero.
            if (CartesianPoint.IsAlmostEqualTo(surface.NormalVector.Z, 0.0, 0.0001) == true)
                return false;

            return Math.Abs(dx / surface.NormalVector.Z) <= allowableSlope;
        }

        /// <summary>単位法線ベクトルが水平かどうか知らべる</summary>
        /// <param name="allowableSlope">許容勾配</param>
        /// <returns></returns>
        public bool IsHorizontal(double allowableSlope = Surface.HORIZONTAL_ALLWABLE_SLOPE)
        {
            return Surface.IsHorizontal(this, allowableSlope);
        }

        /// <summary>垂直かどうか知らべる</summary>
        /// <param name="surface">サーフェス</param>
        /// <param name="allowableSlope">許容勾配</param>
        /// <returns></returns>
        static public bool IsVertical(Surface surface, double allowableSlope = Surface.HORIZONTAL_ALLWABLE_SLOPE)
        {
            if (surface == null || surface.NormalVector == null)
                return false;

            // Mirrors IsHorizontal with the ratio inverted. (0.6, 0, 0.8) gives 1.33, which
            // exceeds 1, so that surface is not vertical. At exactly 45 degrees, e.g. (0.7071, 0,
            // 0.7071), the ratio is 1 and the surface passes both tests.
            var dx = Math.Sqrt(surface.NormalVector.X * surface.NormalVector.X + surface.NormalVector.Y * surface.NormalVector.Y);
            // A normal with no horizontal part points straight up or down, so the surface is flat;
            // this also prevents a division by zero.
            if (CartesianPoint.IsAlmostEqualTo(dx, 0.0, 0.0001) == true)
                return false;

            return Math.Abs(surface.NormalVector.Z / dx) <= allowableSlope;
        }

        /// <summary>垂直かどうか知らべる</summary>
        /// <param name="allowableSlope">許容勾配</param>
        /// <returns></returns>
        public bool IsVertical(double allowableSlope = Surface.HORIZONTAL_ALLWABLE_SLOPE)
        {
            return Surface.IsVertical(this, allowableSlope);
        }

        /// <summary> 平面端辺上の2点を取得する</summary>
        /// <param name="point1">平面端辺上の点1</param>
        /// <param name="point2">平面端辺上の点2</param>
        /// <returns></returns>
        public bool GetPlannerEdge(ref CartesianPoint point1, ref CartesianPoint point2)
        {
            // First collects the extreme X, Y and Z values and the paired coordinate at each
            // extreme. It then prefers an edge that lies wholly at minZ, then one wholly at maxZ,
            // and otherwise builds a segment at minZ. It always returns true; an empty loop yields
            // two points at (0, 0, 0).
            var minZ = 0.0;
            var maxZ = 0.0;

            var minX = 0.0;
            double maxX = 0.0;
            double minY = 0.0;
            double maxY = 0.0;

            double YwhenMinX = 0.0;
            double YwhenMaxX = 0.0;
            double XwhenMinY = 0.0;
            double YwhenMaxY = 0.0;
            var isFirst = true;
            foreach (var cp in PolyLoop.CartesianPoints)
            {
                // The first point seeds every extreme. YwhenMaxY holds the X coordinate of the
                // max-Y point and is used as an X value further down.
                if (isFirst)
                {
                    minX = cp.X;
                    maxX = cp.X;
                    YwhenMaxX = cp.Y;
                    YwhenMinX = cp.Y;
                    minY = cp.Y;
                    maxY = cp.Y;
                    XwhenMinY = cp.X;
                    YwhenMaxY = cp.X;
                    minZ = cp.Z;
                    maxZ = cp.Z;
                    isFirst = false;
                    continue;
                }

                // Strict comparisons keep the first point that reaches an extreme when there are
                // ties.
                if (cp.X < minX)
                {
                    minX = cp.X;
                    YwhenMinX = cp.Y;
                }

                if (maxX < cp.X)
                {
                    maxX = cp.X;
                    YwhenMaxX = cp.Y;
                }

                if (cp.Y < minY)
                {
                    minY = cp.Y;
                    XwhenMinY = cp.X;
                }

                if (maxY < cp.Y)
                {
                    maxY = cp.Y;
                    YwhenMaxY = cp.X;
                }

                if (cp.Z < minZ)
                    minZ = cp.Z;
                if (maxZ < cp.Z)
                    maxZ = cp.Z;
            }

            /*高さが一定の辺があれば、[min]、[max]に関わらずその辺をとる*/
            for (var i = 0; i < PolyLoop.CartesianPoints.Count - 1; i++)
            {
                if (PolyLoop.CartesianPoints[i].Z == minZ && PolyLoop.NextCartesianPoint(i).Z == minZ)
                {
                    point1 = PolyLoop.CartesianPoints[i];
                    point2 = PolyLoop.NextCartesianPoint(i);
                    return true;
                }
            }

            // Reached only when no bottom-level edge was found; the index stops at Count-3.
            for (var i = 0; i < PolyLoop.CartesianPoints.Count - 2; i++)
            {
                if (PolyLoop.CartesianPoints[i].Z == maxZ && PolyLoop.NextCartesianPoint(i).Z == maxZ)
                {
                    point1 = PolyLoop.CartesianPoints[i];
                    point2 = PolyLoop.NextCartesianPoint(i);
                    return true;
                }
            }

            // Both fallback points lie at minZ and span the X extremes. When every point shares
            // one X, as in a wall in the plane X=5, the Y extremes are used instead.
            if (minX != maxX)
            {
                point1 = new CartesianPoint(minX, YwhenMinX, minZ);
                point2 = new CartesianPoint(maxX, YwhenMaxX, minZ);
            }
            else
            {
                point1 = new CartesianPoint(XwhenMinY, minY, minZ);
                point2 = new CartesianPoint(YwhenMaxY, maxY, minZ);
            }
            return true;

        }

        /// <summary>反対側の空間IDを取得する。</summary>
        /// <returns>反対側の空間ID</returns>
        public string OtherSideSpaceId(string thisSideSpaceId)
        {
            // Empty references are skipped here, so an empty spaceId never matches.
            if (!string.IsNullOrEmpty(this.SpaceIdRef1) &&
                this.SpaceIdRef1.Equals(thisSideSpaceId))
            {
                return this.SpaceIdRef2;
            }
            else if (!string.IsNullOrEmpty(this.SpaceIdRef2) &&
                this.SpaceIdRef2.Equals(thisSideSpaceId))
            {
                return this.SpaceIdRef1;
            }
            return null;
        }

        /// <summary>SpaceIdRef1あるいは2いずれか入っている方を返す。</summary>
        public string GetSpaceId()
        {
            // SpaceIdRef1 wins when both are set; empty strings count as missing.
            if (!string.IsNullOrEmpty(SpaceIdRef1))
            {
                return SpaceIdRef1;
            }
            else if (!string.IsNullOrEmpty(SpaceIdRef2))
            {
                return SpaceIdRef2;
            }
            return null;
        }

        /// <summary>基本点を取得する</summary>
        public void GetBasePoints(out CartesianPoint baseP1, out CartesianPoint baseP2)
        {
            // Reads from the loop; the BaseP1 and BaseP2 properties are neither read nor updated.
            PolyLoop.GetBasePoints(out baseP1, out baseP2);
        }

        /// <summary>種類を変更する。一応施工もついでに変更する。</summary>
        public void ChangeComponentType(Document document, ComponentTypes componentType)
        {
            // The type changes even when no matching construction is found; the document must be
            // non-null.
            ComponentType = componentType;
            // Takes the first construction whose Id equals ConstructionIdRef; a null reference
            // matches only a construction whose Id is null.
            var construction = document.Constructions.FirstOrDefault(co => co.Id == ConstructionIdRef);
            if (construction == null)
                return;

            // A null list is replaced with an empty one before it is searched.
            construction.DetailItems = construction.DetailItems ?? new List<StructureDetailItem>();

            // An item is added only when none exists for this type, so repeated calls do not
            // create duplicates.
            if (!construction.DetailItems.Any(x => x.ComponentType == ComponentType))
            {
                construction.DetailItems.Add(new StructureDetailItem(document, construction, ComponentType));
            }
        }
    }



}
