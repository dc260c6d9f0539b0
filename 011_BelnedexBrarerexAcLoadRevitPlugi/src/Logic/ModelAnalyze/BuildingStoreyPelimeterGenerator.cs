using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using AlriDex.Common;
using AlriDex.Geometory;
using AlriDex.SurfaceModel;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze
{
    public class BuildingStoreyPelimeterGenerator : BaseAnalyze
    {
        public BuildingStoreyPelimeterGenerator()
        {
            this.logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            this.Id = ModelAnalyzeOption.階全体毎の輪郭線を生成する;
            this.IsRequired = true;
        }

        protected override void Correction()
        {
            logger.Info(LogUtility.GetStartLog());

            foreach (BuildingStorey storey in Document.BuildingStoreys)
            {
                ExceptionManager.Try(logger, SfRConst.ExceptionGroup_Prefix_階 + ExceptionManager.CurrentGroupName, "Correction", storey, () =>
                {

                    // The outline will be each space closed curved line
                    List<Geometry> outlines = new List<Geometry>();
                    foreach (var sp in Document.Spaces.Where(x => x.BuildingStoreyIdRef == storey.Id))
                    {
                        ExceptionManager.Try(logger, "Correction", sp, () =>
                        {
                            List<Point> polyLinePoints = new List<Point>();
                            var p = new Point(sp.Pelimeter.CartesianPoints[0].X, sp.Pelimeter.CartesianPoints[0].Y);
                            for (int i = 1; i <= sp.Pelimeter.CartesianPoints.Count - 1; i++)
                            {
                                polyLinePoints.Add(new Point(
                                    Math.Round(sp.Pelimeter.CartesianPoints[i].X, 4),
                                    Math.Round(sp.Pelimeter.CartesianPoints[i].Y, 4))
                                    );
                            }
                            var pathFigure = new PathFigure(
                                    p,
                                    new List<PathSegment>() { new PolyLineSegment(polyLinePoints, true) },
                                    true);
                            outlines.Add(new PathGeometry(new List<PathFigure>() { pathFigure }));
                        }, BrarerexExceptionManagerKeyCreator.CreateKey);
                    }

                    var list = connectionSpaceOrPelimeterSegment(outlines);
                    geometryToBsPelimeter(storey, list);
                }, BrarerexExceptionManagerKeyCreator.CreateKey);
            }


            logger.Info(LogUtility.GetEndLog());

        }

        /// <summary>
        /// Connect the connected Geometry when the pelimeter is still one Geometry, not the Surface Pelimeters
        /// </summary>
        private List<Geometry> connectionSpaceOrPelimeterSegment(IEnumerable<Geometry> outlines)
        {
            List<Geometry> notSingleBsOutline = new List<Geometry>();
            List<Geometry> bsOutlines = new List<Geometry>();
            // Operate the combined geometormetic figure and analize the pelimters of the buildingStories, each figure 
            // is still one storey.
            var remainingOutlines = outlines.ToList();
            while (0 < remainingOutlines.Count)
            {
                Geometry g = remainingOutlines[0];
                remainingOutlines.Remove(g);
                Geometry tmp = g;
                bool hasContinuity = false;
                while (0 < remainingOutlines.Count)
                {
                    Geometry g2 = remainingOutlines[0];
                    remainingOutlines.Remove(g2);
                    Geometry combined = new CombinedGeometry(GeometryCombineMode.Union, tmp, g2);
                    if (1 < combined.GetOutlinedPathGeometry(1d, ToleranceType.Absolute).Figures.Count)
                    {
                        // The case that the combinedGeometry is the separated pelimeters
                        notSingleBsOutline.Add(g2);
                        continue;
                    }
                    tmp = combined;
                    hasContinuity = true;
                }
                // The previous operation is about the connected outline, but the outline is saved to the former geometry list,
                // So the outline need to be changed into the new geometry which is combined the outlines. 
                if (hasContinuity)
                {
                    remainingOutlines.Add(tmp);
                }
                else
                {
                    // In this case, the combined closed geometry cannot use as the single buildingStorey pelimeter.
                    bsOutlines.Add(g);
                }

                // remainingOutlines is the array that the outlines still has the segments of outlines
                // each of them may or may not be the buildingstoreys.
                if (0 < notSingleBsOutline.Count)
                {
                    remainingOutlines.AddRange(notSingleBsOutline);
                    notSingleBsOutline.Clear();
                }
            }

            return bsOutlines;
        }

        private void geometryToBsPelimeter(BuildingStorey bs, IEnumerable<Geometry> list)
        {
            foreach (var g in list)
            {
                foreach (PathFigure f in g.GetOutlinedPathGeometry(1d, ToleranceType.Absolute).Figures)
                {
                    foreach (var s in f.Segments)
                    {
                        var polyLineSegment = s as PolyLineSegment;

                        bs.Pelimeter = bs.Pelimeter ?? new List<AlriDex.Geometory.CartesianPoint>();
                        bs.Pelimeter.Add(new AlriDex.Geometory.CartesianPoint(f.StartPoint.X, f.StartPoint.Y, bs.Level));
                        foreach (var p in polyLineSegment.Points)
                        {
                            bs.Pelimeter.Add(new AlriDex.Geometory.CartesianPoint(p.X, p.Y, bs.Level));
                        }
                    }
                }
            }
        }
    }
}
