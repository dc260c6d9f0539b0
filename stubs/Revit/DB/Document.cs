// スタブ: Revit API (RevitAPI.dll) の Autodesk.Revit.DB.Document と、そこから辿る Settings, Categories, Category, CategorySet,
// Phase, PhaseArray, BindingMap, Binding, ElementBinding, InstanceBinding, ProjectLocation, ProjectPosition の代わり。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Document : IDisposable
    {
        private readonly List<Element> elements = new List<Element>();

        private int lastId;

        public Autodesk.Revit.ApplicationServices.Application Application { get; set; } = new Autodesk.Revit.ApplicationServices.Application();

        public Settings Settings { get; } = new Settings();

        public PhaseArray Phases { get; } = new PhaseArray();

        public BindingMap ParameterBindings { get; } = new BindingMap();

        public ProjectLocation ActiveProjectLocation { get; set; } = new ProjectLocation();

        internal IEnumerable<Element> Elements => elements;

        /// <summary>ファミリ ファイルを読み込みます。ファイルを解釈する Revit 本体が無いため、読み込めません。</summary>
        public bool LoadFamily(string filename, IFamilyLoadOptions familyLoadOptions, out Family family)
        {
            family = null;
            return false;
        }

        public ICollection<ElementId> Delete(ElementId elementId)
        {
            var deleted = elements.Where(e => elementId.Equals(e.Id)).ToList();
            foreach (var element in deleted)
            {
                element.Document = null;
            }

            return deleted.Select(e => e.Id).ToList();
        }

        internal void Add(Element element)
        {
            if (element.Id == null)
            {
                element.Id = new ElementId(++lastId);
            }

            elements.Add(element);
        }

        internal void Remove(Element element) => elements.Remove(element);

        public void Dispose()
        {
        }
    }

    public class Settings
    {
        public Categories Categories { get; } = new Categories();
    }

    public partial class Category
    {
        public ElementId Id { get; set; }

        public string Name { get; set; }
    }

    public partial class Categories : IEnumerable
    {
        private readonly List<Category> items = new List<Category>();

        [System.Runtime.CompilerServices.IndexerName("ItemOf")]
        public Category this[BuiltInCategory categoryId] => items.FirstOrDefault(c => c.Id?.IntegerValue == (int)categoryId);

        public bool Insert(string key, Category item)
        {
            item.Name = item.Name ?? key;
            items.Add(item);
            return true;
        }

        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public partial class CategorySet : IEnumerable
    {
        private readonly List<Category> items = new List<Category>();

        public bool Insert(Category item)
        {
            if (items.Contains(item))
            {
                return false;
            }

            items.Add(item);
            return true;
        }

        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class Phase : Element
    {
    }

    public class PhaseArray : IEnumerable
    {
        private readonly List<Phase> items = new List<Phase>();

        public void Append(Phase item) => items.Add(item);

        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public abstract class Binding
    {
    }

    public abstract class ElementBinding : Binding
    {
        protected ElementBinding(CategorySet categories)
        {
            Categories = categories;
        }

        public CategorySet Categories { get; }
    }

    public class InstanceBinding : ElementBinding
    {
        public InstanceBinding(CategorySet categories)
            : base(categories)
        {
        }
    }

    public partial class BindingMap : IEnumerable
    {
        private readonly Dictionary<Definition, Binding> items = new Dictionary<Definition, Binding>();

        private readonly Dictionary<Definition, BuiltInParameterGroup> groups = new Dictionary<Definition, BuiltInParameterGroup>();

        public bool Insert(Definition key, Binding item, BuiltInParameterGroup parameterGroup)
        {
            if (key == null || item == null || items.ContainsKey(key))
            {
                return false;
            }

            items.Add(key, item);
            groups.Add(key, parameterGroup);
            return true;
        }

        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class ProjectLocation : Element
    {
        private ProjectPosition position = new ProjectPosition(0, 0, 0, 0);

        public ProjectPosition GetProjectPosition(XYZ point) => position;

        public void SetProjectPosition(XYZ point, ProjectPosition position) => this.position = position;
    }

    public class ProjectPosition
    {
        public ProjectPosition(double eastWest, double northSouth, double elevation, double angle)
        {
            EastWest = eastWest;
            NorthSouth = northSouth;
            Elevation = elevation;
            Angle = angle;
        }

        public double EastWest { get; set; }

        public double NorthSouth { get; set; }

        public double Elevation { get; set; }

        public double Angle { get; set; }
    }
}
