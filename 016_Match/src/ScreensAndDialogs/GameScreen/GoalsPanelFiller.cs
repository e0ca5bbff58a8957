/*
 * Fills a level goals panel with up to four goal rows, the time or move limit, and a
 * score-multiplier badge. The constructor stores the level data, the board, the goal counts and
 * three score callbacks. FillGoalPanel pulls rows from EnumerateGoals. That iterator builds each
 * row's text and reached flag from current board counters and callbacks while it is being
 * enumerated, so every fill shows the live state. Wide texts set one shrink factor, which is then
 * applied to every filled row so the rows stay the same size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match;

namespace Match.ScreensAndDialogs.GameScreen
{
	public class GoalsPanelFiller
	{
		private LevelInfo levelInfo;
		private PlayBoard board;
		private bool clearTilesGoal;
		private int deliverStoneGoal;
		private int clearWallsGoal;
		private int matchAroundGoal;
		private int hiddenObjectGoal;
		private Func<bool, int> getSciScoreHandler;
		private Func<bool, int> getArtScoreHandler;
		private Func<bool, int> getTechScoreHandler;
		private string goalTextOverride;


		public GoalsPanelFiller(LevelInfo levelInfo, PlayBoard board,
			bool clearTilesGoal, int deliverStoneGoal, int clearWallsGoal, int matchAroundGoal, int hiddenObjectGoal,
			Func<bool, int> getSciScoreHandler, Func<bool, int> getArtScoreHandler, Func<bool, int> getTechScoreHandler,
			string goalTextOverride)
		{
			this.levelInfo = levelInfo;
			this.board = board;
			this.deliverStoneGoal = deliverStoneGoal;
			this.clearTilesGoal = clearTilesGoal;
			this.clearWallsGoal = clearWallsGoal;
			this.matchAroundGoal = matchAroundGoal;
			this.hiddenObjectGoal = hiddenObjectGoal;
			this.getSciScoreHandler = getSciScoreHandler;
			this.getArtScoreHandler = getArtScoreHandler;
			this.getTechScoreHandler = getTechScoreHandler;
			this.goalTextOverride = goalTextOverride;

		}
		/// <summary>
		/// preLevel skips the Complete/NotComplete animation on each row. goalsGroup replaces
		/// root["Goals"] as the node that runs the "GoalsN" layout animation.
		/// </summary>
		public void FillGoalPanel(Widget root, bool preLevel, Widget goalsGroup = null)
		{

			// overflowScale is the smallest width ratio over all rows, so the narrowest fit wins.
			bool textOverflow = false;
			float overflowScale = 1.0f;

			int goalsCount = 0;
			foreach (GoalDesc goal in EnumerateGoals())
			{
				// Rows are named TextGoalGroup01 to TextGoalGroup04, so a fifth goal has no slot.
				// The loop uses continue rather than break, so later goals are still enumerated
				// but never shown.
				if (goalsCount >= 4)
					continue;
				// Fill goal text.
				Widget textGoalGroup = root["TextGoalGroup0" + (goalsCount + 1)];
				if (!preLevel)
				{
					textGoalGroup.RunAnimation(goal.Reached ? "Complete" : "NotComplete");
				}
				// GoalsText is either the RichText itself or a container that holds a RichText of
				// the same name.
				RichText goalsText = textGoalGroup["GoalsText"] as RichText;
				if (goalsText == null)
				{
					goalsText = textGoalGroup["GoalsText"]["GoalsText"] as RichText;
				}
				goalsText.Text = goal.Goal;
				// The width is temporarily widened to 9999 so MeasureText returns the unwrapped
				// line width. Example: w = 200 and measured 250 gives overflowScale 0.8 and a new
				// width of 270.
				float w = goalsText.Width;
				goalsText.Width = 9999;
				Vector2 s = goalsText.MeasureText().Size;
				if (s.X > w) // Text is wide
				{
					overflowScale = Mathf.Min(overflowScale, w / s.X);
					textOverflow = true;
					goalsText.Width = s.X + 20; // width with some ofsset
				}
				else
				{
					// Restores the layout width when the text fits, undoing the temporary 9999.
					goalsText.Width = w;
				}


				goalsCount++;

			}
			if (textOverflow)
			{
				for (int i = 0; i < goalsCount; ++i)
				{
					// The shared factor is applied to all filled rows, including ones that fit, so
					// every row is drawn at the same scale.
					root["TextGoalGroup0" + (i + 1)]["GoalsText"].Scale = new Vector2(overflowScale, Mathf.Lerp(0.5f, overflowScale, 1f));

				}
			}
			// The panel layout is chosen by the number of shown rows, for example "Goals3".
			if (goalsCount > 0)
			{
				(goalsGroup ?? root["Goals"]).RunAnimation("Goals" + (goalsCount.Min(4)));
			}

			// Fill text limits.
			Node limitsRoot = root.TryFindNode("LimitsTextGroup");
			if (limitsRoot != null)
			{
				string moves = "";
				// A time limit takes precedence over a turn limit and is shown as minutes and
				// seconds: 125 gives "02 : 05". With neither limit, no animation runs and the text
				// is set empty.
				if (levelInfo.timeLimit > 0)
				{
					limitsRoot.RunAnimation("Time");
					moves = String.Format("{0:00} : {1:00}",
						levelInfo.timeLimit / 60,
						levelInfo.timeLimit % 60);
				}
				else if (levelInfo.turnLimit > 0)
				{
					limitsRoot.RunAnimation("Moves");
					moves = levelInfo.turnLimit.ToString();
				}
				(limitsRoot.FindNode("LimitsTextIntro") as Widget).Text = moves;
			}

			// Fill score multiply if needed.
			Node scoreMultiply = root.TryFindNode("ScoreMultiply");
			if (scoreMultiply != null)
			{
				// Only multipliers 2 and 3 have badges. Any other value hides the widget.
				if (levelInfo.scoreMultiplier == 2)
				{
					scoreMultiply.RunAnimation("x2");
				}
				else if (levelInfo.scoreMultiplier == 3)
				{
					scoreMultiply.RunAnimation("x3");
				}
				else
				{
					(scoreMultiply as Widget).Visible = false;
				}
			}
			Node goalsToPreLoad = root.TryFindNode("Goals");
			//preload textures
			if (goalsToPreLoad != null)
			{
				goalsToPreLoad.PreloadAssets();
			}
		}
		/// <summary>
		/// Yields goals in a fixed order, and the order decides which four get rows. Each reached
		/// flag compares a board counter or callback result against the target at the moment it is
		/// yielded.
		/// </summary>
		private IEnumerable<GoalDesc> EnumerateGoals()
		{
			if (clearTilesGoal)
			{
				// Reached when NumArmoredTiles(false, true) reports none left.
				yield return new GoalDesc("[55]Clear All Tiles".Localize(), board.NumArmoredTiles(false, true) == 0);
			}

			if (deliverStoneGoal > 0)
			{
				// goalTextOverride, when non-empty, replaces the text of both the deliver goal and
				// the walls goal and is localized with that goal's count.
				string goalText;
				// Localize.
				if (!String.IsNullOrEmpty(goalTextOverride))
					goalText = goalTextOverride.Localize(deliverStoneGoal);
				else if (deliverStoneGoal > 1)
					goalText = "[56]Deliver {0} Souvenirs".Localize(deliverStoneGoal);
				else
					goalText = "[57]Deliver Souvenir".Localize();

				yield return new GoalDesc(goalText, board.NumCornerstones(false, false, true) == 0);
			}
			if (clearWallsGoal > 0)
			{
				string goalText;
				if (!String.IsNullOrEmpty(goalTextOverride))
					goalText = goalTextOverride.Localize(clearWallsGoal);
				else
					goalText = String.Format("Break {0} Walls", clearWallsGoal);

				yield return new GoalDesc(goalText, board.NumSpecialWalls() == 0);
			}
			if (matchAroundGoal > 0)
			{
				yield return new GoalDesc("[10443]Unwrap big gummies to win the level: {0}".Localize(matchAroundGoal),
					board.NumMatchArounds(false) == 0);
			}
			if (hiddenObjectGoal > 0)
			{
				yield return new GoalDesc("[12824]Collect hidden objects to win the level: {0}".Localize(hiddenObjectGoal),
					board.NumHiddenObjects(false) == 0);
			}
			if (levelInfo.scienceGoal > 0)
			{
				// Each resource callback is called with false, and its result must reach the level
				// target.
				yield return new GoalDesc("[58]Collect<IconSci> </IconSci>resource: {0}".Localize(levelInfo.scienceGoal.Localize()),
					getSciScoreHandler(false) >= levelInfo.scienceGoal);
			}
			if (levelInfo.aestheticsGoal > 0)
			{
				yield return new GoalDesc("[59]Collect<IconArt> </IconArt>resource: {0}".Localize(levelInfo.aestheticsGoal.Localize()),
					getArtScoreHandler(false) >= levelInfo.aestheticsGoal);
			}
			if (levelInfo.engineeringGoal > 0)
			{
				yield return new GoalDesc("[60]Collect<IconTech> </IconTech>resource: {0}".Localize(levelInfo.engineeringGoal.Localize()),
					getTechScoreHandler(false) >= levelInfo.engineeringGoal);
			}
			if (levelInfo.lineBombGoal > 0)
			{
				yield return new GoalDesc("[9769]Fire <IconLineBomb> </IconLineBomb>bombs: {0}".Localize(levelInfo.lineBombGoal.Localize()),
					board.ExplodedLineBombs >= levelInfo.lineBombGoal);
			}
			if (levelInfo.areaBombGoal > 0)
			{
				yield return new GoalDesc("[9770]Fire <IconAreaBomb> </IconAreaBomb>bombs: {0}".Localize(levelInfo.areaBombGoal.Localize()),
					board.ExplodedAreaBombs >= levelInfo.areaBombGoal);
			}
			if (levelInfo.iceBreakGoal > 0)
			{
				yield return new GoalDesc("[9771]Break <IconIce> </IconIce>: {0}".Localize(levelInfo.iceBreakGoal.Localize()),
					board.IceCubesBroken >= levelInfo.iceBreakGoal);
			}
			if (levelInfo.destroyTrashGoal > 0)
			{
				yield return new GoalDesc("[12638]Destroy <IconTrash> </IconTrash>: {0}".Localize(levelInfo.destroyTrashGoal.Localize()),
					board.TrashDestroyed >= levelInfo.destroyTrashGoal);
			}
			if (levelInfo.scoreGoal > 0)
			{
				// The shown number may be displayScoreGoal, but reaching the goal always compares
				// against scoreGoal. Example: display 5000 with scoreGoal 4800 shows 5000 and
				// counts as reached at 4800.
				int targetScore = levelInfo.displayScoreGoal > 0 ? levelInfo.displayScoreGoal : levelInfo.scoreGoal;
				yield return new GoalDesc("[61]Get score: {0}".Localize(targetScore.Localize()),
					board.Score >= levelInfo.scoreGoal);
			}
			if (levelInfo.blockerBombGoal > 0)
			{
				yield return new GoalDesc("[14247]Destroy <IconBlockerBomb> </IconBlockerBomb>: {0}".Localize(levelInfo.blockerBombGoal.Localize()),
					board.BlockerBombsDestroyed >= levelInfo.blockerBombGoal);
			}
			if (levelInfo.desertGoal)
			{
				// Shows how many desert pieces remain and drops the number once none are left,
				// which is also when the goal counts as reached.
				var desertPiecesLeft = board.NumDesertPieces(false);
				string goalText = desertPiecesLeft == 0 ?
					"[14752]Clear <IconDesert> </IconDesert>".Localize() :
					"[14234]Clear <IconDesert> </IconDesert>: {0}".Localize(desertPiecesLeft);
				yield return new GoalDesc(goalText, desertPiecesLeft == 0);
			}
			if (levelInfo.lightningGoal > 0)
			{
				yield return new GoalDesc("[14250]Destroy <IconLightning> </IconLightning>: {0}".Localize(levelInfo.lightningGoal),
					board.FlashItemsDestroyed >= levelInfo.lightningGoal);
			}
			if (levelInfo.marbleGoals != null)
			{
				// Adds one row per marble index with a positive target.
				for (int i = 0; i < levelInfo.marbleGoals.Goals.Length; i++)
				{
					if (levelInfo.marbleGoals.Goals[i] > 0)
					{
						int marbleKind = GoalTypeExtensions.GetMarbleKindFromIndex(i);
						// A kind missing from ItemsOfKindDestoryed counts as 0 destroyed.
						bool reached = (board.ItemsOfKindDestoryed.ContainsKey(marbleKind) ? board.ItemsOfKindDestoryed[marbleKind] : 0) >= levelInfo.marbleGoals.Goals[i];
						// The icon tag uses index + 10 in two digits, so index 0 becomes
						// IconMarble10.
						yield return new GoalDesc("[14232]Destroy <IconMarble{0:00}> </IconMarble{0:00}>: {1}".Localize(i + 10, levelInfo.marbleGoals.Goals[i]),
							reached);
					}
				}
			}
		}
		/// <summary>
		/// One panel row: the localized goal text and whether it is already met.
		/// </summary>
		struct GoalDesc
		{
			public string Goal;
			public bool Reached;

			public GoalDesc(string goal, bool reached)
			{
				Goal = goal;
				Reached = reached;
			}
		}
	}
}
