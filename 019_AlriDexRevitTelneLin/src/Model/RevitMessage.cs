/*
 * Defines the add-in's user-facing text and fixed settings as static fields in two classes, with
 * no methods and no fields that can be reassigned after initialization. RevitMessage holds dialog
 * messages, ribbon tab, group and button labels, tooltips and operation names. Many of these
 * contain composite-format items such as {0} and {1} that a caller fills in, while the
 * shared-parameter messages carry %s01-style markers that string.Format leaves as literal text.
 * The first nine members are const, so their values are copied into calling code when it is built,
 * whereas the rest are static readonly and are read at run time. Several readonly strings are
 * built from CommonParams values or from earlier fields of the same class, so their textual order
 * matters. RevitParams pairs default option values with the literal key names used for them, and
 * adds GUID strings, a number format and a report-type enum.
 */
namespace AlriDex.Revit.Model
{
    /// <summary>
    /// メッセージクラス
    /// </summary>
    public static class RevitMessage
    {
        /// <summary>
        /// 換気機器表_機器Id出力メッセージ
        /// </summary>
        public const string 機器Id出力_メッセージ_換気機器表_出力なし = "出力可能な換気機器表はありません。";

        /// <summary>
        /// 空調機器表_機器Id出力メッセージ
        /// </summary>
        public const string 機器Id出力_メッセージ_空調機器表_出力なし = "出力可能な空調機器表はありません。";

        /// <summary>
        /// 保存データ削除メッセージ
        /// </summary>
        public const string 保存データ_メッセージ_削除 = "{0}保存データを削除しますか？";

        /// <summary>
        /// 保存データ削除成功メッセージ
        /// </summary>
        public const string 保存データ_メッセージ_削除成功 = "{0}データを削除しました。";

        /// <summary>
        /// 保存データ削除失敗メッセージ
        /// </summary>
        public const string 保存データ_メッセージ_削除失敗 = "{0}データを削除できませんでした。";

        /// <summary>
        /// 保存データ無しメッセージ
        /// </summary>
        public const string 保存データ_メッセージ_保存データ無し = "{0}データは存在しませんでした。";

        /// <summary>
        /// ファイル出力メッセージ(成功)
        /// </summary>
        public const string ファイル出力_メッセージ_成功 = "{0}ファイルを出力しました。";

        /// <summary>
        /// ファイル出力メッセージ(失敗)
        /// </summary>
        public const string ファイル出力_メッセージ_失敗 = "{0}ファイルの出力に失敗しました。";

        /// <summary>
        /// ダイアログ メッセージ(フォルダ指定)
        /// </summary>
        public const string ダイアログ_メッセージ_フォルダ指定 = "{0}フォルダを指定してください。";

        /// <summary>
        /// 製品名(SeACD)
        /// </summary>
        public static readonly string 製品名_SeACD = "SeACD";

        /// <summary>
        /// 製品名(BRAREREX)
        /// </summary>
        public static readonly string 製品名_BRAREREX = "BRAREREX";

        /// <summary>
        /// 製品名(M-Draw)
        /// </summary>
        public static readonly string 製品名_MDraw = "M-Draw";

        /// <summary>
        /// 製品名(for Revit)
        /// </summary>
        public static readonly string 製品名_forRevit = " for Revit";

        /// <summary>
        /// 製品名(BRAREREX_負荷計算)
        /// </summary>
        public static readonly string 製品名_BRAREREX_負荷計算 = "BRAREREX 負荷計算 R3";

        /// <summary>
        /// REVITリボン_タイトル(BelnedexTools)
        /// </summary>
        public static readonly string REVITリボン_タブ_タイトル = "BelnedexTools";

        /// <summary>
        /// REVITリボン_タイトル(機能を
        /// 有効にする)
        /// </summary>
        public static readonly string REVITリボン_機能有効_タイトル = "機能を\n有効にする";

        /// <summary>
        /// REVITリボン_タイトル(機能を
        /// 無効にする)
        /// </summary>
        public static readonly string REVITリボン_機能無効_タイトル = "機能を\n無効にする";

        /// <summary>
        /// REVITリボン_ツールチップ(ライセンスを取得/解放します)
        /// </summary>
        public static readonly string REVITリボン_ライセンス_ツールチップ = "ライセンスを取得/解放します。";

        /// <summary>
        /// REVITリボン_タイトル(開く)
        /// </summary>
        public static readonly string REVITリボン_開く_タイトル = "{0}\nを開く";

        /// <summary>
        /// REVITリボン_ツールチップ(開く)
        /// </summary>
        public static readonly string REVITリボン_開く_ツールチップ = "{0}画面を開きます。";

        /// <summary>
        /// REVITリボン_タイトル(オンラインサポート)
        /// </summary>
        public static readonly string REVITリボン_オンラインサポート_タイトル = "オンライン\nサポート";

        /// <summary>
        /// REVITリボン_ツールチップ(オンラインサポートページを表示します)
        /// </summary>
        public static readonly string REVITリボン_オンラインサポート_ツールチップ = "オンラインサポートページを表示します。";

