/*
 * Part of the game screen that defines the goal and state enums, scales a level's turn limit, and
 * reports how far the player is through the current goals. It also animates the move to the next
 * longboard area and fades out the UI, and adds extension helpers that convert between marble goal
 * types, goal indices and marble kinds. The query and completion methods share the instance's
 * goals dictionary, board, level info and LevelPlaySummary counters. No method here changes goal
 * state; they only read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Game.Messages;
using Match.Analytics.Types;
using Match.Analytics;
using Match.Visitors;
using Lime.Cameras;
using JSONObjectType = System.Collections.Generic.Dictionary<string, object>;
using Match.App;
using Match;
using Match.Storybook;
using StoryBook3 = Match.Storybook.StoryBook3;
using StoryBook4 = Match.Storybook.StoryBook4;
using Match.Tutorial;

namespace Match.ScreensAndDialogs.GameScreen
{
	public partial class GameScreen : Dialog
	{
		/// <summary>
		/// Static switches shared by every GameScreen instance, so changing one affects all later
		/// screens.
		/// </summary>
		public static bool
			TimeLimitCheatEnabled = false,
			EnableTimeLeftPopUp = true,
			EnablePowerUpOverlay = true;


		private static readonly int pupHelperFlyingAnimLayer = 16;
		private static readonly int pupHelperBoardLayer = 15;
		private static float stopwatchSoundVolumeMultiplier = 0.6f;

		/// <summary>
		/// Values are explicit and contiguous from 0 to 23. The extension helpers and the loop in
		/// CalculateGoalCompletion depend on that, and on Marble00..Marble07 being the last eight
		/// values.
		/// </summary>
		public enum GoalType : int
		{
			None = 0,
			Tile = 1,
			Cornerstone = 2,
			Walls = 3,
			Tech = 4,
			Sci = 5,
			Art = 6,
			MatchAround = 7,
			LineBomb = 8,
			AreaBomb = 9,
			Ice = 10,
			Trash = 11,
			HiddenObject = 12,
			BlockerBomb = 13,
			Desert = 14,
			Lightning = 15,
			Marble00 = 16,
			Marble01 = 17,
			Marble02 = 18,
			Marble03 = 19,
			Marble04 = 20,
			Marble05 = 21,
			Marble06 = 22,
			Marble07 = 23,
		}

		enum State : int
		{
			Greetings,
			Tutorial,
			Idle,
			TurnProcessing,
			Aborted,
			AboutToLose,
			Lose,
			WonConvertTurnsOrTime,
			WonFinishPowerUps,
			Won,
			WaitingFreezerPowerUp,
			Reshuffling,
			LongboardTransition,
		}

		private enum TimeFrozenType : int
		{
			None,
			Temporarily,
			Permanent,
		}

		public delegate void LevelCompleteHandler(bool won, bool lose, bool replay, bool loseWithoutLosingLife);
		public delegate void AddLivesRefillStatsDelegate(bool won, bool lose);

		/// <summary>
		/// Scales info.turnLimit by a config multiplier and rounds up with Math.Ceiling, so 15
		/// turns times 1.1 gives 16.5 and becomes 17. A real level (level != -1) with no branch
		/// uses the optional or required multiplier unless the city's ignore list holds that level.
		/// An ignored level falls through to the tier rules below.
		/// </summary>
		public static int AdjustTurnLimit(City city, LevelInfo info, int tier, int level, int branch)
		{
			Debug.Write("Adjusting turns limit for " + (info.isOptional ? "optional" : "required") + " level " + level + " (branch " + branch + ")");
			if (level != -1 && branch == -1)
			{
				if (info.isOptional)
				{
					if (!The.Config.OptionalLevelsConfig.Ignore.ContainsKey(city) || !The.Config.OptionalLevelsConfig.Ignore[city].Contains(level))
						return (int)Math.Ceiling(info.turnLimit * The.Config.OptionalLevelsConfig.MovesMultiplier);
					else
						Debug.Write("Ignoring this level");
				}
				else
				{
					if (!The.Config.RequiredLevelsConfig.Ignore.ContainsKey(city) || !The.Config.RequiredLevelsConfig.Ignore[city].Contains(level))
						return (int)Math.Ceiling(info.turnLimit * The.Config.RequiredLevelsConfig.MovesMultiplier);
					else
						Debug.Write("Ignoring this level");
				}
			}
			// Everest cities and secondary levels keep their turn limit unchanged. This check is
			// not reached when the optional or required branch above has already returned.
			if (city.IsEverest() || info.isSecondary)
				return info.turnLimit;
			// Tier 0 uses Tier1MovesMultiplier, tier 1 uses Tier2MovesMultiplier, and any tier of
			// 2 or more uses Tier3MovesMultiplier. A negative tier also lands in the last branch.
			if (tier >= 2)
				return (int)Math.Ceiling(info.turnLimit * The.Config.Tier3MovesMultiplier);
			else if (tier == 1)
				return (int)Math.Ceiling(info.turnLimit * The.Config.Tier2MovesMultiplier);
			else
				return (int)Math.Ceiling(info.turnLimit * The.Config.Tier1MovesMultiplier);
		}


		#region Debug
		public string OutputLevelTuning()
		{
			return string.Format("Optional: {2}, Main Weight: {0}, Other Weight: {1}", mainMarblesWeight, otherMarblesWeight, info.isOptional);
		}
		#endregion

		#region Queries
		/// <summary>
		/// Returns false off a longboard, or once the current area index has run past the active
		/// areas. Otherwise every goal kind that applies must be cleared within the current area.
		/// </summary>
		public bool GetAreAllLongboardLocalGoalsComplete()
		{
			if (!board.IsLongboard || board.CurrentLongboardAreaIndex >= board.LongboardActiveAreas.Count)
				return false;
			bool haveHiddenObjects = goals.ContainsKey(GoalType.HiddenObject);
			// Cornerstones count as done when the remaining ones equal SpawnMoreStones.
			var result = board.NumMatchArounds(true) == 0
				&& board.NumCornerstones(true, true, true) - board.SpawnMoreStones == 0
				&& (haveHiddenObjects || board.NumArmoredTiles(true, true) == 0);
			if (haveHiddenObjects)
			{
				result = result && board.NumHiddenObjects(true) == 0;
			}
			if (goals.ContainsKey(GoalType.Ice))
			{
				result = result && !(board.HaveIceCubes(true, true));
			}
			if (goals.ContainsKey(GoalType.BlockerBomb))
			{
				result = result && board.NumBlockerBombs(true) == 0;
			}
			if (goals.ContainsKey(GoalType.Desert))
			{
				result = result && board.NumDesertPieces(true) == 0;
			}
			if (goals.ContainsKey(GoalType.Trash))
			{
				// A trash goal passes when TrashPeriod is positive, when no trash is left, or when
				// enough trash has been destroyed.
				result = result && (board.TrashPeriod > 0 || !board.HaveTrash(true) || board.TrashDestroyed >= info.destroyTrashGoal);
			}
			return result;
		}
		#endregion

		#region Additional values
		private class Chain
		{
			public IntVector2 InitialPosition;
			public int Fires;
			public int Score;
		}

		private class FireLink
		{
			public BonusType Type;
			public IntVector2 Position;
			public int Score;
			public List<FireLink> NextLinks;
		}

		/// <summary>
		/// Returns a percentage from 0 to 100 built from equal shares. Each goal kind in the
		/// dictionary and a positive score goal each get one share, and each contribution is
		/// clamped to [0, share].
		/// </summary>
		public float CalculateGoalCompletion()
		{
			float completion = 0.0f;
			// Example: three goals plus a score goal give 100 / 4 = 25 per share. A score of 600
			// out of 1000 then adds 0.6 * 25 = 15.
			float goalsPersent = 100.0f / (goals.Count + (info.scoreGoal > 0 ? 1 : 0));

			if (info.scoreGoal > 0)
			{
				completion += Mathf.Clamp((float)board.Score / (float)info.scoreGoal * goalsPersent, 0.0f, goalsPersent);
			}
			if (goals.ContainsKey(GoalType.BlockerBomb))
			{
				if (board.BlockerBombsDestroyed > 0)
				{
					completion += Mathf.Clamp((float)board.BlockerBombsDestroyed / (float)info.blockerBombGoal * goalsPersent, 0.0f, goalsPersent);
				}
			}
			if (goals.ContainsKey(GoalType.Ice))
			{
				if (board.IceCubesBroken > 0)
				{
					completion += Mathf.Clamp((float)board.IceCubesBroken / (float)info.iceBreakGoal * goalsPersent, 0.0f, goalsPersent);
				}
			}
			var hiddenObjectsLeft = board.NumHiddenObjects(false);
			if (goals.ContainsKey(GoalType.HiddenObject) && hiddenObjectsLeft > 0)
			{
                completion += Mathf.Clamp((float)hiddenObjectsLeft / (float)board.HiddenObjects.Count * goalsPersent, 0.0f, goalsPersent);
			}
			var matchAroundsLeft = board.NumMatchArounds(false);
			if (goals.ContainsKey(GoalType.MatchAround))
			{
                if (matchAroundsLeft > 0)
                {
				completion += Mathf.Clamp((float)matchAroundsLeft / (float)matchAroundGoal * goalsPersent, 0.0f, goalsPersent);
			}
			}
			if (goals.ContainsKey(GoalType.Desert))
			{
				// A reached desert or tile goal adds the full share without looking at the board
				// counts.
				if (goalReached.Contains(GoalType.Desert))
					completion += goalsPersent;
				else
					completion += Mathf.Clamp(goalsPersent / (board.NumDesertPieces(false)), 0.0f, goalsPersent);

			}
			if (goals.ContainsKey(GoalType.Tile))
			{
				if (goalReached.Contains(GoalType.Tile))
					completion += goalsPersent;
				else
					completion += Mathf.Clamp((float)board.NumArmoredTiles(false, true) / (float)clearTilesGoal * goalsPersent, 0.0f, goalsPersent);
			}
			// Tech, Art and Sci read MatchedMarbles indices 0, 1 and 2, the same mapping as
			// GetIndexFromResGoal.
			if (goals.ContainsKey(GoalType.Tech))
			{
				if (board.MatchedMarbles[0] > 0)
				{
					completion += Mathf.Clamp((float)board.MatchedMarbles[0] / (float)info.engineeringGoal * goalsPersent, 0.0f, goalsPersent);
				}
			}
			if (goals.ContainsKey(GoalType.Art))
			{
				if (board.MatchedMarbles[1] > 0)
				{
					completion += Mathf.Clamp((float)board.MatchedMarbles[1] / (float)info.aestheticsGoal * goalsPersent, 0.0f, goalsPersent);
				}
			}
			if (goals.ContainsKey(GoalType.Sci))
			{
				if (board.MatchedMarbles[2] > 0)
				{
					completion += Mathf.Clamp((float)board.MatchedMarbles[2] / (float)info.scienceGoal * goalsPersent, 0.0f, goalsPersent);
				}
			}
			if (goals.ContainsKey(GoalType.LineBomb))
			{
				if (board.ExplodedLineBombs > 0)
				{
					completion += Mathf.Clamp((float)board.ExplodedLineBombs / (float)info.lineBombGoal * goalsPersent, 0.0f, goalsPersent);
				}
			}
			if (goals.ContainsKey(GoalType.AreaBomb))
			{
				if (board.ExplodedAreaBombs > 0)
				{
					completion += Mathf.Clamp((float)board.ExplodedAreaBombs / (float)info.areaBombGoal * goalsPersent, 0.0f, goalsPersent);
				}
			}
			if (goals.ContainsKey(GoalType.Lightning))
			{
				if (board.FlashItemsDestroyed > 0)
				{
					completion += Mathf.Clamp((float)board.FlashItemsDestroyed / (float)info.lightningGoal * goalsPersent, 0.0f, goalsPersent);
				}
			}
			if (goals.ContainsKey(GoalType.Trash))
			{
				if (board.TrashDestroyed > 0)
				{
					completion += Mathf.Clamp((float)board.TrashDestroyed / (float)info.destroyTrashGoal * goalsPersent, 0.0f, goalsPersent);
				}
			}
			if (goals.ContainsKey(GoalType.Cornerstone))
			{
				// The cornerstone share is added only once LevelPlaySummary.CornerstoneScore is
				// positive.
				if (LevelPlaySummary.CornerstoneScore > 0)
				{
					completion += Mathf.Clamp((float)GetDeliveredStones() / (float)deliverStoneGoal * goalsPersent, 0.0f, goalsPersent);
				}
			}
			// Enum.GetValues returns the values sorted by value. Because GoalType runs from 0 to
			// 23 with no gaps, allGoals[i] equals (GoalType)i.
			var allGoals = (GoalType[])Enum.GetValues(typeof(GoalType));
			for (int i = ((int)GoalType.Marble00); i <= ((int)GoalType.Marble07); i++)
			{
				if (goals.ContainsKey(allGoals[i]))
				{
					if (matchedMarbles[i - 13] > 0)
					{
						completion += Mathf.Clamp((float)matchedMarbles[i - 13] / (float)info.marbleGoals.Goals[i - 16] * goalsPersent, 0.0f, goalsPersent);
					}
				}
			}
			return completion;
		}
		#endregion

		/// <summary>
		/// Builds a text log of when each finished goal was completed, such as "Ice at turn 12,
		/// Tiles at turn 20, ". Each entry ends with ", ", and the result is empty when no goal is
		/// finished.
		/// </summary>
		private string GetGoalCompletionTurns()
		{
			var goalCompleteTurn = "";
			if (goals.ContainsKey(GoalType.Ice) && board.IceCubesBroken >= info.iceBreakGoal)
			{
				goalCompleteTurn += "Ice at turn " + LevelPlaySummary.GoalCompleteIceTurn + ", ";
			}
			if (goals.ContainsKey(GoalType.HiddenObject) && board.NumHiddenObjects(false) == 0)
			{
				goalCompleteTurn += "HiddenObject at turn " + LevelPlaySummary.GoalCompleteHiddenObjectTurn + ", ";
			}
			if (goals.ContainsKey(GoalType.MatchAround) && board.NumMatchArounds(false) == 0)
			{
				goalCompleteTurn += "MatchAround at turn " + LevelPlaySummary.GoalCompleteMatchAroundTurn + ", ";
			}
			if (goals.ContainsKey(GoalType.Tile) && GetCleanedTiles() >= clearTilesGoal)
			{
				goalCompleteTurn += "Tiles at turn " + LevelPlaySummary.GoalCompleteTilesTurn + ", ";
			}
			// The three resource goals are keyed on positive goal values rather than the goals
			// dictionary. All three print the same GoalCompleteResourceTurn.
			if (info.engineeringGoal > 0 && LevelPlaySummary.EngineringScore >= info.engineeringGoal)
			{
				goalCompleteTurn += "Tech at turn " + LevelPlaySummary.GoalCompleteResourceTurn + ", ";
			}
			if (info.aestheticsGoal > 0 && LevelPlaySummary.AesteticScore >= info.aestheticsGoal)
			{
				goalCompleteTurn += "Art at turn " + LevelPlaySummary.GoalCompleteResourceTurn + ", ";
			}
			if (info.scienceGoal > 0 && LevelPlaySummary.ScienceScore >= info.scienceGoal)
			{
				goalCompleteTurn += "Science at turn " + LevelPlaySummary.GoalCompleteResourceTurn + ", ";
			}
			if (goals.ContainsKey(GoalType.LineBomb) && board.ExplodedLineBombs >= info.lineBombGoal)
			{
				goalCompleteTurn += "LineBomb at turn " + LevelPlaySummary.GoalCompleteLineBombTurn + ", ";
			}
			if (goals.ContainsKey(GoalType.AreaBomb) && board.ExplodedAreaBombs >= info.areaBombGoal)
			{
				goalCompleteTurn += "AreaBomb at turn " + LevelPlaySummary.GoalCompleteAreaBombTurn + ", ";
			}
			if (goals.ContainsKey(GoalType.Trash) && board.TrashDestroyed >= info.destroyTrashGoal)
			{
				goalCompleteTurn += "Trash at turn " + LevelPlaySummary.GoalCompleteTrashTurn + ", ";
			}
			if (goals.ContainsKey(GoalType.Cornerstone) && GetDeliveredStones() >= GetDeliverStoneGoal())
			{
				goalCompleteTurn += "Cornerstone at turn " + LevelPlaySummary.GoalCompleteCornerstoneTurn + ", ";
			}
			// Goals[i] is compared against matchedMarbles[i + 3], following the rule that marble
			// kind = index + 3. All eight entries print the same GoalCompleteMarbleTurn.
			for (int i = 0; i < 8; i++)
			{
				if (info.marbleGoals.Goals[i] > 0 && matchedMarbles[i + 3] >= info.marbleGoals.Goals[i])
				{
					goalCompleteTurn += "Marble" + i + " at turn " + LevelPlaySummary.GoalCompleteMarbleTurn + ", ";
				}
			}
			return goalCompleteTurn;
		}

		/// <summary>
		/// Coroutine that moves the board to the next longboard area. It locks the board, yields
		/// 0.6f, hides teleports and refills the next area's items. It then blends the cell cutout
		/// from the current area to the next one over one second, starts that area, and unlocks the
		/// board and returns to Idle.
		/// </summary>
		private IEnumerator<object> NextLongboardPartTask()
		{
			board.Locked = true;
			yield return 0.6f;
			board.IsLockedByGameScreenAnimation = true;
			board.HideTeleports();
			board.ReplaceMatchedItemsOnNextArea();
			if (deliverStoneGoal > 0)
				board.ShowCornerstoneTargets();
			Rectangle prevCutout = board.CellCutout;
			// The target cutout is worked out before StartNextLongboardArea, so it uses
			// CurrentLongboardAreaIndex + 1 while the index still points at the area being left.
			Rectangle nextCutout = (Rectangle)board.CalcLongboardAreaCutout(board.CurrentLongboardAreaIndex + 1);
			const float transitionDuration = 1f;
			// SinMotion eases the factor from 0 to 1. Each frame it sets the transition factor,
			// the frame position and the interpolated cutout, then yields.
			foreach (float factor in Task.SinMotion(transitionDuration, 0, 1f))
			{
				board.LongboardTransitionFactor = factor;
				board.Frame.Position = defaultBoardPosition + iPhoneBoardOffset * (board.CurrentLongboardAreaIndex + 1) + board.LongboardOffset;
				board.CellCutout = Rectangle.Lerp(factor, prevCutout, nextCutout);
				yield return 0;
			}
			board.StartNextLongboardArea();
			board.IsLockedByGameScreenAnimation = false;
			// Cornerstone targets are shown again after the new area starts, so they match the new
			// area.
			if (deliverStoneGoal > 0)
				board.ShowCornerstoneTargets();
			board.ShowTeleports();
			board.Locked = false;
			state = State.Idle;
		}

		/// <summary>
		/// Coroutine that fades up to four UI rotation groups from opaque to transparent at twice
		/// 255 alpha per second, about half a second in total. Groups that TryFind does not locate
		/// are skipped.
		/// </summary>
		private IEnumerator<object> HideGameScreenTask()
		{
			Widget[] widgets = new Widget[] {
				Root.TryFind<Widget>("InGameMenuGroupRotation"),
				Root.TryFind<Widget>("UIRightBottomGroupRotation"),
				Root.TryFind<Widget>("UILeftTopGroupRotation"),
				Root.TryFind<Widget>("UICenterGroupRotation"),
			};

			byte alpha = 255;
			Color4 color = Color4.White;
			while (alpha > 0)
			{
				// Math.Min caps the step at the alpha that is left, so the byte stops at 0 instead
				// of wrapping. For example, alpha 10 with a step of 16 loses 10 and ends the loop.
				alpha -= Math.Min(alpha, (byte)(255f * Task.Current.Delta * 2.0f));
				color.A = alpha;

				foreach (Widget w in widgets)
				{
					if (w != null)
						w.Color = color;
				}
				yield return null;
			}
		}

		/// <summary>
		/// Picks the animation by digit count: 5 runs "OneDigit", 42 runs "TwoDigits" and 150 runs
		/// "ThreeDigits". Zero and negative values get "OneDigit".
		/// </summary>
		private void RunDigitAnimation(Widget w, int value)
		{
			string digitsCount = "OneDigit";
			if (value > 99)
				digitsCount = "ThreeDigits";
			else if (value > 9)
				digitsCount = "TwoDigits";
			w.RunAnimation(digitsCount);
		}

		/// <summary>
		/// On windows sized like an iPhone 4S, returns a marker chosen by orientation. Every other
		/// size falls back to the base dialog's choice.
		/// </summary>
		protected override string GetCustomRotationAnimation()
		{
			if (The.Application.IsWindowSizeLikeIphone4s)
			{
				if (The.Application.IsPortraitOrientation)
					return "@iPhone4SPortrait";
				else
					return "@iPhone4SLandscape";
			}
			return base.GetCustomRotationAnimation();
		}

		private static bool colorBlockerBombHelperEnabled = false;

		/// <summary>
		/// Picked at random once, when the class is first initialized, and then shared by all
		/// instances for the rest of the process.
		/// </summary>
		private static bool alternativeSound_Weekend = Mathf.RandomBool();
	}

	/// <summary>
	/// Conversions rely on two offsets. Marble goals start at GoalType value 16, and marble kinds
	/// start at 3, so Marble00 is index 0 and kind 3.
	/// </summary>
	public static class GoalTypeExtensions
	{
		/// <returns>True if <paramref name="goalType"/> is marble goal</returns>
		public static bool IsMarbleGoal(this GameScreen.GoalType goalType)
		{
			return goalType == GameScreen.GoalType.Marble00
				|| goalType == GameScreen.GoalType.Marble01
				|| goalType == GameScreen.GoalType.Marble02
				|| goalType == GameScreen.GoalType.Marble03
				|| goalType == GameScreen.GoalType.Marble04
				|| goalType == GameScreen.GoalType.Marble05
				|| goalType == GameScreen.GoalType.Marble06
				|| goalType == GameScreen.GoalType.Marble07;
		}

		/// <returns>True if <paramref name="goalType"/> is resource goal</returns>
		public static bool IsResourceGoal(this GameScreen.GoalType goalType)
		{
			return goalType == GameScreen.GoalType.Art
				|| goalType == GameScreen.GoalType.Tech
				|| goalType == GameScreen.GoalType.Sci;
		}

		/// <returns>Returns marble goal index starting with '0'</returns>
		public static int GetMarbleGoalIndex(this GameScreen.GoalType goalType)
		{
			// Not range-checked. Marble03 gives 3, but a non-marble goal such as Tile gives -15.
			return (int)goalType - (int)GameScreen.GoalType.Marble00;
		}

		/// <returns>Returns marble kind for given goal starting with '3'</returns>
		public static int GetMarbleGoalKind(this GameScreen.GoalType goalType)
		{
			// Marble00 gives kind 3 and Marble07 gives kind 10.
			return goalType.GetMarbleGoalIndex() + 3;
		}

		/// <returns>Returns marble goal type for given kind or GoalType.None if provided kind is not from marble range.</returns>
		public static GameScreen.GoalType GetGoalTypeFromMarbleKind(int kind)
		{
			// Kind 5 maps to Marble02. Kind 2 maps to value 15 (Lightning) and kind 11 to value
			// 24. Neither is a marble goal, so both return None.
			GameScreen.GoalType goal = (GameScreen.GoalType)((int)GameScreen.GoalType.Marble00 + (kind - 3));
			return goal.IsMarbleGoal() ? goal : GameScreen.GoalType.None;
		}

		/// <returns>Retruns index [0..7] for given kind</returns>
		public static int GetMarbleGoalIndexFromKind(int kind)
		{
			// No range check: kinds outside 3..10 give indices outside 0..7.
			return kind - 3;
		}

		/// <summary>
		/// Use this to get marble kind from goals array since zero based kind index contains kind == 3.
		/// For example, an array with kind marble goals {23, 0, 11} contains a goal for kinds 3, 4, 5 where kind 5 has value equals 11.
		/// </summary>
		/// <returns>Return marble kind starting from index 0.</returns>
		public static int GetMarbleKindFromIndex(int index)
		{
			return index + 3;
		}

		/// <returns>Returns index corresponding to MatchedMarbles for given resource goal.</returns>
		public static int GetIndexFromResGoal(this GameScreen.GoalType goalType)
		{
			// Returns the MatchedMarbles index for Tech (0), Art (1) and Sci (2), and -1 for any
			// other goal, which callers must treat as no resource.
			switch (goalType)
			{
				case GameScreen.GoalType.Tech: return 0;
				case GameScreen.GoalType.Art: return 1;
				case GameScreen.GoalType.Sci: return 2;
				default: return -1;
			}
		}
	}
}
