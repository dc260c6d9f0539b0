/*
 * Holds a building surface model: storeys, spaces, surfaces, constructions, window types and
 * zones, together with the options and project text that are marked for DataContract
 * serialization. Ids are handed out per kind from an in-memory counter table. ResetId rebuilds
 * that table from the ids already present by stripping the text prefixes held in IdGenerateKeyStr.
 * Other members classify surfaces (component type, an underground test against the piloti height,
 * compass direction), total the used area per construction and window type, and prune
 * constructions whose area or detail items are not referenced. RemoveUnusedConstruction removes by
 * UsedArea, which CalculateUsedArea recomputes, so calling that first makes the pruning reflect
 * the current surfaces. RemoveSurface unlinks a surface id from every storey, space and perimeter
 * segment list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Belnedex.CommonEntity;
using Belnedex.CommonEntity.Building;
using Belnedex.Utilities;
using AlriDex.Common;
using AlriDex.Geometory;
using log4net;

namespace AlriDex.SurfaceModel
{
    /// <summary>
    /// Only members marked DataMember are serialized, so the id counters, logger and cached air
    /// material are not. DataContractSerializer skips constructors and initializers, which can
    /// leave nextIdList null after loading; ResetId copes with that case.
    /// </summary>
    [DataContract()]
    public class Document
    {
        /// <summary>
        /// 取得・設定 ピロティ高さ(CAD単位)
        /// </summary>
        [DataMember()]
        public double PilotiHeight { get; set; }

        /// <summary>
        /// 取得・設定 除外面積
        /// </summary>
        [DataMember()]
        public double IgnoreAreaLimit { get; set; }

        /// <summary>
        /// 取得・設定 内部部位の出力
        /// </summary>
        [DataMember()]
        public bool OutputInner { get; set; }

        /// <summary>
        /// 取得・設定 内部は除外
        /// </summary>
        [DataMember()]
        public bool IgnoreInner { get; set; }

        /// <summary>
        /// 取得・設定 空調区画が隣接する面は除外
        /// </summary>
        [DataMember()]
        public bool IgnoreBothSideACed { get; set; }

        /// <summary>
        /// 取得・設定 ドアの出力
        /// </summary>
        [DataMember()]
        public bool OutputDoor { get; set; }

        /// <summary>
        /// 取得・設定 ドアは除外
        /// </summary>
        [DataMember()]
        public bool IgnoreDoor { get; set; }

        /// <summary>
        /// Passed to every ExceptionManager.Try call below, so failures are logged against this
        /// class.
        /// </summary>
        private ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().ReflectedType);
        /// <summary>
        /// Maps each id kind to the number GetNextId will return next for it.
        /// </summary>
        private Dictionary<IdGenerateKey, int> nextIdList { get; set; } = new Dictionary<IdGenerateKey, int>();

        [DataMember()]
        public UidCollection<BuildingStorey> BuildingStoreys { get; set; } = new UidCollection<BuildingStorey>();

        [DataMember()]
        public UidCollection<Space> Spaces { get; set; } = new UidCollection<Space>();

        /// <summary>
        /// Nothing in this class reads or writes this collection beyond its initializer.
        /// </summary>
        [DataMember()]
        public UidCollection<Surface> RawSurfaces { get; set; } = new UidCollection<Surface>();

        /// <summary>
        /// The surface set that area totals, detail-item lookups, component-type pruning and
        /// RemoveSurface all search, matching by Id or Uid.
        /// </summary>
        [DataMember()]
        public UidCollection<Surface> AllSurfaces { get; set; } = new UidCollection<Surface>();

        /// <summary>
        /// Holds surface Uids rather than Ids; RemoveSurface drops an entry when its surface is
        /// deleted.
        /// </summary>
        [DataMember()]
        public List<Guid> ShadeSurfaceUids { get; set; } = new List<Guid>();

        [DataMember()]
        public UidCollection<Construction> Constructions { get; set; } = new UidCollection<Construction>();

        /// <summary>
        /// Its ids, with the "cons-" prefix, feed the shared Construction counter in ResetId.
        /// </summary>
        [DataMember()]
        public UidCollection<OrgConstruction> OrgConstructions { get; set; } = new UidCollection<OrgConstruction>();

        /// <summary>
        /// Ids here carry "opn-" but also feed the Construction counter. UsedArea is totalled by
        /// CalculateUsedArea, and door types left at zero area are deleted.
        /// </summary>
        [DataMember()]
        public UidCollection<OrgWindowType> OrgWindowTypes { get; set; } = new UidCollection<OrgWindowType>();        

        [DataMember()]
        public UidCollection<Zone> Zones { get; set; } = new UidCollection<Zone>();

        [DataMember()]
        public string ProjectName { get; set; } = "";

        [DataMember()]
        public string BuildingName { get; set; } = "";

        [DataMember()]
        public string AuthorName { get; set; } = "";

        [DataMember()]
        public string ProjectAddress { get; set; } = "";

        /// <summary>
        /// 非密閉中空層の名称
        /// </summary>
        public const string AirName = "非密閉中空層";

        /// <summary>
        /// 非密閉中空層の材料ID
        /// </summary>
        public const int AirId = 63;

        /// <summary>
        /// 非密閉中空層の比抵抗値
        /// </summary>
        public const double AirResistivityValue = 0.07;

        /// <summary>
        /// 非密閉中空層のの構造体
        /// </summary>
        private Material materialAirLayer;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Document()
        {
            // With no entries, the first GetNextId call for any kind returns 1.
            nextIdList.Clear();
        }

        #region IdCreate

        /// <summary> 
        /// 取得・設定 次のID
        /// </summary>
        public int GetNextId(IdGenerateKey genKey)
        {
            // Returns the stored number and then increments it, e.g. a stored 5 returns 5 and
            // leaves 6.
            if (nextIdList.ContainsKey(genKey))
            {
                return nextIdList[genKey]++;
            }
            // A kind's first request stores 2 and returns 1, so numbering starts at 1 without a
            // separate seed.
            nextIdList.Add(genKey, 2);
            return 1;
        }

        /// <summary>
        /// 文書IDを受け取って登録する
        /// </summary>
        public void SetId(IdGenerateKey genKey, int id)
        {
            // The counter is only ever raised, never lowered. With 5 stored, SetId(key, 3) keeps
            // 5, while SetId(key, 8) stores 8, so the next GetNextId returns 8.
            if (nextIdList.ContainsKey(genKey))
            {
                if (nextIdList[genKey] < id)
                {
                    nextIdList[genKey] = id;
                }
            }
            else
            {
                // An unseen kind takes the given id as its next value.
                nextIdList.Add(genKey, id);
            }
        }

        /// <summary> 
        /// 取得・設定 次のID
        /// </summary>
        public void ResetId()
        {
            // Guards the case where deserialization skipped the field initializer.
            nextIdList = (nextIdList == null) ? new Dictionary<IdGenerateKey, int>() : nextIdList;

            // Seeds 1 for each of these five kinds when missing, so every counter ends at the
            // larger of its current value and the highest existing id plus one.
            if (!nextIdList.ContainsKey(IdGenerateKey.BuildingStorey)) nextIdList[IdGenerateKey.BuildingStorey] = 1;
            if (!nextIdList.ContainsKey(IdGenerateKey.Space)) nextIdList[IdGenerateKey.Space] = 1;
            if (!nextIdList.ContainsKey(IdGenerateKey.Surface)) nextIdList[IdGenerateKey.Surface] = 1;
            if (!nextIdList.ContainsKey(IdGenerateKey.Construction)) nextIdList[IdGenerateKey.Construction] = 1;
            if (!nextIdList.ContainsKey(IdGenerateKey.Material)) nextIdList[IdGenerateKey.Material] = 1;

            // Both the Construction and the OrgWindowType tasks write the same Construction
            // counter, so those two updates are serialized by this lock.
            var constructionIdLock = new object();

            //BuildingStorey
            Task action1Sp = Task.Run(() =>
            {
                // Strips the known prefix and parses the rest, e.g. "bldg-stry-9" gives 9 and
                // raises the counter to 10. An id shorter than its prefix, or with non-numeric
                // text after it, throws inside the task.
                foreach (var item in BuildingStoreys)
                {
                    //少し無駄だが、月検証用の記号は除去して採番を行う
                    //bldg-stry-9=>9に変換して採番を行う
                    var cid = Convert.ToInt32(item.Id.Substring(IdGenerateKeyStr[IdGenerateKey.BuildingStorey].Length));
                    if (!nextIdList.ContainsKey(IdGenerateKey.BuildingStorey))
                    {
                        nextIdList[IdGenerateKey.BuildingStorey] = cid;
                    }
                    else if (nextIdList[IdGenerateKey.BuildingStorey] <= cid)
                    {
                        //次の採番用なので、現在のＩＤのに１を足す。
                        nextIdList[IdGenerateKey.BuildingStorey] = cid + 1;
                    }
                }
            });

            //Space
            Task action2Sp = Task.Run(() =>
            {
                // Same scheme with "sp-": an existing "sp-12" raises the Space counter to at least
                // 13.
                foreach (var item in Spaces)
                {
                    //少し無駄だが、月検証用の記号は除去して採番を行う
                    //sp-9=>9に変換して採番を行う
                    var cid = Convert.ToInt32(item.Id.Substring(IdGenerateKeyStr[IdGenerateKey.Space].Length));
                    if (!nextIdList.ContainsKey(IdGenerateKey.Space))
                    {
                        nextIdList[IdGenerateKey.Space] = cid;
                    }
                    else if (nextIdList[IdGenerateKey.Space] <= cid)
                    {
                        //次の採番用なので、現在のＩＤのに１を足す。
                        nextIdList[IdGenerateKey.Space] = cid + 1;
                    }
                }
            });

            //Surface
            Task action3Sp = Task.Run(() =>
            {
                // Reads AllSurfaces, not RawSurfaces, so only those surface ids affect the Surface
                // counter.
                foreach (var item in AllSurfaces)
                {
                    //少し無駄だが、月検証用の記号は除去して採番を行う
                    //su-9=>9に変換して採番を行う
                    var cid = Convert.ToInt32(item.Id.Substring(IdGenerateKeyStr[IdGenerateKey.Surface].Length));
                    if (!nextIdList.ContainsKey(IdGenerateKey.Surface))
                    {
                        nextIdList[IdGenerateKey.Surface] = cid;
                    }
                    else if (nextIdList[IdGenerateKey.Surface] <= cid)
                    {
                        //次の採番用なので、現在のＩＤのに１を足す。
                        nextIdList[IdGenerateKey.Surface] = cid + 1;
                    }
                }
            });

            //Construction
            Task action4Sp = Task.Run(() =>
            {
                foreach (var item in OrgConstructions)
                {
                    // OrgConstruction shares the "cons-" prefix, and its numbers go to the
                    // Construction counter rather than a counter of its own.
                    var cid = Convert.ToInt32(item.Id.Substring(IdGenerateKeyStr[IdGenerateKey.OrgConstruction].Length));
                    lock (constructionIdLock)
                    {
                        if (!nextIdList.ContainsKey(IdGenerateKey.Construction))
                        {
                            nextIdList[IdGenerateKey.Construction] = cid;
                        }
                        else if (nextIdList[IdGenerateKey.Construction] <= cid)
                        {
                            //次の採番用なので、現在のＩＤのに１を足す。
                            nextIdList[IdGenerateKey.Construction] = cid + 1;
                        }
                    }
                }
            });

            //Opening
            Task action5Sp = Task.Run(() =>
            {
                foreach (var item in OrgWindowTypes)
                {
                    // Window type numbers join the same counter. With "cons-4" and "opn-7"
                    // present, the Construction counter becomes 8, so a new id exceeds both
                    // series.
                    var cid = Convert.ToInt32(item.Id.Substring(IdGenerateKeyStr[IdGenerateKey.OrgWindowType].Length));
                    lock (constructionIdLock)
                    {
                        if (!nextIdList.ContainsKey(IdGenerateKey.Construction))
                        {
                            nextIdList[IdGenerateKey.Construction] = cid;
                        }
                        else if (nextIdList[IdGenerateKey.Construction] <= cid)
                        {
                            //次の採番用なので、現在のＩＤのに１を足す。
                            nextIdList[IdGenerateKey.Construction] = cid + 1;
                        }
                    }
                }
            });
            // Blocks until all five scans finish. An exception thrown in any task is rethrown here
            // wrapped in an AggregateException.
            Task.WaitAll(action1Sp, action2Sp, action3Sp, action4Sp, action5Sp);
        }

        #endregion

        #region airController
        /// <summary>
        /// Prefixes stripped by ResetId; Construction and OrgConstruction share "cons-".
        /// </summary>
        public static Dictionary<IdGenerateKey, string> IdGenerateKeyStr = new Dictionary<IdGenerateKey, string>(){
            {IdGenerateKey.BuildingStorey, "bldg-stry-"},
            {IdGenerateKey.Space, "sp-"},
            {IdGenerateKey.Surface, "su-"},
            {IdGenerateKey.Construction, "cons-"},
            {IdGenerateKey.Material, "mat-"},
            {IdGenerateKey.OrgConstruction, "cons-"},
            {IdGenerateKey.OrgWindowType, "opn-"}
        };

        public enum IdGenerateKey
        {
            BuildingStorey,
            Space,
            Surface,
            Construction,
            Material,
            OrgConstruction,
            OrgWindowType,
            /// <summary>
            /// Has no entry in IdGenerateKeyStr, so looking up its prefix there throws
            /// KeyNotFoundException.
            /// </summary>
            PelimeterSegment
        }

        /// <summary>
        /// Air層Materialを返す
        /// </summary>
        /// <returns>Material</returns>
        public Material GetMaterialAirLayer()
        {
            // Builds the air-layer material on first use, tied to this document, and returns the
            // same instance on every later call.
            if(materialAirLayer == null)
            {
                materialAirLayer = new Material(this, AirName, AirId, null, AirResistivityValue);
            }
            return materialAirLayer;
        }


        #endregion

        #region Sort

        /// <summary>
        /// 各空間の周長線分のリストを適切な順序候補にする
        /// EnergyPlus上では必ずしも同じ空間内で周長線分が連続していなくても良く、
        /// また、向きが逆転していても良いため、厳密なソートを掛ける必要はない。
        /// ただし、月検証用の周長線分の順序を出力する場合には、連続している必要がある。
        /// </summary>
        public void SortPelimeterSegments()
        {
            // Each space's perimeter segment list is replaced by the reordered list from
            // getReorderedPSList.
            foreach (Space space in Spaces)
            {
                // Each space runs in its own ExceptionManager.Try call, with this space passed as
                // the logged subject.
                ExceptionManager.Try(logger, "SortPelimeterSegments", space, () =>
                {
                    space.PelimeterSegments = space.getReorderedPSList(space.PelimeterSegments);
                });
            }
        }

        #endregion

        #region remove

        /// <summary>
        /// Constructionの使用面積が0に設定されているConstructionを削除する
        /// 参照されていないDetailItemを削除する
        /// </summary>
        public void RemoveUnusedConstruction()
        {
            // Exact zero means CalculateUsedArea counted no surface for the construction. The Uids
            // are materialized first so the query does not enumerate Constructions while items are
            // removed from it.
            var constructionWithoutAreaUids = Constructions.Where(item => item.UsedArea == 0)
                .Select(item => item.Uid).ToList();
            foreach (Guid constructionUid in constructionWithoutAreaUids)
            {
                ExceptionManager.Try(logger, "構造体_" + ExceptionManager.CurrentGroupName, "RemoveUnusedConstruction", constructionUid, () =>
                {
                    Constructions.Remove(constructionUid);
                });
            }

            // A component type is marked for deletion only when no surface uses this construction
            // with that type and no opening anywhere refers to the construction id as its window
            // type. The opening test ignores the detail item, so it gives the same answer for
            // every item of one construction.
            foreach (Construction construction in Constructions)
            {
                ExceptionManager.Try(logger, "構造体_" + ExceptionManager.CurrentGroupName, "RemoveUnusedConstruction", construction, () =>
                {
                    var deleteComponentType = new List<ComponentTypes>();
                    foreach (var detailItem in construction.DetailItems)
                    {
                        //使われているサーフェスがないなら
                        if (!AllSurfaces.Where(x =>
                        {
                            return x.ConstructionIdRef == construction.Id
                                && x.ComponentType == detailItem.ComponentType;
                        }).Any())
                        {
                            //だれも窓構造体として使っていないなら
                            if (!AllSurfaces.Any(x =>
                            {
                                return x.Openings.Any(y =>
                                {
                                    return y.WindowTypeIdRef == construction.Id;
                                });
                            }))
                            {
                                deleteComponentType.Add(detailItem.ComponentType);
                            }
                        }
                    }

                    if (deleteComponentType.Any())
                    {
                        //使われていないコンポーネントタイプの抽出値は詳細構造体から削除する。
                        construction.DetailItems.RemoveAll(x =>
                        {
                            return deleteComponentType.Contains(x.ComponentType);
                        });
                    }
                });
            }

            //サーフェスの詳細要素が０になった
            Constructions.Where(x => !x.DetailItems.Any()).ToList()
            .ForEach(x =>
            {
                // Constructions left with no detail items after the trimming above are removed.
                // The list is snapshotted first, so removal does not disturb the query.
                Constructions.Remove(x.Uid);
            });


            //Openingの構造体がなくなった時、未使用構造体を削除			
            var doorWOAreaUids = OrgWindowTypes.Where(x => x.IsDoor && x.UsedArea == 0).Select(x => x.Uid).ToList();
            // Only window types flagged as doors are removed at zero area; non-door window types
            // stay whatever their area.
            foreach (var doorId in doorWOAreaUids)
            {
                ExceptionManager.Try(logger, "構造体_" + ExceptionManager.CurrentGroupName, "RemoveUnusedConstruction", doorId, () =>
                {
                    OrgWindowTypes.Remove(doorId);
                });
            }
        }

        #endregion


        #region GetComponentType

        /// <summary>
        /// 付与すべき ComponentType
        /// </summary>
        /// <param name="surface"></param>
        /// <returns></returns>
        public ComponentTypes GetComponentType(Surface surface)
        {
            // A null surface, or a CAD type string not listed below, yields DontUse.
            var cmpType = ComponentTypes.DontUse;
            if (surface == null) { return cmpType; }

            switch (surface.CadSurfaceTypeString)
            {
                //屋根
                case "Roof":
                    cmpType = ComponentTypes.Roof;
                    break;

                //外壁
                case "ExteriorWall":
                    // An exterior wall becomes an underground wall when its highest point is at or
                    // below the piloti level.
                    cmpType = IsUnderGroundSurface(surface) ? ComponentTypes.UndergroundWall : ComponentTypes.ExteriorWall;
                    break;
                
                //内壁
                case "InteriorWall":
                    // When both space references are equal, for example the same space on each
                    // side, the wall is treated as exterior or underground rather than interior.
                    if (surface.SpaceIdRef1 == surface.SpaceIdRef2)
	                {
                        cmpType = IsUnderGroundSurface(surface) ? ComponentTypes.UndergroundWall : ComponentTypes.ExteriorWall;
	                }
	                else
	                {
                        cmpType = ComponentTypes.InteriorWall;
	                }
                    break;

                //地下壁
                case "UndergroundWall":
                    cmpType = ComponentTypes.UndergroundWall;
                    break;
                                    
                //窪み床
                case "SlabOnGrade":
                case "RaisedFloor":
                    // Ground slabs and raised floors become underground slabs when wholly at or
                    // below the piloti level, and ground contact floors otherwise.
                    cmpType =  IsUnderGroundSurface(surface) ? ComponentTypes.UndergroundSlab : ComponentTypes.GroundContactFloor;
                    break;

                //地下床
                case "UndergroundSlab":
                    cmpType = ComponentTypes.UndergroundSlab;
                    break;
                
                //空調外仕切り床・内床（空調内仕切りの床は床、天井に変更）
                case "InteriorFloor":					
                // Underground ceilings share the InteriorFloor type with interior floors.
                case "UndergroundCeiling":					
                    cmpType = ComponentTypes.InteriorFloor;
                    break;                                     
            }

            return cmpType;
        }

        /// <summary>
        /// 地中面判定
        /// </summary>
        /// <param name="surface"></param>
        /// <returns></returns>
        public bool IsUnderGroundSurface(Surface surface)
        {
            // Delegates to the loop test, so the surface's PolyLoop must be non-null.
            if (IsUnderGroundPolyloop(surface.PolyLoop)) { return true; }
            return false;
        }


        /// <summary>
        /// 地中面判定
        /// </summary>
        /// <param name="loop"></param>
        /// <returns></returns>
        public bool IsUnderGroundPolyloop(PolyLoop loop)
        {
            // Uses the loop's highest Z, so a surface counts as underground only when no point
            // rises above the piloti level.
            if (IsUnderGround(loop.MaxZ)) { return true; }
            return false;
        }
        public bool IsUnderGround(double pointZ)
        {
            // PilotiHeight is divided by 1000 before the comparison. With 3000 the limit is 3.0,
            // so Z values of 3.0 or 3.00005 (within 0.0001) count as underground and 3.1 does not.
            var bldgPilotHeight = PilotiHeight / 1000.0;
            if (pointZ < bldgPilotHeight || CartesianPoint.IsAlmostEqualTo(pointZ, bldgPilotHeight, 0.0001))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region CalculteArea
        /// <summary>
        /// 使用面積計算処理
        /// </summary>
        /// <param name="minArea">最少面積</param>
        public void CalculateUsedArea(double minArea = 0)
        {
            // Totals are cleared first so that repeated calls do not accumulate.
            foreach (var item in Constructions)
            {
                item.UsedArea = 0;
            }
            foreach (var item in OrgWindowTypes)
            {
                item.UsedArea = 0;
            }

            foreach (var space in Spaces)
            {
                // Plenum spaces return before any surface is read, so their surfaces and openings
                // add no area.
                ExceptionManager.Try(logger, "CalculateUsedArea", space, () =>
                {
                    //プレナムは配管･ダクトスペースなので、０に固定
                    if (space.IsPlenum) { return; }

                    foreach (var surfaceId in space.SurfaceIds)
                    {
                        // Linear search of AllSurfaces for each id the space lists. A surface
                        // listed by two spaces is counted once for each.
                        var surface = AllSurfaces.FirstOrDefault(item => item.Id == surfaceId);

                        //BuildingStorey、Spaceが未登録のものは飛ばす。
                        if (surface == null || surface.ComponentType == ComponentTypes.DontUse || surface.ComponentType == ComponentTypes.Shade)
                        {
                            // Surfaces that are missing, unused or shading add nothing, and
                            // neither do their openings.
                            continue;
                        }
                        var construction = Constructions.FirstOrDefault(item => item.Id == surface.ConstructionIdRef);

                        // Surfaces smaller than minArea are skipped together with their openings;
                        // the default of 0 keeps every surface.
                        if (surface.Area < minArea) { continue; }
                        // With no matching construction the openings are skipped as well.
                        // Otherwise the full surface area is added, with opening areas not taken
                        // off.
                        if (construction == null) { continue; }
                        {
                            //使用面積
                            construction.UsedArea += surface.Area;
                        }

                        //窓戸
                        foreach (var opening in surface.Openings)
                        {
                            // Openings without a window type reference add nothing.
                            if (opening.WindowTypeIdRef == null) { continue; }

                            var area = opening.Area;

                            // The opening area is added to a window type with the referenced id,
                            // if one exists.
                            var wotype = OrgWindowTypes.FirstOrDefault(item => item.Id == opening.WindowTypeIdRef);
                            if (wotype != null) { wotype.UsedArea += area; }


                            //天窓天井
                            var skywin = Constructions.FirstOrDefault(item => item.Id == opening.WindowTypeIdRef);
                            if (skywin != null) { skywin.UsedArea += area; }
                        }
                    }
                });
            }
        }
        #endregion

        

        #region GetUpperSpaces

        /// <summary>
        /// Finds the spaces of the lowest storey level at or above this space's top, together with
        /// every other storey at that same level.
        /// </summary>
        public IEnumerable<Space> GetUpperSpaces(BuildingStorey storey, Space space)
        {
            var list = new List<Space>();

            // The top storey has nothing above it, so an empty list is returned.
            if (storey.IsTop) { return list; }

            var storeyList = BuildingStoreys.OrderBy(item => item.Level).ToList();

            // The space top is its storey level plus its ceiling height, e.g. 0 + 3.0 = 3.0.
            var space_maxHeight = storey.Level + space.CeilingHeight;

            //特例　共用部対直通階段の判定
            var first = true;
            var levelStore = 0.0;
            // With storeys at 0, 3.0, 3.0 and 6.0 and a top of 3.0, both 3.0 storeys add their
            // spaces. Reaching 6.0 with a non-empty list and a different level returns them. If no
            // storey qualifies, the list stays empty.
            foreach (var upperStorey in storeyList)
            {
                //共用部に繋がる室の前方参照
                if (list.Any() && !CartesianPoint.IsAlmostEqualTo(levelStore, upperStorey.Level, 0.0001))
                {
                    return list;
                }

                if (space_maxHeight < upperStorey.Level
                    || CartesianPoint.IsAlmostEqualTo(space_maxHeight, upperStorey.Level, 0.0001))
                {
                    list.AddRange(Spaces.Where(sp => sp.BuildingStoreyIdRef == upperStorey.Id));
                    // Records the level of the first matching storey; later storeys are compared
                    // against it within 0.0001.
                    levelStore = (first) ? upperStorey.Level : levelStore;
                    first = false;
                }
            }

            return list;
        }

        #endregion

        #region GetSurfaceDirection

        /// <summary>
        /// 方位決定
        /// </summary>
        /// <param name="document">ゾーン情報を持っているドキュメント</param>
        /// <param name="space">表面の上階の存在する空間</param>
        /// <param name="surface">ComponentType を取得したい表面</param>
        /// <returns></returns>
        public static DirectionTypes GetSurfaceDirection(Document document, Space space, Surface surface)
        {
            // Any null argument yields DontUse.
            if (document == null || space == null || surface == null) return DirectionTypes.DontUse;
            {
                switch (surface.ComponentType)
                {
                    // Roofs always face up, and the three floor types always face down, whatever
                    // their geometry.
                    case ComponentTypes.Roof:
                        return DirectionTypes.Upper;

                    case ComponentTypes.GroundContactFloor:
                    case ComponentTypes.InteriorFloor:
                    case ComponentTypes.UndergroundSlab:
                        return DirectionTypes.Lower;

                    case ComponentTypes.ExteriorWall:
                    case ComponentTypes.UndergroundWall:
                        // Walls take their direction straight from the surface azimuth.
                        return getSurfaceDirection(surface.Azimuth);

                    default:
                        // Other types, such as interior walls, first use an exact tilt test: 0
                        // means up and 180 means down.
                        if (surface.Tilt == 0.0) { return DirectionTypes.Upper; }
                        else if (surface.Tilt == 180) { return DirectionTypes.Lower; }

                        // A surface that is not vertical within 1.0 faces down when its bottom
                        // lies within 0.5 above its storey level, and up otherwise.
                        if (surface.IsVertical(1.0) == false)
                        {
                            BuildingStorey storey = document.BuildingStoreys.FirstOrDefault(item => item.Id == space.BuildingStoreyIdRef);
                            if (surface.PlannarGeometoryBottomLevel <= storey.Level + 0.5)
                            {
                                return DirectionTypes.Lower;
                            }
                            return DirectionTypes.Upper;
                        }
                        else
                        {
                            bool reverse = false;
                            var from = new CartesianPoint();
                            var to = new CartesianPoint();
                            // Without a plan edge there is nothing to compare with the space
                            // outline, so the azimuth is used.
                            if (surface.GetPlannerEdge(ref from, ref to) == false)
                            {
                                return getSurfaceDirection(surface.Azimuth);
                            }
                            //上から見た時に Polyloop の辺が反時計回りか時計回りかを取得する。
                            if (space.HaveSheardEdge(from, to, out reverse) == false)
                            {
                                return getSurfaceDirection(surface.Azimuth);
                            }
                            double angle = 0;
                            // GetLineAngle's result is converted from radians to degrees.
                            if (reverse) angle = GeomUtil2D.GetLineAngle(from, to) * 180 / Math.PI;
                            else angle = GeomUtil2D.GetLineAngle(to, from) * 180 / Math.PI;

                            double orgAngle = 0;

                            // The edge angle is turned by −90° for a counter-clockwise perimeter
                            // and by +90° otherwise, which takes the normal on one fixed side of
                            // the outline. An edge at 0° on a counter-clockwise outline gives
                            // −90°, which converts to an azimuth of 180.
                            if (GeomUtil3D.IsCCW(space.Pelimeter.CartesianPoints))
                            {
                                orgAngle = angle - 90;
                            }
                            else
                            {
                                orgAngle = angle + 90;
                            }

                            orgAngle = ConvertDegreeCartesianXYtoAzimuth(orgAngle);

                            return getSurfaceDirection(orgAngle);
                        }
                }
            }
        }

        /// <summary>
        /// 座標角度(x+=0,y+=0 度)を方位角（北が0度)に変換
        /// </summary>
        /// <param name="degree"></param>
        /// <returns></returns>
        public static double ConvertDegreeCartesianXYtoAzimuth(double degree)
        {
            // Maps +x (0°) to 90 and +y (90°) to 0, and wraps negatives by 360, so 180° gives 270.
            // The result falls within 0 up to 360 only for inputs above −270 and up to 450.
            var val = (90 - degree);

            if (val >= 0)
            {
                return val;
            }
            else
            {
                return val + 360.0;
            }
        }

        /// <summary>
        /// 方位角度（北が0度)に変換から方位計算
        /// </summary>
        /// <param name="azmith"></param>
        /// <param name="span"></param>
        /// <returns></returns>
        public static DirectionTypes getSurfaceDirection(double azmith, int span = 8)
        {
            // With the default span of 8 each sector is 45°. The half-sector offset uses integer
            // division, giving 22, not 22.5.
            int dependValue = 360 / span;

            // A single 360 is added to negative input; the modulo below folds values of 360 and
            // above.
            double modVal = (azmith >= 0 ? azmith : (azmith + 360));

            // Shifts by 22 so that each sector is centred on its direction. Azimuth 350 gives (372
            // % 360) / 45 = 0, 22.9 also gives 0, and 23 gives 1.
            int dirValue = (int)((modVal + dependValue / 2) % 360.0 / dependValue);

            // With span 8 the step is 2, so the result is the enum value 3, 5, … 17; azimuth 180
            // gives 3 + 4 × 2 = 11.
            return (DirectionTypes)(3 + dirValue * (16 / span));
        }

        #endregion

        #region GetStructureDetailItemList
        /// <summary>
        /// 構造体要素の抽出
        /// </summary>
        /// <returns></returns>
        public List<StructureDetailItem> GetStructureDetailItemList()
        {
            // Flattens the detail items of every construction, skipping null or empty lists and
            // keeping duplicates.
            return Constructions.Where(x => x.DetailItems != null && x.DetailItems.Any()).SelectMany(x => x.DetailItems).ToList();
        }

        /// <summary>
        /// 構造体要素の抽出
        /// </summary>
        /// <param name="spaces">指定空間</param>
        /// <returns></returns>
        public List<StructureDetailItem> GetStructureDetailItemList(IList<Space> spaces)
        {
            var stList = new List<StructureDetailItem>();

            foreach (var space in spaces)
            {
                // Selects the surfaces whose Id the space lists, checking each surface in
                // AllSurfaces against that list.
                foreach (var surface in AllSurfaces.Where(surface => space.SurfaceIds.Any(id => id == surface.Id)))
                {
                    //窓構造体要素の抽出
                    foreach (Opening opening in surface.Openings)
                    {
                        // Opening constructions are matched by Guid against ConstructionExId, not
                        // by Id.
                        var opConstruction = Constructions.FirstOrDefault(co => co.Guid == opening.ConstructionExId);
                        //採用されていない要因
                        if (opConstruction == null) continue;
                        //同一要素の参照
                        if (stList.Any(co => co.Guid == opConstruction.Guid)) continue;

                        // Glazed openings look for the Glass detail item; other openings use their
                        // own component type.
                        var compoType = opening.IsGlass ? ComponentTypes.Glass : opening.ComponentType;
                        // Takes the first detail item whose original component type matches.
                        var opDetailItem = opConstruction.DetailItems.Find(x => x.OrgComponentType == compoType);
                        if (opDetailItem == null) continue;
                        //同じ要素はなし
                        if (stList.Any(item => item.Guid == opDetailItem.Guid)) continue;

                        //未登録なら
                        stList.Add(opDetailItem);
                    }

                    //非窓構造体要素の抽出
                    var construction = Constructions.FirstOrDefault(co => co.Guid == surface.ConstructionGuid);
                    //採用されていない要因
                    if (construction == null) continue;
                    //同一要素の参照
                    if (stList.Any(co => co.Guid == construction.Guid)) continue;

                    // The surface's construction is matched by ConstructionGuid, and its detail
                    // item by the surface's component type.
                    var detailItem = construction.DetailItems.Find(x => x.OrgComponentType == surface.ComponentType);
                    if (detailItem == null) continue;
                    //同じ要素はなし
                    if (stList.Any(item => item.Guid == detailItem.Guid)) continue;

                    //未登録なら
                    stList.Add(detailItem);
                }
            }


            return stList;
        }


        /// <summary>
        /// 構造体要素の抽出
        /// </summary>
        /// <param name="constructions"></param>
        /// <returns></returns>
        public List<StructureDetailItem> GetStructureDetailItemList(IEnumerable<Construction> constructions)
        {
            var enm = constructions;
            // Null selects every construction, giving the same result as the parameterless
            // overload.
            if (enm == null) enm = Constructions;
            return enm.Where(x => x.DetailItems != null && x.DetailItems.Any()).SelectMany(x => x.DetailItems).ToList();
        }

        #endregion

        #region GetMargeStructureDetailItemList

        /// <summary>
        /// 追加部材
        /// </summary>
        /// <param name="oldStructures"></param>
        /// <param name="newStructures"></param>
        /// <returns>追加結果の構造体</returns>
        public List<StructureDetailItem> GetMargeStructureDetailItemList(IEnumerable<StructureDetailItem> oldStructures, IEnumerable<StructureDetailItem> newStructures)
        {
            var retStructures = new List<StructureDetailItem>();
            // Walks each component type once; Distinct drops enum members that share an underlying
            // value.
            foreach (ComponentTypes orgComponentType in System.Enum.GetValues(typeof(ComponentTypes)).Cast<ComponentTypes>().Distinct())
            {
                //窓以外の更新、非更新ものは空間結合では更新しない
                var outStructure = oldStructures.Where(st => (int)st.Update == (int)StructureDetailItem.UpdateType.None
                    && st.OrgComponentType == orgComponentType).ToList();
                retStructures.AddRange(outStructure);
                //新規に登録されたものを追加する
                var addStructure = new List<StructureDetailItem>();
                // New items are grouped by ComponentType, while old items are grouped by
                // OrgComponentType.
                foreach (var newStructure in newStructures.Where(st => st.ComponentType == orgComponentType).ToList())
                {
                    //すでにあるものなら、新規ではなく、更新のもの
                    if (oldStructures.Any(item => item.OrgComponentType == newStructure.ComponentType && item.ParentGuid == newStructure.ParentGuid))
                    {
                        // A new item matching an old one by type and parent is not added; instead
                        // the input item itself is flagged Update.
                        newStructure.Update = StructureDetailItem.UpdateType.Update;
                        continue;
                    }
                    else
                    {
                        addStructure.Add(newStructure);
                    }
                }
                // New items with no old counterpart follow the kept old items of the same type. A
                // new item whose type is not a defined enum value is never included.
                retStructures.AddRange(addStructure);
            }

            return retStructures;
        }

        #endregion

        #region GetAirControlledConstructions
        /// <summary>
        /// 詳細構造体を参照しているConstructionを取得
        /// </summary>
        /// <param name="spaces"></param>
        /// <returns></returns>
        public List<Construction> GetAirControlledConstructions(IList<Space> spaces)
        {
            var stList = new List<Construction>();

            // Uses the same traversal as GetStructureDetailItemList(IList<Space>) but returns the
            // constructions themselves, each once by Guid in order of first use.
            foreach (var space in spaces)
            {
                foreach (var surface in AllSurfaces.Where(surface => space.SurfaceIds.Any(id => id == surface.Id)))
                {
                    //窓構造体の参照
                    foreach (Opening opening in surface.Openings)
                    {
                        var opConstruction = Constructions.FirstOrDefault(co => co.Guid == opening.ConstructionExId);
                        //採用されていない要因
                        if (opConstruction == null) continue;
                        //同一要素の参照
                        if (stList.Any(co => co.Guid == opConstruction.Guid)) continue;

                        stList.Add(opConstruction);
                    }

                    //非窓構造体要素の抽出
                    var construction = Constructions.FirstOrDefault(co => co.Guid == surface.ConstructionGuid);
                    //採用されていない要因
                    if (construction == null) continue;
                    //同一要素の参照
                    if (stList.Any(co => co.Guid == construction.Guid)) continue;

                    stList.Add(construction);
                }
            }
            return stList;
        }
        #endregion

        #region RemoveSurface
        /// <summary>
        /// CAD取得した面を削除する
        /// </summary>
        /// <param name="surfaceUid"></param>
        public void RemoveSurface(Guid surfaceUid)
        {
            // An unknown Uid makes the call do nothing.
            var orgSurface = AllSurfaces.TryItem(surfaceUid);
            if (orgSurface == null) { return; }

            AllSurfaces.Remove(orgSurface.Uid);
            // The Id is kept after removal because storey and space lists refer to surfaces by Id,
            // while ShadeSurfaceUids uses Uid.
            var surfaceId = orgSurface.Id;

            //影面スタイルを外す。
            if (ShadeSurfaceUids.Contains(surfaceUid)) { ShadeSurfaceUids.Remove(surfaceUid); }

            foreach (BuildingStorey storey in BuildingStoreys)
            {
                if (storey.HorizontalDownShadeSurfaceIds.Contains(surfaceId)) { storey.HorizontalDownShadeSurfaceIds.Remove(surfaceId); }
                if (storey.HorizontalUpShadeSurfaceIds.Contains(surfaceId)) { storey.HorizontalUpShadeSurfaceIds.Remove(surfaceId); }
                if (storey.VerticalShadeSurfaceIds.Contains(surfaceId)) { storey.VerticalShadeSurfaceIds.Remove(surfaceId); }

                // Pumps the Windows Forms message queue between storeys so the UI keeps
                // responding. UI handlers can run here, before the removal is complete.
                System.Windows.Forms.Application.DoEvents();
            }

            foreach (Space space in Spaces)
            {
                if (space.UpperSurfaceIds.Contains(surfaceId)) { space.UpperSurfaceIds.Remove(surfaceId); }
                if (space.LowerSurfaceIds.Contains(surfaceId)) { space.LowerSurfaceIds.Remove(surfaceId); }
                foreach (PelimeterSegment plimSeg in space.PelimeterSegments)
                {
                    // The surface id is also removed from each perimeter segment of the space.
                    if (plimSeg.SurfaceIds.Contains(surfaceId)) { plimSeg.SurfaceIds.Remove(surfaceId); }
                }
                if (space.SurfaceIds.Contains(surfaceId)) { space.SurfaceIds.Remove(surfaceId); }

                // Pumps messages again after each space, as in the storey loop.
                System.Windows.Forms.Application.DoEvents();
            }
        }

        #endregion
    }
}
