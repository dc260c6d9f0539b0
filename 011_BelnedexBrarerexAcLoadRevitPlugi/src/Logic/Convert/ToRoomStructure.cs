/*
 * Builds the room-structure rows of an AlmDocument for one room from the surfaces of a
 * surface-model Space. CreateRoomStructure finds the room by RevitUID, builds rows for the
 * perimeter, upper and lower surfaces, and appends them to RoomStructures. DeleteRoomStructure
 * removes every row tied to that room. Each surface is resolved through its construction and
 * detail item to a StructureInfo, either directly by key or by following LinkingId chains.
 * Openings become separate rows whose areas are subtracted from their parent's Total. Upper and
 * lower groups are then adjusted toward the room area, and the combined list is numbered by
 * ViewOrder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belnedex.CommonEntity.Building;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using Belnedex.Brarerex.AcLoad6.Model;
using Belnedex.Brarerex.AcLoad6.Model.Entity;
using AlriDex.SurfaceModel;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.Convert
{
    internal class ToRoomStructure
    {
        public void CreateRoomStructure(ref AlmDocument brarerexDocument, Document surfaceModelDocument,
            AnalyzeArgs args, Space space, String revitUID)
        {
            // The first room whose RevitUID matches is used, and its ID becomes the RoomID of
            // every new row.
            var brarerexRoom = brarerexDocument.Rooms.Find(x => x.RevitUID == revitUID);
            var roomStructures = getNewBrarerexRoomStructures(ref brarerexDocument, surfaceModelDocument, args,
                brarerexRoom, space);
            if (roomStructures != null)
                brarerexDocument.RoomStructures.AddRange(roomStructures);
        }

        public static void DeleteRoomStructure(ref AlmDocument brarerexDocument, Document surfaceModelDocument,
            String revitUID)
        {
            var brarerexRoom = brarerexDocument.Rooms.Find(x => x.RevitUID == revitUID);

            // Removes wall, roof, floor and opening rows alike, because all of them carry the same
            // RoomID.
            brarerexDocument.RoomStructures.RemoveAll(x => x.RoomID == brarerexRoom.ID);
        }

        private List<RoomStructure> getNewBrarerexRoomStructures(ref AlmDocument brarerexDocument,
            Document surfaceModelDocument, AnalyzeArgs args, Room room, Space space)
        {
            var allStructure = new List<RoomStructure>();
            var exteriorWall = new List<RoomStructure>();

            //3つに分けます。
            //側面
            //屋根
            //床
            var roof = new List<RoomStructure>();
            var floor = new List<RoomStructure>();

            
            // Each perimeter segment adds its surfaces in segment order, each surface's openings
            // ahead of the surface itself.
            foreach (var seg in space.PelimeterSegments)
                exteriorWall.AddRange(createRoomStructures(ref brarerexDocument, surfaceModelDocument, args, room.ID, space, seg.SurfaceIds));
            roof = createRoomStructures(ref brarerexDocument, surfaceModelDocument, args, room.ID, space, space.UpperSurfaceIds);
            //床の面積をずらすための処理
            setCalculationArea(ref brarerexDocument, roof, room);
            floor = createRoomStructures(ref brarerexDocument, surfaceModelDocument, args, room.ID, space, space.LowerSurfaceIds);
            //床の面積をずらすための処理
            setCalculationArea(ref brarerexDocument, floor, room);

            // The fixed display order is wall windows, roof windows, other wall parts except
            // floors, roof-type upper parts, floor-type wall parts, remaining upper parts such as
            // doors, then every lower part.
            allStructure.AddRange(exteriorWall.FindAll(x => x.StructureType == ComponentTypes.Window));
            allStructure.AddRange(roof.FindAll(x => x.StructureType == ComponentTypes.Window));
            allStructure.AddRange(exteriorWall.FindAll(x => x.StructureType != ComponentTypes.Window && x.StructureType != ComponentTypes.Floor));
            allStructure.AddRange(roof.FindAll(x => x.StructureType == ComponentTypes.Roof));
            allStructure.AddRange(exteriorWall.FindAll(x => x.StructureType == ComponentTypes.Floor));
            allStructure.AddRange(roof.FindAll(x => x.StructureType != ComponentTypes.Window && x.StructureType != ComponentTypes.Roof));
            allStructure.AddRange(floor);

            // Numbering starts at zero and follows the list order, so two wall windows followed by
            // a wall get 0, 1 and 2.
            var viewOrder = 0;
            foreach (var item in allStructure)
                item.ViewOrder = viewOrder++;
            return allStructure;
        }

        private List<RoomStructure> createRoomStructures(ref AlmDocument brarerexDocument,
            Document surfaceModelDocument, AnalyzeArgs args, int roomId, Space space, IEnumerable<String> surfaceIds)
        {
            var newStructures = new List<RoomStructure>();
            // A null id list yields an empty list, so a space without upper or lower surfaces adds
            // nothing.
            if (surfaceIds == null)
                return newStructures;

            foreach (var surfaceId in surfaceIds)
            {
                var surface =
                    surfaceModelDocument.AllSurfaces.FirstOrDefault(item => item.Id == surfaceId);
                // Ids with no matching surface are skipped, and so are surfaces whose structure
                // cannot be resolved.
                if (surface == null)
                     continue;

                var roomStructure = getRoomStructure(brarerexDocument, surfaceModelDocument, roomId, space, surface);
                if (roomStructure == null)
                    continue;

                foreach (var opening in surface.Openings)
                {
                    // Each created opening row also adds its area to this surface's GlassArea and
                    // lowers its Total.
                    var roomStructureOpening =
                        getRoomStructureForOpening(ref roomStructure, brarerexDocument, surfaceModelDocument, opening);
                    if (roomStructureOpening != null)
                        newStructures.Add(roomStructureOpening);
                }
                newStructures.Add(roomStructure);
            }

            return newStructures;
        }

        /// <summary>
        /// 面積の合計と部屋の面積が合わない時
        /// 誤差分を面積が最大の構成に足す
        /// </summary>
        /// <param name="brarerexDocument"></param>
        /// <param name="structures"></param>
        /// <param name="room"></param>
        private void setCalculationArea(ref AlmDocument brarerexDocument, List<RoomStructure> structures, Room room)
        {
            // Window and door rows are left out of the sum, and rows with no Area count as zero.
            var basicArea = structures
                .Where(su => su.StructureType != ComponentTypes.Window && su.StructureType != ComponentTypes.Door)
                .Sum(su => su.Area.GetValueOrDefault());
            // room.Area must have a value, because Value on an empty nullable throws.
            var roomArea = room.Area.Value;
            decimal diff = roomArea - basicArea;
            if (diff == 0)
                return;
            
            // A lone row takes the whole room area, and its width and height are cleared because
            // they no longer match that area.
            if (structures.Count == 1)
            {
                var structure = structures.First();
                structure.Height = null;
                structure.Width = null;
                structure.Area = roomArea;
                structure.Total = structure.Area;
            }
            else
            {
                // Rows are grouped by equal Area, largest first, so the group that receives the
                // difference holds every row tied for the largest area.
                var gpstructures = structures
                    .GroupBy(structure => structure.Area)
                    .OrderByDescending(group => group.Key);
                if (gpstructures.Any())
                {
                    //一緒の大きさが複数あったとき
                    var gpStructure = gpstructures.First();
                    // The difference is counted in tenths and split only if that count divides
                    // evenly by the group size. For example, 0.6 over two rows is 6 % 2 = 0, so
                    // each row gets 0.3, while 0.5 over two rows leaves a remainder and goes
                    // wholly to the first row.
                    if ((diff * 10) % gpStructure.Count() != 0)
                    {
                        //1位のみ
                        var structure = gpStructure.FirstOrDefault();
                        structure.Height = null;
                        structure.Width = null;
                        structure.Area += diff;
                        // Total stays Area minus GlassArea, so the openings already subtracted
                        // remain deducted after the adjustment.
                        structure.Total = structure.Area - structure.GlassArea;
                    }
                    else
                    {
                        //分割したにの値を足していく
                        var meanValue = diff / gpStructure.Count();
                        foreach (var structure in gpStructure)
                        {
                            structure.Height = null;
                            structure.Width = null;
                            structure.Area += meanValue;
                            structure.Total = structure.Area - structure.GlassArea;
                        }
                    }
                }
            }
        }

        private RoomStructure getRoomStructure(AlmDocument brarerexDocument, Document surfaceModelDocument, int roomId,
            Space space, Surface surface)
        {
            // The construction, then the detail item of the surface's ComponentType, then the
            // StructureInfo must all be found; a miss at any step returns null and the surface is
            // skipped.
            var construction =
                surfaceModelDocument.Constructions.FirstOrDefault(item => item.Id == surface.ConstructionIdRef);
            if (construction == null)
                return null;

            var detailItem = construction.DetailItems.Find(x => x.ComponentType == surface.ComponentType);
            if (detailItem ==null)
                return null;

            var brarerexStructure = getStructureInfo(brarerexDocument, surfaceModelDocument, construction, detailItem);
            if (brarerexStructure == null)
                return null;

            RoomStructure roomStructure = null;

            // This call creates the row through the ref argument, so it must come before
            // setRoomStructure, which fills geometry into that object.
            setRoomStructureParameter(ref roomStructure, roomId, brarerexStructure, surface.GetIdNumber(),
                surface.CadObjectId);
            setRoomStructure(ref roomStructure, surfaceModelDocument, roomId, space, surface);

            return roomStructure;
        }

        private void setRoomStructure(ref RoomStructure roomStructure, Document surfaceModelDocument, int roomId,
            Space space, Surface surface)
        {
            // Direction is set only for types other than slab-on-grade, underground wall,
            // underground floor and floor.
            if (surface.ComponentType != ComponentTypes.SlabOnGrade &&
                surface.ComponentType != ComponentTypes.UndergroundWall &&
                surface.ComponentType != ComponentTypes.UndergroundFloor &&
                surface.ComponentType != ComponentTypes.Floor)
                roomStructure.Direction =
                    Document.GetSurfaceDirection(surfaceModelDocument, space, surface);

            // Rectangular loops keep width and height rounded to their configured decimals, and
            // the area is their product rounded to one decimal away from zero. For example, 2.5 ×
            // 1.25 = 3.125 becomes 3.1.
            if (surface.PolyLoop.IsRegularRectangle())
            {
                roomStructure.Width = (decimal)Math.Round(surface.Width, SfRConst.PermitDecimalsWidth, MidpointRounding.AwayFromZero);
                roomStructure.Height = (decimal)Math.Round(surface.Height, SfRConst.PermitDecimalsHeight, MidpointRounding.AwayFromZero);
                roomStructure.Area = Math.Round(roomStructure.Width.Value * roomStructure.Height.Value,
                    1, MidpointRounding.AwayFromZero);
            }
            else
            {
                // Other shapes carry no width or height, only the surface's own area rounded to
                // one decimal.
                roomStructure.Width = null;
                roomStructure.Height = null;
                roomStructure.Area = (decimal)Math.Round(surface.Area, 1, MidpointRounding.AwayFromZero);
            }

            // Total starts equal to Area, and each opening created afterwards lowers it.
            roomStructure.Total = roomStructure.Area;

            //TEST用
            if (Converter.IsTest)
                roomStructure.Note = surface.Name + "[minZ:" + surface.PolyLoop.MinZ.ToString("0.00") + "]";
        }

        private RoomStructure getRoomStructureForOpening(ref RoomStructure parentRoomStructure, AlmDocument brarerexDocument, Document surfaceModelDocument, Opening opening)
        {
            // An opening needs a WindowTypeIdRef that names an existing construction; otherwise no
            // row is made for it.
            if (opening.WindowTypeIdRef == null)
                return null;

            if (!surfaceModelDocument.Constructions.Any(item => item.Id == opening.WindowTypeIdRef))
                return null;

            var construction =
                surfaceModelDocument.Constructions.FirstOrDefault(item => item.Id == opening.WindowTypeIdRef);
            if (construction == null)
                return null;

            // Glass openings are matched as Window against the detail item's OrgComponentType, and
            // other openings by their own component type.
            var compoType = opening.IsGlass ? ComponentTypes.Window : opening.ComponentType;
            var detailItem = construction.DetailItems.Find(x => x.OrgComponentType == compoType);
            if (detailItem == null)
                return null;

            // Only detail items that resolve to Window or Door produce an opening row.
            if (detailItem.ComponentType != ComponentTypes.Window && detailItem.ComponentType != ComponentTypes.Door)
                return null;

            var brarerexStructure = getStructureInfo(brarerexDocument, surfaceModelDocument, construction, detailItem);
            if (brarerexStructure == null)
                return null;

            RoomStructure roomOpening = null;

            // Opening rows get no RevitID, take the parent's RoomID, and use the opening's
            // CadObjectId as RevitUID.
            setRoomStructureParameter(ref roomOpening, parentRoomStructure.RoomID, brarerexStructure, null,
                opening.CadObjectId);
            setRoomStructureForOpening(ref roomOpening, parentRoomStructure, opening);
            // GlassArea accumulates over every opening of the surface. A 10.0 wall with two 1.5
            // windows ends with GlassArea 3.0 and Total 7.0.
            parentRoomStructure.GlassArea = parentRoomStructure.GlassArea + roomOpening.Area;
            parentRoomStructure.Total = parentRoomStructure.Area - parentRoomStructure.GlassArea;

            return roomOpening;
        }

        private void setRoomStructureForOpening(ref RoomStructure roomOpening, RoomStructure roomStructure, Opening opening)
        {
            // The opening inherits its parent's Direction, which floor-type parents never set.
            roomOpening.Direction = roomStructure.Direction;
            if (opening.PolyLoop.IsRegularRectangle())
            {
                roomOpening.Width = (decimal)Math.Round(opening.Width, SfRConst.PermitDecimalsWidth, MidpointRounding.AwayFromZero);
                roomOpening.Height = (decimal)Math.Round(opening.Height, SfRConst.PermitDecimalsHeight, MidpointRounding.AwayFromZero);
                roomOpening.Area = Math.Round(roomOpening.Width.Value * roomOpening.Height.Value,
                    1, MidpointRounding.AwayFromZero);
            }
            else
            {
                roomOpening.Width = null;
                roomOpening.Height = null;
                roomOpening.Area = (decimal)Math.Round(opening.Area, 1, MidpointRounding.AwayFromZero);
            }

            roomOpening.Total = roomOpening.Area;

            //TEST用
            if (Converter.IsTest)
                roomOpening.Note = opening.Name;

            // Glass openings have DraftSash and AirTightness set to the 非該当 members.
            if (opening.IsGlass)
            {
                roomOpening.DraftSash = SashDefaultType.非該当;
                roomOpening.AirTightness = AirTightnessType.非該当;
            }
        }

        private StructureInfo getStructureInfo(AlmDocument brarerexDocument, Document surfaceModelDocument,
            Construction construction, StructureDetailItem detailItem)
        {
            if (brarerexDocument == null || surfaceModelDocument == null)
                return null;

            //連動する構成があるかどうか
            var brarerexLinkingStructure = getLinkingStructure(brarerexDocument, surfaceModelDocument, detailItem);
            if (brarerexLinkingStructure != null)
            {
                detailItem.LinkingId = brarerexLinkingStructure.RevitUID;
                return brarerexLinkingStructure;
            }

            // Without a link, the structure is the one whose RevitUID equals the key SfRUtils
            // derives from the detail item; if none matches, the result is null.
            var uniqueKey = SfRUtils.GetStructureRevitUid(detailItem);
            var brarerexStruct = brarerexDocument.Structures.Find(x => x.RevitUID == uniqueKey);
            return brarerexStruct;
        }

        private StructureInfo getLinkingStructure(AlmDocument brarerexDocument, Document surfaceModelDocument,
            StructureDetailItem detailItem)
        {
            // An empty or whitespace LinkingId ends the chain with null.
            if (String.IsNullOrWhiteSpace(detailItem.LinkingId))
                return null;

            //一般的な連動の付与されている値と、その値と紐づく構成を取得
            var findConstruction =
                surfaceModelDocument.Constructions.FirstOrDefault(x => detailItem.LinkingId.Contains(x.Guid));
            if (findConstruction == null || findConstruction.DetailItems.Count <= 0)
                return null;

            var findDetailItem = findConstruction.DetailItems[0];
            //連動の値と同じ値がなく
            if (findDetailItem.ComponentType == detailItem.ComponentType &&
                String.IsNullOrWhiteSpace(findDetailItem.LinkingId))
            {
                var uniqueKey = detailItem.LinkingId;
                var brarerexStruct = brarerexDocument.Structures.Find(x => x.RevitUID == uniqueKey);
                return brarerexStruct;
            }

            //連動の値が異なり、さらに連動のキーが付与されていた場合
            return
                getLinkingStructure(brarerexDocument, surfaceModelDocument, findDetailItem);
        }


        private void setRoomStructureParameter(ref RoomStructure roomStructure, int roomId, StructureInfo structure,
            int? revitId, String revitUid)
        {
            // The ref variable is replaced with a fresh row, so the caller's variable points to
            // this object once the call returns.
            roomStructure = new RoomStructure();
            roomStructure.RevitID = revitId;
            roomStructure.RevitUID = revitUid;
            //プロパティ関係
            roomStructure.RoomID = roomId;
            roomStructure.IsEnabled = true;
            roomStructure.StructureID = structure.ID;
            roomStructure.StructureType = structure.StructureKind;
            // GlassArea and Total start at zero; the geometry setters fill in Total afterwards.
            roomStructure.GlassArea = 0;
            roomStructure.Total = 0;
            roomStructure.WindowRoofID = 0;


            roomStructure.NonAirconNextRoomID = 0;
            // Floor and SlabOnGrade kinds get NonAirconNextRoomID 1, and every other kind gets 0.
            if (structure.StructureKind == ComponentTypes.Floor ||
                structure.StructureKind == ComponentTypes.SlabOnGrade)
                roomStructure.NonAirconNextRoomID = 1;


            // Underground wall and floor kinds have UndergroundDepth set to the 非該当 member; other
            // kinds leave it at its default.
            if (structure.StructureKind == ComponentTypes.UndergroundWall ||
                structure.StructureKind == ComponentTypes.UndergroundFloor)
                roomStructure.UndergroundDepth = UndergroundDepthType.非該当;
        }
    }
}
