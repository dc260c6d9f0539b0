/*
 * Represents one base line of a space's perimeter together with the ids of the surfaces standing
 * on it, and merges those surfaces bottom-up. MargeSurfaces repeatedly calls
 * MargeLowestTwoSurface. That method looks the ids up in the document, sorts the surfaces by
 * lowest Z, and joins or drops higher vertical rectangles with the same construction into a chosen
 * lower one. Absorbed surfaces are removed from the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using AlriDex.Geometory;

namespace AlriDex.SurfaceModel
{
    /// <summary>
    /// ペリメータセグメント
    /// </summary>
    [DataContract]
    public class PelimeterSegment
    {
        public const string ID_PREFIX = "ps-";


        /// <summary>
        /// 面のID
        /// </summary>
        [DataMember]
        public List<string> SurfaceIds { get; set; } = new List<string>();

        public PelimeterSegment()
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="document"></param>
        /// <param name="spaceId"></param>
        public PelimeterSegment(Document document, string spaceId)
        {
            // Without a document the id is empty; otherwise it is "ps-" followed by the document's
            // next perimeter segment number.
            this.Id = document != null ? ID_PREFIX + document.GetNextId(Document.IdGenerateKey.PelimeterSegment) : "";
        }

        public PelimeterSegment(Document document, string spaceId, CartesianPoint point1, CartesianPoint point2,double Z = 0)
        {
            this.Id = document != null ? ID_PREFIX + document.GetNextId(Document.IdGenerateKey.PelimeterSegment) : "";
            this.BaseP1 = point1;
            // Both end points are set to the given height, so the base line lies at that Z, which
            // is 0 by default.
            this.BaseP1.Z = Z;
            this.BaseP2 = point2;
            this.BaseP2.Z = Z;

        }

        [DataMember]
        public string Id { get; set; }

        /// <summary>
        /// ベースとなる基本線
        /// </summary>
        [DataMember]
        public CartesianPoint BaseP1 { get; set; }

        /// <summary>
        /// ベースとなる基本線
        /// </summary>
        [DataMember]
        public CartesianPoint BaseP2 { get; set; }

        /// <summary>
        /// 面をマージする
        /// </summary>
        /// <param name="doc"></param>
        public void MargeSurfaces(Document doc)
        {
            // indexCorrector is the position, in MinZ order, of the surface used as the lower one.
            // It advances only when an attempt removes nothing, so a lower surface keeps absorbing
            // neighbours until none can be taken.
            int indexCorrector = 0;
            while (2 <= this.SurfaceIds.Count)
            {
                if (indexCorrector >= this.SurfaceIds.Count - 1)
                    break;
                if (this.MargeLowestTwoSurface(doc, indexCorrector) == false)
                    indexCorrector++;
                // Pumps pending Windows Forms messages between attempts so the interface keeps
                // responding during a long merge.
                System.Windows.Forms.Application.DoEvents();
            }
        }

        public bool MargeLowestTwoSurface(Document doc, int checkingLowerSurfaceIndex)
        {
            // Ids with no matching surface in the document drop out here, so this list can be
            // shorter than SurfaceIds.
            var surfaceList = this.SurfaceIds.SelectMany(id => doc.AllSurfaces.Where(k => k.Id == id)).ToList();
            if (surfaceList.Count < 2)
                return false;
            // Sorts by lowest Z. The difference is scaled by 1000 and truncated to int, so MinZ
            // values differing by less than 0.001 compare as equal (0.0004 gives 0).
            surfaceList.Sort(new System.Comparison<Surface>((a, b) => (int)((a.PolyLoop.MinZ - b.PolyLoop.MinZ) * 1000)));
            var lowerSurface = surfaceList[checkingLowerSurfaceIndex];
            if (lowerSurface.PolyLoop.IsVerticalRegularRectangle() == false)
                return false;

            List<Guid> deleteCandidateSurfaces = new List<Guid>();

            for (int index = checkingLowerSurfaceIndex + 1; index <= surfaceList.Count - 1; index++)
            {
                var testSurface = surfaceList[index];
                if (testSurface.PolyLoop.IsVerticalRegularRectangle() == false)
                    continue; //縦面且つ 長方形でない場合はマージしない
                if (lowerSurface.ConstructionGuid != testSurface.ConstructionGuid) //構成が違う場合はマージしない
                    continue;
                if (testSurface.IsTempConstruction == false) //マージ後にデフォルト構成の面が下にあるとバグるので
                    continue;

                // A candidate whose top does not rise above the lower surface's top, for example
                // 1.0–2.5 against 0–3.0, is deleted as covered without merging, and the scan
                // stops.
                if (testSurface.PolyLoop.MaxZ <= lowerSurface.PolyLoop.MaxZ)
                {
                    deleteCandidateSurfaces.Add(testSurface.Uid);
                    break;
                }

                var mergedPolyLoop = PolyLoop.MargeVerticalRegularRect(lowerSurface.PolyLoop, testSurface.PolyLoop);
                if (mergedPolyLoop != null)
                {
                    lowerSurface.PolyLoop.CartesianPoints.Clear();
                    lowerSurface.PolyLoop.CartesianPoints.AddRange(mergedPolyLoop.CartesianPoints);
                    lowerSurface.Height = lowerSurface.PolyLoop.MaxZ - lowerSurface.PolyLoop.MinZ;
                    lowerSurface.Width = mergedPolyLoop.GetWidth();
                    lowerSurface.Name += "Merge";
                    deleteCandidateSurfaces.Add(testSurface.Uid);
                }
                // Reached for every candidate that passed the filters, whether or not the merge
                // succeeded.
                lowerSurface.IsTempConstruction = false;
            }
            if (deleteCandidateSurfaces.Count == 0)
                return false;
            // Deletions are applied only after the scan; a true result means at least one surface
            // was removed.
            foreach (var eg in deleteCandidateSurfaces)
            {
                doc.RemoveSurface(eg);
            }
            return true;
        }
    }
}
