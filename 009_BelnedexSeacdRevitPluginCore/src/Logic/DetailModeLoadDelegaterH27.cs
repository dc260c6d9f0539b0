/*
 * Moves heating and cooling load values between a Revit mechanical Space and the plugin's Room
 * model for projects in load-determination mode whose BrarerexNumber is 2015. Both directions
 * share a static key-to-parameter map taken from DetailModeLoadDelegaterH30, in which each key
 * names one Space parameter and its unit. SetToRoom reads every mapped parameter from the Space,
 * converts it to project units, then copies selected entries into room.LoadValue. SetToSpace
 * builds a key-to-value dictionary from room.LoadValue and writes back, in Revit units, only the
 * keys the map also holds. In both directions the project's IsOutdoorAirLoadCoolingAnotherTime
 * flag decides whether outdoor-air cooling is an hourly series or a single value.
 */
namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
	using System.Collections.Generic;

	using Autodesk.Revit.DB;
	using Autodesk.Revit.DB.Mechanical;
	using Belnedex.Seacd.Revit.Document.Model;
	using Belnedex.Seacd.Model;
	using static Belnedex.Seacd.Model.ModelConstants;
	using Belnedex.Seacd.Revit.Plugin.Core.Model;
	using AlriDex.Common;
	using AlriDex.Revit.Logic;
	using AlriDex.Revit.Model;
	using Belnedex.Utilities;
	using AlriDex.Revit.Unit.Model;

	public class DetailModeLoadDelegaterH27 : SpaceParameterDelegaterBase
	{
		#region メンバ変数

		/// <summary>
		/// Static, so every instance shares it; each constructor call replaces it with the
		/// dictionary returned by the H30 delegater.
		/// </summary>
		private static IDictionary<SefrConstants.ParameterKeys, IParameterValue> parameterValueMap;

		#endregion

		#region コンストラクタ

		public DetailModeLoadDelegaterH27()
		{
			// Must run before SetToRoom or SetToSpace, since both iterate this map.
			parameterValueMap = DetailModeLoadDelegaterH30.GetParameterValueDictionary();
		}

		#endregion

		#region メソッド

		/// <summary>
		/// Both conditions must hold for this delegater to apply.
		/// </summary>
		public override bool IsValid(Project project)
		{
			return
				project.BuildingInfo.SelectionMode == SelectionModes.LoadDetermination &&
				project.BuildingInfo.BrarerexNumber == 2015;
		}


		public override void SetToRoom(Project project, Room room, Space space)
		{
			// Holds project-unit values for every mapped key; the indexer lookups below throw
			// KeyNotFoundException if the map lacks any of these keys.
			var valueMap = GetSpaceLoadValueDictionary(space);

			// The Space holds the indoor sensible-cooling series as one formatted string, which
			// SetLoadTimeValue parses into the room's time-value object.
			SefrUtilities.SetLoadTimeValue(
				valueMap[SefrConstants.ParameterKeys.LoadIndoorCoolingSHTime].ConvertToString(),
				room.LoadValue.IndoorCoolingSHTime);


			var indoorCoolingLH = valueMap[SefrConstants.ParameterKeys.LoadMaxDailyIndoorCoolingLH];
			room.LoadValue.IndoorCoolingLH = indoorCoolingLH.ToDecimal();

			// Mirrors GetRoomLoadValueDictionary: with the flag on, outdoor-air cooling is read as
			// an hourly series from its time string; otherwise only the daily maximum is read, as
			// a single decimal.
			if (project.Properties.IsOutdoorAirLoadCoolingAnotherTime)
			{
				SefrUtilities.SetLoadTimeValue(
					valueMap[SefrConstants.ParameterKeys.LoadOutdoorAirCoolingTime].ConvertToString(),
					room.LoadValue.OutdoorAirCoolingTime);
			}
			else
			{
				var outdoorAirCooling = valueMap[SefrConstants.ParameterKeys.LoadMaxDailyOutdoorAirCooling];
				room.LoadValue.OutdoorAirCooling = outdoorAirCooling.ToDecimal();
			}

			var indoorHeating = valueMap[SefrConstants.ParameterKeys.LoadIndoorHeating];
			room.LoadValue.IndoorHeating = indoorHeating.ToDecimal();

			var outdoorAirHeating = valueMap[SefrConstants.ParameterKeys.LoadOutdoorAirHeating];
			room.LoadValue.OutdoorAirHeating = outdoorAirHeating.ToDecimal();
		}

		/// <summary>
		/// Reads each mapped parameter once, so the result has exactly the map's keys; each key's
		/// unit comes from its entry in the master ParameterKeyCollection.
		/// </summary>
		private IDictionary<SefrConstants.ParameterKeys, object> GetSpaceLoadValueDictionary(Space space)
		{
			var spaceValues = new Dictionary<SefrConstants.ParameterKeys, object>();

			foreach (var item in parameterValueMap)
			{
				//値を取得
				var value = item.Value.GetValue(space);

				//ユニットに変換して置き換える
				var unitKey = SefrUtilities.ToUnitTypeKey(SefrMaster.Current.ParameterMap.ParameterKeyCollection.TryItem(item.Key).UnitUid);
				var projectUnitValue = AlriDex.Revit.Logic.ParameterUtilities.ToProjectUnit(value, unitKey);

				spaceValues.Add(item.Key, projectUnitValue);
			}

			return spaceValues;
		}


		public override void SetToSpace(Project project, Room room, Space space)
		{
			// Keys found in only one of the two dictionaries are skipped, so a mapped parameter
			// with no room value keeps its current Space value.
			var roomLoadValueDictionary = GetRoomLoadValueDictionary(project, room.LoadValue);

			//Stabroの読込みによる温湿度パラメータの設定は行わない
			foreach (var item in parameterValueMap)
			{
				if (roomLoadValueDictionary.ContainsKey(item.Key))
				{

					//プロジェクト単位系に変換
					var projectUnitValue = roomLoadValueDictionary[item.Key];
					// Reverses the conversion in GetSpaceLoadValueDictionary, turning project
					// units back into Revit units with the same per-key unit lookup.
					var unitKey = SefrUtilities.ToUnitTypeKey(SefrMaster.Current.ParameterMap.ParameterKeyCollection.TryItem(item.Key).UnitUid);
					var revitUnitValue = AlriDex.Revit.Logic.ParameterUtilities.ToRevitUnit(projectUnitValue, unitKey);

					//パラメータ値を置き換えて設定する
					item.Value.SetValue(space, revitUnitValue);
				}
			}
		}

		private IDictionary<SefrConstants.ParameterKeys, object> GetRoomLoadValueDictionary(Project project, RoomLoad loadValue)
		{
			var spaceValues = new Dictionary<SefrConstants.ParameterKeys, object>();

			// The peak hour of the total cooling series selects which hourly value becomes the
			// daily maximum for sensible heat and, when hourly, for outdoor air.
			var timeType = SefrUtilities.GetPeakTime(loadValue.TotalCoolingTime);

			//冷房室内顕熱
			var indoorCoolingSH = SefrUtilities.LoadTimeValueStringFormat(loadValue.IndoorCoolingSHTime);
			spaceValues.Add(SefrConstants.ParameterKeys.LoadIndoorCoolingSHTime, indoorCoolingSH);
			spaceValues.Add(SefrConstants.ParameterKeys.Load09IndoorCoolingSH, loadValue.IndoorCoolingSHTime.Value9);
			spaceValues.Add(SefrConstants.ParameterKeys.Load12IndoorCoolingSH, loadValue.IndoorCoolingSHTime.Value12);
			spaceValues.Add(SefrConstants.ParameterKeys.Load14IndoorCoolingSH, loadValue.IndoorCoolingSHTime.Value14);
			spaceValues.Add(SefrConstants.ParameterKeys.Load16IndoorCoolingSH, loadValue.IndoorCoolingSHTime.Value16);
			// Example: if timeType points at 14:00 and Value14 is 1200, the daily maximum is 1200;
			// a null value at that hour gives 0.
			var loadMaxDailyIndoorCoolingSH = loadValue.IndoorCoolingSHTime.GetValue(timeType).GetValueOrDefault();
			spaceValues.Add(SefrConstants.ParameterKeys.LoadMaxDailyIndoorCoolingSH, loadMaxDailyIndoorCoolingSH);

			//冷房室内潜熱
			var indoorCoolingLH = SefrUtilities.LoadTimeValueStringFormat(loadValue.IndoorCoolingLH.GetValueOrDefault());
			spaceValues.Add(SefrConstants.ParameterKeys.LoadIndoorCoolingLHTime, indoorCoolingLH);
			// Latent heat has no hourly series, so the single value (0 when null) fills the daily
			// maximum and all four hourly keys.
			var loadIndoorCoolingLH = loadValue.IndoorCoolingLH.GetValueOrDefault();
			spaceValues.Add(SefrConstants.ParameterKeys.LoadMaxDailyIndoorCoolingLH, loadIndoorCoolingLH);
			spaceValues.Add(SefrConstants.ParameterKeys.Load09IndoorCoolingLH, loadIndoorCoolingLH);
			spaceValues.Add(SefrConstants.ParameterKeys.Load12IndoorCoolingLH, loadIndoorCoolingLH);
			spaceValues.Add(SefrConstants.ParameterKeys.Load14IndoorCoolingLH, loadIndoorCoolingLH);
			spaceValues.Add(SefrConstants.ParameterKeys.Load16IndoorCoolingLH, loadIndoorCoolingLH);

			//暖房室内潜顕熱
			spaceValues.Add(SefrConstants.ParameterKeys.LoadIndoorHeating, loadValue.IndoorHeating);

			//冷房外気負荷
			decimal loadMaxDailyOutdoorAirCooling;
			if (project.Properties.IsOutdoorAirLoadCoolingAnotherTime)
			{
				var reportOutdoorAirCooling = SefrUtilities.LoadTimeValueStringFormat(loadValue.OutdoorAirCoolingTime);
				spaceValues.Add(SefrConstants.ParameterKeys.LoadOutdoorAirCoolingTime, reportOutdoorAirCooling);
				spaceValues.Add(SefrConstants.ParameterKeys.Load09OutdoorAirCooling, loadValue.OutdoorAirCoolingTime.Value9);
				spaceValues.Add(SefrConstants.ParameterKeys.Load12OutdoorAirCooling, loadValue.OutdoorAirCoolingTime.Value12);
				spaceValues.Add(SefrConstants.ParameterKeys.Load14OutdoorAirCooling, loadValue.OutdoorAirCoolingTime.Value14);
				spaceValues.Add(SefrConstants.ParameterKeys.Load16OutdoorAirCooling, loadValue.OutdoorAirCoolingTime.Value16);
				// Uses the same peak hour as sensible heat, not the outdoor-air series' own peak.
				loadMaxDailyOutdoorAirCooling = loadValue.OutdoorAirCoolingTime.GetValue(timeType).GetValueOrDefault();
				spaceValues.Add(SefrConstants.ParameterKeys.LoadMaxDailyOutdoorAirCooling, loadMaxDailyOutdoorAirCooling);
			}
			else
			{
				// Without the flag there is only one outdoor-air value, which is repeated into
				// every hourly key in the same way as latent heat.
				var reportOutdoorAirCooling = SefrUtilities.LoadTimeValueStringFormat(loadValue.OutdoorAirCooling.GetValueOrDefault());
				spaceValues.Add(SefrConstants.ParameterKeys.LoadOutdoorAirCoolingTime, reportOutdoorAirCooling);
				loadMaxDailyOutdoorAirCooling = loadValue.OutdoorAirCooling.GetValueOrDefault();
				spaceValues.Add(SefrConstants.ParameterKeys.LoadMaxDailyOutdoorAirCooling, loadMaxDailyOutdoorAirCooling);
				spaceValues.Add(SefrConstants.ParameterKeys.Load09OutdoorAirCooling, loadMaxDailyOutdoorAirCooling);
				spaceValues.Add(SefrConstants.ParameterKeys.Load12OutdoorAirCooling, loadMaxDailyOutdoorAirCooling);
				spaceValues.Add(SefrConstants.ParameterKeys.Load14OutdoorAirCooling, loadMaxDailyOutdoorAirCooling);
				spaceValues.Add(SefrConstants.ParameterKeys.Load16OutdoorAirCooling, loadMaxDailyOutdoorAirCooling);
			}

			//暖房外気負荷
			spaceValues.Add(SefrConstants.ParameterKeys.LoadOutdoorAirHeating, loadValue.OutdoorAirHeating);

			//冷房水密度
			var loadCoolingRequiredWaterDensity = loadMaxDailyIndoorCoolingSH + loadIndoorCoolingLH;
			// Sum of peak-hour sensible heat and latent heat, for example 1200 + 300 = 1500; the
			// heating counterpart and the no-solar sensible entry that follow are fixed at zero.
			spaceValues.Add(SefrConstants.ParameterKeys.LoadCoolingRequiredWaterDensityCalcMethod,
				loadCoolingRequiredWaterDensity);

			//暖房水密度
			spaceValues.Add(SefrConstants.ParameterKeys.LoadHeatingRequiredWaterDensityCalcMethod, 0);


			//冷房室内負荷日積(無日射)
			spaceValues.Add(SefrConstants.ParameterKeys.LoadIndoorCoolingSHTimeNoSolarRadiation, 0);

			return spaceValues;
		}

		#endregion
	}
}
