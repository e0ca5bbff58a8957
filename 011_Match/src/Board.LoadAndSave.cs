/*
 * Reads and writes the board's text level format, and resets or resizes the grid that format
 * fills. Load takes an optional parenthesised header, a bordered grid with one character per cell
 * and optional extra layers to the right, then keyed trailer lines; Save writes the same shape.
 * CellFromCharacter and CharacterFromCell translate between characters and cells through the
 * shared palettes table, and GetExtraSpawn yields the phrases that Save writes as "Extra:" lines
 * and Load passes back to SetExtraSpawn. Clear, InitEmpty, InitClear and
 * UnlinkVisualsAndReinitializeCells unlink visuals and empty walls, paths and conveyors before
 * cells are replaced. ChangeBoardSize carries the overlapping corner of cells and walls across
 * UpdateBoardSize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Lime;
using Match.BoardItems;

namespace Match
{
	public partial class Board
	{
		/// <summary>
		/// verticalWalls[x, y] holds the edge on the right side of cell (x, y). Positions outside
		/// the grid report no wall instead of throwing, and DetectWall decides which wall strengths
		/// count for the given mode.
		/// </summary>
		public bool IsWallOnRight(int x, int y, WallDetectionMode mode = WallDetectionMode.Default) {
			if (x < 0 || x >= width || y < 0 || y >= height)
				return false;
			return DetectWall(baffleWallsBoard.verticalWalls[x, y], mode);
		}

		/// <summary>
		/// X is tested before Y, so a diagonal such as (1, 1) checks only the right edge. Negative
		/// Y means up, and a zero vector returns false.
		/// </summary>
		public bool IsWallOnDirection(int x, int y, IntVector2 direction, WallDetectionMode mode = WallDetectionMode.Default) {
			if (direction.X > 0) {
				return IsWallOnRight(x, y, mode);
			} else if (direction.X < 0) {
				return IsWallOnLeft(x, y, mode);
			} else if (direction.Y < 0) {
				return IsWallAbove(x, y, mode);
			} else if (direction.Y > 0) {
				return IsWallBelow(x, y, mode);
			}
			return false;
		}

		/// <summary>
		/// Any Direction value other than the four named ones falls through and reports no wall.
		/// </summary>
		public bool IsWallOnDirection(int x, int y, Direction direction, WallDetectionMode mode = WallDetectionMode.Default) {
			if (direction == Direction.Right) {
				return IsWallOnRight(x, y, mode);
			} else if (direction == Direction.Left) {
				return IsWallOnLeft(x, y, mode);
			} else if (direction == Direction.Up) {
				return IsWallAbove(x, y, mode);
			} else if (direction == Direction.Down) {
				return IsWallBelow(x, y, mode);
			}
			return false;
		}

		public bool IsWallAbove(IntVector2 pos, WallDetectionMode mode = WallDetectionMode.Default) {
			return IsWallAbove(pos.X, pos.Y, mode);
		}
		public bool IsWallBelow(IntVector2 pos, WallDetectionMode mode = WallDetectionMode.Default) {
			return IsWallBelow(pos.X, pos.Y, mode);
		}
		public bool IsWallOnLeft(IntVector2 pos, WallDetectionMode mode = WallDetectionMode.Default) {
			return IsWallOnLeft(pos.X, pos.Y, mode);
		}
		public bool IsWallOnRight(IntVector2 pos, WallDetectionMode mode = WallDetectionMode.Default) {
			return IsWallOnRight(pos.X, pos.Y, mode);
		}

		public bool IsWallOnDirection(IntVector2 pos, IntVector2 direction, WallDetectionMode mode = WallDetectionMode.Default) {
			return IsWallOnDirection(pos.X, pos.Y, direction, mode);
		}
		public bool IsWallOnDirection(IntVector2 pos, Direction direction, WallDetectionMode mode = WallDetectionMode.Default) {
			return IsWallOnDirection(pos.X, pos.Y, direction, mode);
		}

		public Wall GetWallAbove(IntVector2 pos) {
			return GetWallAbove(pos.X, pos.Y);
		}
		/// <summary>
		/// horizontalWalls[x, y] is the edge below cell (x, y), so the edge above is stored one row
		/// up at y - 1. Row 0 has nothing above it and returns Wall.None; for example, (4, 3) reads
		/// horizontalWalls[4, 2].
		/// </summary>
		public Wall GetWallAbove(int x, int y) {
			if (x < 0 || x >= width || y <= 0 || y >= height)
				return Wall.None;
			return baffleWallsBoard.horizontalWalls[x, y - 1];
		}

		public Wall GetWallBelow(IntVector2 pos) {
			return GetWallBelow(pos.X, pos.Y);
		}
		/// <summary>
		/// Reads the cell's own bottom edge with the same bounds rule as the other wall lookups:
		/// anything off the grid gives Wall.None.
		/// </summary>
		public Wall GetWallBelow(int x, int y) {
			if (x < 0 || x >= width || y < 0 || y >= height)
				return Wall.None;
			return baffleWallsBoard.horizontalWalls[x, y];
		}

		/// <summary>
		/// Leaves a board with a fresh, empty Cell in every position. InitClear below differs in
		/// that it leaves every position null.
		/// </summary>
		public void InitEmpty() {
			// Clear runs first so match-arounds, hidden objects and desert widgets are removed
			// while the old cells still exist.
			Clear();
			UnlinkVisualsAndReinitializeCells(() => new Cell());
			generatorCells.Clear();
			ClearBaffleWals();
			ClearPaths();
			ClearConveyors();
			ClearWrappedCandies();
			ClearKiteGenerators();
			// OnCreate rebuilds the desert mask and water for the new cells on a playable board.
			OnCreate();
		}

		public void InitClear() {
			Clear();
			// A factory returning null leaves every position without a cell.
			UnlinkVisualsAndReinitializeCells(() => null);
			OnCreate();
		}

		/// <summary>
		/// Resets overlays and per-cell extras without replacing the cells themselves. Cells stay
		/// in place, and only their water flag is reset.
		/// </summary>
		public void Clear() {
			RemoveMatchAroundsAndHiddenObjects();
			DestroyDesertWidgets();
			generatorCells.Clear();
			ClearBaffleWals();
			ClearPaths();
			ClearConveyors();
			ClearWater();
		}

		void ClearWater()
		{
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					if (cells[x, y] != null)
					{
						cells[x, y].IsWater = false;
					}
				}
			}
		}

		/// <summary>
		/// Detaches each old cell's ice, lock and generator visuals and stops item animations
		/// before the cell is replaced, so no widget stays linked to a discarded cell. A null
		/// factory fills the grid with nulls, which is how Load prepares a playable board before
		/// parsing rows.
		/// </summary>
		protected void UnlinkVisualsAndReinitializeCells(Func<Cell> cellFactory) {
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					if (cells[x, y] != null) {
						if (cells[x, y].iceVisual != null) {
							cells[x, y].iceVisual.Unlink();
						}
						if (cells[x, y].lockVisual != null) {
							cells[x, y].lockVisual.Unlink();
						}
						if (cells[x, y].generatorVisual != null) {
							cells[x, y].generatorVisual.Unlink();
						}
						if (cells[x, y].Item != null) {
							// Only plasma balls and kite bonuses are un-animated here; other items
							// are dropped along with their cell.
							if (cells[x, y].Item.kind == ItemKind.PlasmaBall || cells[x, y].Item.bonus == BonusType.Kite) {
								UnAnimateItem(cells[x, y].Item);
							}
						}
					}
					cells[x, y] = cellFactory != null ? cellFactory() : null;
				}
			}
			generatorCells.Clear();
			ClearBaffleWals();
			ClearPaths();
			ClearConveyors();
			ClearWrappedCandies();
			ClearKiteGenerators();
		}

		/// <summary>
		/// Unlinks each desert widget and nulls its slot, so a later resize or reload starts with
		/// no stale widgets.
		/// </summary>
		private void DestroyDesertWidgets() {
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					if (desertWidgets[x, y] != null) {
						desertWidgets[x, y].Unlink();
						desertWidgets[x, y] = null;
					}
				}
			}
		}

		/// <summary>
		/// Every vertical and horizontal edge in the grid is reset to Wall.None.
		/// </summary>
		public void ClearBaffleWals() {
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					baffleWallsBoard.horizontalWalls[x, y] = Wall.None;
					baffleWallsBoard.verticalWalls[x, y] = Wall.None;
				}
			}
		}

		/// <summary>
		/// Read-only access to the raw cell array; null means no cell at that position, and indices
		/// outside the grid throw from the array itself.
		/// </summary>
		public Cell this[int x, int y] {
			get { return cells[x, y]; }
		}

		/// <summary>
		/// The createAfterLoad flag is passed through to Load unchanged.
		/// </summary>
		public void LoadFromString(string str, bool createAfterLoad = true) {
			using (var sr = new StringReader(str)) {
				Load(sr, createAfterLoad);
			}
		}

		public string SaveToString() {
			var sb = new StringBuilder();
			using (var sw = new StringWriter(sb)) {
				Save(sw);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Iterates over copies of both collections so that removing an item can change the live
		/// collections without disturbing the loop.
		/// </summary>
		void RemoveMatchAroundsAndHiddenObjects() {
			var matchArounds = new List<MatchAroundItem>(MatchArounds);
			var hiddenObjects = new List<HiddenObject>(HiddenObjects);
			foreach (var matchAround in matchArounds) {
				RemoveMatchAround(matchAround);
			}
			foreach (var hiddenObject in hiddenObjects) {
				RemoveHiddenObject(hiddenObject);
			}
		}

		/// <summary>
		/// On a playable board, all visuals, containers, paths, conveyors, longboard areas and
		/// walls are reset first. Parsing then fills cells row by row, and each trailer line
		/// rebuilds one feature. The order at the end matters: longboard connections, then
		/// OnCreate, then CheckCorrectness on the finished board.
		/// </summary>
		public void Load(TextReader reader, bool createAfterLoad = true) {
			if (playableBoard) {
				UnlinkVisualsAndReinitializeCells(null);
				RemoveMatchAroundsAndHiddenObjects();
				iceContainer.Nodes.Clear();
				lockContainer.Nodes.Clear();
				surpriseRewardContainer.Nodes.Clear();
				walkersContainer.Nodes.Clear();
				Paths.Clear();
				ClearConveyors();
				GeneratorContainer.Nodes.Clear();
				CurrentLongboardAreaIndex = -1;
				LongboardActiveAreas.Clear();
				ClearBaffleWals();
			}

			int y = 0;
			string line = reader.ReadLine();
			// The first line must be either the top border, which starts with a space, or a
			// longboard header in parentheses. A null reader result, meaning empty input, is
			// rejected here.
			if (line == null || (line[0] != ' ' && line[0] != '(')) {
				throw new Exception("Invalid board format, line: [" + line + "]");
			}

			// The header is handed to ParseLongboardParameters, and the line after it is the top
			// border.
			if (line[0] == '(') {
				ParseLongboardParameters(line);
				line = reader.ReadLine();
			}

			// Skips the top border in both layouts, so the loop below starts on the first grid
			// row.
			line = reader.ReadLine();

			while (line != null) {
				// A line starting with a space is the bottom border. The line after it is read,
				// and the loop ends with that line ready for trailer parsing.
				if (line[0] == ' ') {
					line = reader.ReadLine();
					break;
				} else if (line[0] == '|' && y < height) {
					int x = 0;
					int index = 1;
					// Reads at most width characters after the opening '|', stopping early at a
					// closing '|'. Each item records its grid position as PresetPosition.
					for (; x < width && index < line.Length && line[index] != '|'; x++, index++) {
						cells[x, y] = CellFromCharacter(line[index]);
						if (cells[x, y] != null && cells[x, y].Item != null) {
							cells[x, y].Item.PresetPosition = new IntVector2(x, y);
						}
					}

					// Every further '|'-delimited block on the same line is an extra layer, such
					// as the fall directions Save writes. For width 3, in "|abc|  |ddd|" the loop
					// moves to index 5, skips the spaces to the '|' at 7, and applies "ddd"
					// starting at index 8.
					while (++index < line.Length) {
						while (index < line.Length && char.IsWhiteSpace(line[index])) { index++; }

						if (index < line.Length && line[index] == '|') {
							index++;
							for (x = 0; x < width && index < line.Length && line[index] != '|'; x++, index++) {
								if (cells[x, y] != null) {
									ApplyExtraLayerToCell(cells[x, y], line[index]);
								}
							}
						}
					}

					++y;
				}

				line = reader.ReadLine();
			}

			while (line != null) {
				// An Extra line has the form "Extra: <key> at <x>x<y>". For example, "Extra:
				// desert at 3x4" calls SetExtraSpawn(3, 4, "desert"). Lines whose position part
				// does not split into two integers are skipped without error.
				if (line.Length > 6 && line.Substring(0, 6) == "Extra:") {
					string what = line.Substring(6).Trim();
					int atPos = what.IndexOf(" at ");
					if (atPos > 0) {
						string key = what.Substring(0, atPos).Trim();
						string[] XxY = what.Substring(atPos + 4).Split('x');
						if (XxY != null && XxY.Length == 2) {
							int extraX, extraY;
							if (Int32.TryParse(XxY[0], out extraX) && Int32.TryParse(XxY[1], out extraY)) {
								SetExtraSpawn(extraX, extraY, key);
							}
						}
					}
				} else if (line.StartsWith("Path: ")) {
					// Each Path line adds one walker path and counts it in InitialPathsCount.
					Paths.Add(WalkerPathEncoder.Decode(line.Substring(6)));
					InitialPathsCount++;
				} else if (line.StartsWith("Baking mold: ")) {
					BakingMoldEncoder.Decode(line.Substring("Baking mold: ".Length), this);
				} else if (line.StartsWith("Conveyor: ")) {
					ConveyorEncoder.Decode(line.Substring("Conveyor :".Length), this);
				} else if (line.StartsWith("Water: ")) {
					WaterEncoder.Decode(line.Substring("Water: ".Length), this);
				} else if (line.StartsWith("WrappedCandy: ")) {
					WrappedCandyEncoder.Decode(line.Substring("WrappedCandy: ".Length), this);
					// The count is taken right after decoding, so it records how many wrapped
					// candies the level starts with.
					InitialWrappedCandiesCount = WrappedCandies.Count;
				} else if (line.StartsWith("KiteGenerator: ")) {
					KiteGeneratorEncoder.Decode(line.Substring("KiteGenerator: ".Length), this);
				} else if (line.StartsWith("KiteGeneratorTargets: ")) {
					KiteGeneratorTargetEncoder.Decode(line.Substring("KiteGeneratorTargets: ".Length), this);
				}

				line = reader.ReadLine();
			}
			if (IsLongboard) {
				UpdateLongboardConnections();
			}
			if (createAfterLoad) {
				OnCreate();
			}
			CheckCorrectness();
		}

		/// <summary>
		/// Allocates fresh cell, desert widget, wall and carpet arrays, so callers must copy
		/// anything they want to keep before calling this, as ChangeBoardSize does. A playable
		/// board also resizes its animation area and may switch the desert mask's render target.
		/// </summary>
		protected virtual void UpdateBoardSize(int newWidth, int newHeight) {
			DestroyDesertWidgets();
			this.width = newWidth.Max(9);
			this.height = newHeight.Max(9);
			cells = new Cell[width, height];
			desertWidgets = new Widget[width, height];
			baffleWallsBoard = new BaffleWallsBoard(width, height);
			if (playableBoard) {
				anims.Size = new Vector2(width, height) * CellSize;
				refreshDesert = true;
				var newType = GetDesertRenderTargetType();
				// When the render target type changes, the mask produces a new texture, and every
				// desert render image gets a sprite built from it.
				if (newType != ((desertMask as Frame).RenderTarget)) {
					(desertMask as Frame).RenderTarget = newType;
					var newTexture = (desertMask as IImageCombinerArg).GetTexture();
					foreach (var img in desertRender) {
						img.Sprite = new Sprite(SpriteData.CreateRectangularFromTexture(newTexture));
					}
				}
			}
			// Existing carpet widgets are disposed before the array is replaced at the new size.
			if (animatedCarpetShowing != null) {
				foreach (var ac in animatedCarpetShowing) {
					ac?.UnlinkAndDispose();
				}
			}
			animatedCarpetShowing = new Widget[width, height];
		}

		protected RenderTarget GetDesertRenderTargetType() {
			// Chooses one of three render target types from the grid dimensions. The smallest type
			// applies only while both width and height are under BakingMoldThree.
			if (width < Board.BakingMoldThree && height < Board.BakingMoldThree) {
				return RenderTarget.A;
			}
			else if (width < 32 && height < 32) {
				return RenderTarget.C;
			}
			return RenderTarget.D;
		}

		/// <summary>
		/// Copies the old cells and keeps the old wall board, rebuilds at the new size, then copies
		/// back only the overlap. For example, shrinking 12x9 to 9x9 drops columns 9 to 11, and
		/// growing leaves the new area null with no walls.
		/// </summary>
		public void ChangeBoardSize(int newWidth, int newHeight) {
			int oldWidth = width;
			int oldHeight = height;
			Cell[,] cell = new Cell[width, height];
			BaffleWallsBoard baffleWalls = baffleWallsBoard;
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					cell[x, y] = cells[x, y];
				}
			}
			UpdateBoardSize(newWidth, newHeight);
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					if (x < oldWidth && y < oldHeight) {
						cells[x, y] = cell[x, y];
						baffleWallsBoard.horizontalWalls[x, y] = baffleWalls.horizontalWalls[x, y];
						baffleWallsBoard.verticalWalls[x, y] = baffleWalls.verticalWalls[x, y];
					}
				}
			}
			// A board no larger than 9x9 in both directions has no active longboard areas. A
			// larger board with none gets one default area, oriented along its longer side.
			if (width <= 9 && height <= 9) {
				LongboardActiveAreas.Clear();
			} else if (LongboardActiveAreas.Count == 0) {
				var newArea = new LongboardActiveArea(
					width > height ? LongboardDirection.Horizontal : LongboardDirection.Vertical,
					0,
					width > height ? 8 : 8
				);
				LongboardActiveAreas.Add(newArea);
			}
			// Match-arounds and hidden objects with any cell now off the grid are removed. The
			// loops run over copies because the removal calls change the live collections.
			var matchArounds = new List<MatchAroundItem>(MatchArounds);
			var hiddenObjects = new List<HiddenObject>(HiddenObjects);
			foreach (var matchAround in matchArounds) {
				if (matchAround.Cells().Any(c => !IsValidCell(c))) {
					RemoveMatchAround(matchAround);
				}
			}
			foreach (var hiddenObject in hiddenObjects) {
				if (hiddenObject.Cells().Any(c => !IsValidCell(c))) {
					RemoveHiddenObject(hiddenObject);
				}
			}
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					var theCell = cells[x, y];
					if (theCell != null) {
						// Teleport links that point outside the resized grid are reset to
						// InvalidCell on both ends of the stored pair.
						if (theCell.teleportSource != InvalidCell && !IsValidCell(theCell.teleportSource)) {
							theCell.teleportSource = InvalidCell;
						}
						if (theCell.teleportTarget != InvalidCell && !IsValidCell(theCell.teleportTarget)) {
							theCell.teleportTarget = InvalidCell;
						}
					}
				}
			}

			InitializeWater();
		}

		public void Create() {
			OnCreate();
		}

		/// <summary>
		/// Only playable boards have visuals to prepare. The animation layer's colour is set to
		/// zero alpha after the desert and water are rebuilt.
		/// </summary>
		protected virtual void OnCreate() {
			if (playableBoard) {
				refreshDesert = true;
				UpdateDesertMaskSize();
				InitializeWater();

				anims.Color = new Color4(255, 255, 255, 0);
			}
		}

		/// <summary>
		/// The desert mask covers at least 9x9 cells. On a longboard it grows to the largest board
		/// coordinate plus one, so maxima of (15, 8) give 16x9 cells.
		/// </summary>
		public void UpdateDesertMaskSize()
		{
			var desertCountProbeCells = new IntVector2(9, 9);
			if (IsLongboard) {
				desertCountProbeCells = IntVector2.Max(desertCountProbeCells, CalcFullBoardMaxs() + IntVector2.One);
			}
			desertMask.Size = (Vector2)desertCountProbeCells * CellSize;
		}

		/// <summary>
		/// Any cell whose fall direction is not Down makes Save write the second grid layer.
		/// </summary>
		private bool HasModifiedFallDirection() {
			for (int y = 0; y < height; y++) {
				for (int x = 0; x < width; x++) {
					if (cells[x, y] != null && cells[x, y].FallDirection != Direction.Down) {
						return true;
					}
				}
			}
			return false;
		}

		public void Save(TextWriter writer) {
			// The header is written only when the size is not 9x9. For example, a 12x9 board with
			// one horizontal area gives "(Size 12x9, Columns 0-8)"; vertical areas are written as
			// "Rows".
			if (width != 9 || height != 9) {
				var line = new List<string>();
				line.Add($"Size {width}x{height}");
				LongboardActiveAreas.ForEach(a => {
					line.Add($"{(a.Direction == LongboardDirection.Vertical ? "Rows" : "Columns")} {a.First}-{a.Last}");
				});
				writer.WriteLine("(" + String.Join(", ", line.ToArray()) + ")");
			}
			bool hasModifiedFallDirection = HasModifiedFallDirection();

			string outputStr;
			// The border is a space, width dashes and a space. With fall directions present, a
			// second border follows for the extra layer, and the same string closes the grid.
			outputStr = " " + new String('-', width) + " ";
			if (hasModifiedFallDirection) {
				outputStr += "   " + new String('-', width) + " ";
			}
			writer.WriteLine(outputStr);
			string borderStr = outputStr;
			for (int y = 0; y < height; ++y) {
				outputStr = "|";
				for (int x = 0; x < width; ++x) {
					outputStr += CharacterFromCell(x, y);
				}
				outputStr += "|";

				// The fall-direction layer uses the "  |...|" form, which Load's extra-layer loop
				// reads back.
				if (hasModifiedFallDirection) {
					outputStr += "  |";
					for (int x = 0; x < width; x++) {
						outputStr += FallDirectionFromCell(cells[x, y]);
					}
					outputStr += "|";
				}

				writer.WriteLine(outputStr);
			}
			writer.WriteLine(borderStr);

			// Trailer lines follow the grid, and the prefix of each one matches the prefix Load
			// dispatches on.
			foreach (var path in Paths) {
				writer.WriteLine("Path: " + WalkerPathEncoder.Encode(path));
			}
			foreach (var mold in GetAllBakingMolds()) {
				writer.WriteLine("Baking mold: " + BakingMoldEncoder.Encode(mold, this));
			}
			foreach (var conveyor in ConveyorBelts) {
				writer.WriteLine("Conveyor: " + ConveyorEncoder.Encode(conveyor, this));
			}
			if (HasWater(false)) {
				writer.WriteLine("Water: " + WaterEncoder.Encode(this));
			}
			if (this.WrappedCandies.Count > 0) {
				writer.WriteLine("WrappedCandy: " + WrappedCandyEncoder.Encode(this));
			}
			if (this.KiteGenerators.Count > 0) {
				writer.WriteLine("KiteGenerator: " + KiteGeneratorEncoder.Encode(this));
			}
			if (EnumerateKiteGeneratorTargets().Any()) {
				writer.WriteLine("KiteGeneratorTargets: " + KiteGeneratorTargetEncoder.Encode(this));
			}
			// One Extra line is written per non-empty phrase from GetExtraSpawn, in the "key at
			// XxY" form that Load parses.
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					foreach (var extra in GetExtraSpawn(x, y)) {
						if (!string.IsNullOrEmpty(extra))
							writer.WriteLine("Extra: {0} at {1}x{2}", extra, x, y);
					}
				}
			}
		}

		/// <summary>
		/// '.' means no cell at all. Any other character is searched in palettes[armour, variant]:
		/// the armour row becomes cell.armour, the second variant marks the cell blocked = -1, and
		/// the character's index picks an item or blocker. The first match wins, in order of armour
		/// 0 to 2 and then variant. A character found nowhere gives a plain cell with no item.
		/// </summary>
		private Cell CellFromCharacter(char c)
		{
			if (c == '.')
			{
				return null;
			}
			Cell cell = new Cell();
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 2; j++)
				{
					int index = palettes[i, j].IndexOf(c);
					if (index >= 0)
					{
						cell.armour = i;
						if (j != 0)
						{
							cell.blocked = -1;
						}
						// Indices 1 to 11 map to item kind index - 1, so index 3 gives kind 2.
						if (index > 0 && index < 12)
						{
							cell.Item = new Item();
							cell.Item.kind = (ItemKind)(index - 1);
							cell.Item.predefined = true;
						}
						else if (index == BakingMoldOne)
						{
							cell.Item = new Item();
							cell.Item.kind = ItemKind.Cornerstone;
							// Each cornerstone starts with its own negative random timer in the
							// range -2 to -0.5.
							cell.Item.cornerstoneVisualTimer = Mathf.RandomFloat(0.5f, 2f) * -1f;
							cell.Item.predefined = true;
						}
						else if (index > BakingMoldOne && index < Generator)
						{
							cell.Item = new Item();
							cell.Item.kind = (ItemKind)(-index);
							cell.Item.predefined = true;
						}
						else if (index > BakingMoldFour && index < 19)
						{
							// Blocked levels count up from BakingMoldFour; originallyBlocked
							// remembers the starting level.
							cell.blocked = index - BakingMoldFour;
							cell.originallyBlocked = cell.blocked;
						}
						else if (index == 19)
						{
							cell.Item = new Item();
							cell.Item.kind = ItemKind.FlashBomb;
							cell.Item.predefined = true;
						}
						else if (index == 20)
						{
							cell.Item = new Item();
							cell.Item.kind = ItemKind.Random;
							cell.Item.predefined = true;
						}
						else if (index == 21)
						{
							cell.Item = new Item();
							cell.Item.kind = ItemKind.ExtraMovesBomb;
							cell.Item.predefined = true;
						}
						else if (index == 22)
						{
							cell.blocked = 11;
							cell.originallyBlocked = BakingMoldOne;
						}
						else if (index == 23)
						{
							cell.blocked = 12;
							cell.originallyBlocked = BakingMoldOne;
						}
						return cell;
					}
				}
			}
			return cell;
		}

		/// <summary>
		/// The reverse of CellFromCharacter. Blocked levels 1 to 3 take priority over any item, and
		/// an index outside the chosen palette falls back to 0, the plain cell character. A null
		/// cell is written as '.'.
		/// </summary>
		private char CharacterFromCell(int x, int y)
		{
			Cell cell = cells[x, y];
			if (cell != null)
			{
				int armourIndex = cell.armour.Clamp(0, 2);
				int paletteIndex = ((cell.blocked == -1) ? 1 : 0);
				int charIndex = 0;
				if (cell.blocked >= 1 && cell.blocked <= 3)
				{
					charIndex = cell.blocked + BakingMoldFour;
				}
				else if (cell.Item != null)
				{
					if (cell.Item.kind == ItemKind.Cornerstone)
					{
						charIndex = BakingMoldOne;
					}
					else if (cell.Item.kind >= ItemKind.PlasmaBall && cell.Item.kind <= ItemKind.GenShuffle)
					{
						// The kinds in this range are stored as negative values, so the absolute
						// value gives the palette index.
						charIndex = Math.Abs((int)cell.Item.kind);
					}
					else if (cell.Item.kind == ItemKind.FlashBomb)
					{
						charIndex = 19;
					}
					else if (cell.Item.kind == ItemKind.Random)
					{
						charIndex = 20;
					}
					else if (cell.Item.kind == ItemKind.ExtraMovesBomb)
					{
						charIndex = 21;
					}
					else if (cell.BakingMold == null && cell.originallyBlocked == Board.BakingMoldOne && cell.blocked == 11)
					{
						charIndex = 22;
					}
					else if (cell.BakingMold == null && cell.originallyBlocked == Board.BakingMoldOne && cell.blocked == 12)
					{
						charIndex = 23;
					}
					else
					{
						ItemKind itemKind = cell.Item.kind;
						if (itemKind == ItemKind.BlockerBomb)
						{
							// A color blocker is saved as the character of its basis kind. A
							// Random basis maps to (ItemKind)19, which gives index 20; its blocker
							// nature is restored from the "color blocker" extra.
							itemKind = ((cell.Item.blockerBombBasisItemKind == ItemKind.Random) ? ((ItemKind)19) : cell.Item.blockerBombBasisItemKind);
						}
						charIndex = (int)(itemKind + 1);
					}
				}
				if (charIndex < 0 || charIndex >= palettes[armourIndex, paletteIndex].Length)
				{
					charIndex = 0;
				}
				return palettes[armourIndex, paletteIndex][charIndex];
			}
			return '.';
		}

		/// <summary>
		/// Lists the per-cell states that the grid characters cannot express, as phrases for Save's
		/// Extra lines. A null cell yields nothing. Several checks can match the same cell, so one
		/// cell may produce many phrases.
		/// </summary>
		public IEnumerable<string> GetExtraSpawn(int x, int y) {
			bool m3TestsRunning = false;

			if (cells[x, y] != null) {
				if (cells[x, y].blocked == -4) {
					yield return "double chain";
				}

				if (cells[x, y].blocked == -2) {
					yield return "desert";
				}

				if (cells[x, y].blocked == -3) {
					yield return "deep desert";
				}

				if (cells[x, y].Item != null && cells[x, y].Item.turnLimit > 0) {
					if(cells[x, y].Item.iceBomb){
						yield return $"{cells[x, y].Item.turnLimit} turns ice bomb";
						if(m3TestsRunning)
							yield return $"{cells[x, y].Item.turnsLeft} turns left ice bomb";
					}
					else{
						yield return $"{cells[x, y].Item.turnLimit} turns limit";
						if(m3TestsRunning)
							yield return $"{cells[x, y].Item.turnsLeft} turns left";
					}
				}

				// The teleport phrase is emitted only from a cell whose target is on the board and
				// links back to it, so each valid pair is written once.
				if (cells[x, y].teleportTarget != InvalidCell) {
					var target = cells[x, y].teleportTarget;
					if (IsValidCell(target) && GetCell(target).teleportSource == new IntVector2(x, y)) {
						yield return $"teleport to {target.X}x{target.Y}";
					}
				}

				if (cells[x, y].Item != null && cells[x, y].Item.bonus == BonusType.HorizontalBomb) {
					yield return "horizontal bomb";
				}
				if (cells[x, y].Item != null && cells[x, y].Item.bonus == BonusType.VerticalBomb) {
					yield return "vertical bomb";
				}
				if (cells[x, y].Item != null && cells[x, y].Item.bonus == BonusType.AreaBomb) {
					yield return "area bomb";
				}
				if (cells[x, y].Item != null && cells[x, y].Item.bonus == BonusType.Kite) {
					yield return "kite";
				}

				if (cells[x, y].Item != null && cells[x, y].Item.kind == ItemKind.BlockerBomb) {
					yield return "color blocker";
				}

				if (cells[x, y].Item != null && cells[x, y].Item.kind == ItemKind.PlasmaBall) {
					yield return "plasma ball";
				}

				if (cells[x, y].blocked == 7) {
					yield return "ice lv1";
				}
				if (cells[x, y].blocked == 8) {
					yield return "ice lv2";
				}
				if (cells[x, y].blocked == 9) {
					yield return "ice lv3";
				}

				if (cells[x, y].blocked == 4) {
					yield return "sticker lv1";
				}
				if (cells[x, y].blocked == 5) {
					yield return "sticker lv2";
				}
				if (cells[x, y].blocked == 6) {
					yield return "sticker lv3";
				}

				if (cells[x, y].lockState == 1) {
					yield return "lock lv1";
				}
				if (cells[x, y].lockState == 2) {
					yield return "lock lv2";
				}
				if (cells[x, y].lockState == 3) {
					yield return "lock lv3";
				}

				if (cells[x, y].Item != null && cells[x, y].Item.hasKey) {
					yield return "key";
				}

				if (cells[x,y].IsSpawnInversed) {
					yield return "Spawn Inversed";
				}
				if (cells[x,y].IsCornerstoneTargetInversed) {
					yield return "Cornerstone Target Inversed";
				}

				if (baffleWallsBoard.verticalWalls[x, y] == Wall.Unbreakable) {
					yield return "vWall";
				}
				if (baffleWallsBoard.verticalWalls[x, y] == Wall.Level1) {
					yield return "vWall lv1";
				}
				if (baffleWallsBoard.verticalWalls[x, y] == Wall.Level2) {
					yield return "vWall lv2";
				}
				if (baffleWallsBoard.verticalWalls[x, y] == Wall.Level3) {
					yield return "vWall lv3";
				}

				if (baffleWallsBoard.horizontalWalls[x, y] == Wall.Unbreakable) {
					yield return "hWall";
				}
				if (baffleWallsBoard.horizontalWalls[x, y] == Wall.Level1) {
					yield return "hWall lv1";
				}
				if (baffleWallsBoard.horizontalWalls[x, y] == Wall.Level2) {
					yield return "hWall lv2";
				}
				if (baffleWallsBoard.horizontalWalls[x, y] == Wall.Level3) {
					yield return "hWall lv3";
				}

				if (cells[x, y].blockedByTornado == 2) {
					yield return "Tornado";
				}
				if (cells[x, y].blockedByTornado == 1) {
					yield return "Tornado Crack";
				}
				// Multi-cell match-arounds and hidden objects are written only from their CellMin
				// cell, so each object appears once. Collected hidden objects are not written.
				if (cells[x, y].IsMatchAround && cells[x, y].MatchAroundItem.CellMin == new IntVector2(x, y)) {
					var m = cells[x, y].MatchAroundItem;
					yield return "Match around " + m.Visual.Id + (m.Level > 0 ? " " + m.Level.ToString() : "");
				}
				if (cells[x, y].IsMatchAround && cells[x, y].MatchAroundHorzBroken) {
					yield return "MatchAroundHorzBroken";
				}
				if (cells[x, y].IsMatchAround && cells[x, y].MatchAroundVertBroken) {
					yield return "MatchAroundVertBroken";
				}
				if (cells[x, y].HiddenObject != null && !cells[x, y].HiddenObject.Collected && cells[x, y].HiddenObject.CellMin == new IntVector2(x, y)) {
					var h = cells[x, y].HiddenObject;
					yield return "Hidden object " + h.Id + " " + (h.Rotated ? "1" : "0");
				}
				// A walker phrase needs a walker actually found at the position, and it includes
				// the graphic id when one is set.
				if (cells[x,y].blocked == Walker) {
					var walker = FindWalker(new IntVector2(x, y));
					if (walker != null) {
						if (walker.Graphic != null && !String.IsNullOrWhiteSpace(walker.Graphic.Id)) {
							yield return $"walker {walker.Graphic.Id}";
						} else {
							yield return "walker";
						}
					}
				}
				// Both levels are written relative to 11. A cell with blocked 12 and
				// originallyBlocked 13 gives "Baking mold 1/2".
				if (cells[x, y].BakingMold != null && cells[x, y].originallyBlocked > BakingMoldOne && cells[x, y].originallyBlocked <= BakingMoldFour) {
					yield return $"Baking mold {cells[x, y].blocked - 11}/{cells[x, y].originallyBlocked - 11}";
				}
				if (cells[x, y].HasCarpet) {
					yield return "carpet";
				}
				if (cells[x, y].IsBoosterSpawnForbidden) {
					yield return "Booster forbidden";
				}
				if (cells[x, y].IsGenerator) {
					yield return "generator";
				}
				// Spawn weights and spawn order are written only when non-empty, using LevelInfo's
				// string forms.
				if (cells[x, y].SpawnWeights != null && cells[x, y].SpawnWeights.Count > 0) {
					yield return $"spawn weights [{LevelInfo.SpawnWeightsToString(cells[x, y].SpawnWeights)}]";
				}
				if(cells[x, y].SpawnOrder != null && cells[x, y].SpawnOrder.Count > 0) {
					yield return $"spawn order [{LevelInfo.SpawnOrderToString(cells[x, y].SpawnOrder)}]";
				}
			}
		}
	}
}
