using System;
using System.Collections.Generic;

namespace Belnedex.CommonEntity
{
    /// <summary>
    /// エンティティの選択などを通知するイベント引数
    /// </summary>
    public class EntityEventArgs : EventArgs
    {
        /// <summary>
        /// 対象のエンティティ一覧
        /// </summary>
        public List<EntityBase> EntityList { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="entityList">対象のエンティティ一覧</param>
        public EntityEventArgs(List<EntityBase> entityList)
        {
            this.EntityList = entityList;
        }
    }
}
