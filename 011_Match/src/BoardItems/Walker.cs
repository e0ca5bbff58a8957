/*
 * Tracks one walker's progress along a WalkerPath as an offset into the path's cell list, together
 * with animation and movement state. A half walker shares its path with exactly one peer and moves
 * toward it, which drives MoveDir, GetCell and StepsLeft.
 */
using System;
using Lime;

namespace Match.BoardItems
{
	public class Walker
	{
		public WalkerPath Parent;
		public int CurrentOffset = 0;
		public Widget Graphic;
		public Widget ChargeGfx;
		public string ChargeGfxCurrentAnimation;
		
		public int PendingSteps;
		public bool HaveFreeStep;
		public float MoveFrac;
		public Color4 TrackColor = Color4.White;
		public bool IsHalf = false;
		public bool WasEverHitByMatch;
		public bool HasArrived;

		public void ChargeGfxRunAnimation(string animation)
		{
			ChargeGfx.RunAnimation(animation);
			this.ChargeGfxCurrentAnimation = animation;
		}

		public Walker(WalkerPath parent)
		{
			Parent = parent;
		}

		public Walker(WalkerPath parent, Color4 trackColor)
		{
			Parent = parent;
			TrackColor = trackColor;
		}

		public bool IsMoving => MoveFrac > 0f;

		public bool InAnimation(string ani) => Graphic.DefaultAnimation.IsRunning && Graphic.CurrentAnimation == ani;

		public bool InAnimationPrefix(string ani) => Graphic.DefaultAnimation.IsRunning && Graphic.CurrentAnimation.StartsWith(ani);

		public bool InHitOrBlockedAnimation() => InAnimation("Hit") || InAnimationPrefix("CantMove");

		/// <summary>
		/// Cached once it is non-zero. With two walkers, a half walker heads +1 when its peer has
		/// the larger offset and -1 otherwise, so equal offsets give -1. With any other walker
		/// count it stays 0 and is recomputed on every read.
		/// </summary>
		int calculatedHalfMoveDir = 0;
		public int MoveDir {
			get {
				if (!IsHalf) {
					return 1;
				}
				if (calculatedHalfMoveDir == 0) {
					if (Parent.Walkers.Count != 2) {
						calculatedHalfMoveDir = 0;
					} else {
						var peer = Parent.Walkers[0] == this ? Parent.Walkers[1] : Parent.Walkers[0];
						calculatedHalfMoveDir = peer.CurrentOffset > CurrentOffset ? +1 : -1;
					}
				}
				return calculatedHalfMoveDir;
			}
		}

		/// <summary>
		/// When MoveDir is 0, every offset returns the current cell.
		/// </summary>
		public IntVector2 GetCell(int offset = 0) => Parent.Cells[CurrentOffset + offset * MoveDir];

		/// <summary>
		/// A full walker counts the cells left to the end; e.g. 6 cells at offset 2 leaves 3. Half
		/// walkers report their distance apart, or -1 without exactly two walkers.
		/// </summary>
		public int StepsLeft {
			get {
				if (!IsHalf) {
					return Parent.Cells.Count - CurrentOffset - 1;
				}
				if (Parent.Walkers.Count == 2) {
					return (Parent.Walkers[1].CurrentOffset - Parent.Walkers[0].CurrentOffset).Abs();
				} else {
					return -1;
				}
			}
		}

		/// <summary>
		/// True when the nearest horizontal change points toward smaller X. The previous cell is
		/// checked first, then the cells ahead, then cells further back; a path with no X change
		/// gives false.
		/// </summary>
		public bool IsFlipped {
			get {
				if (IsHalf) {
					return false;
				}
				var pos = GetCell();

				if (CurrentOffset > 0) {
					var prev = Parent.Cells[CurrentOffset - 1];
					if (prev.X < pos.X) {
						return false;
					}
					if (prev.X > pos.X) {
						return true;
					}
				}
				for (int i = CurrentOffset + 1; i < Parent.Cells.Count; ++i) {
					var next = Parent.Cells[i];
					if (next.X > pos.X) {
						return false;
					}
					if (next.X < pos.X) {
						return true;
					}
				}
				for (int i = CurrentOffset - 1; i >= 0; --i) {
					var prev = Parent.Cells[i];
					if (prev.X < pos.X) {
						return false;
					}
					if (prev.X > pos.X) {
						return true;
					}
				}
				return false;
			}
		}
	}
}
