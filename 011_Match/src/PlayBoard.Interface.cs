/*
 * Item holds the mutable state of one board piece: its cell and position, kind, bomb and bonus
 * state, turn counters, animation timers and the widgets that draw it. IsTrash and IsMarble are
 * derived from kind on each read rather than stored. Clone makes a shallow copy, GetIsMarble and
 * GetTrashLevel classify any ItemKind, and Dump writes one "name: value" line per listed field for
 * diagnostics.
 */
using System.Diagnostics;
using System;
using System.Linq;
using System.Collections.Generic;
using Lime;
using Match.BoardItems;
using static Match.Cell;
using Match;

namespace Match
{
	/// <summary>
	/// The debugger shows the DebuggerDisplay text, built from the cell's position and state and
	/// the kind, and nq drops the surrounding quotes.
	/// </summary>
	[DebuggerDisplay("{DebuggerDisplay,nq}")]
	public class Item
	{
		/// <summary>
		/// Dump reads this through ?., so an item without a cell still dumps, with empty values in
		/// that line.
		/// </summary>
		public Cell cell;
		public Vector2 position;
		public ItemKind kind;
		public bool dyingCollectedMarble;
		public ItemKind blockerBombBasisItemKind;
		public int blockerBombProgress;
		public int blockerBombCollectedItems;
		public bool blockerBombBlast;
		public bool boltHit;
		public BonusType bonus;
		public bool autoDestroyBonus;
		public bool areaBombScoreCounted;
		public int areaBombExplosionCount;
		public float clipping;
		public Direction clipDirection = Direction.Up;
		public Vector2 clippingPairOffset = Vector2.Zero;
		public Direction clippingPairDirection;
		public bool ShouldMoveBlockerBombToUnclippedContainer;
		public bool predefined;
		public bool timeBonus;
		public int turnLimit;
		public int turnsLeft;
		public bool iceBomb;
		public bool hasKey;
		public float iceBombIcoRotation;
		/// <summary>
		/// Dump prints this and the other widget references through ?., so an unset one shows an
		/// empty value.
		/// </summary>
		public Widget bombFX;
		public float autoDestroyTimer;
		public Widget widget;
		public Widget keyVisual;
		public Widget decorativeItemVisual;
		public Widget WaterSplashVisual;
		public Widget decorativeLiteItemVisual;
		public Widget ticketManiaItemVisual;
		public bool hasSurpriseReward;
		public Widget surpriseRewardVisual;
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
		/// <summary>
		/// Starts at Board.InvalidCell rather than the zero vector, so an unset preset can be told
		/// apart from a real cell.
		/// </summary>
		public IntVector2 PresetPosition = Board.InvalidCell;
		public float cornerstoneVisualTimer;
		public float zoomInFactor = 1.0f;
		public int destroyTrashLevel = 1;
		public int extraMovesBombLevel = 3;
		public List<IntVector2> teleports;
		public List<Cell>[] slideHistory;
		public bool spawnedByTeleport;
		public bool reservedBySpawnableBonus;
		/// <summary>
		/// Computed from kind on each read: it is true for Trash1, Trash2 and Trash3, whose levels
		/// are 1 to 3, and false for every other kind.
		/// </summary>
		public bool IsTrash => GetTrashLevel(kind) > 0;
		public bool IsSpreadingCarpet;
		public bool IsRenderingDisabled;
		public float TimeOffset;
		public bool HasDecorativeItem = false;
		public bool HasDecorativeLiteItem = false;
		public bool HasTicketManiaItem = false;
		public Direction KiteDirection = Direction.Up;
		/// <summary>
		/// Dump reports this and KiteGenerator only as present or absent.
		/// </summary>
		public WrappedCandy WrappedCandy;
		public PlayBoard.KiteGeneratorController KiteGenerator;

		string DebuggerDisplay => $"Pos: [{cell.Position}], State: {cell.state}, Kind: {kind}";

