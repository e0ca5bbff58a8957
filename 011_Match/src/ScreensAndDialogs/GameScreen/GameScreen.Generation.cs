/*
 * Builds the weighted item pool and the trash period for a level's board, and animates the swap
 * from one board to the next. Item weights and trash factors go through the same pipeline. They
 * start from config defaults, switch to the optional-level helper arrays when that helper applies,
 * are replaced by per-tier arrays, and are then shifted or replaced by a per-city ratio. Finally
 * they are indexed by difficulty, clamped to the last entry. The CanPlaceInitialBonusHere
 * predicates decide whether a cell may receive a starting bonus. The strict ones also reject
 * isolated cells and cells next to an existing bonus.
 */
using System.Collections.Generic;
using System.Linq;
using Match.Testing;

namespace Match.ScreensAndDialogs.GameScreen {
public abstract partial class GameScreen : AsyncDialog
{
	/// <summary>
	/// Picks up to three "main" item characters and puts the rest of items in otherMarbles. The
	/// distinct blocker-bomb basis kinds, mapped through priorityItems, come first and are randomly
	/// trimmed to three. Then '1', '2', '3' are added for Tech, Art, Sci goals present in items,
	/// then the remaining items in order. Example: blockers give "5", items "123456", only an Art
	/// goal: main becomes "52", then '1' fills it to "521", and other becomes "346".
	/// </summary>
	private void AdjustDifficultyForColorBlockers(string items, out string mainMarbles, out string otherMarbles)
	{
		// Both outputs stay empty when the board has no blocker bombs.
		mainMarbles = otherMarbles = "";
		const string priorityItems = "12345678àáâ";
		string blockersItems = "";
		if (Board.NumBlockerBombs(false) > 0)
		{
			foreach (var cell in Board.EnumerateCells().Where(c => c.Item != null && c.Item.kind == ItemKind.BlockerBomb))
			{
				if (cell.Item != null && !blockersItems.Contains(priorityItems[(int)cell.Item.blockerBombBasisItemKind]))
				{
					blockersItems += priorityItems[(int)cell.Item.blockerBombBasisItemKind].ToString();
				}
			}
			var random = new System.Random();
			// Each pass removes one character at a uniformly random index, so which three blocker
			// kinds survive is random.
			while (blockersItems.Length > 3)
			{
				int index = random.Next(blockersItems.Length);
				blockersItems = blockersItems.Remove(index, 1);
			}
			mainMarbles = blockersItems;
			if (mainMarbles.Length < 3)
			{
				var kindPriorityInChannel = new GoalType[] { GoalType.Tech, GoalType.Art, GoalType.Sci };
				for (int i = 0; i < kindPriorityInChannel.Length; ++i)
				{
					string kindItem = (i + 1).ToString();
					if (goals.ContainsKey(kindPriorityInChannel[i])
						&& mainMarbles.Length < 3 && items.Contains(kindItem) && !mainMarbles.Contains(kindItem))
					{
						mainMarbles += kindItem;
					}
				}
				if (mainMarbles.Length < 3)
				{
					for (int i = 0; i < items.Length; ++i)
					{
						if (!mainMarbles.Contains(items[i]))
						{
							mainMarbles += items[i].ToString();
							if (mainMarbles.Length >= 3)
							{
								break;
							}
						}
					}
				}
			}
			// Except is set-based: it removes every occurrence of the main characters and also
			// drops duplicates from items, keeping first-occurrence order.
			otherMarbles = new string(items.Except(mainMarbles).ToArray());
		}
	}

