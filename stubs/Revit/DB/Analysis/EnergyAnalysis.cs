// スタブ: Revit API (RevitAPI.dll) の Autodesk.Revit.DB.Analysis のエネルギー解析モデル (EnergyAnalysisDetailModel とその空間・面・開口,
// Polyloop, EnergyDataSettings, gbXMLSurfaceType ほか) の代わり。
// 建物形状から解析モデルを計算する Revit 本体は無いため、Create が返すモデルは加えられた空間と面だけを持ちます。
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Analysis
{
    public enum EnergyModelType
    {
        SpatialElement,
        BuildingElement,
    }

    public enum EnergyAnalysisDetailModelTier
    {
        NotComputed,
        FirstLevelBoundaries,
        SecondLevelBoundaries,
        Final,
    }

    public enum gbXMLSurfaceType
    {
        InteriorWall,
        ExteriorWall,
        Roof,
        InteriorFloor,
        Shade,
        UndergroundWall,
        UndergroundSlab,
        Ceiling,
        Air,
        UndergroundCeiling,
        RaisedFloor,
        SlabOnGrade,
        FreestandingColumn,
        EmbeddedColumn,
        NoOfSurfaceTypes,
    }

    public enum gbXMLOpeningType
    {
        FixedWindow,
        OperableWindow,
        FixedSkylight,
        OperableSkylight,
        SlidingDoor,
        NonSlidingDoor,
        Air,
    }

    public class Polyloop
    {
        private readonly List<XYZ> points = new List<XYZ>();

        public Polyloop(IEnumerable<XYZ> points)
        {
            this.points.AddRange(points);
        }

        public IList<XYZ> GetPoints() => points.ToList();
    }

    public class EnergyAnalysisDetailModelOptions
    {
        public EnergyModelType EnergyModelType { get; set; }

        public bool ExportMullions { get; set; }

        public bool IncludeShadingSurfaces { get; set; }

        public bool SimplifyCurtainSystems { get; set; }

        public EnergyAnalysisDetailModelTier Tier { get; set; }
    }

    public class EnergyDataSettings : Element
    {
        public double AnalyticalGridCellSize { get; set; }

        public ElementId ExportCategory { get; set; }

        public ElementId ProjectPhase { get; set; }

        public static EnergyDataSettings GetFromDocument(Document document)
        {
            var settings = new FilteredElementCollector(document).OfClass(typeof(EnergyDataSettings)).OfType<EnergyDataSettings>().FirstOrDefault();
            return settings ?? new EnergyDataSettings { Document = document };
        }
    }

    public class EnergyAnalysisOpening : Element
    {
        public string CADLinkUniqueId { get; set; }

        public string CADObjectUniqueId { get; set; }

        public double Height { get; set; }

        public double Width { get; set; }

        public string OpeningId { get; set; }

        public string OriginatingElementDescription { get; set; }

        public gbXMLOpeningType Type { get; set; }

        public Polyloop Polyloop { get; set; }

        public Polyloop GetPolyloop() => Polyloop;
    }

    public class EnergyAnalysisSurface : Element
    {
        public double Azimuth { get; set; }

        public double Tilt { get; set; }

        public double Height { get; set; }

        public double Width { get; set; }

        public XYZ Normal { get; set; }

        public string CADLinkUniqueId { get; set; }

        public string CADObjectUniqueId { get; set; }

        public string OriginatingElementDescription { get; set; }

        public string SurfaceId { get; set; }

        public string SurfaceName { get; set; }

        public gbXMLSurfaceType Type { get; set; }

        public Polyloop Polyloop { get; set; }

        public EnergyAnalysisSpace AnalyticalSpace { get; set; }

        public EnergyAnalysisSpace AdjacentAnalyticalSpace { get; set; }

        public IList<EnergyAnalysisOpening> Openings { get; } = new List<EnergyAnalysisOpening>();

        public Polyloop GetPolyloop() => Polyloop;

        public EnergyAnalysisSpace GetAnalyticalSpace() => AnalyticalSpace;

        public EnergyAnalysisSpace GetAdjacentAnalyticalSpace() => AdjacentAnalyticalSpace;

        public IList<EnergyAnalysisOpening> GetAnalyticalOpenings() => Openings.ToList();
    }

    public class EnergyAnalysisSpace : Element
    {
        public string CADObjectUniqueId { get; set; }

        public string SpaceName { get; set; }

        public IList<EnergyAnalysisSurface> Surfaces { get; } = new List<EnergyAnalysisSurface>();

        public IList<EnergyAnalysisSurface> GetAnalyticalSurfaces() => Surfaces.ToList();
    }

    public class EnergyAnalysisDetailModel : Element
    {
        public IList<EnergyAnalysisSpace> Spaces { get; } = new List<EnergyAnalysisSpace>();

        public IList<EnergyAnalysisSurface> ShadingSurfaces { get; } = new List<EnergyAnalysisSurface>();

        public EnergyAnalysisDetailModelOptions Options { get; private set; }

        public bool IsTransformed { get; private set; }

        /// <summary>解析モデルを作ります。形状を解析する Revit 本体が無いため、空間も面も持たないモデルになります。</summary>
        public static EnergyAnalysisDetailModel Create(Document document, EnergyAnalysisDetailModelOptions options)
        {
            if (!document.IsModifiable)
            {
                throw new InvalidOperationException("The document is not in a transaction.");
            }

            return new EnergyAnalysisDetailModel { Document = document, Options = options };
        }

        public IList<EnergyAnalysisSpace> GetAnalyticalSpaces() => Spaces.ToList();

        public IList<EnergyAnalysisSurface> GetAnalyticalShadingSurfaces() => ShadingSurfaces.ToList();

        public void TransformModel() => IsTransformed = true;
    }
}
