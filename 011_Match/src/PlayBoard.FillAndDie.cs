/*
 * Sets up and tears down board contents for PlayBoard. OnCreate prepares cell positions,
 * teleports, fall sources, spawn cells and the list of blocked -3 cells, then calls Fill. Fill
 * resolves Random kinds, holds predefined items aside, drops items until the field is static, puts
 * the predefined items back, fills the remaining holes, replaces matches and rerolls for a
 * playable move. After filling, the decorative, decorative lite and ticket mania flags are placed
 * on random marbles. Die handles a destroyed cell: it updates counters, raises collection events,
 * picks an animation, sets the cell to Dying and feeds matching blocker bombs, with helpers for
 * blocker bombs, match-around cages, extra-moves bombs and teleport visuals.
 */
using Lime;
using System;
using System.Collections.Generic;
using System.Linq;
using Match.BoardItems;
using Match.DecorativeEvents;
using Match.DecorativeEventsLite;
using Match.Testing;

namespace Match
{
	public partial class PlayBoard : Board
	{
		/// <summary>
		/// A blocker bomb whose base kind is still Random gets a concrete kind from
		/// CreateItemKindFromRandom. It is then marked predefined, so Fill step 2 holds it aside
		/// and the step 8 rerolls leave it alone.
		/// </summary>
		private void TrySpawnRandomMarbleWithColorBomb(int x, int y)
		{
			if (cells[x, y].Item.kind == ItemKind.BlockerBomb && cells[x, y].Item.blockerBombBasisItemKind == ItemKind.Random)
			{
				cells[x, y].Item.blockerBombBasisItemKind = CreateItemKindFromRandom(cells[x, y], x, y);
				cells[x, y].Item.predefined = true;
			}
		}

		/// <summary>
		/// Same as the blocker bomb case, but the item's own kind is replaced. A cell holds either
		/// a BlockerBomb or a Random item, so at most one of the two calls in Fill changes it.
		/// </summary>
		private void TrySpawnRandomMarble(int x, int y)
		{
			if (cells[x, y].Item.kind == ItemKind.Random)
			{
				cells[x, y].Item.kind = CreateItemKindFromRandom(cells[x, y], x, y);
				cells[x, y].Item.predefined = true;
			}
		}

		/// <summary>
		/// The order of the steps matters. Random kinds must be resolved and marked predefined
		/// before step 2, because step 2 only lifts out predefined items. The drop loop then fills
		/// the board around the empty cells, and step 5 writes the held items back over whatever
		/// fell there.
		/// </summary>
		private void Fill()
		{
			// Шаг 1 - Случайное сгенерирование маблов .....
			if (AllowedItems.Count > 0)
			{
				for (int x = 0; x < width; x++)
				{
					for (int y = 0; y < height; y++)
					{
						if (cells[x, y] != null && cells[x, y].Item != null)
						{
							TrySpawnRandomMarbleWithColorBomb(x, y);
							TrySpawnRandomMarble(x, y);
						}
					}
				}
			}
			else
			{
				// With no allowed kinds, Random placeholders cannot be resolved, so they are
				// cleared and their cells are treated as empty.
				for (int x = 0; x < width; x++)
				{
					for (int y = 0; y < height; y++)
					{
						if (cells[x, y] != null && cells[x, y].Item != null && cells[x, y].Item.kind == ItemKind.Random)
						{
							cells[x, y].Item = null;
						}
					}
				}
			}

			// Шаг 2 - Сохранение маблов, которые были заданы ранее .....
			Item[,] predefinedItems = new Item[width, height];
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					if (cells[x, y] != null && cells[x, y].Item != null && cells[x, y].Item.predefined)
					{
						// Taking the item off the cell keeps it out of the drop loop in step 3. It
						// is put back at the same coordinates in step 5.
						predefinedItems[x, y] = cells[x, y].Item;
						cells[x, y].Item = null;
					}
				}
			}

			// Шаг 3 - Заполнение поля падающими маблами .....
			filling = true;
			// The loop has no iteration limit: it ends only when IsFieldStatic reports true after
			// a DropItems(true) pass. The filling flag is raised only for the duration of this
			// loop.
			blockSpawnTimer = 0;
			do
			{
				DropItems(true);
			} while (!IsFieldStatic());
			filling = false;

