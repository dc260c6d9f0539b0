/*
 * Holds the shared display strings as static readonly fields: message box titles, input box texts,
 * date and time patterns, error, status and license messages, and file names. Many values are
 * composite format strings with {0} and {1} placeholders that a caller fills with string.Format,
 * and several are built by joining earlier fields such as CRLF, CRLF2 and FAIL. Static field
 * initializers run in textual order, so a field must be declared below every field it is built
 * from. Being readonly rather than const, the values are fixed once the class is initialized but
 * are not compile-time constants, so they cannot serve as switch case labels or attribute
 * arguments.
 */
namespace AlriDex.Common
{
    /// <summary>
    /// 共通パラメータ
    /// </summary>
    public static class CommonParams
    {
        /// <summary>
        /// 情報
        /// </summary>
        public static readonly string メッセージ_タイトル_情報 = "情報";

        /// <summary>
        /// エラー
        /// </summary>
        public static readonly string メッセージ_タイトル_エラー = "エラー";

        /// <summary>
        /// 警告
        /// </summary>
        public static readonly string メッセージ_タイトル_警告 = "警告";

        /// <summary>
        /// 中止
        /// </summary>
        public static readonly string メッセージ_タイトル_中止 = "中止";

        /// <summary>
        /// デバッグテキスト
        /// </summary>
        public static readonly string メッセージ_タイトル_デバッグテキスト = "デバッグテキスト";

        // フォント
        public static readonly string メッセージ_フォント_MSゴシック = "ＭＳ ゴシック";

        /// <summary>
        /// 文字コード
        /// </summary>
        public static readonly string メッセージ_文字コード_Shift_JIS = "shift_jis";

        /// <summary>
        /// インプットボックス
        /// </summary>
        public static readonly string メッセージ_インプットボックス_タイトル = "インプットボックス";

        /// <summary>
        /// 値を入力してください。
        /// </summary>
        public static readonly string メッセージ_インプットボックス_テキスト = "値を入力してください。";

        /// <summary>
        /// OK
        /// </summary>
        public static readonly string メッセージ_インプットボックス_OK = "OK";

        /// <summary>
        /// キャンセル
        /// </summary>
        public static readonly string メッセージ_インプットボックス_キャンセル = "キャンセル";

        /// <summary>
        /// yyyy/MM/dd
        /// </summary>
        public static readonly string 表示形式_年月日 = "yyyy/MM/dd";

        /// <summary>
        /// yyyyMMdd
        /// </summary>
        public static readonly string 表示形式_年月日_yyyyMMdd = "yyyyMMdd";

        /// <summary>
        /// パラメータエラー
        /// </summary>
        public static readonly string エラー_パラメータエラー = "パラメータエラー";

        /// <summary>
        /// 連携データが作成できませんでした。
        /// </summary>
        public static readonly string エラー_連携データ作成失敗 = "連携データが作成できませんでした。";

        /// <summary>
        /// オンラインサポートページを表示できませんでした。
        /// </summary>
        public static readonly string エラー_オンラインサポート表示失敗 = "オンラインサポートページを表示できませんでした。";

        /// <summary>
        /// オンラインサポート
        /// </summary>
        public static readonly string エラー_オンラインサポート = "オンラインサポート";

        /// <summary>
        /// 改行用
        /// CRLF
        /// </summary>
        public static readonly string CRLF = "\r\n";

        /// <summary>
        /// 改行用2行
        /// CRLF2
        /// </summary>
        public static readonly string CRLF2 = CRLF + CRLF;

        /// <summary>
        /// Shared tail for the *_FAIL messages below. It must stay above them, because initializers
        /// run in order: a later declaration would leave FAIL null when they are built, and
        /// concatenating null adds nothing, so SAVE_FAIL would be only "の保存に".
        /// </summary>
        public static readonly string FAIL = "失敗しました。";
        /// <summary>
        /// Starts with the particle を, so it reads as the end of a sentence whose subject goes in
        /// front, e.g. "設定" + SAVE_SUCCESS gives "設定を保存しました。".
        /// </summary>
        public static readonly string SAVE_SUCCESS = "を保存しました。";
        /// <summary>
        /// Evaluates to "の保存に失敗しました。", with the subject again placed before it.
        /// </summary>
        public static readonly string SAVE_FAIL = "の保存に" + FAIL;
        /// <summary>
        /// Evaluates to "の読み込みに失敗しました。" by the same joining with FAIL.
        /// </summary>
        public static readonly string LOAD_FAIL = "の読み込みに" + FAIL;
        /// <summary>
        /// Success counterpart of APPEND_FAIL; like SAVE_SUCCESS it begins with を and needs a
        /// subject in front.
        /// </summary>
        public static readonly string APPEND_SUCCESS = "を追加しました。";
        /// <summary>
        /// Evaluates to "の追加に失敗しました。".
        /// </summary>
        public static readonly string APPEND_FAIL = "の追加に" + FAIL;
        /// <summary>
        /// Unlike the particle-led suffixes above, this value and the two below are complete
        /// sentence endings that need no joined prefix.
        /// </summary>
        public static readonly string NOT_FOUND = "見つかりませんでした。";
        public static readonly string INVALID_VALUE = "値が不正です。";
        public static readonly string STOP = "中止しました。";

