/*
 * Runs the tap-activated power-ups (earthquake, sunshine, sonic wave, shuffle, cloud), the water
 * visuals and sounds, and the walker moves. Each power-up handler returns Waiting until a mouse
 * press and then Success or Failed. Power-ups mostly act by setting auto-break and falling-lock
 * timers on target cells, which later processing carries out. A successful power-up clears
 * PowerUpMode and raises PowerUpActivated. Water splash widgets follow items on water cells,
 * stopped splashes are updated until their animation ends, and caustics are grouped into three
 * variants that share one material each. Walkers gain pending steps when hit, and TryMoveWalker
 * advances one cell only after CanMoveWalker returns Success.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Match
{
	/// <summary>
	/// Represents a board where the game is played.
	/// </summary>
	public partial class PlayBoard : Board
	{
		/// <summary>
		/// Called on every update while earthquake mode is active. Selection and hold are cleared
		/// on each call so normal swap input does nothing meanwhile. It returns Failed if the
		/// pressed cell is invalid, not allowed, empty, or yields no targets.
		/// </summary>
		private PowerUpApplyingResult TryHandleEarthquakePowerUp()
		{
			selectedCell = InvalidCell;
			mouseHold = false;
			if (!Input.WasMousePressed())
				return PowerUpApplyingResult.Waiting;

			if (IsValidCell(mouseCell) && CanApplyEarthquakeTo(mouseCell))
			{
				var cell = GetCellSafe(mouseCell);
				if (!cell.IsEmpty && HandleEarthquakePowerUpInternal(cell))
				{
					PowerUpMode = null;
					PowerUpActivated.SafeInvoke(mouseCell);
					BeginTurn();
					return PowerUpApplyingResult.Success;
				}
			}

			return PowerUpApplyingResult.Failed;
		}

		private bool HandleEarthquakePowerUpInternal(Cell selectedCell)
		{
			if (EarthquakeTargetsLoggerEnabled)
			{
				Logger.Write("[Eathquake] Targets:");
			}

			// Up to EarthquakePowerUpDestroyCount cells are chosen from the selected cell using
			// EarthquakePriorities.
			var targetsToDestroy = targetFinder.GetTargets(selectedCell,
				The.Config.EarthquakePowerUpDestroyCount,
				EarthquakeTargetsLoggerEnabled,
				EarthquakePriorities);

			// Set before the target check, so it stays set even when no target is found.
			shouldWaitPowerUp = true;

			// The gap between the Start and DestroyHere markers delays every break until the
			// overlay reaches its destroy point.
			var earthquakeFxAnimation = BoardAnimsFrame["EarthQuakeFXOverlay"].DefaultAnimation;
			double start = earthquakeFxAnimation.Markers["Start"].Time;
			double end = earthquakeFxAnimation.Markers["DestroyHere"].Time;
			float time = (float) (end - start);

			for (int j = 0; j < targetsToDestroy.Count; j++)
			{
				var cell = targetsToDestroy[j];
				// Example with 4 targets and time 0.5: the lock is max(1, 1.0 + 0.5) = 1.5 s, and
				// the breaks fall at 0.75, 1.0, 1.25 and 1.5 s. The lock therefore lasts until the
				// last break, and never less than 1 s.
				cell.lockedFromFallingTimer = Math.Max(1.0f, 0.25f * targetsToDestroy.Count + time);
				cell.IsTargeted = true;
				cell.autoBreakAttribute = BreakType.Earthquake;
				cell.autoBreakTimer = (j + 1) * 0.25f + time;
			}

			hdl.Tasks.Add(ShakeItems());
			return targetsToDestroy.Any();
		}

		/// <summary>
		/// The pressed cell only has to be valid. Every ice cell on the board that is not held by a
		/// longboard or a lock becomes a target.
		/// </summary>
		private PowerUpApplyingResult TryHandleSunshinePowerUp()
		{
			selectedCell = InvalidCell;
			mouseHold = false;
			if (!Input.WasMousePressed())
				return PowerUpApplyingResult.Waiting;

			if (IsValidCell(mouseCell))
			{
				var targetCells = new List<Cell>();
				for (int i = 0; i < width; i++)
				{
					for (int j = 0; j < height; j++)
					{
						var currentcell = cells[i, j];
						if (currentcell != null && currentcell.IsIce && currentcell.isLockedByLongboard == false && !currentcell.BlockedByLock)
						{
							targetCells.Add(currentcell);
						}
					}
				}

				if (targetCells.Any())
				{
					PowerUpMode = null;
					PowerUpActivated?.Invoke(mouseCell);
					shouldWaitPowerUp = true;
				}

				// Each target is paired with its distance from the pressed cell, and that pair is
				// passed to its task.
				List<(Cell cell, float distance)> sortedCells = [.. targetCells.Select(c => (cell: c, distance: (c.Position - mouseCell).Length()))];

				var sunshineTasks = new List<IEnumerator<object>>();
				foreach (var cellInfo in sortedCells)
				{
					sunshineTasks.Add(SunshineDestroyTask(cellInfo));
				}

				// The first step only yields. On the next step the cell is checked again, because
				// it may have lost its ice or become longboard-locked after collection.
				IEnumerator<object> SunshineDestroyTask((Cell cell, float distance) cellInfo)
				{
					yield return 0f;

					if (!cellInfo.cell.IsIce || cellInfo.cell.isLockedByLongboard)
						yield break;

					cellInfo.cell.RemoveIceCube(cellInfo.cell);
					cellInfo.cell.Break(BreakType.SunshinePowerUp);
					yield break;
				}

				hdl.Tasks.Add(DestroySunshineCells());

				// All tasks are advanced once per frame. The loop runs backwards so that RemoveAt
				// does not skip the next task. The shake runs only if there was at least one task.
				IEnumerator<object> DestroySunshineCells()
				{
					bool runAnimation = sunshineTasks.Any();

					while (sunshineTasks.Any())
					{
						for (int i = sunshineTasks.Count - 1; i >= 0; i--)
						{
							if (!sunshineTasks[i].MoveNext())
								sunshineTasks.RemoveAt(i);
						}
						yield return null;
					}

					if (runAnimation)
						ShakeItemsAsync();
					yield break;
				}

				// This check comes after the task is queued. With no ice on the board, the task
				// finishes at once, PowerUpMode stays set and Failed is returned.
				if (!targetCells.Any())
					return PowerUpApplyingResult.Failed;

				The.SoundManager.PlaySound("SunshineFX");
				return PowerUpApplyingResult.Success;
			}

			return PowerUpApplyingResult.Failed;
		}

		/// <summary>
		/// Unlike the earthquake and sunshine handlers, this one leaves the current selection
		/// untouched.
		/// </summary>
		private PowerUpApplyingResult TryHandleSonicWavePowerUp()
		{
			if (!Input.WasMousePressed())
				return PowerUpApplyingResult.Waiting;

			if (IsValidCell(mouseCell) && TryFireSonicWavePowerUp())
			{
				PowerUpMode = null;
				PowerUpActivated.SafeInvoke(mouseCell);
				return PowerUpApplyingResult.Success;
			}

			return PowerUpApplyingResult.Failed;
		}

		/// <summary>
		/// Every idle, unlocked cell holding a Cornerstone with no falling lock becomes a wave
		/// source. Each wave covers up to three cells along that cell's fall direction. It returns
		/// true only if at least one cell was marked, and only then starts a turn.
		/// </summary>
		private bool TryFireSonicWavePowerUp()
		{
			var startCells = new List<Lime.IntVector2>();
			for (int i = 0; i < width; i++)
				for (int j = height - 1; j >= 0; j--)
				{
					var cell = cells[i, j];
					if (cell != null && !cell.isLockedByLongboard && cell.Item != null && cell.Item.kind == ItemKind.Cornerstone &&
						cell.state == CellState.Idle && !cell.BlockedByLock && cell.lockedFromFallingTimer <= 0)
					{
						startCells.Add(new Lime.IntVector2(i, j));
					}
				}

			bool anyBlocked = false;
			bool fired = false;
			foreach (var cellPos in startCells)
			{
				var cell = GetCell(cellPos);

				// A source cell that has an obstacle breaks after 0.25 s.
				if (cell.blocked != 0)
					cell.AutoBreak(0.25f);

				var direction = cell.FallDirection.ToIntVector();
				bool includeCarpet = cell.HasCarpet;

				for (int k = 1; k <= 3; k++)
				{
					var pos = cellPos + direction * k;
					// The wave stops at the board edge, a carpet obstacle, a tornado or a
					// longboard lock. Cells beyond that point are never reached.
					if (!IsValidCell(pos))
						break;

					var nextCell = GetCell(pos);
					if (nextCell.blocked == (int)BlockedType.CarpetBlocked || nextCell.blockedByTornado != 0 || nextCell.isLockedByLongboard)
						break;

					// Carpet spreads only while each cell passed holds a crushable obstacle and no
					// lock. Once this turns false it stays false for the rest of this wave.
					if (includeCarpet)
					{
						if (!carpetSpreadersCrushableObstacles.Contains(nextCell.blocked) || nextCell.BlockedByLock)
							includeCarpet = false;
					}

					if (nextCell.state == CellState.Idle || nextCell.Item == null)
					{
						// && binds tighter than ||, so a cell qualifies by having a
						// non-Cornerstone item, a match around it, an obstacle, or a breakable
						// wall on the side facing the source. It must also be unlocked and not
						// already scheduled.
						if (!nextCell.BlockedByLock && nextCell.autoBreakTimer <= 0 &&
							(nextCell.Item != null && nextCell.Item.kind != ItemKind.Cornerstone ||
							 nextCell.IsMatchAround || nextCell.blocked != 0 ||
							 IsWallOnDirection(pos, DirectionHelpers.Inverse(cell.FallDirection), WallDetectionMode.OnlyBreakable))
							)
						{
							// Distances 1, 2 and 3 break at 0.2, 0.4 and 0.6 s, so the wave breaks
							// cells outward.
							nextCell.autoBreakTimer = k * 0.2f;
							nextCell.autoBreakAttribute = BreakType.SonicWave;
							nextCell.lockedFromFallingTimer = DefaultTurnLimitDieTime + DieTime;
							nextCell.AutoBreakWithCarpet = includeCarpet;
							anyBlocked = true;
						}

					}
				}

				var waveWidget = FireEffect("SonicWaveFX", CellCenter(cellPos), "Start", null);
				waveWidget.Rotation = cell.FallDirection.ToAngleDeg() - 90;

				fired = true;
			}

			// The sound plays whenever any source fired, even when nothing was marked and the
			// handler reports Failed.
			if (fired)
				The.SoundManager.PlaySound("SonicWave", null, 0f, 50, 1f, 1f);

			if (anyBlocked)
			{
				BeginTurn();
				return true;
			}
			return false;
		}

		private PowerUpApplyingResult TryHandleShufflePowerUp()
		{
			if (!Input.WasMousePressed())
				return PowerUpApplyingResult.Waiting;

			// Shuffle with allowMatches true decides success, and the mouse cell only has to be
			// valid.
			if (IsValidCell(mouseCell) && Shuffle(allowMatches: true))
			{
				PowerUpMode = null;
				PowerUpActivated.SafeInvoke(mouseCell);
				return PowerUpApplyingResult.Success;
			}

			return PowerUpApplyingResult.Failed;
		}

		private PowerUpApplyingResult TryHandleCloudPowerUp()
		{
			if (!Input.WasMousePressed())
				return PowerUpApplyingResult.Waiting;

			bool IsValidCellForCloud(Cell cell) =>
				cell.blockedByTornado == 0 && cell.blocked == (int) BlockedType.Rocket && cell.autoBreakTimer <= 0 && !cell.isLockedByLongboard;

			// At least one rocket obstacle must exist, counted without cells on the longboard. The
			// pressed cell is the first target if it qualifies, and the rest are drawn at random.
			if (IsValidCell(mouseCell) && NumBlockedCells((int)BlockedType.Rocket, localOnLongboard: false) > 0)
			{
				var firstSelectedCell = GetCell(mouseCell);
				var targets = new List<Cell>();
				if (IsValidCellForCloud(firstSelectedCell))
					targets.Add(firstSelectedCell);
				var rocketCells = SpecificCells(IsValidCellForCloud).ToList();

				// At most five targets. Random picks repeat until that many distinct cells are
				// collected, and duplicates are skipped.
				int cellsToDestroyCount = Math.Min(5, rocketCells.Count);
				while (targets.Count < cellsToDestroyCount)
				{
					var randomCell = Toolbox.Random(rocketCells);
					if (!targets.Contains(randomCell))
						targets.Add(randomCell);
				}

				playCloudSound = true;
				The.SoundManager.PlaySound("ThunderNew");
				for (int j = 0; j < targets.Count; j++)
				{
					// Breaks fall 0.25 s apart, so five targets break at 0.25 to 1.25 s. Each
					// target is held from falling for 2 s.
					float timer = (j + 1) * 0.25f;
					var cell = targets[j];
					cell.autoBreakTimer = timer;
					cell.lockedFromFallingTimer = 2.0f;
					cell.autoBreakAttribute = BreakType.Cloud;
				}

				// playCloudSound is cleared once count * 0.25 s have passed, which matches the
				// last break time.
				tasks.Add(Lime.Task.Delay(targets.Count * 0.25f, () => playCloudSound = false));
				PowerUpMode = null;
				PowerUpActivated.SafeInvoke(mouseCell);
				return PowerUpApplyingResult.Success;
			}

			return PowerUpApplyingResult.Failed;
		}

		/// <summary>
		/// Does nothing in bot runs. Only cells with an item and no obstacle are handled. A splash
		/// is created once the item is neither falling-locked nor dying. It follows the item and is
		/// dropped when a lock or dying state begins, or when the cell is no longer water.
		/// </summary>
		protected override void UpdateWaterSplashState(float delta)
		{
			if (Testing.Bot.Running || Testing.Bot.BatchRunning)
				return;

			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					var cell = GetCell(x, y);
					if (cell == null || cell.Item == null || cell.blocked != 0) continue;

					if (cell.IsWater)
					{
						if (cell.Item.WaterSplashVisual == null)
						{
							if (cell.lockedFromFallingTimer <= 0 &&
							    cell.state != CellState.Dying &&
							    cell.state != CellState.DyingSpecial &&
							    cell.state != CellState.DyingSpiral)
							{
								// The clone is unlinked and placed at the cell center. It runs the
								// animation named after the fall direction and is stored on the
								// item, so it is created only once per item.
								var waterSplashWidget = cell.Item.WaterSplashVisual = waterSplashTemplate.DeepCloneFast<Lime.Widget>();
								waterSplashWidget.Unlink();
								waterSplashWidget.Position = CellCenter(x, y);
								waterSplashWidget.RunAnimation(cell.FallDirection.ToString());
								waterSplashWidget.Update(delta);
								// The latest new splash is recorded in waterSplashSoundRequest.
								waterSplashSoundRequest = waterSplashWidget;
							}
						}
						else
						{
							cell.Item.WaterSplashVisual.Position = cell.Item.position;
							cell.Item.WaterSplashVisual.Update(delta);
							
							if (cell.lockedFromFallingTimer > 0 ||
							    cell.state is CellState.Dying or CellState.DyingSpecial or CellState.DyingSpiral)
							{
								DisableSplash(cell.Item);
							}
						}
					}
					else if (!cell.IsWater && cell.Item.WaterSplashVisual != null)
						DisableSplash(cell.Item);
				}
			}
		}
		
		/// <summary>
		/// Follows the chain of cells from a water cell, using fall directions and teleports. Items
		/// that must move, starting at 1 for the Cornerstone, are counted against non-water cells
		/// where they can land. Example: water(item), land, land gives 2 items to cover, and
		/// coverage reaches 2 on the second land cell, so the result is true.
		/// </summary>
		private bool CanTraverseWater(Cell cell)
		{
			if (cell == null || !cell.IsWater)
				return false;
			
			Cell currentCell = cell;
			var itemsToCover = 1; // Cornerstone
			var coveredItems = 0;
			Direction prevDirection = currentCell.FallDirection;
			// Each teleport is passed at most once, so a loop of teleports ends the walk.
			var passedTeleports = 0;
			
			while (currentCell != null)
			{
				var pos = currentCell.Position;
				if (IsCellBlocked(currentCell))
				{
					// We shouldn't go through the wall,
					// but can hit it with Cornerstone.
					return coveredItems >= itemsToCover;
				}

				// A non-water cell holding an item adds one to both counts, so it neither helps
				// nor hurts.
				if (!currentCell.IsWater)
					++coveredItems;
				if (currentCell.Item != null)
					++itemsToCover;

				if (coveredItems >= itemsToCover)
					return true;
				
				// The walk ends at a wall in the fall direction, or at a non-water cell that turns
				// away from the last water cell's fall direction.
				if (IsWallOnDirection(pos.X, pos.Y, currentCell.FallDirection.ToIntVector()) ||
				    (!currentCell.IsWater && currentCell.FallDirection != prevDirection))
				{
					return coveredItems >= itemsToCover;
				}
				
				if (currentCell.IsWater)
					prevDirection = currentCell.FallDirection;

				if (currentCell.teleportTarget != InvalidCell)
				{
					// TeleportFlag bits accumulate in passedTeleports. Seeing a bit again means a
					// cycle, so the walk stops there.
					if ((passedTeleports & currentCell.TeleportFlag) != 0)
						return coveredItems >= itemsToCover;
					passedTeleports |= currentCell.TeleportFlag;
					currentCell = GetCellSafe(currentCell.teleportTarget);
				}
				else
				{
					var newPos = pos + currentCell.FallDirection.ToIntVector();
					currentCell = GetCellSafe(newPos);
				}
			}
			
			// Leaving the board (GetCellSafe returns null) ends the walk with the plain count
			// comparison.
			return coveredItems >= itemsToCover;
		}
		
		/// <summary>
		/// Update Water animations.
		/// </summary>
		/// <param name="delta">Time in seconds to pass since previous update call.</param>
		private void UpdateWaterAnimations(float delta)
		{
			foreach (var waterPiece in waterPieces)
			{
				var caustic = waterPiece?.Caustic;
				caustic?.Update(delta);
			}

			// Stopped splashes keep being updated until their default animation ends, and then
			// they are removed.
			foreach (var splash in waterDyingAnimations)
				splash.Update(delta);
			waterDyingAnimations.RemoveAll(w => !w.DefaultAnimation.IsRunning);
		}

		/// <summary>
		/// Show Water animation.
		/// </summary>
		public void ShowWater()
		{
			// The groups are rebuilt and their materials restored before the Show animation runs.
			FillWaterAnimations();

			for (int i = 0; i <= waterPieces.GetUpperBound(0); i++)
			{
				for (int j = 0; j <= waterPieces.GetUpperBound(1); j++)
				{
					var pieceCaustic = waterPieces[i,j]?.Caustic;
					pieceCaustic?.RunAnimation("Show", "Visibility");
				}
			}
		}

		/// <summary>
		/// Hides Water animation.
		/// </summary>
		public void HideWater()
		{
			for (int i = 0; i <= waterPieces.GetUpperBound(0); i++)
			{
				for (int j = 0; j <= waterPieces.GetUpperBound(1); j++)
				{
					var pieceCaustic = waterPieces[i,j]?.Caustic;
					pieceCaustic?.RunAnimation("Hide", "Visibility");
				}
			}
		}

		/// <summary>
		/// Disables Water Splash animation and sound.
		/// </summary>
		/// <param name="item">Item, which contains splash and sound to disable.</param>
		private void DisableSplash(Item item)
		{
			DisableSplashWidget(item.WaterSplashVisual);
			item.WaterSplashVisual = null;
		}

		public void DisableSplashWidget(Lime.Widget waterSplashWidget)
		{
			// Any sound linked to the widget fades out over 0.5 s. The widget is then handed to
			// waterDyingAnimations, which updates it while Stop plays.
			if (waterSplashSounds.TryGetValue(waterSplashWidget, out var sound))
			{
				sound.Stop(0.5f);
				waterSplashSounds.Remove(waterSplashWidget);
			}		
			
			waterDyingAnimations.Add(waterSplashWidget);
			waterSplashWidget.RunAnimation("Stop");
		}

		/// <summary>
		/// Disables the Water caustic at the given position, if there is a Water piece there.
		/// </summary>
		/// <param name="x">Absolute position from left to rigth, where caustic is requested.</param>
		/// <param name="y">Absolute position from bottom to top, where caustic is requested.</param>
		private void TryDisableCausticAtPosition(int x, int y)
		{
			var waterPiece = waterPieces[x, y];
			waterPiece?.DisableCaustic();
		}

		/// <summary>
		/// Initializes the Water splash template and the Water caustic widgets.
		/// </summary>
		private void InitializeWaterWidgets()
		{
			// The template and sound map are set before the bot check, so they exist in bot runs
			// too, but caustics are skipped there.
			waterSplashTemplate = BoardAnimsFrame["Splash"];
			waterSplashSounds = [];

			if (Testing.Bot.Running || Testing.Bot.BatchRunning)
				return;

			//Caustics
			for (int x = 0; x < (width + 2); x++)
			{
				// The loops span width + 2 by height + 2 water pieces.
				for (int y = 0; y < (height + 2); y++)
				{
					var waterWidget = waterPieces[x, y];
					// A piece with this texture number disables the caustics of its 2x2 block,
					// itself included. It then gets one big caustic centered half a cell past
					// CellCenter(x - 1, y - 1).
					if ((waterWidget != null) && waterWidget.TextureNumber == 15)
					{
						var bigWaterBetweenLongboards = false;
						if (IsLongboard)
						{
							// On a longboard, no big caustic is made if the piece lies on an
							// area's right edge (horizontal) or bottom edge (vertical). All four
							// caustics stay disabled.
							var longboardDirection = LongboardActiveAreas[0].Direction;
							for (int i = 0; i < LongboardActiveAreas.Count; i++)
							{
								var area = GetLongboardAreaRectangle(i);
								if ((longboardDirection == LongboardDirection.Horizontal && x == area.Right) ||
									(longboardDirection == LongboardDirection.Vertical && y == area.Bottom))
								{
									bigWaterBetweenLongboards = true;
									break;
								}
							}
						}

						TryDisableCausticAtPosition(x, y);
						TryDisableCausticAtPosition(x + 1, y);
						TryDisableCausticAtPosition(x, y + 1);
						TryDisableCausticAtPosition(x + 1, y + 1);
						if (!bigWaterBetweenLongboards)
							waterWidget.InitializeCaustic(BoardAnimsFrame, "WaterCellBigTexture", CellCenter(x - 1, y - 1) + Board.CellSize / 2);
					}
				}
			}

			// Remaining water cells whose piece was not disabled by a big block get a single-cell
			// caustic.
			for (int x = 0; x < width; x++)
				for (int y = 0; y < height; y++)
				{
					var cell = GetCellSafe(x, y);
					if (cell == null || !cell.IsWater)
						continue;

					var waterPiece = GetWaterAtPosition(x, y);
					if (waterPiece.CausticDisabled)
						continue;

					waterPiece.InitializeCaustic(BoardAnimsFrame, "WaterCell", CellCenter(x, y));
				}

			FillWaterAnimations();
		}

		/// <summary>
		/// Creates and initializes two dimensional array of Water pieces.
		/// </summary>
		private void FillWaterAnimations()
		{
			// Caustics are grouped by AnimationVariant into three lists.
			waterAnimations = new(3);
			for (int i = 0; i < 3; i++)
				waterAnimations.Add([]);

			var area = IsLongboard ? CalcLongboardAreaCutout(CurrentLongboardAreaIndex) : new Lime.IntRectangle(-1, -1, width, height);

			// Both loops include Right and Bottom.
			for (int x = area.Left; x < area.Right + 1; x++)
			{
				for (int y = area.Top; y < area.Bottom + 1; y++)
				{
					var waterPiece = GetWaterAtPosition(x, y);

					if (waterPiece == null || waterPiece.Caustic is null)
						continue;

					waterPiece.RestoreMaterial();
					waterAnimations[waterPiece.AnimationVariant].Add(waterPiece.Caustic);
				}
			}
			
			//Align the material for all caustics in the animation group with the first caustic
			for (int i = 0; i < 3; i++)
			{
				var firstAnimation = waterAnimations[i].FirstOrDefault();
				if (firstAnimation is {})
				{
					// Every caustic in a group takes the first caustic's Sand_Mask_2 material, so
					// the whole group renders with one shared material.
					var material = firstAnimation.Find<Lime.Image>("Sand_Mask_2").Material;
					foreach (var anim in waterAnimations[i])
						anim.Find<Lime.Image>("Sand_Mask_2").Material = material;
				}
			}
		}

		/// <summary>
		/// Returns name of the random Water sound.
		/// </summary>
		/// <returns>Random Water sound name.</returns>
		private string GetWaterSoundName()
		{
			// The previous index is removed from 1 to 8, so a sound never repeats twice in a row.
			// For example, if the last index was 3, the pick comes from 1, 2 and 4 to 8, and 4
			// yields "WaterCell04".
			var randomizer = new List<int>(Enumerable.Range(1, 8));
			randomizer.Remove(lastWaterSoundIndex);
			lastWaterSoundIndex = Toolbox.Random(randomizer);
			return $"WaterCell{lastWaterSoundIndex:00}";
		}

		/// <summary>
		/// Plays random water sound.
		/// </summary>
		private void PlayWaterSound(Lime.Widget widget)
		{
			var sound = The.SoundManager.PlaySound(GetWaterSoundName());
			// The sound is keyed by its splash widget, so DisableSplashWidget can stop it later.
			waterSplashSounds.Add(widget, sound);
		}

		/// <summary>
		/// True if any water cell holds a live item on an unblocked cell. TryMoveWalker waits while
		/// this is true.
		/// </summary>
		private bool AnyWaterCellHasTraversingItem()
		{
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					var cell = GetCellSafe(x, y);
					if (cell == null || !cell.IsWater || cell.Item == null || cell.blocked != 0)
						continue;

					if (cell.state == CellState.Dying || cell.state == CellState.DyingSpecial || cell.state == CellState.DyingSpiral)
						continue;

					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Hits on arrived walkers are ignored. Each other hit adds one pending step, removes the
		/// free step and sets WalkerWasHit.
		/// </summary>
		private void HitWalker(Lime.IntVector2 pos, BreakType breakType)
		{
			var walker = FindWalker(pos);
			if (walker != null)
			{
				if (!walker.HasArrived)
				{
					WalkerWasHit = true;
					walker.HaveFreeStep = false;
					walker.PendingSteps = walker.PendingSteps + 1;

					if (!Testing.Bot.Running)
						walker.Graphic.RunAnimation("Hit");

					if (breakType == BreakType.Match)
						walker.WasEverHitByMatch = true;
				}
			}
		}
		private void BreakCellInFrontOfWalker(Match.BoardItems.Walker walker, BreakType breakType)
		{
			var score = 0;
			var p0 = walker.GetCell(0);
			var p1 = walker.GetCell(1);

			// Acts only if the cell ahead is processing a match or a wall between the two cells
			// breaks. A half walker facing an idle bonus or FlashBomb kills and fires it instead
			// of breaking nearby cells.
			if (IsMatchProcessing(p1.X, p1.Y) ||
				BreakWallOnDirection(p0.X, p0.Y, p1 - p0, ref score))
			{
				var cell1 = GetCell(p1);
				if (walker.IsHalf && cell1.Item != null && (cell1.Item.bonus != BonusType.None || cell1.Item.kind == ItemKind.FlashBomb) &&
						cell1.state == CellState.Idle)
				{
					Die(cell1, breakType);
					FireBonus(p1);
					return;
				}
				BreakNearby(p1.X, p1.Y, p0.X, p0.Y);
			}
		}

		private bool BreakWallOnDirection(int x, int y, Lime.IntVector2 direction, ref int score)
		{
			// X is tested first. Negative Y maps to above, so y grows downward. A zero vector
			// returns false.
			if (direction.X > 0)
				return BreakWallOnRight(x, y, ref score);
			if (direction.X < 0)
				return BreakWallOnLeft(x, y, ref score);
			if (direction.Y < 0)
				return BreakWallAbove(x, y, ref score);
			if (direction.Y > 0)
				return BreakWallBelow(x, y, ref score);
			return false;
		}

		/// <summary>
		/// Permanent obstacles give Blocked. Transient states give Pending, so the caller can retry
		/// later. The other half of the same parent counts as passable and is returned through
		/// otherHalf.
		/// </summary>
		private WalkerMoveAttemptResult CanMoveWalker(Match.BoardItems.Walker walker, Lime.IntVector2 position, Lime.IntVector2 nextPosition,
			bool checkOtherHalf, out Match.BoardItems.Walker otherHalf)
		{
			otherHalf = null;

			var cell = GetCell(position);
			var nextCell = GetCell(nextPosition);

			var direction = nextPosition - position;
			if (IsWallOnDirection(position, direction) || nextCell.isLockedByLongboard || nextCell.blockedByTornado != 0)
			{
				return WalkerMoveAttemptResult.Blocked;
			}

			if (nextCell.BlockedByLock)
			{
				return WalkerMoveAttemptResult.Blocked;
			}

			if (nextCell.Item is { kind: ItemKind.BlockerBomb } || nextCell.IsMatchAround)
			{
				return WalkerMoveAttemptResult.Blocked;
			}

			if (checkOtherHalf && nextCell.blocked == (int) BlockedType.WalkerHalf)
			{
				// Another walker that still has pending or free steps may move away, so the result
				// is Pending rather than Blocked.
				var otherWalker = FindWalker(nextPosition);
				if (walker.IsHalf && otherWalker.IsHalf && (walker.Parent == otherWalker.Parent))
				{
					otherHalf = otherWalker;
				}
				else if (otherWalker != null)
				{
					if (otherWalker.PendingSteps > 0 || otherWalker.HaveFreeStep)
						return WalkerMoveAttemptResult.Pending;
				}
			}

			if (nextCell.blocked != 0 && otherHalf == null)
			{
				return WalkerMoveAttemptResult.Blocked;
			}

			if (nextCell.state is CellState.SwappingForward or CellState.SwappingBackward or CellState.FlyingTo or CellState.Falling or CellState.SwappingWithWalker)
			{
				return WalkerMoveAttemptResult.Pending;
			}

			if (nextCell.lockedFromFallingTimer > 0)
			{
				return WalkerMoveAttemptResult.Pending;
			}

			if (walker.IsHalf && nextCell.Item != null)
			{
				// A half walker may enter only cells whose item kind lies between Fly and
				// Butterfly in enum order, or is Trash1 or Cornerstone.
				if (((int)nextCell.Item.kind < (int)ItemKind.Fly || (int)nextCell.Item.kind > (int)ItemKind.Butterfly) &&
					(nextCell.Item.kind != ItemKind.Trash1 && nextCell.Item.kind != ItemKind.Cornerstone))
				{
					return WalkerMoveAttemptResult.Blocked;
				}
			}

			if (nextCell.state == CellState.Dying && nextCell.Item != null && nextCell.Item.turnLimit > 0)
			{
				return WalkerMoveAttemptResult.Pending;
			}

			return WalkerMoveAttemptResult.Success;
		}
		
		private WalkerMoveAttemptResult TryMoveWalker(Match.BoardItems.Walker walker)
		{
			// If there is a conveyor belt on the board then wait until it move all items.
			if (processingTurn && !conveyorsMoved && !Testing.Bot.MadeTestTurn || AnyWaterCellHasTraversingItem())
				return WalkerMoveAttemptResult.Pending;
			
			// Callers must not move a walker that has already arrived.
			if (walker.HasArrived)
				throw new InvalidOperationException();

			var position = walker.GetCell(0);
			var nextPosition = walker.GetCell(1);

			var cell = GetCell(position);
			var nextCell = GetCell(nextPosition);

			var ok = CanMoveWalker(walker, position, nextPosition, true, out var otherHalf);
			if (ok != WalkerMoveAttemptResult.Success)
				return ok;
				
			// The walker takes the next cell as WalkerHalf. The old cell is freed and held from
			// falling for ItemWalkerSwapTime.
			cell.lockedFromFallingTimer = ItemWalkerSwapTime;
			cell.state = CellState.Idle;
			nextCell.state = CellState.Idle;
			cell.blocked = 0;
			nextCell.blocked = (int) BlockedType.WalkerHalf;

			if (nextCell.Item != null)
			{
				// A half walker destroys any item that is not a Cornerstone. Otherwise the item
				// moves back into the vacated cell, animated as SwappingWithWalker.
				if (walker.IsHalf && nextCell.Item.kind != ItemKind.Cornerstone)
				{
					Die(nextCell, BreakType.Walker);
				}
				else
				{
					cell.Item = nextCell.Item;
					nextCell.Item = null;
					cell.state = CellState.SwappingWithWalker;
					cell.timer = 0.0f;
					cell.direction = nextPosition - position;
				}
			}

			walker.CurrentOffset += walker.MoveDir;
			walker.MoveFrac = 1.0f;

			// A full walker arrives when its offset reaches the last path cell. With 5 cells, that
			// is offset 4. Halves arrive only when they meet.
			if (!walker.IsHalf && (walker.CurrentOffset >= (walker.Parent.Cells.Count - 1)))
			{
				walker.HasArrived = true;
			}

			if (otherHalf != null)
			{
				walker.HasArrived = true;
				otherHalf.HasArrived = true;
			}
			
			// Carpet spreads forward onto the newly entered cell.
			if (cell.HasCarpet && !nextCell.HasCarpet)
			{
				ApplyCarpet(nextCell);
			}

			return WalkerMoveAttemptResult.Success;
		}
    }
}