        /// <summary>
        /// REVITリボン_タイトル(オプション)
        /// </summary>
        public static readonly string REVITリボン_オプション_タイトル = "オプション";

        /// <summary>
        /// REVITリボン_タイトル(ヘルプ)
        /// </summary>
        public static readonly string REVITリボン_ヘルプ_タイトル = "ヘルプ";

        /// <summary>
        /// REVITリボン_タイトル(マニュアル)
        /// </summary>
        public static readonly string REVITリボン_マニュアル_タイトル = "マニュアル";

        /// <summary>
        /// REVITリボン_タイトル(バージョン情報)
        /// </summary>
        public static readonly string REVITリボン_バージョン情報_タイトル = "バージョン情報";

        /// <summary>
        /// REVITリボン_タイトル(更新履歴)
        /// </summary>
        public static readonly string REVITリボン_更新履歴_タイトル = "更新履歴";

        /// <summary>
        /// REVITリボン_タイトル(保存データ削除)
        /// </summary>
        public static readonly string REVITリボン_保存データ削除_タイトル = "保存データ削除";
        /// <summary>
        /// Tooltip for the saved-data delete button, paired with the title field just above it. The
        /// single {0} has to be supplied through string.Format or a similar call before display.
        /// Without that, the braces appear literally in the tooltip. Unlike most neighbouring
        /// fields it has no doc comment, so the title field's comment is the only label for the
        /// pair.
        /// </summary>
        public static readonly string REVITリボン_保存データ削除_ツールチップ = "Revitファイルに保存された{0}データを削除します。";

        /// <summary>
        /// REVITリボン_ヘルプ(標準版)
        /// </summary>
        public static readonly string REVITリボン_ヘルプ_標準版 = "標準版{0}";

        /// <summary>
        /// REVITリボン_ヘルプ_操作マニュアルを開く
        /// </summary>
        public static readonly string REVITリボン_ヘルプ_操作マニュアルを開く = "{0}の操作マニュアル";

        /// <summary>
        /// REVITリボン_ヘルプ_ユーザーガイドを開く
        /// </summary>
        public static readonly string REVITリボン_ヘルプ_ユーザーガイドを開く = "{0}のユーザーガイド";

        /// <summary>
        /// REVITリボン_ヘルプ_モデリングガイドを開く
        /// </summary>
        public static readonly string REVITリボン_ヘルプ_モデリングガイドを開く = "{0}のモデリングガイド";

        /// <summary>
        /// REVITリボン_ヘルプ_最新版チェック
        /// </summary>
        public static readonly string REVITリボン_ヘルプ_最新版チェック = "最新版チェック";

        // ツール

        /// <summary>
        /// REVITリボン_ツール_共有パラメータ追加
        /// </summary>
        public static readonly string REVITリボン_ツール_共有パラメータ追加 = "共有パラメータの追加、更新";

        /// <summary>
        /// REVITリボン_ツール_標準版ファイル出力
        /// </summary>
        public static readonly string REVITリボン_ツール_標準版ファイル出力_タイトル = "{0}標準版ファイルを出力";
        #region SeACD Revit

        /// <summary>
        /// SEACDリボン_タイトル(Revit連携)
        /// </summary>
        public static readonly string SEACDリボン_タブ_タイトル = "Revit連携";

        /// <summary>
        /// SEACDリボン_グループ_タイトル(連携)
        /// </summary>
        public static readonly string SEACDリボン_グループ_タイトル_連携 = "連携";

        /// <summary>
        /// SEACDリボン_Revitデータ連携
        /// </summary>
        public static readonly string SEACDリボン_Revitデータ連携_タイトル_連携 = "{0}情報を Revitに反映";
        /// <summary>
        /// Tooltip counterpart of the data-link title above, and it takes the same {0} argument.
        /// The title text has a space before "Revitに反映" but this tooltip does not, so the two
        /// strings are not identical. When the wording changes, edit both fields and keep that
        /// difference unless it is meant to go.
        /// </summary>
        public static readonly string SEACDリボン_Revitデータ連携_ツールチップ_連携 = "{0}情報をRevitに反映します。";

        /// <summary>
        /// SEACDリボン_機器IDを出力
        /// </summary>
        public static readonly string SEACDリボン_機器表を出力_タイトル = "機器IDを出力";
        /// <summary>
        /// Tooltip for the ID output button. It has no placeholder, so it can be shown as is
        /// without any formatting step. If a {0} is ever added here, every caller would then have
        /// to format it, or the braces would appear literally on screen.
        /// </summary>
        public static readonly string SEACDリボン_機器表を出力_ツールチップ = "機器IDを出力します。";

        /// <summary>
        /// SEACDリボン_換気機器表
        /// </summary>
        public static readonly string SEACDリボン_換気機器表_タイトル = "換気機器表";

        /// <summary>
        /// SEACDリボン_空調機器表
        /// </summary>
        public static readonly string SEACDリボン_空調機器表_タイトル = "空調機器表";

