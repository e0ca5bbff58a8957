/*
 * Declares the nested enums and delegates that the game screen uses for booster spending, level
 * goals, power-up hints and screen states, and defines the coroutine that prepares the screen
 * before play. Init reads config and player progress, builds a per-frame UI task list, picks
 * background sprites, wires the in-game menu, caches flying-animation templates and detaches
 * template widgets from the scene. It then hooks global handlers, yields to the Init(showGoals,
 * preloadedBoard) overload, and calls OnAfterInitialized only after that overload finishes.
 */
using System;
using System.Collections.Generic;
using Match.Analytics.Types;
using Lime;
using Yuzu;
using CyvaRio;
using System.Linq;
using System.Collections;

namespace Match.ScreensAndDialogs.GameScreen
{
	public abstract partial class GameScreen : AsyncDialog
	{
		public delegate void AddLivesRefillStatsDelegate(bool won, bool lose);

		public enum SpendBoosterType
		{
			Standart,
			Wheel,
			Ads,
			InLevelAds,
			/// <summary>
			/// Paid and Ad are aliases that share the underlying values of Standart and Ads, so a
			/// switch that lists both names of a pair as separate cases will not compile.
			/// </summary>
			Paid = Standart, Ad = Ads
		}

		public enum GoalType
		{
			None,
			Tile,
			Cornerstone,
			Walls,
			Tech,
			Sci,
			Art,
			MatchAround,
			LineBomb,
			AreaBomb,
			Ice,
			Trash,
			HiddenObject,
			BlockerBomb,
			Desert,
			Lightning,
			Marble00,
			Marble01,
			Marble02,
			Marble03,
			Marble04,
			Marble05,
			Marble06,
			Marble07,
			Walker,
			BakingMold,
			Carpet,
			Generator,
			Score,
			Obstacle,
            WrappedCandy,
			Sticker
		}

		public enum PowerUpDirection
		{
			Vertical,
			Horizontal
		}

		/// <summary>
		/// Signature for a check that takes the available power-ups, goal state, required score and
		/// turns left, returns a bool, and reports cells to highlight and an optional direction
		/// through out parameters.
		/// </summary>
		private delegate bool PowerUpCondition(
			List<PowerUpType> availablePowerUps, List<GoalType> incompleteGoals, Dictionary<GoalType, int> requiredGoals, float requiredScore, int turnsLeft,
			out List<IntVector2[]> cellsToHighlight, out PowerUpDirection? direction);

		/// <summary>
		/// Same out results as PowerUpCondition, but the check also receives a board model, two
		/// highlight configs, target finder positions and a board config.
		/// </summary>
		private delegate bool NewPowerUpCondition(
			Match.GameScreenHighlights.BoardModel model, NewPowerUpHighlightConfig powerUpHighlightConfig, SimplifyingPowerUpHighlightConfig simplifyingPowerUpHighlightConfig,
			List<PowerUpType> availablePowerUps, List<GoalType> incompleteGoals, Dictionary<GoalType, int> requiredGoals, float requiredScore, int turnsLeft,
			out List<IntVector2[]> cellsToHighlight, out PowerUpDirection? direction, HashSet<IntVector2> targetFinderPositions,
			Match.GameScreenHighlights.BoardConfig boardConfig);
			
		public delegate void LevelCompleteHandler(bool won, bool lose, bool replay, bool loseWithoutLosingLife);

		public enum State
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
			BoostersApplying
		}

		private enum TimeFrozenType
		{
			None,
			Temporarily,
			Permanent,
			EternalFreeze
		}

