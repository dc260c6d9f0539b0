using System;

namespace AlriDex.Geometory {
	/// <summary>
	/// Equals must accept any IPoint implementation, not only its own type.
	/// </summary>
	public interface IPoint : IEquatable<IPoint> {
		//
		// 概要:
		//     X 座標を取得します。
		//
		// 戻り値:
		//     X 座標を返します。
		decimal X { get; }

		//
		// 概要:
		//     Y 座標を取得します。
		//
		// 戻り値:
		//     Y 座標を返します。
		decimal Y { get; }

		// 概要:
		//     Z 座標を取得します。
		//
		// 戻り値:
		//     Z 座標を返します。
		decimal Z { get; }
	}
}
