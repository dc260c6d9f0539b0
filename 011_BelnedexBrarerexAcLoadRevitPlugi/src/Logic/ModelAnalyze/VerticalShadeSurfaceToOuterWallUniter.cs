/*
 * Fits the walls, sashes and shades along each space's perimeter to the space's height band.
 * Surfaces that cannot simply be stretched are sliced into pieces, and their openings are
 * redistributed among those pieces. The temporary-construction surfaces are gathered once and
 * shared by every space. Each perimeter segment claims and removes the ones that overlap it in
 * plan, so a surface joins at most one segment. For each segment the steps run in a fixed order:
 * attach, then stretch or slice, then delete the replaced surfaces, then merge, then re-place the
 * openings. The merge can drop surfaces, so openings are re-placed only on pieces that still
 * exist.
 */
using Belnedex.CommonEntity.Building;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using AlriDex.Common;
using AlriDex.Geometory;
using AlriDex.SurfaceModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze
{
  /// <summary>
  /// 垂直Shadeを室ごとの外壁に合体をする
  /// </summary>
  public class VerticalShadeSurfaceToOuterWallUniter : BaseAnalyze
  {
    /// <summary>
    /// 垂直Shadeを室ごとの外壁に合体をする
    /// </summary>
    public VerticalShadeSurfaceToOuterWallUniter()
    {
      this.logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
      this.Id = Model.Wizard.ModelAnalyzeOption.垂直Shadeを室ごとの外壁に合体する;
      this.IsRequired = true;
    }

    /// <summary>
    /// 補正処理を行う
    /// </summary>
    protected override void Correction()
    {
      logger.Info(LogUtility.GetStartLog());

      // This list is passed by reference to every space, and includedSurface removes from it
      // whatever it claims.
      var roofEdgeSurfaces = Document.AllSurfaces.Where(su => su.IsTempConstruction).ToList();

      // 階ごとに処理を行う
      foreach (BuildingStorey storey in Document.BuildingStoreys)
      {
        var spaces = Document.Spaces.Where(sp => sp.BuildingStoreyIdRef == storey.Id);
        foreach (var space in spaces)
        {
          ExceptionManager.Try(logger, nameof(Correction), space, () => correctWall(storey, space, roofEdgeSurfaces), BrarerexExceptionManagerKeyCreator.CreateKey);
        }
      }

      logger.Info(LogUtility.GetEndLog());
    }

    /// <summary>
    /// Shadeを壁に合体、Opening移行処理
    /// </summary>
    /// <param name="storey">階</param>
    /// <param name="space">室</param>
    /// <param name="roofEdgeSurfaces">屋根端面</param>
    private void correctWall(BuildingStorey storey, Space space, IList<Surface> roofEdgeSurfaces)
    {
      // With Level 3.0, FloorHeight 3.5 and CeilingHeight 2.7, this gives a maximum of 6.5, a
      // minimum of 5.7 and a wall height of 0.8. Each value is rounded to PermitDecimalsHeight
      // digits, away from zero.
      var spaceMaxHeight = Math.Round(space.FloorHeight + (decimal)storey.Level, SfRConst.PermitDecimalsHeight, MidpointRounding.AwayFromZero);
      var spaceMinHeight = Math.Round((decimal)space.CeilingHeight + (decimal)storey.Level, SfRConst.PermitDecimalsHeight, MidpointRounding.AwayFromZero);
      var wallHeight = Math.Round(space.FloorHeight - (decimal)space.CeilingHeight, SfRConst.PermitDecimalsHeight, MidpointRounding.AwayFromZero);
      foreach (var pelimeter in space.PelimeterSegments)
      {
        // The claimed surface ids are added to both the space and the segment, so the surface
        // filter below picks them up.
        var insertIds = includedSurface(roofEdgeSurfaces, space, pelimeter, spaceMaxHeight);
        if (insertIds != null)
        {
          space.SurfaceIds.AddRange(insertIds);
          pelimeter.SurfaceIds.AddRange(insertIds);
        }

        // 置き換えをし、不要になった面を削除する
        IList<Guid> ReplacedMatters = new List<Guid>();

        // NOTE:拡張後の座標で再計算したAreaを対象にしたサーフェースリストからOpeningを拡張する
        // 対象外となったサーフェースのOpeningリスト
        var shadedNotOutputSurfaceOpenings = new UidCollection<Opening>();
        var replacedSurfaceCandidates = new List<Surface>();

        // 隅で複数の外壁に接するサッシは、判定エリア内に入っていないパターンがあるため、空間周長上にサッシがあるかどうかで判断する。
        foreach (var surface in Document.AllSurfaces.Where(su => (su.ComponentType == ComponentTypes.WALL || su.ComponentType == ComponentTypes.SASH || su.ComponentType == ComponentTypes.SHADE) && pelimeter.SurfaceIds.Any(peliSu => peliSu == su.Id)).ToList())
        {
          var surfaceMaxZHeight = Math.Round(surface.PlannarGeometoryTopLevel, SfRConst.PermitDecimalsHeight, MidpointRounding.AwayFromZero);

          IList<Surface> expandsSurfaces = new List<Surface>();
          // Spaceの高さと回帰エッジのZ座標を比較し、拡張
          if ((0 <= ((decimal)surfaceMaxZHeight - spaceMinHeight)) && (-0.1M < (spaceMaxHeight - (decimal)surfaceMaxZHeight)) && (0 < wallHeight) &&
              (0.01 < Math.Abs(space.Area)))
          {
            // 拡張
            expandsSurfaces = extendTheIuterWall(surface, space, pelimeter, (double)spaceMaxHeight, ref ReplacedMatters);
          }

          // The surface is stretched in place when the condition failed or when the surface could
          // not be cut. Its points near the lower bound move to the upper bound, and its height
          // and width are recomputed.
          if (expandsSurfaces == null)
          {
            var expandedWallLoop = surface.PolyLoop;
            verticalPolyLoopHeightExtension(ref expandedWallLoop, (double)spaceMinHeight, (double)spaceMaxHeight);
            surface.PolyLoop = expandedWallLoop;
            surface.Height = getPolyLoopHeight(expandedWallLoop);
            surface.Width = expandedWallLoop.GetWidth();
          }
          else
          {
            // The old surface's openings are kept aside so that they can be cut to fit the pieces
            // after the merge.
            shadedNotOutputSurfaceOpenings.AddRange(surface.Openings);

            foreach (var expandsSurface in expandsSurfaces)
            {
              // サッシを範囲内に持った壁を分割したため、Walidate処理で落ちないように再計算する
              var expandedLoop = expandsSurface.PolyLoop;
              expandsSurface.PolyLoop = expandedLoop;
              expandsSurface.Height = getPolyLoopHeight(expandedLoop);
              expandsSurface.Width = expandedLoop.GetWidth();

              // The pieces start without openings and are no longer marked as temporary
              // construction. They are added to the segment, the space and the document.
              expandsSurface.Openings.Clear();
              expandsSurface.IsTempConstruction = false;
              pelimeter.SurfaceIds.Add(expandsSurface.Id);
              space.SurfaceIds.Add(expandsSurface.Id);
              Document.AllSurfaces.Add(expandsSurface);
            }

            // 削除判定を後でチェックするために追加しておく
            replacedSurfaceCandidates.AddRange(expandsSurfaces);
          }
        }

        // 置き換えで不要となったサーフェースを削除する
        foreach (var removeratter in ReplacedMatters)
        {
          Document.RemoveSurface(removeratter);
        }

        // The merge may replace surfaces, so each candidate is looked up again by Id, and those
        // that are gone are skipped.
        pelimeter.MargeSurfaces(Document);
        // One counter map serves the whole segment, so the pieces of a source opening get
        // increasing suffixes across all the surfaces.
        var openingCounters = new Dictionary<string, int>();
        foreach (var su in replacedSurfaceCandidates)
        {
          var newSurface = Document.AllSurfaces.FirstOrDefault(item => item.Id == su.Id);
          if (newSurface != null)
          {
            var ops = correctOpening(newSurface, openingCounters, shadedNotOutputSurfaceOpenings);
            newSurface.Openings.AddRange(ops);
          }
        }
      }
    }

    /// <summary>
    /// Openingの移動
    /// </summary>
    private IList<Opening> correctOpening(Surface surface, Dictionary<string, int> openingCounters, UidCollection<Opening> openings)
    {
      var checkedOpenings = new List<Opening>();

      // Every opening is tested against this surface. An opening that does not overlap the surface
      // on XY, or that lies wholly outside its Z range, is not added.
      foreach (var opening in openings)
      {
        if (!openingCounters.ContainsKey(opening.Id))
        {
          openingCounters[opening.Id] = 0;
        }

        var overwappedLine = GeomUtil3D.GetOverlappedLine(
          new CartesianPoint(opening.PolyLoop.MinX, opening.PolyLoop.MinY, 0),
          new CartesianPoint(opening.PolyLoop.MaxX, opening.PolyLoop.MaxY, 0),
          new CartesianPoint(surface.PolyLoop.MinX, surface.PolyLoop.MinY, 0),
          new CartesianPoint(surface.PolyLoop.MaxX, surface.PolyLoop.MaxY, 0));
        if (overwappedLine == null)
        {
          continue;
        }

        // isUnderCross means the opening's bottom lies in [surface MinZ, surface MaxZ).
        // isOverCross means its top lies in (MinZ, MaxZ]. For a surface at Z 0–3, an opening at
        // 2–4 is under-cross only, so it is cut at Z 3.
        var isUnderCross = opening.PolyLoop.MinZ - surface.PolyLoop.MaxZ < 0 &&
                           opening.PolyLoop.MinZ - surface.PolyLoop.MinZ >= 0;
        var isOverCross = opening.PolyLoop.MaxZ - surface.PolyLoop.MaxZ <= 0 &&
                           opening.PolyLoop.MaxZ - surface.PolyLoop.MinZ > 0;
        // An opening with both ends inside the surface's Z range is added unchanged.
        if (isUnderCross && isOverCross)
        {
          checkedOpenings.Add(opening);
        }
        else if (isUnderCross)
        {
          // The opening is cut at the surface top, and the InnerShapes produced by the cut become
          // new openings.
          var cutter = new CutPolygonPlane();
          var loop = SfRUtils.CreateCuttingPlaneFromZ(surface.PolyLoop.MaxZ);
          var result = cutter.Execute(opening.PolyLoop, loop);
          if (result)
          {
            var newOpenings = createNewOpenings(opening, cutter.InnerShapes, openingCounters[opening.Id]);
            openingCounters[opening.Id] += newOpenings.Count();
            checkedOpenings.AddRange(newOpenings);
          }
        }
        else if (isOverCross)
        {
          // The opening is cut at the surface bottom, and the OverShapes produced by the cut
          // become new openings.
          var cutter = new CutPolygonPlane();
          var loop = SfRUtils.CreateCuttingPlaneFromZ(surface.PolyLoop.MinZ);
          var result = cutter.Execute(opening.PolyLoop, loop);
          if (result)
          {
            var newOpenings = createNewOpenings(opening, cutter.OverShapes, openingCounters[opening.Id]);
            openingCounters[opening.Id] += newOpenings.Count();
            checkedOpenings.AddRange(newOpenings);
          }
        }
      }

      return checkedOpenings;
    }

    /// <summary>
    /// Openingをもとに新規でOpeningを作成
    /// </summary>
    private IList<Opening> createNewOpenings(Opening sourceOpening, IList<PolyLoop> openingLoops, int openingCounter)
    {
      var newOpenings = new List<Opening>();
      foreach (var newLoop in openingLoops)
      {
        // The counter is local. With a starting value of 0 and two loops, the Ids become "X-1" and
        // "X-2", and the caller then stores 2 so that the next pieces continue at 3.
        openingCounter++;
        var newOpening = new Opening();
        // The Uid the new object had before the property copy is restored after the copy, so each
        // piece has its own Uid.
        var preUid = newOpening.Uid;
        ReflectionUtility.OverrideDifferentValueProperty(sourceOpening, newOpening);
        newOpening.PolyLoop = newLoop;
        // Height and Width are recomputed only for regular rectangles; any other shape keeps the
        // values copied from the source.
        if (newLoop.IsRegularRectangle())
        {
          newOpening.Height = getPolyLoopHeight(newOpening.PolyLoop);
          newOpening.Width = newOpening.PolyLoop.GetWidth();
        }
        // CadObjectId gets the counter appended with no separator, while Id gets a hyphen and the
        // counter.
        newOpening.CadObjectId += openingCounter.ToString();
        newOpening.Id = $"{newOpening.Id}-{openingCounter.ToString()}";
        newOpening.Uid = preUid;
        newOpenings.Add(newOpening);
      }

      return newOpenings;
    }

    /// <summary>
    /// 面と重なる線分を含むサーフェースリストを抽出
    /// </summary>
    /// <param name="surfaces">対象サーフェース</param>
    /// <param name="space">対象室</param>
    /// <param name="perimeter">対象周長セグメント</param>
    /// <param name="spaceMaxHeight">対象室床高さ絶対値</param>
    /// <returns>抽出した面IDリスト</returns>
    private IList<string> includedSurface(IList<Surface> surfaces, Space space, PelimeterSegment perimeter, decimal spaceMaxHeight)
    {
      var roofEdgeSurface = new List<Surface>();
      foreach (var surface in surfaces)
      {
        // When base points are missing, the diagonal of the plan bounding box stands in for the
        // surface's base line.
        CartesianPoint basePoint1, basePoint2;
        surface.GetBasePoints(out basePoint1, out basePoint2);

        if (basePoint1 == null || basePoint2 == null)
        {
          // NOTE:基点が取得できない場合は、PolyLoopの範囲から基点を作成する
          basePoint1 = new CartesianPoint(surface.PolyLoop.MinX, surface.PolyLoop.MinY, 0);
          basePoint2 = new CartesianPoint(surface.PolyLoop.MaxX, surface.PolyLoop.MaxY, 0);
        }

        var tempConstLine = GeomUtil3D.CreateLineOnXY(basePoint1, basePoint2);
        var mainSpaceLine = GeomUtil3D.CreateLineOnXY(perimeter.BaseP1, perimeter.BaseP2);

        // A surface is claimed when its base line overlaps the perimeter segment's base line on
        // the XY plane.
        var overwappedLine = GeomUtil3D.GetOverlappedLine(tempConstLine, mainSpaceLine);
        if (overwappedLine != null)
        {
          roofEdgeSurface.Add(surface);
        }
      }

      // 外壁を抽出する時に合体処理とかをしているとうまくいかないので、
      // 抽出した後に元のサーフェースリストからの削除処理を実施する
      roofEdgeSurface.ForEach(surface => surfaces.Remove(surface));

      return roofEdgeSurface.Select(su => su.Id).ToList();
    }

    private double getPolyLoopHeight(PolyLoop loop)
    {
      return loop.MaxZ - loop.MinZ;
    }

    /// <summary>
    /// サーフェース情報にサーフェースの高さを室の高さまで拡張する
    /// </summary>
    /// <param name="surface">対象サーフェース</param>
    /// <param name="space">対象室</param>
    /// <param name="pelimeter">対象周長セグメント</param>
    /// <param name="spaceMaxHeight">対象室床高さ絶対値</param>
    /// <param name="removeSurfaceIds">削除するサーフェースのUid</param>
    private IList<Surface> extendTheIuterWall(Surface surface, Space space, PelimeterSegment pelimeter, double spaceMaxHeight, ref IList<Guid> removeSurfaceIds)
    {
      IList<PolyLoop> cutLoops = null;
      // A vertical regular rectangle is not cut, so null is returned and the caller stretches the
      // surface instead. The cutting helper also returns null for loops with fewer than four
      // points or for regular rectangles.
      if (!surface.PolyLoop.IsVerticalRegularRectangle())
      {
        cutLoops = cuttingPolyLoopOfCoordinateZ(surface.PolyLoop);
      }

      var generateSurfaces = new List<Surface>();
      if (cutLoops == null)
      {
        generateSurfaces = null;
      }
      else
      {
        // The original is queued for removal as soon as cutting succeeds, before its pieces are
        // checked.
        removeSurfaceIds.Add(surface.Uid);
        foreach (var loop in cutLoops)
        {
          // NOTE:平面情報が作成できないPolyLoop、面積＝０となるPolyLoopは対象外とする
          if (!loop.PreparePlaneInfo())
          {
            continue;
          }

          // Pieces with no plane information, or with an area that rounds to 0 at two decimals,
          // are dropped.
          if (Math.Round(loop.Area, 2, MidpointRounding.AwayFromZero) <= 0)
          {
            continue;
          }

          // Each remaining piece becomes a new Surface built from the original, the document and
          // the piece loop.
          var newShade = new Surface(surface, Document, loop, "");
          generateSurfaces.Add(newShade);
        }
      }

      return generateSurfaces;
    }

    /// <summary>
    /// 立面がZ座標の直交平面の時のみ当
    /// </summary>
    /// <param name="loop">対象PolyLoop</param>
    /// <param name="baseHeight">基準高さ</param>
    /// <param name="addHeight">拡張後の高さ</param>
    private void verticalPolyLoopHeightExtension(ref PolyLoop loop, double baseHeight, double addHeight)
    {
      // Points are changed in place. Only points from 0.001 below to 0.99 above the base height
      // move. With a base of 5.7, points at Z 5.7 and 6.0 rise to the added height, while a point
      // at 4.0 stays.
      foreach (var point in loop.CartesianPoints)
      {
        // NOTE: 基準高さ付近の点以外は何もしない
        if (point.Z - baseHeight > 0.99 || point.Z - baseHeight < -0.001)
        {
          continue;
        }

        point.Z = addHeight;
      }
    }

    /// <summary>
    /// Z座標で面を切る外側座標と内側座標を戻す
    /// </summary>
    private IList<PolyLoop> cuttingPolyLoopOfCoordinateZ(PolyLoop loop)
    {
      if (loop.CartesianPoints.Count < 4 || loop.IsRegularRectangle())
      {
        return null;
      }

      var cutLoops = new List<PolyLoop>();
      cutLoops.Add(loop);
      // The loop is sliced at each of its distinct Z values, from top to bottom. For Z values 5, 3
      // and 0, the cuts run at 5, then 3, then 0.
      var orderedZ =
        loop.CartesianPoints.Select(pt => pt.Z).Distinct().OrderByDescending(p => p).ToList();
      if (!orderedZ.Any())
      {
        return cutLoops;
      }

      var cutter = new CutPolygonPlane();
      foreach (var z in orderedZ)
      {
        // The index runs backward, so RemoveAt and the appended shapes do not shift loops not yet
        // visited. The new shapes land past the index and are cut again only at the next, lower Z.
        for (var i = cutLoops.Count - 1; i >= 0; i--)
        {
          if (cutLoops[i].Count < 4)
          {
            continue;
          }
          // Loops that are already vertical regular rectangles are final and are not cut any
          // further.
          if (cutLoops[i].IsVerticalRegularRectangle())
          {
            continue;
          }
          var cutPlaneLoop = SfRUtils.CreateCuttingPlaneFromZ(z);

          // One cutter instance is reused, so its InnerShapes and OverShapes must be read right
          // after each Execute call.
          var isCutted = cutter.Execute(cutLoops[i], cutPlaneLoop);
          if (!isCutted)
          {
            continue;
          }

          cutLoops.RemoveAt(i);
          cutLoops.AddRange(cutter.InnerShapes);
          cutLoops.AddRange(cutter.OverShapes);
        }
      }

      return cutLoops;
    }
  }
}
