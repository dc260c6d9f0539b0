/*
 * FamilyFactory for generic appliances that reports itself valid in every case. Each getter
 * returns a newly built object on every call. The symbol generator is built from a fresh family
 * generator and a fresh parameter delegater. The installation type comes from a
 * GenericFamilyGenerator. That getter runs inside the base constructor, so it must use only
 * SeacdDocument and RevitDocument.
 */
namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Mechanical;
    using static AlriDex.Revit.Model.RevitParams;

    using Belnedex.Seacd.Model;
    using Belnedex.Seacd.Revit.Plugin.Core.Model;

    /// <summary>
    /// 汎用機器のFamilyFactoryです。
    /// </summary>
    public class GenericFamilyFactory : FamilyFactory
    {
        public GenericFamilyFactory(Project seacdDocument, Document revitDocument, ApplianceInfo applianceInfo, FamilyOffset offset)
            : base(seacdDocument, revitDocument, applianceInfo, offset)
        {
        }

        /// <summary>
        /// 有効か確認
        /// </summary>
        public override bool IsValid()
        {
            return true;
        }

        public override FamilyGenerator GetFamilyGenerator()
        {
            return new GenericFamilyGenerator(this.SeacdDocument, this.RevitDocument);
        }

        public override FamilySymbolGenerator GetFamilySymbolGenerator()
        {
            // The casts rely on the two getters above returning the generic types; a different
            // type would leave null here.
            GenericFamilyGenerator familyGenerator = this.GetFamilyGenerator() as GenericFamilyGenerator;
            GenericFamilyParameterDelegater familyParameterDelegater = this.GetFamilyParameterDelegater() as GenericFamilyParameterDelegater;
            return new GenericFamilySymbolGenerator(this.SeacdDocument, this.RevitDocument, familyGenerator, familyParameterDelegater);
        }

        public override FamilyParameterDelegater GetFamilyParameterDelegater()
        {
            return new GenericFamilyParameterDelegater(this.SeacdDocument, this.RevitDocument);
        }

        public override InstallationTypes GetInstallationTypes(ApplianceSelectionInfo selectionInfo)
        {
            // Builds a throwaway generator just to ask it for the installation type.
            return (this.GetFamilyGenerator() as GenericFamilyGenerator).GetInstallationTypes(selectionInfo);
        }
    }
}