	/// <summary>
	/// Returns a pool string in which the three main items repeat mainMarblesWeight times and the
	/// others otherMarblesWeight times, so an item's frequency follows its weight. Example: main
	/// "123", other "45", weights 3 and 1 give "12312312345".
	/// </summary>
	private string AdjustDifficulty(string allowedItems, bool unlockedByVouchers, bool haveBlockerBombs, out int mainMarblesWeight, out int otherMarblesWeight)
	{
		mainMarblesWeight = otherMarblesWeight = -1;
		// With fewer than four items there is no main/other split, and both weights stay at -1.
		if (allowedItems.Length < 4)
			return allowedItems;
		int[] mainMarbleWeights = The.Config.DefaultBoardItemRatio.MainItemWeights;
		int[] otherMarbleWeights = The.Config.DefaultBoardItemRatio.OtherItemWeights;
		bool isOptionalLevel = info.isOptional;
		// In batch bot runs that reset attempts after a win, the optional-level helper is switched
		// off. In other batch modes, a branch level above tier 0 counts as optional.
		if (Bot.BatchRunning && Bot.botRunOptions.AttemptsResetMode == Bot.AttemptsResetMode.AfterWin)
			isOptionalLevel = false;
		// Бонус за прохождением бонусных уровней
		if (Bot.BatchRunning && Bot.botRunOptions.AttemptsResetMode != Bot.AttemptsResetMode.AfterWin
			&& Bot.levels != null)
		{
			if (Bot.levels[Bot.currentLevelIndex].LevelRecord.BranchIndex >= 0 && Tier > 0)
				isOptionalLevel = true;
		}
		bool isHelperForOptionalLevelsEnabled = The.Config.DefaultHelperForOptionalLevelsEnabled == 1;
		// A per-city helper setting overrides the global flag.
		if (The.Config.LevelHelperConfigPerCity.TryGetValue(city, out CityLevelHelperConfig config))
			isHelperForOptionalLevelsEnabled = config.DefaultHelperForOptionalLevelsEnabled;
		if (isOptionalLevel && isHelperForOptionalLevelsEnabled)
		{
			mainMarbleWeights = The.Config.DefaultOptionalLevelItemRatio.MainItemWeights;
			otherMarbleWeights = The.Config.DefaultOptionalLevelItemRatio.OtherItemWeights;
		}
		// Tier 0 takes the Tier1 arrays, tier 1 the Tier2 arrays and higher tiers the Tier3
		// arrays. A negative Tier applies none of them.
		if (Tier == 0) {
			MergeItemRatio(
				The.Config.DifficultyScale.Tier1MainWeights,
				The.Config.DifficultyScale.Tier1OtherWeights,
				ref mainMarbleWeights,
				ref otherMarbleWeights);
		} else if (Tier == 1) {
			MergeItemRatio(
				The.Config.DifficultyScale.Tier2MainWeights,
				The.Config.DifficultyScale.Tier2OtherWeights,
				ref mainMarbleWeights,
				ref otherMarbleWeights);
		} else if (Tier >= 2) {
			MergeItemRatio(
				The.Config.DifficultyScale.Tier3MainWeights,
				The.Config.DifficultyScale.Tier3OtherWeights,
				ref mainMarbleWeights,
				ref otherMarbleWeights);
		}
		BoardItemRatio ratio;
		// Levels unlocked by vouchers skip the per-city ratio.
		if (!unlockedByVouchers && The.Config.BoardItemRatio.TryGetValue(city, out ratio))
		{
			MergeItemRatio(ratio, ref mainMarbleWeights, ref otherMarbleWeights);
		}
		// A difficulty past the end uses the last entry: with five weights and difficulty 7, the
		// index is 4.
		int index = System.Math.Min(mainMarbleWeights.Length - 1, difficulty);
		mainMarblesWeight = mainMarbleWeights[index];
		otherMarblesWeight = otherMarbleWeights[index];
		
		string mainMarbles, otherMarbles;
		if (haveBlockerBombs)
		{
			AdjustDifficultyForColorBlockers(allowedItems, out mainMarbles, out otherMarbles);
		}
		else
		{
			// Without blockers, the first three characters of allowedItems are the main items.
			mainMarbles = allowedItems.Substring(0, 3);
			otherMarbles = allowedItems.Substring(3, allowedItems.Length - 3);
		}
		// A weight of zero leaves that group out of the pool.
		allowedItems = "";
		for (int i = 0; i < mainMarblesWeight; ++i)
			allowedItems += mainMarbles;
		for (int i = 0; i < otherMarblesWeight; ++i)
			allowedItems += otherMarbles;
		return allowedItems;
	}