        /// <summary>
        /// SEACDリボン_Revitデータ連携(選択)
        /// </summary>
        public static readonly string SEACDリボン_Revitデータ連携_タイトル_選択 = "空調系統の室を Revitから取得";
        /// <summary>
        /// Tooltip paired with the room-fetch title above. The title has a space before "Revitから取得"
        /// that this tooltip leaves out. Neither string has a placeholder, so both are used
        /// verbatim and need no formatting call.
        /// </summary>
        public static readonly string SEACDリボン_Revitデータ連携_ツールチップ_選択 = "空調系統の室をRevitから取得します。";

        /// <summary>
        /// SEACDリボン_Revitで確認
        /// </summary>
        public static readonly string SEACDリボン_室のRevitで確認_タイトル = "Revit上で室を 選択状態にする";
        /// <summary>
        /// Tooltip paired with the selection title above. As with the other title and tooltip pairs
        /// in this region, the title has an extra space before "選択状態" and the tooltip does not.
        /// Neither string takes an argument, so both can be displayed directly.
        /// </summary>
        public static readonly string SEACDリボン_室のRevitで確認_ツールチップ = "Revit上で室を選択状態にします。";

        /// <summary>
        /// SEACDリボン_タブ_サポート
        /// </summary>
        public static readonly string SEACDリボン_タブ_サポート = "サポート";

        /// <summary>
        /// SEACDリボン_グループ_サポート
        /// </summary>
        public static readonly string SEACDリボン_グループ_サポート = "サポート";

        /// <summary>
        /// SEACDリボン_グループ_ヘルプ
        /// </summary>
        public static readonly string SEACDリボン_グループ_ヘルプ = "ヘルプ";

        /// <summary>
        /// SEACDリボン_グループ_アップデート
        /// </summary>
        public static readonly string SEACDリボン_グループ_アップデート = "アップデート";

        /// <summary>
        /// SEACDリボン_グループ_タイトル(選択)
        /// </summary>
        public static readonly string SEACDリボン_グループ_タイトル_選択 = "選択";

        #endregion SeACD Revit

        #region BRAREREX Revit

        /// <summary>
        /// STABROリボン_開く_更新無し
        /// </summary>
        public static readonly string STABROリボン_開く_更新無し = "保存データを\n変更せずに開く";
        /// <summary>
        /// Tooltip for the open-without-changing-saved-data button. Its {0} must be formatted in by
        /// the caller before the text is shown. The matching title above uses "\n" to split its
        /// label over two lines, but this tooltip is a single sentence with no line break.
        /// </summary>
        public static readonly string STABROリボン_開く_更新無し_ツールチップ = "保存データを変更しないで、{0}画面を開きます。";

        /// <summary>
        /// STABROリボン_タイトル(Revit連携)
        /// </summary>
        public static readonly string STABROリボン_タブ_タイトル = "Revit連携";

        /// <summary>
        /// STABROリボン_グループ_タイトル(連携)
        /// </summary>
        public static readonly string STABROリボン_グループ_タイトル_連携 = "連携";

        /// <summary>
        /// Tab label. Its text duplicates the tab and group labels used elsewhere in this class
        /// only where the words happen to match. Each label is a separate field, so changing one
        /// leaves the others as they are.
        /// </summary>
        public static readonly string STABROリボン_タブ_ホーム = "ホーム";
        /// <summary>
        /// Same text as the support group field below and as the support tab in the earlier region.
        /// Keeping them as separate fields lets a tab be renamed without renaming a group that
        /// shares its wording.
        /// </summary>
        public static readonly string STABROリボン_タブ_サポート = "サポート";

        /// <summary>
        /// Group label with no placeholder. It is the only group in this region whose field has no
        /// doc comment.
        /// </summary>
        public static readonly string STABROリボン_グループ_系統登録 = "系統登録";

        /// <summary>
        /// STABROリボン_グループ_サポート
        /// </summary>
        public static readonly string STABROリボン_グループ_サポート = "サポート";

        /// <summary>
        /// STABROリボン_グループ_ヘルプ
        /// </summary>
        public static readonly string STABROリボン_グループ_ヘルプ = "ヘルプ";

        /// <summary>
        /// STABROリボン_グループ_アップデート
        /// </summary>
        public static readonly string STABROリボン_グループ_アップデート = "アップデート";

        // ツール

        /// <summary>
        /// STABROリボン_ツール_ユーザー構造体_登録
        /// </summary>
        public static readonly string STABROリボン_ツール_ユーザー構造体_登録_タイトル = "ユーザー構造体を登録";

        /// <summary>
        /// STABROリボン_ツール_ユーザー構造体_紐付け
        /// </summary>
        public static readonly string STABROリボン_ツール_ユーザー構造体_紐付け_タイトル = "ユーザー構造体をファミリに紐付け";

