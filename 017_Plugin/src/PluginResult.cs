/*
 * Outcome codes for plugin hooks; the base hooks return Succeeded, which is zero.
 */
namespace AlriDex.Common
{
    public enum PluginResult
    {
        Failed = -1,
        Succeeded = 0,
        Cancelled = 1,
        Through = 2,                    //何もせず通常の処理を続ける
        Cancel = 3,                     //処理を中止する
        FollowEachCommandBehavior = 4,  //各コマンドの動作に従う
    }
}
