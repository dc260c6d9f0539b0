/*
 * Holds the shared Japanese user-facing texts as static fields: message box titles, input box
 * captions, date formats, error and result messages, license and update notices, and manual and
 * guide file names. Several entries are concatenated from others when the type is first
 * initialized, so their declaration order matters. Entries containing {0} or {1} are composite
 * format templates for string.Format, and the date entries are .NET custom date and time format
 * patterns.
 */
namespace AlriDex.Common
{
    public static class CommonParams
    {
        #region メッセージボックス
        //タイトル
        public static readonly string メッセージ_タイトル_情報 = "情報";
        public static readonly string メッセージ_タイトル_エラー = "エラー";
        public static readonly string メッセージ_タイトル_警告 = "警告";
        public static readonly string メッセージ_タイトル_中止 = "中止";
        public static readonly string メッセージ_タイトル_デバッグテキスト = "デバッグテキスト";

        //フォント
        public static readonly string メッセージ_フォント_MSゴシック = "ＭＳ ゴシック";

        //文字コード
        public static readonly string メッセージ_文字コード_Shift_JIS = "shift_jis";

        //インプットボックス
        public static readonly string メッセージ_インプットボックス_タイトル = "インプットボックス";
        public static readonly string メッセージ_インプットボックス_テキスト = "値を入力してください。";
        public static readonly string メッセージ_インプットボックス_OK = "OK";
        public static readonly string メッセージ_インプットボックス_キャンセル = "キャンセル";
        #endregion

        #region 表示形式
        /// <summary>
        /// MM and dd keep leading zeros, so every formatted date has the same ten-character shape
        /// of year, slash, month, slash, day.
        /// </summary>
        public static readonly string 表示形式_年月日 = "yyyy/MM/dd";
        /// <summary>
        /// The same fields without separators, eight digits in all; being fixed-width, these
        /// strings also sort as text in date order.
        /// </summary>
        public static readonly string 表示形式_年月日_yyyyMMdd = "yyyyMMdd";
        #endregion

        #region エラー
        public static readonly string エラー_パラメータエラー = "パラメータエラー";
        public static readonly string エラー_連携データ作成失敗 = "連携データが作成できませんでした。";
        public static readonly string エラー_オンラインサポート表示失敗 = "オンラインサポートページを表示できませんでした。";
        public static readonly string エラー_オンラインサポート = "オンラインサポート";
        #endregion

        #region 共通メッセージ
        /// <summary>
        /// Being const, it can be used in other constant expressions such as CRLF2, and it is
        /// available no matter where it is declared.
        /// </summary>
        public const string CRLF = "\r\n";
        public const string CRLF2 = CRLF + CRLF;

        /// <summary>
        /// Static readonly fields are initialized in declaration order, so FAIL must stay above
        /// SAVE_FAIL, LOAD_FAIL and APPEND_FAIL; moved below them, they would be built from a null
        /// FAIL and lose the failure phrase.
        /// </summary>
        public static readonly string FAIL = "失敗しました。";
        /// <summary>
        /// These fragments start with a particle and are meant to follow a subject, so a name
        /// placed before SAVE_SUCCESS reads as that item having been saved.
        /// </summary>
        public static readonly string SAVE_SUCCESS = "を保存しました。";
        public static readonly string SAVE_FAIL = "の保存に" + FAIL;
        public static readonly string LOAD_FAIL = "の読み込みに" + FAIL;
        public static readonly string APPEND_SUCCESS = "を追加しました。";
        public static readonly string APPEND_FAIL = "の追加に" + FAIL;
        public static readonly string NOT_FOUND = "見つかりませんでした。";
        public static readonly string INVALID_VALUE = "値が不正です。";
        public static readonly string STOP = "中止しました。";

        /// <summary>
        /// Each heading is a blank line, the label, then a line break, so any detail text appended
        /// after it starts on its own line.
        /// </summary>
        public static readonly string 場所 = CRLF2 + "場所:" + CRLF;
        public static readonly string 内容 = CRLF2 + "内容:" + CRLF;

        //ファイル共通
        public static readonly string ファイル_Seacd標準版ファイル拡張子 = ".isscd";
        /// <summary>
        /// {0} and {1} are filled in through string.Format, and the CRLF splits the message over
        /// two lines.
        /// </summary>
        public static readonly string ファイル_エディション編集不可 = "'{0}' は、" + CRLF + "「{1}」で開くことができません。";
        public static readonly string ファイル_エラー原因 = "■エラー原因";
        /// <summary>
        /// Relies on ファイル_エラー原因 being declared above it; {0} receives the file name and {1} the
        /// cause text shown under that heading.
        /// </summary>
        public static readonly string ファイル_オープンエラー = "ファイル '{0}' は開けませんでした。" + CRLF2 + ファイル_エラー原因 + CRLF + "{1}";
        public static readonly string ファイル_オープンエラー_中止 = "ファイルがオープンされています。" + CRLF + "処理を中止します。";
        public static readonly string ファイル_出力 = "ファイルを出力しました。";

        //アップデートチェック
        public static readonly string 最新版チェック_タイトル = "最新版のチェック";
        public static readonly string 最新版チェック_最新版無し = "新しい更新プログラムはありません";
        public static readonly string 最新版チェック_メンテナンス契約期間外 = "メンテナンス契約中ではありませんので、アップデートできません。";
        public static readonly string 最新版チェック_ライセンス認証無し = "ライセンス認証されていません。\nアップデートチェックは行えません。";

