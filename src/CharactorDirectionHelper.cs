/*
 * Picks which of four sprite lists to animate from a movement step. It is built with the chained
 * setters; each CheckDirection call then records the facing and whether a side with no sprites
 * must be drawn by flipping the other side. GetCurrentAnimation returns the list for that facing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 移動方向に合わせて上下左右のスプライトを選ぶ.
/// 左右の片方しかない場合は反対側のスプライトを反転 (mirrored) して使う.
/// </summary>
public class CharactorDirectionHelper {

	enum Direction {
		Up,
		Down,
		Left,
		Right,
	}

	List<Sprite> up;
	List<Sprite> down;
	List<Sprite> left;
	List<Sprite> right;

	/// <summary> -1 ならアニメーションの間隔を変えない. </summary>
	public int animationFrame = -1;
	Direction direction = Direction.Down;
	public bool mirrored;

	public static CharactorDirectionHelper Builder() {
		return new CharactorDirectionHelper();
	}

	public CharactorDirectionHelper SetUpSprites(List<Sprite> sprites) {
		up = sprites;
		return this;
	}

	public CharactorDirectionHelper SetDownSprites(List<Sprite> sprites) {
		down = sprites;
		return this;
	}

	public CharactorDirectionHelper SetLeftSprites(List<Sprite> sprites) {
		left = sprites;
		return this;
	}

	public CharactorDirectionHelper SetRightSprites(List<Sprite> sprites) {
		right = sprites;
		return this;
	}

	public CharactorDirectionHelper SetAnimationFrame(int frame) {
		animationFrame = frame;
		return this;
	}

	/// <summary>
	/// from から to へ向かう方向を、移動量の大きい軸で決める.
	/// </summary>
	public void CheckDirection(Vector2 from, Vector2 to) {
		float dx = to.x - from.x;
		float dy = to.y - from.y;
		// Ties go to the vertical axis: a diagonal step such as (3,3) faces Up, and a zero step
		// (0,0) faces Down because dy > 0 fails.
		if (Math.Abs(dx) > Math.Abs(dy)) {
			direction = dx < 0 ? Direction.Left : Direction.Right;
		} else {
			direction = dy > 0 ? Direction.Up : Direction.Down;
		}
		// Tells the caller to flip what GetCurrentAnimation returns, since a null side falls back
		// to the opposite side's list; with both sides null it is still true, yet the list is
		// null.
		mirrored = (direction == Direction.Left && left == null) || (direction == Direction.Right && right == null);
	}

	public List<Sprite> GetCurrentAnimation() {
		switch (direction) {
		case Direction.Up: return up;
		case Direction.Left: return left ?? right;
		case Direction.Right: return right ?? left;
		default: return down;
		}
	}
}
