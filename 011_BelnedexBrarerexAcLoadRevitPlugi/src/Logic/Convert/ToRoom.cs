/*
 * Keeps the rooms of a load-calculation document (AlmDocument) in step with the spaces of a
 * surface model, matched by comparing a space's CadObjectId with a room's RevitUID. Each public
 * method is one kind of change: remove, create, refresh name and area, rebuild room structures, or
 * reapply conditions. The private setters fill one group of room fields each and must run in a
 * fixed order, because later ones read fields that earlier ones wrote. One switch,
 * roomDefault.IndoorOption, picks the source for every group. BYSPACE takes values from the Revit
 * space; any other value uses RoomDefault together with entities looked up by ID, first in the
 * document and then in the master data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belnedex.Brarerex.AcLoad6.Model;
using Belnedex.Brarerex.AcLoad6.Model.Entity;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using Belnedex.Brarerex.AcLoad.Model.Logic.Calc;
using AlriDex.SurfaceModel;
using Belnedex.Brarerex.AcLoad.Common;
using Zone = AlriDex.SurfaceModel.Zone;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.Convert
{
    /// <summary>
    /// Declares no fields, so every method works only on its arguments; Room and AlmDocument are
    /// passed by ref, yet every method changes the objects in place rather than replacing them.
    /// </summary>
    class ToRoom
    {
        /// <summary>
        /// スペースを削除する
        /// </summary>
        /// <param name="brarerexDocument">空調PLUS6深アルドキュメント</param>
        /// <param name="surfaceModelDocument">サーフェスモデルドキュメント</param>
        /// <param name="cadObjId">CAPのオブジェクトID</param>
        public static void RemoveSpace(ref AlmDocument brarerexDocument, Document surfaceModelDocument, string cadObjId)
        {
            // With no load document there is nothing to remove from; the surface model is not
            // consulted, so a room can be removed even after its space has gone.
            if (brarerexDocument == null)
            {
                return;
            }

            //空調PLUS6深アルの室リストから一致する空間を抽出
            Room brarerexRoom = brarerexDocument.Rooms.FirstOrDefault(x => x.RevitUID == cadObjId);
            // Only the first room whose RevitUID matches is handled; its room structures are
            // removed by its numeric ID before the room itself leaves the list.
            if (brarerexRoom == null)
            {
                return;
            }

            //空調PLUS6深アルの室部材リストから消す
            brarerexDocument.RoomStructures.RemoveAll(x => x.RoomID == brarerexRoom.ID);

            //空調PLUS6深アルの室リストから消す
            brarerexDocument.Rooms.Remove(brarerexRoom);
        }

        /// <summary>
        /// スペースを新規作成する
        /// </summary>
        /// <param name="brarerexDocument">空調PLUS6深アルドキュメント</param>
        /// <param name="surfaceModelDocument">サーフェスモデルドキュメント</param>
        /// <param name="args">Revit解析引数</param>
        /// <param name="cadObjId">CAPのオブジェクトID</param>
        /// <param name="roomDefault">室標準設定</param>
        public void CreateSpace(ref AlmDocument brarerexDocument, Document surfaceModelDocument, AnalyzeArgs args, string cadObjId, RoomDefault roomDefault)
        {
            // Both documents are needed: the space comes from the surface model and the new room
            // goes into the load document.
            if ((brarerexDocument == null) || (surfaceModelDocument == null))
            {
                return;
            }

            //サーフェスモデルの空間リストから一致する空間を抽出
            Space space = surfaceModelDocument.Spaces.FirstOrDefault(sp => sp.CadObjectId == cadObjId);
            // A CAD id with no matching space ends the call, so nothing is created.
            if (space == null)
            {
                return;
            }

            //空調PLUS6深アルの室リストにすでに存在するときは新規作成しない
            if (brarerexDocument.Rooms.Any(x => x.RevitUID == space.CadObjectId))
            {
                // Creation happens at most once: if a room already carries this id, the call
                // returns without touching the room or its room structures.
                return;
            }

            // Builds and fills a complete room, including its ID, view order, loads and zone,
            // without yet adding it to the document.
            Room newRoom = getNewBrarerexRoom(brarerexDocument, surfaceModelDocument, space, roomDefault);
            if (newRoom == null)
            {
                return;
            }

            //空調PLUS6深アルの室リストに追加
            brarerexDocument.Rooms.Add(newRoom);

            //室部材を作る
            ToRoomStructure toRoomStructure = new ToRoomStructure();
            // The room is already in brarerexDocument.Rooms when its room structures are built
            // from the same space and CAD id.
            toRoomStructure.CreateRoomStructure(ref brarerexDocument, surfaceModelDocument, args, space, space.CadObjectId);
        }

        /// <summary>
        /// スペース名称を更新する
        /// </summary>
        /// <param name="brarerexDocument">空調PLUS6深アルドキュメント</param>
        /// <param name="surfaceModelDocument">サーフェスモデルドキュメント</param>
        /// <param name="cadObjId">CAPのオブジェクトID</param>
        public void UpdateSpaceName(ref AlmDocument brarerexDocument, Document surfaceModelDocument, string cadObjId)
        {
            // Same guards as creation, but this path only refreshes a room that already exists.
            if ((brarerexDocument == null) || (surfaceModelDocument == null))
            {
                return;
            }

            //サーフェスモデルの空間リストから一致する空間を抽出
            Space space = surfaceModelDocument.Spaces.FirstOrDefault(sp => sp.CadObjectId == cadObjId);
            if (space == null)
            {
                return;
            }

            //空調PLUS6深アルの室リストにしかいない場合は置き換えない
            if (!brarerexDocument.Rooms.Any(x => x.RevitUID == space.CadObjectId))
            {
                // A space with no matching room is not created here; only CreateSpace adds rooms.
                return;
            }

            // Cannot be null, because the Any check above found a match; Find returns the first
            // one.
            Room room = brarerexDocument.Rooms.Find(x => x.RevitUID == space.CadObjectId);

            // Rewrites number, name, floor, area, ceiling height and volume, so the values derived
            // from area must be recomputed below.
            setRoomName(ref room, surfaceModelDocument, space);
            // Lighting watts for the room are recomputed from the new Area, unless no
            // per-square-metre value is set.
            calcLightingLoadPowerConsumptionPerRoom(ref room);
            // People count comes from the new Area times the density; it must run before the
            // outdoor air step, which multiplies the count.
            calcHumanLoadPeopleCount(ref room);
            // Outdoor air is recomputed only when a per-person rate is set; otherwise the per-room
            // value stays as it was.
            calcOutdoorAirPerRoom(ref room);
        }

        /// <summary>
        /// スペース面積情報を更新する
        /// </summary>
        /// <param name="brarerexDocument">空調PLUS6深アルドキュメント</param>
        /// <param name="surfaceModelDocument">サーフェスモデルドキュメント</param>
        /// <param name="args">Revit解析引数</param>
        /// <param name="cadObjId">CAPのオブジェクトID</param>
        public void UpdateSpaceAreas(ref AlmDocument brarerexDocument, Document surfaceModelDocument, AnalyzeArgs args, string cadObjId)
        {
            // Only the room structures are rebuilt here; the room's own Area and Volume are left
            // as they are.
            if ((brarerexDocument == null) || (surfaceModelDocument == null))
            {
                return;
            }

            //サーフェスモデルの空間リストから一致する空間を抽出
            Space space = surfaceModelDocument.Spaces.FirstOrDefault(sp => sp.CadObjectId == cadObjId);
            if (space == null)
            {
                return;
            }

            //空調PLUS6深アルの室リストにしかいない場合は置き換えない
            if (!brarerexDocument.Rooms.Any(x => x.RevitUID == space.CadObjectId))
            {
                // A space with no matching room is skipped, so no orphan room structures are
                // created.
                return;
            }

            // Room structures are replaced in full: the old ones are deleted by CAD id, then new
            // ones are built from the current space geometry.
            ToRoomStructure toRoomStructure = new ToRoomStructure();
            //室部材を削除する
            ToRoomStructure.DeleteRoomStructure(ref brarerexDocument, surfaceModelDocument, space.CadObjectId);
            //室部材を作る
            toRoomStructure.CreateRoomStructure(ref brarerexDocument, surfaceModelDocument, args, space, space.CadObjectId);
        }

        /// <summary>
        /// スペースの設定条件を更新する
        /// </summary>
        /// <param name="brarerexDocument">空調PLUS6深アルドキュメント</param>
        /// <param name="surfaceModelDocument">サーフェスモデルドキュメント</param>
        /// <param name="cadObjId">CAPのオブジェクトID</param>
        /// <param name="roomDefault">室標準設定</param>
        public void UpdateSpaceCondition(ref AlmDocument brarerexDocument, Document surfaceModelDocument, string cadObjId, RoomDefault roomDefault)
        {
            // Reapplies every condition group to an existing room while keeping its ID, view
            // order, name and zone.
            if ((brarerexDocument == null) || (surfaceModelDocument == null))
            {
                return;
            }

            //サーフェスモデルの空間リストから一致する空間を抽出
            Space space = surfaceModelDocument.Spaces.FirstOrDefault(sp => sp.CadObjectId == cadObjId);
            if (space == null)
            {
                return;
            }

            //サーフェスモデルのゾーンリストから一致するゾーンを抽出
            Zone zone = surfaceModelDocument.Zones.FirstOrDefault(item => item.Id == space.ZoneIdRef);
            // Unlike creation, which passes a possibly null zone on to the setters, a missing zone
            // stops this update entirely.
            if (zone == null)
            {
                return;
            }

            Room room = brarerexDocument.Rooms.Find(x => x.RevitUID == space.CadObjectId);
            // A space with no room yet is not created here.
            if (room == null)
            {
                return;
            }

            // Same order as in getNewBrarerexRoom, without setZone. Outdoor air must follow the
            // human load because it multiplies the people count. The corrected indoor condition
            // must come last, because it copies the indoor values and reads the ceiling correction
            // fields set by setCalcCondition.
            setIndoorCondition(ref room, brarerexDocument, space, zone, roomDefault);
            setLightingLoad(ref room, brarerexDocument, space, roomDefault);
            setHumanLoad(ref room, brarerexDocument, space, roomDefault);
            setOtherLoad(ref room, brarerexDocument, space, roomDefault);
            setDraftLoad(ref room, roomDefault);
            setOutdoorAir(ref room, space, zone, roomDefault);
            setAirconCalcType(ref room, space);
            setCalcCondition(ref room, roomDefault);
            setIndoorConditionCorrected(ref room);
        }

        /// <summary>
        /// 新しい空調PLUS6深アルの室情報を作って返す
        /// </summary>
        /// <param name="brarerexDocument">空調PLUS6深アルドキュメント</param>
        /// <param name="surfaceModelDocument">サーフェスモデルドキュメント</param>
        /// <param name="space">サーフェスモデルの空間オブジェクト</param>
        /// <param name="roomDefault">室標準設定</param>
        private Room getNewBrarerexRoom(AlmDocument brarerexDocument, Document surfaceModelDocument, Space space, RoomDefault roomDefault)
        {
            // Fills the room in this order: ids, conditioning flag, ID and view order, name and
            // geometry, then the same setter sequence as UpdateSpaceCondition, and finally the
            // zone.
            Room newBrarerexRoom = new Room();

            //CADのオブジェクトIDを転記
            newBrarerexRoom.RevitID = space.GetIdNumber();
            // The RevitUID set here is what every later lookup in this class compares against a
            // space's CadObjectId.
            newBrarerexRoom.RevitUID = SfRUtils.GetRoomRevitUid(space);

            //空調熱源にセットするかどうか
            switch (space.ACCondition)
            {
                // Any of the three heating or cooling states marks the room as air conditioned.
                case Space.RoomACCondition.Heated://暖房
                case Space.RoomACCondition.Cooled://冷房
                case Space.RoomACCondition.HeatedAndCooled://冷暖房
                    newBrarerexRoom.C_IsAirCondition = true;
                    break;
                // Unconditioned, vented-only and any other value leave the room out of air
                // conditioning.
                case Space.RoomACCondition.Unconditioned://空調なし
                case Space.RoomACCondition.Vented://換気のみ
                default:
                    newBrarerexRoom.C_IsAirCondition = false;
                    break;
            }

            // Defaults for an empty room list: the first room gets ID 1 and view order 0.
            int roomID = 1;
            int viewOrder = 0;

            if (brarerexDocument.Rooms.Count > 0)
            {
                // IDs and view orders continue from the current maxima, so gaps left by removed
                // rooms are not reused; with IDs 3 and 7 and view orders 0 and 5 the new room gets
                // ID 8 and view order 6.
                roomID = brarerexDocument.Rooms.Max(x => x.ID) + 1;
                viewOrder = brarerexDocument.Rooms.Max(x => x.ViewOrder) + 1;
            }

            newBrarerexRoom.ID = roomID;
            // The zone looked up next may be null; the setters that take it test for null, and
            // they fall back to space or default values.
            newBrarerexRoom.ViewOrder = viewOrder;

            //部屋名などを設定
            setRoomName(ref newBrarerexRoom, surfaceModelDocument, space);

            //ゾーンを探す
            Zone zone = surfaceModelDocument.Zones.FirstOrDefault(item => item.Id == space.ZoneIdRef);

            //室内条件を作る
            setIndoorCondition(ref newBrarerexRoom, brarerexDocument, space, zone, roomDefault);

            //照明負荷
            setLightingLoad(ref newBrarerexRoom, brarerexDocument, space, roomDefault);

            //人体負荷を作る
            setHumanLoad(ref newBrarerexRoom, brarerexDocument, space, roomDefault);

            //その他負荷を作る
            setOtherLoad(ref newBrarerexRoom, brarerexDocument, space, roomDefault);

            //すきま風負荷を作る
            setDraftLoad(ref newBrarerexRoom, roomDefault);

            //外気を設定する
            setOutdoorAir(ref newBrarerexRoom, space, zone, roomDefault);

            //計算種別
            setAirconCalcType(ref newBrarerexRoom, space);

            //計算条件
            setCalcCondition(ref newBrarerexRoom, roomDefault);

            //室内条件補正を作る
            setIndoorConditionCorrected(ref newBrarerexRoom);

            //負荷集計用のゾーン条件を作る
            setZone(ref newBrarerexRoom, brarerexDocument);

            //備考欄
            newBrarerexRoom.Note = null;

            // The room is returned detached; the caller adds it to the document. setZone above
            // reads brarerexDocument.Zones[0], so the document needs at least one zone.
            return newBrarerexRoom;
        }

        /// <summary>
        /// Revit用の室名に設定する
        /// </summary>
        /// <param name="room">室オブジェクト</param>
        /// <param name="surfaceModelDocument">サーフェスモデルドキュメント</param>
        /// <param name="space">サーフェスモデルの空間オブジェクト</param>
        private void setRoomName(ref Room room, Document surfaceModelDocument, Space space)
        {
            //室番号を取得
            room.Number = space.Number;

            //室名を取得
            room.Name = space.Name;

            //室階を取得
            room.FloorName = null;
            // FloorName is cleared first, so a space whose storey is missing ends with a null
            // floor name instead of keeping an old one.
            room.FloorHeight = space.FloorHeight;
            // The storey is matched on the space's BuildingStoreyIdRef; only the first match is
            // used.
            BuildingStorey storey = surfaceModelDocument.BuildingStoreys.FirstOrDefault(item => item.Id == space.BuildingStoreyIdRef);
            room.FloorName = storey?.Name;
            
            // Area is rounded to one decimal with halves away from zero; a space area of 12.25
            // becomes 12.3.
            decimal area = (decimal)Math.Round(space.Area, 1, MidpointRounding.AwayFromZero);

            // The expression text is the rounded decimal formatted with the current culture, so it
            // always agrees with Area.
            room.AreaExpression = area.ToString();
            room.Area = area;
            // Ceiling height is rounded to the number of decimals given by
            // SfRConst.PermitDecimalsHeight; volume keeps one decimal.
            room.CeilingHeight = (decimal)Math.Round(space.CeilingHeight, AcLoad.Revit.Plugin.Core.Model.SfRConst.PermitDecimalsHeight, MidpointRounding.AwayFromZero);
            room.Volume = (decimal)Math.Round(space.Volume, 1, MidpointRounding.AwayFromZero);

            //室個数は1に設定
            room.RoomCount = 1;
        }

        /// <summary>
        /// 室内条件を作る
        /// </summary>
        /// <param name="room">室オブジェクト</param>
        /// <param name="brarerexDocument">空調PLUS6深アルドキュメント</param>
        /// <param name="space">サーフェスモデルの空間オブジェクト</param>
        /// <param name="zone">サーフェスモデルのゾーンオブジェクト</param>
        /// <param name="roomDefault">室標準設定</param>
        private void setIndoorCondition(ref Room room, AlmDocument brarerexDocument, Space space, Zone zone, RoomDefault roomDefault)
        {
            // Seeds the humidity-ratio locals summerX and winterX before they go to the
            // psychrometric calculation by ref; it is not used as a relative humidity.
            int defaultRH = 70;

            // Revit-first mode: the room links to no indoor-condition entity (ID 0), and each
            // season's dry-bulb temperature and humidity come from the space, with the zone as
            // fallback.
            if (roomDefault.IndoorOption == RoomDefault.InputOptions.BYSPACE)
            {
                //Revit値優先の場合
                room.IndoorConditionRoomID = 0;

                // These zero starts are replaced by the space set points right below; only the X
                // and H locals keep their seeds until the calculation.
                decimal revitSummerDB = 0;
                decimal? summerDB = revitSummerDB;

                decimal revitSummerRH = 0;
                decimal? summerRH = revitSummerRH;

                decimal? summerX = defaultRH;

                decimal revitSummerH = 0;
                decimal? summerH = revitSummerH;

                // Converting double to decimal throws OverflowException for NaN, infinity or
                // values out of decimal range.
                summerDB = (decimal)space.CoolingSetPoint;
                summerRH = (decimal)space.DehumidificationSetPoint;

                // A set point of zero on the space means none was set; for example, a space
                // cooling set point of 0 with a zone value of 26 gives a summer temperature of 26.
                if (zone != null)
                {
                    //空間に設定値が無い場合はゾーンの設定値を使用する
                    if (summerDB == null || summerDB == 0)
                    {
                        summerDB = (decimal)zone.CoolingSetPoint;
                    }

                    if (summerRH == null || summerRH == 0)
                    {
                        summerRH = (decimal)zone.DehumidificationSetPoint;
                    }
                }

                // Stored before X and H are derived, so the room holds the temperature and
                // humidity that were actually fed to the calculation.
                room.IndoorConditionSummerDB = summerDB;//夏 設定室温（℃）
                room.IndoorConditionSummerRH = summerRH;//夏 設定湿度（％）

                //夏　湿度X、エンタルピーHを求める ==========
                HeatCalcClass.CalcAirTempXAndH(summerDB ?? 0, summerRH ?? 0, ref summerX, ref summerH);

                // X and H come back through the ref arguments of HeatCalcClass.CalcAirTempXAndH,
                // computed from the summer temperature and humidity.
                room.IndoorConditionSummerX = summerX;//夏 設定湿度X（kg/kg）
                room.IndoorConditionSummerH = summerH;//夏 設定エンタルピーH（kj/kg）

                decimal revitWinterDB = 0;
                decimal? winterDB = revitWinterDB;

                decimal revitWinterRH = 0;
                decimal? winterRH = revitWinterRH;

                decimal? winterX = defaultRH;

                decimal revitWinterH = 0;
                decimal? winterH = revitWinterH;

                // Winter uses the heating and humidification set points, with the same
                // zero-means-unset fallback to the zone.
                winterDB = (decimal)space.HeatingSetPoint;
                winterRH = (decimal)space.HumidificationSetPoint;

                if (zone != null)
                {
                    //空間に設定値が無い場合はゾーンの設定値を使用する
                    if (winterDB == 0)
                    {
                        winterDB = (decimal)zone.HeatingSetPoint;
                    }

                    if (winterRH == 0)
                    {
                        winterRH = (decimal)zone.HumidificationSetPoint;
                    }
                }

                // Winter X and H are then derived from these two values in the same way as for
                // summer.
                room.IndoorConditionWinterDB = winterDB;//冬季 設定室温（℃）
                room.IndoorConditionWinterRH = winterRH;//冬季 設定湿度（％）

                //冬季　湿度X、エンタルピーHを求める ==========
                HeatCalcClass.CalcAirTempXAndH(winterDB ?? 0, winterRH ?? 0, ref winterX, ref winterH);

                room.IndoorConditionWinterX = winterX;//冬季 設定湿度X（kg/kg）
                room.IndoorConditionWinterH = winterH;//冬季 設定エンタルピーH（kj/kg）
            }
            else
            {
                //初期設定指定室優先の場合
                //室内条件のルームIDを探す
                IndoorCondition entityOfIndoorCondition = referIndoorCondition(brarerexDocument, roomDefault.IndoorConditionRoomID);

                // Default-room mode. The entity is looked up by roomDefault.IndoorConditionRoomID,
                // first in the document and then in the master data; ID 0 or no match lands here.
                if (entityOfIndoorCondition == null)
                {
                    //室内条件を持ってこれなかったら空調条件の初期値を入れておく
                    room.IndoorConditionRoomID = 0;
                    // RH, H and X come from the defaults; only the dry-bulb temperature depends on
                    // the zone option below.
                    room.IndoorConditionSummerRH = roomDefault.IndoorConditionSummerRH;//夏 設定湿度（％）
                    room.IndoorConditionSummerH = roomDefault.IndoorConditionSummerH;//夏 設定エンタルピーH（kj/kg）
                    room.IndoorConditionSummerX = roomDefault.IndoorConditionSummerX;//夏 設定湿度X（kg/kg）
                    room.IndoorConditionWinterRH = roomDefault.IndoorConditionWinterRH;//冬季 設定湿度（％）
                    room.IndoorConditionWinterH = roomDefault.IndoorConditionWinterH;//冬季 設定エンタルピーH（kj/kg）
                    room.IndoorConditionWinterX = roomDefault.IndoorConditionWinterX;//冬季 設定湿度X（kg/kg）

                    // With zone settings on, the zone's set points replace the temperatures. With
                    // no zone, the room keeps its current temperature unless that is null or zero,
                    // and only then does the default apply.
                    if (roomDefault.UseZoneSettingIndoorCondition)
                    {
                        //室内条件をゾーン設定値を使用する場合
                        if (zone != null)
                        {
                            // Only the temperatures come from the zone; RH, X and H keep the
                            // values copied above and are not recomputed here.
                            room.IndoorConditionSummerDB = (decimal)zone.CoolingSetPoint;//夏 設定室温（℃）
                            room.IndoorConditionWinterDB = (decimal)zone.HeatingSetPoint;//冬季 設定室温（℃）
                        }

                        //ゾーン設定値を使用するけれども取れない場合は初期値
                        if (room.IndoorConditionSummerDB == null || room.IndoorConditionSummerDB == 0)
                        {
                            // A zone value of zero also falls back to the default temperature.
                            room.IndoorConditionSummerDB = roomDefault.IndoorConditionSummerDB;//夏 設定室温（℃）
                        }

                        //ゾーン設定値を使用するけれども取れない場合は初期値
                        if (room.IndoorConditionWinterDB == null || room.IndoorConditionWinterDB == 0)
                        {
                            room.IndoorConditionWinterDB = roomDefault.IndoorConditionWinterDB;//冬季 設定室温（℃）
                        }
                    }
                    else
                    {
                        //室内条件をゾーン設定値を使用しない場合
                        room.IndoorConditionSummerDB = roomDefault.IndoorConditionSummerDB;//夏 設定室温（℃）
                        // Without zone settings the default temperatures are always used.
                        room.IndoorConditionWinterDB = roomDefault.IndoorConditionWinterDB;//冬季 設定室温（℃）
                    }
                }
                else
                {
                    //室内条件を持ってこれたらそちらの室内条件を使用する
                    room.IndoorConditionRoomID = entityOfIndoorCondition.ID;
                    // The linked entity supplies RH, H and X, and its ID is stored so the room
                    // stays tied to it.
                    room.IndoorConditionSummerRH = entityOfIndoorCondition.SummerRH;//夏 設定湿度（％）
                    room.IndoorConditionSummerH = entityOfIndoorCondition.SummerH;//夏 設定エンタルピーH（kj/kg）
                    room.IndoorConditionSummerX = entityOfIndoorCondition.SummerX;//夏 設定湿度X（kg/kg）
                    room.IndoorConditionWinterRH = entityOfIndoorCondition.WinterRH;//冬季 設定湿度（％）
                    room.IndoorConditionWinterH = entityOfIndoorCondition.WinterH;//冬季 設定エンタルピーH（kj/kg）
                    room.IndoorConditionWinterX = entityOfIndoorCondition.WinterX;//冬季 設定湿度X（kg/kg）
                    // Same zone rule as above, but the fallback temperatures come from the linked
                    // entity instead of the defaults.
                    if (roomDefault.UseZoneSettingIndoorCondition)
                    {
                        //室内条件をゾーン設定値を使用する場合
                        if (zone != null)
                        {
                            room.IndoorConditionSummerDB = (decimal)zone.CoolingSetPoint;//夏 設定室温（℃）
                            room.IndoorConditionWinterDB = (decimal)zone.HeatingSetPoint;//冬季 設定室温（℃）
                        }

                        //ゾーン設定値を使用するけれども取れない場合は初期値
                        if (room.IndoorConditionSummerDB == null || room.IndoorConditionSummerDB == 0)
                        {
                            room.IndoorConditionSummerDB = entityOfIndoorCondition.SummerDB;//夏 設定室温（℃）
                        }

                        //ゾーン設定値を使用するけれども取れない場合は初期値
                        if (room.IndoorConditionWinterDB == null || room.IndoorConditionWinterDB == 0)
                        {
                            room.IndoorConditionWinterDB = entityOfIndoorCondition.WinterDB;//冬季 設定室温（℃）
                        }
                    }
                    else
                    {
                        //室内条件をゾーン設定値を使用しない場合
                        room.IndoorConditionSummerDB = entityOfIndoorCondition.SummerDB;//夏 設定室温（℃）
                        room.IndoorConditionWinterDB = entityOfIndoorCondition.WinterDB;//冬季 設定室温（℃）
                    }
                }
            }
        }

        /// <summary>
        /// 照明負荷を作る
        /// </summary>
        /// <param name="room">室オブジェクト</param>
        /// <param name="brarerexDocument">空調PLUS6深アルドキュメント</param>
        /// <param name="space">サーフェスモデルの空間オブジェクト</param>
        /// <param name="roomDefault">室標準設定</param>
        private void setLightingLoad(ref Room room, AlmDocument brarerexDocument, Space space, RoomDefault roomDefault)
        {
            if (roomDefault.IndoorOption == RoomDefault.InputOptions.BYSPACE)
            {
                //Revit値優先の場合
                room.LightingLoadPowerConsumptionPerUnit = null;//照明器具の個別器具仕様値（W）
                room.LightingLoadUnitCount = null;//照明器具の個別器具台数
                room.LightingLoadType = null;//照明器具の蛍光灯グレード
                room.LightingLoadStandardIllumination = null;//照明器具の標準照度（lx）
                room.LightingLoadPowerConsumption = null;//ルーム・シートの照明器具の消費電力
                room.LightingLoadCorrectedIllumination = null;//照明器具の補正照度
                room.LightingLoadcorrectionCoef = null;//照明器具 補正係数
                // Rounded to one decimal with halves away from zero, then capped at 999.9 W/m².
                decimal powerConsumptionPerSquareMeter = (decimal)Math.Round(space.LightPowerPerArea, 1, MidpointRounding.AwayFromZero);//照明器具消費電力 W/m^2

                if (powerConsumptionPerSquareMeter > 999.9m)
                {
                    powerConsumptionPerSquareMeter = 999.9m;
                }

                room.LightingLoadPowerConsumptionPerSquareMeter = powerConsumptionPerSquareMeter;
                // Uses the wall-centre area and two decimals; the per-room calculation at the end
                // of this method recomputes the value from room.Area whenever a per-square-metre
                // value is set.
                room.LightingLoadPowerConsumptionPerRoom = Math.Round(powerConsumptionPerSquareMeter * (decimal)space.AreaByWallCenter, 2, MidpointRounding.AwayFromZero);
            }
            else
            {
                //初期設定指定室優先の場合

                //照明のルームIDを探す
                LightingPowerConsumption entityOfLightingPowerConsumption = referLightingPowerConsumption(brarerexDocument, roomDefault.LightingLoadRoomID);

                // Default-room mode with no fixture entity found: this covers ID 0,
                // RoomLightShohi, and IDs that are in neither the document nor the master data.
                if (entityOfLightingPowerConsumption == null)
                {
                    //照明条件を持ってこれなかったら照明条件の初期値を入れておく
                    if (roomDefault.LightingLoadRoomID == 0 || roomDefault.LightingLoadRoomID == Constant.RoomLightShohi)
                    {
                        // Only 0 or RoomLightShohi is kept; any other unresolved ID falls back to
                        // 0, so the room never points at a missing entity.
                        room.LightingLoadRoomID = roomDefault.LightingLoadRoomID;
                    }
                    else
                    {
                        room.LightingLoadRoomID = 0;
                    }

                    if (room.LightingLoadRoomID == Constant.RoomLightShohi)
                    {
                        // RoomLightShohi means the individual fixture option: wattage per unit
                        // times unit count, both taken from the defaults.
                        room.LightingLoadPowerConsumptionPerUnit = roomDefault.LightingLoadPowerConsumptionPerUnit;//照明器具の個別器具仕様値（W）
                        room.LightingLoadUnitCount = roomDefault.LightingLoadUnitCount;//照明器具の個別器具台数
                    }
                    else
                    {
                        room.LightingLoadPowerConsumptionPerUnit = null;//照明器具の個別器具仕様値（W）
                        room.LightingLoadUnitCount = null;//照明器具の個別器具台数
                    }

                    room.LightingLoadType = null;//照明器具の蛍光灯グレード
                    room.LightingLoadStandardIllumination = null;//照明器具の標準照度（lx）
                    room.LightingLoadPowerConsumption = null;//ルーム・シートの照明器具の消費電力
                    room.LightingLoadCorrectedIllumination = null;//照明器具の補正照度
                    room.LightingLoadcorrectionCoef = null;//照明器具 補正係数
                }
                else
                {
                    //照明条件を持ってこれたらそちらの照明条件を使用する
                    room.LightingLoadRoomID = entityOfLightingPowerConsumption.ID;
                    // With an entity linked, the per-unit fields are cleared; the fixture grade
                    // comes from the defaults and the standard illuminance from the entity.
                    room.LightingLoadPowerConsumptionPerUnit = null;//照明器具の個別器具仕様値（W）
                    room.LightingLoadUnitCount = null;//照明器具の個別器具台数
                    room.LightingLoadType = roomDefault.LightingLoadType;
                    room.LightingLoadStandardIllumination = entityOfLightingPowerConsumption.StandardIllumination;//照明器具の標準照度（lx）

                    //蛍光灯グレードと標準照明から消費電力が取れている場合はその情報を入れる
                    decimal? powerConsumption = SfRUtils.GetPowerConsumption(entityOfLightingPowerConsumption, room.LightingLoadType);
                    // When no wattage is found for this grade, LightingLoadPowerConsumption keeps
                    // whatever value it held before.
                    if (powerConsumption != null)
                    {
                        room.LightingLoadPowerConsumption = powerConsumption;//ルーム・シートの照明器具の消費電力
                    }

                    room.LightingLoadCorrectedIllumination = roomDefault.LightingLoadCorrectedIllumination;//照明器具の補正照度
                    room.LightingLoadcorrectionCoef = roomDefault.LightingLoadcorrectionCoef;//照明器具 補正係数
                }

                //照明器具による消費電力 W/m^2
                if (room.LightingLoadRoomID == Constant.RoomLightShohi)
                {
                    //個別器具指定のときは面積あたりの消費電力を計算しない
                    room.LightingLoadPowerConsumptionPerSquareMeter = null;
                }
                else if (room.LightingLoadRoomID == 0)//器具なしのときは初期値設定画面から持ってくる
                {
                    // With no fixture, the per-square-metre value is copied straight from the
                    // defaults, with no cap.
                    room.LightingLoadPowerConsumptionPerSquareMeter = roomDefault.LightingLoadPowerConsumptionPerSquareMeter;
                }
                else
                {
                    // Missing values count as zero, which makes the product zero; for example, 20,
                    // 0.8 and 1.0 give 16.0 W/m².
                    decimal lightingLoadPowerConsumption = room.LightingLoadPowerConsumption ?? 0;
                    decimal lightingLoadCorrected = room.LightingLoadCorrected();
                    decimal lightingLoadcorrectionCoef = room.LightingLoadcorrectionCoef ?? 0;
                    decimal powerConsumptionPerSquareMeter = Math.Round(lightingLoadPowerConsumption * lightingLoadCorrected * lightingLoadcorrectionCoef, 1, MidpointRounding.AwayFromZero);

                    // Same 999.9 W/m² cap as in Revit-first mode.
                    if (powerConsumptionPerSquareMeter > 999.9m)
                    {
                        powerConsumptionPerSquareMeter = 999.9m;
                    }

                    // The default room wattage set next is overwritten by the closing calculation
                    // unless the per-square-metre value is null, which is the individual-fixture
                    // case.
                    room.LightingLoadPowerConsumptionPerSquareMeter = powerConsumptionPerSquareMeter;
                }

                //室 W
                room.LightingLoadPowerConsumptionPerRoom = roomDefault.LightingLoadPowerConsumptionPerRoom;
            }

            //照明消費電力（室、計算値）を計算する
            calcLightingLoadPowerConsumptionPerRoom(ref room);
        }

        /// <summary>
        /// 人体負荷を作る
        /// </summary>
        /// <param name="room">室オブジェクト</param>
        /// <param name="brarerexDocument">空調PLUS6深アルドキュメント</param>
        /// <param name="space">サーフェスモデルの空間オブジェクト</param>
        /// <param name="roomDefault">室標準設定</param>
        private void setHumanLoad(ref Room room, AlmDocument brarerexDocument, Space space, RoomDefault roomDefault)
        {
            // Revit-first mode takes density, people count and heat gains from the space.
            if (roomDefault.IndoorOption == RoomDefault.InputOptions.BYSPACE)
            {
                //Revit値優先の場合
                room.HumanLoadPeopleDensity = (decimal)space.PeopleDensity;//人体負荷の人員密度 人/m^2
                room.HumanLoadPeopleCount = (decimal)space.PeopleNumber;//人体負荷の人数

                // A people count of zero falls back to density times the wall-centre area,
                // unrounded.
                if (room.HumanLoadPeopleCount == 0)
                {
                    //解析結果の人数が0だったら面積と密度から計算する
                    room.HumanLoadPeopleCount = room.HumanLoadPeopleDensity * (decimal)space.AreaByWallCenter;
                }

                // A zero density is turned into null, which makes calcHumanLoadPeopleCount return
                // early and keep the count set above.
                if (room.HumanLoadPeopleDensity == 0)
                {
                    room.HumanLoadPeopleDensity = null;
                }

                // Sensible and latent heat per person come from the space in this mode.
                room.HumanLoadSH = (decimal)space.PeopleHeatGainSensible;//人体負荷 顕熱
                room.HumanLoadLH = (decimal)space.PeopleHeatGainLatent;//人体負荷 潜熱

                //人体部の計算結果
                calcHumanLoadPeopleCount(ref room);
            }
            else
            {
                //初期設定指定室優先の場合

                //人体発熱量のルームIDを探す
                HumanCalorificValue entityOfHumanCalorificValue = referHumanCalorificValue(brarerexDocument, roomDefault.HumanLoadRoomID);
                // Default-room mode. The entity is looked up by roomDefault.HumanLoadRoomID, in
                // the document first and then in the master data.
                if (entityOfHumanCalorificValue == null)
                {
                    //人体発熱量を持ってこれなかったら人体発熱量の初期値を入れておく
                    room.HumanLoadRoomID = 0;
                    room.HumanLoadPeopleDensity = roomDefault.HumanLoadPeopleDensity;//人体負荷の人員密度 人/m^2
                    room.HumanLoadPeopleCount = roomDefault.HumanLoadPeopleCount;//人体負荷の人数

                    // Density.Value throws InvalidOperationException when the default density is
                    // null; a non-null density makes the closing calculation replace this count
                    // anyway.
                    if (roomDefault.HumanLoadPeopleCount == 0)
                    {
                        //人数が0だったら面積と密度から計算する
                        room.HumanLoadPeopleCount = room.HumanLoadPeopleDensity.Value * (decimal)space.AreaByWallCenter;
                    }

                    room.HumanLoadSH = roomDefault.HumanLoadSH;//人体負荷 顕熱
                    room.HumanLoadLH = roomDefault.HumanLoadLH;//人体負荷 潜熱
                }
                else
                {
                    //人体発熱量を持ってこれたらそちらの人体発熱量を使用する
                    room.HumanLoadRoomID = entityOfHumanCalorificValue.ID;
                    room.HumanLoadPeopleDensity = entityOfHumanCalorificValue.PeopleDensity;//人体負荷の人員密度 人/m^2
                    // The count is cleared, so the closing calculation derives it from Area and
                    // the entity's density.
                    room.HumanLoadPeopleCount = 0;//解析結果の人体負荷の人数クリア
                    room.HumanLoadSH = entityOfHumanCalorificValue.SH;//人体負荷 顕熱
                    room.HumanLoadLH = entityOfHumanCalorificValue.LH;//人体負荷 潜熱
                }

                //人体部の計算結果
                calcHumanLoadPeopleCount(ref room);
            }
        }

        /// <summary>
        /// その他負荷を作る
        /// </summary>
        /// <param name="room">室オブジェクト</param>
        /// <param name="brarerexDocument">空調PLUS6深アルドキュメント</param>
        /// <param name="space">サーフェスモデルの空間オブジェクト</param>
        /// <param name="roomDefault">室標準設定</param>
        private void setOtherLoad(ref Room room, AlmDocument brarerexDocument, Space space, RoomDefault roomDefault)
        {
            // Revit-first mode has no linked entity and takes the space's equipment power per area
            // as the OA equipment figure.
            if (roomDefault.IndoorOption == RoomDefault.InputOptions.BYSPACE)
            {
                //Revit値優先の場合
                room.OtherLoadRoomID = 0;
                room.OtherLoadOAPowerConsumption = (decimal)space.EquipPowerPerArea;
            }
            else
            {
                //初期設定指定室優先の場合
                //その他負荷のルームを探す
                OfficeMachinePowerConsumption entityOfOfficeMachinePowerConsumption = referOfficeMachinePowerConsumption(brarerexDocument, roomDefault.OtherLoadRoomID);
                // An ID of 0 or an ID missing from both the document and the master data falls
                // back to the default OA wattage.
                if (entityOfOfficeMachinePowerConsumption == null)
                {
                    //その他負荷を持ってこれなかったらその他負荷の初期値を入れておく
                    room.OtherLoadRoomID = 0;
                    room.OtherLoadOAPowerConsumption = roomDefault.OtherLoadOAPowerConsumption;
                }
                else
                {
                    //その他負荷を持ってこれたらそちらの条件を使用する
                    room.OtherLoadRoomID = entityOfOfficeMachinePowerConsumption.ID;
                    room.OtherLoadOAPowerConsumption = entityOfOfficeMachinePowerConsumption.PowerConsumption;//OA機器の消費電力（W）
                }
            }

            // Load rates, large-equipment power and other sensible and latent loads always come
            // from the defaults, whatever the mode.
            room.OtherLoadOALoadRate = roomDefault.OtherLoadOALoadRate;//機器負荷率（％）
            room.OtherLoadLargePowerConsumption = roomDefault.OtherLoadLargePowerConsumption;//単独機器の消費電力（W）
            room.OtherLoadLargeLoadRate = roomDefault.OtherLoadLargeLoadRate;//単独機器の負荷率（％）
            room.OtherLoadSH = roomDefault.OtherLoadSH;//その他負荷 顕熱（W）
            room.OtherLoadLH = roomDefault.OtherLoadLH;//その他負荷 潜熱（W）

        }


        /// <summary>
        /// すきま風負荷を作る
        /// </summary>
        /// <param name="room">室オブジェクト</param>
        /// <param name="roomDefault">室標準設定</param>
        private void setDraftLoad(ref Room room, RoomDefault roomDefault)
        {
            //GUI上では参照して表示されるだけ初期化しておく
            //すきま風算定区分
            room.DraftLoadSashCalcCategory = SashDraftCalcType.SETMI;
            //サッシ方位
            room.DraftLoadSashDirection = SashDraftDirectionType.Minimum;
            //夏季外部風速
            room.DraftLoadSashSummerWindSpeed = WindSpeedType.Speed2;
            //冬季外部風速
            room.DraftLoadSashWinterWindSpeed = WindSpeedType.Speed3;

            // The sash fields above are fixed values, while the door ventilation counts and air
            // volumes are copied from the defaults.
            room.DraftLoadDoorSummerVentilationCount = roomDefault.DraftLoadDoorSummerVentilationCount;
            room.DraftLoadDoorWinterVentilationCount = roomDefault.DraftLoadDoorWinterVentilationCount;
            room.DraftLoadDoorSummerAirVolume = roomDefault.DraftLoadDoorSummerAirVolume;
            room.DraftLoadDoorWinterAirVolume = roomDefault.DraftLoadDoorWinterAirVolume;
        }

        /// <summary>
        /// 外気を作る
        /// </summary>
        /// <param name="room">室オブジェクト</param>
        /// <param name="space">サーフェスモデルの空間オブジェクト</param>
        /// <param name="zone">サーフェスモデルのゾーンオブジェクト</param>
        /// <param name="roomDefault">室標準設定</param>
        private void setOutdoorAir(ref Room room, Space space, Zone zone, RoomDefault roomDefault)
        {
            // In Revit-first mode only the per-room air volume is set from the space, and the
            // per-person rate, calculation flag and rates keep their current values.
            if (roomDefault.IndoorOption == RoomDefault.InputOptions.BYSPACE)
            {
                room.OutdoorAirPerRoom = (decimal)space.AirFlow;//室当たりの外気量（m３/h)
                // When the space has no air flow, the zone's per-person or per-room figures are
                // used instead.
                if (room.OutdoorAirPerRoom == 0)
                {
                    setOutdoorAirForRevit(space, ref room);
                }
            }
            else
            {
                //ゾーンの優先度チェックをしていない
                if (roomDefault.UseZoneSettingOutdoorAir)
                {
                    // Zone figures are used only when at least one of them is non-zero; otherwise
                    // both defaults apply.
                    if (space.ZoneAirFlowPerPerson != 0 || space.ZoneAirFlow != 0)
                    {
                        setOutdoorAirForRevit(space, ref room);
                    }
                    else
                    {
                        room.OutdoorAirPerPpeople = roomDefault.OutdoorAirPerPpeople;
                        room.OutdoorAirPerRoom = roomDefault.OutdoorAirPerRoom;
                    }
                }
                else
                {
                    room.OutdoorAirPerPpeople = roomDefault.OutdoorAirPerPpeople;
                    room.OutdoorAirPerRoom = roomDefault.OutdoorAirPerRoom;
                }

                // Calculation flag and seasonal rates always come from the defaults in this mode,
                // and then the room volume is recomputed from the people count.
                room.OutdoorAirIsCalc = roomDefault.OutdoorAirIsCalc;//外気量算定
                room.OutdoorAirSummerRate = roomDefault.OutdoorAirSummerRate;//外気量夏季１人あたりの有効外気比率（％）
                room.OutdoorAirWinterRate = roomDefault.OutdoorAirWinterRate;//外気量冬季１人あたりの有効外気比率（％）

                //室外気を計算する
                calcOutdoorAirPerRoom(ref room);
            }
        }

        /// <summary>
        /// Revitの外気設定をロードする
        /// </summary>
        /// <param name="space">サーフェスモデルの空間</param>
        /// <param name="room">ルーム</param>
        private void setOutdoorAirForRevit(Space space, ref Room room)
        {
            //人数当たりの外気があるか
            if (space.ZoneAirFlowPerPerson != 0)
            {
                // A per-person rate wins over a per-room volume; the room volume becomes people
                // count times rate, rounded up.
                room.OutdoorAirPerPpeople = (decimal)space.ZoneAirFlowPerPerson;
                //外気量計算
                calcOutdoorAirPerRoom(ref room);
            }
            //室当たりの外気
            else
            {
                // Clearing the per-person rate stops later outdoor air calculations from
                // overwriting the zone's per-room volume.
                room.OutdoorAirPerPpeople = null;
                room.OutdoorAirPerRoom = (decimal)space.ZoneAirFlow;
            }
        }

        /// <summary>
        /// 計算種別をセットする
        /// </summary>
        /// <param name="room">ルーム</param>
        /// <param name="space">サーフェスモデルの空間</param>
        private void setAirconCalcType(ref Room room, Space space)
        {
            //空調条件から計算種別をセットする
            room.AirconCalcType = SfRUtils.GetAirconCalcType(space.ACCondition);
        }

        /// <summary>
        /// 計算条件をセットする
        /// </summary>
        /// <param name="room">ルーム</param>
        /// <param name="roomDefault">室標準設定</param>
        private void setCalcCondition(ref Room room, RoomDefault roomDefault)
        {
            // Straight copies from the defaults; setIndoorConditionCorrected later reads
            // CeilingTempCorrectionCondition and CeilingTempCorrectionCoefDirectInput set here.
            room.CeilingTempCorrectionCondition = roomDefault.CeilingTempCorrectionCondition;//天井むら温度補正条件
            room.CeilingTempCorrectionCoefDirectInput = roomDefault.CeilingTempCorrectionCoefDirectInput;//天井むら温度補正係数の直接入力値
            room.CeilingTempCorrectionCoefSearch = roomDefault.CeilingTempCorrectionCoefSearch;//天井むら温度補正係数の検索値
            room.SHLoadCorrectionCoefSummarMargin = roomDefault.SHLoadCorrectionCoefSummarMargin;
            room.SHLoadCorrectionCoefSummarIntermittent = roomDefault.SHLoadCorrectionCoefSummarIntermittent;
            room.SHLoadCorrectionCoefSummerFun = roomDefault.SHLoadCorrectionCoefSummerFun;
            room.SHLoadCorrectionCoefWinterMargin = roomDefault.SHLoadCorrectionCoefWinterMargin;
            room.SHLoadCorrectionCoefWinterIntermittent = roomDefault.SHLoadCorrectionCoefWinterIntermittent;
            room.DirectionCoefCsv = roomDefault.DirectionCoefCsv;
            room.BlindAt9OpenCloseType = roomDefault.BlindAt9OpenCloseType;
            room.BlindOtherAt9OpenCloseType = roomDefault.BlindOtherAt9OpenCloseType;
            room.BlindSolarHeatValue = roomDefault.BlindSolarHeatValue;
            room.WinterInnerIsCalc = roomDefault.WinterInnerIsCalc;
            room.WinterInnerLightingLoadRate = roomDefault.WinterInnerLightingLoadRate;
            room.WinterInnerHumanLoadRate = roomDefault.WinterInnerHumanLoadRate;
            room.WinterInnerOtherLoadAppliance = roomDefault.WinterInnerOtherLoadAppliance;
            room.WinterInnerOtherLoadOther = roomDefault.WinterInnerOtherLoadOther;
            room.MinusTypeSummer = roomDefault.MinusTypeSummer;
            room.MinusTypeWinter = roomDefault.MinusTypeWinter;
        }

        /// <summary>
        /// 室内条件補正を作る
        /// </summary>
        /// <param name="room">室オブジェクト</param>
        private void setIndoorConditionCorrected(ref Room room)
        {
            //室内条件から持ってくる
            room.IndoorConditionSummerCorrectedDB = room.IndoorConditionSummerDB;//夏 天井ムラ補正室温(℃)
            // The corrected values start as exact copies, so with no correction they match the
            // design condition.
            room.IndoorConditionSummerCorrectedRH = room.IndoorConditionSummerRH;//夏 天井ムラ補正湿度（％）
            room.IndoorConditionSummerCorrectedH = room.IndoorConditionSummerH;//夏 天井ムラ補正エンタルピーH(kj/kg)
            room.IndoorConditionSummerCorrectedX = room.IndoorConditionSummerX;//夏 天井ムラ補正湿度X(kj/kg)
            room.IndoorConditionWinterCorrectedDB = room.IndoorConditionWinterDB;//冬 天井ムラ補正室温(℃)
            room.IndoorConditionWinterCorrectedRH = room.IndoorConditionWinterRH;//冬 天井ムラ補正湿度（％）
            room.IndoorConditionWinterCorrectedH = room.IndoorConditionWinterH;//冬 天井ムラ補正エンタルピーH(kj/kg)
            room.IndoorConditionWinterCorrectedX = room.IndoorConditionWinterX;//冬 天井ムラ補正湿度X(kj/kg)

            // Only the winter temperature is corrected; the summer corrected values stay as
            // copied.
            if (room.CeilingTempCorrectionCondition != CeilingTempCorrectionConditionType.NoCorrection)
            {
                decimal winterCorrDb = room.IndoorConditionWinterCorrectedDB ?? 0;
                decimal correctionCoef = room.CeilingTempCorrectionCoefDirectInput ?? 0;
                // Temperature times coefficient, rounded to one decimal, then passed through
                // ValidateTempDB. A null coefficient counts as zero, and .Value throws
                // InvalidOperationException if validation returns null. For example, 20.0 times
                // 1.1 gives 22.0.
                winterCorrDb = HeatCalcClass.ValidateTempDB(Math.Round(winterCorrDb * correctionCoef, 1, MidpointRounding.AwayFromZero)).Value;

                // X and H are recomputed only when the temperature actually changed, so an
                // unchanged value keeps the copied X and H.
                if (winterCorrDb != (room.IndoorConditionWinterCorrectedDB ?? 0))
                {
                    room.IndoorConditionWinterCorrectedDB = winterCorrDb;

                    // Start as null and are filled by ref from the corrected winter temperature
                    // and humidity.
                    decimal? winterCorrX = null;
                    decimal? winterCorrH = null;

                    //冬季　湿度X、エンタルピーHを求める ===========================
                    HeatCalcClass.CalcAirTempXAndH(room.IndoorConditionWinterCorrectedDB, room.IndoorConditionWinterCorrectedRH, ref winterCorrX, ref winterCorrH);

                    //補正湿度X、補正エンタルピーHを再計算する
                    room.IndoorConditionWinterCorrectedX = winterCorrX;//冬 天井むら補正湿度X
                    room.IndoorConditionWinterCorrectedH = winterCorrH;//冬 天井むら補正エンタルピーH(kj/kg)
                }
            }
        }

        /// <summary>
        /// ゾーン情報のセットをする
        /// </summary>
        /// <param name="room">ルーム</param>
        /// <param name="brarerexDocument">空調PLUS6深アルドキュメント</param>
        private void setZone(ref Room room, AlmDocument brarerexDocument)
        {
            //親から子に向かってゾーンを検索する
            //親がいる：子はいない
            //親がいない：親
            //親がいない：子は２つ以上いる　・・・まあ、無いと思われるが
            Belnedex.Brarerex.AcLoad6.Model.Entity.Zone zone = brarerexDocument.Zones[0];
            // Walks down from the first zone, each time taking the first zone whose ParentID is
            // the current ID, and stops at a zone with no child. With zone 1, zone 2 under 1 and
            // zone 3 under 2, the room gets zone 3. An empty zone list makes Zones[0] throw
            // ArgumentOutOfRangeException.
            while (brarerexDocument.Zones.Any(x => x.ParentID == zone.ID))
            {
                zone = brarerexDocument.Zones.Find(x => x.ParentID == zone.ID);
            }

            // The room also takes its load total category and other-direction totals from that
            // zone.
            room.ZoneID = zone.ID;

            room.RoomLoadTotalCategory = zone.RoomLoadTotalCategory;
            room.OtherTotalDirections = zone.OtherTotalDirections;
        }

        /// <summary>
        /// 照明消費電力（室、計算値）を計算する
        /// </summary>
        /// <param name="room"></param>
        private void calcLightingLoadPowerConsumptionPerRoom(ref Room room)
        {
            // A null per-square-metre value leaves the existing room wattage unchanged.
            if (room.LightingLoadPowerConsumptionPerSquareMeter == null)
            {
                return;
            }

            decimal powerConsunptionPerRoom = 0;

            // Individual fixture: wattage times count, rounded to whole watts; 40 W times 12 units
            // gives 480.
            if (room.LightingLoadRoomID == Constant.RoomLightShohi)
            {
                decimal sangoTankaSetumeiShu_W = room.LightingLoadPowerConsumptionPerUnit ?? 0;//照明器具の個別器具仕様値（W）
                decimal sangoTankaSetumeiShu_Count = room.LightingLoadUnitCount ?? 0;//照明器具の個別器具台数
                powerConsunptionPerRoom = Math.Round(sangoTankaSetumeiShu_W * sangoTankaSetumeiShu_Count, MidpointRounding.AwayFromZero);
            }
            else
            {
                // Otherwise Area times W/m², rounded to whole watts with halves away from zero;
                // 20.0 m² at 10.5 W/m² gives 210.
                decimal area = room.Area ?? 0;
                decimal powerConsumptionPerSquareMeter_W_M2 = room.LightingLoadPowerConsumptionPerSquareMeter.Value;//照明器具消費電力 W/m^2
                powerConsunptionPerRoom = Math.Round(area * powerConsumptionPerSquareMeter_W_M2, MidpointRounding.AwayFromZero);
            }

            // Room wattage is capped at 999999.
            if (powerConsunptionPerRoom > 999999)
            {
                powerConsunptionPerRoom = 999999;
            }

            room.LightingLoadPowerConsumptionPerRoom = powerConsunptionPerRoom;
        }

        /// <summary>
        /// 人体負荷の計算
        /// </summary>
        /// <param name="room"></param>
        private void calcHumanLoadPeopleCount(ref Room room)
        {
            // A null density keeps the current count, as set by setHumanLoad in Revit-first mode.
            if (room.HumanLoadPeopleDensity == null)
            {
                return;
            }

            // Area times density rounded to whole people, with halves away from zero; 12.0 m² at
            // 0.2 gives 2.4, rounded to 2.
            decimal peopleCountSetumeiDelimitedList = Math.Round((room.Area ?? 0) * room.HumanLoadPeopleDensity.Value, MidpointRounding.AwayFromZero);

            // A room with both area and density non-zero gets at least one person; 5 m² at 0.05
            // gives 0.25, which rounds to 0 and is raised to 1.
            if (peopleCountSetumeiDelimitedList == 0)
            {
                if (room.HumanLoadPeopleDensity.Value != 0)
                {
                    if ((room.Area ?? 0) != 0)
                    {
                        peopleCountSetumeiDelimitedList = 1;
                    }
                }
            }

            room.HumanLoadPeopleCount = peopleCountSetumeiDelimitedList;
        }

        /// <summary>
        /// 室外気を計算する
        /// </summary>
        /// <param name="room"></param>
        private void calcOutdoorAirPerRoom(ref Room room)
        {
            // Without a per-person rate, the per-room volume is treated as entered directly and
            // left alone.
            if (room.OutdoorAirPerPpeople == null)
            {
                return;
            }

            decimal pp = room.HumanLoadPeopleCount ?? 0;//人体負荷の人数
            decimal per = room.OutdoorAirPerPpeople ?? 0;//人当たりの外気量 m３/h

            // Always rounded up; 3 people at 25.5 m³/h gives 76.5, stored as 77.
            room.OutdoorAirPerRoom = Math.Ceiling(pp * per);//室当たり外気量 m３/h //切り上げに固定する
        }

        /// <summary>
        /// 室内条件の参照
        /// </summary>
        /// <param name="brarerexDocument">空調PLUS6深アルドキュメント</param>
        /// <param name="id">検索ルーム室内条件ID</param>
        private IndoorCondition referIndoorCondition(AlmDocument brarerexDocument, int id)
        {

            // ID 0 means no linked entity. Document entries are searched before the master data,
            // so a document entry with the same ID takes priority.
            if (id == 0)
            {
                return null;
            }

            //ドキュメントにある室内条件から探す
            IndoorCondition indoorCondition = brarerexDocument.IndoorConditions.Find(x => x.ID == id);

            //見つからなかったらマスタにある室内条件から探す
            if (indoorCondition == null)
            {
                indoorCondition = Converter.BrarerexMasterData.IndoorConditions.Find(x => x.ID == id);
            }

            return indoorCondition;
        }

        /// <summary>
        ///照明消費電力の参照
        /// </summary>
        /// <param name="brarerexDocument">空調PLUS6深アルドキュメント</param>
        /// <param name="id">検索ルーム照明器具ID</param>
        /// <returns>照明消費電力</returns>
        private LightingPowerConsumption referLightingPowerConsumption(AlmDocument brarerexDocument, int id)
        {
            // RoomLightShohi marks individual fixtures rather than an entity, so like 0 it is
            // never looked up.
            if (id == 0 || id == Constant.RoomLightShohi)
            {
                return null;
            }

            //ドキュメントにある照明器具から探す
            LightingPowerConsumption lightingPowerConsumption = brarerexDocument.LightingPowerConsumptions.Find(x => x.ID == id);

            //見つからなかったらマスタにある照明器具から探す
            if (lightingPowerConsumption == null)
            {
                lightingPowerConsumption = Converter.BrarerexMasterData.LightingPowerConsumptions.Find(x => x.ID == id);
            }

            return lightingPowerConsumption;
        }

        /// <summary>
        ///人体発熱量の参照
        /// </summary>
        /// <param name="brarerexDocument">空調PLUS6深アルドキュメント</param>
        /// <param name="id">検索ルーム人体発熱量ID</param>
        /// <returns>人体発熱量</returns>
        private HumanCalorificValue referHumanCalorificValue(AlmDocument brarerexDocument, int id)
        {
            // ID 0 means no linked heat-gain entity; lookup order is the document, then the master
            // data.
            if (id == 0)
            {
                return null;
            }

            //ドキュメントにある人体発熱量から探す
            HumanCalorificValue humanCalorificValue = brarerexDocument.HumanCalorificValues.Find(x => x.ID == id);

            //見つからなかったらマスタにある人体発熱量から探す
            if (humanCalorificValue == null)
            {
                humanCalorificValue = Converter.BrarerexMasterData.HumanCalorificValues.Find(x => x.ID == id);
            }

            return humanCalorificValue;
        }

        /// <summary>
        ///OA機器消費電力の参照
        /// </summary>
        /// <param name="brarerexDocument">空調PLUS6深アルドキュメント</param>
        /// <param name="id">検索ルームOA機器消費電力ID</param>
        /// <returns>OA機器消費電力</returns>
        private OfficeMachinePowerConsumption referOfficeMachinePowerConsumption(AlmDocument brarerexDocument, int id)
        {
            // ID 0 means no linked OA equipment entity; lookup order is the document, then the
            // master data.
            if (id == 0)
            {
                return null;
            }

            //ドキュメントにあるOA機器消費電力から探す
            OfficeMachinePowerConsumption officeMachinePowerConsumption = brarerexDocument.OfficeMachinePowerConsumptions.Find(x => x.ID == id);

            //見つからなかったらマスタにあるOA機器消費電力から探す
            if (officeMachinePowerConsumption == null)
            {
                officeMachinePowerConsumption = Converter.BrarerexMasterData.OfficeMachinePowerConsumptions.Find(x => x.ID == id);
            }

            return officeMachinePowerConsumption;
        }
    }
}
