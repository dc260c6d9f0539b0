/*
 * Abstract template for getting or creating a Revit Family for an appliance. Execute reuses a
 * family found by GetElement. When that returns null, it creates one with Generate and runs
 * UpdateFirstTimeOnly on it, and UpdateEveryTime runs on every call whether the family was found
 * or created. Subclasses supply the four steps and share the SeACD project and Revit document
 * given at construction.
 */
using Belnedex.Seacd.Model;
using Autodesk.Revit.DB;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// Revit のファミリを作成します。
    /// </summary>
    public abstract class FamilyGenerator
    {
        public FamilyGenerator(Project seacdDocument, Autodesk.Revit.DB.Document revitDocument)
        {
            this.SeacdDocument = seacdDocument;
            this.RevitDocument = revitDocument;
        }

        protected Project SeacdDocument { get; }

        protected Autodesk.Revit.DB.Document RevitDocument { get; }

        public Family Execute(ApplianceInfo applianceInfo)
        {
            var element = this.GetElement(applianceInfo);
            // Only a null from GetElement leads to creation, so a found family skips Generate and
            // UpdateFirstTimeOnly.
            if (element == null)
            {
                element = this.Generate(applianceInfo);
                this.UpdateFirstTimeOnly(element, applianceInfo);
            }
            this.UpdateEveryTime(element, applianceInfo);
            return element;
        }

        public abstract Family GetElement(ApplianceInfo applianceInfo);

        public abstract Family Generate(ApplianceInfo applianceInfo);

        public abstract void UpdateFirstTimeOnly(Family family, ApplianceInfo applianceInfo);

        public abstract void UpdateEveryTime(Family family, ApplianceInfo applianceInfo);
    }
}
