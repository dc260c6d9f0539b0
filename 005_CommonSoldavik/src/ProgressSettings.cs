using System.Runtime;

namespace AlriDex.Common
{
    /// <summary>
    /// 進行状況の設定。
    /// </summary>
    public class ProgressSettings
    {
        /// <summary>
        /// 進行状況通知ポップアップの非表示
        /// </summary>
        public bool IsHidden { get; set; }

        /// <summary>
        /// 進行率％(0~100)
        /// </summary>
        public int Rate { get; set; }

        /// <summary>
        /// 文言
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 不確定な進行率の進行状況バー
        /// </summary>
        public bool IsIndeterminate { get; set; }
    }
}
