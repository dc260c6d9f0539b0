// スタブ: Revit API (RevitAPI.dll) の型要素と熱特性 (HostObjAttributes, WallType, FloorType, RoofType, CeilingType, BuildingPadType,
// CompoundStructure, CompoundStructureLayer, ThermalProperties, FamilyThermalProperties, Material, PropertySetElement, ThermalAsset)
// と Category.Material, Categories.get_Item, FamilySymbol の熱特性の代わり。
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Category
    {
        public Material Material { get; set; }
    }

    public partial class Categories
    {
        public Category get_Item(BuiltInCategory categoryId) => this[categoryId];
    }

    public class CompoundStructureLayer
    {
        public CompoundStructureLayer(double width, ElementId materialId)
        {
            Width = width;
            MaterialId = materialId;
        }

        public double Width { get; set; }

        public ElementId MaterialId { get; set; }
    }

    public class CompoundStructure
    {
        private readonly List<CompoundStructureLayer> layers = new List<CompoundStructureLayer>();

        public CompoundStructure(IEnumerable<CompoundStructureLayer> layers)
        {
            this.layers.AddRange(layers);
        }

        public IList<CompoundStructureLayer> GetLayers() => layers.ToList();
    }

    public class ThermalProperties
    {
        public double HeatTransferCoefficient { get; set; }

        public double ThermalResistance { get; set; }
    }

    public class FamilyThermalProperties
    {
        public double HeatTransferCoefficient { get; set; }

        public double SolarHeatGainCoefficient { get; set; }

        public double ThermalResistance { get; set; }
    }

    public abstract class HostObjAttributes : ElementType
    {
        public CompoundStructure CompoundStructure { get; set; }

        public ThermalProperties ThermalProperties { get; set; }

        public CompoundStructure GetCompoundStructure() => CompoundStructure;
    }

    public class WallType : HostObjAttributes
    {
    }

    public class FloorType : HostObjAttributes
    {
    }

    public class RoofType : HostObjAttributes
    {
    }

    public class CeilingType : HostObjAttributes
    {
    }

    public class BuildingPadType : HostObjAttributes
    {
    }

    public class Material : Element
    {
        public ElementId ThermalAssetId { get; set; } = ElementId.InvalidElementId;
    }

    public class ThermalAsset
    {
        public double ThermalConductivity { get; set; }
    }

    public class PropertySetElement : Element
    {
        public ThermalAsset ThermalAsset { get; set; }

        public ThermalAsset GetThermalAsset() => ThermalAsset;
    }

    public partial class FamilySymbol
    {
        public FamilyThermalProperties ThermalProperties { get; set; }

        public FamilyThermalProperties GetThermalProperties() => ThermalProperties;

        public Family Family { get; set; }
    }

    public partial class FamilyInstance
    {
        public FamilySymbol Symbol { get; set; }
    }
}