		/// <summary>
		/// The cell argument is never used. teleports is nulled on the copy only, so the
		/// original keeps it. Every other reference field (widgets, lists,
		/// cell) stays shared between the two.
		/// </summary>
		public Item Clone(Cell cell = null)
		{
			// MemberwiseClone also copies every value-type field, such as the timers, flags and
			// counters, so later changes to these on either item stay separate.
			var clone = (Item)MemberwiseClone();
			clone.teleports = null;
			return clone;
		}

		/// <summary>
		/// This depends on the declaration order of ItemKind. Every kind whose value lies between
		/// Blue and Random inclusive counts as a marble, so a kind inserted inside that range
		/// becomes a marble too.
		/// </summary>
		public static bool GetIsMarble(ItemKind kind) => kind >= ItemKind.Blue && kind <= ItemKind.Random;

		public static int GetTrashLevel(ItemKind kind)
		{
			// Trash1 to Trash3 map to levels 1 to 3, and every other kind is 0, which IsTrash
			// reads as not trash.
			switch (kind)
			{
				case ItemKind.Trash1:
					return 1;
				case ItemKind.Trash2:
					return 2;
				case ItemKind.Trash3:
					return 3;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Applies the same range check as GetIsMarble to this item's current kind, so changing
		/// kind changes the answer.
		/// </summary>
		public bool IsMarble => GetIsMarble(kind);

		public string Dump()
		{
			var sb = new System.Text.StringBuilder();
			sb.Append("cell: "); sb.Append(cell?.Position); sb.Append(" - "); sb.AppendLine(cell?.state.ToString());
			sb.Append("position: "); sb.AppendLine(position.ToString());
			sb.Append("kind: "); sb.AppendLine(kind.ToString());
			sb.Append("dyingCollectedMarble: "); sb.AppendLine(dyingCollectedMarble.ToString());
			sb.Append("blockerBombBasisItemKind: "); sb.AppendLine(blockerBombBasisItemKind.ToString());
			sb.Append("blockerBombProgress: "); sb.AppendLine(blockerBombProgress.ToString());
			sb.Append("blockerBombCollectedItems: "); sb.AppendLine(blockerBombCollectedItems.ToString());
			sb.Append("blockerBombBlast: "); sb.AppendLine(blockerBombBlast.ToString());
			sb.Append("boltHit: "); sb.AppendLine(boltHit.ToString());
			sb.Append("bonus: "); sb.AppendLine(bonus.ToString());
			sb.Append("autoDestroyBonus: "); sb.AppendLine(autoDestroyBonus.ToString());
			sb.Append("areaBombScoreCounted: "); sb.AppendLine(areaBombScoreCounted.ToString());
			sb.Append("areaBombExplosionCount: "); sb.AppendLine(areaBombExplosionCount.ToString());
			sb.Append("clipping: "); sb.AppendLine(clipping.ToString());
			sb.Append("clipDirection: "); sb.AppendLine(clipDirection.ToString());
			sb.Append("clippingPairOffset: "); sb.AppendLine(clippingPairOffset.ToString());
			sb.Append("clippingPairDirection: "); sb.AppendLine(clippingPairDirection.ToString());
			sb.Append("predefined: "); sb.AppendLine(predefined.ToString());
			sb.Append("timeBonus: "); sb.AppendLine(timeBonus.ToString());
			sb.Append("turnLimit: "); sb.AppendLine(turnLimit.ToString());
			sb.Append("turnsLeft: "); sb.AppendLine(turnsLeft.ToString());
			sb.Append("iceBomb: "); sb.AppendLine(iceBomb.ToString());
			sb.Append("hasKey: "); sb.AppendLine(hasKey.ToString());
			sb.Append("iceBombIcoRotation: "); sb.AppendLine(iceBombIcoRotation.ToString());
			sb.Append("bombFX: "); sb.AppendLine(bombFX?.ToString());
			sb.Append("autoDestroyTimer: "); sb.AppendLine(autoDestroyTimer.ToString());
			sb.Append("widget: "); sb.AppendLine(widget?.ToString());
			sb.Append("keyVisual: "); sb.AppendLine(keyVisual?.ToString());
			sb.Append("decorativeItemVisual: "); sb.AppendLine(decorativeItemVisual?.ToString());
			sb.Append("WaterSplashVisual: "); sb.AppendLine(WaterSplashVisual?.ToString());
			sb.Append("decorativeLiteItemVisual: "); sb.AppendLine(decorativeLiteItemVisual?.ToString());
			sb.Append("ticketManiaItemVisual: "); sb.AppendLine(ticketManiaItemVisual?.ToString());
			sb.Append("hasSurpriseReward: "); sb.AppendLine(hasSurpriseReward.ToString());
			sb.Append("surpriseRewardVisual: "); sb.AppendLine(surpriseRewardVisual?.ToString());
			sb.Append("bobEffectTimer: "); sb.AppendLine(bobEffectTimer.ToString());
			sb.Append("bobEffectAngle: "); sb.AppendLine(bobEffectAngle.ToString());
			sb.Append("shakeEffectTimer: "); sb.AppendLine(shakeEffectTimer.ToString());
			sb.Append("shakeEffectForce: "); sb.AppendLine(shakeEffectForce.ToString());
			sb.Append("rotation: "); sb.AppendLine(rotation.ToString());
			sb.Append("rotationSpeed: "); sb.AppendLine(rotationSpeed.ToString());
			sb.Append("waveTimer: "); sb.AppendLine(waveTimer.ToString());
			sb.Append("squatTime: "); sb.AppendLine(squatTime.ToString());
			sb.Append("matchHighlightTimer: "); sb.AppendLine(matchHighlightTimer.ToString());
			sb.Append("bonusHighlightTimer: "); sb.AppendLine(bonusHighlightTimer.ToString());
			sb.Append("dyingFlashBonus: "); sb.AppendLine(dyingFlashBonus.ToString());
			sb.Append("windEffect: "); sb.AppendLine(windEffect?.ToString());
			sb.Append("velocity: "); sb.AppendLine(velocity.ToString());
			sb.Append("PresetPosition: "); sb.AppendLine(PresetPosition.ToString());
			sb.Append("cornerstoneVisualTimer: "); sb.AppendLine(cornerstoneVisualTimer.ToString());
			sb.Append("zoomInFactor: "); sb.AppendLine(zoomInFactor.ToString());
			sb.Append("destroyTrashLevel: "); sb.AppendLine(destroyTrashLevel.ToString());
			// teleports and slideHistory appear only as their Count or Length, and as an empty
			// value when null.
			sb.Append("teleports: "); sb.AppendLine(teleports?.Count.ToString());
			sb.Append("extraMovesBombLevel: "); sb.AppendLine(extraMovesBombLevel.ToString());
			sb.Append("IsTrash: "); sb.AppendLine(IsTrash.ToString());
			sb.Append("slideHistory: "); sb.AppendLine(slideHistory?.Length.ToString());
			sb.Append("spawnedByTeleport: "); sb.AppendLine(spawnedByTeleport.ToString());
			sb.Append("reservedBySpawnableBonus: "); sb.AppendLine(reservedBySpawnableBonus.ToString());
			sb.Append("IsSpreadingCarpet: "); sb.AppendLine(IsSpreadingCarpet.ToString());
			sb.Append("IsRenderingDisabled: "); sb.AppendLine(IsRenderingDisabled.ToString());
			sb.Append("TimeOffset: "); sb.AppendLine(TimeOffset.ToString());
			sb.Append("HasDecorativeItem: "); sb.AppendLine(HasDecorativeItem.ToString());
			sb.Append("HasDecorativeLiteItem: "); sb.AppendLine(HasDecorativeLiteItem.ToString());
			sb.Append("HasTicketManiaItem: "); sb.AppendLine(HasTicketManiaItem.ToString());
			sb.Append("KiteDirection: "); sb.AppendLine(KiteDirection.ToString());
			sb.Append("WrappedCandy: "); sb.AppendLine((WrappedCandy != null).ToString());
			sb.Append("KiteGenerator: "); sb.AppendLine((KiteGenerator != null).ToString());
			// Every value is written with AppendLine, so the text ends with a line break after the
			// last entry.
			return sb.ToString();
		}
	}
}