	/// <summary>
	/// Explicit arrays replace both weight arrays. A non-negative Offset prepends that many weights
	/// of 1, which moves each entry to a higher difficulty. A negative Offset drops leading
	/// entries, but always keeps at least one. Example: main [2,3,4] with Offset 2 gives
	/// [1,1,2,3,4]; Offset -5 skips min(5,2)=2 and gives [4].
	/// </summary>
	private void MergeItemRatio(
		BoardItemRatio ratio,
		ref int[] mainMarbleWeights,
		ref int[] otherMarbleWeights)
	{
		if (ratio == null)
			return;
		if (ratio.MainItemWeights != null)
		{
			mainMarbleWeights = ratio.MainItemWeights;
			otherMarbleWeights = ratio.OtherItemWeights;
		}
		else if (ratio.Offset >= 0)
		{
			mainMarbleWeights = Enumerable.Repeat(1, ratio.Offset).Concat(mainMarbleWeights).ToArray();
			otherMarbleWeights = Enumerable.Repeat(1, ratio.Offset).Concat(otherMarbleWeights).ToArray();
		}
		else
		{
			int offset = System.Math.Min(-ratio.Offset, mainMarbleWeights.Length - 1);
			mainMarbleWeights = mainMarbleWeights.Skip(offset).ToArray();
			otherMarbleWeights = otherMarbleWeights.Skip(offset).ToArray();
		}
	}

	/// <summary>
	/// The arrays are replaced only when both are non-null; otherwise the current weights are kept.
	/// </summary>
	private void MergeItemRatio(
		int[] main,
		int[] other,
		ref int[] mainMarbleWeights,
		ref int[] otherMarbleWeights)
	{
		if (main == null || other == null)
			return;
		mainMarbleWeights = main;
		otherMarbleWeights = other;
	}

	/// <summary>
	/// Ignored while a transition or the extra animation is running. The board is locked here and
	/// stays locked until LevelTransitionTask finishes.
	/// </summary>
	protected void TryLevelTransition(string tutorials1, string tutorials2)
	{
		if (forceCheatWin)
			forceCheatWin = false;
		if (LevelTransitionInProcess || IsExtraAnimationPlaying())
			return;
		LevelTransitionInProcess = true;
		Board.Locked = true;
		Root.Tasks.Add(LevelTransitionTask(tutorials1, tutorials2));
	}

	protected virtual IEnumerator<object> LevelTransitionDelayTask()
	{
		yield return 0.5f;
	}

	private IEnumerator<object> LevelTransitionTask(string tutorials1, string tutorials2)
	{
		// Every cell gets a falling lock so items stay put while the old board fades out.
		yield return LevelTransitionDelayTask();
		for (var x = 0; x < Board.Width; x++)
			for (var y = 0; y < Board.Height; y++)
			{
				var cell = Board.GetCell(x, y);
				if (cell != null)
				{
					cell.lockedFromFallingTimer = 10;
				}
			}
		yield return ChangeBoardOpacityTask(0, 0.5f);
		Board.Detach();
		if (NewSO())
			boardContainer = Root["BoardContainerNEWSO"] as Lime.Frame;
		else
			boardContainer = Root["BoardContainer"] as Lime.Frame;
		boardContainer.Nodes.Clear();
		boardContainer.HitTestTarget = true;
		// A LockingFrame is held while Init rebuilds the board.
		using (new LockingFrame(Root, "LevelTransitionTask", 2600))
		{
			yield return Init(false, Board, false);
		}
		OrientationChanged();
		yield return null;
		// The board is locked again before the fade-in, and released only after the tutorial
		// check.
		Board.Locked = true;
		yield return ChangeBoardOpacityTask(1.0f, 0.5f);
		LevelTransitionInProcess = false;
		inGameTutorial.ShowIfRequired(tutorials1, tutorials2);
		Board.Locked = false;
		// BoardSwitched fires last, once the new board is visible and unlocked.
		BoardSwitched?.Invoke();
	}