        /// <summary>
        /// Evaluates to "\r\n\r\n場所:\r\n": the leading blank line separates the label from the text
        /// before it, and the trailing line break puts the appended location on its own line. It
        /// depends on CRLF and CRLF2 being declared above; the CommonParams. qualifier refers to
        /// the same fields as the bare names used elsewhere.
        /// </summary>
        public static readonly string 場所 = CommonParams.CRLF2 + "場所:" + CommonParams.CRLF;
        /// <summary>
        /// Same shape as 場所, giving "\r\n\r\n内容:\r\n" in front of the appended content.
        /// </summary>
        public static readonly string 内容 = CommonParams.CRLF2 + "内容:" + CommonParams.CRLF;

        #region ファイル関係
        //******************************************************************************
        //
        //  ファイル関係
        //
        //******************************************************************************

        /// <summary>
        /// Seacd標準版ファイル拡張子
        /// </summary>
        public static readonly string ファイル_Seacd標準版ファイル拡張子 = ".isscd";

        /// <summary>
        /// ファイルは、編集不可です。
        /// </summary>
        public static readonly string ファイル_エディション編集不可 = "'{0}' は、" + CRLF + "「{1}」で開くことができません。";

        /// <summary>
        /// ファイルオープンエラー
        /// </summary>
        public static readonly string ファイル_オープンエラー = "ファイル '{0}' は開けませんでした。" + CRLF2
                                                               + "■エラー原因" + CRLF
                                                                + "{1}";

        /// <summary>
        /// ■エラー原因
        /// </summary>
        public static readonly string ファイル_エラー原因 = "■エラー原因";

        /// <summary>
        /// ファイルがオープンされています。処理を中止します。
        /// </summary>
        public static readonly string ファイル_オープンエラー_中止 = "ファイルがオープンされています。" + CRLF
                                                                     + "処理を中止します。";

        /// <summary>
        /// ファイルを出力しました。
        /// </summary>
        public static readonly string ファイル_出力 = "ファイルを出力しました。";

        #endregion

        #region 最新版チェック
        /// <summary>
        /// 最新版のチェック
        /// </summary>
        public static readonly string 最新版チェック_タイトル = "最新版のチェック";
        /// <summary>
        /// 新しい更新プログラムはありません
        /// </summary>
        public static readonly string 最新版チェック_最新版無し = "新しい更新プログラムはありません";
        /// <summary>
        /// メンテナンス契約中ではありませんので、アップデートできません。
        /// </summary>
        public static readonly string 最新版チェック_メンテナンス契約期間外 = "メンテナンス契約中ではありませんので、アップデートできません。";
        /// <summary>
        /// ライセンス認証されていません。\nアップデートチェックは行えません。
        /// </summary>
        public static readonly string 最新版チェック_ライセンス認証無し = "ライセンス認証されていません。\nアップデートチェックは行えません。";
        #endregion

        #region ライセンス認証
        //******************************************************************************
        //
        //  ライセンス認証
        //
        //******************************************************************************

        /// <summary>
        /// ライセンスは認証されませんでした。
        /// </summary>
        public static readonly string ライセンス_認証失敗 = "ライセンスは認証されませんでした。";

        /// <summary>
        /// ◆原因
        /// </summary>
        public static readonly string ライセンス_原因 = CRLF2 + "◆原因" + CRLF;

        /// <summary>
        /// 保存は完了しましたが、ライセンスは認証されませんでした。\n終了します。
        /// </summary>
        public static readonly string ライセンス_保存完了後_認証失敗 = "保存は完了しましたが、ライセンスは認証されませんでした。" + CRLF
                                                                      + "終了します。";