        /// <summary>
        /// Title for the 3D view button. It has no "\n", unlike the two-line labels built earlier
        /// with explicit line breaks, and it takes no argument.
        /// </summary>
        public static readonly string STABROリボン_3Dビューを表示_タイトル = "3Dビューを表示";
        /// <summary>
        /// Tooltip paired with the 3D view title just above. It takes no argument and can be shown
        /// as is.
        /// </summary>
        public static readonly string STABROリボン_3Dビューを表示_ツールチップ = "3Dビューを表示します。";

        #endregion

        /// <summary>
        /// 起動処理_未保存メッセージ
        /// </summary>
        public static readonly string 起動処理_未保存 = "このRevitファイルは一度も保存されていません。" + AlriDex.Common.CommonParams.CRLF + "ファイルを保存してから{0}を開いてください。";

        /// <summary>
        /// 起動処理_フェーズ未存在メッセージ
        /// </summary>
        public static readonly string 起動処理_フェーズ未存在 = "{0}と初回連携した際のフェーズが存在しません。" + AlriDex.Common.CommonParams.CRLF + "{0}の保存データを削除した後に再び{0}を開いてください。";

        /// <summary>
        /// 起動処理_エラーメッセージ
        /// </summary>
        public static readonly string 起動処理_エラー = "{0}の初期化が正常に行えませんでした。";

        /// <summary>
        /// 起動処理_非同期ファイル
        /// </summary>
        public static readonly string 起動処理_非同期ファイル = "現在、SeACDの同期対象のプロジェクト\"{0}\"とは別のプロジェクトがRevitでアクティブになっています。"
            + AlriDex.Common.CommonParams.CRLF + "\"{0}\"をSeACDで開くためには、Revitで\"{0}\"をアクティブにする必要があります。"
            + AlriDex.Common.CommonParams.CRLF + "\"{0}\"とは別のプロジェクトをSeACDで開きたい場合は、Revitで\"{0}\"のプロジェクトを閉じてから、再度SeACDを開いてください。";

        /// <summary>
        /// 起動処理_同期ファイル
        /// </summary>
        public static readonly string 起動処理_同期ファイル = "現在、{0}は\"{1}\"と同期しています。";

        /// <summary>
        /// 起動処理_スペースの上限エラー
        /// </summary>
        public static readonly string 起動処理_スペースの上限エラー = "スペースが上限数の{0}個を超えて入力されています。" + AlriDex.Common.CommonParams.CRLF + "{1}を開くことができません。";

        /// <summary>
        /// 同期処理_成功メッセージ
        /// </summary>
        public static readonly string 同期処理_成功 = "Revitに情報を反映しました。";

        /// <summary>
        /// 同期処理_キャンセルメッセージ
        /// </summary>
        public static readonly string 同期処理_キャンセル = "同期をキャンセルしました。";

        /// <summary>
        /// 同期処理_中止_ファイル
        /// </summary>
        public static readonly string 同期処理_中止_ファイル = "Revitが編集作業中のため、{0}データの反映を行うことができません。" + AlriDex.Common.CommonParams.CRLF2
            + "データの反映を行う場合はRevitでの作業を中断してから、" + AlriDex.Common.CommonParams.CRLF
            + "再度反映操作を行ってください。";

        /// <summary>
        /// 同期処理_機器削除_エラー
        /// </summary>
        public static readonly string 同期処理_機器削除_エラー = "削除する機器が正しく選択されていません。";

        /// <summary>
        /// ライセンス_インストール不完全
        /// </summary>
        public static readonly string ライセンス_インストール不完全 = "インストールが正しく完了していない可能性があります。";

        /// <summary>
        /// 機能_有効完了メッセージ
        /// </summary>
        public static readonly string 機能_有効完了 = "機能を有効にしました。";

        /// <summary>
        /// 機能_無効完了メッセージ
        /// </summary>
        public static readonly string 機能_無効完了 = "機能を無効しました。";

        /// <summary>
        /// 機能_無効確認メッセージ
        /// </summary>
        public static readonly string 機能_無効確認 = "機能を無効にしますか？";


        /// <summary>
        /// オプション設定
        /// </summary>
        public static readonly string オプション設定 = "オプション設定";

        /// <summary>
        /// オプション設定_ファイル保存_成功
        /// </summary>
        public static readonly string オプション入力_ファイル保存_成功 = オプション設定 + AlriDex.Common.CommonParams.SAVE_SUCCESS;

        /// <summary>
        /// オプション設定_ファイル保存_失敗
        /// </summary>
        public static readonly string オプション入力_ファイル保存_失敗 = オプション設定 + AlriDex.Common.CommonParams.SAVE_FAIL
            + AlriDex.Common.CommonParams.CRLF2 + "\u3000{0}"
            + AlriDex.Common.CommonParams.CRLF2 + "{1}";
        #region 共有パラメータ

        /// <summary>
        /// Base word that the fields below in this region concatenate into their own text. Static
        /// field initializers run in the order they appear in the file. If this field were moved
        /// below a field that uses it, that field would read null at initialization. String
        /// concatenation treats null as empty, so the word would silently drop out of the message
        /// instead of raising an error.
        /// </summary>
        public static readonly string 共有パラメータ = "共有パラメータ";
        /// <summary>
        /// 共有パラメータを追加
        /// </summary>
        public static readonly string 共有パラメータ追加_トランザクション名 = 共有パラメータ + "を追加";

