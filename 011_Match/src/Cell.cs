/*
 * Holds the state of one board position: the item it contains, an integer blocker code in blocked,
 * and many timers and flags for individual mechanics. Derived properties read blocked by ranges:
 * 1–3 are obstacle stickers, 4–6 regenerating stickers, 7–9 ice, 11–15 baking molds, and -1 and -4
 * chains. Cells can be threaded onto an intrusive doubly linked list through ListPrev and
 * ListNext, whose head refers back to itself. Clone copies every field shallowly, then replaces
 * the item with Item.Clone() attached to the clone.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Lime;
using Match.BoardItems;
using Match.Source.Game;

namespace Match
{
	[DebuggerDisplay("{" + nameof(DebuggerDisplay) + ",nq}")]
	public class Cell
	{
		public BakingMold BakingMold;
		public Widget BakingMoldVisual;

		Item item;
		public Item Item
		{
			get => item;
			// Assigning a non-null item also sets that item's cell to this cell, so the item and
			// its cell refer to each other.
			set
			{
				item = value;
				if (item != null)
				{
					item.cell = this;
				}
			}
		}

		public Vector2 ConveyorOffset = new Vector2(0, 0);
		public Vector2 ConveyorScaleModifier = new Vector2(1,1);

		public Cell Clone()
		{
			// MemberwiseClone copies references, so without the next step the clone and the
			// original would share one Item object.
			var clone = (Cell)MemberwiseClone();
			if (Item != null)
			{
				clone.Item = Item.Clone();
				clone.Item.cell = clone;
			}
			return clone;
		}

		public CellState state;
		public bool spawner;
		public ItemKind previousSpawn1;
		public ItemKind previousSpawn2;
		public bool swapTarget;

		public Lime.IntVector2 direction;
		public float timer;

		public int blocked;
		public int blockedHitCount;
		public int originallyBlocked;
		public int armour;
		public bool cornerstoneTarget;
		public bool cornerstoneSpawner;
		public float lockedFromFallingTimer;
		public int lockedFromFallingCounter;
		public float autoBreakTimer;
		public BreakType autoBreakAttribute;

		public int blockedByTornado;
		public int regenerateCount = 2;
		public int wallIndex = -1;

		public Lime.IntVector2 teleportTarget = Board.InvalidCell;
		public Lime.IntVector2 teleportSource = Board.InvalidCell;
		public Widget teleportVisual;
		public bool teleportSpawner;
		public bool teleportaionInProgress;

		public bool flag;

		public Widget blockedVisual;
		public Widget iceVisual;
		public Widget lockVisual;
		public Widget generatorVisual;

		public int lockState = 0;
		public int incomingKeys = 0;
		public int iceVisualState = 0;

		public bool matchProcessing;
		public bool unremovableBlocker;
		public Vector2 flyingOffset;

		public bool isSqueezed;
		public bool reservedForShuffle;
		public float spiralDyingSpeed;

		public bool stickerRegenerating;

		public int sideFall;

		public int TeleportFlag;

		public int FallRow;

		public float LockOpeningTimer;
		public float GravityWaveTimer;
		public bool GravityVisible;

		public bool HasCarpet;
		public Conveyor Conveyor;

		public float GeneratorTimer;
		public bool IsTargeted;
		public bool IsTargetedByKiteGenerator;
		public bool IsWater;
		public Direction WaterSplashDirection;
		public bool IsKiteGeneratorTarget;
		public bool AutoBreakWithCarpet;
		public float iceCubeAppearDelay = 0.0f;

		/// <summary>
		/// A mold starts with blocked equal to originallyBlocked, which makes it full.
		/// </summary>
		public bool IsBakingMold => blocked == 11 || blocked == 12 || blocked == 13 || blocked == 14 || blocked == 15;
		public bool IsBakingMoldFull => IsBakingMold && blocked == originallyBlocked;
		/// <summary>
		/// Yields -1 for any non-mold cell; for example, originallyBlocked 15 with blocked 13 gives
		/// 2.
		/// </summary>
		public int BakingMoldHealth => IsBakingMold ? originallyBlocked - blocked : -1;

		public bool MatchAroundRequestForBreakHorz;
		public bool MatchAroundRequestForBreakVert;
		public bool MatchAroundHorzBroken;
		public bool MatchAroundVertBroken;
		public MatchAroundItem MatchAroundItem;
		public HiddenObject HiddenObject;


		public Direction currentFallSource = Direction.Up;
		public bool allowToSwap = true;
		public Dictionary<ItemKind, int> SpawnWeights;
		
		public SpawnOrder SpawnOrder;

		public Direction FallDirection = Direction.Down;
		public Directions FallSources = Directions.Up;
		public Diagonals LeftSlideSources = Diagonals.RightTop;
		public Diagonals RightSlideSources = Diagonals.LeftTop;

		public bool IsSpawnInversed { get; internal set; }
		
		public bool IsBoosterSpawnForbidden { get; internal set; }

		public bool IsCornerstoneTargetInversed { get; internal set; }

		public bool IsMatchAround => MatchAroundItem != null;
		public bool IsKiteGenerator => Item?.kind == ItemKind.KiteGenerator;

		public bool IsIce => 7 <= blocked && blocked <= 9;
		public bool IsGenerator => item != null && item.kind == ItemKind.Generator;

		public float ScaleUnderLock = 1.0f;

		public bool BlockedByChain => GetChainLevel() >= 0;
		public bool BlockedByLock => lockState > 0 || LockOpeningTimer > 0;
		public bool BlockedByLocksChainsGummy => BlockedByLock || BlockedByChain || IsIce;
		public BonusType AbilityBonus => Item?.bonus ?? BonusType.None;

		public bool isLockedByLongboard;

		string DebuggerDisplay => $"Pos: [{Position}], State: {state}, Item: {item?.kind.ToString() ?? "null"}";

		public void AutoBreak(float time)
		{
			// Keeps the earliest pending break: a timer of 0.5 given 0.2 becomes 0.2, and given
			// 1.0 it stays 0.5. A timer of zero or below is overwritten with time.
			if (autoBreakTimer > 0)
			{
				autoBreakTimer = Mathf.Min(autoBreakTimer, time);
			}
			else
			{
				autoBreakTimer = time;
			}
		}

		/// <summary>
		/// The board breaks the cell on its next update, with the given attribute.
		/// </summary>
		public void Break(BreakType type)
		{
			autoBreakAttribute = type;
			// float.Epsilon is the smallest positive float, so AutoBreak's minimum replaces any
			// longer pending timer.
			AutoBreak(float.Epsilon);
		}

		/// <summary>
		/// Acts on the cell passed in, not on this one; codes outside 7–9 are left unchanged.
		/// </summary>
		public void RemoveIceCube(Cell cell)
		{
			if (cell.IsIce) {
				cell.blocked = Board.None;
			}
		}

		public int CarpetCenterTextureNumber = -1;

		public Cell ListPrev;
		public Cell ListNext;
		public IntVector2 Position;

		public int GetChainLevel()
		{
			// Code -4 gives level 1 and -1 gives level 0. Every other code gives -1, which
			// BlockedByChain reads as no chain.
			switch (blocked)
			{
				case -4: return 1;
				case -1: return 0;
				default: return -1;
			}
		}

		/// <summary>
		/// A full baking mold with no item and no armour counts as empty. A match-around cell
		/// counts as empty only after both its horizontal and vertical parts are broken.
		/// </summary>
		public bool IsEmpty => (blocked == 0 || IsBakingMoldFull) && item == null && armour == 0
				&& (!IsBakingMold || IsBakingMoldFull) && !(IsMatchAround && !(MatchAroundHorzBroken && MatchAroundVertBroken));



        public bool IsSticker => IsObstacle || IsRegeneratingSticker;
		public bool IsObstacle => 1 <= blocked && blocked <= 3;
		public bool IsRegeneratingSticker => 4 <= blocked && blocked <= 6;

		/// <summary>
		/// Pushes this cell onto the front of the list. The head's ListPrev points to itself, so
		/// every member has a non-null ListPrev and IsInList holds for it.
		/// </summary>
		public void AddToList(ref Cell head)
		{
			if (head != null)
			{
				head.ListPrev = this;
			}
			ListNext = head;
			ListPrev = this;
			head = this;
		}

		public void RemoveFromList(ref Cell head)
		{
			// The cell must already be in the list that head starts; a cell that is not the head
			// is unlinked through its ListPrev.
			if (head == this)
			{
				head = ListNext;
				if (head != null)
				{
					// The new head takes over the self-reference that marks the front of the list.
					head.ListPrev = head;
				}
			}
			else
			{
				ListPrev.ListNext = ListNext;
				if (ListNext != null)
				{
					ListNext.ListPrev = ListPrev;
				}
			}
			// Clearing both links makes IsInList false again.
			ListPrev = null;
			ListNext = null;
		}

		public bool IsInList => ListPrev != null;

		public void LockFromFalling(float time)
		{
			// Only ever lengthens the lock: a timer of 0.3 given 0.1 stays 0.3.
			lockedFromFallingTimer = Mathf.Max(lockedFromFallingTimer, time);
		}

		public int GetBlockerHitPoints()
		{
			switch (blocked)
			{
				case 0:
					return 0;
				case -2:
				case -1:
				case 1:
				case 4:
				case 7:
				case 10:
				case 16:
				case 17:
					return 1;
				case -4:
				case 2:
				case 5:
				case 8:
					return 2;
				case 3:
				case 6:
				case 9:
					return 3;
				case 11:
				case 12:
				case 13:
				case 14:
				case 15:
					// Health of a mold, capped at 4: originallyBlocked 15 with blocked 12 gives 3,
					// and a full mold gives 0.
					return Mathf.Clamp(originallyBlocked - blocked, 0, 4);
				default:
					// Unlisted codes are treated as having no hit points.
					return 0;
			}
		}
	}
}
