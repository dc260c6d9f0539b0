using AlriDex.Revit.Exception;
using AlriDex.Revit.Model;
using Autodesk.Revit.DB.Metadata;
using Autodesk.Revit.Exceptions;
using AlriDex.Common;
using AlriDex.Common.Error;
using AlriDex.Geometory;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Model.Extension;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.Revit.DrawLogic;
using Belnedex.Seacd.Revit.DrawObject;
using Belnedex.Seacd.Revit.Document.Model;
using log4net;
using System.Windows;
using AlriDex.Geometory.Extension;
using Belnedex.Seacd.Revit.Plugin.Core.Properties;
using Belnedex.Seacd.Revit.Model.ServiceCollection;
using Belnedex.Seacd.Revit.Service;
using Belnedex.Seacd.Revit.Plugin.Core.UIModel;
using AlriDex.Document.Revit.Model.Command;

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
