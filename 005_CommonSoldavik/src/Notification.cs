using System.Runtime;

namespace AlriDex.Common
{
    /// <summary>
    /// 通知を行う。
    /// </summary>
    public class Notification
    {
        /// <summary>
        /// 通知タイプを取得、設定する。
        /// </summary>
        /// <value>통지 타입.</value>
        public NotificationType Type { get; set; }

        /// <summary>
        /// ID
        /// </summary>
        public int? Id { get; set; }

        /// <summary>
        /// Level（数が大きいほどデバッグで出る可能性高い）
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// タイトルを取得、設定する。
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// メッセージを取得、設定する。
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }

        /// <summary>
        /// 置換用文字列
        /// </summary>
        public string C1Sum { get; set; }

        /// <summary>
        /// アイコン画像のファイルパスを取得、設定する。
        /// </summary>
        public string IconFilePath { get; set; }

        /// <summary>
        /// アイコン画像を取得、設定する。
        /// </summary>
        public object IconImage { get; set; }

        /// <summary>
        /// 文字色
        /// </summary>
        public string ForegroundColor { get; set; } = "Black";

        /// <summary>
        /// 背景色
        /// </summary>
        public string BackgroundColor { get; set; } = "Blue";

        /// <summary>
        /// タグ
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// ポップアップ通知用コンテンツ
        /// </summary>
        public object Content { get; set; }

        /// <summary>
        /// 進行状況設定
        /// </summary>
        public ProgressSettings Progress { get; set; }
    }
}
