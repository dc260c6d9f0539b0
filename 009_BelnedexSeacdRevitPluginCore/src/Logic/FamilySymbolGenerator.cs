
/*
 * Abstract template for getting or creating a FamilySymbol inside a given Family for an appliance.
 * Execute follows the same steps as FamilyGenerator: it reuses a symbol found by GetElement;
 * otherwise it calls Generate and UpdateFirstTimeOnly, and UpdateEveryTime runs on every result.
 * The family is passed on each call, while the project, Revit document and parent FamilyGenerator
 * are fixed at construction for subclasses.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using Belnedex.Seacd.Model;

using log4net;

using AlriDex.Common;
using Belnedex.CommonEntity;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// Revit のファミリシンボルを作成します。
    /// </summary>
    public abstract class FamilySymbolGenerator
    {
        public FamilySymbolGenerator(Project seacdDocument, Autodesk.Revit.DB.Document revitDocument, FamilyGenerator familyGenerator)
        {
            this.SeacdDocument = seacdDocument;
            this.RevitDocument = revitDocument;
            // Kept for subclasses; Execute itself never calls the family generator.
            this.FamilyGenerator = familyGenerator;
        }

        protected Project SeacdDocument { get; }

        protected Autodesk.Revit.DB.Document RevitDocument { get; }

        /// <summary>
        /// 親ファミリ
        /// </summary>
        protected FamilyGenerator FamilyGenerator { get; }

        public FamilySymbol Execute(Family family, ApplianceInfo applianceInfo)
        {
            var element = this.GetElement(family, applianceInfo);
            // Only a null from GetElement leads to creation, so changes that must hold for symbols
            // that already exist belong in UpdateEveryTime.
            if (element == null)
            {
                element = this.Generate(family, applianceInfo);
                this.UpdateFirstTimeOnly(element, applianceInfo);
            }
            this.UpdateEveryTime(element, applianceInfo);
            return element;
        }

        public abstract FamilySymbol GetElement(Family family, ApplianceInfo applianceInfo);

        public abstract FamilySymbol Generate(Family family, ApplianceInfo applianceInfo);

        public abstract void UpdateFirstTimeOnly(FamilySymbol familySymbol, ApplianceInfo applianceInfo);

        public abstract void UpdateEveryTime(FamilySymbol familySymbol, ApplianceInfo applianceInfo);
    }
}
