/*
 * Holds the state of one board item: its kind, owning cell, bonus and bomb data, effect timers,
 * visuals, and teleport and slide history. Trash is encoded in negative kinds that GetTrashLevel
 * turns into a level.
 */
using System.Collections.Generic;
using Lime;
using Welnovo;

namespace Match
{
	public class Item
	{
		public Cell cell;
		public Direction clipDirection = Direction.Up;
		public Vector2 clippingPairOffset = Vector2.Zero;
		public Vector2 position;
		public int kind;
		// Used only in cases of special items dying to play marble collection sound
		public bool dyingCollectedMarble;
		public int blockerBombBasisItemKind;
		public int blockerBombProgress;
		public int blockerBombCollectedItems;
		public bool blockerBombBlast;
		public bool boltHit;
		public BonusType bonus;
		public bool autoDestroyBonus;
		public bool areaBombScoreCounted;
		public float clipping;
		public Direction clippingPairDirection;
		public int destroyTrashLevel = 1;
		public int extraMovesBombLevel = 3;
		public bool predefined;
		public float zoomInFactor = 1;
		public bool timeBonus;
		public int turnLimit;
		public int turnsLeft;
		public bool iceBomb;
		public bool hasKey;
		public float iceBombIcoRotation;
		public Widget bombFX;
		public float autoDestroyTimer;
		public Widget widget;
		public Widget keyVisual;
		public float bobEffectTimer;
		public float bobEffectAngle;
		public float shakeEffectTimer;
		public Vector2 shakeEffectForce;
		public float rotation;
		public float rotationSpeed;
		public float waveTimer;
		public float squatTime;
		public float matchHighlightTimer;
		public float bonusHighlightTimer;
		public bool dyingFlashBonus;
		public ParticleEmitter windEffect;
		public Vector2 velocity;
		public float cornerstoneVisualTimer;
		public List<IntVector2> teleports;
		public List<Cell>[] slideHistory;
		public bool spawnedByTeleport;

		/// <summary>
		/// Copies this item; the clone has no teleport list and this item keeps its own. Other
		/// reference fields stay shared.
		/// </summary>
		public Item Clone(Cell cell = null)
		{
			// MemberwiseClone keeps the cell reference, so the clone points at the original's cell
			// until a caller reassigns it. Cell.Clone does this through its Item setter.
			var clone = (Item)MemberwiseClone();
			clone.teleports = null;
			return clone;
		}

		/// <summary>
		/// An item is trash when its kind maps to a trash level above zero.
		/// </summary>
		public bool IsTrash => GetTrashLevel(kind) > 0;
		
		/// <summary>
		/// Kinds -13, -14 and -15 map to trash levels 1, 2 and 3; every other kind returns 0.
		/// </summary>
		public static int GetTrashLevel(int kind)
		{
			switch (kind)
			{
				case -13:
					return 1;
				case -14:
					return 2;
				case -15:
					return 3;
				default:
					return 0;
			}
		}
	}
}