        /// <summary>
        /// 共有パラメータ_未インストール
        /// </summary>
        public static readonly string 共通パラメータ_未インストール = 共有パラメータ + "ファイルがシステムにインストールされておりません。" + AlriDex.Common.CommonParams.場所 + "\u3000%s01";

        /// <summary>
        /// Built from 共有パラメータ, so it must stay below that field. Three messages below then start
        /// from this value. The %s01, %s02 and %s03 markers in those messages are not
        /// composite-format items: string.Format leaves them unchanged, so whoever shows the text
        /// has to replace them by a separate step.
        /// </summary>
        public static readonly string 共通パラメータ追加定義ファイル = 共有パラメータ + "追加定義ファイル";
        /// <summary>
        /// 共通パラメータ_追加ファイル無し
        /// </summary>
        public static readonly string 共通パラメータ_追加ファイル無し = 共通パラメータ追加定義ファイル + "が" + AlriDex.Common.CommonParams.NOT_FOUND + AlriDex.Common.CommonParams.場所 + "\u3000%s01";

        /// <summary>
        /// 共通パラメータ_追加ファイル読込エラー
        /// </summary>
        public static readonly string 共通パラメータ_追加ファイル読込エラー = 共通パラメータ追加定義ファイル + "の" + AlriDex.Common.CommonParams.LOAD_FAIL + AlriDex.Common.CommonParams.場所 + "\u3000%s01" + AlriDex.Common.CommonParams.内容 + "\u3000%s02";

        /// <summary>
        /// 共通パラメータ_追加ファイル記述エラー
        /// </summary>
        public static readonly string 共通パラメータ_追加ファイル記述エラー = 共通パラメータ追加定義ファイル + "の" + AlriDex.Common.CommonParams.INVALID_VALUE + AlriDex.Common.CommonParams.場所 + "\u3000%s01" + AlriDex.Common.CommonParams.内容 + "\u3000%s02件目" + AlriDex.Common.CommonParams.CRLF2 + "%s03";

        /// <summary>
        /// 共通パラメータ_行追加失敗
        /// </summary>
        public static readonly string 共通パラメータ_行追加失敗 = 共有パラメータ + AlriDex.Common.CommonParams.APPEND_FAIL + AlriDex.Common.CommonParams.場所 + "\u3000%s01件目" + AlriDex.Common.CommonParams.内容 + "\u3000%s02";

        /// <summary>
        /// 共通パラメータ_行追加中止
        /// </summary>
        public static readonly string 共通パラメータ_行追加中止 = 共有パラメータ + "の追加を" + AlriDex.Common.CommonParams.STOP;

        /// <summary>
        /// 共通パラメータ_追加成功
        /// </summary>
        public static readonly string 共通パラメータ追加_成功 = 共有パラメータ + AlriDex.Common.CommonParams.APPEND_SUCCESS;

        /// <summary>
        /// 共通パラメータ_追加済
        /// </summary>
        public static readonly string 共通パラメータ追加_追加済 = 共有パラメータ + "は追加済みです。";

        /// <summary>
        /// 旧パラメータ削除成功
        /// </summary>
        public static readonly string 共通パラメータ追加_旧パラメータ_削除成功 = "旧バージョンで追加された" + 共有パラメータ + "を削除しました。";

        /// <summary>
        /// 旧パラメータ変換成功
        /// </summary>
        public static readonly string 共通パラメータ追加_旧パラメータ_変換成功 = "旧バージョンのパラメータから値を転記しました。\n" + "さらに以下の" + 共有パラメータ + "を変名しました。";

        /// <summary>
        /// 共通パラメータ削除中止
        /// </summary>
        public static readonly string 共通パラメータ追加_削除中止 = 共有パラメータ + "の削除を" + AlriDex.Common.CommonParams.STOP;

        /// <summary>
        /// 共通パラメータ削除確認
        /// </summary>
        public static readonly string 共通パラメータ追加_削除確認 = "旧バージョンで追加された以下のパラメータは使用されません。" + AlriDex.Common.CommonParams.CRLF
                                                                + "集計表で使用している場合は再度追加する必要があります。" + AlriDex.Common.CommonParams.CRLF
                                                                + "削除しますか?";
        #endregion

        /// <summary>
        /// Operation name whose {0} is filled in with string.Format or a similar call. Together
        /// with the two names below, it shares the same "{0}…の…" pattern, differing only in the
        /// trailing noun phrase. A caller that skips formatting would show the braces literally.
        /// </summary>
        public static readonly string トランザクション_BRAREREX_ToRevit_開始 = "{0}プロジェクトデータの保存";
        /// <summary>
        /// Operation name paired with the output name on the next line. The two differ only in "入力"
        /// versus "出力", so it is easy to pass the wrong one at a call site.
        /// </summary>
        public static readonly string トランザクション_ToApplication_開始 = "{0}機器情報の入力";
        /// <summary>
        /// Counterpart of the input name above, using the same single {0} placeholder. It is the
        /// last of three operation names declared together without doc comments.
        /// </summary>
        public static readonly string トランザクション_ToRevit_開始 = "{0}機器情報の出力";

