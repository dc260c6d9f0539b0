using System;

namespace AlriDex.Common
{
    /// <summary>
    /// Colours are held as colour names and default to black on blue. IconImage, Tag and Content
    /// are untyped, so whoever displays the notification must know their actual types. Id may be
    /// null. A smaller Level means a higher level, and 0 is the highest. Progress is null unless
    /// set.
    /// </summary>
    public class Notification
    {

        #region プロパティ

        /// <summary>
        /// 通知エリアページの前景色
        /// </summary>
        public string ForegroundColor { get; set; } = "Black";

        /// <summary>
        /// 通知エリアページの背景色
        /// </summary>
        public string BackgroundColor { get; set; } = "Blue";

        /// <summary>
        /// 通知タイプ
        /// </summary>
        public NotificationType Type { get; set; }

        /// <summary>
        /// 通知ページの識別ID
        /// </summary>
        public int? Id { get; set; }

        /// <summary>
        /// 通知ページのレベル
        /// 小さいほど高レベル、0は最高レベル
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 通知ページのタイトル
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 通知ページのメッセージ
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 通知ページの更新管理
        /// </summary>
        public string C1Sum { get; set; }

        /// <summary>
        /// 通知ページのアイコンのファイルパス
        /// </summary>
        public string IconFilePath { get; set; }

        /// <summary>
        /// 通知ページのアイコンのイメージ
        /// </summary>
        public object IconImage { get; set; }

        /// <summary>
        /// 通知ページのタグ
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// 通知エリア内のコントロール
        /// </summary>
        public object Content { get; set; }

        /// <summary>
        /// 通知ページ内のプログレスバー設定
        /// </summary>
        public ProgressSettings Progress { get; set; }

        #endregion
    }

    /// <summary>
    /// 通知ページ内のプログレスバー設定
    /// プログレスバーは1つのみ
    /// </summary>
    public class ProgressSettings
    {
        /// <summary>
        /// 表示を行わない予め用意しても良い
        /// </summary>
        public bool IsHidden { get; set; }

        /// <summary>
        /// 進歩率
        /// </summary>
        public int Rate { get; set; }

        /// <summary>
        /// 進歩メッセージ
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 不定形バーを使用するか
        /// </summary>
        public bool IsIndeterminate { get; set; }
    }
}
