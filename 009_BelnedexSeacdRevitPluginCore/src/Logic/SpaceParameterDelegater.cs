/*
 * Copies room parameters between Revit Space elements and the project's Room model, in both
 * directions. SetToRoom reads a Space into a key/value dictionary through GetSpaceValueDictionary,
 * then converts each entry onto Room fields. SetToSpace builds a dictionary from the Room with
 * GetRoomValueDictionary, converts it to Revit units and writes it through the mapped parameter
 * accessors, then rewrites three semicolon-separated appliance number parameters. The static
 * mapping is shared by every instance and rebuilt by each constructor call. SetApplianceNumber
 * compares against the snapshot taken by RegisterApplianceNumbers, so that snapshot should be
 * taken before appliances change and before SetToSpace runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlriDex.Common;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Unit.Model;
using AlriDex.Revit.Model;
using Autodesk.Revit.DB.Mechanical;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using Belnedex.Seacd.Model;
using Belnedex.Utilities;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
  /// <summary>
  /// 部屋パラメータ入出力クラス
  /// </summary>
  public class SpaceParameterDelegater : SpaceParameterDelegaterBase
  {
    #region 列挙

    /// <summary>
    /// パラメータキー
    /// </summary>
    private enum ParameterKeys
    {
      /// <summary>
      /// 室番号
      /// </summary>
      室番号,
      /// <summary>
      /// 室名
      /// </summary>
      室名,
      /// <summary>
      /// 床面積
      /// </summary>
      床面積,
      /// <summary>
      /// 階高
      /// </summary>
      階高,
      /// <summary>
      /// 天井高
      /// </summary>
      天井高,
      /// <summary>
      /// 換気方式
      /// </summary>
      換気方式,
      /// <summary>
      /// 人員密度
      /// </summary>
      人員密度,
      /// <summary>
      /// 人数
      /// </summary>
      人数,
      /// <summary>
      /// 単位風量
      /// </summary>
      単位風量,
      /// <summary>
      /// 換気回数
      /// </summary>
      換気回数,
      /// <summary>
      /// 空調種類
      /// </summary>
      空調種類,
      /// <summary>
      /// 照明負荷単位
      /// </summary>
      単位面積照明負荷,
      /// <summary>
      /// 人体顕熱
      /// </summary>
      人体顕熱,
      /// <summary>
      /// 人体潜熱
      /// </summary>
      人体潜熱,
      /// <summary>
      /// OA機器発熱負荷単位
      /// </summary>
      単位面積OA負荷,
      /// <summary>
      /// 風量_給気
      /// </summary>
      風量_給気,
      /// <summary>
      /// 風量_排気
      /// </summary>
      風量_排気,
    }

    #endregion

    #region メンバ変数

    /// <summary>
    /// マッピング辞書
    /// </summary>
    private static IDictionary<ParameterKeys, IParameterValue> parameterValueDictionary;

    /// <summary>
    /// 機器選定前の器具番号辞書
    /// </summary>
    private IDictionary<Guid, String> preAppNumberDictionary = new Dictionary<Guid, String>();

    #endregion

    #region コンストラクタ

    /// <summary>
    /// 部屋パラメータ入出力クラスのコンストラクタ
    /// </summary>
    public SpaceParameterDelegater()
    {
      // マッピング辞書に設定
      SpaceParameterDelegater.parameterValueDictionary = GetParameterValueDictionary();
    }

    #endregion

    #region メソッド

    /// <summary>
    /// 器具番号の登録
    /// </summary>
    /// <param name="project"></param>
    public void RegisterApplianceNumbers(Project project)
    {
      // Clearing first makes each call a fresh snapshot instead of merging with an earlier one;
      // Add still throws if two recorded infos share a Uid.
      this.preAppNumberDictionary.Clear();
      // Only appliances not flagged IsAddedAppliance are recorded; SetApplianceNumber treats every
      // other appliance as new.
      foreach (var info in project.ApplianceContainer.AppInfos.Where(info => !info.IsAddedAppliance))
      {
        this.preAppNumberDictionary.Add(info.Uid, info.Number);
      }
    }

    #region GetParameterValueDictionary()

    /// <summary>
    /// マッピング辞書の取得
    /// </summary>
    /// <returns></returns>
    private static IDictionary<ParameterKeys, IParameterValue> GetParameterValueDictionary()
    {
      // 室番号, 床面積, 階高 and 天井高 are not mapped here, so GetSpaceValueDictionary reads them from the
      // Space directly and SetToSpace never writes them back.
      IDictionary<ParameterKeys, SefrConstants.ParameterKeys> dictionary = new Dictionary<ParameterKeys, SefrConstants.ParameterKeys>();
      dictionary.Add(ParameterKeys.室名, SefrConstants.ParameterKeys.室名);
      dictionary.Add(ParameterKeys.換気方式, SefrConstants.ParameterKeys.換気方式);
      dictionary.Add(ParameterKeys.人員密度, SefrConstants.ParameterKeys.人員密度);
      dictionary.Add(ParameterKeys.人数, SefrConstants.ParameterKeys.人数);
      dictionary.Add(ParameterKeys.単位風量, SefrConstants.ParameterKeys.単位風量);
      dictionary.Add(ParameterKeys.換気回数, SefrConstants.ParameterKeys.換気回数);
      dictionary.Add(ParameterKeys.空調種類, SefrConstants.ParameterKeys.空調種類);
      dictionary.Add(ParameterKeys.単位面積照明負荷, SefrConstants.ParameterKeys.単位面積照明負荷);
      dictionary.Add(ParameterKeys.人体顕熱, SefrConstants.ParameterKeys.人体顕熱);
      dictionary.Add(ParameterKeys.人体潜熱, SefrConstants.ParameterKeys.人体潜熱);
      dictionary.Add(ParameterKeys.単位面積OA負荷, SefrConstants.ParameterKeys.単位面積OA負荷);
      dictionary.Add(ParameterKeys.風量_給気, SefrConstants.ParameterKeys.風量_給気);
      dictionary.Add(ParameterKeys.風量_排気, SefrConstants.ParameterKeys.風量_排気);

      IDictionary<ParameterKeys, IParameterValue> ret = new Dictionary<ParameterKeys, IParameterValue>();
      foreach (var item in dictionary)
      {
        // Each local key resolves to its master parameter definition; the definition's
        // ParameterValue is the accessor later used for GetValue and SetValue on a Space.
        ParameterMap<SefrConstants.ParameterKeys> parameterMap = SefrMaster.Current.ParameterMap.ParameterKeyCollection.TryItem(item.Value);
        ret.Add(item.Key, parameterMap.ParameterValue);
      }
      return ret;
    }

    #endregion

    /// <summary>
    /// No check is made: any project is reported as valid.
    /// </summary>
    public override Boolean IsValid(Project project)
    {
      return true;
    }

    public override void SetToRoom(Project project, Room room, Space space)
    {
      ExceptionUtilities.Try(delegate()
      {
        // 部屋パラメータ値辞書の取得
        IDictionary<ParameterKeys, Object> valueDictionary = this.GetSpaceValueDictionary(space);

        // 属性設定
        room.Number = ConvertUtilities.ConvertToString(valueDictionary[ParameterKeys.室番号]);
        // Every key read in this block is present, because GetSpaceValueDictionary adds the four
        // direct keys and all thirteen mapped keys.
        room.Name = ConvertUtilities.ConvertToString(valueDictionary[ParameterKeys.室名]);
        room.Area = ConvertUtilities.ToDecimal(valueDictionary[ParameterKeys.床面積]);
        // By this point 空調種類 already holds a bool produced from its numeric code in
        // GetSpaceValueDictionary.
        room.IsAirCondition = ConvertUtilities.ToBool(valueDictionary[ParameterKeys.空調種類]);
        room.FloorHeight = ConvertUtilities.ToDecimal(valueDictionary[ParameterKeys.階高]);
        room.CeilingHeight = ConvertUtilities.ToDecimal(valueDictionary[ParameterKeys.天井高]);

        // 換気情報設定
        Decimal peopleCount = ConvertUtilities.ToDecimal(valueDictionary[ParameterKeys.人数]);
        // A positive head count takes precedence over density: a count of 3 sets only PeopleCount,
        // while 0 with density 0.2 sets only PeopleDensity, and the other value keeps whatever it
        // had.
        if (peopleCount > 0)
        {
          room.Ventilation.PeopleCount = peopleCount;
        }
        else
        {
          room.Ventilation.PeopleDensity = ConvertUtilities.ToDecimal(valueDictionary[ParameterKeys.人員密度]);
        }
        room.Ventilation.PeopleAirVolume = ConvertUtilities.ToDecimal(valueDictionary[ParameterKeys.単位風量]);
        room.Ventilation.VentilationCount = ConvertUtilities.ToDecimal(valueDictionary[ParameterKeys.換気回数]);

        // 換気方式の表示文字取得
        Object ventilationType = valueDictionary[ParameterKeys.換気方式];

        // 換気方式
        SefrConstants.VentilationTypes sType = ((SefrConstants.VentilationTypes[])Enum.GetValues(typeof(SefrConstants.VentilationTypes))).FirstOrDefault(item => item.DisplayName() == ConvertUtilities.ConvertToString(ventilationType));
        // The Sefr enum is turned into the model enum by its integer value, so the two enums must
        // share numbers; text matching no display name gives the enum's zero value from
        // FirstOrDefault.
        ModelConstants.VentilationTypes vType = (ModelConstants.VentilationTypes) Enum.ToObject(typeof(ModelConstants.VentilationTypes), (Int32) sType);
        // An unset type, including any that came through as the unset value, falls back to type 3.
        if (vType == ModelConstants.VentilationTypes._未設定_)
        {
          // 未設定の場合はデフォルト「第３種」を設定
          vType = ModelConstants.VentilationTypes._第３種換気_;
        }
        room.Ventilation.VentilationType = vType;

        // 照明負荷情報の設定
        room.Lighting.Power = ConvertUtilities.ToDecimal(valueDictionary[ParameterKeys.単位面積照明負荷]);

        // 人体情報の設定
        room.Human.ValueSH = ConvertUtilities.ToDecimal(valueDictionary[ParameterKeys.人体顕熱]);
        room.Human.ValueLH = ConvertUtilities.ToDecimal(valueDictionary[ParameterKeys.人体潜熱]);

        // その他内部発熱情報
        room.OtherInnerHeat.AppPower = ConvertUtilities.ToDecimal(valueDictionary[ParameterKeys.単位面積OA負荷]);
      });
    }

    /// <summary>
    /// 部屋のパラメータデータをディクショナリーに取得
    /// </summary>
    /// <param name="space"></param>
    /// <returns>パラメータディクショナリー</returns>
    private IDictionary<ParameterKeys, Object> GetSpaceValueDictionary(Space space)
    {
      // パラメータ辞書
      IDictionary<ParameterKeys, Object> valueDictionary = new Dictionary<ParameterKeys, Object>();

      // 室番号
      valueDictionary.Add(ParameterKeys.室番号, space.Number);

      // 天井高・床面積・部屋座標
      ParameterMap<SefrConstants.ParameterKeys> ceilingHeightParameterMap = SefrMaster.Current.ParameterMap.ParameterKeyCollection.TryItem(SefrConstants.ParameterKeys.天井高);
      // The ceiling height comes from SpaceUtilities, using both the master parameter and the
      // configured parameter name, and is stored without unit conversion here.
      decimal ceilingHeight = SpaceUtilities.GetCeilingHeightProperty(space, ceilingHeightParameterMap.ParameterValue.Parameter, Application.SefrAppConfig.CeilingHeightParameter);
      valueDictionary.Add(ParameterKeys.天井高, ceilingHeight);

      // 階高
      decimal height = ParameterUtilities.ToMetersAsDecimal(SpaceUtilities.GetLevelHeight(space));
      // Level height is converted to meters before storing, so it shares units with the other
      // direct values.
      valueDictionary.Add(ParameterKeys.階高, height);

      // 床面積
      Decimal area = 0m;
      // Area starts at 0 and keeps that value unless the wall-centre calculation inside
      // ExceptionUtilities.Try assigns it.
      ExceptionUtilities.Try(() => area = SpaceUtilities.GetAreaWallCenter(space));
      valueDictionary.Add(ParameterKeys.床面積, area);

      // 部屋パラメータ
      foreach (var item in parameterValueDictionary)
      {
        // The raw value is read in Revit units and converted to project units using the unit type
        // registered for that parameter in the master.
        Object value = item.Value.GetValue(space);
        UnitTypeKeys unitTypeKey = SefrMaster.Current.ParameterMap.ParameterKeyCollection.TryItem(item.Value.Key).UnitUid.ToUnitTypeKey();
        Object projectValue = value.ToProjectUnit(unitTypeKey);

        // 重複の場合は登録しない
        if (!valueDictionary.ContainsKey(item.Key))
        {
          // Mapped keys never overlap the four direct keys, so this check only keeps directly read
          // values from being replaced.
          valueDictionary.Add(item.Key, projectValue);
        }
      }

      // 空調系統の設定
      Object acType = valueDictionary[ParameterKeys.空調種類];
      // Numeric air-conditioning codes of 2 or less become true: 1 or 2 → true, 3 → false.
      // GetRoomValueDictionary writes 2 and 3, so the flag survives a round trip.
      valueDictionary[ParameterKeys.空調種類] = (ConvertUtilities.ToInt(acType) <= 2);

      // 人数の設定（切り上げ）
      Object peopleCount = valueDictionary[ParameterKeys.人数];
      // The head count is rounded up to a whole number, e.g. 2.3 → 3.
      valueDictionary[ParameterKeys.人数] = MathUtilities.RoundUp(ConvertUtilities.ToDecimal(peopleCount), 0);

      // 換気方式の設定
      IEnumerable<SefrConstants.VentilationTypes> ventilationTypes = ((SefrConstants.VentilationTypes[])Enum.GetValues(typeof(SefrConstants.VentilationTypes))).Where(type => type != SefrConstants.VentilationTypes._未設定_);
      Object ventilationTypeStr = valueDictionary[ParameterKeys.換気方式];
      SefrConstants.VentilationTypes ventilationType = ventilationTypes.FirstOrDefault(item => item.DisplayName() == ConvertUtilities.ConvertToString(ventilationTypeStr));
      // Unmatched text becomes the display name of the enum's zero value, which SetToRoom then
      // matches again by name.
      valueDictionary[ParameterKeys.換気方式] = ventilationType.DisplayName();

      return valueDictionary;
    }

    /// <summary>
    /// Room values go back onto the Space, followed by the appliance numbers that depend on the
    /// RegisterApplianceNumbers snapshot.
    /// </summary>
    public override void SetToSpace(Project project, Room room, Space space)
    {
      // 部屋値の取得
      IDictionary<ParameterKeys, Object> roomValueDictionary = this.GetRoomValueDictionary(project, room);

      // パラメータにセット
      foreach (KeyValuePair<ParameterKeys, IParameterValue> item in parameterValueDictionary)
      {
        // The room dictionary holds every mapped key except 室名, so the room name is never written
        // to the Space.
        if (roomValueDictionary.ContainsKey(item.Key))
        {
          Object projectValue = roomValueDictionary[item.Key];
          UnitTypeKeys unitTypeKey = SefrMaster.Current.ParameterMap.ParameterKeyCollection.TryItem(item.Value.Key).UnitUid.ToUnitTypeKey();
          // This is the reverse of the conversion in GetSpaceValueDictionary, using the same unit
          // type per parameter.
          Object revitValue = projectValue.ToRevitUnit(unitTypeKey);
          item.Value.SetValue(space, revitValue);
        }
      }

      // 局所換気器具番号のセット
      {
        // Indoor air-conditioning appliances are written to the local-ventilation number
        // parameter.
        IList<ApplianceInfo> appInfoList = this.GetAcApplianceList(project, room);
        this.SetApplianceNumber(project, space, appInfoList, SefrConstants.ParameterKeys.局所換気器具番号);

        // 給気ダクト、排気ダクトに紐づいている換気扇器具番号のセット
        {
          // Fans on supply systems, including combined supply/exhaust systems, are written to the
          // supply fan number parameter.
          IList<ApplianceInfo> fSupplyApps = this.GetVApplianceList(project, room, ModelConstants.VSystemAirSectionTypes.給気);
          this.SetApplianceNumber(project, space, fSupplyApps, SefrConstants.ParameterKeys.給気系統換気扇器具番号);

          {
            // Exhaust fans are written separately; a fan on a combined system appears in both the
            // supply and exhaust lists.
            IList<ApplianceInfo> fExhaustApps = this.GetVApplianceList(project, room, ModelConstants.VSystemAirSectionTypes.排気);
            this.SetApplianceNumber(project, space, fExhaustApps, SefrConstants.ParameterKeys.排気系統換気扇器具番号);
          }
        }
      }
    }

    /// <summary>
    /// 部屋値のディクショナリ取得
    /// </summary>
    /// <param name="project"></param>
    /// <param name="room"></param>
    /// <returns></returns>
    private IDictionary<ParameterKeys, Object> GetRoomValueDictionary(Project project, Room room)
    {
      // パラメータ辞書
      IDictionary<ParameterKeys, Object> valueDictionary = new Dictionary<ParameterKeys, Object>();

      // The codes 2 and 3 fall on either side of the ≤ 2 threshold that GetSpaceValueDictionary
      // uses to read the flag back.
      Int32 acType = 0;
      if (room.IsAirCondition)
      {
        acType = 2;
      }
      else
      {
        acType = 3;
      }
      valueDictionary.Add(ParameterKeys.空調種類, acType);

      // The model's ventilation type is converted to the Sefr enum by integer value, and its
      // display name is stored so the parameter holds text.
      SefrConstants.VentilationTypes vType = (SefrConstants.VentilationTypes) Enum.ToObject(typeof(SefrConstants.VentilationTypes), (Int32) room.Ventilation.VentilationType);
      valueDictionary.Add(ParameterKeys.換気方式, vType.DisplayName());
      valueDictionary.Add(ParameterKeys.人員密度, room.Ventilation.PeopleDensity);
      valueDictionary.Add(ParameterKeys.人数, room.Ventilation.PeopleCount);
      valueDictionary.Add(ParameterKeys.単位風量, room.Ventilation.PeopleAirVolume);
      valueDictionary.Add(ParameterKeys.換気回数, room.Ventilation.VentilationCount);
      valueDictionary.Add(ParameterKeys.単位面積照明負荷, room.Lighting.Power);
      valueDictionary.Add(ParameterKeys.人体顕熱, room.Human.ValueSH);
      valueDictionary.Add(ParameterKeys.人体潜熱, room.Human.ValueLH);
      valueDictionary.Add(ParameterKeys.単位面積OA負荷, room.OtherInnerHeat.AppPower);

      // One room can have several ventilation rooms, and each airflow is the sum over all of them;
      // with none, the sum is 0.
      var vRooms = project.VContainer.Rooms.Where(x => x.RoomUid == room.Uid);
      var fSupplyAirValue = vRooms.Sum(vRoom => GetAirVolume(project, vRoom, ModelConstants.VDuctAirSectionTypes.給気));
      valueDictionary.Add(ParameterKeys.風量_給気, fSupplyAirValue);
      var fExhaustAirValue = vRooms.Sum(vRoom => GetAirVolume(project, vRoom, ModelConstants.VDuctAirSectionTypes.排気));
      valueDictionary.Add(ParameterKeys.風量_排気, fExhaustAirValue);

      return valueDictionary;
    }

    private decimal? GetAirVolume(Project project, VRoom vRoom, ModelConstants.VDuctAirSectionTypes ductAireSection)
    {
      // Pass-through ducts are skipped; connections to this ventilation room on ducts of the given
      // section are summed, with null airflow counted as 0. For example, connections of 100 and
      // null give 100.
      return project.VContainer.Ducts
        .Where(duct => !duct.IsPass && duct.AirSectionType == ductAireSection)
        .SelectMany(room => room.RoomConnections)
        .Where(room => room.Uid == vRoom.Uid)
        .Sum(room => room.AirVolume.GetValueOrDefault());
    }

    private void SetApplianceNumber(Project project, Space space, IList<ApplianceInfo> appInfoList, SefrConstants.ParameterKeys parameterKeys)
    {
      ParameterMap<SefrConstants.ParameterKeys> parameterMap = SefrMaster.Current.ParameterMap.ParameterKeyCollection.TryItem(parameterKeys);
      // The current parameter text is split on ';' with blank entries dropped, e.g. "A-1;;A-2" →
      // [A-1, A-2], and this list keeps the order already stored on the Space.
      List<String> numberList = ConvertUtilities
        .ConvertToString(parameterMap.ParameterValue.GetValue(space))
        .Split(';')
        .Where(str => !String.IsNullOrWhiteSpace(str))
        .ToList();

      // 機器選定前の器具と現在の器具の比較
      // 削除された器具の番号はパラメータから削除
      foreach (KeyValuePair<Guid, String> item in this.preAppNumberDictionary)
      {
        // An appliance in the snapshot that no longer exists in the project has its old number
        // removed; List.Remove drops only the first occurrence.
        if (project.ApplianceContainer.AppInfos.TryItem(item.Key) == null)
        {
          String preNumber = item.Value;
          if (numberList.Contains(preNumber))
          {
            numberList.Remove(preNumber);
          }
        }
      }

      // 現在の器具情報
      HashSet<String> currentNumberList = new HashSet<String>();
      foreach (ApplianceInfo info in appInfoList)
      {
        if (this.preAppNumberDictionary.ContainsKey(info.Uid))
        {
          String preNumber = this.preAppNumberDictionary[info.Uid];
          // A renamed appliance's new number replaces the old one at the same index, so the stored
          // order holds: [A-1, A-2] with A-2 renamed A-5 → [A-1, A-5].
          if (info.Number != preNumber && numberList.Contains(preNumber))
          {
            // 器具番号が変わった場合は、元の位置に新しい器具番号を挿入
            Int32 preWindIndex = numberList.IndexOf(preNumber);
            numberList.Remove(preNumber);
            numberList.Insert(preWindIndex, info.Number);
          }
          else if (!numberList.Contains(info.Number))
          {
            // Unrenamed appliances whose number is missing from the list are collected; the
            // HashSet drops duplicates.
            currentNumberList.Add(info.Number);
          }
        }
        else
        {
          // Appliances absent from the snapshot are always collected, even if their number is
          // already listed; the Union below removes such repeats.
          currentNumberList.Add(info.Number);
        }
      }

      // 並び替えて連結
      List<String> currentNumbers = currentNumberList.ToList();
      // New numbers are sorted with TextTools.CompareNumberTo and appended after the existing
      // list, and Union keeps the first occurrence: [A-1] with {A-3, A-1} gives "A-1;A-3".
      currentNumbers.Sort(TextTools.CompareNumberTo);
      String setNumberText = String.Join(";", numberList.Union(currentNumbers));

      parameterMap.ParameterValue.SetValue(space, setNumberText);
    }

    /// <summary>
    /// ルーム内の空調換気器具情報を取得
    /// </summary>
    /// <param name="project"></param>
    /// <param name="room"></param>
    /// <returns></returns>
    private IList<ApplianceInfo> GetAcApplianceList(Project project, Room room)
    {
      // Appliance entries are matched by room Uid, and the join keeps only those whose selection
      // group is an indoor air-conditioning appliance.
      var roomApps = project.ApplianceContainer.RoomApps
        .Where(item => item.Uid == room.Uid)
        .SelectMany(roomApp => roomApp.Infos);

      var selectionInfos = project.ApplianceContainer.SelectionInfos
        .Where(info => info.Group.IsAcIndoorAppliance);

      // 空調換気器具情報取得
      return roomApps
        .Join(selectionInfos, roomAppInfo => roomAppInfo.SelectionInfoUid, selectionInfo => selectionInfo.Uid, (roomAppInfo, selectionInfo) => roomAppInfo)
        .Select(info => project.ApplianceContainer.AppInfos.TryItem(info.ApplianceInfoUid))
        .ToList();
    }

    /// <summary>
    /// ルーム内の局所換気器具情報を取得
    /// </summary>
    /// <param name="project"></param>
    /// <param name="room"></param>
    /// <returns></returns>
    private IList<ApplianceInfo> GetVApplianceList(Project project, Room room, ModelConstants.VSystemAirSectionTypes airSectionType)
    {
      // Appliances are looked up by each ventilation room's Uid rather than the room's;
      // ventilation rooms with no appliance entry are skipped.
      var roomApps = project.VContainer.Rooms
        .Where(item => item.RoomUid == room.Uid)
        .Select(item => project.ApplianceContainer.RoomApps.TryItem(item.Uid))
        .Where(roomApp => roomApp != null)
        .SelectMany(roomApp => roomApp.Infos);

      // Systems of the requested section or of the combined supply/exhaust type qualify.
      var systems = project.VContainer.Systems
        .Where(sys => sys.AirSectionType == airSectionType || sys.AirSectionType == ModelConstants.VSystemAirSectionTypes.給排気);

      var selectionInfos = project.ApplianceContainer.SelectionInfos
        .Where(info => info.Group.IsVAppliance);

      // 局所換気器具情報取得
      return roomApps
        .Join(systems, roomAppInfo => roomAppInfo.VSystemUid, system => (Guid?)system.Uid, (roomAppInfo, system) => roomAppInfo)
        .Join(selectionInfos, roomAppInfo => roomAppInfo.SelectionInfoUid, selectionInfo => selectionInfo.Uid, (roomAppInfo, selectionInfo) => roomAppInfo)
        .Select(info => project.ApplianceContainer.AppInfos.TryItem(info.ApplianceInfoUid))
        .ToList();
    }

    #endregion
  }
}
