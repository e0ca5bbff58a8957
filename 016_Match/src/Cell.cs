/*
 * Holds the mutable state of one board cell: its item, blocker codes, fall and slide directions,
 * and lock, ice and teleport data with their visuals. Cells also link into intrusive doubly linked
 * lists through ListPrev and ListNext. A head cell points ListPrev at itself, so IsInList can
 * simply test for null.
 */
using System.Linq;
using Lime;
using Welnovo;

namespace Match
{
	public class Cell
	{
		Item item;
		/// <summary>
		/// Setting a non-null item also points the item back at this cell; setting null leaves the
		/// old item's back link as it was.
		/// </summary>
		public Item Item
		{
			get => item;
			set
			{
				item = value;
				if (item != null)
					item.cell = this;
			}
		}
		public CellState state;
		public int sideFall;
		public Direction FallDirection = Direction.Down;
		public Directions FallSources = Directions.Up;
		public Diagonals LeftSlideSources = Diagonals.RightTop;
		public Diagonals RightSlideSources = Diagonals.LeftTop;
		public bool spawner;
		public int previousSpawn1;
		public int previousSpawn2;
		public bool swapTarget;
		public Vector2 flyingOffset;
		public IntVector2 direction;
		public Direction currentFallSource = Direction.Up;
		public bool allowToSwap = true;
		public float timer;
		public int blocked;
		public int blockedHitCount;
		public int originallyBlocked;
		public int armour;
		public bool cornerstoneTarget;
		public bool cornerstoneSpawner;
		public float lockedFromFallingTimer;
		public float autoBreakTimer;
		public BreakType autoBreakAttribute;
		public int blockedByTornado;
		public Widget teleportVisual;
		public bool teleportSpawner;
		public bool flag;
		public Widget blockedVisual;
		public Widget iceVisual;
		public Widget lockVisual;
		public int lockState;
		public int incomingKeys;
		public float ScaleUnderLock = 1;
		public int iceVisualState;
		public bool MatchAroundRequestForBreakHorz;
		public bool MatchAroundRequestForBreakVert;
		public bool MatchAroundHorzBroken;
		public bool MatchAroundVertBroken;
		public MatchAroundItem MatchAroundItem;
		public HiddenObject HiddenObject;
		public bool matchProcessing;
		public bool isLockedByLongboard;
		public bool unremovableBlocker;
		public bool isSqueezed;
		public int wallIndex = -1;
		public bool reservedForShuffle;
		public float spiralDyingSpeed;
		public int regenerateCount = 2;
		public bool stickerRegenerating;
		public float iceCubeAppearDelay;
		public IntVector2 teleportTarget = Board.InvalidCell;
		public IntVector2 teleportSource = Board.InvalidCell;

		public Cell ListPrev;
		public Cell ListNext;
		public IntVector2 Position;

		public int TeleportFlag;
		public int FallRow;

		public float LockOpeningTimer;

		/// <summary>
		/// Shallow copy whose item is cloned and relinked to the copy. Visuals, HiddenObject,
		/// MatchAroundItem and the list links are copied as references.
		/// </summary>
		public Cell Clone()
		{
			Cell cell = (Cell)MemberwiseClone();
			if (Item != null)
			{
				cell.Item = Item.Clone();
				cell.Item.cell = cell;
			}
			return cell;
		}

		public bool IsMatchAround => MatchAroundItem != null;
		/// <summary>
		/// In the blocked codes, 7 to 9 are ice and 1 to 6 are stickers, of which 4 to 6
		/// regenerate.
		/// </summary>
		public bool IsIce => blocked >= 7 && blocked <= 9;

		public bool BlockedByChain => GetChainLevel() >= 0;
		
		/// <summary>
		/// A lock keeps blocking while its opening timer runs, even after lockState has dropped to
		/// 0.
		/// </summary>
		public bool BlockedByLock => lockState > 0 || LockOpeningTimer > 0;


		// If cell already has autoBreakTimer - decrease it to given time and then destroy after timer
		// If cell has autoBreakTimer=0 - just set new time for destroing
		public void AutoBreak(float time)
		{
			if (autoBreakTimer > 0)
				autoBreakTimer = Mathf.Min(autoBreakTimer, time);
			else
				autoBreakTimer = time;
		}

		/// <summary>
		/// Maps blocked to a chain level: -4 gives 1 and -1 gives 0. Anything else gives -1,
		/// meaning no chain.
		/// </summary>
		public int GetChainLevel()
		{
			if (blocked == -4)
				return 1;
			if (blocked == -1)
				return 0;
			return -1;
		}

		public bool IsSticker => (blocked >= 4 && blocked <= 6) || (blocked >= 1 && blocked <= 3);
		
		public bool IsRegeneratingSticker => blocked >= 4 && blocked <= 6;

		/// <summary>
		/// Pushes this cell onto the front of the list and makes it the head.
		/// </summary>
		public void AddToList(ref Cell head)
		{
			if (head != null)
				head.ListPrev = this;
			ListNext = head;
			ListPrev = this;
			head = this;
		}

		/// <summary>
		/// The cell must be in the list that head starts, since a non-head cell with a null
		/// ListPrev would throw. Both links are cleared afterwards, so IsInList turns false.
		/// </summary>
		public void RemoveFromList(ref Cell head)
		{
			if (head == this)
			{
				head = ListNext;
				if (head != null)
					head.ListPrev = head;
			}
			else
			{
				ListPrev.ListNext = ListNext;
				if (ListNext != null)
					ListNext.ListPrev = ListPrev;
			}
			ListPrev = null;
			ListNext = null;
		}

		public bool IsInList => ListPrev != null;
	}
}
