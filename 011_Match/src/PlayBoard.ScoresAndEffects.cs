/*
 * Scores a one- or two-cell bonus combination against the current solo or team tournament goal,
 * and raises a popup at the cells' centre when the score is positive. AddScore and
 * AddScoreByMarbleCount feed the running Score and the per-cell cellScores entries, using a combo
 * multiplier and a flash-bomb accumulator. The effect helpers (flash bomb, kite, bolts, bobbing,
 * waves) set per-cell timers that the board update consumes. The rest of the file counts board
 * features, runs the losing sweep, and supports shuffling: FindSwapPair reserves the cells it
 * picks, and EnumeratePositions yields candidate near-match triples.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BoardItems;
using Match.Tournament;
using Match.Testing;

using Node = Lime.Node;
using Widget = Lime.Widget;

namespace Match
{
	public partial class PlayBoard : Board
	{
		/// <summary>
		/// Only one of c1 and c2 may be null, because a null c1 makes the code read c2.Position.
		/// FireFlashBombOnItsOwn passes (cell, null), which scores as a single flash bomb.
		/// </summary>
		private void PopupBloggerTournament(Cell c1, Cell c2)
		{
			if (!The.EventManager.ActualTournament.ShouldTakeScoresIntoAccount || TournamentDisabled)
				return;

			TournamentGoalType goalType = The.EventManager.ActualTournament.Progress.TournamentData.GoalType;

			Vector2 pos;
			// A single cell puts the popup at its own centre, and a pair puts it at the midpoint
			// of the two centres.
			if (c1 == null)
			{
				pos = CellCenter(c2.Position);
			}
			else if (c2 == null)
			{
				pos = CellCenter(c1.Position);
			}
			else
			{
				pos = (CellCenter(c1.Position) + CellCenter(c2.Position)) * 0.5f;
			}

			// Each listed goal case overwrites this value, so the starting 1 survives only for a
			// goal type that the switch does not name.
			int score = 1;
			bool isFlash1 = c1 != null && c1.Item != null && c1.Item.kind == ItemKind.FlashBomb;
			bool isFlash2 = c2 != null && c2.Item != null && c2.Item.kind == ItemKind.FlashBomb;

			BonusType b1 = BonusType.None;
			if (c1 != null && c1.Item != null)
			{
				// An area bomb counts as one only while its explosion count is below 3. For
				// example, an area bomb with a count of 3 is treated as BonusType.None from here
				// on.
				if (c1.Item.bonus == BonusType.AreaBomb)
				{
				b1 = c1.Item.areaBombExplosionCount < 3 ? c1.Item.bonus : BonusType.None;
				}
				else
				{
					b1 = c1.Item.bonus;
				}
			}
			BonusType b2 = BonusType.None;
			if (c2 != null && c2.Item != null)
			{
				if (c2.Item.bonus == BonusType.AreaBomb)
				{
					b2 = c2.Item.areaBombExplosionCount < 3 ? c2.Item.bonus : BonusType.None;
				}
				else
				{
					b2 = c2.Item.bonus;
				}
			}

			// Horizontal and vertical bombs are treated alike as line bonuses.
			bool h1 = b1 == BonusType.HorizontalBomb || b1 == BonusType.VerticalBomb;
			bool h2 = b2 == BonusType.HorizontalBomb || b2 == BonusType.VerticalBomb;
			bool L = h1 || h2;

			bool LxL = h1 && h2;

			bool area1 = b1 == BonusType.AreaBomb;
			bool area2 = b2 == BonusType.AreaBomb;
			bool AxA = area1 && area2;
			bool A = area1 || area2;

			switch (goalType)
			{
				case TournamentGoalType.LineBomb:
					if (LxL)
						score = 2;
					else if (L)
						score = 1;
					else
						score = 0;
					break;
				case TournamentGoalType.AreaBomb:
					// An area bomb paired with a flash bomb scores nothing for this goal. Two area
					// bombs score 2, and one scores 1.
					if (A && (isFlash1 || isFlash2))
						score = 0;
					else if (AxA)
						score = 2;
					else if (A)
						score = 1;
					else
						score = 0;
					break;
				case TournamentGoalType.Lightning:
					if (isFlash1 && isFlash2)
						score = 2;
					else if (isFlash1 || isFlash2)
						score = 1;
					else
						score = 0;
					break;
				case TournamentGoalType.Combination:
					// Any pairing of two bonuses, a bonus with a flash bomb, or two flash bombs
					// scores 1. A lone bonus scores 0.
					if ((b1 != BonusType.None && b2 != BonusType.None) || (b1 != BonusType.None && isFlash2) || (isFlash1 && b2 != BonusType.None) || (isFlash1 && isFlash2))
						score = 1;
					else
						score = 0;
					break;
				case TournamentGoalType.Level:
					score = 0;
					break;
			}

			// The popup is raised only for a positive score.
			if (score > 0 && OnTournamentPopup != null)
			OnTournamentPopup(score, pos);
		}

		/// <summary>
		/// Applies the same scoring rules as PopupBloggerTournament, but reads the goal from the
		/// team tournament progress and raises OnTeamTournamentPopup. Any change to the rules must
		/// be made in both methods.
		/// </summary>
		private void PopupTeamTournament(Cell c1, Cell c2)
		{
			if (!The.EventManager.TeamTournament.ShouldTakeScoresIntoAccount || TeamTournamentDisabled)
				return;

			TournamentGoalType goalType = The.Progress.TeamTournamentProgress.TournamentData.GoalType;

			Vector2 pos;
			if (c1 == null)
			{
				pos = CellCenter(c2.Position);
			}
			else if (c2 == null)
			{
				pos = CellCenter(c1.Position);
			}
			else
			{
				pos = (CellCenter(c1.Position) + CellCenter(c2.Position)) * 0.5f;
			}

			int score = 1;
			bool isFlash1 = c1 != null && c1.Item != null && c1.Item.kind == ItemKind.FlashBomb;
			bool isFlash2 = c2 != null && c2.Item != null && c2.Item.kind == ItemKind.FlashBomb;

			BonusType b1 = BonusType.None;
			if (c1 != null && c1.Item != null)
			{
				if (c1.Item.bonus == BonusType.AreaBomb)
				{
				b1 = c1.Item.areaBombExplosionCount < 3 ? c1.Item.bonus : BonusType.None;
				}
				else
				{
					b1 = c1.Item.bonus;
				}
			}
			BonusType b2 = BonusType.None;
			if (c2 != null && c2.Item != null)
			{
				if (c2.Item.bonus == BonusType.AreaBomb)
				{
					b2 = c2.Item.areaBombExplosionCount < 3 ? c2.Item.bonus : BonusType.None;
				}
				else
				{
					b2 = c2.Item.bonus;
				}
			}

			bool h1 = b1 == BonusType.HorizontalBomb || b1 == BonusType.VerticalBomb;
			bool h2 = b2 == BonusType.HorizontalBomb || b2 == BonusType.VerticalBomb;
			bool L = h1 || h2;

			bool LxL = h1 && h2;

			bool area1 = b1 == BonusType.AreaBomb;
			bool area2 = b2 == BonusType.AreaBomb;
			bool AxA = area1 && area2;
			bool A = area1 || area2;

			switch (goalType)
			{
				case TournamentGoalType.LineBomb:
					if (LxL)
						score = 2;
					else if (L)
						score = 1;
					else
						score = 0;
					break;
				case TournamentGoalType.AreaBomb:
					if (A && (isFlash1 || isFlash2))
						score = 0;
					else if (AxA)
						score = 2;
					else if (A)
						score = 1;
					else
						score = 0;
					break;
				case TournamentGoalType.Lightning:
					if (isFlash1 && isFlash2)
						score = 2;
					else if (isFlash1 || isFlash2)
						score = 1;
					else
						score = 0;
					break;
				case TournamentGoalType.Combination:
					if ((b1 != BonusType.None && b2 != BonusType.None) || (b1 != BonusType.None && isFlash2) || (isFlash1 && b2 != BonusType.None) || (isFlash1 && isFlash2))
						score = 1;
					else
						score = 0;
					break;
				case TournamentGoalType.Level:
					score = 0;
					break;
			}

			if (score > 0)
				OnTeamTournamentPopup?.Invoke(score, pos);
		}

		/// <summary>
		/// All kite victims are locked from falling until the latest of their autoBreakTimers plus
		/// DieTime, so every cell is held until the last one has died. For example, timers of 0.2
		/// and 0.5 lock each cell for 0.5 + DieTime.
		/// </summary>
		private void FireKiteBonus(Vector2 center, int destroyCount, ItemKind color, Predicate<Cell> cellFilter = null, bool carpet = false)
		{
			var kiteCells = new List<Cell>();
			FireKiteBonusHelper(kiteCells, center, destroyCount, color, cellFilter, carpet);

			float timer = 0;
			foreach (var cell in kiteCells)
				timer = Mathf.Max(timer, cell.autoBreakTimer);

			foreach (var cell in kiteCells)
				cell.lockedFromFallingTimer = timer + DieTime;

			FireEffect("KiteNewStartFX", center, "Start");
			The.SoundManager.PlaySound("KiteBonus", "KiteBonusExplosion", 0.0f, 50, 1f, DefaultTurnLimitDieTime);
		}

		private void FireKiteBonusHelper(List<Cell> kiteCells, Vector2 center, int destroyCount,
		  ItemKind color, Predicate<Cell> cellFilter = null, bool carpet = false)
		{
			if (KiteTargetsLoggerEnabled) Logger.Write("[Kite] Targets:");
			// Each target from targetFinder is destroyed by a kite flying from center, and the
			// cell returned by DestroyCellWithKite is recorded for the falling lock.
			foreach (Cell cell in targetFinder.GetTargets(null, destroyCount, KiteTargetsLoggerEnabled, cellFilter, carpet, true))
				kiteCells.Add(DestroyCellWithKite(center, cell.Position, color, carpet));
		}

		/// <summary>
		/// The amount is scaled by ScoreMultiplier first. While the flash-bomb accumulator runs,
		/// amounts below the configured threshold are stored there and not added to Score. A zero
		/// or negative amount still changes Score, but it makes no cellScores entry and raises no
		/// ScoreAdded.
		/// </summary>
		private void AddScore(IntVector2 xy, int count, int combo = 0, ItemKind color = ItemKind.None,
			CellScoreType type = CellScoreType.Cell, Vector2? customPosition = null, bool drawAbove = false)
		{
			count = count * ScoreMultiplier;
			if (flashBombAccumulatedScore.IsRunning && count < The.Config.FlashBombAccumulativeScoreThreshold)
			{
				flashBombAccumulatedScore.Add(count);
				return;
			}
			Score += count;
			if (count > 0)
			{
				for (int i = 0; i < cellScores.Count; i++)
				{
					CellScore entry = cellScores[i];
					// The first entry with the same coordinate and score type takes the amount and
					// keeps the larger combo. The method then returns, so ScoreAdded is not raised
					// for this merge.
					if (entry.coord == xy && entry.type == type)
					{
						entry.score += count;
						entry.combo = Math.Max(entry.combo, combo);
						// Only a non-negative item kind overwrites the entry's colour.
						if (color >= 0)
							entry.color = color;
						return;
					}
				}
				// A flash-bomb coloured amount gets no new entry, but ScoreAdded is still raised
				// below.
				if (color != ItemKind.FlashBomb)
				{
					cellScores.Add(new CellScore()
					{
						coord = xy,
						score = count,
						combo = combo,
						color = color,
						type = type,
						drawAbove = drawAbove,
						customPosition = customPosition
					});
				}
				if (ScoreAdded != null)
					ScoreAdded();
			}
		}

		private void AddScore(int x, int y, int count, int combo = 0, ItemKind color = ItemKind.None, CellScoreType type = CellScoreType.Cell)
		{
			this.AddScore(new IntVector2(x, y), count, combo, color, type, null);
		}

		/// <summary>
		/// Maps match length to the configured score. For example, 3 maps to Match3Score, 7 or more
		/// maps to Match7Score, and anything under 3 gives 0.
		/// </summary>
		public int GetScoreByMatchedMarblesCount(int count)
		{
			return count == 3 ?
				The.Config.Match3Score : count == 4 ?
				The.Config.Match4Score : count == 5 ?
				The.Config.Match5Score : count == 6 ?
				The.Config.Match6Score : count >= 7 ?
				The.Config.Match7Score : 0;
		}

		private void AddScoreByMarbleCount(int x, int y, int count, ItemKind color)
		{
			int scorePerMarble = GetScoreByMatchedMarblesCount(count);
			if (scorePerMarble > 0)
			{
				playMatchSound = true;
				// A negative comboCounter disables the multiplier. Otherwise each scoring match
				// raises the counter first. For example, a per-marble score of 50 with the counter
				// at 1 becomes a counter of 2 and adds 100 with combo 2.
				if (comboCounter >= 0)
				{
					comboCounter++;

					// Bot combos are counted only during a bot test turn.
					if (Match.Testing.Bot.Running && Match.Testing.Bot.MadeTestTurn)
					{
						Testing.Bot.Combo++;
					}

					AddScore(x, y, scorePerMarble * comboCounter, comboCounter, color, CellScoreType.Cell);
				}
				else
					AddScore(x, y, scorePerMarble, 0, color);
			}
			// The marble count accumulates even when the match length gives no score.
			comboMarbleCounter += count;
		}

		/// <summary>
		/// Adds to Score directly, with no multiplier, no accumulator and no cellScores entry. The
		/// popup widget is skipped in frame-skip mode or when the board bounds can't be computed,
		/// but Score has already changed by then.
		/// </summary>
		public void AddScoreGeneric(int count)
		{
			Score += count;
            if (Testing.Bot.FrameSkipMode) return;
            IntVector2 min, max;
			if (!CalcBoardMaxMins(out min, out max))
				return;

			Widget addScoreWidget = BoardAnimsFrame.FindNode("AddScore").DeepCloneFast() as Widget;
			String colorName = "01";

			addScoreWidget["Colorize_ScoreText"].Text = count.ToString();
			// Wraps the number in a tag named by colorName for the rich-text frame.
			addScoreWidget["FrameScoreText"].Text = String.Format("<{1}>{0}</{1}>", count, colorName);
			addScoreWidget.Position = (CellCenter(min) + CellCenter(max)) * 0.5f;

			anims.FindNode("Scores").AddNode(addScoreWidget);
			addScoreWidget.RunAnimation("Start");
		}

		/// <summary>
		/// Only coloured items that carry a time bonus and no other bonus become area bombs. Their
		/// time-bonus flag is cleared, so a second call leaves them unchanged.
		/// </summary>
		public void TurnAllTimeBonusesToAreaBombs()
		{
			for (int i = 0; i < width; ++i)
			{
				for (int k = 0; k < height; ++k)
				{
					Cell cell = cells[i, k];
					if (cell != null && cell.Item != null && cell.Item.timeBonus && cell.Item.bonus == BonusType.None && cell.Item.kind >= 0)
					{
						cell.Item.bonus = BonusType.AreaBomb;
						cell.Item.timeBonus = false;
					}
				}
			}
		}

		/// <summary>
		/// Detonates the flash bomb at p without a swap partner. The cell at p must hold an item.
		/// Each of the five passes picks one random eligible cell, gives it a break timer of 0.1 to
		/// 0.4 s, and holds it from falling for 1 s.
		/// </summary>
		private void FireFlashBombOnItsOwn(IntVector2 p)
		{
			Cell cell = GetCell(p);
			cell.autoBreakTimer = 0.0f;
			cell.autoBreakAttribute = BreakType.Default;
			cell.Item.dyingFlashBonus = true;
			PopupBloggerTournament(cell, null);
			PopupTeamTournament(cell, null);
			Die(cell);
			BreakCell(p.X, p.Y, bonus: true);

			AreaBob(p.X, p.Y); //Just for sure, that all preceding cells are bobbed
			for (int i = 0; i < 5; ++i)
			{
				Toolbox.ForRandomIn(SpecificCellPositions(delegate (IntVector2 pos)
				{
					Cell c = GetCell(pos);
					// A chosen cell now has a positive autoBreakTimer, so later passes skip it.
					// This lets the five bolts hit distinct cells while enough candidates exist.
					return c.Item != null && (c.Item.kind >= 0 || c.Item.IsTrash) && c.blockedByTornado == 0
						&& c.autoBreakTimer <= 0.0f && !c.isLockedByLongboard;
				}), delegate (IntVector2 pos)
				{
					Cell cell1 = GetCell(pos);
					cell1.autoBreakTimer = Mathf.RandomFloat(Toolbox.LogicRng, 0.1f, 0.4f);
					cell1.lockedFromFallingTimer = 1f;
					Bolt(p, pos, cell1.Item.kind);
				});
			}
			// The fixed flash-bomb score goes through AddScore, so ScoreMultiplier and the
			// accumulator both apply.
			AddScore(p, The.Config.FireFlashBombScore, 0);

			The.SoundManager.PlaySound("Lightning", null);
			RunComboBonusFX(CellCenter(p), color: ItemKind.None, innerAnimation: "BombLightning");
		}

		/// <summary>
		/// Tries the options in a fixed order and stops at the first success. First it fires a
		/// random idle flash bomb, then it triggers a random idle kite, then the first idle bonus
		/// in the scan. Returns false when nothing qualifies.
		/// </summary>
		public bool FireRandomPowerUp()
		{
			//flash bomb
			if (Toolbox.ForRandomIn(SpecificCellPositions(delegate (IntVector2 pos)
			{
				Cell c = GetCell(pos);
				return c.Item != null && c.state == CellState.Idle && c.Item.kind == ItemKind.FlashBomb && !c.isLockedByLongboard;
			}), delegate (IntVector2 pos)
			{
				FireFlashBombOnItsOwn(pos);
			}))
				return true;

			//kite
			if (Toolbox.ForRandomIn(SpecificCells(delegate (Cell c)
			{
				return c.Item != null && c.state == CellState.Idle && !c.isLockedByLongboard && c.Item.bonus == BonusType.Kite;
			}), delegate (Cell c)
			{
				c.Item.autoDestroyTimer = 0.05f;
			}))
				return true;

			//any bonus
			for (int yi = 0; yi < height; ++yi)
			{
				for (int xi = 0; xi < width; ++xi)
				{
					if (cells[xi, yi] != null)
					{
						Cell c = cells[xi, yi];
						if (c.Item != null && c.state == CellState.Idle
							&& !c.isLockedByLongboard && c.Item.bonus != BonusType.None)
						{
							c.Item.autoDestroyTimer = 0.05f;
							return true;
						}
					}
				}
			}

			return false;
		}

		public bool ConvertRandomMarbleToLineBonus()
		{
			return Toolbox.ForRandomIn(NormalMarbles(), delegate (IntVector2 xy)
			{
				// The direction is a 50/50 draw from the logic RNG, so it follows the same random
				// stream as the other gameplay choices.
				GetCell(xy).Item.bonus = Mathf.RandomFloat(Toolbox.LogicRng) < 0.5f ? BonusType.HorizontalBomb : BonusType.VerticalBomb;
				GetCell(xy).Item.bonusHighlightTimer = 1f;
				AddScore(xy, The.Config.EndScoreForTurn, 0, GetColorSafe(xy));
			});
		}

		public override int NumCornerstones(bool localOnLongboard = false, bool localOnBoardExclusive = false, bool countBlockedByLock = true)
		{
			// Adds the pending SpawnMoreStones to the cornerstones already counted on the board.
			return base.NumCornerstones(localOnLongboard, localOnBoardExclusive, countBlockedByLock) + SpawnMoreStones;
		}

		/// <summary>
		/// Sums the remaining hits of blockers that have a visual. An unremovable blocker counts
		/// one fewer. For example, one with 3 hits left adds 2.
		/// </summary>
		public int NumWallStages()
		{
			int num = 0;
			for (int i = 0; i < width; i++)
			{
				for (int j = 0; j < height; j++)
				{
					Cell cell = cells[i, j];
					if (cell != null && cell.blockedHitCount > 0 && cell.blockedVisual != null)
					{
						if (cell.unremovableBlocker)
							num += cell.blockedHitCount - 1;
						else
							num += cell.blockedHitCount;
					}
				}
			}
			return num;
		}

		/// <summary>
		/// Counts cells at exactly the given blocked level. With localOnLongboard set, cells locked
		/// by a longboard are left out.
		/// </summary>
		public int NumBlockedCells(int blockedLevel, bool localOnLongboard = false)
		{
			int num = 0;
			for (int i = 0; i < width; i++)
				for (int j = 0; j < height; j++)
				{
					Cell cell = cells[i, j];
					if (cell != null && cell.blocked == blockedLevel
						&& (!localOnLongboard || !cells[i, j].isLockedByLongboard))
						num++;
				}
			return num;
		}

		/// <summary>
		/// Positions off the board are ignored. Only idle, unblocked items that are not already
		/// bobbing get the bob timer and its angle.
		/// </summary>
		private void AreaBobHelper(int x, int y, float angle)
		{
			if (IsValidCell(x, y))
			{
				Cell cell = cells[x, y];
				if (cell.Item != null && cell.state == CellState.Idle && cell.Item.bobEffectTimer == 0.0f
					&& cell.blocked == 0)
				{
					cell.Item.bobEffectTimer = BobEffectTime;
					cell.Item.bobEffectAngle = angle;
				}
			}
		}

		private void AreaBob(int x, int y)
		{
			// Each neighbour bobs away from (x, y): left at 180, right at 0, y - 1 at 270 and y +
			// 1 at 90 degrees.
			AreaBobHelper(x - 1, y, 180f);
			AreaBobHelper(x + 1, y, 0.0f);
			AreaBobHelper(x, y - 1, 270f);
			AreaBobHelper(x, y + 1, 90f);
		}

		private void Bolt(IntVector2 from, IntVector2 to, ItemKind color)
		{
			Bolt(CellCenter(from), CellCenter(to), color);
		}

		/// <summary>
		/// The effect is stretched along X by distance / 256, so a 512-pixel gap gives a scale of
		/// 2. It is rotated toward the target. In frame-skip mode the clone is never added or
		/// animated. Otherwise it unlinks itself when its animation stops.
		/// </summary>
		private void Bolt(Vector2 from, Vector2 to, ItemKind color)
		{
			Widget effect = BoardAnimsFrame.FindNode("LightningFX").DeepCloneFast() as Widget;
			Colorize(effect, color);
			effect.Position = from;
			float scale = (to - from).Length / 256f;
			effect.Scale = new Vector2(scale, 1f);
			effect.Rotation = (to - from).Atan2Deg;

            if (!Testing.Bot.FrameSkipMode)
            {
                overlays.AddNode(effect);
                effect.RunAnimation("Start");
                effect.AnimationStopped += () => effect.Unlink();
            }
		}

		/// <summary>
		/// Sets item wave timers and returns the longest one, so the caller knows how long the wave
		/// takes.
		/// </summary>
		public float Wave()
		{
			float duration = 0f;

			if (haveModifiedFallDirection)
			{
				// The config step is in milliseconds. For example, a 50 ms step on FallRow 4 gives
				// a delay of 0.2 s. An item timer that is still pending is left alone.
				float waveTime = The.Config.GravityWaveStepTime / 1000f;

				for (int i = 0; i < width; i++)
					for (int j = 0; j < height; j++)
					{
						Cell c = cells[i, j];
						if (c != null && !c.isLockedByLongboard)
						{
							c.GravityWaveTimer = c.FallRow * waveTime;

							if (c.Item != null && c.Item.waveTimer <= 0f)
								c.Item.waveTimer = c.GravityWaveTimer;
							duration = duration.Max(c.GravityWaveTimer);
						}
					}
				return duration;
			}

			for (int i = 0; i < width; i++)
				for (int j = 0; j < height; j++)
					if (cells[i, j] != null && cells[i, j].Item != null)
					{
						// Without modified gravity, the delay grows with distance from the corner.
						// For example, cell (2, 3) gives sqrt(9 + 16) × 0.11 = 0.55 s.
						cells[i, j].Item.waveTimer = (Mathf.Sqrt(Mathf.Sqr(i + 1) + Mathf.Sqr(j + 1))) * 0.11f;
						duration = duration.Max(cells[i, j].Item.waveTimer);
					}

			return duration;
		}

		/// <summary>
		/// Wall delays grow with the Manhattan distance from cell (0, 0). For example, (2, 3) gives
		/// (2 + 3 + 1) × 0.07 = 0.42 s.
		/// </summary>
		public void WallsWave()
		{
			for (int i = 0; i < width; i++)
				for (int j = 0; j < height; j++)
				{
					IntVector2 corner = IntVector2.Zero;
					if (IsValidCell(i, j))
						baffleWallsBoard.waveTimers[i, j] = (i - corner.X + j - corner.Y + 1) * 0.07f;
				}
		}

		/// <summary>
		/// The cells parameter hides the board's cells field, so the loop goes through GetCell.
		/// Listed cells are not unflagged, so repeated calls add more squeezed cells until
		/// UnsqeezePlay clears them all.
		/// </summary>
		public void SqeezePlayToCells(params IntVector2[] cells)
		{
			IsSqueezed = true;

			var cellList = new List<IntVector2>(cells);

			for (int v = 0; v < width; v++)
			{
				for (int h = 0; h < height; h++)
				{
					Cell cell = GetCell(new IntVector2(v, h));
					if (cell != null && !cellList.Contains(new IntVector2(v, h)))
					{
						cell.isSqueezed = true;
					}
				}
			}
		}

		public void UnsqeezePlay()
		{
			IsSqueezed = false;

			for (int v = 0; v < width; v++)
			{
				for (int h = 0; h < height; h++)
				{
					Cell cell = GetCell(new IntVector2(v, h));
					if (cell != null)
					{
						cell.isSqueezed = false;
					}
				}
			}
		}

		/// <summary>
		/// Sweeps every unlocked item outside a longboard lock and returns how many unblocked items
		/// were removed. Time-limited items explode but are not counted. With noTimeBombsAndBonuses
		/// set, time-limited items are skipped and ordinary marbles may be collected instead of
		/// flung away.
		/// </summary>
		public int SpecialLosingEffect(bool noTimeBombsAndBonuses = false)
		{
			int cnt = 0;
			for (int i = 0; i < width; ++i)
			{
				for (int j = 0; j < height; ++j)
				{
					Cell cell = cells[i, j];
					if (cell != null && !cell.isLockedByLongboard && cell.Item != null && !cell.BlockedByLock)
					{
						Item item = cell.Item;
						if (item.turnLimit > 0)
						{
							// A timed item is cleared and set to die at once, and its bomb effect
							// is unlinked so it does not linger.
							if (!noTimeBombsAndBonuses)
							{
								cell.state = CellState.Dying;
								cell.timer = 0.0f;
								if(cell.Item.kind != ItemKind.WrappedCandy)
								  AnimateItem(item, item.iceBomb ? "IceBombMarble" : "TimedMarble", "Explosion");
								else
									cell.Item.WrappedCandy.Widget.RunAnimation("Explosion");
								if (cell.Item.bombFX != null)
								{
									cell.Item.bombFX.Unlink();
									cell.Item.bombFX = null;
								}
								cell.Item.iceBomb = false;
								cell.Item.turnLimit = 0;
								if(!item.iceBomb && item.kind == ItemKind.FlashBomb && item.widget != null)
								{
									item.widget["Marble"].Visible = false;
								}
								if (item.IsTrash)
									++TrashDestroyed;
							}
						}
						else if (cell.blocked == 0)
						{
							// With the flag set, flash bombs, plasma balls, blocker bombs and
							// items with a bonus are left on the board. Without it, every
							// unblocked item is removed.
							if (!noTimeBombsAndBonuses || (item.kind != ItemKind.FlashBomb &&
								item.kind != ItemKind.PlasmaBall && item.kind != ItemKind.BlockerBomb && item.bonus == BonusType.None))
							{
								if (cell.Item.hasSurpriseReward)
									LaunchReward(cell);
								if (cell.Item.hasKey)
									LaunchKey(cell);
								if (noTimeBombsAndBonuses && cell.Item.kind == ItemKind.WrappedCandy)
								{
									var candy = cell.Item.WrappedCandy;

									candy.PlayInstantDeathAnimation(() =>
									{
										CollectWrappedCandy(candy, true);
									});
								}

								bool marbleSaved = false;
								if (noTimeBombsAndBonuses)
								{
									// The first blocker bomb that matches the item's kind, still
									// has capacity and is not iced absorbs the marble.
									for (int bombIndex = 0; bombIndex < blockerBombs.Count; bombIndex++)
									{
										var blockerBomb = blockerBombs[bombIndex];
										if (blockerBomb.blockerBombBasisItemKind == item.kind &&
											blockerBomb.blockerBombProgress < BlockerBombCapacity &&
											blockerBomb.cell != null && !blockerBomb.cell.IsIce)
										{
											blockerBomb.blockerBombProgress += 1;
											tasks.Add(CollectBlockerBombItemTask(blockerBomb, item));
											marbleSaved = true;
											break;
										}
									}

									// A coloured item that is not a kite, not iced and not already
									// dying counts as collected. Resources go straight to
									// MatchedMarbles, and marbles are collected only if
									// TryToCollectMarble accepts them.
									if (item.turnLimit == 0 && (int)item.kind >= 0 && item.bonus != BonusType.Kite
										&& !cell.IsIce
										&& cell.state != CellState.Dying
										&& cell.state != CellState.DyingSpecial
										&& cell.state != CellState.DyingSpiral)
									{
										if (item.HasDecorativeItem)
											DecorativeItemCollected?.Invoke(item);

										if (item.HasDecorativeLiteItem)
											DecorativeLiteItemCollected?.Invoke(item);

										if (item.HasTicketManiaItem)
											TicketManiaItemCollected?.Invoke(item);

										var marbleCollected = false;

										if (item.kind.IsResource())
										{
											MatchedMarbles[(int)item.kind]++;
											CollectedResource?.Invoke(item.position, item.kind);
											marbleCollected = true;
										}
										else if (item.kind.IsMarble() && TryToCollectMarble(item.position, item.kind))
										{
											marbleCollected = true;
										}
										if (marbleCollected)
										{
											UnAnimateItem(item);
											marbleSaved = true;
										}
									}

									// A free cornerstone is reported as dropped only when its cell
									// is not already dying. It is saved in either case.
									if (item.kind == ItemKind.Cornerstone && !cell.BlockedByChain && !cell.IsIce)
									{
										if (CornerstoneDropped != null
											&& cell.state != CellState.Dying
											&& cell.state != CellState.DyingSpecial
											&& cell.state != CellState.DyingSpiral)
											CornerstoneDropped(item.position);

										UnAnimateItem(item);
										marbleSaved = true;
									}

								}
								// Saved items die normally. The others are flung upward at 400 to
								// 500 with up to 160 of sideways speed, spinning in the direction
								// they drift.
								if (marbleSaved)
								{
									cell.state = CellState.Dying;
								}
								else
								{
									cell.state = CellState.DyingSpecial;
									if (item.kind == ItemKind.BlockerBomb)
										blockerBombs.Remove(item);

									item.velocity = new Vector2(Mathf.RandomFloat(-160f, 160f), Mathf.RandomFloat(-400f, -500f));
									if (item.velocity.X < 0.0f)
										item.rotationSpeed = Mathf.RandomFloat(-200f, -50f);
									else
										item.rotationSpeed = Mathf.RandomFloat(50f, 200f);
								}

								if (item.IsTrash)
									++TrashDestroyed;

								++cnt;

							}
						}
					}
				}
			}
			return cnt;
		}

		/// <summary>
		/// Pauses spawning for 1.5 s. With forever set, it also clears every spawner flag and the
		/// spawns list.
		/// </summary>
		public void BlockSpawn(bool forever = false)
		{
			if (forever)
			{
				EnumerateCells().ToList().ForEach(c => c.spawner = false);
				spawns.Clear();
			}

			blockSpawnTimer = 1.5f;
		}

		/// <summary>
		/// The reservedForShuffle check keeps FindSwapPair from picking the same cell twice.
		/// </summary>
		private bool CanShuffleCell(IntVector2 cellPos)
		{
			Cell cell = GetCell(cellPos);

			return cell != null
				&& !cell.reservedForShuffle
				&& !cell.BlockedByLock
				&& cell.Item != null && cell.state == CellState.Idle
				&& cell.lockedFromFallingTimer <= 0 && cell.autoBreakTimer <= 0f
				&& cell.blocked == 0
				&& cell.Item.kind != ItemKind.Cornerstone && !cell.Item.IsTrash
				&& cell.Item.turnLimit <= 0 && cell.Item.kind != ItemKind.BlockerBomb
				&& !cell.isLockedByLongboard
				&& CanShuffleItem(cell.Item);
		}

		private bool CanShuffleItem(Item item)
		{
			// When ShufflePredefindedMarblesDisabled is set, items with a preset position stay
			// put. A null item always passes.
			return !ShufflePredefindedMarblesDisabled || item == null || item.PresetPosition == InvalidCell;
		}

		public bool CanSwapWith(int x, int y)
		{
			return IsValidCell(x, y) && GetCell(x, y).Item != null && GetCell(x, y).Item.kind != ItemKind.Cornerstone;
		}

		/// <summary>
		/// The first pick is reserved before the second search, so the two positions differ. If no
		/// second cell exists, the first is released, and both positions are returned as
		/// InvalidCell along with false. On success both cells stay reserved, and this method never
		/// clears them.
		/// </summary>
		private bool FindSwapPair(out SwapPair pair)
		{
			IntVector2 pos1 = Board.InvalidCell;
			IntVector2 pos2 = Board.InvalidCell;

			if (Toolbox.ForRandomIn(SpecificCellPositions(CanShuffleCell), delegate (IntVector2 pos)
			{
				pos1 = pos;
			}))
			{
				GetCell(pos1).reservedForShuffle = true;
				if (Toolbox.ForRandomIn(SpecificCellPositions(CanShuffleCell), delegate (IntVector2 pos)
				{
					pos2 = pos;
				}))
				{
					GetCell(pos2).reservedForShuffle = true;
					pair.pos1 = pos1;
					pair.pos2 = pos2;
					return true;
				}
				else
					GetCell(pos1).reservedForShuffle = false;
			}
			pair.pos1 = pos1;
			pair.pos2 = pos2;
			return false;
		}

		/// <summary>
		/// Yields position triples that are one move from a line of three, and checks only that the
		/// destination cell can take a swap. Colours are not compared here.
		/// </summary>
		private IEnumerable<IntVector2[]> EnumeratePositions()
		{
			for (int y = 0; y < height - 1; y++)
				for (int x = 0; x < width - 2; x++)
					for (int u1 = 0; u1 < 2; u1++)
						for (int u2 = 0; u2 < 2; u2++)
							for (int u3 = 0; u3 < 2; u3++)

								if (u1 != u2 || u1 != u3)
									if (u2 != u3 || CanSwapWith(x, y + 1 - u1))
										if (u1 != u3 || CanSwapWith(x + 1, y + 1 - u2))
											if (u1 != u2 || CanSwapWith(x + 2, y + 1 - u3))
												yield return new IntVector2[] { new IntVector2(x + 0, y + u1),
											new IntVector2(x + 1, y + u2),
											new IntVector2(x + 2, y + u3) };

			// This is the same pattern turned vertical: columns x and x+1, across rows y to y+2.
			for (int y = 0; y < height - 2; y++)
				for (int x = 0; x < width - 1; x++)
					for (int u1 = 0; u1 < 2; u1++)
						for (int u2 = 0; u2 < 2; u2++)
							for (int u3 = 0; u3 < 2; u3++)
								if (u1 != u2 || u1 != u3)
									if (u2 != u3 || CanSwapWith(x + 1 - u1, y))
										if (u1 != u3 || CanSwapWith(x + 1 - u2, y + 1))
											if (u1 != u2 || CanSwapWith(x + 1 - u3, y + 2))
												yield return new IntVector2[] { new IntVector2(x + u1, y + 0),
											new IntVector2(x + u2, y + 1),
											new IntVector2(x + u3, y + 2) };


			// Gapped rows: cells x, x+1, x+3 need x+2 swappable, and cells x, x+2, x+3 need x+1
			// swappable.
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width - 3; x++)
				{
					if (CanSwapWith(x + 2, y))
						yield return new IntVector2[] { new IntVector2(x + 0, y),
											new IntVector2(x + 1, y),
											new IntVector2(x + 3, y) };
					if (CanSwapWith(x + 1, y))
						yield return new IntVector2[] { new IntVector2(x + 0, y),
											new IntVector2(x + 2, y),
											new IntVector2(x + 3, y) };
				}

			// Gapped columns use the same two gap patterns along y.
			for (int y = 0; y < height - 3; y++)
				for (int x = 0; x < width; x++)
				{
					if (CanSwapWith(x, y + 2))
						yield return new IntVector2[] { new IntVector2(x, y + 0),
											new IntVector2(x, y + 1),
											new IntVector2(x, y + 3) };
					if (CanSwapWith(x, y + 1))
						yield return new IntVector2[] { new IntVector2(x, y + 0),
											new IntVector2(x, y + 2),
											new IntVector2(x, y + 3) };
				}
		}
	}
}
