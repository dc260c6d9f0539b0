/*
 * Models a construction as a U-value, a solar heat gain coefficient, layered materials and the
 * original element GUIDs it came from. It can be built as a copy of another construction, from an
 * OrgConstruction, or from an OrgWindowType. Guid holds the JSON-serialized OrgElemIds and acts as
 * the lookup key. MargeConstruction uses that key to merge two constructions into one entry in a
 * Document, and reuses an existing entry when the key matches. GetIdNumber turns the textual ID
 * back into an integer, with window IDs shifted into a higher range.
 */
using Belnedex.CommonEntity;
using Belnedex.CommonEntity.Building;
using AlriDex.Common;
using AlriDex.SurfaceModel;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace AlriDex.SurfaceModel
{
    [DataContract]
    public class Construction : WallEntity, ICloneable
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public const string ID_PREFIX = "cons-";
        public const string ID_PREFIX_CONSTRUCTION_AIR = "cons-air";
        public const string NAME_CONSTRUCTION_AIR = "AirElement";

        public const string ID_PREFIX_WINDOW = "opn-";
        /// <summary>
        /// Value added to window ID numbers in GetIdNumber (0x400 = 1024), so "opn-3" yields 1027.
        /// </summary>
        public const int ID_WINDOW_OFFSET = 0x00000400;


        [DataMember]
        public List<Material> Materials { get; set; } = new List<Material>();
        [DataMember]
        public List<ElementGuid> OrgElemIds { get; set; } = new List<ElementGuid>();

        [DataMember]
        public List<StructureDetailItem> DetailItems { get; set; } = new List<StructureDetailItem>();

        public Construction()
        {
        }

        /// <summary>
        /// A null source leaves every default in place. The new Materials and OrgElemIds are
        /// separate lists, but they hold the same element references as the source. UsedArea and
        /// DetailItems are not copied.
        /// </summary>
        public Construction(Construction construction)
        {
            if (construction == null) { return; }

            this.Id = construction.Id;
            this.Description = construction.Description;
            this.Name = construction.Name;
            this.GlassName = construction.GlassName;

            this.UValue = construction.UValue;
            this.SolarHeatGainCoeff = construction.SolarHeatGainCoeff;
            this.Materials.AddRange(construction.Materials);

            OrgElemIds.AddRange(construction.OrgElemIds);
            this.Guid = construction.Guid;
        }

        /// <summary>
        /// Guid takes the raw ConstructionExId text, and OrgElemIds comes from deserializing that
        /// same text. When deserialization gives null, the list stays empty. GlassName is set to
        /// empty and SolarHeatGainCoeff to 0.
        /// </summary>
        public Construction(OrgConstruction construction)
        {
            if (construction == null) { return; }

            this.Id = construction.Id;
            this.Description = construction.Description;
            this.Name = construction.Name;
            this.GlassName = "";

            this.UValue = construction.UValue;
            this.SolarHeatGainCoeff = 0;
            this.Materials.AddRange(construction.Materials);
            var list = EntityBase.DeserializeJsonString<List<ElementGuid>>(construction.ConstructionExId);
            if (null != list)
            {
                OrgElemIds.AddRange(list);
            }
            this.Guid = construction.ConstructionExId;
        }

        /// <summary>
        /// Name is taken from the window type's Description. Doors get a SolarHeatGainCoeff of 0
        /// whatever the window type holds, and no materials are added.
        /// </summary>
        public Construction(OrgWindowType windowType)
        {
            if (windowType == null) { return; }

            this.Id = windowType.Id;
            this.Description = windowType.Description;
            this.Name = windowType.Description;
            this.GlassName = windowType.GlassName;

            this.UValue = windowType.UValue;
            this.SolarHeatGainCoeff = windowType.IsDoor ? 0 : windowType.SolarHeatGainCoeff;
            this.OrgElemIds.Add(windowType.OrgElemId);
            this.Guid = windowType.ConstructionExId;
        }
        [DataMember]
        public string Id { get; set; }
        [DataMember]
        public string GlassName { get; set; }   //= 明細入力

        [DataMember]
        public double UValue { get; set; }
        [DataMember]
        public double SolarHeatGainCoeff { get; set; }

        /// <summary>
        /// 外壁ではOrgElemIdからなるデータ構造がシリアライズされて入る
        /// </summary>
        [DataMember]
        public string Guid { get; set; }

        [DataMember]
        public double UsedArea { get; set; }

        [DataMember]
        public string Description { get; set; }   //= 部位番号=Description in OrgConstruction

        /// <summary>
        /// IDの番号部分をintで返す
        /// </summary>
        public int GetIdNumber()
        {
            var result = 0;
            logger.Debug(LogUtility.GetStartLog("source string:{0}", Id));
            if (Id == ID_PREFIX_CONSTRUCTION_AIR)
            {
                return 0;
            }
            ExceptionUtility.Try(() =>
            {
                // The character at index 3 decides the format. For "opn-12" it is "-", so the
                // result is 12 + 1024 = 1036. For "cons-7" it is "s", so the text after "cons-" is
                // parsed and the result is 7.
                if (Id.Substring(ID_PREFIX_WINDOW.Length - 1, 1) == "-")
                { //"opn-xx" Is Window ID
                    result = int.Parse(Id.Substring(ID_PREFIX_WINDOW.Length)) + ID_WINDOW_OFFSET;
                }
                else
                {
                    result = int.Parse(Id.Substring(ID_PREFIX.Length));
                }
            });
            logger.Debug(LogUtility.GetEndLog("source string:{0}", Id));
            return result;
        }

        private object cloneImpl()
        {
            return this.Clone();
        }

        /// <summary>
        /// MemberwiseClone is shallow, so the clone shares the Materials, OrgElemIds and
        /// DetailItems lists with this instance.
        /// </summary>
        public virtual Object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Produces the same JSON key form that MargeConstruction builds and compares against
        /// Document.Constructions.
        /// </summary>
        public void GenerateGuid()
        {
            Guid = EntityBase.SerializeJson(OrgElemIds);
        }

        /// <summary>
        /// Returns null when either argument is null. The key serializes this instance's IDs
        /// followed by construction2's, so merging A with B gives a different key from merging B
        /// with A. A match already in the document is returned unchanged.
        /// </summary>
        public Construction MargeConstruction(Document document, Construction construction2)
        {
            if (document == null || construction2 == null)
            {
                return null;
            }

            var guidList = new List<ElementGuid>(this.OrgElemIds);
            guidList.AddRange(construction2.OrgElemIds);
            var guid = EntityBase.SerializeJson(guidList);

            if (document.Constructions.Any(x => x.Guid == guid))
            {
                //保有しているので、用意しない.
                return document.Constructions.First(x => x.Guid == guid);
            }

            // The copy already holds this instance's OrgElemIds, so appending construction2's
            // gives the same order as guidList and the stored Guid stays consistent.
            var construction = new Construction(this);
            construction.Id = ID_PREFIX + document.GetNextId(Document.IdGenerateKey.Construction);
            construction.Name = this.Name + "/" + construction2.Name;
            construction.Description = this.Description + "/" + construction2.Description;
            construction.OrgElemIds.AddRange(construction2.OrgElemIds);
            construction.Guid = guid;

            // The merged layer order is this instance's materials, then one air layer, then
            // construction2's materials.
            construction.Materials.Add(document.GetMaterialAirLayer());
            construction.Materials.AddRange(construction2.Materials);

            document.Constructions.Add(construction);
            return construction;
        }

    }
}
