// 代替 (stand-in): SEACD デスクトップ本体のツリー表示ノード基底クラス Belnedex.Seacd.ViewModel.TreeNodeBase。
using System.Collections.Generic;

namespace Belnedex.Seacd.ViewModel
{
    /// <summary>
    /// ツリーのノード
    /// </summary>
    public class TreeNodeBase : ViewModelBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">名前</param>
        public TreeNodeBase(string name)
        {
            Name = name;
        }

        /// <summary>名前</summary>
        public string Name { get; set; }

        /// <summary>子ノード</summary>
        public IList<TreeNodeBase> Children { get; } = new List<TreeNodeBase>();

        /// <summary>
        /// 子ノードを加える
        /// </summary>
        public void AddChild(TreeNodeBase child)
        {
            Children.Add(child);
        }

        /// <summary>子ノードがあるか否か</summary>
        public bool HaveChildren { get { return Children.Count > 0; } }

        /// <summary>展開しているか否か</summary>
        public bool IsExpanded { get; set; }

        /// <summary>選択しているか否か</summary>
        public virtual bool IsSelected { get; set; }
    }
}
