/*
 * Concrete game screen that wraps the base GameScreen flow with level-specific setup.
 * Initialization first prepares the bingo gift reward and the event icons. InitInternal then trims
 * the city's unlocked power-ups to the ones the current board can use before handing control to
 * the base implementation. After the intro screens it runs in-game tutorials and an optional
 * power-up ad animation. Once all goals are met, the final cascade is prepared a single time. It
 * also sends window deactivation and the Android back button to the in-game menu.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Lime;
using Yuzu.Json;
using System.Runtime.CompilerServices;
namespace Match.ScreensAndDialogs.GameScreen
{
	public class GameScreenImplementation : GameScreen
	{
		protected override void OnAfterInitialized ()
		{
			// The Start animation is launched before the base handler runs.
			Root.RunAnimation("Start");
			base.OnAfterInitialized ();
		}

		[RequireNamedArgsAttribute]
		public GameScreenImplementation(City city,
										LevelInfo[] info,
										int soIndex,
										int tier,
										int previousAttempts,
										bool hasntBeatenYet,
										string levelTitle,
										bool showGoals,
										bool takeLifeOnExit,
										LevelIdentity levelIdentity,
										bool showManually = false,
										string path = "Shell/GameScreenNew",
										bool extraMovesVideoWatched = false,
										BoosterType? rewardedVideoBooster = null,
										bool willBeReinitialized = false)
				: base(city, info, soIndex, tier, previousAttempts, hasntBeatenYet, levelTitle, showGoals, takeLifeOnExit, levelIdentity, showManually, path,
					extraMovesVideoWatched, rewardedVideoBooster, willBeReinitialized)
		{
		}
		
		protected override IEnumerator<object> InitializeTask()
		{
			// SetupBingoBallsCounter ignores both parameters, so nulls are passed.
			SetupBingoBallsCounter(null, null);
			InitializeEventIcons(BuildingRushMultiplier);
			yield return base.InitializeTask();
		}

		private void SetupBingoBallsCounter(Widget container, List<Widget> widgets)
		{
			var bingo = The.EventManager.ActualBingo;
			// Only when soIndex equals -1 and the bingo gift qualifies for this level and tier is
			// the gift flagged and its reward amount copied into CurrentBingoBallsReward.
			if (soIndex == -1 && bingo.Gift.ShouldContainBingoBallsOnLevel(LevelIdentityWithActualCity, Tier))
			{
				isContainsBingoGift = true;
				var reward = bingo.GiftBallsRewardAmount;
				bingo.CurrentBingoBallsReward = reward;
			}
		}
		
		public override void OnWindowDeactivated()
		{
			// The menu opens on deactivation only if no power-up or goal helper, no open menu and
			// no power-up ad is already showing.
			if (!powerUpHelperShown && !goalHelperShown && !inGameMenuControl.IsOpened && !powerUpAdState.IsAdShowing)
			{
				inGameMenuControl.Show(false);
			}
			base.OnWindowDeactivated();
		}

		protected override IEnumerator<object> InitInternal(bool showGoals, PlayBoard prevBoard = null, bool reinitialization = false)
		{
			Board.TeamTournamentDisabled = false;
			Board.TournamentDisabled = false;
			Board.DecorativeEventDisabled = false;
			Board.DecorativeEventLiteDisabled = false;
			Board.OnTournamentPopup += (int score, Vector2 position) =>
			{
				// If the flying-item animation can't start, the score is added directly instead.
				if (!TryAnimateTournamentFlyingItem(score, position))
					TournamentScore+=score;
			};
			Board.OnTeamTournamentPopup += (int score, Vector2 position) =>
			{
				if (!TryAnimateTeamTournamentFlyingItem(score, position))
					TeamTournamentScore+=score;
			};

			
			
			// Each removal rule below is skipped when EnableAllPowerUps is set, except the
			// BombFreeze rule for no turns left.
			var unlockedPowerUps = PowerUps.GetUnlocked(city);
			
			if (!hasTimeLimit && !EnableAllPowerUps)
			{
				unlockedPowerUps.Remove(PowerUpType.FrozenTime);
				unlockedPowerUps.Remove(PowerUpType.ExtraTime);
			}
			if (deliverStoneGoal <= 0 && !EnableAllPowerUps)
			{
				unlockedPowerUps.Remove(PowerUpType.SonicWave);
				unlockedPowerUps.Remove(PowerUpType.Waterfall);
			}
			
			if (Board.HaveModifiedFallDirection && Board.HaveBreakableWalls() && !EnableAllPowerUps)
			{
				unlockedPowerUps.Remove(PowerUpType.SonicWave);
			}

			if (Board.GetTurnsLeft(true) <= 0)
			{
				unlockedPowerUps.Remove(PowerUpType.BombFreeze);
			}

			// Cloud stays if either -2 or -3 blocked cells exist; Oasis stays only if -3 cells
			// exist.
			var haveClouds = Board.NumBlockedCells(-2) > 0 || Board.NumBlockedCells(-3) > 0;
			var haveCloudBorders = Board.NumBlockedCells(-3) > 0;
			var haveIceCubes = Board.HaveIceCubes(true);
			var haveFreezeBomb = Board.HaveFreezeBomb();
			if (!haveClouds && !EnableAllPowerUps) {
				unlockedPowerUps.Remove(PowerUpType.Cloud);
			}

			if (!haveCloudBorders && !EnableAllPowerUps) {
				unlockedPowerUps.Remove(PowerUpType.Oasis);
			}
			
			if (!haveIceCubes && !haveFreezeBomb && !EnableAllPowerUps) {
				unlockedPowerUps.Remove(PowerUpType.Sunshine);
			}

			// A free power-up overrides all filtering: the list becomes that single type, even if
			// a rule above removed it.
			if (freePowerUp != null)
			{
				unlockedPowerUps.Clear();
				unlockedPowerUps.Add(freePowerUp.Value);
			}

			// Clearing first means a rerun replaces the list instead of appending to it.
			availablePowerUps.Clear();
			availablePowerUps.AddRange(unlockedPowerUps);

			// Skip flags are only ever set to true here, never reset.
			if (city != City.NewYork)
			{
				foreach (var powerUp in availablePowerUps)
				{
					if (powerUp == PowerUpType.Waterfall)
						The.Progress.SydneySkipWaterfallPresentation = true;
					if (powerUp == PowerUpType.Shuffle)
						The.Progress.SydneySkipShufflePresentation = true;
					if (powerUp == PowerUpType.BombFreeze)
						The.Progress.SydneySkipBombFreezePresentation = true;
					if (powerUp == PowerUpType.Earthquake)
						The.Progress.SydneySkipEarthquakePresentation = true;
					if (powerUp == PowerUpType.ExtraTime)
						The.Progress.SydneySkipExtraTimePresentation = true;
					if (powerUp == PowerUpType.Wind)
						The.Progress.SydneySkipWindPresentation = true;
				}
			}

			// Tokyo skip flags are set in every city except NewYork and Tokyo.
			if (city != City.NewYork && city != City.Tokyo)
			{
				foreach (var powerUp in availablePowerUps)
				{
					if (powerUp == PowerUpType.Cloud)
						The.Progress.TokyoSkipCloudPresentation = true;
					
					if (powerUp == PowerUpType.Oasis)
						The.Progress.TokyoSkipOasisPresentation = true;
				}
			}
			
			yield return base.InitInternal(showGoals, prevBoard, reinitialization);
		}

		protected override void ExpandFinalCascadeIfNecessary()
		{
			// finalCascadeExpanded limits this to one run, and only once no goal is incomplete.
			if (!finalCascadeExpanded && goalIncomplete.Count == 0)
			{
				finalCascadeExpanded = true;
				RemoveEventMarblesFromSpawnList();
				ExpandAllowedItems();
			}
		}

		private void RemoveEventMarblesFromSpawnList()
		{
			if (info.infoReplacement == null || info.infoReplacement.ItemReplacements.Count == 0)
			{
				return;
			}

			var eventMarbles = new List<ItemKind>
			{
				ItemKind.Marble4,
				ItemKind.Marble5,
				ItemKind.Marble6,
				ItemKind.Marble7,
				ItemKind.Marble9,
				ItemKind.Marble11,
				ItemKind.Marble10,
				ItemKind.Marble8
			};

			//удаляем event marbles, которые участвуют в replacement-ах
			foreach (var itemReplacement in info.infoReplacement.ItemReplacements)
			{
				// A marble that is itself a replacement key can't serve as a substitute.
				eventMarbles.Remove(itemReplacement.Key);
			}
			
			// для каждого ребейла пытаемся найти подходящий marble, который сможет заменить rebale
			foreach (var itemReplacement in info.infoReplacement.ItemReplacements)
			{
				foreach (var eventMarble in eventMarbles)
				{
					// The first candidate in list order that the board doesn't allow takes the
					// key's place. For example, with key Marble4, Marble5 allowed and Marble6 not,
					// Marble4 becomes Marble6. If every candidate is allowed, the key is left as
					// it is.
					if (!Board.IsItemKindAllowed(eventMarble))
					{
						Board.AllowedItems.ReplaceAll(itemReplacement.Key, eventMarble);
						break;
					}
				}
			}
			
		}

		protected override IEnumerator<object> ShowInitialScreensTask(bool showGoals)
		{
			yield return base.ShowInitialScreensTask(showGoals);
			state = State.Tutorial;
			inGameTutorial.ShowIfRequired(info.tutorials1, info.tutorials2);
			// Polls once per frame until the tutorial reports completion.
			while (!inGameTutorial.IsComplete) {
				yield return null;
			}
			if (powerUpAdState.HasAdOnGameScreen) {
				// The ad animation on the power-up's button starts only after the 0.6 wait.
				yield return 0.6f;
				FindButtonForPowerUp(powerUpAdState.PowerUpType).RunAnimation("Ad", "State");
			}
		}
		
		protected override bool HandleAndroidBackButton()
		{
			// If the base doesn't handle the press, it is still consumed: an open menu is toggled
			// shut, otherwise exit is requested.
			if (base.HandleAndroidBackButton())
			{
				return true;
			}
			if(inGameMenuControl.IsOpened)
				inGameMenuControl.ToggleMenu();
			else
				WantExit();
			return true;
		}

		void ExpandAllowedItems()
		{
			// Runs only for cities that reduce the final cascade and when soIndex is -1. The
			// replacement keys, or null if there is no replacement info, go to
			// Board.ExpandAllowedItems.
			if (!city.ShouldReduceFinalCascadeLength()  || soIndex != -1) {
				return;
			}
			var eventMarbles = info.infoReplacement != null
				? info.infoReplacement.ItemReplacements.Keys.ToList()
				: null;
			Board.ExpandAllowedItems(eventMarbles);
		}
		
		public override void Close()
		{
			base.Close();
			Close("Hide");
		}
	}
}
