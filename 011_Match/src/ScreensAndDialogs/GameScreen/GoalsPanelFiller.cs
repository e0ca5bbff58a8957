/*
 * Builds the goal, limit and score-multiplier display for a level, both in the level intro and
 * during play. EnumerateGoals lazily yields a text and a reached flag for each goal the level
 * defines, reading live counts from the board and from the three resource score callbacks.
 * FillGoalPanel writes the first four into the TextGoalGroup01..04 widgets and shrinks all of them
 * by one common factor when any text overflows. It then picks animations for the goal count, the
 * time or move limit and the score multiplier. Reached flags are computed during enumeration, so
 * each FillGoalPanel call reflects the board at that moment.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.BoardItems;

namespace Match.ScreensAndDialogs.GameScreen
{
	public class GoalsPanelFiller
	{
		private LevelInfo levelInfo;
		private PlayBoard board;
		/// <summary>
		/// When true, a Clear All Tiles goal is listed; the int goals below are listed only when
		/// greater than zero.
		/// </summary>
		private bool clearTilesGoal;
		private int deliverStoneGoal;
		private int clearWallsGoal;
		private int matchAroundGoal;
		private int hiddenObjectGoal;
		private int walkerGoal;
		/// <summary>
		/// Resource score callbacks, each called with false when checking whether its goal is
		/// reached.
		/// </summary>
		private Func<bool, int> getSciScoreHandler;
		private Func<bool, int> getArtScoreHandler;
		private Func<bool, int> getTechScoreHandler;
		/// <summary>
		/// When not null or empty, replaces the default text of the souvenir and wall goals and is
		/// localized with the goal count.
		/// </summary>
		private string goalTextOverride;

		public GoalsPanelFiller (
			LevelInfo levelInfo,
			PlayBoard board,
			bool clearTilesGoal,
			int deliverStoneGoal,
			int clearWallsGoal,
			int matchAroundGoal,
			int hiddenObjectGoal,
			Func<bool, int> getSciScoreHandler,
			Func<bool, int> getArtScoreHandler,
			Func<bool, int> getTechScoreHandler,
			string goalTextOverride,
			int walkerGoal
		)
		{
			this.levelInfo = levelInfo;
			this.board = board;
			this.clearTilesGoal = clearTilesGoal;
			this.deliverStoneGoal = deliverStoneGoal;
			this.clearWallsGoal = clearWallsGoal;
			this.matchAroundGoal = matchAroundGoal;
			this.hiddenObjectGoal = hiddenObjectGoal;
			this.getSciScoreHandler = getSciScoreHandler;
			this.getArtScoreHandler = getArtScoreHandler;
			this.getTechScoreHandler = getTechScoreHandler;
			this.goalTextOverride = goalTextOverride;
			this.walkerGoal = walkerGoal;
		}

	    /// <summary>
	    ///   <para>This function is responsible to fill the goal panel with all the goals, limits and scores in both game screen and level intro.</para>
	    /// </summary>
	    /// <param name="root"></param>
	    /// <param name="preLevel"></param>
	    /// <param name="goalsGroup"></param>
		public void FillGoalPanel (Widget root, bool preLevel, Widget goalsGroup = null)
		{
	        // goalsSqueezeFactor ends as the smallest ratio of original width to measured width
	        // among the overflowing texts, so all goals shrink equally.
	        bool goalsTextSqueezed = false;
			float goalsSqueezeFactor = 1;
			int goalsShown = 0;

			foreach (var g in EnumerateGoals()) {
				// Goals after the fourth are still enumerated but not shown, because the panel has
				// four slots.
				if (goalsShown < 4) {
					var groupWidget = root["TextGoalGroup0" + ((goalsShown + 1).ToString())];
					// The Complete or NotComplete state is shown only during play, never in the
					// level intro.
					if (!preLevel) {
						groupWidget.RunAnimation(g.Reached ? "Complete" : "NotComplete");
					}
					// The GoalsText node may be the RichText itself or a wrapper that holds a
					// RichText of the same name.
					var goalsText = groupWidget["GoalsText"] as RichText ?? groupWidget["GoalsText"]["GoalsText"] as RichText;
					goalsText.Text = g.Goal;
					
					var originalWidth = goalsText.Width;
					// Widening to 9999 lets MeasureText report the width of the text on one
					// unwrapped line.
					goalsText.Width = 9999;
					var textSize = goalsText.MeasureText().Size;
					if (textSize.X > originalWidth) {
						// Example: an original width of 200 and a measured width of 250 give a
						// factor of 0.8 and a new width of 270, which scales down to 216.
						goalsSqueezeFactor = Mathf.Min (
							goalsSqueezeFactor,
							originalWidth / textSize.X
						);
						goalsTextSqueezed = true;
						goalsText.Width = textSize.X + 20;
					} else {
						// Restores the width of texts that fit, since the width was set to 9999
						// only for measuring.
						goalsText.Width = originalWidth;
					}
					goalsShown++;
				}
			}

			if (goalsTextSqueezed) {
				// The scale goes on every shown goal, not only the overflowing ones, so all goal
				// texts stay the same size.
				for (var i = 0; i < goalsShown; i++) {
	                var goalsText = root["TextGoalGroup0" + ((i + 1).ToString())]["GoalsText"];
	                goalsText.Scale = new Vector2(goalsSqueezeFactor, Mathf.Lerp (0.5f, goalsSqueezeFactor, 1));
				}
			}

			// Chooses the Goals1..Goals4 layout; a goalsGroup argument takes the place of the
			// default Goals node.
			if (goalsShown > 0) {
				(goalsGroup ?? root["Goals"]).RunAnimation("Goals" + goalsShown.Min (4));
			}

			var result = root.TryFindNode("LimitsTextGroup");

			if (result != null) {
	            var limitsText = "";
				// A time limit takes precedence over a move limit. With neither, the text stays
				// empty and no animation runs. Example: a timeLimit of 125 shows 02 : 05.
				if (levelInfo.timeLimit > 0) {
					result.RunAnimation("Time");
					limitsText = string.Format("{0:00} : {1:00}", levelInfo.timeLimit / 60, levelInfo.timeLimit % 60);
				} else if (levelInfo.turnLimit > 0) {
					result.RunAnimation("Moves");
					limitsText = levelInfo.turnLimit.ToString();
				}
				var result2 = (result.FindNode("LimitsTextIntro") as Widget);
				result2.Text = limitsText;
			}

			//update score multiplier node animation
			var result3 = root.TryFindNode("ScoreMultiply");
			if (result3 != null) {
				// Multipliers other than 2 or 3 hide the node.
				if (levelInfo.scoreMultiplier == 2) {
					result3.RunAnimation("x2");
				} else if (levelInfo.scoreMultiplier == 3) {
					result3.RunAnimation("x3");
				} else {
					(result3 as Widget).Visible = false;
				}
			}
		}

		/// <summary>
		/// The order of the yields is the display order, and only the first four goals reach the
		/// panel.
		/// </summary>
		private IEnumerable<GoalDesc> EnumerateGoals ()
		{
			if (this.clearTilesGoal) {
				// Reached once the board reports no armored tiles left.
				yield return new GoalDesc ("[55]Clear All Tiles".Localize(), board.NumArmoredTiles(false, true) == 0);
			}
			if (this.deliverStoneGoal > 0) {
	            string goalsTextHelper;
	            if (!string.IsNullOrEmpty(this.goalTextOverride))
	                goalsTextHelper = this.goalTextOverride.Localize(this.deliverStoneGoal);
	            else if (this.deliverStoneGoal > 1)
	                goalsTextHelper = "[56]Deliver {0} Souvenirs".Localize(this.deliverStoneGoal);
	            else
	                goalsTextHelper = "[57]Deliver Souvenir".Localize();

	            // The souvenir goal counts as reached when no cornerstones remain, not by
	            // comparison with deliverStoneGoal.
	            yield return new GoalDesc(goalsTextHelper, board.NumCornerstones(false, false, true) == 0);
			}
			if (this.clearWallsGoal > 0) {
				string txt;
				if (!string.IsNullOrEmpty (this.goalTextOverride)) {
					txt = this.goalTextOverride.Localize (this.clearWallsGoal);
				} else {
					txt = string.Format("Break {0} Walls", this.clearWallsGoal);
				}
				yield return new GoalDesc (txt, board.NumSpecialWalls() == 0);
			}
			if (this.matchAroundGoal > 0) {
				yield return new GoalDesc ("[10443]Unwrap big gummies to win the level: {0}".Localize (this.matchAroundGoal), board.NumMatchArounds(false) == 0);
			}
			if (this.hiddenObjectGoal > 0) {
				yield return new GoalDesc ("[12824]Collect hidden objects to win the level: {0}".Localize (this.hiddenObjectGoal), board.NumHiddenObjects(false) == 0);
			}
	        if (this.walkerGoal > 0)
	        {
	            yield return new GoalDesc("[19104]Chibi character lose screen <IconWalker> </IconWalker> PLACEHOLDER: {0}".Localize(this.walkerGoal), board.NumWalkers(false) == 0);
	        }
	        if (levelInfo.scienceGoal > 0) {
				// Resource goals compare the callback's current score with the target, so they are
				// reached once the score totals at least the goal.
				yield return new GoalDesc ("[58]Collect<IconSci> </IconSci>resource: {0}".Localize (levelInfo.scienceGoal.Localize ("N0")), (getSciScoreHandler (false) >= levelInfo.scienceGoal));
			}
			if (levelInfo.aestheticsGoal > 0) {
				yield return new GoalDesc ("[59]Collect<IconArt> </IconArt>resource: {0}".Localize (levelInfo.aestheticsGoal.Localize ("N0")), (getArtScoreHandler (false) >= levelInfo.aestheticsGoal));
			}
			if (levelInfo.engineeringGoal > 0) {
				yield return new GoalDesc ("[60]Collect<IconTech> </IconTech>resource: {0}".Localize (levelInfo.engineeringGoal.Localize ("N0")), (getTechScoreHandler (false) >= levelInfo.engineeringGoal));
			}
			if (levelInfo.lineBombGoal > 0) {
				yield return new GoalDesc ("[9769]Fire <IconLineBomb> </IconLineBomb>bombs: {0}".Localize (levelInfo.lineBombGoal.Localize ("N0")), (board.ExplodedLineBombs >= levelInfo.lineBombGoal));
			}
			if (levelInfo.areaBombGoal > 0) {
				yield return new GoalDesc ("[9770]Fire <IconAreaBomb> </IconAreaBomb>bombs: {0}".Localize (levelInfo.areaBombGoal.Localize ("N0")), (board.ExplodedAreaBombs >= levelInfo.areaBombGoal));
			}
			if (levelInfo.iceBreakGoal > 0) {
				yield return new GoalDesc ("[9771]Break <IconIce> </IconIce>: {0}".Localize (levelInfo.iceBreakGoal.Localize ("N0")), (board.IceCubesBroken >= levelInfo.iceBreakGoal));
			}
			if (levelInfo.destroyTrashGoal > 0) {
				yield return new GoalDesc ("[12638]Destroy <IconTrash> </IconTrash>: {0}".Localize (levelInfo.destroyTrashGoal.Localize ("N0")), (board.TrashDestroyed >= levelInfo.destroyTrashGoal));
			}
			if (levelInfo.scoreGoal > 0) {
				// A positive displayScoreGoal changes only the number shown; whether the goal is
				// reached still depends on scoreGoal.
				var scoreGoal = levelInfo.displayScoreGoal > 0 ? levelInfo.displayScoreGoal : levelInfo.scoreGoal;
				yield return new GoalDesc ("[61]Get score: {0}".Localize (scoreGoal.Localize ("N0")), (board.Score >= levelInfo.scoreGoal));
			}
			if (levelInfo.blockerBombGoal > 0) {
				yield return new GoalDesc ("[14247]Destroy <IconBlockerBomb> </IconBlockerBomb>: {0}".Localize (levelInfo.blockerBombGoal.Localize ("N0")), (board.BlockerBombsDestroyed >= levelInfo.blockerBombGoal));
			}
			if (levelInfo.desertGoal) {
				var desertPieces = board.NumDesertPieces();
				// Shows the remaining piece count while desert remains and a plain label once none
				// is left.
				string txt = desertPieces == 0 ? "[14752]Clear <IconDesert> </IconDesert>".Localize() : "[14234]Clear <IconDesert> </IconDesert>: {0}".Localize(desertPieces);
				yield return new GoalDesc (txt, desertPieces == 0);
			}
			if (levelInfo.lightningGoal > 0) {
				yield return new GoalDesc ("[14250]Destroy <IconLightning> </IconLightning>: {0}".Localize (levelInfo.lightningGoal), (board.FlashItemsDestroyed >= levelInfo.lightningGoal));
			}
			if (levelInfo.marbleGoals != null) {
				// Goal index i maps to item kind i + 3 for counting and to icon number i + 10 in
				// the text; entries of zero are skipped.
				for (int i = 0; i < levelInfo.marbleGoals.Goals.Length; i++) {
					if (levelInfo.marbleGoals.Goals[i] > 0) {
						var kind = GoalTypeExtensions.GetMarbleKindFromIndex(i);
						bool reached = board.MatchedMarbles[(int)kind] >= levelInfo.marbleGoals.Goals[i];
						yield return new GoalDesc ("[14232]Destroy <IconMarble{0:00}> </IconMarble{0:00}>: {1}".Localize (i + 10, levelInfo.marbleGoals.Goals[i]), reached);
					}
				}
			}
			if(levelInfo.BakingMoldGoal > 0)
	        {
				BakingMoldColor? moldColor = board.BakingMoldGlobalColor;
				yield return new GoalDesc("[19420]Baking mold lose screen <IconBakingMold{0}> </IconBakingMold{0}> PLACEHOLDER: {1}".Localize(moldColor, levelInfo.BakingMoldGoal), 
					board.GetAllBakingMolds().Length == 0);
	        }

			// The carpet goal appears only when the board has both carpeted and uncarpeted cells,
			// and its number is the count of uncarpeted cells.
			int carpetCellsAmount = board.NumCellsWithCarpet(false, true);
			int nonCarpetCellsAmount = board.NumCellsWithoutCarpet(false, true);

			if (carpetCellsAmount > 0 && nonCarpetCellsAmount > 0)
			{
			    yield return new GoalDesc("[19900]Spread <IconCarpet> </IconCarpet>: {0}".Localize(nonCarpetCellsAmount), nonCarpetCellsAmount <= 0);
			}
			
			if(levelInfo.GeneratorGoal > 0)
	        {
				yield return new GoalDesc("[20505]Hit <IconGenerator> </IconGenerator>: {0}".Localize(levelInfo.GeneratorGoal), !(board.HasGenerators(false)));
	        }
			
			if (levelInfo.ObstacleGoal > 0)
	        {
				yield return new GoalDesc("[22985] Remove <IconStickers> </IconStickers>: {0}".Localize(levelInfo.ObstacleGoal), this.board.ObstaclesAmount() == 0);
	        }

			// The wrapped candy goal depends on the board's initial count and is reached when no
			// wrapped candies remain.
			if (board.InitialWrappedCandiesCount > 0)
			{
				yield return new GoalDesc("[25706] Clear all wrapped candy <IconWrappedCandy> </IconWrappedCandy>: {0}".Localize(board.InitialWrappedCandiesCount), board.WrappedCandies.Count == 0);
			}

			if (levelInfo.StickerGoal > 0)
			{
				yield return new GoalDesc("[27346] Remove <IconRegeneratingStickers> </IconRegeneratingStickers>: {0}".Localize(levelInfo.StickerGoal), board.StickersAmount() == 0);

			}

		}

	    /// <summary>
	    /// Pairs a localized goal text with whether the goal was met at the time of enumeration.
	    /// </summary>
	    private struct GoalDesc
	    {
	        public string Goal;
	        public bool Reached;

	        public GoalDesc(string goal, bool reached)
	        {
	            this.Goal = goal;
	            this.Reached = reached;
	        }
	    }
	}
}
