/*
 * Describes one construction as a detail item for linking and editing. It holds the construction's
 * name and materials, its current and original component types, user-definition settings, and a
 * parent id that holds a JSON list of element ids. Two constructors build it from a construction,
 * either directly or through a surface's construction reference. Guid packs the component type and
 * parent ids into one string and unpacks them again. FillCandidateComponentType lists the types a
 * user may switch to, and Overwrite copies the editable settings from another item.
 */
using Belnedex.CommonEntity;
using Belnedex.CommonEntity.Building;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace AlriDex.SurfaceModel
{
    [DataContract]
    public class StructureDetailItem
    {
        /// <summary>
        /// Returns early, leaving every property at its default, when the document or surface is
        /// null or no construction in the document has the surface's ConstructionIdRef as its Id.
        /// </summary>
        public StructureDetailItem(Document document, Surface surface, ComponentTypes componentType)
        {
            if (document == null || surface == null)
                return;

            // If several constructions share the Id, the first one found is used.
            var construction = document.Constructions.FirstOrDefault(item => item.Id == surface.ConstructionIdRef);
            if (construction == null)
                return;

            // ParentGuid takes the construction's Guid string as it is; the Guid property later
            // parses it as a JSON list of ElementGuid, so it must be in that form.
            this.ParentGuid = construction.Guid;
            this.ComponentType = componentType;
            this.UserDifinition = UserDifinitionType.RevitFamily;
            this.Update = UpdateType.Insert;
            this.Name = construction.Name;
            this.OrgComponentType = componentType;
            this.CandidateComponentTypeList = new List<ComponentTypes>();
            this.LinkingId = null;
            this.LinkingName = null;
            this.BrarerexName = "";
            this.UserStructureId = null;

            // The list is new but holds the same Material objects as the construction, so editing
            // a material here also changes it there.
            this.Materials = new List<Material>(construction.Materials);
        }

        /// <summary>
        /// Applies the same settings as the surface-based constructor, taken straight from the
        /// given construction; the document is only checked for null.
        /// </summary>
        public StructureDetailItem(Document document, Construction construction, ComponentTypes componentType)
        {
            if (document == null || construction == null)
                return;

            this.ComponentType = componentType;
            this.UserDifinition = UserDifinitionType.RevitFamily;
            this.Update = UpdateType.Insert;
            this.Name = construction.Name;
            this.OrgComponentType = componentType;
            this.CandidateComponentTypeList = new List<ComponentTypes>();
            this.LinkingId = null;
            this.LinkingName = null;
            this.BrarerexName = "";
            this.UserStructureId = null;
            this.ParentGuid = construction.Guid;
            this.Materials = new List<Material>(construction.Materials);
        }


        /// <summary>
        /// 更新タイプ
        /// </summary>
        public enum UpdateType
        {
            Update, Insert, None
        }
        /// <summary>
        /// ParentGuid
        /// </summary>
        [DataMember]
        public string ParentGuid { get; set; }

        /// <summary>
        /// 更新タイプ
        /// </summary>
        [DataMember]
        public UpdateType Update { get; set; }
        
        /// <summary>
        /// オリジナルの構成種別。リンク修正アプリ用
        /// </summary>
        [DataMember]
        public ComponentTypes OrgComponentType { get; set; }

        /// <summary>
        /// 構成種別
        /// </summary>
        [DataMember]
        public ComponentTypes ComponentType { get; set; }

        /// <summary>
        /// 選択可能な構成のリスト。リンク修正アプリ用
        /// </summary>
        [DataMember]
        public List<ComponentTypes> CandidateComponentTypeList { get; set; }

        /// <summary>
        /// ユーザー定義
        /// </summary>
        [DataMember]
        public UserDifinitionType UserDifinition { get; set; }

        /// <summary>
        /// 名前
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// 名称設定用ID
        /// </summary>
        [DataMember]
        public string LinkingId { get; set; }

        /// <summary>
        /// 名称設定用名称
        /// </summary>
        [DataMember]
        public string LinkingName { get; set; }

        /// <summary>
        /// 表示用文字列
        /// </summary>
        [DataMember]
        public string BrarerexName
        {
            get
            {
                // The stored name is hidden while the type is None or Other. The setter always
                // stores, so the value reappears once the type changes.
                if (this.ComponentType == ComponentTypes.None || this.ComponentType == ComponentTypes.Other)
                    return "";
                else
                    return brarerexName;
            }
            set
            {
                brarerexName = value;
            }
        }

        private string brarerexName;

        /// <summary>
        /// ユーザー定義時の構成ID
        /// </summary>
        [DataMember]
        public string UserStructureId { get; set; }

        /// <summary>
        /// 材料
        /// </summary>
        [DataMember]
        public List<Material> Materials { get; set; }

        /// <summary>
        /// 挿入用GUID
        /// </summary>
        [DataMember]
        public string Guid
        {
            get
            {
                // On read, parses ParentGuid as a JSON list of ElementGuid and combines it with
                // ComponentType into a DetailItemGuid string, so changing either property changes
                // this value.
                var ids = ParentGuid.DeserializeJsonString<List<ElementGuid>>();
                return new DetailItemGuid(this.ComponentType, ids).ToString();
            }
            set
            {
                // On write, works in reverse: ComponentType and ParentGuid are both replaced from
                // the parsed value, which also changes what BrarerexName returns.
                var detailItemGuid = value.DeserializeJsonString<DetailItemGuid>();
                this.ComponentType = detailItemGuid.ComponentType;
                this.ParentGuid = detailItemGuid.OrgElemIds.SerializeJson();
            }
        }

        /// <summary>
        /// 候補構成をセットする
        /// </summary>
        public void FillCandidateComponentType()
        {
            // Adds to the existing list without clearing it, so a second call duplicates entries.
            // The list must already exist, which the constructors guarantee only when they do not
            // return early. Any other original type, such as None, adds nothing. An original
            // Window, for instance, offers Skylight, Window and SlidingDoor.
            if (OrgComponentType == ComponentTypes.Roof)
            {
                CandidateComponentTypeList.Add(ComponentTypes.Roof);
                CandidateComponentTypeList.Add(ComponentTypes.ExteriorWall);
            }
            else if (OrgComponentType == ComponentTypes.Skylight || OrgComponentType == ComponentTypes.Window || OrgComponentType == ComponentTypes.SlidingDoor)
            {
                CandidateComponentTypeList.Add(ComponentTypes.Skylight);
                CandidateComponentTypeList.Add(ComponentTypes.Window);
                CandidateComponentTypeList.Add(ComponentTypes.SlidingDoor);
            }
            else if (OrgComponentType == ComponentTypes.Ceiling)
            {
                CandidateComponentTypeList.Add(ComponentTypes.Ceiling);
            }
            else if (OrgComponentType == ComponentTypes.ExteriorWall || OrgComponentType == ComponentTypes.InteriorWall || OrgComponentType == ComponentTypes.Fenestration)
            {
                CandidateComponentTypeList.Add(ComponentTypes.ExteriorWall);
                CandidateComponentTypeList.Add(ComponentTypes.InteriorWall);
                CandidateComponentTypeList.Add(ComponentTypes.Fenestration);
                CandidateComponentTypeList.Add(ComponentTypes.Roof);//外気の床
            }
            else if (OrgComponentType == ComponentTypes.Floor)
            {
                CandidateComponentTypeList.Add(ComponentTypes.Floor);
                CandidateComponentTypeList.Add(ComponentTypes.InteriorWall);
            }
        }

        /// <summary>
        /// 変更内容を上書きする
        /// </summary>
        /// <param name="updateItem"></param>
        public void Overwrite(StructureDetailItem updateItem)
        {
            if (updateItem == null) return;

            // ComponentType is copied first. BrarerexName is read through updateItem's getter, so
            // an empty name is copied when that item's type is None or Other. ParentGuid, Update
            // and Materials are not taken over, and the candidate list becomes shared with
            // updateItem rather than copied.
            this.ComponentType = updateItem.ComponentType;
            this.UserDifinition = updateItem.UserDifinition;
            this.Name = updateItem.Name;
            this.OrgComponentType = updateItem.OrgComponentType;
            this.CandidateComponentTypeList = updateItem.CandidateComponentTypeList;
            this.LinkingId = updateItem.LinkingId;
            this.LinkingName = updateItem.LinkingName;
            this.BrarerexName = updateItem.BrarerexName;
            this.UserStructureId = updateItem.UserStructureId;
        }

        /// <summary>
        /// ユーザー定義のタイプ
        /// </summary>
        public enum UserDifinitionType
        {
            RevitFamily,
            UserDifiniton,
            Other
        }

        /// <summary>
        /// 文字列表記
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // A null or blank Name falls back to the default object text, which is the type's full
            // name.
            if (string.IsNullOrWhiteSpace(this.Name))
                return base.ToString();
            return this.Name;
        }
    }
}
