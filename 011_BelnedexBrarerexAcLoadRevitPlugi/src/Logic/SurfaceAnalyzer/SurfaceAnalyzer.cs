/*
 * Converts a Revit energy analysis detail model into an AlriDex surface model document holding
 * surfaces, openings, window types and constructions. Analyzer first walks every analytical space
 * and its surfaces, building each surface once and attaching it to the spaces it bounds. It then
 * adds shading surfaces, turns the collected Revit types into OrgConstruction entries, and finally
 * sums each surface's thickness from its construction's materials. While surfaces are built they
 * record a "cons-N" reference, and the nested RevitConstructionIds list assigns N by Revit type
 * UniqueId, so the construction pass has to come after both surface passes. The counters and the
 * SurfaceElemId map live on the instance and are not reset by Analyzer.
 */
using AlriDex.Geometory;
using AlriDex.Revit.Logic;
using AlriDex.SurfaceModel;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using IW = Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using Document = Autodesk.Revit.DB.Document;
using Surface = AlriDex.SurfaceModel.Surface;

using System.Collections.Generic;
using System.Linq;
using Belnedex.CommonEntity.Building;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.SurfaceAnalyzer
{
    class SurfaceAnalyzer
    {
        /// <summary>
        /// Keys are the integers parsed from Revit SurfaceIds, and each maps to itself, so the
        /// dictionary works as the set of surfaces already built. A key is removed again when its
        /// surface is dropped as too small.
        /// </summary>
        public Dictionary<int, int> SurfaceElemId { get; set; } = null;

        /// <summary>
        /// Maps a Revit analytical space's integer element id to the number used in its "sp-N" id.
        /// Every primary and adjacent space met during analysis needs an entry, because lookups
        /// index the dictionary directly.
        /// </summary>
        private Dictionary<int, int> spaceIdDict { get; set; } = null;

        private log4net.ILog logger { get; set; } =
                     log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType);

        /// <summary>
        /// Next construction number, starting at 1. AddOrGet takes it by ref and advances it only
        /// when a new Revit type is registered, so the first distinct type gets cons-1 and the
        /// second cons-2.
        /// </summary>
        private int consNo = 1;
        /// <summary>Window ConstructionにつけるID</summary>
        private int windowConsNo { get; set; } = 1;
        /// <summary>
        /// Distinct Revit types met while building surfaces, keyed by type UniqueId; Analyzer turns
        /// each one into an OrgConstruction after all surfaces exist.
        /// </summary>
        private RevitConstructionIds constructionList { get; set; } = new RevitConstructionIds();

        //空間ID
        public SurfaceAnalyzer(Dictionary<int, int> spaceIdDict)
        {
            logger.Info(AlriDex.Common.LogUtility.GetStartLog("spaceIdDict:{0}", spaceIdDict));
            SurfaceElemId = new Dictionary<int, int>();
            constructionList = new RevitConstructionIds();
            this.spaceIdDict = spaceIdDict;

            logger.Info(AlriDex.Common.LogUtility.GetStartLog("spaceIdDict:{0}", spaceIdDict));
        }

        //サーフェス解析
        //引数：ドキュメント，エネルギー解析
        public void Analyzer(AlriDex.SurfaceModel.Document surfaceDocument,
            Document revitDocument, EnergyAnalysisDetailModel energyAnalysis, IW.AnalyzeArgs args)
        {
            logger.Info(AlriDex.Common.LogUtility.GetStartLog(
                "revitDocument:{0} - surfaceDocument:{1} - energyAnalysis:{2} - args:{3}",
                revitDocument, surfaceDocument, energyAnalysis, args));

            // Space-bounded surfaces are built first. This pass and the shading pass below both
            // fill constructionList, which the construction loop then reads.
            analyzeAllSpaceSurfaces(surfaceDocument, revitDocument, energyAnalysis, args);

            //シェード
            foreach (var revitSu in energyAnalysis.GetAnalyticalShadingSurfaces())
            {
                AlriDex.Common.ExceptionManager.Try(logger,
                SfRConst.ExceptionGroup_Prefix_サーフェス + AlriDex.Common.ExceptionManager.CurrentGroupName,
                    "Analyzer", revitSu,
                    () =>
                    {
                        // Shading surfaces use the same conversion, but they get no openings, no
                        // small-area pruning and no space membership; their Uids are listed
                        // separately.
                        var surface = analyzeSurface(revitSu, surfaceDocument, revitDocument, args);

                        surfaceDocument.ShadeSurfaceUids.Add(surface.Uid);

                    }, BrarerexExceptionManagerKeyCreator.CreateKey);
            }

            // Runs after every surface has registered its type, so each distinct type becomes one
            // OrgConstruction with the same "cons-N" number that the surfaces already reference.
            foreach (var revitConstruction in constructionList.List)
            {
                AlriDex.Common.ExceptionManager.Try(logger,
                SfRConst.ExceptionGroup_Prefix_サーフェス + AlriDex.Common.ExceptionManager.CurrentGroupName,
                    "Analyzer", revitConstruction,
                    () =>
                    {
                        revitConstruction.CreateConstruction(revitConstruction.AlmType, surfaceDocument, args);
                    }, BrarerexExceptionManagerKeyCreator.CreateKey);
            }

            foreach (var surface in surfaceDocument.AllSurfaces)
            {
                AlriDex.Common.ExceptionManager.Try(logger,
                SfRConst.ExceptionGroup_Prefix_サーフェス + AlriDex.Common.ExceptionManager.CurrentGroupName,
                    "Analyzer", surface,
                    () =>
                    {
                        // Matches the surface's "cons-N" reference against the constructions just
                        // created. A surface with an empty reference, or whose construction was
                        // not added, keeps its existing Thickness; a construction without
                        // materials gives a sum of 0.
                        var oSurface = surfaceDocument.OrgConstructions.FirstOrDefault(item => item.Id == surface.ConstructionIdRef);
                        if (oSurface != null)
                        {
                            surface.Thickness = oSurface.Materials.Sum(x => x.Thickness);
                        }
                    }, BrarerexExceptionManagerKeyCreator.CreateKey);
            }

            logger.Info(AlriDex.Common.LogUtility.GetEndLog(
                "revitDocument:{0} - surfaceDocument:{1} - energyAnalysis:{2} - args:{3}",
                revitDocument, surfaceDocument, energyAnalysis, args));
        }

        /// <summary>
        /// Builds one Surface from a Revit analytical surface and registers it in SurfaceElemId,
        /// AllSurfaces and RawSurfaces before filling its fields, so a caller that drops it must
        /// undo the first two. Registering an id already in SurfaceElemId throws from
        /// Dictionary.Add.
        /// </summary>
        private Surface analyzeSurface(EnergyAnalysisSurface revitSu, AlriDex.SurfaceModel.Document surfaceDocument,
            Document revitDocument, IW.AnalyzeArgs args)
        {
            // Drops the first three characters of the Revit surface id and parses the rest, so an
            // id whose tail is 42 becomes key 42 and Id "su-42". A non-numeric tail makes
            // int.Parse throw.
            int id = int.Parse(revitSu.SurfaceId.Substring(3));
            Surface su = new Surface();
            su.Id = "su-" + id.ToString();
            SurfaceElemId.Add(id, id);
            surfaceDocument.AllSurfaces.Add(su);
            surfaceDocument.RawSurfaces.Add(su);
            su.Name = revitSu.SurfaceName;
            su.ComponentType = SfRUtils.RevitSurfaceTypeToSuffixCode(revitSu.Type);
            su.CadSurfaceTypeString = revitSu.Type.ToString();
            su.NormalVector = new CartesianPoint(revitSu.Normal.X, revitSu.Normal.Y, revitSu.Normal.Z);

            //空間ID-1
            var analyticalSpace = revitSu.GetAnalyticalSpace();
            if (analyticalSpace != null)
            {
                // Indexes spaceIdDict directly, so a space missing from it throws
                // KeyNotFoundException.
                su.SpaceIdRef1 = "sp-" + spaceIdDict[analyticalSpace.Id.IntegerValue];
            }
            //空間ID-2
            var analyticalSpace2 = revitSu.GetAdjacentAnalyticalSpace();
            // SpaceIdRef2 stays unset when there is no adjacent space or when it has the same
            // element id as the primary space.
            if (analyticalSpace2 != null && analyticalSpace2.Id != analyticalSpace.Id)
            {
                su.SpaceIdRef2 = "sp-" + spaceIdDict[analyticalSpace2.Id.IntegerValue];
            }

            su.OriginalDescription = revitSu.OriginatingElementDescription;

            string constructionId = "";  //構造ID
            string elementType = "";
            // As a side effect this also registers the surface's Revit type in constructionList;
            // when no element can be resolved, the reference is left empty.
            if (getConstructionBaseData(ref revitDocument, revitSu, out constructionId, out elementType))
            {
                su.ConstructionIdRef = constructionId;
            }
            else
            {
                su.ConstructionIdRef = "";
            }
            // Converts radians to whole degrees: an azimuth of π/2 gives 90.
            su.Azimuth = System.Math.Round(revitSu.Azimuth * 180 / System.Math.PI, 0);
            su.Width = System.Math.Round(ParameterUtilities.ToMeters(revitSu.Width), 8);  //万分の一ゴミが残るので
            su.Height = System.Math.Round(ParameterUtilities.ToMeters(revitSu.Height), 8);
            // Tilt is copied as Revit reports it, with no degree conversion, unlike Azimuth.
            su.Tilt = revitSu.Tilt;
            su.CadObjectId = revitSu.UniqueId;  //Guidを登録しておく

            // ConvertCartesianPoint converts the polyloop points to meters and rounds them to 8
            // digits.
            List<CartesianPoint> polyLoop = ConvertCartesianPoint(revitSu.GetPolyloop());
            su.PolyLoop.CartesianPoints.AddRange(polyLoop);
            return su;
        }

        /// <summary>Revitの面情報をAnalyticalSpaceから辿って解析する</summary>
        private void analyzeAllSpaceSurfaces(AlriDex.SurfaceModel.Document surfaceDocument,
            Document revitDocument, EnergyAnalysisDetailModel eadm, IW.AnalyzeArgs args)
        {
            // Each analytical space's surfaces are attached to the existing model space with the
            // matching "sp-N" id, so that space must already be in surfaceDocument.Spaces.
            foreach (var revitSp in eadm.GetAnalyticalSpaces())
            {
                AlriDex.Common.ExceptionManager.Try(logger,
                AlriDex.Common.ExceptionManager.CurrentGroupName,
                    "analyzeAllSpaceSurfaces", revitSp,
                    () =>
                    {
                        string spaceId = "sp-" + spaceIdDict[revitSp.Id.IntegerValue];
                        var space = surfaceDocument.Spaces.FirstOrDefault(item => item.Id == spaceId);

                        foreach (var revitSu in revitSp.GetAnalyticalSurfaces())
                        {
                            int id = int.Parse(revitSu.SurfaceId.Substring(3));
                            Surface su = null;
                            // A surface between two spaces is met once per space. The second time,
                            // the already-built Surface is looked up by its "su-N" id instead of
                            // being rebuilt.
                            if (SurfaceElemId.ContainsKey(id))
                            {
                                string surfaceId = "su-" + id.ToString();
                                su = surfaceDocument.AllSurfaces.FirstOrDefault(item => item.Id == surfaceId);
                            }
                            else
                            {
                                su = analyzeSurface(revitSu, surfaceDocument, revitDocument, args);

                                // Openings are read only for surfaces that are neither roofs nor
                                // horizontal, so openings created here always get the 開口 component
                                // type from createSurfaceOpening.
                                if (su.ComponentType != ComponentTypes.屋上
                                    && !su.IsHorizontal())
                                {
                                    foreach (var revitOpening in revitSu.GetAnalyticalOpenings())
                                    {
                                        AlriDex.SurfaceModel.Opening opening =
                                            analyzeOpening(revitDocument, revitOpening, surfaceDocument, su);
                                        su.Openings.Add(opening);
                                    }
                                }


                                // Surfaces with area below 0.01 are dropped from AllSurfaces and
                                // SurfaceElemId but stay in RawSurfaces. Because the key is
                                // removed, the same Revit surface met from another space is built
                                // and checked again. The type it registered stays in
                                // constructionList.
                                if (su.Area < 0.01)
                                {
                                    //小さい面は削除する
                                    SurfaceElemId.Remove(id);
                                    surfaceDocument.AllSurfaces.Remove(su.Uid);
                                    continue;
                                }
                            }

                            // Adds the surface to the space being walked, skipping it if already
                            // present.
                            if (space.SurfaceIds.Contains(su.Id) == false)
                            {
                                space.SurfaceIds.Add(su.Id);
                            }

                            // The surface is also attached to the space Revit reports as its
                            // primary one. The Contains check keeps this from adding a duplicate
                            // when that is the space being walked.
                            var space2 = revitSu.GetAnalyticalSpace();
                            if (space2 != null)
                            {
                                string space2id = "sp-" + spaceIdDict[space2.Id.IntegerValue];
                                var docSpace2 = surfaceDocument.Spaces.FirstOrDefault(item => item.Id == space2id);
                                if (docSpace2.SurfaceIds.Contains(su.Id) == false)
                                {
                                    docSpace2.SurfaceIds.Add(su.Id);
                                }
                            }
                        }
                    }, BrarerexExceptionManagerKeyCreator.CreateKey);
            }
        }
        
        /// <summary>
        /// Revitの構造情報
        /// </summary>
        /// <param name="revitDocument"></param>
        /// <param name="revitEnergyAnalysisSurface"></param>
        /// <param name="constructionId"></param>
        /// <param name="elementType"></param>
        /// <returns></returns>
        private bool getConstructionBaseData(ref Document revitDocument,
EnergyAnalysisSurface revitEnergyAnalysisSurface,
out string constructionId, out string elementType)
        {
            // Both outs start empty, so a false return, or a linked description without a
            // bracketed id, leaves constructionId as "".
            constructionId = "";
            elementType = "";

            if (revitDocument == null || revitEnergyAnalysisSurface == null)
            {
                return false;
            }
            // A host-model surface resolves its element directly. Otherwise the surface is
            // resolved through the link instance named by CADLinkUniqueId.
            Element revitElement = revitDocument.GetElement(revitEnergyAnalysisSurface.CADObjectUniqueId);
            if (revitElement != null)
            {
                elementType = revitElement.GetType().ToString();
                constructionId = getConstructionNoId(ref revitDocument, revitElement, revitEnergyAnalysisSurface);
            }
            else
            {
                revitElement = revitDocument.GetElement(revitEnergyAnalysisSurface.CADLinkUniqueId);
                if (revitElement == null)
                {
                    return false;
                }
                // The element is cast directly, so a non-link element here throws
                // InvalidCastException.
                RevitLinkInstance linkInstance = (RevitLinkInstance)revitElement;
                Document linkDoc = linkInstance.GetLinkDocument();

                // The linked element's id is read from the bracketed number in the description.
                // Without one, the method still returns true with an empty constructionId.
                var ElementId = convertOriginatingElementDescriptionToElementId(revitEnergyAnalysisSurface.OriginatingElementDescription);
                if (ElementId != null)
                {
                    Element element = linkDoc.GetElement(ElementId);
                    Document linkElementDoc = linkInstance.GetLinkDocument();
                    elementType = element.GetType().ToString();
                    // The linked document is passed, so the type is later resolved in the linked
                    // model rather than the host.
                    constructionId = getConstructionNoId(ref linkElementDoc, element, revitEnergyAnalysisSurface);
                }
            }
            return true;
        }

        private string getConstructionNoId(ref Document revitDocument, Element elem, EnergyAnalysisSurface revitEnergyAnalysisSurface)
        {
            // Constructions are keyed by the element's type, not the element, so every element of
            // one type shares one "cons-N". The dedupe key is the type's UniqueId, so a type first
            // seen under one component type keeps that AlmType even when later surfaces of that
            // type have another.
            ElementId elmTypeId = elem.GetTypeId();

            var elemType = revitDocument.GetElement(elmTypeId);
            // isHost is passed as true with linkId -1 in both cases. For linked elements the
            // document passed is the linked one, so the IsHost branch of
            // getElementAndGuidForIsHost still finds the type there.
            var revitConId = new RevitConstructionId(true, ref revitDocument, elmTypeId.IntegerValue, -1, SfRUtils.RevitSurfaceTypeToSuffixCode(revitEnergyAnalysisSurface.Type), elemType.UniqueId);
            // Returns the existing entry when the type's UniqueId is already listed; otherwise it
            // numbers the new entry from consNo. For example, with consNo 3 a new type gets ConsNo
            // 3 and consNo becomes 4.
            revitConId = constructionList.AddOrGet(revitConId, SfRUtils.RevitSurfaceTypeToSuffixCode(revitEnergyAnalysisSurface.Type), ref this.consNo);
            return "cons-" + revitConId.ConsNo.ToString();
        }

        private AlriDex.SurfaceModel.Opening analyzeOpening(Document revitDocument, EnergyAnalysisOpening revitOpening,
            AlriDex.SurfaceModel.Document surfaceDocument, Surface surface)
        {
            // Opening geometry and ids are filled first; the window type lookup below only adds
            // type references.
            AlriDex.SurfaceModel.Opening opening = createSurfaceOpening(revitOpening, surface);

            OrgWindowType orgWindowType = null;

            // An empty link id means the opening's element is in the host model and is found by
            // its own UniqueId. When both ids are set, neither branch runs and the opening gets no
            // window type.
            if (string.IsNullOrEmpty(revitOpening.CADLinkUniqueId))
            {
                //入れ子リンクではない場合
                Element element = revitDocument.GetElement(revitOpening.CADObjectUniqueId);

                orgWindowType = ensureOrgWindowType(element, revitDocument, opening, ref surfaceDocument);
            }
            else if (string.IsNullOrEmpty(revitOpening.CADObjectUniqueId))
            {
                //入れ子リンクの場合
                var revitLinkInstace = revitDocument.GetElement(revitOpening.CADLinkUniqueId) as RevitLinkInstance;
                if (revitLinkInstace != null)
                {
                    var linkDoc = revitLinkInstace.GetLinkDocument();
                    var ElementId = convertOriginatingElementDescriptionToElementId(revitOpening.OriginatingElementDescription);
                    if (ElementId != null)
                    {
                        var element = linkDoc.GetElement(ElementId);
                        orgWindowType = ensureOrgWindowType(element, linkDoc, opening, ref surfaceDocument);
                        if (orgWindowType != null)
                        {
                            // For linked openings, CadObjectId is replaced with the family
                            // symbol's UniqueId, and the window type records the link. Window
                            // types are reused across openings, so the last linked opening
                            // processed sets LinkGUID.
                            opening.CadObjectId = orgWindowType.OrgElemId.ElementGUID;
                            orgWindowType.OrgElemId.LinkGUID = revitOpening.CADLinkUniqueId;
                        }
                    }
                }
            }

            if (orgWindowType != null)
            {
                opening.ConstructionExId = orgWindowType.ConstructionExId;
                opening.WindowTypeIdRef = orgWindowType.Id;
            }
            return opening;
        }

        private ElementId convertOriginatingElementDescriptionToElementId(string originatingElementDescription)
        {
            // Returns the integer between the first '[' and the first ']', so "Wall [123]" gives
            // ElementId 123. Text lacking either bracket gives null.
            if (originatingElementDescription.IndexOf("[") == -1 || originatingElementDescription.IndexOf("]") == -1)
            {
                return null;
            }
            int start = originatingElementDescription.IndexOf("[");
            int end = originatingElementDescription.IndexOf("]");

            return new ElementId(AlriDex.Common.ConvertUtility.ToInt(originatingElementDescription.Substring(start + 1, end - start - 1)));
        }

        private static AlriDex.SurfaceModel.Opening createSurfaceOpening(EnergyAnalysisOpening revitOpening, Surface surface)
        {
            AlriDex.SurfaceModel.Opening opening = new AlriDex.SurfaceModel.Opening();
            opening.Id = revitOpening.OpeningId;
            opening.Name = revitOpening.Name;
            opening.OpeningTypeString = revitOpening.Type.ToString();
            // An opening takes the roof component type from a roof host and is 開口 otherwise. The
            // component type also separates window types later.
            if (surface.ComponentType == ComponentTypes.屋上)
            {
                opening.ComponentType = ComponentTypes.屋上;
            }
            else
            {
                opening.ComponentType = ComponentTypes.開口;
            }
            opening.OriginalDescription = revitOpening.OriginatingElementDescription;
            opening.HostIdRef = surface.Id;
            opening.OpeningUniqueId = revitOpening.CADObjectUniqueId;
            opening.Width = System.Math.Round(ParameterUtilities.ToMeters(revitOpening.Width), 8);
            opening.Height = System.Math.Round(ParameterUtilities.ToMeters(revitOpening.Height), 8);
            // Falls back to the link instance's UniqueId when the opening has no element UniqueId
            // of its own.
            opening.CadObjectId = string.IsNullOrEmpty(revitOpening.CADObjectUniqueId) ?
                revitOpening.CADLinkUniqueId : revitOpening.CADObjectUniqueId;
            List<CartesianPoint> polyLoop = ConvertCartesianPoint(revitOpening.GetPolyloop());
            opening.PolyLoop.CartesianPoints.AddRange(polyLoop);
            return opening;
        }

        private OrgWindowType ensureOrgWindowType(Element elem, Document document, AlriDex.SurfaceModel.Opening opening,
            ref AlriDex.SurfaceModel.Document surfaceDocument)
        {
            //InvalidCastException事象対応
            OrgWindowType orgWindowType = null;
            // Only family instances with a symbol get a window type. Anything else returns null,
            // and the opening keeps no type reference.
            var familyInstance = elem as FamilyInstance;
            if (familyInstance?.Symbol == null)
            {
                return orgWindowType;
            }

            //ドアまたはウィンドウのみ
            {
                var elemGuid = new ElementGuid("", familyInstance.Symbol.UniqueId);
                // The key is the JSON of a one-item ElementGuid list with an empty link part, the
                // same shape used for construction ids. A type is reused only when both this key
                // and the component type match, so one symbol used under two component types
                // yields two window types.
                string guid = Belnedex.CommonEntity.EntityBase.SerializeJson(new List<ElementGuid> { elemGuid });
                orgWindowType = surfaceDocument.OrgWindowTypes.FirstOrDefault(x => x.ConstructionExId == guid && x.ComponentType == opening.ComponentType);
                if (orgWindowType == null)
                {
                    orgWindowType = createSurfaceOrgWindowType(familyInstance.Symbol, elemGuid, guid, opening);
                    surfaceDocument.OrgWindowTypes.Add(orgWindowType);
                }
            }
            return orgWindowType;
        }

        /// <summary>
        /// Same lookup-or-create as the element overload, but it takes a caller-supplied
        /// ElementGuid and symbol, so the key can carry a link part.
        /// </summary>
        private OrgWindowType ensureOrgWindowType(AlriDex.SurfaceModel.Document surfaceDocument, ElementGuid elemGuid,
            FamilySymbol familySymbol, AlriDex.SurfaceModel.Opening opening)
        {

            //ドアまたはウィンドウのみ
            OrgWindowType orgWindowType = null;
            {
                string guid = Belnedex.CommonEntity.EntityBase.SerializeJson(new List<ElementGuid> { elemGuid });
                orgWindowType = surfaceDocument.OrgWindowTypes.FirstOrDefault(x => x.ConstructionExId == guid && x.ComponentType == opening.ComponentType);
                if (orgWindowType == null)
                {
                    orgWindowType = createSurfaceOrgWindowType(familySymbol, elemGuid, guid, opening);
                    surfaceDocument.OrgWindowTypes.Add(orgWindowType);
                }
            }
            return orgWindowType;
        }

        private OrgWindowType createSurfaceOrgWindowType(FamilySymbol familySymbol, ElementGuid elemGuid, string guid,
            AlriDex.SurfaceModel.Opening opening)
        {
            OrgWindowType orgWindowType = new OrgWindowType();
            orgWindowType.OrgElemId = elemGuid;
            orgWindowType.ConstructionExId = guid;
            FamilyThermalProperties thermalProperties = familySymbol.GetThermalProperties();

            var category = familySymbol.Category;

            if (category != null)
            {
                // A type counts as a door when its category name contains the Japanese or English
                // word for door. A missing category means it is not a door.
                if (category.Name.Contains("ドア") || category.Name.Contains("Door"))
                {
                    orgWindowType.IsDoor = true;
                }
                else
                {
                    orgWindowType.IsDoor = false;
                }
            }
            else
            {
                orgWindowType.IsDoor = false;
            }

            orgWindowType.ComponentType = opening.ComponentType;

            // Post-increment, so the first window type this analyzer creates is "opn-1" and the
            // next is "opn-2".
            orgWindowType.Id = "opn-" + windowConsNo++;
            orgWindowType.Name = familySymbol.Family.Name + " " + familySymbol.Name;
            orgWindowType.GlassName = familySymbol.Family.Name;

            // Width and height come from the door width and height parameters when the symbol has
            // them; otherwise they stay at their defaults.
            if (familySymbol.get_Parameter(BuiltInParameter.DOOR_WIDTH) != null)
            {
                var width = familySymbol.get_Parameter(BuiltInParameter.DOOR_WIDTH).AsDouble();
                orgWindowType.Width = ParameterUtilities.ToMeters(width);
            }
            if (familySymbol.get_Parameter(BuiltInParameter.DOOR_HEIGHT) != null)
            {
                var height = familySymbol.get_Parameter(BuiltInParameter.DOOR_HEIGHT).AsDouble();
                orgWindowType.Height = ParameterUtilities.ToMeters(height);
            }

            orgWindowType.Description = familySymbol.Family.Name + " " + familySymbol.Name;
            // Without thermal properties, the type gets no U-value or solar heat gain coefficient.
            if (thermalProperties == null)
                return orgWindowType;

            // The thermal resistance is converted with the U-value unit key and then inverted, so
            // a converted value of 0.5 gives a UValue of 2.0.
            double revitUValue = ParameterUtilities.ToProjectUnitAsDouble(thermalProperties.ThermalResistance, AlriDex.Revit.Model.UnitTypeKeys.U_VALUE);
            orgWindowType.UValue = 1 / revitUValue;
            orgWindowType.SolarHeatGainCoeff = thermalProperties.SolarHeatGainCoefficient;

            return orgWindowType;
        }
        public static List<CartesianPoint> ConvertCartesianPoint(Polyloop revitPolyLoop)
        {
            List<CartesianPoint> cartesianList = new List<CartesianPoint>();

            // A null polyloop gives an empty list rather than null.
            if (revitPolyLoop == null)
            {
                return cartesianList;
            }
            IList<XYZ> polyPoints = revitPolyLoop.GetPoints();

            foreach (XYZ point in polyPoints)
            {
                cartesianList.Add(XYZtoCartesian(point, 8));
            }
            return cartesianList;
        }

        /// <summary>
        /// Converts each coordinate with ParameterUtilities.ToMeters and rounds it to ditigs
        /// decimals, 8 by default. A null point gives a default CartesianPoint.
        /// </summary>
        public static CartesianPoint XYZtoCartesian(XYZ point, int ditigs = 8)
        {
            if (point == null)
                return new CartesianPoint();

            return new CartesianPoint(
            System.Math.Round(ParameterUtilities.ToMeters(point.X), ditigs),
            System.Math.Round(ParameterUtilities.ToMeters(point.Y), ditigs),
            System.Math.Round(ParameterUtilities.ToMeters(point.Z), ditigs));
        }

        #region ConstructionEntity
        /// <summary>
        /// One Revit type that a construction is built from, together with the document it is
        /// resolved in and the construction number that AddOrGet assigns.
        /// </summary>
        class RevitConstructionId
        {
            public bool IsHost { get; set; } = true;
            public int ElementId { get; set; } = -1;
            public int LinkId { get; set; } = -1;
            public Document LinkedDoc { get; set; }
            /// <summary>
            /// The type's UniqueId; AddOrGet treats entries with an equal Guid as the same
            /// construction.
            /// </summary>
            public string Guid { get; set; } = "";

            /// <summary>
            /// Stays 0 until AddOrGet numbers the entry; CreateConstruction advances it when it
            /// builds the construction.
            /// </summary>
            public int ConsNo { get; set; } = 0;

            public Belnedex.CommonEntity.Building.ComponentTypes AlmType { get; set; }

            public RevitConstructionId(bool isHost,
                ref Document linkedDocument, int elementId, int linkId,
                Belnedex.CommonEntity.Building.ComponentTypes almType, string guid)
            {
                ConsNo = 0;
                this.IsHost = isHost;
                this.LinkedDoc = linkedDocument;
                this.ElementId = elementId;
                this.LinkId = linkId;
                this.AlmType = almType;
                this.Guid = guid;
            }

            public void CreateConstruction(ComponentTypes @almType, AlriDex.SurfaceModel.Document surfaceDocument,
                IW.AnalyzeArgs args)
            {
                if (surfaceDocument == null)
                {
                    return;
                }
                //すでに作成済みの場合　ひとつの壁で面と開口に分けるのでひとつのConstructionを2パターン使用する場合あり
                if (surfaceDocument.Constructions.Any(item => item.Id == "cons-" + this.ConsNo.ToString()))
                {
                    return;
                }

                Element element = null;
                ElementGuid elementGuid = null;

                getElementAndGuidForIsHost(ref element, ref elementGuid);

                //変数　element　、cs、category　登録用

                ThermalProperties thermalProperties = null;//U値登録用変数
                CompoundStructure cs = null;//CAD材料登録用ボックス化変数
                Category category = null;//materialがNullの場合にcategoryから材料Nameを登録する

                getCompoundStructureAndCategory(element, ref thermalProperties, ref cs, ref category);//element内の↑変数を上書きする

                // Only wall, ceiling, floor, roof and building pad types and family symbols set a
                // category, so any other element returns here without a construction.
                if (thermalProperties == null && category == null)
                {
                    return;
                }

                OrgConstruction construction = new OrgConstruction();
                // Post-increment, so the id uses the number the surfaces reference and then ConsNo
                // advances; material ids rebuild that number as ConsNo - 1. With ConsNo 3, the
                // construction is cons-3 and its layers get material ids ending in 3-1, 3-2. A
                // later return still leaves ConsNo advanced.
                construction.Id = "cons-" + this.ConsNo++;
                construction.Name = element.Name;
                construction.Description = element.Name;
                construction.ComponentType = almType;
                List<ElementGuid> thinList = new List<ElementGuid>() { elementGuid };
                construction.ConstructionExId = Belnedex.CommonEntity.EntityBase.SerializeJson(thinList);

                // Layered types get one material per layer, in layer order, numbered from 1.
                if (cs != null && 0 < cs.GetLayers().Count)
                {
                    //Layersに情報があると判断できたら
                    construction.UValue = double.MaxValue;
                    // UValue stays double.MaxValue when the thermal resistance is 0; otherwise
                    // Revit's heat transfer coefficient is used directly.
                    if (thermalProperties.ThermalResistance != 0)
                    {
                        construction.UValue = thermalProperties.HeatTransferCoefficient;
                    }
                    int materialIndex = 1;

                    foreach (CompoundStructureLayer layer in cs.GetLayers())
                    {
                        AlriDex.SurfaceModel.Material mtl = createSurfaceModelMaterial(layer, category, materialIndex);
                        materialIndex++;

                        construction.Materials.Add(mtl);
                    }
                }
                else
                {
                    // Without layers, family symbols are kept only for the listed component types
                    // and get no materials; any other component type returns without adding the
                    // construction.
                    if (element is FamilySymbol)
                    {
                        switch (almType)
                        {
                            case ComponentTypes.開口:
                            case ComponentTypes.内壁:
                            case ComponentTypes.天井:
                            case ComponentTypes.屋上:
                            case ComponentTypes.床:
                            case ComponentTypes.土間:
                                break;
                            default:
                                //現状ログ取らない
                                return;
                        }
                    }
                    else
                    {
                        // Non-symbol types without layers are kept only for walls, ceilings,
                        // floors and roofs, so a layerless building pad type is skipped.
                        if (!(element is WallType || element is CeilingType || element is FloorType || element is RoofType))
                        {
                            return;
                        }

                        // A ceiling gets one default material from args only when the option is on
                        // and both conductivity and thickness are given. Otherwise the
                        // construction is added with no materials.
                        if (element is CeilingType && args != null && args.IsUseCeilingDefaultMaterial)
                        {
                            if (args.CeilingMaterialLamda != null)
                            {
                                if (args.CeilingMaterialThickness != null)
                                {
                                    AlriDex.SurfaceModel.Material mtl =
                                        createSurfaceModelMaterialFromPlainData(
                                            args.CeilingMaterialText, args.CeilingMaterialLamda.Value, args.CeilingMaterialThickness.Value);
                                    construction.Materials.Add(mtl);
                                }
                            }
                        }
                    }
                }

                surfaceDocument.OrgConstructions.Add(construction);
            }

            /// <summary>
            /// Resolves the type element and its ElementGuid. A host entry is read straight from
            /// LinkedDoc with an empty link part. Otherwise the element is found through the link
            /// instance LinkId in LinkedDoc, and the link instance's UniqueId is paired with the
            /// element's.
            /// </summary>
            private void getElementAndGuidForIsHost(ref Element element, ref ElementGuid elementGuid)
            {
                //Element
                if (IsHost)
                {
                    var elmId = new ElementId(ElementId);
                    element = this.LinkedDoc.GetElement(elmId);
                    elementGuid = new ElementGuid("", element.UniqueId);
                }
                else
                {
                    var linkId = new ElementId(LinkId);
                    Element linkInstance = this.LinkedDoc.GetElement(linkId);
                    var Document = ((RevitLinkInstance)linkInstance).GetLinkDocument();
                    var elmId = new ElementId(ElementId);
                    element = Document.GetElement(elmId);

                    elementGuid = new ElementGuid(linkInstance.UniqueId, element.UniqueId);
                }
            }
            /// <summary>
            /// Fills thermal properties, compound structure and category according to the element
            /// class, reading the category from LinkedDoc's settings. Family symbols get the walls
            /// category and no structure, and their thermal properties stay as passed in. An
            /// unlisted element class leaves all three as passed in.
            /// </summary>
            private void getCompoundStructureAndCategory(Element element, ref ThermalProperties ThermalProperties,
                ref CompoundStructure cs,
                ref Category category)
            {
                {
                    if (element is WallType)
                    {
                        WallType wallType = (WallType)element;
                        ThermalProperties = null;
                        cs = null;
                        if (wallType != null)
                        {
                            ThermalProperties = wallType.ThermalProperties;
                            cs = wallType.GetCompoundStructure();
                        }
                        category = this.LinkedDoc.Settings.Categories.get_Item(BuiltInCategory.OST_Walls);
                    }
                    else if (element is CeilingType)
                    {
                        CeilingType ceilingType = (CeilingType)element;
                        ThermalProperties = null;
                        cs = null;
                        if (ceilingType != null)
                        {
                            ThermalProperties = ceilingType.ThermalProperties;
                            cs = ceilingType.GetCompoundStructure();
                        }
                        category = this.LinkedDoc.Settings.Categories.get_Item(BuiltInCategory.OST_Ceilings);
                    }
                    else if (element is FloorType)
                    {
                        FloorType floorType = (FloorType)element;
                        ThermalProperties = null;
                        cs = null;
                        if (floorType != null)
                        {
                            ThermalProperties = floorType.ThermalProperties;
                            cs = floorType.GetCompoundStructure();
                        }
                        category = this.LinkedDoc.Settings.Categories.get_Item(BuiltInCategory.OST_Floors);
                    }
                    else if (element is RoofType)
                    {
                        RoofType roofType = (RoofType)element;
                        ThermalProperties = null;
                        cs = null;
                        if (roofType != null)
                        {
                            ThermalProperties = roofType.ThermalProperties;
                            cs = roofType.GetCompoundStructure();
                        }
                        category = this.LinkedDoc.Settings.Categories.get_Item(BuiltInCategory.OST_Roofs);
                    }
                    else if (element is FamilySymbol)
                    {
                        cs = null;
                        category = this.LinkedDoc.Settings.Categories.get_Item(BuiltInCategory.OST_Walls);
                    }
                    else if (element is BuildingPadType)
                    {
                        BuildingPadType padType = (BuildingPadType)element;
                        ThermalProperties = null;
                        cs = null;
                        if (padType != null)
                        {
                            ThermalProperties = padType.ThermalProperties;
                            cs = padType.GetCompoundStructure();
                        }
                        category = this.LinkedDoc.Settings.Categories.get_Item(BuiltInCategory.OST_BuildingPad);
                    }
                }
            }
            /// <summary>
            /// Builds one layer's material. Its id reuses the construction number, which
            /// CreateConstruction has already advanced by one.
            /// </summary>
            private AlriDex.SurfaceModel.Material createSurfaceModelMaterial(CompoundStructureLayer layer, Category category, int materialIndex)
            {
                AlriDex.SurfaceModel.Material mtl = new AlriDex.SurfaceModel.Material();
                mtl.Id = SfRConst.ID_PREFIX_MATERIAL + (this.ConsNo - 1) + "-" + materialIndex;
                mtl.Thickness = ParameterUtilities.ToMeters(layer.Width);
                var material = this.LinkedDoc.GetElement(layer.MaterialId);
                Autodesk.Revit.DB.Material categoryMaterial = null;
                // When the layer has no material element, the category's default material supplies
                // the name and thermal data.
                if (material != null && material is Autodesk.Revit.DB.Material)
                {
                    categoryMaterial = (Autodesk.Revit.DB.Material)material;
                }
                else
                {
                    categoryMaterial = category.Material;
                }

                if (categoryMaterial != null)
                {
                    mtl.Name = categoryMaterial.Name;
                    ElementId assetId = categoryMaterial.ThermalAssetId;
                    Element thermalElem = this.LinkedDoc.GetElement(assetId);
                    // R-value is thickness divided by conductivity, so a 0.1 m layer with
                    // conductivity 0.05 gives 2.0. Without a thermal asset, both stay 0.
                    if (thermalElem != null && thermalElem is PropertySetElement)
                    {
                        ThermalAsset thermalAsset = ((PropertySetElement)thermalElem).GetThermalAsset();
                        mtl.Conductivity = ParameterUtilities.ToProjectUnitAsDouble(thermalAsset.ThermalConductivity, AlriDex.Revit.Model.UnitTypeKeys.THERMAL_CONDUCTIVITY);
                        mtl.Thickness = ParameterUtilities.ToMeters(layer.Width);
                        mtl.RValue = mtl.Thickness / mtl.Conductivity;
                    }
                    else
                    {
                        mtl.Conductivity = 0;
                        mtl.RValue = 0;
                    }
                }
                else
                {
                    // With neither a layer material nor a category material, the name is a
                    // placeholder and the thermal values are 0.
                    mtl.Name = "(未定)";
                    mtl.Conductivity = 0;
                    mtl.RValue = 0;
                }
                return mtl;
            }
            /// <summary>
            /// Builds the single default ceiling material, always with index 1. The thickness from
            /// args is divided by SfRConst.DigitAdjustmentThickness, and RValue is left at 0.
            /// </summary>
            private AlriDex.SurfaceModel.Material createSurfaceModelMaterialFromPlainData(
                string name,
                 double conductivity, double thickness)
            {
                AlriDex.SurfaceModel.Material mtl = new AlriDex.SurfaceModel.Material();
                mtl.Id = SfRConst.ID_PREFIX_MATERIAL + (this.ConsNo - 1) + "-" + 1;
                mtl.Thickness = thickness / SfRConst.DigitAdjustmentThickness;
                mtl.Name = name;
                mtl.Conductivity = conductivity;
                mtl.RValue = 0;
                return mtl;
            }
        }

        /// <summary>
        /// Ordered list of construction sources with unique Guids; Analyzer iterates it in
        /// registration order.
        /// </summary>
        class RevitConstructionIds
        {
            public List<RevitConstructionId> List { get; set; }

            public RevitConstructionIds()
            {
                this.List = new List<RevitConstructionId>();
            }

            /// <summary>
            /// Lookup is by Guid only, and consNo is advanced only when a new entry is added, so
            /// construction numbers are consecutive in first-seen order.
            /// </summary>
            public RevitConstructionId AddOrGet(RevitConstructionId item, ComponentTypes suffixCode, ref int consNo)
            {

                var target = this.List.FirstOrDefault(x => x.Guid == item.Guid);

                if (target != null)
                {
                    return target;
                }
                else
                {
                    item.ConsNo = consNo++;
                    this.List.Add(item);
                    return item;
                }
            }
        }
        #endregion

    }
}
