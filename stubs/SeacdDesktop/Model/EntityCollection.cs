// 代替 (stand-in): SEACD デスクトップ本体のモデルが使う Uid をキーとするエンティティの集合。
using System;
using System.Collections.ObjectModel;
using Belnedex.CommonEntity;

namespace Belnedex.Seacd.Model
{
    /// <summary>
    /// Uid をキーとするエンティティの集合 (追加した要素をプロジェクトに結び付ける)
    /// </summary>
    /// <typeparam name="T">要素の型</typeparam>
    public class EntityCollection<T> : KeyedCollection<Guid, T> where T : ProjectEntity
    {
        /// <summary>属するプロジェクト</summary>
        internal Project Owner { get; private set; }

        /// <summary>
        /// キーで要素を取得する (無ければ null)
        /// </summary>
        /// <param name="uid">Uid</param>
        public T TryItem(Guid uid)
        {
            return Contains(uid) ? this[uid] : null;
        }

        /// <summary>
        /// プロジェクトに結び付ける
        /// </summary>
        internal void Attach(Project owner)
        {
            Owner = owner;
            foreach (var item in this) item.Attach(owner);
        }

        /// <inheritdoc/>
        protected override Guid GetKeyForItem(T item)
        {
            return item.Uid;
        }

        /// <inheritdoc/>
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            item.Attach(Owner);
        }

        /// <inheritdoc/>
        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);
            item.Attach(Owner);
        }
    }

    /// <summary>
    /// プロジェクトに属するエンティティ
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class ProjectEntity : EntityUidBase
    {
        /// <summary>属するプロジェクト (保存しない)</summary>
        internal Project Project { get; private set; }

        /// <summary>
        /// プロジェクトに結び付ける
        /// </summary>
        internal virtual void Attach(Project project)
        {
            Project = project;
        }
    }
}
