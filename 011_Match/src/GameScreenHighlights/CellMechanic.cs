using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BoardItems;
using Match.ScreensAndDialogs.GameScreen;
using ProtoBuf;

namespace Match.GameScreenHighlights
{
	/// <summary>
	/// Represents a single cell on the board with all its mechanics and state
	/// </summary>
	public class CellMechanic
	{
		/// <summary>
		/// Array of mechanics for each layer (Water, Carpet, Item, Cover, etc.)
		/// </summary>
		public readonly Mechanic[] Mechanics;

		/// <summary>
		/// Position of this cell on the board
		/// </summary>
		public IntVector2 Position;

		/// <summary>
		/// Number of turns remaining for timed items (0 = no limit)
		/// </summary>
		public int TurnsLeft;

		/// <summary>
		/// Initial turn limit set in editor
		/// </summary>
		public int TurnsLimit;

		/// <summary>
		/// Whether this cell contains an ice bomb
		/// </summary>
		public bool IsIceBomb;

		/// <summary>
		/// Direction that items fall in this cell (based on gravity and walls)
		/// </summary>
		public Direction FallDirection;

		/// <summary>
		/// Whether gravity arrow should be visible for debugging
		/// </summary>
		public bool GravityVisible;

		/// <summary>
		/// Whether spawning is inversed on this cell
		/// </summary>
		public bool IsSpawnInversed;

		/// <summary>
		/// Whether this cell has a special key for out-of-board spawning
		/// </summary>
		public bool HasKey;

		/// <summary>
		/// Whether cornerstone target is inverted on this cell
		/// </summary>
		public bool IsCornerstoneTargetInversed;

		/// <summary>
		/// Whether boosters are forbidden from spawning on this cell
		/// </summary>
		public bool IsBoosterSpawnForbidden;

		/// <summary>
		/// Weights for random item spawning on this cell
		/// </summary>
		public Dictionary<ItemKind, int> SpawnWeights;

		/// <summary>
		/// Order configuration for item spawning on this cell
		/// </summary>
		public SpawnOrderMechanic SpawnOrder;


		/// <summary>
		/// Creates a new cell at the specified position
		/// </summary>
		/// <param name="position">Board position</param>
		public CellMechanic(IntVector2 position)
		{
			Position = position;
			// One slot per Layer enum member, indexed by the enum's integer value, so adding a
			// layer grows every cell.
			Mechanics = new Mechanic[layersCount];
		}


		/// <summary>
		/// Direct access to the mechanic on a specific layer
		/// </summary>
		/// <param name="layer"></param>
		public Mechanic this[Layer layer]
		{
			// Casts the layer straight to an index, so Layer values must stay contiguous from zero
			// or this throws.
			get => Mechanics[(int) layer];
			set => Mechanics[(int) layer] = value;
		}


		/// <summary>
		/// Checks if the cell's item can be swapped with another cell
		/// </summary>
		/// <returns>True if cell item is swappable</returns>
		public bool IsSwappable()
		{
			// Reads HitPoints on the Water slot without a null check, so every cell is expected to
			// carry a WaterMechanic; nonzero water or anything on OverItem blocks the swap.
			if (this[Layer.Water].HitPoints != 0 || this[Layer.OverItem] != null)
			{
				return false;
			}

			var item = this[Layer.Item];
			// Stickers and generators reject swapping
			return !(item is StickerMechanic or GeneratorMechanic) && item != null;
		}


		/// <summary>
		/// Gets the item kind from the Item layer
		/// </summary>
		/// <returns>Item kind or ItemKind.None if no item</returns>
		public ItemKind Kind
		{
			get
			{
				// Only marbles carry a colour kind; bombs, stickers and other items report None.
				if (this[Layer.Item] is MarbleMechanic marble)
				{
					return marble.Kind;
				}

				return ItemKind.None;
			}
		}


		/// <summary>
		/// Checks if any of the mechanics is of the specified type
		/// </summary>
		/// <param name="type">Type to look for</param>
		/// <returns>True if any mechanic matches the type</returns>
		public bool ContainsMechanic(Type type)
		{
			// Exact type match: a subclass of the given type does not count.
			return Mechanics.Any(mechanic => mechanic != null && mechanic.GetType() == type);
		}


		/// <summary>
		/// Creates a copy of this cell with all mechanics cloned
		/// </summary>
		/// <returns>Cloned cell</returns>
		public CellMechanic Clone()
		{
			var cloned = new CellMechanic(Position);

			// Clone all mechanics
			for (var i = 0; i < Mechanics.Length; i++)
			{
				var mechanic = Mechanics[i];
				// Null layers stay null in the copy; others get their own Clone so hits on the
				// copy leave this cell untouched.
				cloned.Mechanics[i] = mechanic?.Clone();
			}

			// Copy state
			cloned.TurnsLeft = TurnsLeft;
			cloned.TurnsLimit = TurnsLimit;
			cloned.IsIceBomb = IsIceBomb;
			cloned.FallDirection = FallDirection;
			cloned.GravityVisible = GravityVisible;
			cloned.IsSpawnInversed = IsSpawnInversed;
			cloned.HasKey = HasKey;
			cloned.IsCornerstoneTargetInversed = IsCornerstoneTargetInversed;
			cloned.IsBoosterSpawnForbidden = IsBoosterSpawnForbidden;

			// Deep clone nullable reference types
			if (SpawnWeights != null)
			{
				// New dictionary so editing the copy's weights does not change the source cell.
				cloned.SpawnWeights = SpawnWeights.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
			}

			if (SpawnOrder != null)
			{
				cloned.SpawnOrder = SpawnOrder.Clone();
			}

			return cloned;
		}


