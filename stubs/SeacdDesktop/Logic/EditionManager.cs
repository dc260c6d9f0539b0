// 代替 (stand-in): SEACD デスクトップ本体のエディション管理 Belnedex.Seacd.Logic.EditionManager。
// エディションは標準版だけで、室数の上限はない (上限の確認そのものは呼び出し側に残る)。
using Belnedex.Seacd.Model;

namespace Belnedex.Seacd.Logic
{
    /// <summary>
    /// エディション
    /// </summary>
    public enum EditionModes
    {
        /// <summary>標準版</summary>
        Standard,
    }

    /// <summary>
    /// エディション管理
    /// </summary>
    public static class EditionManager
    {
        /// <summary>
        /// エディションで扱える室数の上限を取得する
        /// </summary>
        public static int GetMaxRoomCount(EditionModes editionMode)
        {
            return int.MaxValue;
        }

        /// <summary>
        /// プロジェクトがエディションの上限内か否か
        /// </summary>
        public static bool ValidModelLimit(Project project, EditionModes editionMode)
        {
            return project.RoomContainer.Items.Count <= GetMaxRoomCount(editionMode);
        }

        /// <summary>
        /// エディションの表示名を取得する
        /// </summary>
        public static string GetEditionText(EditionModes editionMode)
        {
            return "標準版";
        }
    }
}
