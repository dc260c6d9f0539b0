using Autodesk.Revit.DB.Mechanical;
using Belnedex.Seacd.Model;

namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// 部屋とスペースの間でパラメータを受け渡す基底クラス
    /// </summary>
    public abstract class SpaceParameterDelegaterBase
    {
        /// <summary>
        /// 受け渡しが有効か判定
        /// </summary>
        /// <param name="projecct">Seacd文書</param>
        /// <returns>有効な場合true</returns>
        public abstract bool IsValid(Project projecct);

        /// <summary>
        /// スペースの値を部屋に設定
        /// </summary>
        /// <param name="projecct">Seacd文書</param>
        /// <param name="room">部屋</param>
        /// <param name="space">スペース</param>
        public abstract void SetToRoom(Project projecct, Room room, Space space);

        /// <summary>
        /// 部屋の値をスペースに設定
        /// </summary>
        /// <param name="projecct">Seacd文書</param>
        /// <param name="room">部屋</param>
        /// <param name="space">スペース</param>
        public abstract void SetToSpace(Project projecct, Room room, Space space);
    }
}
