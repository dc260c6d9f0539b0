/*
 * Links each structure detail item to a user-defined structure whenever a mapping entry and the
 * user master both agree on it. Correction first loads two inputs. The first is the user structure
 * master, read through SfRUtils. The second is a JSON mapping file from the same configured
 * folder, which is copied into place if it is absent. The code then scans the document's structure
 * items. An item whose family name and type match a mapping entry is given that entry's user
 * structure id and marked as user-defined, but only if the master holds a structure with that name
 * and kind. Items with no usable match are left unchanged.
 */
using Belnedex.CommonEntity.Building;
using Belnedex.Brarerex.AcLoad.Model;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using Belnedex.Brarerex.AcLoad.Revit.UserMapping.Model;
using AlriDex.Common;
using AlriDex.Revit.Model;
using AlriDex.SurfaceModel;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;
using SfrConst = Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.SfRConst;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze
{
  /// <summary>
  /// ユーザー定義構造体の読み込みをする
  /// </summary>
  public class UserStructureMutcher : BaseAnalyze
  {
    /// <summary>
    /// 構造制ユーザーデータ
    /// </summary>
    private AlmUserMaster sfRUserStructureData;

    /// <summary>
    /// マッチに使用するマスタ
    /// </summary>
    private UserMapping.Model.UserMapping userMappingData;

    /// <summary>
    /// ユーザー定義構造体の読み込みをする
    /// </summary>
    public UserStructureMutcher()
    {
      this.logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
      this.Id = Model.Wizard.ModelAnalyzeOption.ユーザー定義構造体の読み込みをする;
      this.IsRequired = true;
    }

    /// <summary>
    /// 補正処理を行う
    /// </summary>
    protected override void Correction()
    {
      logger.Info(LogUtility.GetStartLog());

      // This must run before the loop, because both fields it fills are read inside the matching
      // lambda.
      setUserData();

      foreach (var structure in this.Document.GetStructureDetailItemList())
      {
        ExceptionManager.Try(logger, $"{SfrConst.ExceptionGroup_Prefix_ユーザー定義構造体}{ExceptionManager.CurrentGroupName}", nameof(Correction), structure, () =>
        {
          // マスタと名前、構造情報一致をさせる
          var matchdataList = this.userMappingData.StructureMappings.Where(mapping =>
            mapping.RevitFamilyName == structure.Name && mapping.RevitFamilyType == structure.ComponentType).ToList();
          if (!matchdataList.Any())
          {
            return;
          }

          foreach (var matchData in matchdataList)
          {
            // The mapping counts only if the master holds a structure with the mapped name whose
            // StructureKind equals the mapping's RevitFamilyType. A mapping that points at a
            // missing master entry is skipped, and the next one is tried.
            var userStr = this.sfRUserStructureData.Structures.FirstOrDefault(x =>
              x.Name == matchData.UserMappingName && x.StructureKind == matchData.RevitFamilyType);
            if (userStr is null)
            {
              continue;
            }
            // The first usable mapping wins, and the return stops any later mappings from
            // overwriting it.
            structure.UserStructureId = matchData.UserMappingName;
            structure.UserDifinition = StructureDetailItem.UserDifinitionType.UserDifiniton;
            return;
          }
        }, BrarerexExceptionManagerKeyCreator.CreateKey);

      }

      logger.Info(LogUtility.GetEndLog());
    }

    /// <summary>
    /// Both files are resolved against the folder given by the UserStructureDataFilePath_TXT
    /// option, combined with their configured file names.
    /// </summary>
    private void setUserData()
    {
      // ユーザー定義構造体マスタ
      var userStructureMasterFilePath = Path.Combine(Application.SfrConfig.OptionSettings[RevitParams.UserStructureDataFilePath_TXT], Application.UserMasterFileName);
      sfRUserStructureData = SfRUtils.LoadSfRUserData(userStructureMasterFilePath);

      // ユーザー定義構造体名とRevitの構造体の紐づけファイル
      // NOTE:紐づけファイルが存在しない場合はコピーしてから読み込む
      var userStructureMappingFilePath = Path.Combine(Application.SfrConfig.OptionSettings[RevitParams.UserStructureDataFilePath_TXT], Application.UserMappingFileName);

      // This call must come before the StreamReader, which would otherwise find no file when the
      // mapping file was never created.
      SfRUtils.NotExsistsCopyUserMaster(userStructureMappingFilePath, Application.UserMappingFileName);
      var ser = new JavaScriptSerializer();

      using (var reader = new StreamReader(userStructureMappingFilePath))
      {
        var text = reader.ReadToEnd();
        // The whole file is read as one JSON text and deserialized into the mapping model that the
        // matching loop queries.
        userMappingData = ser.Deserialize<UserMapping.Model.UserMapping>(text);
      }
    }

  }
}
