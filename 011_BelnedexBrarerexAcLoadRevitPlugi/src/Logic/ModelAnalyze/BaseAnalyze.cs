/*
 * Base class for one model analysis step. A subclass supplies Correction, and Exec runs it on a
 * document only when the step is required or selected. Setting Id also sets Name to the enum
 * value's text.
 */
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using AlriDex.SurfaceModel;
using log4net;
using System.Windows;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze
{
    public abstract class BaseAnalyze
    {
        protected ILog logger;
        private ModelAnalyzeOption id;
        protected Document Document { get; set; }
        public bool IsRequired { get; set; }

        public ModelAnalyzeOption Id
        {
            get { return id; }
            protected set { id = value; name = value.ToString(); }
        }

        private string name;
        public string Name { get { return name; } }
        public string Description { get; protected set; }
        private bool defaultSelected;
        public bool DefaultSelected
        {
            get { return defaultSelected; }
            // IsSelected starts from this default, but it stays separately settable, so later user
            // choices override it until DefaultSelected is set again.
            protected set { defaultSelected = value; IsSelected = value; }
        }
        public bool IsSelected { get; set; }

        public string BitmapName { get; set; }

        public string ToolTipTitle { get; set; }
        public string ToolTipText { get; set; }
        public string ToolTipImagePath { get; set; }

        public virtual void SetProperty(object property)
        {
        }
        public void Exec(Document document)
        {
            if (document == null) { return; }
            if (!IsRequired && !IsSelected) { return; }
            // Correction reads the model through this property, so it must be assigned before the
            // call.
            this.Document = document;
            Correction();
        }

        protected abstract void Correction();
    }
}