        /// <summary>
        /// 室選択_メッセージ_完了
        /// </summary>
        public static readonly string 室選択_メッセージ_完了 = "系統'{0}'に室を追加しました。";

        /// <summary>
        /// 室選択_メッセージ_完了_エラーあり
        /// </summary>
        public static readonly string 室選択_メッセージ_完了_エラーあり = "系統'{0}'に室を追加しました。" + AlriDex.Common.CommonParams.CRLF + "SeACDで無効にしている室、空調室ではない室、既に系統で使用されている室は系統に追加されませんでした。";

        /// <summary>
        /// 室選択_メッセージ_実行失敗
        /// </summary>
        public static readonly string 室選択_メッセージ_実行失敗 = "空調選定画面を表示し、系統を選択した状態で再度実行してください。";

        /// <summary>
        /// Label strings grouped under a "デバッグ" prefix. This one and the next two are parameter
        /// captions with no placeholders.
        /// </summary>
        public static readonly string デバッグ_パラメータ_記号 = "記号";
        /// <summary>
        /// Caption for the ID parameter, written with uppercase "ID". The member name uses "Id",
        /// and the code keeps these two spellings separate.
        /// </summary>
        public static readonly string デバッグ_パラメータ_機器Id = "機器ID";
        /// <summary>
        /// Caption for the room ID parameter, with the same uppercase "ID" spelling as the field
        /// above.
        /// </summary>
        public static readonly string デバッグ_パラメータ_室Id = "室ID";
        /// <summary>
        /// Heading text for family information. It takes no argument.
        /// </summary>
        public static readonly string デバッグ_ファミリ_情報 = "ファミリ情報";
        /// <summary>
        /// Prompt text that is complete as is. It has no placeholder, unlike most messages in this
        /// class.
        /// </summary>
        public static readonly string デバッグ_ファミリ_未選択 = "ファミリを選択してください。";

        /// <summary>
        /// 保存データ_トランザクション
        /// </summary>
        public static readonly string 保存データ_トランザクション = "{0}データの削除";
    }

    /// <summary>
    /// Default option values, each paired with a *_TXT field that holds a key string. For example,
    /// VInitialTentsuriOffset defaults to 300 and its key field holds "VInitialTentsuriOffset".
    /// Keys are string literals, not nameof, so renaming a field does not change its key, and
    /// editing a key string breaks the pairing with its field. Of the floor-area flags, only
    /// FloorAreaPriority2 is true by default. Of the ceiling-height flags, only
    /// CeilingHeightPriority3 is true. The two GUID fields are plain strings that callers must
    /// parse themselves.
    /// </summary>
    public static class RevitParams
    {

        /// <summary>
        /// SeACD標準版拡張子
        /// </summary>
        public static readonly string ファイル_Seacd標準版ファイル拡張子 = ".isscd";

        /// <summary>
        /// V：天吊初期オフセット
        /// </summary>
        public static readonly int VInitialTentsuriOffset = 300;

        /// <summary>
        /// V：床置初期オフセット
        /// </summary>
        public static readonly int VInitialYukaokiOffset = 0;

        /// <summary>
        /// V：壁掛初期オフセット
        /// </summary>
        public static readonly int VInitialKabekakeOffset = -500;

        /// <summary>
        /// 天埋初期オフセット
        /// </summary>
        public static readonly int VInitialTenumeOffset = 0;

        /// <summary>
        /// AC：天吊初期オフセット
        /// </summary>
        public static readonly int ACInitialTentsuriOffset = 0;

        /// <summary>
        /// AC：床置初期オフセット
        /// </summary>
        public static readonly int ACInitialYukaokiOffset = 0;

        /// <summary>
        /// AC：壁掛初期オフセット
        /// </summary>
        public static readonly int ACInitialKabekakeOffset = -300;

        /// <summary>
        /// AC：インペ初期オフセット
        /// </summary>
        public static readonly int ACInitialInpeiOffset = 300;

        /// <summary>
        /// AC：カセット初期オフセット
        /// </summary>
        public static readonly int ACInitialCassetteOffset = 0;

        /// <summary>
        /// V：天吊初期名称
        /// </summary>
        public static readonly string VInitialTentsuriName = "天吊";

        /// <summary>
        /// V：床置初期名称
        /// </summary>
        public static readonly string VInitialYukaokiName = "床置";

        /// <summary>
        /// V：壁掛初期名称
        /// </summary>
        public static readonly string VInitialKabekakeName = "壁掛";

        /// <summary>
        /// V：天埋初期名称
        /// </summary>
        public static readonly string VInitialTenumeName = "天埋";

        /// <summary>
        /// 天井高をベースに天井面までの距離を計算する
        /// </summary>
        public static readonly bool CeilingHeightPriority1 = false;

