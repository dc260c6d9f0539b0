/*
 * Builds thin shade strips along the edges of roofs, exterior walls and non-vertical shade
 * surfaces where those edges match a horizontal edge of a transparent exterior wall or interior
 * wall. getOuterWallEdgeDictionary collects the wall edges and pairs each matching edge with the
 * surface it came from. generateRoofCutEnd visits those pairs in rising start Z. It extrudes each
 * edge by the surface thickness along the surface normal with createCutEnd, then turns the quad
 * into a shade surface with createCutEndSurface. New surfaces are added to AllSurfaces and
 * ShadeSurfaceUids only after every edge has been processed.
 */
using Belnedex.CommonEntity.Building;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using AlriDex.Common;
using AlriDex.Geometory;
using AlriDex.SurfaceModel;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze
{
    /// <summary>屋根小口を生成します。</summary>
    public class RoofCutEndGenerator : BaseAnalyze
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RoofCutEndGenerator()
            : base()
        {
            logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            Id = ModelAnalyzeOption.屋根の小口部分を生成する;
            IsRequired = true;
        }

        /// <summary>
        /// 補正を実行
        /// </summary>
        protected override void Correction()
        {
            logger.Info(LogUtility.GetStartLog());

            generateRoofCutEnd();

            logger.Info(LogUtility.GetEndLog());
        }

        private void generateRoofCutEnd()
        {
            var newSurfaces = new List<Surface>();

            // Ordering by the start Z of the stored 3D edge makes lower edges produce their cut
            // ends first.
            foreach (var edge in getOuterWallEdgeDictionary().OrderBy(item => item.Key.Start.Z))
            {
                ExceptionManager.Try(logger, Model.SfRConst.ExceptionGroup_Prefix_サーフェス + ExceptionManager.CurrentGroupName, nameof(generateRoofCutEnd), edge.Value, () =>
                {
                    //エッジ(線分の両端の点)がすべて地上部にある場合に限り、処理を実施
                    if (GeomUtil3D.GetIntersectStateLines(
                        new CartesianPoint(0, 0, 0),
                        new CartesianPoint(0, 0, 100),
                        edge.Key.Start,
                        edge.Key.End).Item1 == GeomUtil3D.IntersectState.Skew)
                    {
                        // An edge that GetIntersectStateLines reports as Skew to the vertical line
                        // through the origin, from Z 0 to Z 100, is skipped, and nothing is made
                        // for it.
                        return;
                    }

                    //エッジの直線状の面積が0り大きく、面の厚さが0.01より大きい場合
                    if (!edge.Key.Start.IsAlmostEqual(edge.Key.End) && edge.Value.Thickness > 0.01)
                    {
                        //屋根タイプでない場合は上向き
                        var isEdgeDirectionUp = edge.Value.ComponentType != ComponentTypes.Roof && edge.Value.ComponentType != ComponentTypes.OutsideRoofY01;

                        // Roof and OutsideRoofY01 edges get isEdgeDirectionUp false, so their
                        // strip is offset against the normal instead of along it. Every other type
                        // is offset along the normal.
                        var newPolyLoop = createCutEnd(edge.Key, edge.Value.NormalVector, edge.Value.Thickness, isEdgeDirectionUp);

                        //配列に追加
                        var newSurface = createCutEndSurface(Document, edge.Value, newPolyLoop);
                        // createCutEndSurface returns null for loops that have no plane or lie
                        // flat, and those edges add nothing.
                        if (newSurface != null) { newSurfaces.Add(newSurface); }
                    }
                },
                BrarerexExceptionManagerKeyCreator.CreateKey);
            }

            //最後に一括で面配列以下に追加
            foreach (var surface in newSurfaces)
            {
                // Adding after the loop keeps the document's surface collections unchanged while
                // edges are still being processed. Each new surface is also registered by its Uid
                // as a shade surface.
                Document.AllSurfaces.Add(surface);
                Document.ShadeSurfaceUids.Add(surface.Uid);
            }
        }

        /// <summary>
        /// Returns each qualifying edge, as a line between two consecutive loop points, keyed to
        /// the surface that owns it.
        /// </summary>
        IDictionary<Line, Surface> getOuterWallEdgeDictionary()
        {
            var edgeDic = new Dictionary<Line, Surface>();

            //外壁、PJ北側PJ内側屋根、PJ北側PJ外側屋根、屋根面(屋根勾配で垂直なもの）
            var exteriorWalls = Document.RawSurfaces.Where(surface =>
                     surface.ComponentType == ComponentTypes.ExteriorWall ||
                     surface.ComponentType == ComponentTypes.Roof ||
                     surface.ComponentType == ComponentTypes.InsideRoofY01 ||
                     surface.ComponentType == ComponentTypes.OutsideRoofY01 ||
                     (surface.ComponentType == ComponentTypes.ShadeSurface && !surface.IsVertical()) ).ToList();

            //外壁のエッジリストを作る
            var exteriorWallHolizontalEdgeList = new List<Line>();

            // Only TransparentExteriorWall and InteriorWall surfaces supply the reference edges
            // that the other surfaces' edges are matched against.
            foreach (var wall in Document.RawSurfaces.Where(item => item.ComponentType == ComponentTypes.TransparentExteriorWall || item.ComponentType == ComponentTypes.InteriorWall))
            {
                ExceptionManager.Try(logger, Model.SfRConst.ExceptionGroup_Prefix_サーフェス + ExceptionManager.CurrentGroupName, nameof(getOuterWallEdgeDictionary), wall, () =>
                {
                    for (var p = 0; p < wall.PolyLoop.Count; ++p)
                    {
                        var asis = wall.PolyLoop.CartesianPoints[p];
                        var tgt = wall.PolyLoop.NextCartesianPoint(p);

                        //同じZの場合にだけエッジを作る
                        if (CartesianPoint.IsAlmostEqualTo(asis.Z, tgt.Z, 0.0001))
                        {
                            // Point pairs within 0.0001 in Z count as horizontal. Their
                            // CreateLineOnXY line is stored only when no nearly equal line is
                            // already in the list.
                            var edge = GeomUtil3D.CreateLineOnXY(asis, tgt);

                            if (!exteriorWallHolizontalEdgeList.Any(wallEdge => Line.NearlyEqual(wallEdge, edge)))
                            {
                                exteriorWallHolizontalEdgeList.Add(edge);
                            }
                        }
                    }
                },
                BrarerexExceptionManagerKeyCreator.CreateKey);
            }

            //Z順にソート
            exteriorWallHolizontalEdgeList = exteriorWallHolizontalEdgeList.OrderBy(item => item.Start.Z).ToList();


            var holizontalEdgeList = new List<Line>(); // エッジリスト

            foreach (var holizontalSuface in exteriorWalls)
            {
                ExceptionManager.Try(logger, Model.SfRConst.ExceptionGroup_Prefix_サーフェス + ExceptionManager.CurrentGroupName, nameof(getOuterWallEdgeDictionary), holizontalSuface, () =>
                {
                    for (var p = 0; p < holizontalSuface.PolyLoop.Count; ++p)
                    {
                        var asis = holizontalSuface.PolyLoop.CartesianPoints[p];
                        var tgt = holizontalSuface.PolyLoop.NextCartesianPoint(p);

                        //面配列エッジに追加
                        var edge = GeomUtil3D.CreateLineOnXY(asis, tgt);
                        holizontalEdgeList.Add(edge);

                        //外壁のエッジリストに対して、同じエッジが含まれている場合
                        if (exteriorWallHolizontalEdgeList.Any(wallEdge => Line.NearlyEqual(wallEdge, edge)))
                        {
                            // The key is built from the loop points themselves; the CreateLineOnXY
                            // line is used only for the comparison.
                            edgeDic.Add(new Line(asis, tgt), holizontalSuface);
                        }
                    }
                },
                BrarerexExceptionManagerKeyCreator.CreateKey);
            }

            return edgeDic;
        }

        /// <summary>
        /// Rejects loops that cannot form a plane or that are horizontal. For example, an edge
        /// along X at Z 3 offset by normal (0,1,0) gives a flat quad at Z 3 and returns null. The
        /// same edge offset by normal (0,0,1) gives a vertical quad that is kept.
        /// </summary>
        static Surface createCutEndSurface(Document document, Surface sourceSurface, PolyLoop loop)
        {
            if (!loop.PreparePlaneInfo() || loop.IsHorizontal())
            {
                return null;
            }

            // The new surface is built from sourceSurface and the strip loop. Its normal is then
            // reset to the loop's ZAxis, and it is marked as a temporary Shade surface.
            var surface = new Surface(sourceSurface, document, loop, "屋根小口");

            //PolyLoopから新規平面情報を構築する。
            if (surface.PolyLoop.PreparePlaneInfo())
            {
                //1.面の法線ベクトルをリセットする。
                surface.NormalVector = surface.PolyLoop.ZAxis;

                //2.面の属性を変える（Shadeに設定）
                surface.ComponentType = ComponentTypes.ShadeSurface;
                surface.CadSurfaceTypeString = "Shade";
                surface.IsTempConstruction = true;

                return surface;
            }

            // If the new surface's loop cannot build plane info, no surface is produced.
            return null;
        }

        /// <summary>
        /// Scales normalVector by cutEndLength and returns four corners. For Start (0,0,3), End
        /// (4,0,3), normal (0,0,1) and length 0.2, up gives (0,0,3), (0,0,3.2), (4,0,3.2), (4,0,3).
        /// Down gives (0,0,3), (4,0,3), (4,0,2.8), (0,0,2.8), offset the other way with the edge's
        /// end listed second.
        /// </summary>
        PolyLoop createCutEnd(Line line, CartesianPoint normalVector, double cutEndLength, bool isEdgeDirectionUp)
        {
            var normalScaled = CartesianPoint.Multiply(cutEndLength, normalVector);
            var polyLoop = new PolyLoop();

            if (isEdgeDirectionUp)
            {
                polyLoop.Add(line.Start);
                polyLoop.Add(line.Start + normalScaled);
                polyLoop.Add(line.End + normalScaled);
                polyLoop.Add(line.End);
            }
            else
            {
                polyLoop.Add(line.Start);
                polyLoop.Add(line.End);
                polyLoop.Add(line.End - normalScaled);
                polyLoop.Add(line.Start - normalScaled);
            }

            return polyLoop;
        }
    }
}