	/// <summary>
	/// Works like AdjustDifficulty but with float factors, and the product is truncated. Example:
	/// factor 1.5 with period 7 gives 10.
	/// </summary>
	private int AdjustTrashPeriod(int trashPeriod, bool unlockedByVouchers, out float factor)
	{
		float[] factors = The.Config.DefaultBoardTrashPeriodRatio.Factors;
		// Unlike AdjustDifficulty, the after-win bot mode does not clear the level's own optional
		// flag here.
		bool isOptionalLevel = info.isOptional;
		if (Bot.BatchRunning && Bot.botRunOptions.AttemptsResetMode != Bot.AttemptsResetMode.AfterWin
			&& Bot.levels != null)
		{
			if (Bot.levels[Bot.currentLevelIndex].LevelRecord.BranchIndex >= 0 && Tier > 0)
				isOptionalLevel = true;
		}

		bool isHelperForOptionalLevelsEnabled = The.Config.DefaultHelperForOptionalLevelsEnabled == 1;
		if (The.Config.LevelHelperConfigPerCity.TryGetValue(city, out CityLevelHelperConfig config))
			isHelperForOptionalLevelsEnabled = config.DefaultHelperForOptionalLevelsEnabled;
		if (isOptionalLevel && isHelperForOptionalLevelsEnabled)
			factors = The.Config.DefaultOptionalLevelTrashPeriodRatio.Factors;

		if (Tier == 0) {
			MergeTrashPeriodRatio(
				The.Config.BoardTrashPeriodRatioTier1,
				ref factors);
		} else if (Tier == 1) {
			MergeTrashPeriodRatio(
				The.Config.BoardTrashPeriodRatioTier2,
				ref factors);
		} else if (Tier >= 2) {
			MergeTrashPeriodRatio(
				The.Config.BoardTrashPeriodRatioTier3,
				ref factors);
		}

		if (!unlockedByVouchers && The.Config.BoardTrashPeriodRatio.TryGetValue(city, out BoardTrashPeriodRatio ratio))
		{
			MergeTrashPeriodRatio(ratio, ref factors);
		}
		factor = factors[System.Math.Min(factors.Length - 1, difficulty)];
		return (int)(factor * trashPeriod);
	}

	/// <summary>
	/// Same rules as MergeItemRatio, except the padding value is 1f.
	/// </summary>
	private void MergeTrashPeriodRatio(BoardTrashPeriodRatio ratio, ref float[] factors)
	{
		if (ratio == null)
			return;
		if (ratio.Factors != null)
		{
			factors = ratio.Factors;
		}
		else if (ratio.Offset >= 0)
		{
			factors = Enumerable.Repeat(1f, ratio.Offset).Concat(factors).ToArray();
		}
		else
		{
			int offset = System.Math.Min(-ratio.Offset, factors.Length - 1);
			factors = factors.Skip(offset).ToArray();
		}
	}

	/// <summary>
	/// Positions off the board count as having no bonus. A set bonus, a FlashBomb or a PlasmaBall
	/// all count as a bonus.
	/// </summary>
	private bool HasBonusHere(Lime.IntVector2 pos)
	{
		if (!Board.IsValidCell(pos))
			return false;
		Cell cell = Board.GetCell(pos);
		return cell.Item != null && (
			cell.Item.bonus != BonusType.None ||
			cell.Item.kind == ItemKind.FlashBomb ||
			cell.Item.kind == ItemKind.PlasmaBall
		);
	}

	private bool CanSwapWith(int x, int y)
	{
		return Board.IsValidCell(x, y) && Board.GetCell(x, y).Item != null
			&& !(Board.GetCell(x, y).Item.kind == ItemKind.Cornerstone);
	}

