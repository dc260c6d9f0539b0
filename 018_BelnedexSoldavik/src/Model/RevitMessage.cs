/*
 * Holds the add-in's user-facing Japanese text as static strings. It covers the ribbon tab, group
 * and button titles and tooltips. It also covers the messages shown during startup,
 * synchronisation, enabling and disabling features, saving options, adding shared parameters, room
 * selection, deleting saved data and exporting files. Most entries are templates: many use
 * composite placeholders such as {0} and {1}, while the shared-parameter messages use %s01-style
 * tokens instead. Several entries are assembled from CommonParams pieces or from earlier fields of
 * this class when the type initializes, so their text depends on field order.
 */
using System.Windows;
using AlriDex.Common;

namespace AlriDex.Revit.Model
{
    public static class RevitMessage
    {
        public static readonly string 製品名_SeACD = "SeACD";
        public static readonly string 製品名_標準版 = "標準版{0}";
        /// <summary>
        /// Static readonly initializers run in textual order, so this field must stay below the two
        /// fields it reads; moved above them, it would pass null values. It is computed once, by
        /// handing the standard-edition template and a one-element array to
        /// StringUtilities.GetMessage.
        /// </summary>
        public static readonly string 製品名_標準版SeACD = StringUtilities.GetMessage(製品名_標準版, new string[] { 製品名_SeACD });
        public static readonly string 製品名_BRAREREX = "BRAREREX";
        public static readonly string 製品名_MDraw = "M-Draw";
        public static readonly string 製品名_forRevit = " for Revit";

        #region Revit
        public static readonly string Revitリボン_タブ_タイトル = "BelnedexTools";
        /// <summary>
        /// Templates containing {0} expect one argument, and the literal \n puts a line break into
        /// the ribbon label text.
        /// </summary>
        public static readonly string Revitリボン_開く_タイトル = "{0}\nを開く";
        public static readonly string Revitリボン_開く_ツールチップ = "{0}画面を開きます。";
        public static readonly string Revitリボン_SEACDデータ削除_タイトル = "保存データ削除";
        public static readonly string Revitリボン_保存データ削除_ツールチップ = "Revitファイルに保存された{0}データを削除します。";

        public static readonly string Revitリボン_ツール_タイトル = "ツール";
        public static readonly string Revitリボン_ツール_共有パラメータ追加 = "共有パラメータの追加、更新";
        public static readonly string Revitリボン_ツール_標準版ファイル出力_タイトル = "{0}ファイルを出力";
        /// <summary>
        /// The enable and disable titles form a matching pair, each broken onto two lines at the
        /// same place.
        /// </summary>
        public static readonly string Revitリボン_機能有効_タイトル = "機能を\n有効にする";
        public static readonly string Revitリボン_機能無効_タイトル = "機能を\n無効にする";
        public static readonly string Revitリボン_ライセンス_ツールチップ = "ライセンスを取得/解放します。";

        public static readonly string Revitリボン_オンラインサポート_タイトル = "オンライン\nサポート";
        public static readonly string Revitリボン_オンラインサポート_ツールチップ = "オンラインサポートページを表示します。";

        public static readonly string Revitリボン_オプション_タイトル = "オプション";
        public static readonly string Revitリボン_オプション_最新版のチェック = "最新版のチェック";

        public static readonly string Revitリボン_マニュアル_タイトル = "マニュアル";
        public static readonly string Revitリボン_マニュアル_操作マニュアル = "{0}の操作マニュアル";
        public static readonly string Revitリボン_マニュアル_ユーザーガイド = "{0}のユーザーガイド";
        public static readonly string Revitリボン_マニュアル_取り扱い機器一覧 = "{0}の取り扱い機器一覧";

        public static readonly string Revitリボン_更新履歴_タイトル = "更新履歴";
        public static readonly string Revitリボン_バージョン情報_タイトル = "バージョン情報";

        /// <summary>
        /// Entries prefixed Seacdリボン make up a separate set of tab, group and button texts from the
        /// Revitリボン entries above. Some of their titles contain a space where the Revitリボン titles
        /// use \n.
        /// </summary>
        public static readonly string Seacdリボン_タブ_タイトル = "Revit連携";
        public static readonly string Seacdリボン_グループ_タイトル_連携 = "連携";
        public static readonly string Seacdリボン_Revitへデータ連携_タイトル_連携 = "{0}情報を Revitへ反映";
        public static readonly string Seacdリボン_Revitへデータ連携_ツールチップ_連携 = "{0}情報をRevitへ反映します。";
        public static readonly string SEACDリボン_SeACDへデータ連携_タイトル_連携 = "Revit情報を {0}へ反映";
        public static readonly string Seacdリボン_SeACDへデータ連携_ツールチップ_連携 = "Revit情報を{0}へ反映します。";
        public static readonly string Seacdリボン_機器表を出力_タイトル = "機器IDを出力";
        public static readonly string Seacdリボン_機器表を出力_ツールチップ = "機器IDを出力します。";
        public static readonly string Seacdリボン_換気機器表_タイトル = "換気機器表";
        public static readonly string Seacdリボン_空調機器表_タイトル = "空調機器表";