        //ライセンス
        public static readonly string ライセンス_認証失敗 = "ライセンスは認証されませんでした。";
        public static readonly string ライセンス_原因 = CRLF2 + "◆原因" + CRLF;
        public static readonly string ライセンス_保存完了後_認証失敗 = "保存は完了しましたが、ライセンスは認証されませんでした。" + CRLF + "終了します。";
        public static readonly string ライセンス_認証解除_失敗 = "ライセンス認証の解除は行えませんでした。" + CRLF + "再試行しますか？";
        public static readonly string ライセンス_認証サーバー復旧_認証完了 = "認証サーバーへの接続が復旧し、ライセンスは認証されました。";
        public static readonly string ライセンス_認証サーバー障害_仮認証 = "認証サーバー接続障害により、ライセンスは認証されませんでした。" + CRLF2 + "認証サーバーへの接続が復旧するまで、通常使用可能にします。";
        public static readonly string ライセンス_仮認証期限_タイトル = CRLF2 + "◆仮認証期限" + CRLF;
        public static readonly string ライセンス_仮認証期限_本日 = "本日";
        public static readonly string ライセンス_仮認証期限_明日 = "明日";
        /// <summary>
        /// Combined with the time pattern below to print a provisional deadline; HH is the 24-hour
        /// clock with a leading zero.
        /// </summary>
        public static readonly string ライセンス_仮認証期限_年月日_形式 = "yyyy/MM/dd";
        public static readonly string ライセンス_仮認証期限_時分_形式 = "HH:mm";
        public static readonly string ライセンス_仮認証期限_残り_時 = " まで (残り {0}時間)";
        public static readonly string ライセンス_仮認証期限_残り_分 = " まで (残り {0}分)";
        /// <summary>
        /// The three remaining-time suffixes differ only in which units they show; with {0}=2 and
        /// {1}=30 this one yields " まで (残り 2時間30分)".
        /// </summary>
        public static readonly string ライセンス_仮認証期限_残り_時分 = " まで (残り {0}時間{1}分)";

        public static readonly string ライセンス_他プロセス_認証中 = "他のプロセスがライセンス認証中です。";
        public static readonly string ライセンス_USB_認識失敗 = "USBが認識されません";
        public static readonly string ライセンス_ライセンスID_認識失敗 = "ライセンスIDが認識されません";
        public static readonly string ライセンス_種類 = "ライセンス種類: {0}";
        public static readonly string ライセンス_種類_不明 = "不明";
        public static readonly string ライセンス_種類_オンライン = "オンライン";
        public static readonly string ライセンス_種類_USB = "USB";
        public static readonly string ライセンス_種類_社内版 = " (社内版)";
        public static readonly string ライセンス_種類_ライセンスID = "ライセンスID";
        public static readonly string ライセンス_状態_無効 = "無効";
        public static readonly string ライセンス_状態_有効_仮認証 = "有効 (仮認証)";
        public static readonly string ライセンス_状態_有効 = "有効";
        /// <summary>
        /// The two leading spaces indent the period when it follows a status word such as 有効.
        /// </summary>
        public static readonly string ライセンス_状態_期間 = "  (期間: {0}～{1})";
        /// <summary>
        /// Unlike 表示形式_年月日, a single M and d drop leading zeros.
        /// </summary>
        public static readonly string ライセンス_状態_期間_形式 = "yyyy/M/d";

        public static readonly string ライセンス_状況 = "ライセンス状況: {0}";
        public static readonly string ライセンス_残り期間 = "残り{0}日 ({1}まで) ";
        public static readonly string ライセンス_体験版 = "体験版";
        public static readonly string ライセンス_サブスクリプション契約 = "サブスクリプション契約";
        public static readonly string ライセンス期間 = "ライセンス期間: ";

        //バージョン情報
        public static readonly string バージョン情報_組織名 = "組織名: {0}";
        public static readonly string バージョン情報_名前 = "名前: {0}";
        public static readonly string バージョン情報_プロダクトキー = "プロダクトキー: {0}";
        #endregion

        #region マニュアル
        //マニュアル
        public static readonly string マニュアル_インストールエラー_タイトル = "[インストールエラー]";
        public static readonly string マニュアル_インストールエラー_メッセージ = "マニュアルファイルがインストールされていません。" + CRLF + "{0}のアドオンモジュールの再インストールを行ってください。";
        #endregion

        #region オンラインサポート
        public static readonly string オンラインサポート_表示エラー_タイトル = "オンラインサポートページ";
        public static readonly string オンラインサポート_表示エラー_メッセージ = "オンラインサポートページを表示できませんでした。";
        #endregion

        #region 操作マニュアル
        public static readonly string 操作マニュアル_インストールエラー_タイトル = "[インストールエラー]";
        public static readonly string 操作マニュアル_インストールエラー_メッセージ = "操作マニュアルがインストールされていません。" + CRLF + "{0}のアドオンモジュールの再インストールを行ってください。";

        // ユーザーガイドへのリンク用パス定義
        public static readonly string PdfSubDirPath = "Documents";
        // ガイド格納フォルダ名
        public static readonly string DirectoryResources = "Resources";
        // ガイドファイル名
        public static readonly string ファイル_forRevit操作マニュアル_ファイル名 = "{0} 操作マニュアル.pdf";
        public static readonly string ファイル_操作マニュアル_ファイル名 = "SeACD 操作マニュアル.pdf";
        /// <summary>
        /// Unlike the fixed name above, these templates need {0} filled in through string.Format
        /// before they name a real file.
        /// </summary>
        public static readonly string ファイル_forRevitユーザーガイド_ファイル名 = "{0} ユーザーガイド.pdf";
        public static readonly string ファイル_forRevitモデリングガイド_ファイル名 = "{0}モデリングガイド.pdf";
        public static readonly string ファイル_ユーザーガイド_ファイル名 = "ユーザーガイド.pdf";

        // Log4Netの設定
        public static readonly string ファイル_Log4NetConfig_ファイル名 = "Log4net.Config.xml";
        #endregion
    }
}
