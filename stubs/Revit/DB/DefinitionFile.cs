// スタブ: Revit API (RevitAPI.dll) の共有パラメータ ファイル (DefinitionFile, DefinitionGroups, DefinitionGroup, Definitions) の代わり。
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Autodesk.Revit.DB
{
    public class DefinitionFile
    {
        public DefinitionFile(string filename)
        {
            Filename = filename;
        }

        public string Filename { get; }

        public DefinitionGroups Groups { get; } = new DefinitionGroups();

        /// <summary>共有パラメータ ファイル (タブ区切りの GROUP 行と PARAM 行) を読み込みます。</summary>
        internal static DefinitionFile Read(string filename)
        {
            var file = new DefinitionFile(filename);
            var groups = new Dictionary<string, DefinitionGroup>();
            foreach (var line in File.ReadAllLines(filename))
            {
                var cells = line.Split('\t');
                if (cells[0] == "GROUP" && cells.Length > 2)
                {
                    groups[cells[1]] = file.Groups.Create(cells[2]);
                }
                else if (cells[0] == "PARAM" && cells.Length > 5 && groups.ContainsKey(cells[5]))
                {
                    groups[cells[5]].Definitions.Add(new ExternalDefinition { GUID = new Guid(cells[1]), Name = cells[2] });
                }
            }

            return file;
        }
    }

    public class DefinitionGroups : IEnumerable<DefinitionGroup>
    {
        private readonly List<DefinitionGroup> items = new List<DefinitionGroup>();

        public DefinitionGroup Create(string name)
        {
            var group = new DefinitionGroup(name);
            items.Add(group);
            return group;
        }

        public IEnumerator<DefinitionGroup> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DefinitionGroup
    {
        public DefinitionGroup(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public Definitions Definitions { get; } = new Definitions();
    }

    public class Definitions : IEnumerable<Definition>
    {
        private readonly List<Definition> items = new List<Definition>();

        internal void Add(Definition item) => items.Add(item);

        public IEnumerator<Definition> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
