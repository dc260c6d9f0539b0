/*
 * Indexes items by their bounding rectangles in an R-tree. Add descends from the root, at each
 * level choosing the child whose box grows least, and appends a leaf entry at the bottom. On the
 * way back up it splits any child that overflows, and when the root overflows it puts a new root
 * above the two halves. Query walks only the nodes whose boxes touch the search rectangle and
 * collects the items of the leaf entries it reaches. Leaf entries are nodes that hold an item and
 * have no children.
 */
using System.Collections.Generic;

namespace Belnedex.CadDrawing
{
  internal class RTree<TItem> where TItem : class
  {
		// フィールド
		private RTreeNode<TItem> _rootNode;

		// メソッド
		public RTree()
		{
			this._rootNode = null;
			//以上。
		}

		public void Clear()
		{
			this._rootNode = null;
			//以上。
		}

		internal int LimitChildNodeCount
		{
			get
			{
				return RTreeNode<TItem>._limitChildNodeCount;
			}
		}

		internal RTreeNode<TItem> RootNode
		{
			get
			{
				return this._rootNode;
			}
		}

		public void Add(RTreeBounds itemMbr, TItem item)
		{
			// ツリーがまだ作成されていない場合、最初のノードを作成する
			if(this._rootNode == null)
			{
				// ルートノードを作成し、ルートノードの子ノードとして新しいノードのアイテムを追加する
				this._rootNode = new RTreeNode<TItem>(itemMbr, null);
				// The first item gets a root with one leaf child, so the root always has at least
				// one child, which the Nodes[0] test in the private Add relies on.
				this._rootNode.Nodes.Add(new RTreeNode<TItem>(itemMbr, item));
				return;
			}
			// すでにツリーが作成されているので、新しいノードのアイテムを追加する
			this.Add(this._rootNode, itemMbr, item);
			// ルートノードが上限に達しているのならば、ここで2つのノードに分割する
			if(this._rootNode.IsOver())
			{
				RTreeNode<TItem> splitNode;
				// ルートノードを更新して、親ノードを生成して分割前のルートノードをその下に挿入する
				RTreeNode<TItem> newRootNode = new RTreeNode<TItem>(this._rootNode.Mbr, null);
				splitNode = this._rootNode.SplitNode();
				newRootNode.Nodes.Add(this._rootNode);
				newRootNode.Nodes.Add(splitNode);
				this._rootNode = newRootNode;
			}
			//以上です。
		}

		private void Add(RTreeNode<TItem> parentNode, RTreeBounds itemMbr, TItem item)
		{
			// 最終枝ではない場合、新しいノードと重なり面積の差が最も小さい分岐に対して再帰処理する
			if(parentNode.Nodes[0].Item == null)
			{
				RTreeNode<TItem> selectNode = null;
				double selectSubtraction = double.MaxValue;
				foreach(RTreeNode<TItem> node in parentNode.Nodes)
				{
					// 新しいアイテムを抱合した新しいツリーと現在のツリーとの重なり面積の差分を算出する
					double subtraction = node.ToMbr(itemMbr).AreaOfComp - itemMbr.AreaOfComp;
					// 差分が最小の場合、そのノードを覚えておく
					if((selectNode == null) || (subtraction < selectSubtraction) || ((subtraction == selectSubtraction) && (node.Mbr.AreaOfComp < selectNode.Mbr.AreaOfComp)))
					{
						selectNode = node;
						selectSubtraction = subtraction;
					}
				}
				// 差分が最小のノードに対して再帰処理
				this.Add(selectNode, itemMbr, item);
				parentNode.OrMbr(itemMbr);
				// 選択されたノードがあふれたら、分割処理する
				if(selectNode.IsOver())
				{
					// The split-off half becomes a sibling in this node, which may make this node
					// overflow in turn; its caller checks that.
					parentNode.Nodes.Add(selectNode.SplitNode());
				}
			}else
			{
				// 最終枝である場合、親ノードに新しいノードを追加する
				parentNode.Nodes.Add(new RTreeNode<TItem>(itemMbr, item));
				parentNode.OrMbr(itemMbr);
			}
			//以上です。
		}

		public List<TItem> Query(RTreeBounds rect)
		{
			// 返信用コレクションを宣言する
			List<TItem> Items = new List<TItem>();
			// ルートノードから再帰処理する
			if(this._rootNode != null)
			{
				this.Query(this._rootNode, rect, Items);
			}
			// 処理終了
			return Items;
		}

		private void Query(RTreeNode<TItem> node, RTreeBounds rect, List<TItem> queryItems)
		{
			// 指定された範囲に接しているノードをコレクションに追加する（下層処理の場合は再帰処理する）
			if(node.Mbr.IsContact(rect))
			{
				// 子ノードがない場合、配列に追加する
				if(node.Nodes.Count == 0)
				{
					// Only leaf entries have no children, so only real items are collected.
					queryItems.Add(node.Item);
					return;
				}
				// 子ノードがあるので、再帰処理する
				int lastChildNodeIndex = node.Nodes.Count - 1;
				for(int childNodeIndex = 0; childNodeIndex <= lastChildNodeIndex; childNodeIndex++)
				{
					this.Query(node.Nodes[childNodeIndex], rect, queryItems);
				}
			}
			//以上
		}
	}
}
