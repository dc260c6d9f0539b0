/*
 * Removes internal partitions and interior floors from the model according to two document flags.
 * With IgnoreInner, every Partition or InteriorFloor surface referenced by a space is removed.
 * With only IgnoreBothSideACed, a surface is removed only when it separates two different spaces
 * that are both air-controlled. Each space's perimeter segments, upper surfaces and lower surfaces
 * are checked in that order. Ids are collected before any surface is removed.
 */
using AlriDex.Common;
using AlriDex.SurfaceModel;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using System.Collections.Generic;
using System.Linq;
using log4net;
using System.Reflection;
using Belnedex.CommonEntity.Building;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze
{
    public class IgnoreInnerWall : BaseAnalyze
    {
        public IgnoreInnerWall()
        {
            logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            Id = ModelAnalyzeOption.内壁を条件に従って出力する;
            IsRequired = true;
        }

        public override void SetProperty(object property)
        {
            property.OverrideDifferentValueProperty(this);
        }

        protected override void Correction()
        {
            logger.Info(LogUtility.GetStartLog());
            // The pass does nothing unless at least one of the two flags is set.
            if ((Document.IgnoreInner) || (Document.IgnoreBothSideACed))
            {
                deleteInnerWall();
            }
            logger.Info(LogUtility.GetEndLog());
        }

        private void deleteInnerWall()
        {
            foreach (var space in Document.Spaces)
            {
                ExceptionManager.Try(logger, nameof(deleteInnerWall), space, () =>
                {
                    // The three checks run inside one ExceptionManager.Try per space. An exception
                    // in one of them skips the remaining checks for that space only.
                    deletePelimeterSegmentSurface(space);
                    deleteUpperSurface(space);
                    deleteLowerSurface(space);
                }, BrarerexExceptionManagerKeyCreator.CreateKey);
            }
        }

        private void deletePelimeterSegmentSurface(Space space)
        {
            foreach (var pelimeterSegment in space.PelimeterSegments)
            {
                // The id list is rebuilt for each perimeter segment, and deletions happen after
                // that segment's ids have been read.
                var removeSurfaceIds = new List<string>();
                foreach (var pelimeterSegmentSurfaceId in pelimeterSegment.SurfaceIds)
                {
                    if (isDeleteSurface(space, pelimeterSegmentSurfaceId))
                    {
                        removeSurfaceIds.Add(pelimeterSegmentSurfaceId);
                    }
                }
                // Deletion is deferred so that no removal happens while a surface id list is being
                // enumerated.
                foreach (var surfaceId in removeSurfaceIds)
                {
                    deleteInnerSurface(surfaceId);
                }
            }
        }

        private void deleteUpperSurface(Space space)
        {
            var removeSurfaceIds = new List<string>();
            foreach (var upperSurfaceId in space.UpperSurfaceIds)
            {
                if (isDeleteSurface(space, upperSurfaceId))
                {
                    removeSurfaceIds.Add(upperSurfaceId);
                }
            }
            foreach (var surfaceId in removeSurfaceIds)
            {
                deleteInnerSurface(surfaceId);
            }
        }

        private void deleteLowerSurface(Space space)
        {
            var removeSurfaceIds = new List<string>();
            foreach (var lowerSurfaceId in space.LowerSurfaceIds)
            {
                if (isDeleteSurface(space, lowerSurfaceId))
                {
                    removeSurfaceIds.Add(lowerSurfaceId);
                }
            }
            foreach (var surfaceId in removeSurfaceIds)
            {
                deleteInnerSurface(surfaceId);
            }
        }

        /// <summary>
        /// 対象の空間がサーフェスの削除対象かどうか
        /// </summary>
        /// <param name="space"></param>
        /// <param name="surfaceId"></param>
        /// <returns></returns>
        private bool isDeleteSurface(Space space, string surfaceId)
        {
            var surface = getInnerSurface(surfaceId);

            // 内壁かどうか
            if (surface == null) return false;
            // 空間間の荷重を考慮するかどうか
            if (Document.IgnoreInner) return true;

            // The space on the other side of the surface is looked up through OtherSideSpaceId.
            var refSpace = Document.Spaces.FirstOrDefault(x => x.Id == surface.OtherSideSpaceId(space.Id));

            // サーフェスか空間が存在しない場合は探索終了
            if (refSpace == null) return false;
            // 自分自身を参照しているものは削除しない
            if (space.Id == refSpace.Id) return false;

            // AC判定
            if (space.IsAirControlled && refSpace.IsAirControlled) return true;

            // For example, with IgnoreInner off and space A air-controlled, a partition to
            // air-controlled space B is removed. If B is not air-controlled, or the other side
            // resolves to A itself, the partition is kept.
            return false;
        }

        /// <summary>
        /// サーフェスIdから内部面を取得（外壁は除く）
        /// </summary>
        /// <param name="surfaceId"></param>
        /// <returns></returns>
        private Surface getInnerSurface(string surfaceId)
        {
            // Only Partition and InteriorFloor surfaces are returned. Outer walls, ceilings and
            // unknown ids give null, and for a null the surface is neither deleted nor considered
            // further.
            return Document.AllSurfaces.Where(x => x.ComponentType == Belnedex.CommonEntity.Building.ComponentTypes.Partition || x.ComponentType == Belnedex.CommonEntity.Building.ComponentTypes.InteriorFloor).FirstOrDefault(item => item.Id == surfaceId);
        }

        private void deleteInnerSurface(string deleteSurfaceId)
        {
            var removeSurface = getInnerSurface(deleteSurfaceId);
            if (removeSurface != null)
            {
                // The surface is looked up by Id but removed from the document by its Uid.
                Document.RemoveSurface(removeSurface.Uid);
            }
        }
    }
}