		/// <summary>
		/// Coroutine, so each step runs in order and the caller resumes it until the nested Init
		/// yield completes.
		/// </summary>
		private IEnumerator<object> Init()
		{
			// Avatar validity is checked only when new avatars are enabled.
			if (The.Config.NewAvatarsEnabled && The.Progress.UserAvatar.IsInvalid(The.Progress))
			{
				The.Progress.InvalidateUserAvatar();
			}
			// Picks the "New" or "Def" animation on the "AvatarType" marker to match the same
			// config flag.
			GetLeftTopGroup().RunAnimation(The.Config.NewAvatarsEnabled ? "New":"Def", "AvatarType");

			TryApplyNewGameScreenUI();

			// Read before LimitLives runs, so the flag records whether the extra-lives rule was
			// active when the level started.
			ExtraLivesWasActive = The.EventManager.LiveOpsLite.IsActive()
								  && The.EventManager.LiveOpsLite.CurrentRule == LiveOpsLite.LiveOpsLiteRule.TotalNumberOfLivesIncreased;
			The.Progress.LimitLives();
			communityGoalIsActiveAtStart = CommunityGoal.LevelWinWillRewardWithContributionPoints(The.Progress.CommunityGoalProgress);

			// The task list is attached to Root.Updating, so its tasks advance once per Root
			// update.
			uiTasks = new TaskList();
			Root.Updating += uiTasks.Update;

			if (!IsMatch3TestingRunning)
			{
                 PrepareBoardsForMechanicTutorials();
			}
			
			UpdateBehaviourChain = new UpdateBehaviourChain();
			
			// The blurred background is set only when Background is null; the EoC tournament
			// sprite takes precedence over the puzzle-event one.
			if (city.UsingNewGameScreenBackground() || EoCTournamentLevel)
			{
				if (Background == null)
				{
					if (EoCTournamentLevel)
					{
						Root["BGBlur/BG"].Sprite = new SerializableSprite("Shell/Events/EoCTournament/Assets/Match3Back/BG_Blur");
					}
					else if (city.IsPuzzleEventCity())
					{
						Root["BGBlur/BG"].Sprite = new SerializableSprite("Game/PuzzleEventCommon/Match3Back/BG_Blur");
					}
					else
					{
						// Backslashes are replaced so the sprite path uses forward slashes
						// whatever separator PathCombine produces.
						Root["BGBlur/BG"].Sprite = new SerializableSprite(Toolbox.PathCombine(city.GetDataPath(), "Match3Back", "BG_Blur").Replace("\\", "/"));
					}

					Root["BGBlur"].Visible = true;
					Root["BG"].Visible = false;
				}
			}

			var isHardEverestLevel = city == City.HardEverest;
			// Every descendant widget with the id "HardEverest" is shown on that city and hidden
			// elsewhere.
			var hardEverestWidgets = Root.DescendantsOf<Widget>("HardEverest");
			foreach (var widget in hardEverestWidgets)
			{
				widget.Visible = isHardEverestLevel;
			}

			LevelPlaySummary.LoadSettings();
			UpdateLevelPlaySummaryIcon();

			if (BonusLevel)
			{
				// Only direct children of Root are searched, and the first with Id "BG" gets the
				// bonus animation if it has one.
				var bgGroup = Root.Nodes.FirstOrDefault(n => n.Id != null && n.Id == "BG");
				if (bgGroup != null)
				{
					bgGroup.TryRunAnimation("BonusLevel");
				}
			}

			inGameMenuControl = new InGameMenuControl(Root["InGameMenu"], BtnExitClick, false, InGameMenuControl.ExitButtonType.Cross, city);
			// Extra animations are frozen at speed 0 while the menu is shown and restored to 1
			// when it hides.
			inGameMenuControl.WillShow += () =>
			{
				var animationController = GetExtraAnimationController();
				if (animationController != null)
				{
					animationController.AnimationSpeed = 0f;
				}
			};
			inGameMenuControl.WillHide += () =>
			{
				var animationController = GetExtraAnimationController();
				if (animationController != null)
				{
					animationController.AnimationSpeed = 1f;
				}
			};
			Root["InGameMenu"].RunAnimation("Def");

			if (info.IsHard)
			{
				Toolbox.ApplyHardLevelDecoration(Root);
			}

			if (EoCTournamentLevel)
			{
				Toolbox.ApplyEoCTournamentDecoration(Root);
				// EoC tournament levels swap the small HUD bar for its tournament variant.
				Root["UILeftTopGroupRotation/HUDBarSmall"].Visible = false;
				Root["UILeftTopGroupRotation/HUDBarSmallEoCTournament"].Visible = true;
			}
			InitBackground(Background);

			Root["TxtLevel"].Text = LevelTitle;

			((IText)Root["LimitsMovesText"]).OverflowMode = TextOverflowMode.Minify;
			((IText)Root["LimitsTimeText"]).OverflowMode = TextOverflowMode.Minify;
			((IText)Root["PerfectMatch/MsgText"]).OverflowMode = TextOverflowMode.Minify;

			alarmGroup = Root["AlarmGroup"];
			flyingAnimsContainer = Root["FlyingAnimations"];
			// Each template is prepared once here from the FlyingAnimations container.
			flyingTechProto = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingTech");
			flyingSciProto = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingSci");
			flyingArtProto = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingArt");
			flyingMarbleProto = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingMarble");
			flyingSurpriseRewardProtoIn = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingSurprizeIn");
			flyingSurpriseRewardProtoOut = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingSurprizeOut");
			flyingTimeProto = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingTime");
			flyingCornerstoneProto = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingSouvenir");
			flyingHiddenObjectProto = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingUncover");
			flyingWalkerProto = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingWalker");
			flyingTournamentScore = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingBloggerTournament");
			flyingTeamTournamentScore = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingTeamTournament");
			flyingGeneratorScoreLandscape = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingGeneratorHorisontal");
			flyingGeneratorScorePortrait = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingGeneratorVertical");
			flyingDecorativeItemProto = PrepareDecorativeEventFlyingAnimationTemplate();
			flyingDecorativeLiteItemProto = PrepareDecorativeEventLiteFlyingAnimationTemplate();
			flyingWrappedCandyProto = Toolbox.PrepareFlyingAnimationTemplate(flyingAnimsContainer, "FlyingWrappedCandy");
			flyingTicketManiaItemProto = PrepareTicketManiaFlyingAnimationTemplate();

			ClearContainers();

			powerUpButtonTemplate = Root["BoosterButton"];
			// Unlinked so the template is not part of the displayed scene while the field keeps a
			// reference to it.
			powerUpButtonTemplate.Unlink();

			cheatsPanelHighlight = Root["CheatsGroup/Highlight"];
			cheatsPanelHighlight.Unlink();

			powerUpActivationGfx = Root["ShovelActivated"];

			// Remote popups are turned off for the duration of the level.
			RemoteStorage.CanShowPopups = false;
			The.Application.ShouldDisplayAdsHandler = ShouldDisplayAds;
			The.SocialManager.ProgressLoaded += ProgressUpdated;

			Toolbox.LogCustomPlacement("level_started");
			bfgGameReporting.LogLevelStart(LevelTitle);
			((IText)Root["WhatADrop/MsgText"]).OverflowMode = TextOverflowMode.Minify;
			((IText)Root["PerfectMatch/MsgText"]).OverflowMode = TextOverflowMode.Minify;

			if (LevelIdentity != null)
			{
				int digitsCount;
				// Chooses the digit-count animation from Index: 120 gives 3, 42 gives 2, 5 gives
				// 1; a SubIndex of 0 or more selects the "BranchDigits" variant, for example
				// "BranchDigits2".
				if (LevelIdentity.Index >= 99)
				{
					digitsCount = 3;
				}
				else if (LevelIdentity.Index >= 9)
				{
					digitsCount = 2;
				}
				else
				{
					digitsCount = 1;
				}
				Root["TiersGroup"].RunAnimation((LevelIdentity.SubIndex >= 0) ? ("BranchDigits" + digitsCount) : ("Digits" + digitsCount));
			}

			if (Toolbox.CheatsEnabled())
			{
				// With cheats on, any level completion clears the bot's saved checkpoint.
				LevelComplete += (won, lose, abort, loseWithoutTakingAnyLives) =>
					{
						Match.Testing.Bot.SavedCheckpoint = null;
					};
			}

			BFGPurchaseManager.ProductPurchased += OnProductPurchased;
			// OnAfterInitialized runs only after the overload coroutine has finished.
			yield return Init(showGoals, preloadedBoard);
			OnAfterInitialized();
		}
	}
}