        /// <summary>
        /// 天井高をベースに天井面までの距離を計算する_パラメータ名
        /// </summary>
        public static readonly string CeilingHeightPriority1ParameterName = "天井高";

        /// <summary>
        /// 天井高を床面積とスペースの体積から計算する
        /// </summary>
        public static readonly bool CeilingHeightPriority2 = false;

        /// <summary>
        /// 天井高未記入の場合は天井面の設定距離を参照して集計する
        /// </summary>
        public static readonly bool CeilingHeightPriority3 = true;

        /// <summary>
        /// 床面積をベースにスペースコストを計算する
        /// </summary>
        public static readonly bool FloorAreaPriority1 = false;

        /// <summary>
        /// 床面積をベースにスペースコストを計算する_パラメータ名
        /// </summary>
        public static readonly string FloorAreaPriority1ParameterName = "床面積";

        /// <summary>
        /// スぺースの面積をベースにスペースコストを計算する
        /// </summary>
        public static readonly bool FloorAreaPriority2 = true;

        /// <summary>
        /// 起動時にアップデートのチェックを行うかどうか
        /// </summary>
        public static readonly bool StartingUpdateChecked = true;

        /// <summary>
        /// 天吊：共有パラメータ名
        /// </summary>
        public static readonly string TentsuriParameterName = "天吊";

        /// <summary>
        /// 床置：共有パラメータ名
        /// </summary>
        public static readonly string YukaokiParameterName = "床置";

        /// <summary>
        /// 壁掛：共有パラメータ名
        /// </summary>
        public static readonly string KabekakeParameterName = "壁掛";

        /// <summary>
        /// 天埋：共有パラメータ名
        /// </summary>
        public static readonly string TenumeParameterName = "天埋";

        /// <summary>
        /// V：天吊初期オフセット_ラベル名
        /// </summary>
        public static readonly string VInitialTentsuriOffset_TXT = "VInitialTentsuriOffset";

        /// <summary>
        /// V：床置初期オフセット_ラベル名
        /// </summary>
        public static readonly string VInitialYukaokiOffset_TXT = "VInitialYukaokiOffset";

        /// <summary>
        /// V：壁掛初期オフセット_ラベル名
        /// </summary>
        public static readonly string VInitialKabekakeOffset_TXT = "VInitialKabekakeOffset";

        /// <summary>
        /// 天埋初期オフセット_ラベル名
        /// </summary>
        public static readonly string VInitialTenumeOffset_TXT = "VInitialTenumeOffset";

        /// <summary>
        /// AC：天吊初期オフセット_ラベル名
        /// </summary>
        public static readonly string ACInitialTentsuriOffset_TXT = "ACInitialTentsuriOffset";

        /// <summary>
        /// AC：床置初期オフセット_ラベル名
        /// </summary>
        public static readonly string ACInitialYukaokiOffset_TXT = "ACInitialYukaokiOffset";

        /// <summary>
        /// AC：壁掛初期オフセット_ラベル名
        /// </summary>
        public static readonly string ACInitialKabekakeOffset_TXT = "ACInitialKabekakeOffset";

        /// <summary>
        /// AC：インペ初期オフセット_ラベル名
        /// </summary>
        public static readonly string ACInitialInpeiOffset_TXT = "ACInitialInpeiOffset";

        /// <summary>
        /// AC：カセット初期オフセット_ラベル名
        /// </summary>
        public static readonly string ACInitialCassetteOffset_TXT = "ACInitialCassetteOffset";

        /// <summary>
        /// V：天吊初期名称_ラベル名
        /// </summary>
        public static readonly string VInitialTentsuriName_TXT = "VInitialTentsuriName";

        /// <summary>
        /// V：床置初期名称_ラベル名
        /// </summary>
        public static readonly string VInitialYukaokiName_TXT = "VInitialYukaokiName";

        /// <summary>
        /// V：壁掛初期名称_ラベル名
        /// </summary>
        public static readonly string VInitialKabekakeName_TXT = "VInitialKabekakeName";

        /// <summary>
        /// V：天埋初期名称_ラベル名
        /// </summary>
        public static readonly string VInitialTenumeName_TXT = "VInitialTenumeName";

        // --計算条件チェックボックス --

        /// <summary>
        /// 天井高をベースに天井面までの距離を計算する
        /// </summary>
        public static readonly string CeilingHeightPriority1_TXT = "CeilingHeightPriority1";

        /// <summary>
        /// 天井高をベースに天井面までの距離を計算する_パラメータ名
        /// </summary>
        public static readonly string CeilingHeightPriority1ParameterName_TXT = "CeilingHeightPriority1ParameterName";

        /// <summary>
        /// 天井高を床面積とスペースの体積から計算する
        /// </summary>
        public static readonly string CeilingHeightPriority2_TXT = "CeilingHeightPriority2";

        /// <summary>
        /// 天井高未記入の場合は天井面の設定距離を参照して集計する
        /// </summary>
        public static readonly string CeilingHeightPriority3_TXT = "CeilingHeightPriority3";

