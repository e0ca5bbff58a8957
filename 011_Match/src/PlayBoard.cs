/*
 * Applies the effects of hits and bonuses to special board elements: wrapped candies, baking
 * molds, kite generators, and the beam, flash and plasma-ball bonuses. Hitting a baking mold cell
 * fills it; once every cell of the mold is full, a task waits for the grow animations, plays the
 * removal effect and then clears the mold from its cells. Line bonuses walk cells in a direction
 * and schedule timed auto-breaks and wall breaks, then add one projectile whose flight time
 * matches the longest lane reached. StartFlash picks the target items and returns the jump count
 * and bonus timer that the FlashTask overload takes next. The projectiles list, fireworkCounter
 * and idleSteps are shared between these paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Yuzu;

namespace Match
{
	public partial class PlayBoard : Board
	{
		public const string BakingMoldCollectSound = "BakingMoldCollect";

		/// <summary>
		/// Incremented once per mold in RemoveBakingMold, when its last cell fills.
		/// </summary>
		public int RemovedBakingMoldCount;

		/// <summary>
		/// Takes one health point from a wrapped candy and collects it once health reaches zero,
		/// either immediately or after its hit animations.
		/// </summary>
		protected void HitWrappedCandy(Cell cell)
		{
			var candy = cell.Item.WrappedCandy;
			// Candies that refuse the hit get no score and keep their health.
			if (!candy.CanBeHit())
			{
				return;
			}
			AddScore(cell.Position.X, cell.Position.Y, Match.BoardItems.WrappedCandy.ScoresForHit, 0, ItemKind.WrappedCandy);
			// The clamp keeps health within 0..3, so a hit at 0 stays at 0 instead of going
			// negative.
			candy.Health = Lime.Mathf.Clamp(candy.Health - 1, 0, 3);
			// In frame-skip mode no animation runs, so collection happens synchronously; otherwise
			// it waits for the animation callback, which rechecks health at that moment.
			if (Testing.Bot.FrameSkipMode)
			{
				if (candy.Health == 0)
				{
					CollectWrappedCandy(candy, true);
				}
			}
			else
			{
				candy.PlayHitAnimations(() =>
				{
					if (candy.Health == 0)
					{
						CollectWrappedCandy(candy, false);
					}
				});
			}
		}

		/// <summary>
		/// Scores the candy when collected instantly; otherwise holds its cell against falling.
		/// Then removes it and raises the collected event with the same flag.
		/// </summary>
		protected void CollectWrappedCandy(Match.BoardItems.WrappedCandy candy, bool instantCollection)
		{
			var cell = candy.Item.cell;
			// The score is ScoresForHit times the health the candy has left, e.g. 2 health left
			// gives twice the per-hit score.
			if (instantCollection)
			{
				AddScore(cell.Position.X, cell.Position.Y, Match.BoardItems.WrappedCandy.ScoresForHit * candy.Health, 0, ItemKind.WrappedCandy);
			}
			else
			{
				// Keeps items from falling through this cell for 0.75 s while the animated
				// collection plays.
				cell.lockedFromFallingTimer = 0.75f;
			}
			RemoveWrappedCandy(candy);
			InvokeWrappedCandyCollectedEvent(candy, instantCollection);
		}

		private const string FlashTaskTag = "FlashTaskTag";
		private const float ConveyorIdleAnimationDelay = 6;
		private const string ConveyorPortalTransitionTaskTag = "ConveyorPortalTransitionTaskTag";

		private Source.Game.IMouseInputSource Input;
		private Dictionary<Widget, Lime.Sound> waterSplashSounds;
		private Lime.Widget waterSplashSoundRequest;
		private const int waterSoundsCount = 8;
		public bool WalkerWasHit = false;

		private const float DefaultItemFallSpeed = 8;
		private const float DefaultItemFallAcceleration = 5;
		private const float DefaultItemFallMaxSpeed = 12;
		private const float DefaultDieTime = 0.2f;
		private const float DefaultTurnLimitDieTime = 0.6f;
		private const float DefaultLineBreakSpeed = 0.08f;
		private const float IceBombIcoRotationSpeed = 360.0f / 14f;

		private const float ItemRotationDamping = 5;
		private const float ItemRotationSpringAcceleration = 100;
		private const float ItemRotationStopSpeed = 10;

		private const float SquatTime = 2f;

		private BoardLogger.Log log;
		public static bool EarthquakeTargetsLoggerEnabled;
		public static bool KiteTargetsLoggerEnabled;
		public int[] MatchedMarbles;
		public int TurnsMade;
		public int TrashPeriod;
		public bool Locked;
		public bool LockedByLastTurn;
		public bool CheatLocked;
		public bool SpawnTimeBonuses;
		public TimeBonusActivatedCallback OnTimeBonus;
		public Action<Lime.IntVector2> OnSurpriseRewardPopup;
		public Action<bool> OnAllMovesFound;
		public Action<int> OnMulticombo;
		public Action OnChainReaction;
		public Action OnBigExplosion;
		public Action OnFlashBomb;
		public Action<Item> OnMarbleSpawned;
		public Action<Item> OnBonusSpawned;
		public Action<Item, Item> OnSwap;
		public Action<Item, Item> OnBeforeSwap;
		public Action<Item> OnFireBonus;
		public Action OnBeginTurn;
		public Action OnEndTurn;
		public Action<PowerUpType> TogglePowerUpModeForRecorder;
		public bool PreventMatchedColumns;
		public int SpawnedDecorativeItems;
		public int SpawnedDecorativeLiteItems;
		public int TotalSpawnedTicketManiaItems;
		public int SpawnMoreStones;
		public int StoneSpawnInterval;
		public int SpawnMoreBlockerBomb;
		public int BlockerBombSpawnInterval;
		public int BlockerBombCapacity;
		public int SpawnMoreExtraMovesBombs;
		public int ExtraMovesBombSpawnInterval;
		public int ExtraMovesBombMoves;
		public bool ShufflePredefindedMarblesDisabled;
		public PowerUpType? PowerUpMode;
		public Action<Lime.IntVector2> PowerUpActivated;
		public Action ScoreAdded;
		public CollectedResourceCallback CollectedResource;
		public DecorativeItemCollectedCallback DecorativeItemCollected;
		public DecorativeLiteItemCollectedCallback DecorativeLiteItemCollected;
		public TicketManiaCollectedCallback TicketManiaItemCollected;
		public TryToCollectMarbleCallback TryToCollectMarble;
		public Action<int> KiteGeneratorsLaunched;
		public GetGoalsCallback GetActiveGoals;
		public Action<Lime.Vector2> CornerstoneDropped;
		public Action<Match.BoardItems.HiddenObject> HiddenObjectCollected;
		public Action<Lime.Vector2, string, bool> GeneratorHitted;
		public bool SuppressMatchTips;
		public Action TutorialConditionDone;
		private float ticketManiaPenalty;
		private int spawnedTicketManiaItems;
		private int trashSpawnCounter;
		public int stoneSpawnCounter;
		private int blockerBombSpawnCounter;
		private int extraMovesBombSpawnCounter;
		private int idleSteps;
		private bool mouseHold;
		private float mouseHoldTime;
		public bool processingTurn;
		public bool desertPieceDestroyed;
		public int deepDesertTurns;
		private float fallTime;
		private bool somethingFalling;
		public List<Item> blockerBombs;
		private Item prioritizedBlockerBomb;
		private List<Lime.IntVector2> spawns;
		private Dictionary<Lime.IntVector2, List<Item>> spawnsQueue;
		private Queue<(ulong, Item)> specialsSpawnsQueue;
		private bool stabilizeSpawns;
		private List<Lime.IntVector2> deepDeserts;
		private Lime.IntVector2 mouseCell;
		private int comboMarbleCounter;
		private bool spawnedTimeBonus;
		public FoundMove? choosedMatchTip;
		private float wallsWaveTimer;
		private float? somethingLanded;
		private bool playMatchSound;
		private int matchSoundIndex;
		private bool playPaperLayer1Sound;
		private bool playChainBreakSound;
		private bool playSandSound;
		private bool playCloudSound;
		private Lime.Sound removeSandSound;
		private bool playWallBreakSound;
		private bool playBombOffSound;
		private bool playPaperTrashHitSound;
		private bool playPaperTrashRemoveSound;
		private bool playStickerFallSound;
		private bool playStickerRegenerateSound;
		private bool playWallDestroySound;
		private int chainReactionCounter;
		private int waitForStaticFieldFlag;
		public float blockSpawnTimer;
		private bool shouldWaitPowerUp;
		private float bonusPitchTimer;
		private Lime.Vector2 boardCenter;
		private bool filling;
		private bool dummyTurn;
		/// <summary>
		/// Used by the line-beam code: while positive it is decremented per projectile, and the
		/// projectile that brings it to zero gets a firework.
		/// </summary>
		private int fireworkCounter;
		public int ExplodedLineBombs;
		public int ExplodedAreaBombs;
		public int HittedGenerators;
		public int GeneratorGoal;
		public int IceCubesBroken;
		public int TrashDestroyed;
		public int BlockerBombsDestroyed;
		public int FlashItemsDestroyed;
		public bool IsLockedByGameScreenAnimation;
		public bool IsTesting;
		public Action OnCellSelected;
		public Action<FoundMove, bool> OnMatchTipShown;
		public int? introMatchTipTimer;
		private const int GeneratorIdleTurnsDelay = 2;
		public bool UglyWindTutorKludge;
		public bool UglyShovelTutorKludge;
		private TargetFinder targetFinder;
		private KiteGeneratorTargetFinder kiteGeneratorTargetFinder;
		public IReadOnlyList<GameScreenHighlights.MatchSolution> DebugHighlightMatchesList;
		public int DebugHighlightMatchesGroup;
		public ItemKind? marbleEventAnimatableMarble;
		private const float BlackHoleWaveSpeedModifier = 500f;
		public List<Tornado> tornados;
		private readonly List<CellScore> cellScores;
		private AccumulativeScore flashBombAccumulatedScore;
		public List<FoundMove> foundMoves;
		/// <summary>
		/// Line projectiles are appended in AutoBreakInDirection; RenderKiteGeneratorProjectiles
		/// draws only those whose source is a kite generator.
		/// </summary>
		public List<BoardProjectile> projectiles;
		private List<KiteWithBonus> kiteBonuses;
		private List<Lime.Widget> breakAnims;
		private bool decorativeItemsInitialized;
		private bool decorativeLiteItemsInitialized;
		private bool ticketManiaItemsInitialized;
		public int DyingMatchArounds;
		private bool mousePressed;
		private Lime.Vector2 mouseTempPosition;
		public Action<Lime.IntVector2> MousePressedOnCell;
		public Action<Lime.IntVector2, Lime.IntVector2> MouseDragFromCellInDirection;
		public Action<Lime.IntVector2, Lime.IntVector2> TrySwapForRecorder;
		private const int GenericPriority = 666;
		private ulong totalSpawnedItems;
		private Tuple<Lime.IntVector2, Lime.IntVector2>[] longboardAreaSizeCache;
		private Lime.Widget gravityFXWidgetsContainer;
		private Lime.Widget gravityFXWidgetTemplate;

		/// <summary>
		/// Forwards the hit to the generator and, if that makes it launch, sets idleSteps to 2, the
		/// same value RemoveBakingMoldTask sets after clearing a mold.
		/// </summary>
		private void ApplyKiteGeneratorHit(KiteGeneratorController kiteGenerator)
		{
			kiteGenerator.ApplyHit();
			if (kiteGenerator.IsLaunching)
			{
				idleSteps = 2;
			}
		}

		/// <summary>
		/// Draws kite-generator projectiles in board-frame coordinates inside a pushed render
		/// state, so the transform change does not leak to later drawing.
		/// </summary>
		protected void RenderKiteGeneratorProjectiles()
		{
			RendererWrapper.Current.PushState((RenderState)6);
			RendererWrapper.Current.Transform2 = BoardFrame.LocalToWorldTransform;
			foreach (var projectile in projectiles.Where(p => p.Source == KiteSource.KiteGenerator))
			{
				projectile.AddToRenderChain(kiteGeneratorProjectilesRenderChain);
			}
			RendererWrapper.Current.DrawRenderChain(kiteGeneratorProjectilesRenderChain);
			// The chain is shared between calls; clearing it after drawing makes the next frame
			// start with an empty chain.
			kiteGeneratorProjectilesRenderChain.Clear();
			RendererWrapper.Current.PopState();
			RendererWrapper.Current.Blending = (Blending)2;
		}

		/// <summary>
		/// The return value reflects generators already launching before this call, not any launch
		/// the newly added task starts.
		/// </summary>
		private bool TryLaunchKiteGenerators()
		{
			var anyLaunching = KiteGenerators.Any(k => k.IsLaunching);
			// The tag check keeps at most one launch task running, so repeated calls while
			// launching add nothing.
			if (!BoardFrame.Tasks.AnyTagged(kiteGeneratorLaunchingTag))
			{
				BoardFrame.Tasks.Add(LaunchKiteGeneratorsTask(), kiteGeneratorLaunchingTag);
			}
			return anyLaunching;
		}

		/// <summary>
		/// Fills one baking mold cell by raising its blocked value and returns the fill score when
		/// the cell becomes full, otherwise 0.
		/// </summary>
		private int HitBakingMold(Cell cell)
		{
			if (cell.BakingMoldVisual == null)
			{
				CreateBakingMoldVisuals(cell.Position);
			}
			// The grow animation name comes from the new value: going from 11 to 12 plays "Grow1",
			// from 12 to 13 plays "Grow2".
			cell.blocked++;
			cell.BakingMoldVisual?.RunAnimation("Grow" + (cell.blocked - 11));

			// NumFilledCells is counted only on the hit that makes a cell full; when it reaches
			// NumTotalCells the whole mold is removed.
			if (cell.IsBakingMoldFull)
			{
				cell.BakingMold.NumFilledCells += 1;
				if (cell.BakingMold.NumFilledCells >= cell.BakingMold.NumTotalCells)
				{
					RemoveBakingMold(cell.BakingMold);
				}
				return The.Config.FillBakingMoldCellScore;
			}
			return 0;
		}

		private void RemoveBakingMold(Match.BoardItems.BakingMold bakingMold)
		{
			RemovedBakingMoldCount++;
			tasks.Add(RemoveBakingMoldTask(bakingMold), BakingMoldRemovalTaskTag);
		}

		/// <summary>
		/// Coroutine run under BakingMoldRemovalTaskTag; the cell list is captured up front because
		/// the mold link on each cell is cleared at the end.
		/// </summary>
		private IEnumerator<object> RemoveBakingMoldTask(Match.BoardItems.BakingMold bakingMold)
		{
			var bakingMoldCells = SpecificCells(c => c.BakingMold == bakingMold).ToList();
			// Wait until the last one finishes "grow full" animation.
			while (bakingMoldCells.Any(c => c.BakingMoldVisual != null && c.BakingMoldVisual.DefaultAnimation.IsRunning))
			{
				yield return null;
			}

			The.SoundManager.PlaySound(BakingMoldCollectSound, BakingMoldCollectSound);
			// The removal score is added 1.2 s later on a separate task, so it does not delay the
			// removal effect below.
			BoardFrame.Tasks.Add(WaitAndRunTask(1.2f, () =>
			{
				// The middle cell of the area for displaying score points.
				if (!Testing.Bot.Running && bakingMoldCells.Count > 0)
				{
					// With 5 cells the index is 5 / 2 = 2, the third cell; for a bot run or an
					// empty list the score is added at (0, 0).
					var itemIndex = bakingMoldCells.Count / 2;
					AddScore(bakingMoldCells[itemIndex].Position.X, bakingMoldCells[itemIndex].Position.Y, The.Config.RemoveWholeBakingMoldScore, 0, ItemKind.None);
				}
				else
				{
					AddScore(0, 0, The.Config.RemoveWholeBakingMoldScore, 0, ItemKind.None);
				}
			}));
			// Each removal gets its own clone of the template animation, which is handed to the
			// effect together with the cells.
			var node = BoardAnimsFrame["MoldAnimation"].Clone<Widget>();
			var effect = new BakingMoldRemovalEffect(bakingMoldCells, node);
			bakingMold.RemovalEffect = effect;
			// The effect is advanced with the task delta until Update returns false, and only then
			// are the cells freed.
			while (effect.Update(Task.Current.Delta))
			{
				yield return null;
			}
			// Resetting both blocked values and dropping the mold links turns these back into
			// ordinary cells.
			foreach(var cell in bakingMoldCells)
			{
				cell.blocked = 0;
				cell.originallyBlocked = 0;
				cell.BakingMold = null;
				cell.BakingMoldVisual = null;
			}

			idleSteps = 2;
			yield return 0.1f;
		}

		/// <summary>
		/// A cell is unfilled when IsBakingMoldFull is false; the result is a new list.
		/// </summary>
		public List<Cell> GetAllUnfilledBakingMoldCells(Match.BoardItems.BakingMold bakingMold)
		{
			return GetBakingMoldCells(bakingMold).Where(c => !c.IsBakingMoldFull).ToList();
		}

		/// <summary>
		/// Single-lane beam from cell c. The projectile takes the colour of the item there, or of a
		/// blocker bomb's basis kind, and Marble1's colour when the cell is invalid or empty.
		/// </summary>
		private int AutoBreakInDirection(Lime.IntVector2 c, Lime.IntVector2 dir, float startTime, float stepTime, bool carpet = false)
		{
			var itemKind = ItemKind.Marble1;
			if (IsValidCell(c))
			{
				var cell = GetCell(c);
				// Carpet is carried when already requested or when the start cell has carpet and
				// is neither a match-around nor a baking mold cell.
				carpet = carpet || (cell.HasCarpet && !cell.IsMatchAround && !cell.IsBakingMold);
				if (cell.Item != null)
				{
					itemKind = cell.Item.kind;
					if (cell.Item.kind == ItemKind.BlockerBomb)
					{
						itemKind = cell.Item.blockerBombBasisItemKind;
					}
				}
			}
			return AutoBreakInDirection(c, IntVector2.Zero, dir, 1, startTime, stepTime, "BonusProjectile", ColorFromPalette(itemKind), false, carpet);
		}

		/// <summary>
		/// Sends lineWidth parallel beams from origin, offset along widthDir, schedules a timed
		/// auto-break on each cell reached and returns the longest lane length in cells.
		/// </summary>
		private int AutoBreakInDirection(Lime.IntVector2 origin, Lime.IntVector2 widthDir, Lime.IntVector2 dir, int lineWidth, float startTime, float stepTime, string projectileName, Color4? color = null, bool passThroughWalls = false, bool carpet = false)
		{
			float angle;
			bool hit = false;
			int x = 0;
			// Each lane counts its own length in bonusLen, and a cell reached k steps from the
			// origin breaks at startTime + k * stepTime.
			for (int i = 0; i < lineWidth; i++)
			{
				int bonusLen = 0;
				var curCell = origin + widthDir * i;
				while (true)
				{
					// Only breakable walls are queued for breaking; any wall, breakable or not,
					// stops the lane unless passThroughWalls is set.
					if (IsWallOnDirection(curCell, dir))
					{
						if (IsWallOnDirection(curCell, dir, WallDetectionMode.OnlyBreakable))
						{
							hit = true;
							// With startTime 0.2 and stepTime 0.08, a wall met 3 steps out breaks
							// at 0.2 + 3 * 0.08 = 0.44 s.
							float timer = bonusLen * stepTime + startTime;
							// Rightward and downward beams key the wall by the current cell;
							// leftward and upward beams shift the key by IntVector2.Left or
							// IntVector2.Up.
							if (dir.X > 0)
							{
								baffleWallsBoard.verticalBreakList.Add(curCell, timer);
							}
							else if (dir.X < 0)
							{
								baffleWallsBoard.verticalBreakList.Add(curCell + IntVector2.Left, timer);
							}
							else if (dir.Y < 0)
							{
								baffleWallsBoard.horizontalBreakList.Add(curCell + IntVector2.Up, timer);
							}
							else if (dir.Y > 0)
							{
								baffleWallsBoard.horizontalBreakList.Add(curCell, timer);
							}
						}
						if (!passThroughWalls)
						{
							break;
						}
					}
					curCell += dir;
					bonusLen++;
					// Leaving valid cells ends the lane, except that with passThroughWalls the
					// beam keeps stepping over board positions that are null or not locked by a
					// longboard.
					if (!IsValidCell(curCell))
					{
						if (passThroughWalls && IsCellWithinBoard(curCell))
						{
							if (cells[curCell.X, curCell.Y] == null)
							{
								continue;
							}
							else if(!cells[curCell.X, curCell.Y].isLockedByLongboard)
							{
								continue;
							}
						}
						// The step that left the board is taken back, so bonusLen counts only
						// cells actually reached.
						bonusLen--;
						break;
					}
					var cell = GetCell(curCell);
					hit = true;
					// A match-around that still has levels left absorbs the beam according to
					// which of its sides the beam meets.
					if (cell.IsMatchAround && cell.MatchAroundItem.Level < cell.MatchAroundItem.NumLevels)
					{
						var m = cell.MatchAroundItem;
						bool solved = true;
						bool onLeftOrTop = false;
						// For each direction, onLeftOrTop is true when the cell is not the first
						// cell of the block the beam enters, e.g. moving right into x > CellMin.X.
						if (dir.X > 0 && curCell.X > m.CellMin.X)
						{
							onLeftOrTop = true;
						}
						else if (dir.X < 0 && curCell.X < m.CellMax.X)
						{
							onLeftOrTop = true;
						}
						else if (dir.Y > 0 && curCell.Y > m.CellMin.Y)
						{
							onLeftOrTop = true;
						}
						else if (dir.Y < 0 && curCell.Y < m.CellMax.Y)
						{
							onLeftOrTop = true;
						}
						// The side to break swaps with onLeftOrTop; if the preferred side is
						// already broken or requested, the other side is requested instead.
						bool planeIsHorz = onLeftOrTop ? (dir.Y != 0) : (dir.X != 0);
						bool planeIsVert = onLeftOrTop ? (dir.X != 0) : (dir.Y != 0);
						if (planeIsHorz)
						{
							if (!cell.MatchAroundHorzBroken && !cell.MatchAroundRequestForBreakHorz)
							{
								cell.MatchAroundRequestForBreakHorz = true;
								if (passThroughWalls)
								{
									cell.MatchAroundRequestForBreakVert = true;
								}
							}
							else if (!cell.MatchAroundVertBroken && !cell.MatchAroundRequestForBreakVert)
							{
								cell.MatchAroundRequestForBreakVert = true;
								if (passThroughWalls)
								{
									cell.MatchAroundRequestForBreakHorz = true;
								}
							}
							else
							{
								// Both sides already broken or requested: nothing new to break, so
								// the beam continues past this cell.
								solved = false;
							}
						}
						else if (planeIsVert)
						{
							if (!cell.MatchAroundVertBroken && !cell.MatchAroundRequestForBreakVert)
							{
								cell.MatchAroundRequestForBreakVert = true;
								if (passThroughWalls)
								{
									cell.MatchAroundRequestForBreakHorz = true;
								}
							}
							else if (!cell.MatchAroundHorzBroken && !cell.MatchAroundRequestForBreakHorz)
							{
								cell.MatchAroundRequestForBreakHorz = true;
								if (passThroughWalls)
								{
									cell.MatchAroundRequestForBreakVert = true;
								}
							}
							else
							{
								solved = false;
							}
						}
						// Cells blocked by a lock are not auto-broken here.
						if (!cell.BlockedByLock)
						{
							cell.AutoBreak(bonusLen * stepTime + startTime);
						}
						// A newly requested side stops a normal beam in front of this cell
						// (bonusLen is taken back); a pass-through beam goes on.
						if (solved)
						{
							if (passThroughWalls)
							{
								continue;
							}
							else
							{
								bonusLen--;
								break;
							}
						}
						continue;
					}
					else
					{
						if (!cell.BlockedByLock)
						{
							// Carpet state switches when the beam crosses between cells whose
							// blocked value is or is not in these lists.
							var carpetSpreadersBlockerHitPoints = new List<int> { 2, 3, 10 };
							// Carpet spreader is hit by the laser on the tile without carpet and after going forward to the tile with carpet it gets destroyed, because it is behaving as hit by the carpet.
							if (!carpet && cell.HasCarpet)
							{
								if (carpetSpreadersCrushableObstacles.Contains(cell.blocked) || carpetSpreadersBlockerHitPoints.Contains(cell.blocked))
								{
									carpet = true;
								}
							}
							// Carpet spreader is hit by the carpet and after going out of the tile with carpet it gets destroyed, because it is behaving as hit by the laser.
							if (carpet && !carpetSpreadersCrushableObstacles.Contains(cell.blocked) && !carpetSpreadersBlockerHitPoints.Contains(cell.blocked))
							{
								carpet = false;
							}
							cell.AutoBreak(bonusLen * stepTime + startTime);
							cell.AutoBreakWithCarpet = carpet;
						}
						else
						{
							carpet = false;
						}
						// Unlocked trash stops a normal beam after it is hit.
						if (cell.Item != null && cell.Item.IsTrash && !cell.BlockedByLock && !passThroughWalls)
						{
							break;
						}
					}
					// Cells whose blocked value is 10 end the lane after being scheduled.
					if (cell.blocked == 10)
					{
						break;
					}
				}
				// The longest lane sets the projectile's lifetime and the return value.
				x = Math.Max(x, bonusLen);
			}
			// No projectile is made when no lane reached a cell or a breakable wall.
			if (hit)
			{
				angle = 0;
				if (dir == new IntVector2(1, 0))
				{
					angle = 90;
				}
				else if (dir == new IntVector2(-1, 0))
				{
					angle = -90;
				}
				else if (dir == new IntVector2(0, 1))
				{
					angle = 180;
				}
				else if (dir == new IntVector2(0, -1))
				{
					angle = 0;
				}
				// Speed is one cell per stepTime, so the projectile stays in step with the timed
				// breaks.
				var velocity = (Vector2) dir * (CellSize / stepTime);
				// It starts at the midpoint of the first and last lane origins and lives (x + 0.5)
				// * stepTime, e.g. 4 cells at 0.08 s gives 0.36 s.
				var projectile = new Projectile(BoardAnimsFrame, projectileName, this, CellsCenter(origin, origin + widthDir * (lineWidth - 1)), angle, (x + 0.5f) * stepTime, startTime, velocity, color);
				projectiles.Add(projectile);
				// After the first firework the counter restarts at 3, so every third projectile
				// after that also spawns one.
				if (fireworkCounter > 0)
				{
					fireworkCounter--;
					if (fireworkCounter == 0)
					{
						fireworkCounter = 3;
						projectile.OnFinish = pos => SpawnFirework(pos, velocity, angle, color);
					}
				}
			}
			return x;
		}

		/// <summary>
		/// Marks eligible items in itemSet as flash targets and returns how many there are in
		/// maxJumps and the accumulated bonus stagger in bonusSpawnTimer.
		/// </summary>
		private void StartFlash(ItemKind destroyKind, BonusType destroyBonus, out int maxJumps, out float bonusSpawnTimer, HashSet<Item> itemSet)
		{
			maxJumps = 0;
			bonusSpawnTimer = 0;
			int destroyTrashLevel = Match.Item.GetTrashLevel(destroyKind);
			for (int i = 0; i < width; i++)
			{
				for (int j = 0; j < height; j++)
				{
					var cell = cells[i, j];
					if (cell == null)
					{
						continue;
					}
					if (cell.state != CellState.Normal)
					{
						continue;
					}
					if (cell.isLockedByLongboard)
					{
						continue;
					}
					if (cell.Item == null)
					{
						continue;
					}
					if (cell.BlockedByLock)
					{
						continue;
					}
					if (!itemSet.Contains(cell.Item))
					{
						continue;
					}
					// A positive trash level for destroyKind targets any trash not under ice;
					// otherwise only items of exactly destroyKind.
					if ((destroyTrashLevel <= 0 && cell.Item.kind == destroyKind) ||
					    (destroyTrashLevel > 0 && cell.Item.IsTrash && ! cell.IsIce))
					{
						maxJumps++;
						var item = cell.Item;
						// Only plain marbles without a bonus are converted; each check requires
						// BonusType.None, so at most one bonus is assigned per item.
						if (item.bonus == BonusType.None && item.kind >= ItemKind.Marble1)
						{
							if (destroyBonus == BonusType.HorizontalBomb || destroyBonus == BonusType.VerticalBomb)
							{
								// Horizontal or vertical bomb is drawn 50/50 from the logic RNG
								// whichever line bomb was requested.
								item.bonus = Lime.Mathf.RandomFloat(Toolbox.LogicRng) < .5f ? BonusType.VerticalBomb : BonusType.HorizontalBomb;
								// Highlights are staggered by 0.1 s: the third converted item gets
								// 1 + 0.2 = 1.2 s. Kites get no 1 s offset.
								item.bonusHighlightTimer = IsTesting ? 0 : 1f + bonusSpawnTimer;
								bonusSpawnTimer += 0.1f;
							}
						}
						if (item.bonus == BonusType.None && item.kind >= ItemKind.Marble1 && destroyBonus == BonusType.AreaBomb)
						{
							item.bonus = BonusType.AreaBomb;
							item.bonusHighlightTimer = IsTesting ? 0 : 1f + bonusSpawnTimer;
							bonusSpawnTimer += 0.1f;
						}
						if (item.bonus == BonusType.None && item.kind >= ItemKind.Marble1 && destroyBonus == BonusType.Kite)
						{
							item.bonus = BonusType.Kite;
							item.bonusHighlightTimer = IsTesting ? 0 : bonusSpawnTimer;
							bonusSpawnTimer += 0.1f;
						}
						// In testing every highlight timer is 0, and resetting the accumulator
						// keeps the returned bonusSpawnTimer at 0 as well.
						if(IsTesting)
						{
							bonusSpawnTimer = 0;
						}
						item.destroyTrashLevel = destroyTrashLevel;
						if (item.bonus != BonusType.None)
						{
							OnBonusSpawned?.Invoke(item);
						}
					}
				}
			}
		}

		/// <summary>
		/// Uses boltStart for both positions taken by the longer FlashTask overload.
		/// </summary>
		private IEnumerator<object> FlashTask(Lime.IntVector2 boltStart, ItemKind destroyKind, int maxJumps, float bonusSpawnTimer, HashSet<Item> itemSet, bool carpet)
		{
			return FlashTask(boltStart, boltStart, destroyKind, maxJumps, bonusSpawnTimer, itemSet, carpet);
		}

		/// <summary>
		/// Coroutine that moves anim one cell at a time from start along dir, giving spawnBonus to
		/// up to numSpawns plain marbles and optionally spreading carpet.
		/// </summary>
		private IEnumerator<object> StartPlasmaBall(Lime.Widget anim, Lime.IntVector2 start, Lime.IntVector2 dir, BonusType spawnBonus, int numSpawns, bool wrap, bool explode, bool carpet)
		{
			Lime.IntVector2 mins, maxs;
			// Without board bounds or a direction the ball could not move, so the animation is
			// removed at once.
			if (!CalcBoardMaxMins(out mins, out maxs) || dir == IntVector2.Zero)
			{
				anim.Unlink();
				yield break;
			}
			yield return WaitForStaticField();
			// The list is kept only when explode is set; the cells it collects are auto-broken at
			// the end.
			var spawned = explode ? new List<Cell> () : null;
			var pos = start;
			Cell cell;

			while (true)
			{
				// Once numSpawns reaches 0 cells are no longer processed; a negative numSpawns is
				// never decremented, so it converts without limit.
				if (numSpawns != 0 && IsValidCell(pos))
				{
					cell = GetCell(pos);
					// A blocked cell drops the carried carpet; an unblocked carpeted cell picks it
					// up for the cells after it.
					if (cell.blocked != 0)
					{
						carpet = false;
					}
					if (carpet)
					{
						ApplyCarpet(cell);
					}
					else if (cell.HasCarpet)
					{
						carpet = true;
					}
					if (cell.Item != null && cell.Item.kind >= ItemKind.Marble1 && cell.Item.bonus == BonusType.None && !cell.BlockedByLock)
					{
						cell.Item.bonus = spawnBonus;
						OnBonusSpawned?.Invoke(cell.Item);
						cell.Item.bonusHighlightTimer = 1f;
						FireEffect("PlasmaBallTokenSpawnFX", CellCenter(pos), "Start");
						spawned?.Add(cell);
						if (numSpawns > 0)
						{
							numSpawns--;
						}
					}
				}
				pos += dir;
				// The widget moves one cell per 0.28 s after the logical position has been
				// advanced.
				yield return MoveWidgetBy(anim, CellSize * (Vector2)dir, 0.28f);
				// Checked after the move, so wrapping back around to the start cell ends the run.
				if (pos == start)
				{
					break;
				}
				if (pos.X < mins.X || pos.Y < mins.Y || pos.X > maxs.X || pos.Y > maxs.Y)
				{
					// Wrapping happens once and only while conversions remain: the position is
					// placed one cell outside the opposite edge so the next step lands on it, e.g.
					// moving right with mins.X = 0 gives pos.X = -1.
					if (wrap && numSpawns != 0)
					{
						if (dir.X > 0)
						{
							pos.X = mins.X - 1;
						}
						else if (dir.X < 0)
						{
							pos.X = maxs.X + 1;
						}
						else if (dir.Y > 0)
						{
							pos.Y = mins.Y - 1;
						}
						else if (dir.Y < 0)
						{
							pos.Y = maxs.Y + 1;
						}
						wrap = false;
						anim.Position = CellCenter(pos);
					}
					else
					{
						break;
					}
				}
			}
			anim.RunAnimation("Hide");
			// Every converted cell gets the same 0.1 s break timer.
			if (spawned != null) {
				foreach (var c in spawned) {
					c.autoBreakTimer = .1f;
				}
			}
		}

		/// <summary>
		/// Generators and cells with more than one blocker hit point are excluded.
		/// </summary>
		private bool CanApplyCarpetWithBonus(Cell cell)
		{
			return !cell.IsGenerator && cell.GetBlockerHitPoints() <= 1;
		}
	}
}
