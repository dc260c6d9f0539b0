// スタブ: Revit API (RevitAPIUI.dll) の外部アプリケーション・外部コマンド (Result, IExternalApplication, IExternalCommand,
// IExternalCommandAvailability, ExternalCommandData, UIApplication, UIControlledApplication) の代わり。
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public enum Result
    {
        Failed = -1,
        Succeeded = 0,
        Cancelled = 1,
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);

        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalCommandAvailability
    {
        bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
    }

    public class ExternalCommandData
    {
        public UIApplication Application { get; set; }

        public IDictionary<string, string> JournalData { get; set; } = new Dictionary<string, string>();
    }

    public class UIApplication
    {
        public UIApplication(Autodesk.Revit.ApplicationServices.Application application)
        {
            Application = application;
        }

        public Autodesk.Revit.ApplicationServices.Application Application { get; }

        /// <summary>アクティブなドキュメント。開いているドキュメントが無ければ null です。</summary>
        public UIDocument ActiveUIDocument { get; set; }
    }

    public class UIControlledApplication
    {
        private readonly List<Tuple<string, RibbonPanel>> panels = new List<Tuple<string, RibbonPanel>>();

        public UIControlledApplication(ControlledApplication controlledApplication)
        {
            ControlledApplication = controlledApplication;
        }

        public ControlledApplication ControlledApplication { get; }

        public event EventHandler<ApplicationClosingEventArgs> ApplicationClosing;

        public event EventHandler<ViewActivatedEventArgs> ViewActivated;

        /// <summary>リボンにタブを作ります。作ったタブは AdWindows のリボン (ComponentManager.Ribbon.Tabs) に並びます。</summary>
        public void CreateRibbonTab(string tabName)
        {
            if (hasTab(tabName))
            {
                throw new ArgumentException("The tab name is already used.", nameof(tabName));
            }

            Autodesk.Windows.ComponentManager.Ribbon.Tabs.Add(new Autodesk.Windows.RibbonTab { Title = tabName });
        }

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            if (!hasTab(tabName))
            {
                throw new ArgumentException("The tab does not exist.", nameof(tabName));
            }

            if (panels.Any(p => p.Item1 == tabName && p.Item2.Name == panelName))
            {
                throw new ArgumentException("The panel name is already used in the tab.", nameof(panelName));
            }

            var panel = new RibbonPanel(panelName);
            panels.Add(Tuple.Create(tabName, panel));
            return panel;
        }

        public List<RibbonPanel> GetRibbonPanels(string tabName)
        {
            return panels.Where(p => p.Item1 == tabName).Select(p => p.Item2).ToList();
        }

        private static bool hasTab(string tabName) => Autodesk.Windows.ComponentManager.Ribbon.Tabs.Any(t => t.Title == tabName);
    }
}
