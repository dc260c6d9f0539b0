/*
 * Bundles a SefrDocument with a FamilyOffset that is created fresh from the application config at
 * construction and can be replaced through the setter; the document itself cannot be changed
 * afterwards.
 */
using AlriDex.Revit.Model;
using Autodesk.Revit.Exceptions;
using AlriDex.Common;
using AlriDex.Geometory;
using AlriDex.Revit.Logic;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.Document.Model;
using log4net;
using System.Windows;
using Belnedex.Seacd.Revit.Plugin.Core.Properties;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    public class ToRevitOption
    {
        public ToRevitOption(SefrDocument sefrDocument)
        {
            SefrDocument = sefrDocument;
            FamilyOffset = new FamilyOffset();
        }


        /// <summary>SefrDocumentを取得します。</summary>
        /// <value>The sefr document.</value>
        public SefrDocument SefrDocument { get; }
        public FamilyOffset FamilyOffset { get; set; }
    }
}