        public static readonly string Seacdリボン_Revitデータ連携_タイトル_選択= "空調系統の室を Revitから取得";
        public static readonly string Seacdリボン_Revitデータ連携_ツールチップ_選択= "空調系統の室をRevitから取得します。";
        public static readonly string Seacdリボン_室のRevitで確認_タイトル = "Revit上で室を 選択状態にする";
        public static readonly string Seacdリボン_室のRevitで確認_ツールチップ = "Revit上で室を選択状態にします。";

        public static readonly string Seacdリボン_タブ_サポート = "サポート";
        public static readonly string Seacdリボン_グループ_サポート = "サポート";
        public static readonly string Seacdリボン_グループ_ヘルプ = "ヘルプ";
        public static readonly string Seacdリボン_グループ_アップデート = "アップデート";
        public static readonly string Seacdリボン_グループ_タイトル_選択 = "選択";
        #endregion

        /// <summary>
        /// CommonParams.CRLF joins the two sentences, and the single {0} is filled once.
        /// </summary>
        public static readonly string 起動処理_未保存 = "このRevitファイルは一度も保存されていません。"
                                                    + CommonParams.CRLF + "ファイルを保存してから{0}を開いてください。";
        public static readonly string 起動処理_エラー = "{0}の初期化が正常に行えませんでした。";
        /// <summary>
        /// The only placeholder is {0}, repeated five times across three lines. With composite
        /// formatting, every occurrence receives the same single argument.
        /// </summary>
        public static readonly string 起動処理_非同期ファイル = "現在、SeACDの同期対象のプロジェクト\"{0}\"とは別のプロジェクトがRevitでアクティブになっています。"
                                                    + CommonParams.CRLF + "\"{0}\"をSeACDで開くためには、Revitで\"{0}\"をアクティブにする必要があります。"
                                                    + CommonParams.CRLF + "\"{0}\"とは別のプロジェクトをSeACDで開きたい場合は、Revitで\"{0}\"のプロジェクトを閉じてから、再度SeACDを開いてください。";
        /// <summary>
        /// Needs two arguments in order: {0} is the subject and {1} the quoted name it is
        /// synchronised with.
        /// </summary>
        public static readonly string 起動処理_同期ファイル = "現在、{0}は\"{1}\"と同期しています。";

        /// <summary>
        /// {0} receives the upper limit count and {1} the name in the second sentence that cannot
        /// be opened.
        /// </summary>
        public static readonly string 起動処理_スペースの上限エラー = "スペースが上限数の{0}個を超えて入力されています。"
                                                              + CommonParams.CRLF + "{1}を開くことができません。";

        public static readonly string 同期処理_成功 = "{0}へ情報を反映しました。";
        public static readonly string 同期処理_エラー = "{0}へ情報を反映できませんでした。";
        public static readonly string 同期処理_キャンセル = "同期をキャンセルしました。";
        /// <summary>
        /// CRLF2 separates the first sentence from the instructions, and CRLF then breaks the
        /// instructions across two lines.
        /// </summary>
        public static readonly string 同期処理_中止_ファイル = "Revitが編集作業中のため、{0}データの反映を行うことができません。" + CommonParams.CRLF2
                                                         + "データの反映を行う場合はRevitでの作業を中断してから、" + CommonParams.CRLF
                                                         + "再度反映操作を行ってください。";
        public static readonly string 同期処理_機器削除_エラー = "削除する機器が正しく選択されていません。";

        public static readonly string ライセンス_インストール不完全 = "インストールが正しく完了していない可能性があります。";

        public static readonly string 機能_有効完了 = "機能を有効にしました。";
        public static readonly string 機能_無効完了 = "機能を無効しました。";
        public static readonly string 機能_無効確認 = "機能を無効にしますか？";

        public static readonly string RUGフォルダ_エラー = "指定したRUGフォルダが無効です。";

        public static readonly string オプション設定 = "オプション設定";
        /// <summary>
        /// Both option messages prefix オプション設定, so they must stay after it. The failure text adds
        /// {0} and {1} after blank-line breaks from CRLF2.
        /// </summary>
        public static readonly string オプション入力_ファイル保存_成功 = オプション設定 + CommonParams.SAVE_SUCCESS;
        public static readonly string オプション入力_ファイル保存_失敗 = オプション設定 + CommonParams.SAVE_FAIL + CommonParams.CRLF2
                                                          + "　{0}" + CommonParams.CRLF2 + "{1}";