		/// <summary>
		/// Converts cell state to character representation for debugging/export
		/// </summary>
		/// <returns>Character and list of extra settings</returns>
		public (char? mainChar, List<string> extraSettings) ToChar()
		{
			var cover = this[Layer.OverItem];
			var insideTile = this[Layer.UnderItem];
			var currentArmour = 0;
			var currentChain = 0;
			var extraSettings = new List<string>();

			// Determine armour level from tile
			if (insideTile is TileMechanic tile)
			{
				// Armour and chain pick a row of Board.palettes, so both are clamped to its
				// bounds: armour 0..2, chain 0 or 1.
				currentArmour = Math.Clamp(tile.HitPoints, min: 0, max: 2);
			}

			char? mainChar = null;

			// Determine chain level from cover
			if (cover is ChainMechanic chain)
			{
				// Only a one-hit-point chain maps to palette chain 1; any other count exports as
				// unchained.
				currentChain = chain.HitPoints == 1 ? 1 : 0;
			}

			// Process all mechanics
			foreach (var mechanic in Mechanics)
			{
				if (mechanic != null)
				{
					var (palette, extra) = mechanic.ToChar(currentArmour, currentChain, Position);
					if (palette.HasValue)
					{
						// Later layers overwrite earlier ones, so the highest layer index with a
						// symbol wins.
						mainChar = palette;
					}

					if (!string.IsNullOrEmpty(extra))
					{
						extraSettings.Add(extra);
					}
				}
			}

			// Add cell-specific extras
			if (TurnsLimit > 0)
			{
				if (IsIceBomb)
				{
					extraSettings.Add($"Extra: {TurnsLimit} turns ice bomb at {Position.X}x{Position.Y}");
				}
				else
				{
					extraSettings.Add($"Extra: {TurnsLimit} turns limit at {Position.X}x{Position.Y}");
				}
			}

			if (IsSpawnInversed)
			{
				extraSettings.Add($"Extra: Spawn Inversed at {Position.X}x{Position.Y}");
			}

			if (HasKey)
			{
				extraSettings.Add($"Extra: key at {Position.X}x{Position.Y}");
			}

			if (IsCornerstoneTargetInversed)
			{
				extraSettings.Add($"Extra: Cornerstone Target Inversed at {Position.X}x{Position.Y}");
			}

			if (IsBoosterSpawnForbidden)
			{
				extraSettings.Add($"Extra: Booster forbidden at {Position.X}x{Position.Y}");
			}

			if (SpawnWeights is { Count: > 0 })
			{
				extraSettings.Add($"Extra: spawn weights [{LevelInfo.SpawnWeightsToString(SpawnWeights)}] at {Position.X}x{Position.Y}");
			}

			if (SpawnOrder is { Items.Count: > 0 })
			{
				// First entry is the loop flag, then each item as (kind;bonus) in numeric form,
				// e.g. "[1,(3;0),(5;2)]".
				var listParts = new List<string> { SpawnOrder.Loop ? "1" : "0", };
				listParts.AddRange(SpawnOrder.Items.Select(i => $"({(int)i.kind};{(int)i.bonus})"));

				var joinedParts = string.Join(",", listParts);

				extraSettings.Add($"Extra: spawn order [{joinedParts}] at {Position.X}x{Position.Y}");
			}

			// With no layer symbol, falls back to the first character of the palette for the
			// current armour and chain.
			return (mainChar ?? Board.palettes[currentArmour, currentChain][0], extraSettings);
		}


		/// <summary>
		/// Gets fall direction as a character for visualization
		/// </summary>
		/// <returns>Fall direction character</returns>
		public char GetFallDirection()
		{
			if (FallDirection == Direction.Left)
			{
				return '<';
			}
			if (FallDirection == Direction.Right)
			{
				return '>';
			}
			if (FallDirection == Direction.Up)
			{
				return '^';
			}
			// Down is the default; the 'N' marker only appears when the gravity arrow is shown,
			// otherwise down and any other value give 'V'.
			if (FallDirection == Direction.Down && GravityVisible)
			{
				return 'N';
			}

			return 'V';
		}

		/// <summary>
		/// Static initialisers run before any constructor, so this is set when the first cell is
		/// created.
		/// </summary>
		private static readonly int layersCount = Enum.GetNames(typeof(Layer)).Length;
	}
}