        /// <summary>
        /// ライセンス認証の解除は行えませんでした。再試行しますか？
        /// </summary>
        public static readonly string ライセンス_認証解除_失敗 = "ライセンス認証の解除は行えませんでした。" + CRLF
                                                                + "再試行しますか？";

        /// <summary>
        /// 認証サーバーへの接続が復旧し、ライセンスは認証されました。
        /// </summary>
        public static readonly string ライセンス_認証サーバー復旧_認証完了 = "認証サーバーへの接続が復旧し、ライセンスは認証されました。";

        /// <summary>
        /// 認証サーバー接続障害により、ライセンスは認証されませんでした。\n認証サーバーへの接続が復旧するまで、通常使用可能にします。
        /// </summary>
        public static readonly string ライセンス_認証サーバー障害_仮認証 = "認証サーバー接続障害により、ライセンスは認証されませんでした。" + CRLF2
                                                       + "認証サーバーへの接続が復旧するまで、通常使用可能にします。";

        /// <summary>
        /// "\n◆仮認証期限\n"
        /// </summary>
        public static readonly string ライセンス_仮認証期限_タイトル = CRLF2 + "◆仮認証期限" + CRLF;

        /// <summary>
        /// Plain words for today and tomorrow, an alternative to a date written with the pattern
        /// two lines below.
        /// </summary>
        public static readonly string ライセンス_仮認証期限_本日 = "本日";
        public static readonly string ライセンス_仮認証期限_明日 = "明日";
        /// <summary>
        /// Same value as 表示形式_年月日 but a separate field, so changing one leaves the other as it is;
        /// MM and dd pad month and day to two digits, unlike the yyyy/M/d period pattern.
        /// </summary>
        public static readonly string ライセンス_仮認証期限_年月日_形式 = "yyyy/MM/dd";
        /// <summary>
        /// HH is the 24-hour clock padded to two digits, so 9:05 in the evening formats as "21:05".
        /// </summary>
        public static readonly string ライセンス_仮認証期限_時分_形式 = "HH:mm";
        /// <summary>
        /// The leading space lets the text follow a date or time directly; string.Format with 3
        /// gives " まで (残り 3時間)".
        /// </summary>
        public static readonly string ライセンス_仮認証期限_残り_時 = " まで (残り {0}時間)";
        /// <summary>
        /// Minutes-only form, e.g. string.Format with 45 gives " まで (残り 45分)".
        /// </summary>
        public static readonly string ライセンス_仮認証期限_残り_分 = " まで (残り {0}分)";
        /// <summary>
        /// Needs two arguments, hours then minutes: string.Format with 5 and 30 gives " まで (残り
        /// 5時間30分)"; passing only one argument makes string.Format throw a FormatException for {1}.
        /// </summary>
        public static readonly string ライセンス_仮認証期限_残り_時分 = " まで (残り {0}時間{1}分)";

        /// <summary>
        /// 他のプロセスがライセンス認証中です。
        /// </summary>
        public static readonly string ライセンス_他プロセス_認証中 = "他のプロセスがライセンス認証中です。";

        /// <summary>
        /// USBが認識されません
        /// </summary>
        public static readonly string ライセンス_USB_認識失敗 = "USBが認識されません";

        /// <summary>
        /// ライセンスIDが認識されません
        /// </summary>
        public static readonly string ライセンス_ライセンスID_認識失敗 = "ライセンスIDが認識されません";

        /// <summary>
        /// ライセンス種類: {0}
        /// </summary>
        public static readonly string ライセンス_種類 = "ライセンス種類: {0}";

        /// <summary>
        /// 不明
        /// </summary>
        public static readonly string ライセンス_種類_不明 = "不明";

        /// <summary>
        /// オンライン
        /// </summary>
        public static readonly string ライセンス_種類_オンライン = "オンライン";

        /// <summary>
        /// USB
        /// </summary>
        public static readonly string ライセンス_種類_USB = "USB";

        /// <summary>
        /// (社内版)
        /// </summary>
        public static readonly string ライセンス_種類_社内版 = " (社内版)";

        /// <summary>
        /// ライセンスID
        /// </summary>
        public static readonly string ライセンス_種類_ライセンスID = "ライセンスID";

        /// <summary>
        /// 無効
        /// </summary>
        public static readonly string ライセンス_状態_無効 = "無効";