			// Шаг 4 - Сброс значения применения силы гравитации .....
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					if (cells[x, y] != null && cells[x, y].Item != null)
					{
						// slideHistory collected during the drops is cleared on every remaining
						// item.
						cells[x, y].Item.slideHistory = null;
					}
				}
			}

			// Шаг 5 - Инициализация маблов, которые были заданы в начале .....
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					if (predefinedItems[x, y] != null)
					{
						// A blocker bomb that fell into a predefined cell is unregistered through
						// RemoveBlockerBomb before it is overwritten. A predefined blocker bomb
						// placed back is registered through InitBlockerBomb.
						if (cells[x, y] != null && cells[x, y].Item != null && cells[x, y].Item.kind == ItemKind.BlockerBomb)
						{
							RemoveBlockerBomb(cells[x, y].Item);
						}
						cells[x, y].Item = predefinedItems[x, y];
						if (cells[x, y].Item.kind == ItemKind.BlockerBomb)
						{
							InitBlockerBomb(cells[x, y]);
						}
					}
				}
			}

			// Шаг 6 - Внедрение обычных маблов . . . .
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					// Only empty cells with a negative blocked value get a plain random marble.
					// The -3 cells (the ones InitDeepDeserts collects) and path targets are
					// skipped.
					if (cells[x, y] != null && cells[x, y].blocked < 0 && cells[x, y].blocked != -3 && !IsPathTarget(new IntVector2(x, y)) && cells[x, y].Item == null)
					{
						cells[x, y].Item = new Item { kind = RandomMarbleKind() };
					}
				}
			}

			// Шаг 7 - Поиск совпадений и проверка на актуальность маблов . . . .
			ReplaceMatchedItems();

			// Шаг 8 - Проверить на наличии хода за 20 попыток . . . .
			for (int i = 20; !HasMoves() && i > 0; i--)
			{
				for (int x = 0; x < width; x++)
				{
					for (int y = 0; y < height; y++)
					{
						if (cells[x, y] != null && cells[x, y].Item != null && !cells[x, y].Item.predefined)
						{
							ItemKind kind = RandomMarbleKind(ItemKind.None, cells[x, y].SpawnWeights ?? CustomSpawnWeights);
							if (cells[x, y].Item.kind == ItemKind.BlockerBomb)
							{
								// The base kind is set before RemoveBlockerBomb, and then the kind
								// itself is overwritten, so the former bomb becomes an ordinary
								// item of the rolled kind.
								cells[x, y].Item.blockerBombBasisItemKind = ItemKind.Marble1;
								RemoveBlockerBomb(cells[x, y].Item);
							}
							cells[x, y].Item.kind = kind;
						}
					}
				}
				// The fresh random kinds can line up into matches, so matches are replaced again
				// after every reroll pass.
				ReplaceMatchedItems();
			}

			// Шаг 9 - Сброс вращения маблов . . . .
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					if (cells[x, y] != null && cells[x, y].Item != null)
					{
						Item item = cells[x, y].Item;
						item.rotationSpeed = 0;
						item.rotation = 0;
					}
				}
			}
			// Records whether any match is left after all replacement and reroll passes.
			IsHaveMatchesAfterFilling = HasMatches();
		}

		/// <summary>
		/// Returns early when the event is disabled or inactive, during TierReplay, or when SoIndex
		/// is not -1. A target count is rolled with Toolbox.LogicRng, and random marble cells are
		/// tried at most 100 times. A cell that is already flagged or refused by
		/// CanSpawnDecorativeItem still uses up a try, so fewer items than the target may be
		/// placed. SpawnedDecorativeItems is not reset here, so items counted earlier reduce how
		/// many are added.
		/// </summary>
		public void InitDecorativeItems()
		{
			if (DecorativeEventDisabled || !The.EventManager.DecorativeEvent.IsActiveOnGameScreen() || TierReplay || SoIndex != -1)
			{
				return;
			}

			int tryCount = 0;
			int decorativeItemsCountToSpawn = Mathf.RandomInt(Toolbox.LogicRng, DecorativeEvent.MinDecorativeItemsCountToSpawn, DecorativeEvent.MaxDecorativeItemsCountToSpawn);
			while (SpawnedDecorativeItems < decorativeItemsCountToSpawn && tryCount < 100)
			{
				tryCount++;

				// If no cell holds a marble there is nothing to flag, so the loop stops at once
				// instead of spending its tries.
				Cell cell = GetRandomCellOnBoard(c => c.Item != null && c.Item.IsMarble);
				if (cell == null)
				{
					break;
				}

				if (!cell.Item.HasDecorativeItem && CanSpawnDecorativeItem(cell))
				{
					cell.Item.HasDecorativeItem = true;
					SpawnedDecorativeItems++;
				}
			}

			// Set even when the target count was not reached, but not when the method returned
			// early.
			decorativeItemsInitialized = true;
		}

		/// <summary>
		/// Same placement loop as InitDecorativeItems, driven by the lite event's own checks,
		/// counter, bounds and HasDecorativeLiteItem flag.
		/// </summary>
		public void InitDecorativeLiteItems()
		{
			if (DecorativeEventLiteDisabled || !The.EventManager.DecorativeEventLite.CanSpawnBoardItems() || TierReplay || SoIndex != -1)
			{
				return;
			}

			int tryCount = 0;
			int decorativeItemsCountToSpawn = Mathf.RandomInt(Toolbox.LogicRng, DecorativeEventLite.MinDecorativeItemsCountToSpawn, DecorativeEventLite.MaxDecorativeItemsCountToSpawn);
			while (SpawnedDecorativeLiteItems < decorativeItemsCountToSpawn && tryCount < 100)
			{
				tryCount++;

				Cell cell = GetRandomCellOnBoard(c => c.Item != null && c.Item.IsMarble);
				if (cell == null)
				{
					break;
				}

				if (!cell.Item.HasDecorativeLiteItem && CanSpawnDecorativeLiteItem(cell))
				{
					cell.Item.HasDecorativeLiteItem = true;
					SpawnedDecorativeLiteItems++;
				}
			}

			decorativeLiteItemsInitialized = true;
		}

		/// <summary>
		/// Same placement loop, but the count comes from TicketMania.GetInitialItemsSpawnCount, fed
		/// with the spawn penalty.
		/// </summary>
		public void InitTicketManiaItems()
		{
			if (!The.EventManager.TicketMania.CanSpawnBoardItems() || TierReplay || SoIndex != -1)
			{
				return;
			}

			int tryCount = 0;
			// The penalty is stored in ticketManiaPenalty before it is used for the count.
			ticketManiaPenalty = The.EventManager.TicketMania.GetSpawnPenalty();
			int ticketManiaItemsCountToSpawn = The.EventManager.TicketMania.GetInitialItemsSpawnCount(ticketManiaPenalty);
			while (SpawnedTicketManiaItems < ticketManiaItemsCountToSpawn && tryCount < 100)
			{
				tryCount++;

				Cell cell = GetRandomCellOnBoard(c => c.Item != null && c.Item.IsMarble);
				if (cell == null)
				{
					break;
				}

				if (!cell.Item.HasTicketManiaItem && CanSpawnTicketManiaItem(cell))
				{
					cell.Item.HasTicketManiaItem = true;
					SpawnedTicketManiaItems++;
				}
			}

			ticketManiaItemsInitialized = true;
		}

		/// <summary>
		/// Rebuilds the spawns list from scratch. A cell counts as a spawner if IsSpawner says so,
		/// or if its teleport source cell is locked by the longboard.
		/// </summary>
		public void InitSpawns()
		{
			spawns = new List<IntVector2>();
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					Cell cell = cells[x, y];
					if (cell != null)
					{
						cell.spawner = IsSpawner(x, y);
						if (!cell.spawner && cell.teleportSource != InvalidCell && GetCell(cell.teleportSource).isLockedByLongboard)
						{
							cell.spawner = true;
						}
						if (cell.spawner)
						{
							spawns.Add(new IntVector2(x, y));
						}
					}
				}
			}
			// Must run after the list is built, because it only touches the cells in spawns.
			ResetPreviousSpawns();
		}

		/// <summary>
		/// Clears the spawner flag on every cell and empties spawns. The previousSpawn values are
		/// left as they are.
		/// </summary>
		public void DisableSpawns()
		{
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					Cell cell = cells[x, y];
					if (cell != null)
					{
						cell.spawner = false;
					}
				}
			}
			spawns.Clear();
		}

		/// <summary>
		/// Resets the previousSpawn1 and previousSpawn2 memory of each spawn cell to None.
		/// </summary>
		private void ResetPreviousSpawns()
		{
			foreach (IntVector2 c in spawns)
			{
				GetCell(c).previousSpawn1 = ItemKind.None;
				GetCell(c).previousSpawn2 = ItemKind.None;
			}
		}

		/// <summary>
		/// Collects every cell whose blocked value is -3 into a new deepDeserts list.
		/// </summary>
		public void InitDeepDeserts()
		{
			deepDeserts = new List<IntVector2>();
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					if (cells[x, y] != null && cells[x, y].blocked == -3)
					{
						deepDeserts.Add(new IntVector2(x, y));
					}
				}
			}
		}

		/// <summary>
		/// Cell geometry, teleport flags, fall sources, cornerstone targets and spawns are set up
		/// before Fill drops items. CleanUpSpawns runs after Fill. The event items are placed after
		/// filling, since they choose among the marble cells on the final board.
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();
			int reroll = 0;
			UpdateCellPositions();
			UpdateTeleportFlags();
			UpdateFallSources();
			MarkCornerstoneTargets();
			InitSpawns();
			InitDeepDeserts();
			Fill();
			CleanUpSpawns();

			if (reroll == 0)
			{
				InitDecorativeItems();
				InitDecorativeLiteItems();
				InitTicketManiaItems();
			}

			// A longboard starts its next area. Any other board computes its center from its
			// bounds.
			if (IsLongboard)
			{
				StartNextLongboardArea();
			}
			else
			{
				UpdateBoardCenter();
			}

			// Clear the tip and wave timers so hints start fresh on the new board.
			tipCheckCounter = 0;
			matchTipTimer = 0;
			choosedMatchTip = null;
			waveTimer = 0;

			// Conveyor, wrapped candy, kite generator and water widgets are created only when
			// playableBoard is set.
			if (playableBoard)
			{
				InitializeConveyorsGraphic();
				CreateWrappedCandiesWidgets();
				CreateKiteGeneratorsWidgets();
				InitializeWaterWidgets();
			}
		}

		/// <summary>
		/// If CalcBoardMaxMins fails, the whole rectangle is used. On a 9 by 9 board, min is (0,0)
		/// and max is (8,8), so the center is the midpoint between the centers of those two corner
		/// cells.
		/// </summary>
		private void UpdateBoardCenter()
		{
			if (!CalcBoardMaxMins(out var min, out var max))
			{
				min = IntVector2.Zero;
				max = new IntVector2(Width - 1, Height - 1);
			}
			boardCenter = (CellCenter(min) + CellCenter(max)) * 0.5f;
		}

		public void HideTeleports()
		{
			// Fading runs as a task on hdl.Tasks, so it goes on over later frames instead of
			// finishing inside this call.
			hdl.Tasks.Add(HideTeleportsTask());
		}

		/// <summary>
		/// Each frame sets every teleport widget's opacity to the next SinMotion value, going from
		/// 1 to 0, and yields. The node list is read again each frame. When the fade ends, the
		/// widgets are removed.
		/// </summary>
		private IEnumerator<object> HideTeleportsTask()
		{
			foreach (float t in Task.SinMotion(0.25f, 1, 0))
			{
				anims["TeleportEffects"].Nodes.OfType<Widget>().ToList().ForEach(n => n.Opacity = t);
				yield return null;
			}
			anims["TeleportEffects"].Nodes.Clear();
		}

		/// <summary>
		/// Mirror of HideTeleportsTask, fading opacity from 0 to 1. It leaves the nodes in place.
		/// </summary>
		private IEnumerator<object> ShowTeleportsTask()
		{
			foreach (float t in Task.SinMotion(0.25f, 0, 1))
			{
				anims["TeleportEffects"].Nodes.OfType<Widget>().ToList().ForEach(n => n.Opacity = t);
				yield return null;
			}
		}

		/// <summary>
		/// Clears the old teleport widgets, then clones TeleportOut for cells with a teleport
		/// source and TeleportIn for cells with a teleport target.
		/// </summary>
		public void ShowTeleports()
		{
			var teleportEffects = anims["TeleportEffects"];
			teleportEffects.Nodes.Clear();
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					if (IsValidCell(x, y))
					{
						Cell cell = cells[x, y];
						if (cell.teleportSource != InvalidCell)
						{
							var teleport = BoardAnimsFrame["TeleportOut"].DeepCloneFast() as Widget;
							// The -0.5 * CellSize offset along the fall direction puts the exit
							// marker on the cell edge that lies against the fall direction. The
							// entry marker below uses +0.5 to sit on the opposite edge.
							teleport.Position = CellCenter(x, y) + cell.FallDirection.ToVector() * -0.5f * CellSize;
							teleport.Rotation = cell.FallDirection.ToAngleDeg() - 90;
							teleport["Teleport"].RunAnimation("Start");
							teleportEffects.AddNode(teleport);
							cell.teleportVisual = teleport;
						}
						else if (cell.teleportTarget != InvalidCell)
						{
							var teleport = BoardAnimsFrame["TeleportIn"].DeepCloneFast() as Widget;
							teleport.Position = CellCenter(x, y) + cell.FallDirection.ToVector() * 0.5f * CellSize;
							teleport.Rotation = cell.FallDirection.ToAngleDeg() - 90;
							teleport["Teleport"].RunAnimation("Start");
							teleportEffects.AddNode(teleport);
							cell.teleportVisual = teleport;
						}
						if (cell.teleportVisual != null)
						{
							// Teleports in cells locked by the longboard are created but hidden.
							cell.teleportVisual.Visible = !cell.isLockedByLongboard;
						}
					}
				}
			}
		}

		/// <summary>
		/// A negative level does nothing. Level 1 starts the ChainDouble animation and level 0
		/// starts the Chain animation, while fullDestroy starts both. An animation that is already
		/// running is not restarted, and frame skip mode plays none.
		/// </summary>
		private void DestroyBlockerBombChain(Item blocker, int level, bool fullDestroy = false)
		{
			if (level < 0)
			{
				return;
			}
			var chain = blocker.widget["Chain"];
			var chainDouble = blocker.widget["ChainDouble"];
			if (fullDestroy || level == 1)
			{
				if (chainDouble.CurrentAnimation == null && !Bot.FrameSkipMode)
				{
					chainDouble.RunAnimation("Start");
				}
			}
			if (fullDestroy || level == 0)
			{
				if (chain.CurrentAnimation == null && !Bot.FrameSkipMode)
				{
					chain.RunAnimation("Start");
				}
			}
		}

		/// <summary>
		/// Sets the cell to Dying and, outside frame skip mode, moves the widget into
		/// topBlockerBombsContainer before playing Blast or Blast02. Die passes explode as false
		/// only for a shovel hit. Exploding fires two bomb bonuses from the bomb's cell along (1,0)
		/// and (0,1), and only an explosion raises AfterBlockerBombBlast.
		/// </summary>
		private void DieBlockerBomb(Cell cell, bool explode)
		{
			var item = cell.Item;
			cell.state = CellState.Dying;
			if (!Bot.FrameSkipMode)
			{
				cell.Item.widget.Unlink();
				topBlockerBombsContainer.AddNode(cell.Item.widget);
				cell.Item.widget.RunAnimation(explode ? "Blast" : "Blast02");
			}
			if (explode)
			{
				FireBombBonus(GetCellCoords(item), new IntVector2(1, 0), null, false);
				FireBombBonus(GetCellCoords(item), new IntVector2(0, 1), null, false);
			}
			if (cell.Item.hasKey)
			{
				LaunchKey(cell);
			}
			blockerBombs.Remove(cell.Item);
			BlockerBombsDestroyed++;
			if (explode)
			{
				AfterBlockerBombBlast.SafeInvoke();
			}
		}

		/// <summary>
		/// The per-kind destroy count is updated before any early return, so extra-moves bombs,
		/// blocker bombs and generators are counted even when they do not die here. For example,
		/// the first destroyed item of a kind adds an entry of 0 and then sets it to 1. Tornado
		/// hits and iced cells are not counted.
		/// </summary>
		private void Die(Cell cell, BreakType attribute = BreakType.Default)
		{
			bool flashBomb = attribute == BreakType.FlashBomb;
			bool tornado = attribute == BreakType.Tornado;
			bool flashBombFinish = attribute == BreakType.FlashBombFinish;
			bool shovel = attribute == BreakType.Shovel;
			bool kite = attribute == BreakType.Kite;

			if (cell.Item != null)
			{
				if (!tornado && !cell.IsIce)
				{
					if (!ItemsOfKindDestoryed.TryGetValue(cell.Item.kind, out var kindDestroyed))
					{
						kindDestroyed = 0;
						ItemsOfKindDestoryed.Add(cell.Item.kind, kindDestroyed);
					}
					ItemsOfKindDestoryed[cell.Item.kind] = ++kindDestroyed;
				}

				// Extra move bombs die.
				if (cell.Item.kind == ItemKind.ExtraMovesBomb && !cell.IsIce && cell.blocked != -4)
				{
					DestroyExtraMovesBomb(cell);
					return;
				}

				// Blocker bombs die.
				if (cell.Item.kind == ItemKind.BlockerBomb && !cell.IsIce && cell.blocked != -4)
				{
					DieBlockerBomb(cell, !shovel);
					return;
				}

				// Flash bombs are counted, then go on through the normal destroy path.
				if (cell.Item.kind == ItemKind.FlashBomb && cell.blocked != -4 && !cell.IsIce)
				{
					FlashItemsDestroyed++;
				}

				// Trash items launch their reward later, when their last layer is removed.
				if (cell.Item.hasSurpriseReward && cell.blocked == 0 && !cell.Item.IsTrash)
				{
					LaunchReward(cell);
				}

				if (cell.Item.hasKey && !cell.IsIce && !cell.Item.IsTrash && cell.blocked != -4)
				{
					// A Key item ends here after launching. Other items that carry a key go on
					// being destroyed.
					bool isKey = cell.Item.kind == ItemKind.Key;
					LaunchKey(cell);
					if (isKey)
					{
						return;
					}
				}

				// Generator и прочие предметы, которые продолжают летать.
				if (cell.IsGenerator) return;
				if (cell.IsKiteGenerator) return;
				if (cell.Item.kind == ItemKind.WrappedCandy) return;

				// Искорки от взрывов.
				if (flashBomb)
				{
					if (cell.IsIce || cell.blocked == -4)
					{
						return;
					}

					Item item = cell.Item;

					if (item != null)
					{
						if (item.bonus != BonusType.Kite &&
							cell.state != CellState.Dying &&
							cell.state != CellState.DyingSpecial &&
							cell.state != CellState.DyingSpiral)
						{
							if (item.HasDecorativeItem)
							{
								DecorativeItemCollected?.Invoke(item);
							}

							if (item.HasDecorativeLiteItem)
							{
								DecorativeLiteItemCollected?.Invoke(item);
							}

							if (item.HasTicketManiaItem)
							{
								TicketManiaItemCollected?.Invoke(item);
							}

							if (item.kind.IsResource())
							{
								MatchedMarbles[(int)cell.Item.kind]++;
								CollectedResource?.Invoke(item.position, cell.Item.kind);
							}
							else if (item.kind.IsMarble())
							{
								TryToCollectMarble?.Invoke(item.position, cell.Item.kind);
							}
						}

						if (item.IsTrash)
						{
							TrashDestroyed++;
						}
					}

					// Кружение при взрыве маблов после удара бомбой.
					cell.state = CellState.DyingSpiral;
					cell.timer = 0;
					cell.spiralDyingSpeed = Mathf.RandomFloat(1.5f, 3.5f);

					return;
				}

				// Пытаюсь собрать ресурсы.
				if (!tornado)
				{
					Item item = cell.Item;

					if (item.turnLimit == 0)
					{
						if (item.kind.IsResource())
						{
							if (!cell.IsIce && cell.blocked != -4)
							{
								if (cell.state != CellState.Dying &&
									cell.state != CellState.DyingSpecial &&
									cell.state != CellState.DyingSpiral)
								{
									MatchedMarbles[(int)cell.Item.kind]++;
									if (item.HasDecorativeItem)
									{
										DecorativeItemCollected?.Invoke(item);
									}

									if (item.HasDecorativeLiteItem)
									{
										DecorativeLiteItemCollected?.Invoke(item);
									}

									if (item.HasTicketManiaItem)
									{
										TicketManiaItemCollected?.Invoke(item);
									}

									if (item.bonus != BonusType.Kite)
									{
										CollectedResource?.Invoke(item.position, cell.Item.kind);
									}
								}
								UnAnimateItem(item);
							}
						}
						else if (Speed < 0.9f && !flashBombFinish)
						{
							// Дополнительный эффект замедления для бомб, бустов.
							var anim = FireEffect("SlowMoFX", item.position, "Start");
							Colorize(anim, item.kind);
						}
					}
					else
					{
						if (cell.Item.IsMarble && cell.blocked != -4)
						{
							MatchedMarbles[(int)cell.Item.kind]++;
						}
					}

					if (item.timeBonus)
					{
						// The flag is cleared before the event is raised, so a later Die on the
						// same item does not grant the time bonus again.
						item.timeBonus = false;
						OnTimeBonus?.Invoke(item.position);
					}
				}

				TutorialConditionDone.SafeInvoke();

				if (!flashBombFinish && !cell.IsIce && cell.blocked != -4)
				{
					if (cell.Item.IsTrash)
					{
						// A trash item loses layers until destroyTrashLevel reaches its
						// GetTrashLevel. For example, with trash level 2 and a hit of 1, 2 <= 1 is
						// false, so the kind moves 1 step along the enum and the Start effect
						// plays. With trash level 1 the item is destroyed.
						int method = cell.Item.destroyTrashLevel;
						bool noMorePaperLayer = Item.GetTrashLevel(cell.Item.kind) <= method;

						var trashEffect = FireEffect("TrashRemoveFX", cell.Item.position, noMorePaperLayer ? "Death" : "Start");
						if (cell.Item.kind == ItemKind.Trash1)
						{
							trashEffect.RunAnimation("One", "Tier");
						}
						else if (cell.Item.kind == ItemKind.Trash2)
						{
							trashEffect.RunAnimation("Two", "Tier");
						}
						else
						{
							trashEffect.RunAnimation("Three", "Tier");
						}
						UnAnimateItem(cell.Item);
						if (!noMorePaperLayer)
						{
							//Это бумага.
							cell.Item.kind += method;
						}
						else
						{
							//Настоящие предметы.
							cell.state = CellState.Dying;
							cell.timer = 0;
							// The cell is kept from falling for at least 0.25, whatever lock was
							// already there.
							cell.lockedFromFallingTimer = Mathf.Max(cell.lockedFromFallingTimer, 0.25f);
							TrashDestroyed++;

							if (cell.Item.hasSurpriseReward)
							{
								LaunchReward(cell);
							}

							if (cell.Item.hasKey)
							{
								LaunchKey(cell);
							}
						}

						// The hit strength goes back to 1 after every trash hit, whichever branch
						// ran.
						cell.Item.destroyTrashLevel = 1;
						playPaperTrashRemoveSound = noMorePaperLayer;
						playPaperTrashHitSound = !noMorePaperLayer;
					}
					else
					{
						// The dying states are checked before state is set to Dying just below, so
						// a cornerstone raises CornerstoneDropped only once.
						if (cell.Item != null && cell.Item.kind == ItemKind.Cornerstone && cell.state != CellState.Dying &&
							cell.state != CellState.DyingSpecial && cell.state != CellState.DyingSpiral &&
							CornerstoneDropped != null)
						{
							CornerstoneDropped.SafeInvoke(cell.Item.position);
						}

						cell.state = CellState.Dying;
						cell.timer = 0;
						// An item with a turn limit is switched off with a Matched animation
						// instead of being destroyed.
						if (cell.Item.turnLimit > 0)
						{
							// Бомба выключается.
							AnimateItem(cell.Item, cell.Item.iceBomb ? "IceBombMarble" : "TimedMarble", "Matched", null);
							playBombOffSound = true;

							if (cell.Item.IsMarble)
							{
								TryToCollectMarble?.Invoke(cell.Item.position, cell.Item.kind);
							}
						}
						else if (cell.Item.kind >= 0)
						{
							if (cell.Item.kind.IsMarble() || cell.Item.bonus == BonusType.Kite)
							{
								if (cell.Item.HasDecorativeItem)
								{
									DecorativeItemCollected?.Invoke(cell.Item);
								}

								if (cell.Item.HasDecorativeLiteItem)
								{
									DecorativeLiteItemCollected?.Invoke(cell.Item);
								}

								if (cell.Item.HasTicketManiaItem)
								{
									TicketManiaItemCollected?.Invoke(cell.Item);
								}

								// If TryToCollectMarble is unset or returns false, the marble
								// plays a destroy animation. The priority is kite direction, then
								// a kite hit, then a kite generator hit, then FlyAway, then Match.
								// Match plays in overlays and the others in marbleAnims. A
								// collected marble is only flagged and unanimated.
								if (TryToCollectMarble == null || !TryToCollectMarble(cell.Item.position, cell.Item.kind))
								{
									string destroyAnim = "Match";

									if (cell.Item.KiteDirection != Direction.None)
									{
										switch (cell.Item.KiteDirection)
										{
										case Direction.Left: destroyAnim = "MoveLeft"; break;
										case Direction.Right: destroyAnim = "MoveRight"; break;
										case Direction.Up: destroyAnim = "MoveUp"; break;
										case Direction.Down: destroyAnim = "MoveDown"; break;
										}
									}
									else if (kite || cell.Item.bonus == BonusType.Kite)
									{
										destroyAnim = "KiteHit";
									}
									else if (attribute == BreakType.KiteGenerator)
									{
										destroyAnim = "KiteHit";
									}
									else if (ShouldAnimateMarbleOnMatch(cell.Item.kind))
									{
										destroyAnim = "FlyAway";
									}

									AnimateItem(cell.Item,
										"MarbleNEW",
										destroyAnim,
										destroyAnim == "Match" ? overlays : marbleAnims);
								}
								else
								{
									cell.Item.dyingCollectedMarble = true;
									UnAnimateItem(cell.Item);
								}
							}
						}

						if (kite || attribute == BreakType.KiteGenerator)
						{
							playMatchSound = true;
						}
					}
				}

				// A destroyed item feeds one blocker bomb of the same base kind that is not full,
				// iced or longboard-locked. The prioritized bomb is tried first if it is still
				// listed. Otherwise the first listed bomb is taken, which must also not be
				// BlockedByLock.
				Item prioritized = null;
				if (prioritizedBlockerBomb != null && blockerBombs.Contains(prioritizedBlockerBomb))
				{
					if (prioritizedBlockerBomb.blockerBombBasisItemKind == cell.Item.kind &&
						prioritizedBlockerBomb.blockerBombProgress != BlockerBombCapacity &&
						!prioritizedBlockerBomb.cell.IsIce &&
						!prioritizedBlockerBomb.cell.isLockedByLongboard)
					{
						prioritized = prioritizedBlockerBomb;
					}
				}
				if (prioritized == null)
				{
					prioritized = blockerBombs.FirstOrDefault(i =>
						i.blockerBombBasisItemKind == cell.Item.kind &&
						i.blockerBombProgress != BlockerBombCapacity &&
						!i.cell.IsIce &&
						!i.cell.isLockedByLongboard &&
						!i.cell.BlockedByLock);
				}
				// Progress is raised at once, before the collect task runs. For example, with
				// capacity 3 and progress 2, the bomb reaches 3 and is no longer picked by later
				// Die calls in the same step.
				if (prioritized != null && !cell.isLockedByLongboard && cell.GetChainLevel() < 1)
				{
					prioritized.blockerBombProgress++;
					tasks.Add(CollectBlockerBombItemTask(prioritized, cell.Item));
				}
			}
		}

		/// <summary>
		/// The cell's offset inside the cage picks its visual child. A cell at (5,4) in a cage with
		/// CellMin (4,3) gives cx 1 and cy 1, so the child is "Cells/22".
		/// </summary>
		private void BreakMatchAround(int x, int y)
		{
			Cell cell = cells[x, y];
			MatchAroundItem mai = cell.MatchAroundItem;
			int cx = x - mai.CellMin.X;
			int cy = y - mai.CellMin.Y;
			Widget mac = mai.Visual["Cells/" + (cy + 1) + (cx + 1)];
			Widget reactTarget = null;
			int breaks = 0;
			// Each side breaks at most once and only when a break was requested. Both requests are
			// cleared afterwards, even when nothing broke.
			if (!cell.MatchAroundHorzBroken && cell.MatchAroundRequestForBreakHorz)
			{
				reactTarget = mac["Horz"];
				if (!Bot.FrameSkipMode)
				{
					reactTarget.RunAnimation("Open");
				}
				cell.MatchAroundHorzBroken = true;
				breaks++;
			}
			if (!cell.MatchAroundVertBroken && cell.MatchAroundRequestForBreakVert)
			{
				reactTarget = mac["Vert"];
				if (!Bot.FrameSkipMode)
				{
					reactTarget.RunAnimation("Open");
				}
				cell.MatchAroundVertBroken = true;
				breaks++;
			}
			cell.MatchAroundRequestForBreakHorz = cell.MatchAroundRequestForBreakVert = false;
			if (breaks > 0)
			{
				if (!mai.Visual.DefaultAnimation.IsRunning)
				{
					mai.Visual.RunAnimation(mai.Level == 0 ? "FirstReact" : "React");
				}
				// The level rises by the number of sides broken in this call, 0 to 2, and is
				// clamped to NumLevels. With NumLevels 2 and level 1, breaking both sides gives 3,
				// which is clamped to 2.
				mai.Level += breaks;
				if (mai.Level >= mai.NumLevels)
				{
					mai.Level = mai.NumLevels;
					if (!Bot.FrameSkipMode)
					{
						// reactTarget is the last side opened, Vert when both open. The Die
						// animation waits for that side's Open animation to finish, and
						// DyingMatchArounds counts cages between Die and removal. Frame skip mode
						// removes the cage at once.
						reactTarget.AnimationStopped += () =>
						{
							mai.Visual.RunAnimation("Die");
							DyingMatchArounds++;
							mai.Visual.AnimationStopped += () =>
							{
								RemoveMatchAround(mai);
								idleSteps = 2;
								DyingMatchArounds--;
							};
						};
					}
					else
					{
						RemoveMatchAround(mai);
						idleSteps = 2;
					}
					cell.state = CellState.Dying;
					cell.timer = 0;
					AddScore(new IntVector2(x, y), The.Config.DestroyMatchAroundScore, 0, ItemKind.None, CellScoreType.Cell);
				}
			}
		}

		/// <summary>
		/// A level of 0 is ignored. Otherwise the level drops by one and plays the matching
		/// animation. Reaching 0 gives ExtraMovesBombMoves back by lowering TurnsMade and puts the
		/// cell into Dying. A level that is still above 2 after the decrement plays no animation.
		/// </summary>
		private void DestroyExtraMovesBomb(Cell cell)
		{
			var item = cell.Item;
			if (item.extraMovesBombLevel == 0)
			{
				return;
			}
			item.extraMovesBombLevel--;
			switch (item.extraMovesBombLevel)
			{
			case 2:
				AnimateItem(item, "BonusAddMoves", "From3To2");
				break;
			case 1:
				AnimateItem(item, "BonusAddMoves", "From2To1");
				break;
			case 0:
				TurnsMade -= ExtraMovesBombMoves;
				AnimateItem(item, "BonusAddMoves", "Act");
				cell.lockedFromFallingTimer = Mathf.Max(cell.lockedFromFallingTimer, 0.35f);
				cell.state = CellState.Dying;
				cell.timer = 0;
				break;
			}
			if (cell.state != CellState.Dying)
			{
				// A bomb that survives is unanimated once its level-change animation stops. A new
				// handler is added on every hit.
				item.widget.AnimationStopped += () =>
				{
					UnAnimateItem(item);
				};
			}
		}
	}
}
