/*
 * Holds the fixed strings and numbers used on the Revit side: Revit phase and parameter names,
 * soil and component type names, symbol prefixes, wizard and grid captions, user messages,
 * exception group keys, and load parameter names with matching GUID strings. Two enums list
 * parameter keys. The second has a shorter member set and gives different numbers to the names the
 * two share. OptionItem and OptionSetting are small mutable settings holders. OptionItem's two
 * hand-written properties are the only logic here: one ignores blank symbols, and the other falls
 * back to the component type's enum name.
 */
using Belnedex.CommonEntity.Building;
using System.Collections.Generic;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model
{
    /// <summary>
    /// Every member is static readonly rather than const, so values are read at run time and not
    /// copied into assemblies that reference them. Several could not be const anyway, because they
    /// concatenate System.Environment.NewLine, which is a property rather than a compile-time
    /// constant.
    /// </summary>
    public static class SfRConst
    {
        /// <summary>
        /// 材料のIDのプレフィックス
        /// </summary>
        public static readonly string ID_PREFIX_MATERIAL = "mat-lay-cons-";

        /// <summary>
        /// フェーズ１
        /// </summary>
        public static readonly string フェーズ_フェーズ１ = "フェーズ 1";

        /// <summary>
        /// 解体
        /// </summary>
        public static readonly string フェーズ_選択_解体 = "解体";

        /// <summary>
        /// 天井高さパラメータ
        /// </summary>
        public static readonly string 天井高_パラメータ名 = "天井高_長さ";
        /// <summary>
        /// 空間の名称のパラメータ名(Revit のスペースの「名前」)
        /// </summary>
        public static readonly string 空間名称_パラメータ名 = "名前";

        /// <summary>
        /// プレナム階キーワード
        /// </summary>
        public static readonly string プレナム階_キーワード = "Plenum";

        // 土壌名
        public static readonly string 土壌名_土壌_無し     = "";
        /// <summary>
        /// These soil names are plain text. Any code that matches a layer or material by name has
        /// to use exactly these characters, parentheses included, so editing a literal changes
        /// every such match.
        /// </summary>
        public static readonly string 土壌名_土壌_粘土質   = "土壌(粘土質)";
        public static readonly string 土壌名_土壌_砂質     = "土壌(砂質)";
        public static readonly string 土壌名_土壌_ローム質 = "土壌(ローム質)";
        public static readonly string 土壌名_土壌_火山灰質 = "土壌(火山灰質)";
        public static readonly string 土壌名_砂利          = "砂利";

        /// <summary>
        /// ウィザード画面のタイトル名
        /// </summary>
        public static readonly string Wizard_タイトル_フェーズ設定 = "計算対象のフェーズ";
        /// <summary>
        /// These are caption text only. The three 初期値設定 titles differ only in the bracketed digit,
        /// which is all that tells the three pages apart on screen.
        /// </summary>
        public static readonly string Wizard_タイトル_室の取り込み設定 = "室の取り込み設定";
        public static readonly string Wizard_タイトル_モデル解析設定 = "モデル解析設定";
        public static readonly string Wizard_タイトル_モデル解析補正設定 = "モデル解析補正設定";
        public static readonly string Wizard_タイトル_モデル解析中 = "モデル解析中...";
        public static readonly string Wizard_タイトル_ガラス_構造体設定 = "窓ガラス・構造体設定";
        public static readonly string Wizard_タイトル_初期値設定1 = "初期値設定 (1)";
        public static readonly string Wizard_タイトル_初期値設定2 = "初期値設定 (2)";
        public static readonly string Wizard_タイトル_初期値設定3 = "初期値設定 (3)";

        /// <summary>
        /// ウィザード画面のグリッドタイトル名
        /// </summary>
        public static readonly string Wizard_ガラス_構造体設定_材料タイトル_選択中 = "選択中の材料の詳細";
        /// <summary>
        /// These form two before/after pairs, one for materials and one for window glass. Each pair
        /// labels the currently selected entry and the entry it will be changed to.
        /// </summary>
        public static readonly string Wizard_ガラス_構造体設定_材料タイトル_変更後 = "変更後の材料の詳細";
        public static readonly string Wizard_ガラス_構造体設定_窓ガラスタイトル_選択中 = "選択中の窓ガラスの詳細";
        public static readonly string Wizard_ガラス_構造体設定_窓ガラスタイトル_変更後 = "変更後の窓ガラスの詳細";
        public static readonly string グリッド_タイトル_その他 = "その他";
        public static readonly string グリッド_タイトル_その他の内部発熱負荷率 = "その他の内部発熱負荷率";
        public static readonly string グリッド_タイトル_なし = "－";
        /// <summary>
        /// Titles built with System.Environment.NewLine break into several lines in a multi-line
        /// header cell. The break is the platform's newline sequence, not a literal written into
        /// the string.
        /// </summary>
        public static readonly string グリッド_タイトル_の開閉条件 = "の" + System.Environment.NewLine + "開閉条件";
        public static readonly string グリッド_タイトル_一人当り = "一人当り";
        public static readonly string グリッド_タイトル_一台当たりの消費電力 = "一台当たりの" + System.Environment.NewLine + "消費電力";
        public static readonly string グリッド_タイトル_夏期 = "夏期";
        public static readonly string グリッド_タイトル_開いている上限の日射熱取得量 = "開いている上限" + System.Environment.NewLine + "の日射熱取得量";
        /// <summary>
        /// This is a composite format string with two placeholders, {0} and {1}. String.Format
        /// throws FormatException if it is given fewer than two arguments.
        /// </summary>
        public static readonly string グリッド_タイトル_開閉 = "開: {0}, 閉: {1}";
        public static readonly string グリッド_タイトル_外気に面したドア = "外気に面したドア";
        public static readonly string グリッド_タイトル_外気量 = "外気量";
        public static readonly string グリッド_タイトル_乾球温度 = "乾球" + System.Environment.NewLine + "温度";
        public static readonly string グリッド_タイトル_換気回数 = "換気回数";
        public static readonly string グリッド_タイトル_間欠運転係数 = "間欠運転" + System.Environment.NewLine + "係数";
        public static readonly string グリッド_タイトル_機器 = "機器";
        public static readonly string グリッド_タイトル_形式 = "形式";
        public static readonly string グリッド_タイトル_計算 = "計算";
        public static readonly string グリッド_タイトル_顕熱 = "顕熱";
        public static readonly string グリッド_タイトル_顕熱SH = "顕熱SH";
        public static readonly string グリッド_タイトル_参照室名 = "参照室名";
        public static readonly string グリッド_タイトル_事務機器_OA機器 = "事務機器、OA機器";
        public static readonly string グリッド_タイトル_室当り = "室当り";
        public static readonly string グリッド_タイトル_消費電力 = "消費電力";
        public static readonly string グリッド_タイトル_消費電力より算出 = "消費電力より算出";
        public static readonly string グリッド_タイトル_照明負荷 = "照明負荷";
        public static readonly string グリッド_タイトル_照明負荷率 = "照明負荷率";
        public static readonly string グリッド_タイトル_人員 = "人員";
        public static readonly string グリッド_タイトル_人員密度 = "人員密度";
        public static readonly string グリッド_タイトル_人体負荷率 = "人体負荷率";
        public static readonly string グリッド_タイトル_設計照度 = "設計照度";
        public static readonly string グリッド_タイトル_設計照度より算出 = "設計照度より算出";
        public static readonly string グリッド_タイトル_絶対湿度 = "絶対湿度";
        public static readonly string グリッド_タイトル_潜熱 = "潜熱";
        public static readonly string グリッド_タイトル_潜熱LH = "潜熱LH";
        public static readonly string グリッド_タイトル_全熱交換器 = "全熱交換器";
        public static readonly string グリッド_タイトル_相対湿度 = "相対" + System.Environment.NewLine + "湿度";
        public static readonly string グリッド_タイトル_窓サッシ = "窓サッシ";
        public static readonly string グリッド_タイトル_送風機負荷係数 = "送風機負荷" + System.Environment.NewLine + "係数";
        public static readonly string グリッド_タイトル_台数 = "台数";
        public static readonly string グリッド_タイトル_暖房負荷 = "暖房負荷";
        /// <summary>
        /// The leading space is part of the value. Appending it straight after another title leaves
        /// a gap before the angle brackets without any extra separator.
        /// </summary>
        public static readonly string グリッド_タイトル_直接入力 = " <直接入力>";
        public static readonly string グリッド_タイトル_冬期 = "冬期";
        public static readonly string グリッド_タイトル_熱交換効率 = "熱交換効率";
        public static readonly string グリッド_タイトル_熱通過率 = "熱通過率";
        public static readonly string グリッド_タイトル_熱通過率K夏期 = "熱通過率K (夏期)";
        public static readonly string グリッド_タイトル_熱通過率K冬期 = "熱通過率K (冬期)";
        /// <summary>
        /// Each of this pair carries a single {0} placeholder inside the brackets. The summer and
        /// winter texts differ only in the season character before the colon.
        /// </summary>
        public static readonly string グリッド_タイトル_熱通過率夏 = "熱通過率 K(夏:{0})";
        public static readonly string グリッド_タイトル_熱通過率冬 = "熱通過率 K(冬:{0})";
        /// <summary>
        /// This header spans three lines: "比エンタル", then "ピー [kJ", then "/kg(DA)]". The unit part is
        /// split at the slash, the same way as グリッド_単位_kJ_kg_DA below.
        /// </summary>
        public static readonly string グリッド_タイトル_比エンタルピー = "比エンタル" + System.Environment.NewLine + "ピー [kJ" + System.Environment.NewLine + "/kg(DA)]";
        public static readonly string グリッド_タイトル_負荷率 = "負荷率";
        public static readonly string グリッド_タイトル_風量 = "風量";
        public static readonly string グリッド_タイトル_複写機_大形事務機器 = "複写機、大形事務機器";
        public static readonly string グリッド_タイトル_補正 = "補正";
        public static readonly string グリッド_タイトル_補正係数Kc = "補正係数" + System.Environment.NewLine + "Kc";
        public static readonly string グリッド_タイトル_補正照度 = "補正照度";
        public static readonly string グリッド_タイトル_補正条件 = "補正条件";
        public static readonly string グリッド_タイトル_余裕係数 = "余裕係数";
        public static readonly string グリッド_タイトル_冷房負荷 = "冷房負荷";
        /// <summary>
        /// Each unit label is wrapped in square brackets so that it can stand under a title. The
        /// two per-kg(DA) units put the part after the slash on its own line.
        /// </summary>
        public static readonly string グリッド_単位_kg_kg_DA = "[kg" + System.Environment.NewLine + "/kg(DA)]";
        public static readonly string グリッド_単位_kJ_kg_DA = "[kJ" + System.Environment.NewLine + "/kg(DA)]";
        public static readonly string グリッド_単位_lx = "[lx]";
        public static readonly string グリッド_単位_m3_h = "[m³/h]";
        public static readonly string グリッド_単位_m3_h_人 = "[m³/(h・人)]";
        public static readonly string グリッド_単位_w = "[w]";
        public static readonly string グリッド_単位_W_m2 = "[W/m²]";
        public static readonly string グリッド_単位_W_室 = "[W/室]";
        public static readonly string グリッド_単位_W_人 = "[W/人]";
        public static readonly string グリッド_単位_パーセント = "[％]";
        public static readonly string グリッド_単位_回_h = "[回/h]";
        public static readonly string グリッド_単位_人_m2 = "[人/m²]";
        public static readonly string グリッド_単位_人_室 = "[人/室]";
        public static readonly string グリッド_単位_台 = "[台]";
        public static readonly string グリッド_単位_度 = "[℃]";

        /// <summary>
        /// 表示メッセージ
        /// </summary>
        public static readonly string メッセージ_対象項目なし_フェーズ = "指定したフェーズにスペースが含まれていません。スペースを含むフェーズを指定してください。";
        /// <summary>
        /// This message and the next break lines with a literal \n inside the string. They do not
        /// use System.Environment.NewLine.
        /// </summary>
        public static readonly string メッセージ_対象項目なし_条件タイプ = "指定したフェーズのスペースで条件タイプを暖房・冷房・冷暖房に指定したスペースが含まれていません。\nスペースの条件タイプに暖房・冷房・冷暖房が含まれるフェーズを指定してください。";
        /// <summary>
        /// The {0} placeholder is filled by String.Format. The \n\n before it leaves one blank line
        /// between the explanation and whatever is substituted.
        /// </summary>
        public static readonly string メッセージ_区分_他の構造体に変換エラー = "区分を変更できません。\n以下の構造体から、「他の構造体に変換」を設定されています。\n\n{0}";
        /// <summary>
        /// These four messages name structure validation failures: a missing user structure name, a
        /// missing conversion target name, a symbol name that appears twice, and a symbol name that
        /// is already registered.
        /// </summary>
        public static readonly string メッセージ_未入力_ユーザー構造体名に変換エラー = "ユーザー構造体名が設定されていない構造体があります。\r\n確認してください。";
        public static readonly string メッセージ_未入力_他の構造体に変換エラー = "変換先の構造体名が設定されていない構造体があります。\r\n確認してください。";
        public static readonly string メッセージ_重複_記号名エラー = "記号名が重複している構造体があります。\r\n確認してください。";
        public static readonly string メッセージ_重複_STABRO記号名エラー = "登録済みの記号名を指定している構造体があります。\r\n確認してください。";

        /// <summary>
        /// The five ExceptionManager messages share the same first sentence. Only the モデル解析結果
        /// variant adds a second line, which points to the cancel button. The last one refers to
        /// Revit rather than to the load calculation side.
        /// </summary>
        public static readonly string メッセージ_ExceptionManager_計算対象のフェーズ = "下記の要素は正しく処理が実行できませんでした。STABRO負荷計算の連携結果をご確認ください。";
        public static readonly string メッセージ_ExceptionManager_室の取り込み設定 = "下記の要素は正しく処理が実行できませんでした。STABRO負荷計算の連携結果をご確認ください。";
        public static readonly string メッセージ_ExceptionManager_モデル解析結果 = "下記の要素は正しく処理が実行できませんでした。STABRO負荷計算の連携結果をご確認ください。\r\n処理を中断する場合は、[STABROを開く]画面のキャンセルボタンを押してください。";
        public static readonly string メッセージ_ExceptionManager_STABROデータ連携 = "下記の要素は正しく処理が実行できませんでした。STABRO負荷計算の連携結果をご確認ください。";
        public static readonly string メッセージ_ExceptionManager_Revitデータ連携 = "下記の要素は正しく処理が実行できませんでした。Revitの連携結果をご確認ください。";

        public static readonly string メッセージ_USB_認識不可 = "USBが認識されませんでした。\n\rUSBの接続状態を確認してから機能を有効化してください。";

        public static readonly string サンプルデータ_インストールエラー_メッセージ = "サンプルデータフォルダを開けません。\r\nBRAREREX for Revitのアドオンモジュールの再インストールを行ってください。";

        /// <summary>
        /// Each ExceptionGroup_Prefix value contains exactly one underscore, at its end, so
        /// splitting a key at its first underscore recovers the prefix. "構造体_" is also the tail of
        /// "窓・ドアの構造体_" and "ユーザー定義構造体_". A StartsWith test keeps those three groups apart, while a
        /// Contains or EndsWith test on "構造体_" would also match keys from the other two.
        /// </summary>
        public static readonly string ExceptionGroup_Prefix_メッセージ非表示 = "メッセージ非表示_";

        /// <summary>
        /// Key部分を「 階_ 」とする。
        /// </summary>
        public static readonly string ExceptionGroup_Prefix_階 = "階_";
        /// <summary>
        /// Key部分を「 サーフェス_ 」とする。
        /// </summary>
        public static readonly string ExceptionGroup_Prefix_サーフェス = "サーフェス_";
        /// <summary>
        /// Key部分を「 構造体_ 」とする。
        /// </summary>
        public static readonly string ExceptionGroup_Prefix_構造体 = "構造体_";
		/// <summary>
        /// Key部分を「 窓・ドアの構造体_ 」とする。
        /// </summary>
        public static readonly string ExceptionGroup_Prefix_窓ドアの構造体 = "窓・ドアの構造体_";
        /// <summary>
        /// Key部分を「 ユーザー定義構造体_ 」とする。
        /// </summary>
        public static readonly string ExceptionGroup_Prefix_ユーザー定義構造体 = "ユーザー定義構造体_";
        /// <summary>
        /// Key部分を「 室に属さない面のUid_ 」とする。
        /// </summary>
        public static readonly string ExceptionGroup_Prefix_室に属さない面のUid = "室に属さない面のUid_";
        /// <summary>
        /// STABRO連携
        /// </summary>
        public static readonly string ExceptionGroup_STABRO連携 = "STABRO連携";
        /// <summary>
        /// Revit連携
        /// </summary>
        public static readonly string ExceptionGroup_Revit連携 = "Revit連携";

        /// <summary>
        /// 窓ガラスの記号の接頭文字
        /// </summary>
        public static readonly string SymbolTypeName_窓ガラス = "OG-";
        /// <summary>
        /// ドアの記号の接頭文字
        /// </summary>
        public static readonly string SymbolTypeName_ドア = "DR-";
        /// <summary>
        /// 外壁の記号の接頭文字
        /// </summary>
        public static readonly string SymbolTypeName_外壁 = "OW-";
        /// <summary>
        /// 屋根の記号の接頭文字
        /// </summary>
        public static readonly string SymbolTypeName_屋根 = "RW-";
        /// <summary>
        /// ピットインピロティ床の記号の接頭文字
        /// </summary>
        public static readonly string SymbolTypeName_ピロティ床 = "PLT-";
        /// <summary>
        /// 内壁の記号の接頭文字
        /// </summary>
        public static readonly string SymbolTypeName_内壁 = "IW-";
        /// <summary>
        /// 天井・床の記号の接頭文字
        /// </summary>
        public static readonly string SymbolTypeName_天井_床 = "IF-";
        /// <summary>
        /// 地中壁の記号の接頭文字
        /// </summary>
        public static readonly string SymbolTypeName_地中壁 = "GW-";
        /// <summary>
        /// 土間床の記号の接頭文字
        /// </summary>
        public static readonly string SymbolTypeName_土間床 = "GF-";

        /// <summary>
        /// 窓ガラスのコンポーネントタイプ名
        /// </summary>
        public static readonly string ComponentTypeName_窓ガラス = "窓ガラス";
        /// <summary>
        /// ドアのコンポーネントタイプ名
        /// </summary>
        public static readonly string ComponentTypeName_ドア = "ドア";
        /// <summary>
        /// 外壁のコンポーネントタイプ名
        /// </summary>
        public static readonly string ComponentTypeName_外壁 = "外壁";
        /// <summary>
        /// 屋根のコンポーネントタイプ名
        /// </summary>
        public static readonly string ComponentTypeName_屋根 = "屋根";
        /// <summary>
        /// ピットインピロティ床のコンポーネントタイプ名
        /// </summary>
        public static readonly string ComponentTypeName_ピロティ床 = "ピロティ床";
        /// <summary>
        /// 内壁のコンポーネントタイプ名
        /// </summary>
        public static readonly string ComponentTypeName_内壁 = "内壁";
        /// <summary>
        /// 天井・床のコンポーネントタイプ名
        /// </summary>
        public static readonly string ComponentTypeName_天井_床 = "天井・床";
        /// <summary>
        /// 地中壁のコンポーネントタイプ名
        /// </summary>
        public static readonly string ComponentTypeName_地中壁 = "地中壁";
        /// <summary>
        /// 土間床のコンポーネントタイプ名
        /// </summary>
        public static readonly string ComponentTypeName_土間床 = "土間床";
        /// <summary>
        /// 仮想境界のコンポーネントタイプ名
        /// </summary>
        public static readonly string ComponentTypeName_仮想境界 = "仮想境界";
        /// <summary>
        /// 単体天井のコンポーネントタイプ名
        /// </summary>
        public static readonly string ComponentTypeName_単体天井 = "単体天井";
        /// <summary>
        /// 遮へい体のコンポーネントタイプ名
        /// </summary>
        public static readonly string ComponentTypeName_遮へい体 = "遮へい体";

        /// <summary>
        /// Apart from the title and the file extension, these values are identifiers rather than
        /// display text. Their spelling has to match the names they are compared with.
        /// </summary>
        public static readonly string StandardApp_タイトル = "BRAREREX 負荷計算 R3";
        /// <summary>
        /// The extension keeps its leading dot. That is the same form Path.GetExtension returns, so
        /// the two can be compared directly.
        /// </summary>
        public static readonly string StandardApp_拡張子 = ".issal6";
        public static readonly string StandardApp_室リスト = "c1grdRoomSheet";
        public static readonly string StandardApp_行削除 = "RowDelete";
        public static readonly string StandardApp_行挿入 = "RowInsert";
        public static readonly string StandardApp_室一覧グリッド = "grdRoom";
        public static readonly string StandardApp_室一覧シート = "clmDefSheet";
        public static readonly string StandardApp_室情報 = "c1grdRoomInfo";
        public static readonly string StandardApp_系統 = "c1grdZone";
        public static readonly string StandardApp_系統ツリー = "trvZoneTree";
        public static readonly string StandardApp_系統名 = "txtName";
        public static readonly string StandardApp_系統備考 = "txtNote";
        public static readonly string StandardApp_所属室 = "lstRoomOfZone";
        public static readonly int StandardApp_室リスト_読み取り専用列数 = 10;
        public static readonly int StandardApp_室リスト_読み取り専用_系統 = 84;

        /// <summary>
        /// 厚み幅の変更許可値
        /// </summary>
        public static readonly int PermitDecimalsWidth = 2;
        /// <summary>
        /// 厚み高さの変更許可値
        /// </summary>
        public static readonly int PermitDecimalsHeight = 2;
        /// <summary>
        /// 厚みの補正値(桁落ち補正)
        /// </summary>
        public static readonly int DigitAdjustmentThickness = 1000;

        /// <summary>
        /// ユーザーマッピングの最大数
        /// </summary>
        public static readonly int MaxUserMapping = 100;

        /// <summary>
        /// Each value equals the text after 負荷_パラメータ_ in its field name. For example, 負荷_パラメータ_冷房SH
        /// holds "冷房SH".
        /// </summary>
        public static readonly string 負荷_パラメータ_冷房SH = "冷房SH";
        public static readonly string 負荷_パラメータ_時刻別冷房SH = "時刻別冷房SH";
        public static readonly string 負荷_パラメータ_時刻別冷房LH = "時刻別冷房LH";
        public static readonly string 負荷_パラメータ_冷房LH = "冷房LH";
        public static readonly string 負荷_パラメータ_冷房TH = "冷房TH";
        public static readonly string 負荷_パラメータ_暖房SH = "暖房SH";
        public static readonly string 負荷_パラメータ_暖房LH = "暖房LH";
        public static readonly string 負荷_パラメータ_暖房TH = "暖房TH";
        public static readonly string 負荷_パラメータ_時刻別冷房外気負荷 = "時刻別冷房外気負荷";
        public static readonly string 負荷_パラメータ_冷房外気負荷 = "冷房外気負荷";
        public static readonly string 負荷_パラメータ_暖房外気負荷 = "暖房外気負荷";
        public static readonly string 負荷_パラメータ_冷房SH9時 = "冷房SH9時";
        public static readonly string 負荷_パラメータ_冷房SH12時 = "冷房SH12時";
        public static readonly string 負荷_パラメータ_冷房SH14時 = "冷房SH14時";
        public static readonly string 負荷_パラメータ_冷房SH16時 = "冷房SH16時";
        public static readonly string 負荷_パラメータ_冷房LH9時 = "冷房LH9時";
        public static readonly string 負荷_パラメータ_冷房LH12時 = "冷房LH12時";
        public static readonly string 負荷_パラメータ_冷房LH14時 = "冷房LH14時";
        public static readonly string 負荷_パラメータ_冷房LH16時 = "冷房LH16時";
        public static readonly string 負荷_パラメータ_冷房外気負荷9時 = "冷房外気負荷9時";
        public static readonly string 負荷_パラメータ_冷房外気負荷12時 = "冷房外気負荷12時";
        public static readonly string 負荷_パラメータ_冷房外気負荷14時 = "冷房外気負荷14時";
        public static readonly string 負荷_パラメータ_冷房外気負荷16時 = "冷房外気負荷16時";

        /// <summary>
        /// The 23 GUID strings line up one-for-one, in the same order, with the 23 parameter names
        /// above. The suffix after 負荷_パラメータGuid_ matches the suffix after 負荷_パラメータ_. Adding or
        /// removing a parameter means editing both lists together.
        /// </summary>
        public static readonly string 負荷_パラメータGuid_冷房SH = "63207e50-720a-4936-b0b8-069a25ea011f";
        public static readonly string 負荷_パラメータGuid_時刻別冷房SH = "BDFE79C8-EE07-43F5-BA60-63637DC0A30B";
        public static readonly string 負荷_パラメータGuid_時刻別冷房LH = "7a801011-b50d-4a0c-9251-2d2abc93aacd";
        public static readonly string 負荷_パラメータGuid_冷房LH = "d1f77d3a-3c14-4077-86bf-e19573af8126";
        public static readonly string 負荷_パラメータGuid_冷房TH = "15c67233-273b-4849-bea0-6735ce7e9272";
        public static readonly string 負荷_パラメータGuid_暖房SH = "a01a60a4-061d-4b88-8977-ff295e77839f";
        public static readonly string 負荷_パラメータGuid_暖房LH = "9da1a7ea-36ec-4318-8a4a-9c6b697449e5";
        public static readonly string 負荷_パラメータGuid_暖房TH = "93ddefb8-f26a-4126-9c39-c74dd31afe9e";
        public static readonly string 負荷_パラメータGuid_時刻別冷房外気負荷 = "138b01dc-5f5c-4821-a1c9-4a3cb92b53fb";
        public static readonly string 負荷_パラメータGuid_冷房外気負荷 = "80fd0c8d-48c6-4952-8318-b55654872754";
        public static readonly string 負荷_パラメータGuid_暖房外気負荷 = "255b97a4-e0df-433a-895c-ee81dd3a1e2f";
        public static readonly string 負荷_パラメータGuid_冷房SH9時 = "0b84b969-de5e-4f53-838b-5cbf2a81d553";
        public static readonly string 負荷_パラメータGuid_冷房SH12時 = "d167fa40-6a56-406d-a0b7-702c6bf47100";
        public static readonly string 負荷_パラメータGuid_冷房SH14時 = "67e8267a-6465-45c5-b221-c38f12be1164";
        public static readonly string 負荷_パラメータGuid_冷房SH16時 = "e46ce36d-affa-4e26-a599-f8086ac4b3a9";
        public static readonly string 負荷_パラメータGuid_冷房LH9時 = "ff25117d-7744-4288-982e-7e2b13d94274";
        public static readonly string 負荷_パラメータGuid_冷房LH12時 = "7fc0a5ed-2183-4c36-8180-c51da0dbcc7f";
        public static readonly string 負荷_パラメータGuid_冷房LH14時 = "fe59109a-5cd9-4f2d-809f-768374831ad0";
        public static readonly string 負荷_パラメータGuid_冷房LH16時 = "d3a5fc9e-b8ba-4a70-9c13-ab7d388840ec";
        public static readonly string 負荷_パラメータGuid_冷房外気負荷9時 = "50ca4c5a-c285-4e60-8bac-eddf319697da";
        public static readonly string 負荷_パラメータGuid_冷房外気負荷12時 = "0489406d-6af5-4b7b-b899-9cab0ec73fb6";
        public static readonly string 負荷_パラメータGuid_冷房外気負荷14時 = "7f2aea07-fab1-46c9-beba-36c01b9b8064";
        public static readonly string 負荷_パラメータGuid_冷房外気負荷16時 = "20a921fd-1be9-4a49-9551-11c949dede9f";

        /// <summary>
        /// After the explicit 天井高_長さ = 1, each member takes the previous value plus one. So 人員密度 is
        /// 2, 外気量 is 12, 室内負荷_冷房SH is 18, RoomArea is 36 and ClimateSummer_FinishDay is 65.
        /// Inserting a member anywhere shifts the integer value of every member after it.
        /// </summary>
        public enum GuidParameterKeys
        {
            /// <summary>
            /// None is 0 and so equals default(GuidParameterKeys). An unassigned field or array
            /// slot of this type reads as None.
            /// </summary>
            None =  0,
            天井高_長さ = 1,
            人員密度,
            人数,
            単位面積照明負荷,
            人体顕熱,
            人体潜熱,
            単位面積OA負荷,

            設計用冷房温度,
            設計用冷房湿度,
            設計用暖房温度,
            設計用暖房湿度,
            外気量,

            /// <summary>
            /// Each 時刻別 entry is followed by its four hourly slots for 9, 12, 14 and 16 o'clock.
            /// The sensible heat block runs from 13 to 17, and the overall 室内負荷_冷房SH entry comes
            /// after it as 18.
            /// </summary>
            室内負荷_時刻別冷房SH,     //min/m2
            室内負荷_冷房SH_9時,
            室内負荷_冷房SH_12時,
            室内負荷_冷房SH_14時,
            室内負荷_冷房SH_16時,

            /// <summary>
            /// The latent heat group repeats the same pattern. 室内負荷_時刻別冷房LH is 19, its hourly slots
            /// are 20 to 23, and 室内負荷_冷房LH is 24.
            /// </summary>
            室内負荷_冷房SH,          //kW/m2
            室内負荷_時刻別冷房LH,    //min/m2
            室内負荷_冷房LH_9時,
            室内負荷_冷房LH_12時,
            室内負荷_冷房LH_14時,
            室内負荷_冷房LH_16時,
            
            室内負荷_冷房LH,          //kW/m2
            室内負荷_冷房TH,    //kW/m2
            室内負荷_暖房SH,    //kW/m2
            室内負荷_暖房LH,    //kW/m2
            室内負荷_暖房TH,    //kW/m2

            /// <summary>
            /// The outside air group runs from 29 to 35. It has the hourly entry, four hourly
            /// slots, then the cooling and heating totals.
            /// </summary>
            外気負荷_時刻別冷房,       //min/m2 (minがついているが、負荷時刻表から取得)

            外気負荷_冷房_9時,
            外気負荷_冷房_12時,
            外気負荷_冷房_14時,
            外気負荷_冷房_16時,

            外気負荷_冷房外気負荷,   //kW/(m2/h)  m3/m2?
            外気負荷_暖房外気負荷,   //kW/(m2/h)  m3/m2? 

            // 拡張パラメータ追加(010 AddExtendParametersCommand)の値変換で使うキー
            RoomArea,
            /// <summary>
            /// If these members are matched by name, for example through Enum.Parse or ToString,
            /// the identifiers must be used exactly as written here.
            /// </summary>
            RoomTemperatureCoolingDesctop,
            RoomkhumidityCoolingDesctop,
            RoomTemperatureHeatingTransfer,
            RoomTemperatureCoolingTransfer,
            RoomTemperatureHeatingDesctop,
            RoomkhumidityCoolingTransfer,
            RoomTemperatureHeatingOutside,
            RoomTemperatureCoolingOutside,
            RoomkhumidityCoolingOutside,
            RoomTotalAirChangeCountOfDay,
            RoomFreshAirChangeCountOfDay,
            RoomLightRate,
            LoadCondition,
            UnitVolumeWeight,
            ClimateFall,
            ClimateWinter,
            ClimateSummer,
            /// <summary>
            /// The twelve season start and finish members, numbered 54 to 65, exist only in this
            /// enum. OldGuidParameterKeys has no counterpart for them.
            /// </summary>
            ClimateFall_StartMonth,
            ClimateFall_StartDay,
            ClimateFall_FinishMonth,
            ClimateFall_FinishDay,
            ClimateWinter_StartMonth,
            ClimateWinter_StartDay,
            ClimateWinter_FinishMonth,
            ClimateWinter_FinishDay,
            ClimateSummer_StartMonth,
            ClimateSummer_StartDay,
            ClimateSummer_FinishMonth,
            ClimateSummer_FinishDay,
        }

        /// <summary>
        /// v2.1.14未満用パラメータKEY
        /// </summary>
        public enum OldGuidParameterKeys
        {
            /// <summary>
            /// Names shared with GuidParameterKeys carry different numbers here. For example,
            /// 室内負荷_冷房SH is 9 here and 18 there, and RoomArea is 19 here and 36 there. Casting an
            /// integer from one enum to the other therefore lands on an unrelated member. Only 人員密度
            /// through 単位面積OA負荷 (2 to 7) keep the same values in both. 天井高 shares the value 1 with
            /// 天井高_長さ but not the name.
            /// </summary>
            None = 0,
            天井高 = 1,
            人員密度,
            人数,
            単位面積照明負荷,
            人体顕熱,
            人体潜熱,
            単位面積OA負荷,

            /// <summary>
            /// This layout has no hourly slot members and no design temperature or humidity
            /// members. The load entries therefore follow directly after 単位面積OA負荷, starting at 8.
            /// </summary>
            室内負荷_時刻別冷房SH, //min/m2
            室内負荷_冷房SH,      //kW/m2
            室内負荷_時刻別冷房LH, //min/m2
            室内負荷_冷房LH,      //kW/m2

            室内負荷_冷房TH,      //kW/m2
            室内負荷_暖房SH,      //kW/m2
            室内負荷_暖房LH,      //kW/m2
            室内負荷_暖房TH,      //kW/m2

            /// <summary>
            /// Outside air is split into only three members, numbered 16 to 18. The newer enum has
            /// seven outside air members.
            /// </summary>
            外気負荷_時刻別冷房, //m3/m2
            外気負荷_冷房,       //m3/m2
            外気負荷_暖房,       //m3/m2

            // 拡張パラメータ追加(010 AddExtendParametersCommand)の値変換で使うキー
            RoomArea,
            /// <summary>
            /// The extension keys repeat the newer enum's names up to ClimateSummer. Here
            /// ClimateSummer is 36, where the newer enum gives it 53.
            /// </summary>
            RoomTemperatureCoolingDesctop,
            RoomkhumidityCoolingDesctop,
            RoomTemperatureHeatingTransfer,
            RoomTemperatureCoolingTransfer,
            RoomTemperatureHeatingDesctop,
            RoomkhumidityCoolingTransfer,
            RoomTemperatureHeatingOutside,
            RoomTemperatureCoolingOutside,
            RoomkhumidityCoolingOutside,
            RoomTotalAirChangeCountOfDay,
            RoomFreshAirChangeCountOfDay,
            RoomLightRate,
            LoadCondition,
            UnitVolumeWeight,
            ClimateFall,
            ClimateWinter,
            ClimateSummer,
        }
    }

    /// <summary>
    /// This is a mutable settings item for one component type. Both string properties are built so
    /// that their getters never return an empty symbol after a successful set, and TypeName falls
    /// back to a type name when none was given.
    /// </summary>
    public class OptionItem
    {
        /// <summary>
        /// Until it is set, this holds default(ComponentTypes), the enum's zero value. TypeName
        /// falls back to the name of that value.
        /// </summary>
        public ComponentTypes ComponentType { get; set; }

        /// <summary>
        /// The field starts as an empty string, and the setter refuses null. So SymbolTypeName
        /// never returns null.
        /// </summary>
        private string symbolTypeName = "";

        public string SymbolTypeName
        {
            get
            {
                return symbolTypeName;
            }
            set
            {
                // Null or empty input is ignored rather than stored, so the previous symbol stays.
                // For example, setting "OW-" and then "" still leaves "OW-". An item that was
                // never given a symbol keeps "".
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                // Any non-empty value is stored as given. A value made only of spaces passes the
                // IsNullOrEmpty check.
                symbolTypeName = value;
            }
        }

        /// <summary>
        /// Unlike the symbol field, this one accepts any value, including null, through the setter.
        /// The getter hides null and empty values behind the enum name.
        /// </summary>
        private string typeName = "";

        public string TypeName
        {
            get
            {
                // An explicit name wins whenever it is non-empty. Clearing it with "" or null
                // brings the fallback back.
                if (string.IsNullOrEmpty(typeName))
                {
                    // Enum.GetName returns the member name for a defined value and null for a
                    // value that is not a defined member. So TypeName can still be null when
                    // ComponentType holds an undefined number.
                    return System.Enum.GetName(typeof(ComponentTypes), ComponentType);
                }
                return typeName;
            }
            set
            {
                typeName = value;
            }
        }
    }

    /// <summary>
    /// All properties here are plain auto-properties with no validation. OptionItems is null until
    /// it is assigned, and IsExecUpdatecheck defaults to false. The nine symbol properties cover
    /// the same nine component kinds as the nine SymbolTypeName_ prefixes in SfRConst, but nothing
    /// here fills them from those prefixes.
    /// </summary>
    public class OptionSetting
    {
        /// <summary>
        /// オプション項目リスト
        /// </summary>
        public IList<OptionItem> OptionItems { get; set; }

        /// <summary>
        /// 窓ガラスの記号
        /// </summary>
        public string SymbolTypeNameWindowGlass { get; set; }

        /// <summary>
        /// ドアの記号
        /// </summary>
        public string SymbolTypeNameDoor { get; set; }

        /// <summary>
        /// 外壁の記号
        /// </summary>
        public string SymbolTypeNameOuterWall { get; set; }

        /// <summary>
        /// 屋根の記号
        /// </summary>
        public string SymbolTypeNameRoof { get; set; }

        /// <summary>
        /// ピットインピロティ床の記号
        /// </summary>
        public string SymbolTypeNamePilotiFloor { get; set; }

        /// <summary>
        /// 内壁の記号
        /// </summary>
        public string SymbolTypeNameInnerWall { get; set; }

        /// <summary>
        /// 天井・床の記号
        /// </summary>
        public string SymbolTypeNameCeilingFloor { get; set; }

        /// <summary>
        /// 地中壁の記号
        /// </summary>
        public string SymbolTypeNameUndergroundWall { get; set; }

        /// <summary>
        /// 土間床の記号
        /// </summary>
        public string SymbolTypeNameUndergroundSlab { get; set; }

        /// <summary>
        /// ユーザー構造体データファイルパス
        /// </summary>
        public string UserStructureDataFilePath { get; set; }

        /// <summary>
        /// アップデートチェックを実行するかどうか
        /// </summary>
        public bool IsExecUpdatecheck { get; set; }
    }
}