        public static readonly string 共有パラメータ = "共有パラメータ";
        public static readonly string 共有パラメータ追加_トランザクション名 = "共有パラメータを追加";
        /// <summary>
        /// The messages from here down to 共通パラメータ追加_削除確認 build on 共有パラメータ and 共通パラメータ追加定義ファイル, so
        /// they must stay below those fields. Their %s01 to %s03 tokens are not composite format
        /// items, so string.Format would leave them unchanged.
        /// </summary>
        public static readonly string 共通パラメータ_未インストール = 共有パラメータ + "ファイルがシステムにインストールされておりません。" + CommonParams.場所 + "　%s01";
        public static readonly string 共通パラメータ追加定義ファイル = 共有パラメータ + "追加定義ファイル";
        public static readonly string 共通パラメータ_追加ファイル無し = 共通パラメータ追加定義ファイル + "が" + CommonParams.NOT_FOUND + CommonParams.場所 + "　%s01";
        public static readonly string 共通パラメータ_追加ファイル読込エラー = 共通パラメータ追加定義ファイル + "の" + CommonParams.LOAD_FAIL + CommonParams.場所 + "　%s01" + CommonParams.内容 + "　%s02";
        /// <summary>
        /// Carries three tokens: %s01 after the location label, %s02 followed by 件目, and %s03 after
        /// a blank line.
        /// </summary>
        public static readonly string 共通パラメータ_追加ファイル記述エラー = 共通パラメータ追加定義ファイル + "の" + CommonParams.INVALID_VALUE+ CommonParams.場所 + "　%s01" + CommonParams.内容 + "　%s02件目" + CommonParams.CRLF2 + "%s03";
        public static readonly string 共通パラメータ_行追加失敗 = 共有パラメータ + CommonParams.APPEND_FAIL + CommonParams.場所 + "　%s01件目" + CommonParams.内容 + "　%s02";
        public static readonly string 共通パラメータ_行追加中止 = 共有パラメータ + "の追加を" + CommonParams.STOP;
        public static readonly string 共通パラメータ追加_成功 = 共有パラメータ + CommonParams.APPEND_SUCCESS;
        public static readonly string 共通パラメータ追加_追加済 = 共有パラメータ + "は追加済みです。";
        public static readonly string 共通パラメータ追加_旧パラメータ_削除成功 = "旧バージョンで追加された" + 共有パラメータ + "を削除しました。";
        public static readonly string 共通パラメータ追加_削除確認 = "旧バージョンで追加された以下のパラメータは使用されません。"
                                                            + CommonParams.CRLF + "集計表で使用している場合は再度追加する必要があります。"
                                                            + CommonParams.CRLF + "削除しますか?";

        /// <summary>
        /// Uses a literal \r\n rather than CommonParams.CRLF; {0} appears in the second line.
        /// </summary>
        public static readonly string サンプルデータ_インストールエラー_メッセージ = "サンプルデータフォルダを開けません。\r\n{0}のアドオンモジュールの再インストールを行ってください。";

        /// <summary>
        /// Transaction name templates, each taking one argument.
        /// </summary>
        public static readonly string トランザクション_ToApplication_開始 = "{0}機器情報の入力";
        public static readonly string トランザクション_ToRevit_開始 = "{0}機器情報の出力";

        public static readonly string 室選択_メッセージ_完了 = "系統'{0}'に室を追加しました。";
        /// <summary>
        /// Repeats the completion text of 室選択_メッセージ_完了 and appends an explanation after CRLF; {0}
        /// is the system name in both.
        /// </summary>
        public static readonly string 室選択_メッセージ_完了_エラーあり = "系統'{0}'に室を追加しました。" + CommonParams.CRLF
                                                           + "SeACDで無効にしている室、空調室ではない室、既に系統で使用されている室は系統に追加されませんでした。";

        public static readonly string 室選択_メッセージ_実行失敗 = "空調選定画面を表示し、系統を選択した状態で再度実行してください。";

        /// <summary>
        /// Members declared const from here on are compiled into every assembly that references
        /// them, so changing their text requires rebuilding those callers, unlike the static
        /// readonly fields.
        /// </summary>
        public const string 機器ID出力_メッセージ_換気機器表_出力なし = "出力可能な換気機器表はありません。";
        public const string 機器ID出力_メッセージ_空調機器表_出力なし = "出力可能な空調機器表はありません。";

        public const string 保存データ_メッセージ_削除 = "{0}のデータを削除しますか？";
        public const string 保存データ_メッセージ_削除成功 = "{0}のデータを削除しました。";
        public const string 保存データ_メッセージ_削除失敗 = "{0}のデータを削除できませんでした。";
        public const string 保存データ_メッセージ_保存データ無し = "{0}のデータは存在しませんでした。";
        /// <summary>
        /// Unlike its const neighbours, this one is static readonly and is read at run time.
        /// </summary>
        public static readonly string 保存データ_トランザクション = "{0}データの削除";

        public const string ファイル出力_メッセージ_成功 = "{0}ファイルを出力しました。";
        public const string ファイル出力_メッセージ_失敗 = "{0}ファイルの出力に失敗しました。";
    }
}
