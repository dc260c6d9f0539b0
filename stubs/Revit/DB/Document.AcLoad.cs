// スタブ: Revit API (RevitAPI.dll) の Document の AcLoad 側が使うメンバー (PathName, Title, ProjectInformation, GetElement, 状態) と
// ProjectInfo, AreaVolumeSettings, RevitLinkInstance の代わり。
using System;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        private ProjectInfo projectInformation;

        private AreaVolumeSettings areaVolumeSettings;

        /// <summary>保存先のパス。保存されていないドキュメントでは空文字です。</summary>
        public string PathName { get; set; } = string.Empty;

        public string Title { get; set; } = string.Empty;

        /// <summary>トランザクションの中であれば true</summary>
        public bool IsModifiable { get; internal set; }

        public bool IsReadOnly { get; set; }

        public bool IsValidObject { get; set; } = true;

        public ProjectInfo ProjectInformation => projectInformation ?? (projectInformation = new ProjectInfo { Document = this });

        internal AreaVolumeSettings AreaVolumeSettings => areaVolumeSettings ?? (areaVolumeSettings = new AreaVolumeSettings { Document = this });

        public Element GetElement(ElementId id) => id == null ? null : Elements.FirstOrDefault(e => id.Equals(e.Id));

        public Element GetElement(string uniqueId) => string.IsNullOrEmpty(uniqueId) ? null : Elements.FirstOrDefault(e => e.UniqueId == uniqueId);
    }

    public class ProjectInfo : Element
    {
        public string Address { get; set; }

        public string BuildingName { get; set; }

        public string Author { get; set; }

        public string ClientName { get; set; }

        public string Number { get; set; }

        public string OrganizationName { get; set; }
    }

    public class AreaVolumeSettings : Element
    {
        public bool ComputeVolumes { get; set; }

        public static AreaVolumeSettings GetAreaVolumeSettings(Document document) => document.AreaVolumeSettings;
    }

    public class RevitLinkInstance : Element
    {
        /// <summary>リンク先のドキュメント。読み込まれていなければ null です。</summary>
        public Document LinkDocument { get; set; }

        public Document GetLinkDocument() => LinkDocument;
    }
}