        /// <summary>
        /// 床面積をベースにスペースコストを計算する
        /// </summary>
        public static readonly string FloorAreaPriority1_TXT = "FloorAreaPriority1";

        /// <summary>
        /// 床面積をベースにスペースコストを計算する_パラメータ名
        /// </summary>
        public static readonly string FloorAreaPriority1ParameterName_TXT = "FloorAreaPriority1ParameterName";

        /// <summary>
        /// スぺースの面積をベースにスペースコストを計算する
        /// </summary>
        public static readonly string FloorAreaPriority2_TXT = "FloorAreaPriority2";

        /// <summary>
        /// オプションデータ
        /// </summary>
        public static readonly string OptionData_TXT = "OptionData";

        /// <summary>
        /// オプション設定項目
        /// </summary>
        public static readonly string OptionItems_TXT = "OptionItems";

        /// <summary>
        /// ガラス-符号情報のタイプネームパラメータ値に含まれる文字列
        /// </summary>
        public static readonly string SymbolTypeNameWindowGlass_TXT = "SymbolTypeNameWindowGlass";

        /// <summary>
        /// 建具-符号情報のタイプネームパラメータ値に含まれる文字列
        /// </summary>
        public static readonly string SymbolTypeNameDoor_TXT = "SymbolTypeNameDoor";

        /// <summary>
        /// 外壁-符号情報のタイプネームパラメータ値に含まれる文字列
        /// </summary>
        public static readonly string SymbolTypeNameOuterWall_TXT = "SymbolTypeNameOuterWall";

        /// <summary>
        /// 屋根-符号情報のタイプネームパラメータ値に含まれる文字列
        /// </summary>
        public static readonly string SymbolTypeNameRoof_TXT = "SymbolTypeNameRoof";

        /// <summary>
        /// ピロティ床-符号情報のタイプネームパラメータ値に含まれる文字列
        /// </summary>
        public static readonly string SymbolTypeNamePilotiFloor_TXT = "SymbolTypeNamePilotiFloor";

        /// <summary>
        /// 間仕切壁-符号情報のタイプネームパラメータ値に含まれる文字列
        /// </summary>
        public static readonly string SymbolTypeNameInnerWall_TXT = "SymbolTypeNameInnerWall";

        /// <summary>
        /// 天井-符号情報のタイプネームパラメータ値に含まれる文字列
        /// </summary>
        public static readonly string SymbolTypeNameCeilingFloor_TXT = "SymbolTypeNameCeilingFloor";

        /// <summary>
        /// 地下壁-符号情報のタイプネームパラメータ値に含まれる文字列
        /// </summary>
        public static readonly string SymbolTypeNameUndergroundWall_TXT = "SymbolTypeNameUndergroundWall";

        /// <summary>
        /// 地下スラブ-符号情報のタイプネームパラメータ値に含まれる文字列
        /// </summary>
        public static readonly string SymbolTypeNameUndergroundSlab_TXT = "SymbolTypeNameUndergroundSlab";

        /// <summary>
        /// ユーザー構造体データファイルパス
        /// </summary>
        public static readonly string UserStructureDataFilePath_TXT = "UserStructureDataFilePath";

        /// <summary>
        /// アップデートチェックを実行するかどうか
        /// </summary>
        public static readonly string IsExecUpdatecheck_TXT = "IsExecUpdatecheck";

        /// <summary>
        /// スキーマGUID
        /// </summary>
        public static readonly string スキーマGuid = "E0C81177-2469-49AC-980A-F741C65094CC";

        /// <summary>
        /// Brarerex_スキーマGUID
        /// </summary>
        public static readonly string Brarerex_スキーマGuid = "2CEAF696-A97E-435C-B2F3-8612FB7DEC6B";

        /// <summary>
        /// 室を追加_データ操作
        /// </summary>
        public static readonly string 室を追加_データ操作 = "Revit連携: スペースを選択して系統に追加";

        /// <summary>
        /// ##0
        /// </summary>
        public static readonly string NumberFormat = "##0";

        /// <summary>
        /// スぺース
        /// </summary>
        public static readonly string スペース_プロパティ_名前 = "スペース";

        /// <summary>
        /// Nested inside a static class, so callers refer to it as RevitParams.ReportInfoItemTypes.
        /// Its underlying type is int because no other type is given.
        /// </summary>
        public enum ReportInfoItemTypes
        {
            /// <summary>
            /// None is 0, which is also the value an unassigned field of this enum type holds. The
            /// two members below get 1 and 2 by implicit increment. Inserting a member between them
            /// would shift those numbers, so any integer values compared or kept elsewhere would no
            /// longer match.
            /// </summary>
            None = 0,
            /// <summary>
            /// Revit換気機器表_Excel
            /// </summary>
            Revit換気機器表_Excel,

            /// <summary>
            /// Revit空調機器表_Excel
            /// </summary>
            Revit空調機器表_Excel,
        }
    }
}