	/// <summary>
	/// True when none of the four neighbours holds a swappable item, meaning a valid cell whose
	/// item is not a Cornerstone.
	/// </summary>
	private bool IsIsolatedCell(int x, int y)
	{
		var l = !CanSwapWith(x + 1, y);
		var r = !CanSwapWith(x - 1, y);
		var t = !CanSwapWith(x, y + 1);
		var b = !CanSwapWith(x, y - 1);
		return l && r && t && b;
	}

	private bool HasBonusNear(Lime.IntVector2 pos)
	{
		return HasBonusHere(pos + new Lime.IntVector2(+1, 0)) ||
			HasBonusHere(pos + new Lime.IntVector2(-1, 0)) ||
			HasBonusHere(pos + new Lime.IntVector2(0, +1)) ||
			HasBonusHere(pos + new Lime.IntVector2(0, -1));
	}

	/// <summary>
	/// Strict placement: the loose conditions plus two more, the cell must not be isolated and no
	/// orthogonal neighbour may already hold a bonus.
	/// </summary>
	private bool CanPlaceInitialBonusHereStrict_NotMarbleBased(Lime.IntVector2 pos)
	{
		if (IsIsolatedCell(pos.X, pos.Y))
			return false;
		Cell cell = Board.GetCell(pos);
		Item item = cell.Item;
		return
			cell.IsBoosterSpawnForbidden == false &&
			item != null && !item.hasKey && !item.reservedBySpawnableBonus &&
			item.kind >= 0 && cell.Item.bonus == BonusType.None &&
			cell.blocked == 0 && cell.blockedByTornado == 0 &&
			!HasBonusNear(pos) && !cell.isLockedByLongboard &&
			!item.HasDecorativeItem &&
			!item.HasDecorativeLiteItem &&
			!item.HasTicketManiaItem;
	}

	private bool CanPlaceInitialBonusHereStrict_MarbleBased(Lime.IntVector2 pos)
	{
		if (IsIsolatedCell(pos.X, pos.Y))
			return false;
		Cell cell = Board.GetCell(pos);
		Item item = cell.Item;
		return
			cell.IsBoosterSpawnForbidden == false &&
			item != null && !item.hasKey && !item.reservedBySpawnableBonus &&
			item.kind >= 0 && cell.Item.bonus == BonusType.None &&
			cell.blocked == 0 &&
			!HasBonusNear(pos) && cell.blockedByTornado == 0 && !cell.isLockedByLongboard &&
			!item.HasDecorativeItem &&
			!item.HasDecorativeLiteItem &&
			!item.HasTicketManiaItem;
	}

	/// <summary>
	/// Loose placement skips the isolation and neighbour checks. pos must be a valid cell, because
	/// the result of GetCell is dereferenced.
	/// </summary>
	private bool CanPlaceInitialBonusHereLoose_NotMarbleBased(Lime.IntVector2 pos)
	{
		Cell cell = Board.GetCell(pos);
		Item item = cell.Item;
		return
			cell.IsBoosterSpawnForbidden == false &&
			item != null && !item.hasKey &&
			item.kind >= 0 && !item.reservedBySpawnableBonus &&
			cell.Item.bonus == BonusType.None &&
			cell.blockedByTornado == 0 && cell.blocked == 0 && !cell.isLockedByLongboard &&
			!item.HasDecorativeItem &&
			!item.HasDecorativeLiteItem &&
			!item.HasTicketManiaItem;
	}

	private bool CanPlaceInitialBonusHereLoose_MarbleBased(Lime.IntVector2 pos)
	{
		Cell cell = Board.GetCell(pos);
		Item item = cell.Item;
		return
			cell.IsBoosterSpawnForbidden == false &&
			item != null && !item.hasKey && !item.reservedBySpawnableBonus && item.kind >= 0 &&
			cell.Item.bonus == BonusType.None && cell.blocked == 0 && cell.blockedByTornado == 0 && !cell.isLockedByLongboard &&
			!item.HasDecorativeItem &&
			!item.HasDecorativeLiteItem &&
			!item.HasTicketManiaItem;
	}
}
}
