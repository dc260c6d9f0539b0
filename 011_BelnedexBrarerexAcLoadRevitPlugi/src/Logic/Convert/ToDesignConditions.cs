/*
 * Fills the design-district part of an AlmDocument, meaning the district and its outdoor
 * condition, glass solar heat, sun angle, apparent sun angle, ETD and underground temperature
 * data. SetDesignDistrict either takes all of these from the stored AlmDocument in modelData, or
 * it finds the district by the ID in AnalyzeArgs and hands each linked ID to a private helper.
 * Every lookup reads the static Converter.BrarerexMasterData first and Converter.BrarerexUserData
 * second, so both must be loaded before this runs. In the lookup path, an ID found in neither
 * source gives a newly created entity or empty list instead of null.
 */
using System;
using System.Linq;

using Belnedex.Brarerex.AcLoad6.Model;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;
using Entity = Belnedex.Brarerex.AcLoad6.Model.Entity;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.Convert
{
	/// <summary>
	/// Convert設計条件に該当するクラスです
	/// </summary>
	class ToDesignConditions
		{
		#region === [Property] ===

		#endregion === [Property] ===
		#region === コンストラクタ ===

		#endregion === コンストラクタ ===

		/// <summary>
		/// Convert設計地域を設定する
		/// </summary>
		public void SetDesignDistrict(ref AlmDocument brarerexDocument, BrarerexExSchemaStrage modelData)
		{
			// 戦略_最後に編集されたユーザデータが設定された物件の場合。
			if (modelData.AlmDocument != null)
			{
				// A stored document takes priority: its twelve fields are assigned as they are,
				// and the return skips AnalyzeArgs.DesignDistrictId entirely. This field list must
				// match the one in the not-found branch and the fields set by the helpers.
				brarerexDocument.DesignDistrict = modelData.AlmDocument.DesignDistrict;
				brarerexDocument.OutdoorCondition = modelData.AlmDocument.OutdoorCondition;
				brarerexDocument.OutdoorConditionsByTime = modelData.AlmDocument.OutdoorConditionsByTime;
				brarerexDocument.GlassSurfaceSolarHeatDistrict = modelData.AlmDocument.GlassSurfaceSolarHeatDistrict;
				brarerexDocument.GlassSurfaceSolarHeats = modelData.AlmDocument.GlassSurfaceSolarHeats;
				brarerexDocument.SunAngleDistrict = modelData.AlmDocument.SunAngleDistrict;
				brarerexDocument.SunAngles = modelData.AlmDocument.SunAngles;
				brarerexDocument.ApparentSunAngleDistrict = modelData.AlmDocument.ApparentSunAngleDistrict;
				brarerexDocument.ApparentSunAngles = modelData.AlmDocument.ApparentSunAngles;
				brarerexDocument.EtdDistrict = modelData.AlmDocument.EtdDistrict;
				brarerexDocument.Etds = modelData.AlmDocument.Etds;
				brarerexDocument.UndergroundTemp = modelData.AlmDocument.UndergroundTemp;
				return;
			}

			// Master data is checked before user data, so if both hold a district with the same
			// ID, for example ID 5, the master record is used.
			int districtID = modelData.AnalyzeArgs.DesignDistrictId;
			Entity.DesignDistrict designDistrictCondition = null;
			// Any guarantees a match, so the Find that follows returns a record and not null.
			if (Converter.BrarerexMasterData.DesignDistricts.Any(x => x.ID == districtID))
			{
				designDistrictCondition = Converter.BrarerexMasterData.DesignDistricts.Find(x => x.ID == districtID);
			}
			else if (Converter.BrarerexUserData.DesignDistricts.Any(x => x.ID == districtID))
			{
				designDistrictCondition = Converter.BrarerexUserData.DesignDistricts.Find(x => x.ID == districtID);
			}

			// Reached when neither source holds the ID. All twelve fields are replaced, so nothing
			// left on the document from earlier stays attached to an unknown district.
			if (designDistrictCondition == null)
			{
				// 設計地域が見つからない場合は全部新規で作成する
				brarerexDocument.DesignDistrict = new Entity.DesignDistrict();
				brarerexDocument.OutdoorCondition = new Entity.OutdoorCondition();
				brarerexDocument.OutdoorConditionsByTime = new System.Collections.Generic.List<Entity.OutdoorConditionByTime>();
				brarerexDocument.GlassSurfaceSolarHeatDistrict = new Entity.GlassSurfaceSolarHeatDistrict();
				brarerexDocument.GlassSurfaceSolarHeats = new System.Collections.Generic.List<Entity.GlassSurfaceSolarHeat>();
				brarerexDocument.SunAngleDistrict = new Entity.SunAngleDistrict();
				brarerexDocument.SunAngles = new System.Collections.Generic.List<Entity.SunAngle>();
				brarerexDocument.ApparentSunAngleDistrict = new Entity.ApparentSunAngleDistrict();
				brarerexDocument.ApparentSunAngles = new System.Collections.Generic.List<Entity.ApparentSunAngle>();
				brarerexDocument.EtdDistrict = new Entity.EtdDistrict();
				brarerexDocument.Etds = new System.Collections.Generic.List<Entity.Etd>();
				brarerexDocument.UndergroundTemp = new Entity.UndergroundTemperature();
				return;
			}

			// Each helper below reads one ID from this district record and writes only its own
			// fields, so their call order does not affect the result.
			brarerexDocument.DesignDistrict = designDistrictCondition;
			setOutdoorCondition(ref brarerexDocument, designDistrictCondition.OutdoorConditionID);
			setGlassSurfaceSolarHeat(ref brarerexDocument, designDistrictCondition.GlassSurfaceSolarHeatDistrictID);
			setSunAngle(ref brarerexDocument, designDistrictCondition.SunAngleDistrictID);
			setApparentSunAngle(ref brarerexDocument, designDistrictCondition.ApparentSunAngleDistrictID);
			setEtd(ref brarerexDocument, designDistrictCondition.EtdDistrictID);
			setUndergroundTemp(ref brarerexDocument, designDistrictCondition.UndergroundTempID);
		}

		/// <summary>
		/// Source selection follows the header record: if master holds the outdoor condition, the
		/// time rows come only from master, even when master has none and user data has some. Time
		/// rows are matched on their own ID field against the condition ID. For id 3, every
		/// OutdoorConditionByTime with ID 3 is collected.
		/// </summary>
		private static void setOutdoorCondition(ref AlmDocument brarerexDocument, int id)
		{
			if (Converter.BrarerexMasterData.OutdoorConditions.Any(x => x.ID == id))
			{
				brarerexDocument.OutdoorCondition = Converter.BrarerexMasterData.OutdoorConditions.Find(x => x.ID == id);
				brarerexDocument.OutdoorConditionsByTime = Converter.BrarerexMasterData.OutdoorConditionsByTime.FindAll(x => x.ID == id);
			}
			else if (Converter.BrarerexUserData.OutdoorConditions.Any(x => x.ID == id))
			{
				brarerexDocument.OutdoorCondition = Converter.BrarerexUserData.OutdoorConditions.Find(x => x.ID == id);
				brarerexDocument.OutdoorConditionsByTime = Converter.BrarerexUserData.OutdoorConditionsByTime.FindAll(x => x.ID == id);
			}
			else
			{
				// An ID found in neither source gives a blank condition and an empty time list, so
				// later code can iterate the list without a null check.
				brarerexDocument.OutdoorCondition = new Entity.OutdoorCondition();
				brarerexDocument.OutdoorConditionsByTime = new System.Collections.Generic.List<Entity.OutdoorConditionByTime>();
			}
		}

		/// <summary>
		/// Detail rows are matched on DistrictID, not ID. FindAll returns a new list, which is
		/// empty when the district exists but has no detail rows.
		/// </summary>
		private static void setGlassSurfaceSolarHeat(ref AlmDocument brarerexDocument, int id)
		{
			if (Converter.BrarerexMasterData.GlassSurfaceSolarHeatDistricts.Any(x => x.ID == id))
			{
				brarerexDocument.GlassSurfaceSolarHeatDistrict = Converter.BrarerexMasterData.GlassSurfaceSolarHeatDistricts.Find(x => x.ID == id);
				brarerexDocument.GlassSurfaceSolarHeats = Converter.BrarerexMasterData.GlassSurfaceSolarHeats.FindAll(x => x.DistrictID == id);
			}
			else if (Converter.BrarerexUserData.GlassSurfaceSolarHeatDistricts.Any(x => x.ID == id))
			{
				brarerexDocument.GlassSurfaceSolarHeatDistrict = Converter.BrarerexUserData.GlassSurfaceSolarHeatDistricts.Find(x => x.ID == id);
				brarerexDocument.GlassSurfaceSolarHeats = Converter.BrarerexUserData.GlassSurfaceSolarHeats.FindAll(x => x.DistrictID == id);
			}
			else
			{
				// An unknown ID leaves a default district object and an empty list, matching the
				// fallback style of the other helpers.
				brarerexDocument.GlassSurfaceSolarHeatDistrict = new Entity.GlassSurfaceSolarHeatDistrict();
				brarerexDocument.GlassSurfaceSolarHeats = new System.Collections.Generic.List<Entity.GlassSurfaceSolarHeat>();
			}
		}

		/// <summary>
		/// Same master-then-user rule. The district record and its SunAngle rows are always taken
		/// from the same source.
		/// </summary>
		private static void setSunAngle(ref AlmDocument brarerexDocument, int id)
		{
			if (Converter.BrarerexMasterData.SunAngleDistricts.Any(x => x.ID == id))
			{
				brarerexDocument.SunAngleDistrict = Converter.BrarerexMasterData.SunAngleDistricts.Find(x => x.ID == id);
				brarerexDocument.SunAngles = Converter.BrarerexMasterData.SunAngles.FindAll(x => x.DistrictID == id);
			}
			else if (Converter.BrarerexUserData.SunAngleDistricts.Any(x => x.ID == id))
			{
				brarerexDocument.SunAngleDistrict = Converter.BrarerexUserData.SunAngleDistricts.Find(x => x.ID == id);
				brarerexDocument.SunAngles = Converter.BrarerexUserData.SunAngles.FindAll(x => x.DistrictID == id);
			}
			else
			{
				// No sun angle district matches, so the district is reset to a fresh instance and
				// the angle list is emptied.
				brarerexDocument.SunAngleDistrict = new Entity.SunAngleDistrict();
				brarerexDocument.SunAngles = new System.Collections.Generic.List<Entity.SunAngle>();
			}
		}

		/// <summary>
		/// Apparent sun angles follow the same pattern: a district header by ID, and detail rows by
		/// DistrictID from that same source.
		/// </summary>
		private static void setApparentSunAngle(ref AlmDocument brarerexDocument, int id)
		{
			if (Converter.BrarerexMasterData.ApparentSunAngleDistricts.Any(x => x.ID == id))
			{
				brarerexDocument.ApparentSunAngleDistrict = Converter.BrarerexMasterData.ApparentSunAngleDistricts.Find(x => x.ID == id);
				brarerexDocument.ApparentSunAngles = Converter.BrarerexMasterData.ApparentSunAngles.FindAll(x => x.DistrictID == id);
			}
			else if (Converter.BrarerexUserData.ApparentSunAngleDistricts.Any(x => x.ID == id))
			{
				brarerexDocument.ApparentSunAngleDistrict = Converter.BrarerexUserData.ApparentSunAngleDistricts.Find(x => x.ID == id);
				brarerexDocument.ApparentSunAngles = Converter.BrarerexUserData.ApparentSunAngles.FindAll(x => x.DistrictID == id);
			}
			else
			{
				// The fallback for an unknown apparent sun angle district ID is a fresh district
				// and an empty list.
				brarerexDocument.ApparentSunAngleDistrict = new Entity.ApparentSunAngleDistrict();
				brarerexDocument.ApparentSunAngles = new System.Collections.Generic.List<Entity.ApparentSunAngle>();
			}
		}

		/// <summary>
		/// ETD district and ETD rows resolve together. A district present only in user data takes
		/// its rows from user data alone.
		/// </summary>
		private static void setEtd(ref AlmDocument brarerexDocument, int id)
		{
			if (Converter.BrarerexMasterData.EtdDistricts.Any(x => x.ID == id))
			{
				brarerexDocument.EtdDistrict = Converter.BrarerexMasterData.EtdDistricts.Find(x => x.ID == id);
				brarerexDocument.Etds = Converter.BrarerexMasterData.Etds.FindAll(x => x.DistrictID == id);
			}
			else if (Converter.BrarerexUserData.EtdDistricts.Any(x => x.ID == id))
			{
				brarerexDocument.EtdDistrict = Converter.BrarerexUserData.EtdDistricts.Find(x => x.ID == id);
				brarerexDocument.Etds = Converter.BrarerexUserData.Etds.FindAll(x => x.DistrictID == id);
			}
			else
			{
				// An unknown ETD district ID gives a fresh district and an empty ETD list.
				brarerexDocument.EtdDistrict = new Entity.EtdDistrict();
				brarerexDocument.Etds = new System.Collections.Generic.List<Entity.Etd>();
			}
		}

		/// <summary>
		/// Underground temperature is a single record with no detail list. The first match by ID is
		/// taken, master before user.
		/// </summary>
		private static void setUndergroundTemp(ref AlmDocument brarerexDocument, int id)
		{
			if (Converter.BrarerexMasterData.UndergroundTemps.Any(x => x.ID == id))
			{
				brarerexDocument.UndergroundTemp = Converter.BrarerexMasterData.UndergroundTemps.Find(x => x.ID == id);
			}
			else if (Converter.BrarerexUserData.UndergroundTemps.Any(x => x.ID == id))
			{
				brarerexDocument.UndergroundTemp = Converter.BrarerexUserData.UndergroundTemps.Find(x => x.ID == id);
			}
			else
			{
				// When neither source has the ID, a default UndergroundTemperature is stored
				// rather than null.
				brarerexDocument.UndergroundTemp = new Entity.UndergroundTemperature();
			}
		}

		#region === [Method] ===

		#endregion === [Method] ===
	}
}
