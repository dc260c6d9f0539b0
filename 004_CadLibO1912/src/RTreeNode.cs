/*
 * One node of the R-tree: either a leaf entry holding an item and no children, or an inner node
 * holding children and the box covering them. A node overflows once it has more than 16 children.
 * SplitNode then divides the children between the node and a new sibling, starting from the most
 * wasteful pair and placing each remaining child where it costs least.
 */
using System.Collections.Generic;

namespace Belnedex.CadDrawing
{
  internal class RTreeNode<TItem> where TItem : class
  {
		// フィールド
		public const int _limitChildNodeCount = 16;
		public RTreeBounds Mbr;
		public readonly List<RTreeNode<TItem>> Nodes;
		public readonly TItem Item;

		// メソッド
		public RTreeNode(RTreeBounds mbr, TItem item)
		{
			// The defaults here are replaced by the arguments straight after.
			this.Mbr = new RTreeBounds();
			this.Nodes = new List<RTreeNode<TItem>>();
			this.Item = null;
			this.Mbr = mbr;
			this.Item = item;
			//以上です。
		}

		public bool IsOver()
		{
			// はみ出ていない場合
			if(this.Nodes.Count <= _limitChildNodeCount)
			{
				return false;
			}
			// はみ出ている場合
			return true;
		}

		public RTreeNode<TItem> SplitNode()
		{
			// ２個の最も離れているノードを検索し、
			// そのうちの１つがコンストラクタされていたノードに格納されるまで，
			// 順にノードを探し出す。
			// このとき効率のよいノードの組み合わせを
			// 優先的に見出すよう注意して探してゆく。

			// 移動対象バッファを作り、現在のノード数を設定する。
			List<RTreeNode<TItem>> targetNodes = new List<RTreeNode<TItem>>(this.Nodes);

			// ２個のノードを選び出す。
			RTreeNode<TItem> node1 = null;
			RTreeNode<TItem> node2 = null;
			double maxSubtraction = double.MinValue;
			for(int nodeIndex1 = 0; nodeIndex1 <= targetNodes.Count - 2; nodeIndex1++)
			{
				// 全ての組み合わせを検証する
				for(int nodeIndex2 = nodeIndex1+1; nodeIndex2 <= targetNodes.Count - 1; nodeIndex2++)
				{
					// 面積差を算出する
					double subtraction = targetNodes[nodeIndex1].ToMbr(targetNodes[nodeIndex2].Mbr).AreaOfComp -
							   							 targetNodes[nodeIndex1].Mbr.AreaOfComp -
							   							 targetNodes[nodeIndex2].Mbr.AreaOfComp;
					// もっとも面積差が最大だったノードを覚えておく
					if(node1 == null || subtraction > maxSubtraction)
					{
						node1 = targetNodes[nodeIndex1];
						node2 = targetNodes[nodeIndex2];
						maxSubtraction = subtraction;
					}
				}
			}
			// 自身に新しい許容領域を設定する
			this.Mbr = node1.Mbr;
			// 作業用のノードコレクションをクリアする
			this.Nodes.Clear();
			// 選ばれた一方のノードを自身に移動する
			this.Nodes.Add(node1);
			// 新しいノードを作成し、残りのうちのもう１つのノードを移動する
			RTreeNode<TItem> newNode = new RTreeNode<TItem>(node2.Mbr, null);
			newNode.Nodes.Add(node2);
			targetNodes.Remove(node1);
			targetNodes.Remove(node2);

			// コンストラクタされていた自身と新しいノードに新たにノードを移していくが、
			// 許容個数を越えないように制限する。
			// そのとき、効率のよいノード組み合わせを優先的に見出すこと。
			for(;;)
			{
				// 自身の許容領域を拡張するノードを検索する
				RTreeNode<TItem> nodeForSelfMbrExpansion = null;
				double selfExpansion = double.MaxValue;
				// 新しいノードの許容領域を拡張するノードを検索する
				RTreeNode<TItem> nodeForNewMbrExpansion = null;
				double newExpansion = double.MaxValue;
				// 拡張面積が最も小さいノードを検索する
				foreach(RTreeNode<TItem> node in targetNodes)
				{
					// 自身の許容領域を拡張した場合の拡張面積を調べる
					double expansion = this.ToMbr(node.Mbr).AreaOfComp - this.Mbr.AreaOfComp - node.Mbr.AreaOfComp;
					// もっとも拡張面積が小さかったノードを覚えておく
					if(nodeForSelfMbrExpansion == null || expansion < selfExpansion)
					{
						nodeForSelfMbrExpansion = node;
						selfExpansion = expansion;
					}
					// 新しいノードの許容領域を拡張した場合の拡張面積を調べる
					expansion = newNode.ToMbr(node.Mbr).AreaOfComp - newNode.Mbr.AreaOfComp - node.Mbr.AreaOfComp;
					// もっとも拡張面積が小さかったノードを覚えておく
					if(nodeForNewMbrExpansion == null || expansion < newExpansion)
					{
						nodeForNewMbrExpansion = node;
						newExpansion = expansion;
					}
				}
				// 拡張面積の小さい方を選ぶ
				if(selfExpansion <= newExpansion)
				{
					// 拡張面積が小さかった自身にノードを移動する
					this.Nodes.Add(nodeForSelfMbrExpansion);
					this.OrMbr(nodeForSelfMbrExpansion.Mbr);
					targetNodes.Remove(nodeForSelfMbrExpansion);
					// 自身に許容個数まで入れたら、残りのノードを新しいノードに移動する
					if(this.Nodes.Count >= _limitChildNodeCount - 7)
					{
						foreach(RTreeNode<TItem> node in targetNodes)
						{
							newNode.Nodes.Add(node);
							newNode.OrMbr(node.Mbr);
						}
						break;
					}
				}else
				{
					// 拡張面積が小さかった新しいノードにノードを移動する
					newNode.Nodes.Add(nodeForNewMbrExpansion);
					newNode.OrMbr(nodeForNewMbrExpansion.Mbr);
					targetNodes.Remove(nodeForNewMbrExpansion);
					// 新しいノードに許容個数まで入れたら、残りのノードを自身に移動する
					if(newNode.Nodes.Count >= _limitChildNodeCount - 7)
					{
						foreach(RTreeNode<TItem> node in targetNodes)
						{
							this.Nodes.Add(node);
							this.OrMbr(node.Mbr);
						}
						break;
					}
				}
			}
			// 終了
			return newNode;
		}

		public void OrMbr(RTreeBounds otherMbr)
		{
			// Mbr is a mutable field of struct type, not a property, so Or changes this node's box
			// in place.
			this.Mbr.Or(otherMbr);
		}

		public RTreeBounds ToMbr(RTreeBounds otherMbr)
		{
			// 新しい許容領域を作成する
			RTreeBounds newMbr = new RTreeBounds(this.Mbr);
			// otherMbrを加える
			newMbr.Or(otherMbr);
			// 終了
			return newMbr;
		}

  	public override string ToString()
  	{
			// Inner nodes show their box and cached area; leaf entries show their box and item.
			return (this.Mbr.ToString() + ": " + ((this.Item == null) ? "MbrValue=" + this.Mbr.AreaOfComp.ToString() : "[" + this.Item.ToString() + "]"));
  	}
  }

}