        /// <summary>
        /// 有効 (仮認証)
        /// </summary>
        public static readonly string ライセンス_状態_有効_仮認証 = "有効 (仮認証)";

        /// <summary>
        /// 有効
        /// </summary>
        public static readonly string ライセンス_状態_有効 = "有効";

        /// <summary>
        /// "  (期間: {0}～{1})"
        /// </summary>
        public static readonly string ライセンス_状態_期間 = "  (期間: {0}～{1})";

        /// <summary>
        /// "yyyy/M/d"
        /// </summary>
        public static readonly string ライセンス_状態_期間_形式 = "yyyy/M/d";

        /// <summary>
        /// "ライセンス状況: {0}"
        /// </summary>
        public static readonly string ライセンス_状況 = "ライセンス状況: {0}";

        /// <summary>
        /// "残り{0}日 ({1}まで) "
        /// </summary>
        public static readonly string ライセンス_残り期間 = "残り{0}日 ({1}まで) ";

        /// <summary>
        /// Bare labels with no placeholders or line breaks, so they can be inserted into the {0}
        /// slots of the license messages above.
        /// </summary>
        public static readonly string ライセンス_体験版 = "体験版";
        public static readonly string ライセンス_サブスクリプション契約 = "サブスクリプション契約";

        /// <summary>
        /// The trailing space separates the label from whatever value is appended after it.
        /// </summary>
        public static readonly string ライセンス期間 = "ライセンス期間: ";
        #endregion

        #region バージョン情報
        //******************************************************************************
        //
        //  バージョン情報
        //
        //******************************************************************************
        /// <summary>
        /// 組織名: {0}
        /// </summary>
        public static readonly string バージョン情報_組織名 = "組織名: {0}";

        /// <summary>
        /// 名前: {0}
        /// </summary>
        public static readonly string バージョン情報_名前 = "名前: {0}";

        /// <summary>
        /// プロダクトキー: {0}
        /// </summary>
        public static readonly string バージョン情報_プロダクトキー = "プロダクトキー: {0}";
        #endregion

        #region メッセージ用共通文言
        /// <summary>
        /// [インストールエラー]
        /// </summary>
        public static readonly string マニュアル_インストールエラー_タイトル = "[インストールエラー]";

        /// <summary>
        /// マニュアルファイルがインストールされていません。
        /// </summary>
        public static readonly string マニュアル_インストールエラー_メッセージ = "マニュアルファイルがインストールされていません。" + CRLF
                                                                     + "{0}のアドオンモジュールの再インストールを行ってください。";

        /// <summary>
        /// オンラインサポートページ
        /// </summary>
        public static readonly string オンラインサポート_表示エラー_タイトル = "オンラインサポートページ";
        /// <summary>
        /// オンラインサポートページを表示できませんでした。
        /// </summary>
        public static readonly string オンラインサポート_表示エラー_メッセージ = "オンラインサポートページを表示できませんでした。";

        /// <summary>
        /// [インストールエラー]
        /// </summary>
        public static readonly string 操作マニュアル_インストールエラー_タイトル = "[インストールエラー]";

        /// <summary>
        /// 操作マニュアルがインストールされていません。
        /// </summary>
        public static readonly string 操作マニュアル_インストールエラー_メッセージ = "操作マニュアルがインストールされていません。" + CRLF
                                                                     + "{0}のアドオンモジュールの再インストールを行ってください。";

        /// <summary>
        /// {0} 操作マニュアル.pdf
        /// </summary>
        public static readonly string ファイル_forRevit操作マニュアル_ファイル名 = "{0} 操作マニュアル.pdf";

        /// <summary>
        /// SeACD 操作マニュアル.pdf
        /// </summary>
        public static readonly string ファイル_操作マニュアル_ファイル名 = "SeACD 操作マニュアル.pdf";


        /// <summary>
        /// ユーザーガイド ファイル名の定型句です
        /// {0} ユーザーガイド.pdf
        /// </summary>
        public static readonly string ファイル_forRevitユーザーガイド_ファイル名 = "{0} ユーザーガイド.pdf";

        /// <summary>
        /// ユーザーガイド.pdf
        /// </summary>
        public static readonly string ファイル_ユーザーガイド_ファイル名 = "ユーザーガイド.pdf";

        /// <summary>
        /// Log4Net Configファイル名
        /// </summary>
        public static readonly string ファイル_Log4NetConfig_ファイル名 = "Log4net.Config.xml";
        #endregion
    }
}
