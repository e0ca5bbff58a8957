/*
 * Runs a timed win-streak event. Winning levels in one chosen city raises a persisted streak, and
 * each of three thresholds passed unlocks a larger set of starting bonuses. Init creates,
 * refreshes or expires the BackpackEventProgress, while OnLevelStarted and OnLevelCompleted move
 * its Streak. GetStage maps Streak against the config thresholds to a stage from 0 to 3, which
 * drives bonus lookup, the badge icon, the progress-bar dialog and exit confirmation. A swappable
 * BackpackConfig supplies the enabled flag, the time window, the thresholds and the rewards.
 * Streak holds the real progress and LastSeenStreak what the player has been shown; the dialogs
 * animate the gap between the two and then close it.
 */
using System;
using System.Collections.Generic;
using Lime;
using RainbowDash;
using TravelMatch.Types;
using TravelMatch.Types.Sam;
using System.Linq;
using System.Text.RegularExpressions;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using Match.Events;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.Map;
using TravelMatch.Types.Components;
using Match.ScreensAndDialogs.StartLevelDialog;
using Match.Social;
using static Match.Utility;
using Match.Tutorial;

namespace Match
{
	/// <summary>
	/// Most behaviour routes through the overridable Config, GetEventProgress, GetScenePath and
	/// text methods, so a subclass can change data, storage and skin without touching the stage
	/// logic.
	/// </summary>
	public class Backpack : Event, IStartLevelEvent, IGlobalMapIconProvider
	{
		/// <summary>
		/// The one city where the event counts. Init sets it to the config's exclusive city, or
		/// else to the player's current city. IsCityEligibleForBackpack compares against it, so
		/// until Init runs with an enabled config it holds the enum default.
		/// </summary>
		protected City backpackCity;
		/// <summary>
		/// IsAvailableInConfig requires exactly this many thresholds, and the progress bar loops
		/// over this many stages. The GetStage loops use the literal 3 for the same count.
		/// </summary>
		protected const int StageCount = 3;
		
		/// <summary>
		/// Builds the debug menu. Every item acts directly on the shared The.Config and
		/// The.Progress objects, so a change is seen by the next query rather than after a reload.
		/// </summary>
		public override void AddCheatSection(Menu menu)
		{
			var backpackSection = menu.Section("Backpack");
			// A label-only item: its action does nothing and its check always reports false.
			backpackSection.Item(
				"Enabling Backpack disables BuildingRush and Marathon",
				() => { },
				() => false);
			// Adds the typed number to Streak without touching LastSeenStreak. An open
			// BackpackDialog then refills from the old seen value to the new streak.
			backpackSection.Item("Add progress", () => {
				var dialog = new TextInputDialog("Progress", new Regex(@"\d+"));
				dialog.Closed += (contribution) => {
					The.Progress.BackpackEventProgress.Streak += int.Parse(contribution);
					var backpackDialog = Dialog.VisibleDialogs.Where((d) => d is BackpackDialog).FirstOrDefault() as BackpackDialog;
					backpackDialog?.ApplyCheatChanges();
				};
			});
			// Both counters are zeroed so a later fill does not start from a stale LastSeenStreak
			// above the new streak.
			backpackSection.Item("Remove progress", () => {
				The.Progress.BackpackEventProgress.Streak = 0;
				The.Progress.BackpackEventProgress.LastSeenStreak = 0;
			});

			// Read once when the menu is built, so both the label and the toggle use the state
			// from that moment.
			var enabledOnNonProgressionLevels = The.Config.BackpackEnabledOnNonProgressionLevels;
			backpackSection.Item((enabledOnNonProgressionLevels ? "Disable" : "Enable") + " on non-progression levels",
				() => { The.Config.BackpackEnabledOnNonProgressionLevels = !enabledOnNonProgressionLevels; });

			backpackSection.Item((The.Config.BackpackEnabled ? "Disable" : "Enable") + " Backpack",
				() => { The.Config.BackpackEnabled = !The.Config.BackpackEnabled; });

			// Drops saved progress so the next Init builds a fresh one, then switches to the test
			// config. That config has a window of one day on each side of now and thresholds 1, 3,
			// 5.
			backpackSection.Item("Activate Backpack", () => {
				DisableMarathonAndBuildingRush();
				The.Progress.BackpackEventProgress = null;
				Config = CommonTestConfig.Instance;
				The.Config.BackpackEnabled = true;
				Source.Utility.GlobalCheats.TryReopenDialog();
			});
			
			// Same as above, but with the test config whose thresholds vary by city difficulty.
			backpackSection.Item("Activate Backpack with city difference", () => {
				DisableMarathonAndBuildingRush();
				The.Progress.BackpackEventProgress = null;
				Config = CommonTestConfigDiffered.Instance;
				The.Config.BackpackEnabled = true;
				Source.Utility.GlobalCheats.TryReopenDialog();
			});

			backpackSection.Item("Reset tutorial", () => {
				TutorialType.Backpack.Reset();
			});
			
			backpackSection.CheckBox("Enable backpack speed up animation", () => The.Config.IsBackpackSpeedUpAnimationEnabled, () => {
				The.Config.IsBackpackSpeedUpAnimationEnabled = !The.Config.IsBackpackSpeedUpAnimationEnabled;
			});

			// Exclusive-backpack items are offered only while the DLC bundle is attached.
			if (DLCBundles.Backpack.IsAttached())
			{
				var eventSubSection = backpackSection.SubSection("Activate exclusive backpack for ...");
				// A city gets an item only if it is an event city and its skin folder contains the
				// globe icon scene.
				foreach (var city in Toolbox.GetEnumValues<City>().Where((c) => c.IsEventCity()))
				{
					var scenePath = $"Shell/Events/Backpack/Skins/{city}/GlobeIconBackpack.tan";
					if (AssetBundle.Current.FileExists(scenePath))
					{
						eventSubSection.Item(city.ToString(), () =>
						{
							The.Config.ExclusiveBackpackEnabled = true;
							// If no config exists for that city, a default is created: thresholds
							// 1, 3, 5 and rewards growing from one to three bombs. An existing
							// config is kept as it is.
							if (The.Config.ExclusiveBackpack.TryGetValue(city, out var config) == false)
							{
								The.Config.ExclusiveBackpack[city] = config = new Match.Config.ExclusiveBackpackConfig();
								config.Thresholds = new[] {1, 3, 5 };

								config.Stage1Reward = new List<SpawnableBonus>
								{
									new SpawnableBonus(SpawnableBonusType.LineBomb, 1)
								};
								config.Stage2Reward = new List<SpawnableBonus>
								{
									new SpawnableBonus(SpawnableBonusType.LineBomb, 1),
									new SpawnableBonus(SpawnableBonusType.AreaBomb, 1)
								};
								config.Stage3Reward = new List<SpawnableBonus>
								{
									new SpawnableBonus(SpawnableBonusType.LineBomb, 1),
									new SpawnableBonus(SpawnableBonusType.AreaBomb, 1),
									new SpawnableBonus(SpawnableBonusType.Lightning, 1)
								};
							}
							// The city's exclusive backpack is then initialised as a world task.
							var exclusiveBackpack = The.EventManager.CityExclusiveBackpacks[city];
							The.World.Tasks.Add(exclusiveBackpack.Init());
						});
					}
				}
			}
		}
		
		/// <summary>
		/// Sets the time ranges of the marathon and building-rush events to their default values.
		/// </summary>
		private void DisableMarathonAndBuildingRush()
		{
			The.Config.MarathonTimeRange = default;
			The.Config.BuildingRushUnlockRange = default;
		}

		/// <summary>
		/// The threshold line falls back to an empty list when the config returns null for the
		/// stored difficulty.
		/// </summary>
		protected override void FillDebugOverlay(Action<string> writeLine)
		{
			var progress = GetEventProgress(The.Progress);
			writeLine($"Enabled : {Config.Enabled}");
			writeLine($"UnlockRange : {UnlockRange}");
			writeLine($"EnabledOnNonProgressionLevels : {Config.EnabledOnNonProgressionLevels}");
			writeLine($"City : {backpackCity}");
			writeLine($"CityDifficultiesEnabled: {Config.CityDifficultiesEnabled}");
			if (progress != null)
			{
				writeLine($"CityDifficulty: {progress.CityDifficulty}");
				writeLine($"Streak: {progress.Streak}");
				writeLine($"Threshold: " + string.Join(", ", Config.GetThresholds(progress.CityDifficulty) ?? Array.Empty<int>()));
			}
		}

		/// <summary>
		/// Comes from the current Config, so Disable and the cheat config swaps also change the
		/// window reported here.
		/// </summary>
		public override UnlockRange UnlockRange => Config.UnlockRange;

		/// <summary>
		/// Both conditions are needed: the bundle must be installed, and it must be attached, which
		/// Init does once progress exists.
		/// </summary>
		public override bool IsAssetsAvailable()
		{
			return DLCBundles.Backpack.Installed && DLCBundles.Backpack.IsAttached();
		}

		/// <summary>
		/// Enabled concerns only the config and blocking; IsActive additionally needs event
		/// progress that is inside its time window.
		/// </summary>
		public override bool IsEnabled()
		{
			return Config.Enabled && !IsBlocked();
		}

		public override bool IsActive()
		{
			return IsActiveInGameProgress(GetEventProgress(The.Progress));
		}

		/// <summary>
		/// The event never reports completion; it ends only when its time runs out.
		/// </summary>
		public override bool IsCompleted()
		{
			return false;
		}

		/// <summary>
		/// Zero when there is no event progress.
		/// </summary>
		public override TimeSpan GetTimeLeft()
		{
			return GetTimeLeft(GetEventProgress(The.Progress));
		}

		protected override string GetEventPath()
		{
			return "Backpack";
		}

		/// <summary>
		/// Holds the real config while Disable has put a DisabledConfig in its place, and is null
		/// otherwise. The null check in Disable keeps a second call from stashing the
		/// DisabledConfig over the original.
		/// </summary>
		private BackpackConfig stashedConfig;

		protected override void Disable()
		{
			if (stashedConfig == null)
			{
				stashedConfig = Config;
				Config = new DisabledConfig();
			}
		}

		/// <summary>
		/// Restores the stashed config. Does nothing if Disable was never called.
		/// </summary>
		protected override void UndoDisabling()
		{
			if (stashedConfig != null)
			{
				Config = stashedConfig;
				stashedConfig = null;
			}
		}

		/// <summary>
		/// DefaultConfig reads each value from The.Config on every access, so runtime changes to
		/// the global config apply at once.
		/// </summary>
		protected virtual BackpackConfig Config { get; set; } = DefaultConfig.Instance;

		protected virtual BackpackEventProgress GetEventProgress(GameProgress progress)
		{
			return progress.BackpackEventProgress;
		}

		/// <summary>
		/// Active requires an enabled config, existing progress and available assets. It also needs
		/// the server time to fall inside the range stored in the progress, checked inclusively. It
		/// uses the progress copy of the range, not the config's; Init copies the config range into
		/// it.
		/// </summary>
		protected bool IsActiveInGameProgress(BackpackEventProgress progress)
		{
			if (!Config.Enabled || progress == null || !IsAssetsAvailable())
			{
				return false;
			}

			var time = TimeServer.GetTime();
			return progress.UnlockRange.IsEffectiveInclusive(time);
		}

		/// <summary>
		/// Becomes negative once the range has ended; callers test TotalSeconds &gt; 0.
		/// </summary>
		protected TimeSpan GetTimeLeft(BackpackEventProgress progress)
		{
			if(progress == null)
			{
				return TimeSpan.Zero;
			}
			return (progress.UnlockRange.End - TimeServer.GetTime());
		}

		/// <summary>
		/// Flags a level as counted only while the event is active. OnLevelCompleted ignores
		/// results without this flag. If the flag is still set when Init runs, the streak is reset,
		/// so an unfinished level counts as lost.
		/// </summary>
		public void OnLevelStarted(GameProgress progress)
		{
			var eventProgress = GetEventProgress(progress);
			if (IsActiveInGameProgress(eventProgress))
			{
				eventProgress.LevelStarted = true;
			}
		}

		/// <summary>
		/// Only the single city chosen in Init is eligible.
		/// </summary>
		private bool IsCityEligibleForBackpack(City city) => backpackCity == city;

		public bool IsActiveInCity(City city, GameProgress progress)
		{
			return IsCityEligibleForBackpack(city)
				   && IsActiveInGameProgress(GetEventProgress(progress));
		}

		/// <summary>
		/// The avatar icon is shown only in progression-only mode.
		/// </summary>
		public bool ShouldShowAvatarIcon(City city, GameProgress progress) => IsActiveInCity(city, progress) && !Config.EnabledOnNonProgressionLevels;

		public bool IsBackpackEnabledOnlyOnProgressionLevels() => !Config.EnabledOnNonProgressionLevels;

		/// <summary>
		/// In progression-only mode, only a main level qualifies: subLevel -1, tier 0, and a level
		/// number equal to the count of cityData.Levels. With 12 entries, only level 12 qualifies.
		/// Otherwise any tier up to 2 qualifies.
		/// </summary>
		public bool IsEnabledForLevel(City city, int level, int subLevel, int tier, CityData cityData,
			GameProgress progress)
		{
			if (IsActiveInGameProgress(GetEventProgress(progress)) && IsCityEligibleForBackpack(city))
			{
				if (!Config.EnabledOnNonProgressionLevels)
				{
					return subLevel == -1 && tier == 0 && cityData.Levels.Count == level;
				}
				return tier <= 2;
			}
			return false;
		}

		public virtual bool ShouldUseSamSkin(City city, GameProgress progress)
		{
			return IsActiveInGameProgress(GetEventProgress(progress)) && IsCityEligibleForBackpack(city);
		}

		public bool IsExclusiveForCity() => Config.ExclusiveCity.HasValue;
		
		public City? GetExclusiveCity() => Config.ExclusiveCity;

		/// <summary>
		/// Counts a result only for a level flagged by OnLevelStarted while active, and clears the
		/// flag so each level counts once. A win adds one to Streak. A loss clears both streaks
		/// only when resetStreak is true; otherwise the streak is kept.
		/// </summary>
		public void OnLevelCompleted(bool won, bool resetStreak)
		{
			var progress = GetEventProgress(The.Progress);
			if (IsActiveInGameProgress(progress) && progress.LevelStarted)
			{
				progress.LevelStarted = false;
				if (won)
				{
					progress.Streak += 1;
				}
				else if(resetStreak)
				{
					progress.Streak = 0;
					progress.LastSeenStreak = 0;
				}
			}
		}

		/// <summary>
		/// Checks availability for the difficulty stored in the current progress; false when there
		/// is no progress.
		/// </summary>
		protected bool IsAvailableInConfig()
		{
			var progress = GetEventProgress(The.Progress);
			if (!Config.Enabled || progress == null)
			{
				return false;
			}

			return IsAvailableInConfig(progress.CityDifficulty);
		}

		/// <summary>
		/// Available means enabled, with now inside the config's own UnlockRange. The current
		/// difficulty must also have exactly three thresholds and a non-empty reward list for every
		/// stage. Null thresholds make the length test false.
		/// </summary>
		protected bool IsAvailableInConfig(CityDifficulty difficulty)
		{
			if (!Config.Enabled)
			{
				return false;
			}

			var time = TimeServer.GetTime();
			if (UnlockRange.IsEffectiveInclusive(time))
			{
				if (Config.GetThresholds(difficulty)?.Length == StageCount
				    && !Config.GetStage1Reward(difficulty).IsNullOrEmpty()
				    && !Config.GetStage2Reward(difficulty).IsNullOrEmpty()
				    && !Config.GetStage3Reward(difficulty).IsNullOrEmpty())
				{
					return true;
				}
			}

			return false;
		}
		
		/// <summary>
		/// Requires existing event progress.
		/// </summary>
		public int GetStreak() => GetEventProgress(The.Progress).Streak;
		public int GetStage()
		{
			var eventProgress = GetEventProgress(The.Progress);
			return GetStage(eventProgress);
		}

		/// <summary>
		/// Asks for confirmation only inside a level counted by the event, and only once Streak has
		/// passed at least the first threshold.
		/// </summary>
		public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true)
		{
			var progress = GetEventProgress(The.Progress);
			return IsActiveInGameProgress(progress) && progress.LevelStarted && GetStage(progress) > 0;
		}

		/// <summary>
		/// Tests the stored range with IsEffective rather than the inclusive check, and ignores
		/// whether the config is enabled.
		/// </summary>
		public override bool ShouldBeInEventStats()
		{
			var progress = GetEventProgress(The.Progress);
			if (progress == null)
			{
				return false;
			}
			
			var time = TimeServer.GetTime();
			return progress.UnlockRange.IsEffective(time);
		}

		protected int GetStage(BackpackEventProgress progress)
		{
			return GetStage(progress.Streak);
		}

		/// <summary>
		/// Returns the index of the first threshold above the streak, or 3 if none is. With
		/// thresholds 1, 3, 5: streak 0 gives 0, 1 gives 1, 4 gives 2, and 5 or more gives 3.
		/// Thresholds come from the difficulty in The.Progress.
		/// </summary>
		private int GetStage(int streak)
		{
			int stage = 0;
			for (; stage < 3; stage++)
				if (Config.GetThresholds(GetEventProgress(The.Progress).CityDifficulty)[stage] > streak)
					return stage;

			return stage;
		}

		/// <summary>
		/// The same mapping applied to LastSeenStreak, giving the stage the player has already been
		/// shown.
		/// </summary>
		protected int GetLastSeenStage(BackpackEventProgress progress)
		{
			int stage = 0;
			for (; stage < 3; stage++)
				if (Config.GetThresholds(progress.CityDifficulty)[stage] > progress.LastSeenStreak)
					return stage;

			return stage;
		}

		public List<SpawnableBonus> GetCurrentStageBonuses(BackpackEventProgress progress)
		{
			int stage = GetStage(progress);
			return GetBonuses(stage);
		}

		public List<SpawnableBonus> GetCurrentStageBonuses(GameProgress progress)
		{
			int stage = GetStage(GetEventProgress(progress));
			return GetBonuses(stage);
		}

		/// <summary>
		/// Stage 0 and values outside 1 to 3 yield null. The difficulty is read from The.Progress,
		/// whatever progress the caller holds.
		/// </summary>
		protected List<SpawnableBonus> GetBonuses(int stage)
		{
			var progress = GetEventProgress(The.Progress);
			switch (stage)
			{
				case 1:
					return Config.GetStage1Reward(progress.CityDifficulty);
				case 2:
					return Config.GetStage2Reward(progress.CityDifficulty);
				case 3:
					return Config.GetStage3Reward(progress.CityDifficulty);
			}

			return null;
		}

		/// <summary>
		/// Expands every bonus into single-amount copies, so [LineBomb x2, AreaBomb x1] becomes
		/// three entries of amount 1. Each copy can then fill its own slot.
		/// </summary>
		protected List<SpawnableBonus> GetBonusesSplitedByOne(int stage)
		{
			List<SpawnableBonus> SplitByOne(List<SpawnableBonus> bonuses)
			{
				List<SpawnableBonus> spawnableBonusesByType = new List<SpawnableBonus>();

				foreach (var spawnableBonus in bonuses)
				{
					for (int i = 0; i < spawnableBonus.Amount; i++)
					{
						SpawnableBonus newBonus = new SpawnableBonus(spawnableBonus.Type, 1);
						spawnableBonusesByType.Add(newBonus);
					}
				}

				return spawnableBonusesByType;
			}

			return SplitByOne(GetBonuses(stage));
		}

		/// <summary>
		/// With an amount of 1 the counter is hidden; otherwise it shows the amount. The bonus
		/// button is made display-only: it is disabled and ignores hit tests. Both the button and
		/// its effect play the animation named after the bonus type, and isActive adds the Active
		/// animation.
		/// </summary>
		protected void SetupBonus(Widget template, SpawnableBonus spawnableBonus, bool isActive,
			bool disableCircle = false)
		{
			if (spawnableBonus.Amount == 1)
			{
				template["CounterGroup"].Visible = false;
			}
			else
			{
				template["CounterGroup"].Components.Get<CounterComponent>()
					.SetCount(spawnableBonus.Amount);
			}

			var circle = template.TryFind<Button>("BtnBonus");
			if (circle != null)
			{
				circle.Enabled = false;
				circle.HitTestTarget = false;
				circle.RunAnimation($"{spawnableBonus.Type.GetAnimationName()}");
			}
				
			template["BtnBonusFX"].RunAnimation($"{spawnableBonus.Type.GetAnimationName()}");

			if (isActive)
			{
				template.RunAnimation("Active");
			}
		}
		
		/// <summary>
		/// Loads two copies of the avatar backpack icon and attaches one to each avatar layout.
		/// Only the layout matching NewAvatarsEnabled is visible, and each icon is placed at the
		/// centre of its group.
		/// </summary>
		public void SetupBackpackBullet(Widget bullet)
		{
			var backpackIconOld = Node.Load<Widget>(GetScenePath("AvatarBackpack"));
			var backpackIconNew = Node.Load<Widget>(GetScenePath("AvatarBackpack"));
			var bulletOld = bullet["FbAvatar/BackpackGroup"];
			var bulletNew = bullet["FbAvatar/AvatarDecorations/BackpackGroup"];
			bulletOld.Visible = !The.Config.NewAvatarsEnabled;
			bulletNew.Visible = The.Config.NewAvatarsEnabled;
			bulletOld.AddNode(backpackIconOld);
			bulletNew.AddNode(backpackIconNew);
			backpackIconOld.Position = bulletOld.Size / 2;
			backpackIconNew.Position = backpackIconNew.Size / 2;
		}

		/// <summary>
		/// Each descendant whose Id starts with Icon0 gets its Backpack child replaced by its own
		/// deep clone of the skin's globe icon, so no widget is shared.
		/// </summary>
		public void SetupGlobalMapIcon(Widget eventsTemplate)
		{
			var template = Node.Load<Widget>(GetScenePath("GlobeIconBackpack"));
			var backpacks = eventsTemplate.Descendants.Where(n => n.Id.StartsWith("Icon0")).ToList();
			foreach (var b in backpacks)
			{
				var bigBackpackWidget = b.AsWidget["Backpack"];
				bigBackpackWidget.ReplaceContent(template.DeepCloneFast());
			}
		}

		/// <summary>
		/// The stored date is compared with the event range in ShouldShowMapTutorials. Saving here
		/// keeps the tutorial from repeating after a restart.
		/// </summary>
		public void SetBackpackMapTutorialsWatched(GameProgress progress)
		{
			GetEventProgress(progress).BackpackMapTutorialShownDate = TimeServer.GetTime();
			The.ApplicationData.Save();
		}

		/// <summary>
		/// Ends at once if the event is inactive. In progression-only mode with a bullet, it
		/// circles the bullet. The target sits above the bullet's centre by half its width. The
		/// radius is the bullet's diagonal times 1.2, so a 100x50 box gives about 111.8 x 1.2 =
		/// 134.2. In every other case only the text is shown.
		/// </summary>
		public IEnumerator<object> ShowBulletTutorialTask(Widget bullet, City city)
		{
			if (!IsActive())
			{
				yield break;
			}

			TutorialInfo tutorialInfo = new TutorialInfo
			{
				Accent = TutorialAccent.None,
				SamAnimation = TravelMatch.Types.Sam.SamAnimation.Joy,
				CloseMode = TutorialCloseMode.TapAnywhere,
				UpdateHighlightEveryFrame = true
			};
			if (!Config.EnabledOnNonProgressionLevels && bullet != null)
			{
				tutorialInfo.CalcTargetPoint =
					() => bullet.CalcCenterInSpaceOf(The.World) + Vector2.Up * bullet.CalcAABBInSpaceOf(The.World).Width / 2;
				tutorialInfo.Accent = TutorialAccent.Circle;
				tutorialInfo.Text = GetBulletTutorialMessage();
				tutorialInfo.CalcCircleAccentRadius = () =>
				{
					var rect = bullet.CalcAABBInSpaceOf(The.World);
					return Mathf.Sqrt(rect.Width * rect.Width + rect.Height * rect.Height) * 1.2f;
				};
			}
			else
			{
				tutorialInfo.Text = GetNoBulletTutorialMessage();
			}

			var tutorial = new TutorialScene(tutorialInfo, Layer.DialogTutorial, city);
			tutorial.ReloadFrame();
			// The world is held in a LockingFrame for the first second after the tutorial appears;
			// the frame is disposed when that wait ends.
			using (new LockingFrame(The.World))
			{
				yield return 1f;
			}
			// If the event stops being active while the tutorial is open, the tutorial is closed
			// instead of waiting for a tap.
			while (!tutorial.Closed)
			{
				if (!IsActive())
				{
					tutorial.Close();
				}
				else
				{
					yield return null;
				}
			}
		}

		protected virtual string GetBulletTutorialMessage()
		{
			return "[19748]Win the levels to get bonuses! The more levels you win, the more bonuses you will get!";
		}

		protected virtual string GetNoBulletTutorialMessage()
		{
			return "[24030]Complete levels without losing a life to start new levels with boosts!";
		}

		/// <summary>
		/// Skipped when the badge has no root, is not shown, or the event is inactive. A
		/// rounded-rectangle accent is used when the badge labels are visible. Tapping the accent
		/// closes the tutorial and opens the event dialog. Hiding the badge also closes the
		/// tutorial.
		/// </summary>
		public IEnumerator<object> ShowBadgeTutorialTask(Match.Badge badge, City city)
		{
			if (badge.Root == null || !badge.Shown || !IsActive())
			{
				yield break;
			}

			TutorialInfo tutorialInfo = new TutorialInfo
			{
				Text = GetBadgeTutorialMessage(),
				Accent = badge.Root["EventLabels"].Visible ? TutorialAccent.RoundedRectangle : TutorialAccent.Circle,
				CircleAccentRadius = 100f,
				CalcTargetPoint = () => badge.Root["BtnEvent"].CalcCenterInSpaceOf(The.World),
				SamAnimation = TravelMatch.Types.Sam.SamAnimation.Joy,
				CloseMode = TutorialCloseMode.ManualBlocking,
				UpdateHighlightEveryFrame = true,
				AccentAreaHitCallback = (scene) =>
				{
					scene.Close();
					ShowDialog(null);
				}
			};

			var tutorial = new TutorialScene(tutorialInfo, Layer.DialogTutorial, city);
			tutorial.ReloadFrame();
			badge.OnHide += () => tutorial?.Close();
			while (!tutorial.Closed)
			{
				if (!IsActive())
				{
					tutorial.Close();
				}
				else
				{
					yield return null;
				}
			}
		}

		protected virtual string GetBadgeTutorialMessage()
		{
			return "[19749]Tap to learn more about the bonuses that you have.";
		}
		
		/// <summary>
		/// Drives the stage graphic and bonus slots of one event icon widget. Stage is the stage
		/// currently displayed, which can lag the real stage until AnimateStage or SetStage runs.
		/// </summary>
		public class Icon
		{
			private readonly Widget root;
			private readonly Backpack @event;
			private readonly Widget template;
			public int Stage { get; private set; }

			/// <summary>
			/// Loads the bonus template once for cloning. It shows the current stage without a
			/// transition and then plays Start.
			/// </summary>
			public Icon(Widget root, Backpack @event)
			{
				this.root = root;
				this.@event = @event;
				root.Visible = true;
				template = Node.Load<Widget>(@event.GetBonusTemplatePath());
				SetStage(@event.GetStage(@event.GetEventProgress(The.Progress)));
				root.RunAnimation("Start");
			}

			/// <summary>
			/// Reads the Stage property rather than its argument, so every caller sets Stage first.
			/// The bonus slots are filled only above stage 0.
			/// </summary>
			private void SetupBonuses(int stage)
			{
				if (Stage > 0)
				{
					var spawnableBonuses = @event.GetBonusesSplitedByOne(Stage);
					// The animation name is built from the bonus count, so two bonuses give
					// Boosts02. Each bonus is then cloned into slots Boost01, Boost02 and so on.
					root["Bonuses"]
						.RunAnimation($"{"Boosts"}{"0"}{spawnableBonuses.Count}");
					for (int i = 0; i < spawnableBonuses.Count; i++)
					{
						var bonusTemplate = template.Clone<Widget>();
						root[$"Boost0{i + 1}"].AddNode(bonusTemplate);
						@event.SetupBonus(bonusTemplate, spawnableBonuses[i], true, true);
					}
				}
			}

			/// <summary>
			/// Jumps straight to a stage: Def for stage 0 and AnyStage otherwise, with no
			/// transition.
			/// </summary>
			public void SetStage(int stage)
			{
				root["BackpackGroup"].RunAnimation(stage == 0 ? "Def" : "AnyStage");
				Stage = stage;
				SetupBonuses(stage);
			}

			public void AnimateStage(int stage, Action onAnimationFinished)
			{
				root.Tasks.Add(AnimateStageTask(stage, onAnimationFinished));
			}

			public void ResetIcon(Action onAnimationFinished)
			{
				root.Tasks.Add(ResetIconTask(onAnimationFinished));
			}

			/// <summary>
			/// Stage 1 plays FirstStage and fills the bonuses at once. Later stages play NextStage
			/// and swap the bonuses when its ChangeBonuses marker is reached, so the swap lines up
			/// with the animation. The task waits on the group before calling back. Stage 0 goes
			/// through SetStage instead.
			/// </summary>
			private IEnumerator<object> AnimateStageTask(int stage, Action onAnimationFinished)
			{
				if (stage > 0)
				{
					var group = root["BackpackGroup"];
					Stage = stage;
					if (stage == 1)
					{
						group.RunAnimation("FirstStage");
						SetupBonuses(stage);
					}
					else
					{
						group.RunAnimation("NextStage");
						var changeStageMarker = group.DefaultAnimation.Markers["ChangeBonuses"];
						changeStageMarker.CustomAction += () => SetupBonuses(stage);
					}

					yield return group;
				}
				else
				{
					SetStage(stage);
				}

				onAnimationFinished.SafeInvoke();
			}

			/// <summary>
			/// Returns the icon to stage 0 with the Reset animation, then calls back once the
			/// group's wait ends.
			/// </summary>
			private IEnumerator<object> ResetIconTask(Action onAnimationFinished)
			{
				Stage = 0;
				root["BackpackGroup"].RunAnimation("Reset");
				yield return root["BackpackGroup"];
				onAnimationFinished.SafeInvoke();
			}
		}

		/// <summary>
		/// A badge for the event. One constructor makes a city badge; the other makes a globe badge
		/// with its own click and double-tap handlers.
		/// </summary>
		public class Badge : EventBadge<Backpack>
		{
			private readonly City city;
			private readonly bool onGlobe;

			private readonly Action<Backpack> onClicked;
			private readonly Action onDoubleTap;
			private readonly Func<bool> onDoubleTapEnabled;
			private IText timerText;
			private Icon icon;

			public Badge(City city, Action<Backpack> onClicked, Backpack @event)
				: base(@event)
			{
				this.city = city;
				// Clicking a city badge opens the event dialog, and the given callback is passed
				// on as the dialog's OK action.
				this.onClicked = pack => pack.ShowDialog(onClicked);
				InitOnce = false;
			}

			public Badge(Action<Backpack> onClicked, Action onDoubleTap, Func<bool> onDoubleTapEnabled, Backpack @event)
				: base(@event)
			{
				this.onClicked = onClicked;
				this.onDoubleTap = onDoubleTap;
				this.onDoubleTapEnabled = onDoubleTapEnabled;
				onGlobe = true;
				InitOnce = false;
			}

			/// <summary>
			/// Unlinks any earlier root before loading a new one, so repeated init does not leave a
			/// stale widget behind. The size is pinned to the scene's natural size, and the badge
			/// stays hidden until shown. Double-tap is wired only if the scene carries the
			/// component.
			/// </summary>
			protected override void InitInternal()
			{
				if (Root != null)
				{
					Root.Unlink();
				}

				Root = Node.Load<Widget>(@event.GetScenePath("Badge"));
				Root.MinMaxSize = Root.Size;
				Root.Visible = false;
				timerText = Root["Timer"] as IText;
				icon = new Icon(Root["EventIcon"], @event);

				if (Root.Components.TryGet<DoubleTapBadgeComponent>(out var component))
				{
					component.GetIsEnabled = IsDoubleTapEnabled;
					component.OnDoubleTap += () => onDoubleTap?.Invoke();
				}
			}

			protected override void OnClick() => onClicked(@event);

			/// <summary>
			/// A shown badge hides when the config is disabled or the event is inactive. A city
			/// badge also hides when its city is no longer the event city.
			/// </summary>
			public override bool ShouldHide() => Shown && (
				!@event.Config.Enabled
				|| !@event.IsActiveInGameProgress(@event.GetEventProgress(The.Progress))
				|| (!onGlobe && !@event.IsCityEligibleForBackpack(city)));

			/// <summary>
			/// Showing additionally needs IsAvailableInConfig, which hiding does not check. A globe
			/// badge is suppressed while the config has an exclusive city. A city badge appears
			/// only in the event city.
			/// </summary>
			public override bool ShouldShow() => @event.Config.Enabled
												 && !Shown
												 && @event.IsActiveInGameProgress(@event.GetEventProgress(The.Progress))
												 && @event.IsAvailableInConfig()
												 && (!onGlobe || !@event.IsExclusiveForCity())
												 && (onGlobe || @event.IsCityEligibleForBackpack(city));

			/// <summary>
			/// Refreshes the timer text every frame.
			/// </summary>
			public override void Update(float delta)
			{
				TimeSpan timeLeft = GetTimeLeft();
				timerText.Text = Toolbox.GetFormattedTime(timeLeft, true, false, false);
			}

			public override TimeSpan GetTimeLeft()
			{
				return @event.GetTimeLeft(@event.GetEventProgress(The.Progress));
			}
			
			/// <summary>
			/// Resets the icon when the real stage dropped to 0 while the icon still shows a stage,
			/// and otherwise animates only upward. When the real stage is non-zero but not above
			/// the displayed one, nothing runs and onAnimationFinished is not called.
			/// </summary>
			public void AnimateIcon(Action onAnimationFinished = null)
			{
				int stage = @event.GetStage(@event.GetEventProgress(The.Progress));
				if (stage == 0 && icon.Stage > 0)
				{
					icon.ResetIcon(onAnimationFinished);
					return;
				}

				if (stage > 0 && icon.Stage < stage)
				{
					icon.AnimateStage(stage, onAnimationFinished);
				}
			}

			/// <summary>
			/// Sets the icon for the given streak at once, without animation.
			/// </summary>
			public void SetStageAccordingToStreak(int streak)
			{
				icon.SetStage(@event.GetStage(streak));
			}

			/// <summary>
			/// Enabled only while the badge is shown, not hiding, and has a double-tap handler. The
			/// optional predicate can veto; a missing predicate yields null, which counts as
			/// allowed.
			/// </summary>
			private bool IsDoubleTapEnabled()
			{
				var onDoubleTapEnabled = Shown && !IsHiding && onDoubleTap != null;
				var isEnabled = this.onDoubleTapEnabled?.Invoke();
				return onDoubleTapEnabled && isEnabled != false;
			}
		}

		/// <summary>
		/// Describes one event setup. The thresholds and the three reward lists are looked up per
		/// city difficulty, and IsAvailableInConfig expects three thresholds and non-empty rewards.
		/// </summary>
		protected abstract class BackpackConfig
		{
			public abstract bool Enabled { get; }
			public abstract UnlockRange UnlockRange { get; }
			public abstract int MinLevelsCompleted { get; }
			public abstract bool EnabledOnNonProgressionLevels { get; }
			/// <summary>
			/// Taken from the global config by default; a subclass may force it.
			/// </summary>
			public virtual bool CityDifficultiesEnabled => The.Config.BackpackCityDifficultiesEnabled;
			public abstract City? ExclusiveCity { get; }

			public abstract string ProgressBarAnimation { get; }
			public abstract int[] GetThresholds(CityDifficulty difficulty);
			public abstract List<SpawnableBonus> GetStage1Reward(CityDifficulty difficulty);
			public abstract List<SpawnableBonus> GetStage2Reward(CityDifficulty difficulty);
			public abstract List<SpawnableBonus> GetStage3Reward(CityDifficulty difficulty);
		}

		protected class DefaultConfig : BackpackConfig
		{
			public static readonly DefaultConfig Instance = new DefaultConfig();
			public override bool Enabled => The.Config.BackpackEnabled;
			public override UnlockRange UnlockRange => The.Config.BackpackUnlockRange;
			public override int MinLevelsCompleted => The.Config.BackpackMinLevelsCompleted;
			public override bool EnabledOnNonProgressionLevels => The.Config.BackpackEnabledOnNonProgressionLevels;
			public override string ProgressBarAnimation => The.Config.BackpackProgressBarAnimation;
			public override City? ExclusiveCity => null;
			/// <summary>
			/// With difficulties off, the flat list is always used. With them on, each known
			/// difficulty has its own list, and any other value falls back to the flat list. The
			/// reward getters below follow the same scheme.
			/// </summary>
			public override int[] GetThresholds(CityDifficulty difficulty)
			{
				if (!CityDifficultiesEnabled)
				{
					return The.Config.BackpackThresholds;
				}

				return difficulty switch
				{
					CityDifficulty.Easy => The.Config.BackpackThresholdsEasy,
					CityDifficulty.Medium => The.Config.BackpackThresholdsMedium,
					CityDifficulty.Hard => The.Config.BackpackThresholdsHard,
					_ => The.Config.BackpackThresholds
				};
			}

			public override List<SpawnableBonus> GetStage1Reward(CityDifficulty difficulty)
			{
				if (!CityDifficultiesEnabled)
				{
					return The.Config.BackpackStage1Reward;
				}

				return difficulty switch
				{
					CityDifficulty.Easy => The.Config.BackpackStage1RewardEasy,
					CityDifficulty.Medium => The.Config.BackpackStage1RewardMedium,
					CityDifficulty.Hard => The.Config.BackpackStage1RewardHard,
					_ => The.Config.BackpackStage1Reward
				};
			}

			public override List<SpawnableBonus> GetStage2Reward(CityDifficulty difficulty)
			{
				if (!CityDifficultiesEnabled)
				{
					return The.Config.BackpackStage2Reward;
				}

				return difficulty switch
				{
					CityDifficulty.Easy => The.Config.BackpackStage2RewardEasy,
					CityDifficulty.Medium => The.Config.BackpackStage2RewardMedium,
					CityDifficulty.Hard => The.Config.BackpackStage2RewardHard,
					_ => The.Config.BackpackStage2Reward
				};
			}

			public override List<SpawnableBonus> GetStage3Reward(CityDifficulty difficulty)
			{
				if (!CityDifficultiesEnabled)
				{
					return The.Config.BackpackStage3Reward;
				}

				return difficulty switch
				{
					CityDifficulty.Easy => The.Config.BackpackStage3RewardEasy,
					CityDifficulty.Medium => The.Config.BackpackStage3RewardMedium,
					CityDifficulty.Hard => The.Config.BackpackStage3RewardHard,
					_ => The.Config.BackpackStage3Reward
				};
			}
		}

		/// <summary>
		/// Identical to the default except it always reports disabled; Disable installs it while
		/// the real config is stashed.
		/// </summary>
		protected class DisabledConfig : DefaultConfig
		{
			public override bool Enabled => false;
		}

		/// <summary>
		/// A cheat config whose window spans one day on each side of the local time, recomputed on
		/// every access. Its thresholds are 1, 3, 5, and every getter builds a new array or list.
		/// </summary>
		private class CommonTestConfig : BackpackConfig
		{
			public static readonly CommonTestConfig Instance = new CommonTestConfig();
			public override UnlockRange UnlockRange => new UnlockRange { Begin = DateTime.Now - TimeSpan.FromDays(1), End = DateTime.Now + TimeSpan.FromDays(1) };
			public override bool Enabled => The.Config.BackpackEnabled;
			public override int MinLevelsCompleted => 12;
			public override bool EnabledOnNonProgressionLevels => The.Config.BackpackEnabledOnNonProgressionLevels;
			public override string ProgressBarAnimation => The.Config.BackpackProgressBarAnimation;
			public override City? ExclusiveCity => null;
			public override int[] GetThresholds(CityDifficulty a) =>
				new[] { 1, 3, 5 };
			public override List<SpawnableBonus> GetStage1Reward(CityDifficulty a) =>
				new List<SpawnableBonus>
				{
					new SpawnableBonus {Amount = 1, Type = SpawnableBonusType.AreaBomb}
				};
			public override List<SpawnableBonus> GetStage2Reward(CityDifficulty a) =>
				new List<SpawnableBonus>
				{
					new SpawnableBonus {Amount = 1, Type = SpawnableBonusType.AreaBomb},
					new SpawnableBonus {Amount = 1, Type = SpawnableBonusType.LineBomb}
				};
			public override List<SpawnableBonus> GetStage3Reward(CityDifficulty a) =>
				new List<SpawnableBonus>
				{
					new SpawnableBonus {Amount = 1, Type = SpawnableBonusType.AreaBomb},
					new SpawnableBonus {Amount = 1, Type = SpawnableBonusType.LineBomb},
					new SpawnableBonus {Amount = 1, Type = SpawnableBonusType.Lightning}
				};
		}

		/// <summary>
		/// A cheat config with difficulties forced on. Easy gives thresholds 2, 5, 7; Medium 1, 4,
		/// 7; Hard 1, 3, 5; and any other difficulty 3, 8, 12. Rewards do not vary.
		/// </summary>
		private class CommonTestConfigDiffered : BackpackConfig
		{
			public static readonly CommonTestConfigDiffered Instance = new CommonTestConfigDiffered();
			public override bool CityDifficultiesEnabled => true;
			public override UnlockRange UnlockRange => new UnlockRange { Begin = DateTime.Now - TimeSpan.FromDays(1), End = DateTime.Now + TimeSpan.FromDays(1) };
			public override bool Enabled => The.Config.BackpackEnabled;
			public override int MinLevelsCompleted => 12;
			public override bool EnabledOnNonProgressionLevels => The.Config.BackpackEnabledOnNonProgressionLevels;
			public override string ProgressBarAnimation => The.Config.BackpackProgressBarAnimation;
			public override City? ExclusiveCity => null;

			public override int[] GetThresholds(CityDifficulty diff) =>
				diff switch
				{
					CityDifficulty.Easy => new[] {2, 5, 7},
					CityDifficulty.Medium => new[] { 1, 4, 7 },
					CityDifficulty.Hard => new[] { 1, 3, 5 },
					_ => new[] { 3, 8, 12 },
				};

			public override List<SpawnableBonus> GetStage1Reward(CityDifficulty a) =>
				new List<SpawnableBonus>
				{
					new SpawnableBonus {Amount = 1, Type = SpawnableBonusType.AreaBomb}
				};
			public override List<SpawnableBonus> GetStage2Reward(CityDifficulty a) =>
				new List<SpawnableBonus>
				{
					new SpawnableBonus {Amount = 1, Type = SpawnableBonusType.AreaBomb},
					new SpawnableBonus {Amount = 1, Type = SpawnableBonusType.LineBomb}
				};
			public override List<SpawnableBonus> GetStage3Reward(CityDifficulty a) =>
				new List<SpawnableBonus>
				{
					new SpawnableBonus {Amount = 1, Type = SpawnableBonusType.AreaBomb},
					new SpawnableBonus {Amount = 1, Type = SpawnableBonusType.LineBomb},
					new SpawnableBonus {Amount = 1, Type = SpawnableBonusType.Lightning}
				};
		}

		/// <summary>
		/// Drives a three-checkpoint progress bar. The constructor draws the state last seen, and
		/// the fill task animates from LastSeenStreak up to Streak stage by stage. LastSeenStreak
		/// is advanced as each stage finishes, then saved.
		/// </summary>
		protected class BackpackProgressBar
		{
			protected Widget progressBar;
			protected BackpackEventProgress progress;
			/// <summary>
			/// Polled before any stage animates. FillStage invokes it directly, so it must be
			/// supplied whenever a fill can run.
			/// </summary>
			protected Func<bool> canAnimateProgress;
			public bool IsAnimationFinished { get; protected set; }
			protected Backpack backpack;
			private Widget salutesGroup;
			/// <summary>
			/// True while an animated counter change waits for its ValueChange marker. Non-animated
			/// updates are skipped during that time unless overrideAnimation is set.
			/// </summary>
			protected bool isAnimatingStreak;

			public BackpackProgressBar(Widget progressBar, BackpackEventProgress progress, Backpack backpack,
				Widget salutesGroup, Func<bool> canAnimateProgress = null)
			{
				this.progressBar = progressBar;
				this.progress = progress;
				this.canAnimateProgress = canAnimateProgress;
				this.backpack = backpack;
				this.salutesGroup = salutesGroup;
				SetupUI();
			}

			public void StartFillAnimation()
			{
				progressBar.Tasks.Add(FillAnimation);
			}

			/// <summary>
			/// Disposes every task running on the bar widget, not only the fill.
			/// </summary>
			public void StopAllTasks()
			{
				foreach (var task in progressBar.Tasks)
				{
					task.Dispose();
				}
			}

			/// <summary>
			/// The fraction of the goal reached, capped at 1: 1 of 2 gives 0.5, and 4 of 3 gives 1.
			/// </summary>
			protected float GetCompleteness(int totalProgress, int goal) =>
				Mathf.Min((float)totalProgress / goal, 1f);

			/// <summary>
			/// Stages fill strictly in order, and each may move LastSeenStreak forward. At the end
			/// the value is set to Streak, the counter is redrawn and the progress is saved.
			/// </summary>
			private IEnumerator<object> FillAnimation()
			{
				progressBar["Value"].Text = progress.LastSeenStreak.ToString();
				for (int i = 0; i < StageCount; i++)
				{
					yield return FillStage(i);
				}

				progress.LastSeenStreak = progress.Streak;
				ChangeStreakValue(progress.LastSeenStreak, false);
				The.ApplicationData.Save();
				IsAnimationFinished = true;
			}

			/// <summary>
			/// Animated changes play Start and set the text at the ValueChange marker. Direct
			/// changes apply at once unless an animated one is pending.
			/// </summary>
			protected void ChangeStreakValue(int value, bool animate, bool overrideAnimation = false)
			{
				var currentStreak = progressBar["CurrentStreak"];
				if (animate)
				{
					isAnimatingStreak = true;
					currentStreak.RunAnimation("Start");
					currentStreak.DefaultAnimation.Markers["ValueChange"].CustomAction = () => {
						currentStreak["Value"].Text = value.ToString();
						isAnimatingStreak = false;
					};
				}
				else if(!isAnimatingStreak || overrideAnimation)
				{
					currentStreak["Value"].Text = value.ToString();
				}
			}

			/// <summary>
			/// Fill speed in progress units per second. It is 2 until t reaches 0.5, then blends
			/// over the next 0.5 of t down to 0.6. At t = 0.75 the blend factor is 0.25 / 0.5 =
			/// 0.5, which gives a speed of 1.3.
			/// </summary>
			protected virtual float initialSpeed => 2f;
			protected virtual float slowSpeed => 0.6f;
			protected virtual float speedTransitionTime => 0.5f;
			protected virtual float slowingDownStartTime => 0.5f;

			/// <summary>
			/// A stage spans from the previous threshold (0 for the first) to its own threshold.
			/// With thresholds 1, 3, 5, LastSeenStreak 2 and Streak 4, three things happen. Stage 0
			/// ends at 1, which is at or below 2, so it is drawn full. Stage 1 animates from 0.5 to
			/// 1, completes, and sets LastSeenStreak to 3. Stage 2 animates from 0 to 0.5 and sets
			/// LastSeenStreak to 4.
			/// </summary>
			private IEnumerator<object> FillStage(int stage)
			{
				float t = 0;
				bool finished = false;
				var stageStartPoints = stage == 0 ? 0 : backpack.Config.GetThresholds(progress.CityDifficulty)[stage - 1];
				// A stage whose start is not yet reached is left untouched.
				if (progress.Streak < stageStartPoints)
				{
					yield break;
				}

				var stageEndPoints = backpack.Config.GetThresholds(progress.CityDifficulty)[stage];
				// A stage already seen in full is drawn complete without animation.
				if (stageEndPoints <= progress.LastSeenStreak)
				{
					progressBar.SetProgressBar($"Stage{stage}", $"Stage{stage + 1}", 1);
					yield break;
				}
				
				var completenessBefore = GetCompleteness(progress.LastSeenStreak - stageStartPoints, stageEndPoints - stageStartPoints);
				if (completenessBefore == 1)
				{
					yield break;
				}
				var completenessNew = GetCompleteness(progress.Streak - stageStartPoints, stageEndPoints - stageStartPoints);
				
				// The bar's timeline is split by Stage markers; completeness within this stage
				// maps linearly to the time between this stage's marker and the next.
				var markerMinTime = progressBar.DefaultAnimation.Markers[$"Stage{stage}"].Time;
				var markerMaxTime = progressBar.DefaultAnimation.Markers[$"Stage{stage + 1}"].Time;

				// With nothing new to show, the bar is set at its final fill for this stage.
				if (progress.LastSeenStreak == progress.Streak)
				{
					progressBar.SetProgressBar($"Stage{stage}", $"Stage{stage + 1}", completenessNew);
					yield break;
				}
				
				progressBar.SetProgressBar($"Stage{stage}", $"Stage{stage + 1}", completenessBefore);
				// Waits until the owning dialog allows animation, which BackpackDialog grants once
				// its show wait finishes.
				while (!canAnimateProgress())
				{
					yield return null;
				}

				while (!finished)
				{
					var speed = Mathf.Lerp(
						Mathf.Clamp(t - slowingDownStartTime, 0, speedTransitionTime) / speedTransitionTime,
						initialSpeed,
						slowSpeed);
					t += Task.Current.Delta * speed;
					if (t > 1)
					{
						t = 1;
						finished = true;
					}

					// If another path makes LastSeenStreak equal Streak mid-fill, t jumps to 1 so
					// the bar snaps to its end.
					if (progress.LastSeenStreak == progress.Streak)
					{
						t = 1;
					}

					var completeness = Mathf.Lerp(t, completenessBefore, completenessNew);
					var time = Toolbox.Lerp(completeness, markerMinTime, markerMaxTime);
					progressBar.DefaultAnimation.Time = time;
					// Converts the fill back into a streak number for the counter. With start 1,
					// end 3 and completeness 0.75, the value is (int)(2 x 0.75) + 1 = 2.
					int points = (int) ((stageEndPoints - stageStartPoints) * (completeness)) + stageStartPoints;
					if (!finished) // do not change at the very end
					{
						ChangeStreakValue(points, false);
					}

					yield return null;
				}

				// When the stage threshold is reached, the counter shows the threshold and the
				// checkpoint's completion plays. Only then does LastSeenStreak move to the
				// threshold, so the next stage fills from there. Otherwise the counter animates to
				// Streak.
				if (progress.Streak >= stageEndPoints)
				{
					ChangeStreakValue(stageEndPoints, false);
					yield return OnStageCompletedTask(stage);
					progress.LastSeenStreak = stageEndPoints;
				}
				else
				{
					ChangeStreakValue(progress.Streak, true);
					progress.LastSeenStreak = progress.Streak;
				}
			}

			/// <summary>
			/// Draws the state last seen. lastStage comes from LastSeenStreak and currentStage from
			/// Streak. With thresholds 1, 3, 5, LastSeenStreak 2 and Streak 4, lastStage is 1,
			/// currentStage is 2, and an unseen stage is pending. In that case checkpoint 1 gets
			/// HiddenSelection and checkpoint 2 gets ShownSelection with active bonuses.
			/// </summary>
			protected void SetupUI()
			{
				var backpack = this.backpack;
				var lastStage = backpack.GetLastSeenStage(progress);
				var currentStage = backpack.GetStage(progress);
				var isActiveCheckPointNotCompleted = currentStage > lastStage;
				// With no unseen stage, the last reached checkpoint is shown in its end state.
				if (lastStage > 0 && !isActiveCheckPointNotCompleted)
				{
					progressBar[$"CheckPoint{lastStage}Group"].RunAnimation("End");
				}

				progressBar["CurrentStreak"]["Value"].Text = progress.LastSeenStreak.ToString();

				var bonusTemplate = Node.Load<Widget>("Shell/Events/Backpack/BonusTemplate");
				var thresholds = backpack.GetThresholds();

				for (int stage = 0; stage < StageCount; stage++)
				{
					var checkPoint = progressBar[$"CheckPoint{stage + 1}Group"];
					var backpackStage = stage + 1;
					var bonuses = backpack.GetBonusesSplitedByOne(backpackStage);
					checkPoint["StageGroup"]
						.RunAnimation($"{"Boosts"}{"0"}{bonuses.Count}");
					checkPoint["ThresholdText"].Text = $"{thresholds[stage]}";

					// Selects which checkpoints draw their bonuses as active. Without an unseen
					// stage, it is the last seen checkpoint and the one after it. With an unseen
					// stage, it is the checkpoint for the current stage.
					var isActiveSelectionNeeded =
						(!isActiveCheckPointNotCompleted && (stage == lastStage || stage == lastStage - 1))
						|| (isActiveCheckPointNotCompleted && stage == currentStage - 1);
					for (int i = 0; i < bonuses.Count; i++)
					{
						var bonusTemplate2 = bonusTemplate.DeepCloneFast();
						bonusTemplate2.Id = "Booster";
						checkPoint[$"Boost0{i + 1}"].AddNode(bonusTemplate2);
						backpack.SetupBonus(bonusTemplate2, bonuses[i], isActiveSelectionNeeded);
					}

					if (stage < currentStage - 1)
					{
						checkPoint.RunAnimation("HiddenSelection");
					}
					else if (stage == lastStage - 1)
					{
						checkPoint.RunAnimation("CheckSelection");
					}
					else if (isActiveSelectionNeeded)
					{
						checkPoint.RunAnimation("ShownSelection");
					}
				}
			}

			/// <summary>
			/// Plays the completed checkpoint. Its Promotion marker fires the salutes, using
			/// Promotion2 for the last stage and Promotion1 otherwise. After a 0.7 s pause, the
			/// next checkpoint and its bonuses are highlighted, but only when Streak stopped inside
			/// that next stage and it exists. If Streak passed the next threshold too, the
			/// following FillStage call completes it instead.
			/// </summary>
			protected IEnumerator<object> OnStageCompletedTask(int stage)
			{
				int currentStage = backpack.GetStage(progress);
				progressBar["CurrentStreak"].RunAnimation("StartValueChange");
				var checkPoint = progressBar[$"CheckPoint{stage + 1}Group"];
				var promotionMarker = checkPoint.DefaultAnimation.Markers["Promotion"];
				promotionMarker.CustomAction += () => {
					if (stage == 2)
					{
						salutesGroup.RunAnimation("Promotion2");
					}
					else
					{
						salutesGroup.RunAnimation("Promotion1");
					}
				};
				yield return checkPoint.RunAnimation("Start");
				yield return 0.7f;

				if (currentStage == stage + 1 && stage < StageCount - 1)
				{
					var nextCheckPoint = progressBar[$"CheckPoint{stage + 2}Group"];
					var bonusActiveMarker = nextCheckPoint.DefaultAnimation.Markers["BonusActive"];
					bonusActiveMarker.CustomAction += () => AnimateBonuses(stage + 1, "Start");
					yield return nextCheckPoint.RunAnimation("ShowSelection");
				}
			}

			/// <summary>
			/// Booster is the Id SetupUI gives each bonus clone, which lets them be found here.
			/// </summary>
			private void AnimateBonuses(int stage, string animation)
			{
				foreach (var bonus in progressBar[$"CheckPoint{stage + 1}Group"]["StageGroup"].Nodes)
				{
					if (bonus.AsWidget.TryFind<Widget>("Booster", out var b))
					{
						b.RunAnimation(animation);
					}
				}
			}
		}

		/// <summary>
		/// Shows the event's progress bar with OK and Cancel, either after a win or when opened
		/// from a badge, and closes itself when the event time runs out.
		/// </summary>
		public class BackpackDialog : Dialog
		{
			protected BackpackEventProgress progress;
			private BackpackProgressBar progressBar;
			protected Action<Backpack> onOkClicked;
			protected Backpack backpack;
			private Widget progressBarWidget;
			private Widget timerText;
			private LockingFrame lockingFrame;
			private bool canAnimateProgress;
			/// <summary>
			/// Off by default; when a subclass turns it on, input stays locked until the fill has
			/// finished.
			/// </summary>
			protected virtual bool ShouldLockInputDuringAnimations => false;
			
			/// <summary>
			/// The UI and controls are set up before the bar. The bar's constructor draws the seen
			/// state, and the fill then waits for canAnimateProgress, which is set once the
			/// dialog's show wait ends.
			/// </summary>
			public BackpackDialog(BackpackEventProgress progress, bool onWinLevel, Action<Backpack> onOkClicked,
				Backpack backpack) :
				base(backpack.GetScenePath("BackpackDialog"))
			{
				this.progress = progress;
				this.onOkClicked = onOkClicked;
				this.backpack = backpack;
				timerText = Root["TimeLeftToGet"];
				Root.Updated += Update;

				SetupUI(onWinLevel);
				SetupControl(onWinLevel);
				progressBarWidget = GetProgressBarWidget();
				progressBar = CreateProgressBar(progressBarWidget, progress, backpack);
				progressBar.StartFillAnimation();
				if (ShouldLockInputDuringAnimations)
				{
					Root.Tasks.Add(WatchProgressBarTask);
				}
				Root.Tasks.Add(WaitShowAnimation);
			}

			private BackpackProgressBar CreateProgressBar(Widget progressBarWidget, BackpackEventProgress progress, Backpack backpack)
			{
				return new BackpackProgressBar(
					progressBarWidget,
					progress,
					backpack,
					Root["SalutesGroup"],
					CanAnimateProgress);
			}

			protected Widget GetProgressBarWidget()
			{
				return Root["ProgressBar"];
			}

			/// <summary>
			/// After a win, the shade is hidden and the description for the reached stage is shown.
			/// The 1-to-3 guard matters because GetStateDescriptionForStage throws for any other
			/// stage.
			/// </summary>
			protected void SetupUI(bool onWinLevel)
			{
				if (onWinLevel)
				{
					Root["Shade"].Visible = false;
					var stage = backpack.GetStage(progress);
					if (stage > 0 && stage <= 3)
					{
						Root["Description"].Text = backpack.GetStateDescriptionForStage(stage);
					}
				}
			}

			protected void SetupControl(bool onWinLevel)
			{
				// The IsClosed check keeps a repeated tap from running this twice. OK stops the
				// fill, marks the current streak as seen, saves, and only then calls back and
				// closes.
				Root["BtnOk"].Clicked = () => {
					if (!IsClosed)
					{
						progressBar.StopAllTasks();
						progress.LastSeenStreak = progress.Streak;
						The.ApplicationData.Save();
						onOkClicked?.Invoke(backpack);
						Close();
					}
				};
				// After a win, OK is the only way out. Elsewhere Cancel just closes; it does not
				// itself set or save LastSeenStreak.
				if (onWinLevel)
				{
					Root["BtnCancel"].Visible = false;
				}
				else
				{
					Root["BtnCancel"].Clicked = () => { Close(); };
				}
			}

			/// <summary>
			/// Waits on Root, then lets the progress bar start filling.
			/// </summary>
			private IEnumerator<object> WaitShowAnimation()
			{
				yield return Root;
				canAnimateProgress = true;
			}

			protected bool CanAnimateProgress()
			{
				return canAnimateProgress;
			}

			/// <summary>
			/// Keeps the world locked until the bar reports it has finished, then hides the skip
			/// button; the lock is released when the using block ends.
			/// </summary>
			private IEnumerator<object> WatchProgressBarTask()
			{
				using (lockingFrame = new LockingFrame(The.World))
				{
					while (!progressBar.IsAnimationFinished)
					{
						yield return null;
					}

					Root["BtnSkip"].Visible = false;
				}
			}

			/// <summary>
			/// Runs every frame. It shows the remaining time and closes the dialog once no time is
			/// left.
			/// </summary>
			private void Update(float delta)
			{
				if (timerText != null)
				{
					var timeLeft = backpack.GetTimeLeft(progress);
					if (timeLeft.TotalSeconds > 0)
					{
						timerText.Text = Toolbox.GetFormattedTime(timeLeft, true, false, false);
					}
					else
					{
						Close();
					}
				}
			}

			/// <summary>
			/// Stops every task on the bar and refills from the current LastSeenStreak to the
			/// possibly changed Streak.
			/// </summary>
			public void ApplyCheatChanges()
			{
				progressBar.StopAllTasks();
				progressBar.StartFillAnimation();
			}
		}

		/// <summary>
		/// A timed dialog shown instead of the progress dialog. Once time is up it closes only when
		/// its root has no running tasks.
		/// </summary>
		private class NextCityDialog : Dialog
		{
			private BackpackEventProgress progress;
			private Widget timerText;
			private Backpack backpack;

			public NextCityDialog(BackpackEventProgress progress, Backpack backpack) :
				base("Shell/Events/Backpack/NextCityDialog")
			{
				this.progress = progress;
				this.backpack = backpack;

				timerText = Root["TimeLeftToGet"];
				Root.Updated += Update;
				Root["BtnOk"].Clicked = () => Close();
			}

			private void Update(float delta)
			{
				if (timerText != null)
				{
					var timeLeft = backpack.GetTimeLeft(progress);
					if (timeLeft.TotalSeconds > 0)
					{
						timerText.Text = Toolbox.GetFormattedTime(timeLeft, true, false, false);
					}
					else if(Root.Tasks.Count == 0)
					{
						Close();
					}
				}
			}
		}
		
		/// <summary>
		/// Swaps in the skin's icon scene before building the Icon, so the Icon binds to the
		/// reloaded widgets.
		/// </summary>
		public Icon SetupIcon(Widget iconWidget)
		{
			TryReplaceIconScene(iconWidget);
			return new Icon(iconWidget, this);
		}

		protected void TryReplaceIconScene(Widget iconWidget)
		{
			var path = GetScenePath("EventIcon");
			iconWidget.ContentsPath = path;
			iconWidget.LoadExternalScenes();
		}

		public void SetupIconWithStreak(Widget streakWidget, GameProgress progress)
		{
			streakWidget.Visible = true;
			SetupIcon(streakWidget["Icon"]);
			streakWidget["StreakCount"].Text = GetEventProgress(progress).Streak.ToString();
		}
		

		/// <summary>
		/// The animation name is the bonus count clamped to 1 to 3. Zero bonuses play 1 with no
		/// items set, and five bonuses play 3 with only the first three items set.
		/// </summary>
		public void SetupExitConfirmationIcon(Widget placeholder, int stage)
		{
			var itemTemplate = Node.Load<Widget>(GetPathForExitConfirmationTemplate());
			placeholder.PushNode(itemTemplate);
			itemTemplate.Position = placeholder.Size / 2;

			var bonuses = GetBonusesSplitedByOne(stage);
			var animationCount = Math.Min(Math.Max(bonuses.Count, 1), 3);
			itemTemplate.RunAnimation($"{animationCount}");
			for (int i = 0; i < animationCount && i  < bonuses.Count; i++)
			{
				itemTemplate[$"Item{i + 1}"].RunAnimation(bonuses[i].Type.GetAnimationName());
			}
		}

		public string GetPathForBackpackBoardScene()
		{
			return GetScenePath("BackpackBoard");
		}

		private string GetPathForExitConfirmationTemplate()
		{
			return GetScenePath("ResIcon");
		}

		protected string GetBonusTemplatePath()
		{
			return "Shell/Events/Backpack/BonusTemplate";
		}

		public virtual Match.Badge GetBackpackBadge(BadgeManager badgeManager)
		{
			return badgeManager.GetFirstBadgeOfType<Badge>();
		}

		public virtual void SetupBackpackGoal(Goal mapGoal)
		{
			mapGoal.Slot.RunAnimation("Def");
		}

		public virtual void SetupExitConfirmationText(Widget text)
		{
			
		}

		/// <summary>
		/// Only stages 1 to 3 have a description; any other value throws.
		/// </summary>
		protected virtual string GetStateDescriptionForStage(int stage)
		{
			switch (stage)
			{
				case 1:
					return ("[19755]You got the first backpack! Now you will start new levels with a {0}!!")
						.Localize(GetBonusesString(stage));
				case 2:
					return ("[19756]This backpack will provide you with {0} in the new levels!")
						.Localize(GetBonusesString(stage));
				case 3:
					return ("[19757]You will start new levels with a {0}!")
						.Localize(GetBonusesString(stage));
				default:
					throw new ArgumentOutOfRangeException(nameof(stage));
			}
		}

		public Widget GetStartLevelInfoIcon(StartLevelDialogData data)
		{
			var startLevelInfo = Node.Load<Widget>(GetFolderPath() + "/StartLevelBadge");

			var iconWidget = startLevelInfo["EventIcon"];
			SetupIcon(iconWidget);
			iconWidget.RunAnimation("StartLevel");
			
			return startLevelInfo;
		}
		
		/// <summary>
		/// Each supported bonus type maps to a localizable name, and any other type throws. The
		/// stage is passed on for subclasses that word it per stage.
		/// </summary>
		private string GetBonusDescription(SpawnableBonusType type, int stage)
		{
			switch (type)
			{
				case SpawnableBonusType.AreaBomb: return GetLocalizedBonusDescription("[19760]AreaBomb", stage);
				case SpawnableBonusType.Kite: return GetLocalizedBonusDescription("[19763]Kite", stage);
				case SpawnableBonusType.Lightning: return GetLocalizedBonusDescription("[19762]Lightning", stage);
				case SpawnableBonusType.LineBomb: return GetLocalizedBonusDescription("[19761]LineBomb", stage);
				case SpawnableBonusType.Moves: return GetLocalizedBonusDescription("[19764]Moves", stage);
				case SpawnableBonusType.Plasmaball: return GetLocalizedBonusDescription("[19765]Plasmaball", stage);
				default: throw new ArgumentOutOfRangeException(nameof(type));
			}
		}

		protected virtual string GetLocalizedBonusDescription(string text, int stage)
		{
			return text.Localize();
		}

		/// <summary>
		/// Builds a readable list of the stage's bonus names. One bonus gives "A", two give "A and
		/// B", and three give "A, B and C". The "and" word is localized, and an empty list gives an
		/// empty string.
		/// </summary>
		protected string GetBonusesString(int stageNumber)
		{
			var bonuses = GetBonuses(stageNumber);
			string result = "";

			if (bonuses.Count == 1)
			{
				result = GetBonusDescription(bonuses.First().Type, stageNumber);
			}
			else
			{
				for (int i = 0; i < bonuses.Count; i++)
				{
					if (i == 0)
					{
						result += GetBonusDescription(bonuses[i].Type, stageNumber);
					}
					else
					{
						result += (i == bonuses.Count - 1 ? " " + "[19773]and".Localize() : ",") + " "
								  + GetBonusDescription(bonuses[i].Type, stageNumber);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Shows the dialog only while the event is active, and finishes when the dialog is gone.
		/// </summary>
		public IEnumerator<object> ShowBackpackNextCityDialog(GameProgress progress)
		{
			var eventProgress = GetEventProgress(progress);
			if (IsActiveInGameProgress(eventProgress))
			{
				var dialog = new NextCityDialog(eventProgress, this);
				yield return dialog.WaitForDisappear();
			}
		}
		
		/// <summary>
		/// Checks every half second and hides the bullet's backpack group, then stops, once the
		/// config is disabled or the event is inactive.
		/// </summary>
		public IEnumerator<object> BackpackEndedWatchdog(Widget bullet)
		{
			while (true)
			{
				if(Config.Enabled == false || !IsActiveInGameProgress(GetEventProgress(The.Progress)))
				{
					bullet["FbAvatar"]["BackpackGroup"].Visible = false;
					yield break;
				}

				yield return 0.5f;
			}
		}

		/// <summary>
		/// Runs for the event city while fewer than three stages have been seen. It hides the win
		/// screen, counts the win without any reset, and queues the dialog. The result tells the
		/// caller whether this path took over the win screen.
		/// </summary>
		public bool TrySetupBackpackAtWinLevel(GameProgress progress, City city, Widget root, Action<Backpack> onClose)
		{
			var eventProgress = GetEventProgress(progress);
			if (IsCityEligibleForBackpack(city)
				&& GetLastSeenStage(eventProgress) < 3)
			{
				root["Win"].Visible = false;

				OnLevelCompleted(true, false);

				root.Tasks.Add(ShowBackpackDialogOnWinLevel(eventProgress, root, onClose));
				return true;
			}

			return false;
		}


		/// <summary>
		/// Waits 0.4 s, shows the dialog in after-win mode, and after it disappears restores the
		/// win screen and plays its sound.
		/// </summary>
		private IEnumerator<object> ShowBackpackDialogOnWinLevel(BackpackEventProgress progress,
			Widget root,
			Action<Backpack> onClose)
		{
			yield return 0.4f;

			var dialog = new BackpackDialog(progress, true, onClose, this);

			yield return dialog.WaitForDisappear();
			root["Win"].Visible = true;
			The.SoundManager.PlaySound("Win", null, 0f, 50);
		}

		/// <summary>
		/// A disabled config stops here, before the event city is chosen. Expired progress is
		/// reported as ended and discarded, and a new event may then start in the same call if the
		/// config is still available. Live progress gets the current window. A level still flagged
		/// as started is treated as lost and zeroes both streaks.
		/// </summary>
		public override IEnumerator<object> Init()
		{
			var progress = The.Progress;
			if (!Config.Enabled)
				yield break;
			backpackCity = GetExclusiveCity() ?? progress.GetCurrentCity();

			var eventProgress = progress.BackpackEventProgress;
			if (eventProgress != null)
			{
				if (GetTimeLeft(eventProgress).TotalSeconds <= 0)
				{
					DataTracking.FireEvent("meta", "backpack_event", "", "end", 0,
						new DataTracking.StandardStats(),
						new DataTracking.LocationStats(backpackCity),
						new DataTracking.UserStats(),
						new DataTracking.BalanceStats(backpackCity),
						new DataTracking.FlagStats(),
						new DataTracking.ABTestStats(),
						new DataTracking.EventStats(The.EventManager.Backpack));
					eventProgress = null;
					progress.BackpackEventProgress = null;
				}
				else
				{
					// Sync unlock range in case test config disabled/ enabled in runtime
					eventProgress.UnlockRange = UnlockRange;
					if (eventProgress.LevelStarted)
					{
						eventProgress.LevelStarted = false;
						eventProgress.Streak = 0;
						eventProgress.LastSeenStreak = 0;
					}
				}
			}

			// A new event needs several things: no progress, an available config for the city's
			// difficulty, enough completed levels, and no block. It is also skipped when the
			// city's level count equals its count without branches, or when a time trial is active
			// there and may not coexist.
			if ((eventProgress == null)
				&& IsAvailableInConfig(The.Config.GetCityDifficulty(backpackCity))
				&& progress.TotalLevelsCompletedInFlow >= Config.MinLevelsCompleted
				&& !IsBlocked())
			{
				if (backpackCity.CalcNumberOfLevelsWithoutBranches() == backpackCity.Data(progress).Levels.Count)
					yield break;

				var timeTrialEvent = The.EventManager.TimeTrialEvent;
				if (timeTrialEvent.IsActiveAt(backpackCity) && !timeTrialEvent.Config.CoexistWithBackPack)
					yield break;

				// A new event starts from zero and stores the city's difficulty, which all later
				// threshold and reward lookups use.
				eventProgress = new BackpackEventProgress
				{
					UnlockRange = UnlockRange,
					Streak = 0,
					LastSeenStreak = 0,
					PopupProgress = new PopupProgress(),
					CityDifficulty = The.Config.GetCityDifficulty(backpackCity)
				};
				progress.BackpackEventProgress = eventProgress;
				DataTracking.FireEvent("meta", "backpack_event", "", "start", 0,
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats(backpackCity),
					new DataTracking.UserStats(),
					new DataTracking.BalanceStats(backpackCity),
					new DataTracking.FlagStats(),
					new DataTracking.ABTestStats(),
					new DataTracking.EventStats());
			}

			// Attaching the bundle makes IsAssetsAvailable true when it is installed.
			if (eventProgress != null && DLCBundles.Backpack.Installed)
			{
				DLCBundles.Backpack.Attach();
			}
		}

		/// <summary>
		/// Uses a new instance rather than the shared Instance; both behave the same.
		/// </summary>
		public void SwapToTestConfig()
		{
			Config = new CommonTestConfig();
		}

		/// <summary>
		/// The stage is clamped to the range 1 to the threshold count, and the streak is set to
		/// that stage's threshold. With thresholds 1, 3, 5, asking for stage 5 gives stage 3 and a
		/// streak of 5.
		/// </summary>
		public void CheatChangeStage(BackpackEventProgress progress, int stage)
		{
			var thresholds = Config.GetThresholds(progress.CityDifficulty);
			stage = Mathf.Clamp(stage, 1, thresholds.Length);
			progress.Streak = thresholds[stage - 1];
		}

		public bool AnyThresholds()
		{
			var progress = GetEventProgress(The.Progress);
			return Config.GetThresholds(progress.CityDifficulty) != null
				   && Config.GetThresholds(progress.CityDifficulty).Length != 0;
		}

		protected int[] GetThresholds()
		{
			var progress = GetEventProgress(The.Progress);
			return Config.GetThresholds(progress.CityDifficulty);
		}

		public override string DataTrackingName => "backpack_event";

		/// <summary>
		/// Dates are written as yyyy-MM-dd. secondsleft becomes negative after the end. The goal
		/// fields are filled from the thresholds of The.EventManager.Backpack, and any threshold
		/// beyond the third raises a QA alert instead of being written.
		/// </summary>
		public override void PopulateEventData(Match.Analytics.StatisticsSchema.Data.EventData.Event data)
		{
			var time = TimeServer.GetTime();
			var eventProgress = The.Progress.BackpackEventProgress;
			var dataProgress = new Match.Analytics.StatisticsSchema.Data.EventData.Event.Backpack_event
			{
				start = eventProgress.UnlockRange.Begin.ToString("yyyy-MM-dd"),
				end = eventProgress.UnlockRange.End.ToString("yyyy-MM-dd"),
				streak = eventProgress.Streak,
				secondsleft = (float) (eventProgress.UnlockRange.End - time).TotalSeconds
			};
			
			var thresholds = The.EventManager.Backpack.GetThresholds();
			if (thresholds != null)
			{
				for (int i = 0; i < thresholds.Length; i++)
				{
					switch (i)
					{
						case 0: dataProgress.goal_1 = thresholds[i]; break;
						case 1: dataProgress.goal_2 = thresholds[i]; break;
						case 2: dataProgress.goal_3 = thresholds[i]; break;
						default: 
							Toolbox.QAAlert(new Analytics.SchemaFieldException($"Unknown backpack goal index {i}"));
							break;
					}
				}
			}

			data.backpack_event = dataProgress;
		}
		
		/// <summary>
		/// Event cities use their own exclusive instance; every other city shares the main one.
		/// </summary>
		public static Backpack GetSuitableBackpack(City city)
		{
			if (city.IsEventCity())
			{
				return EventManager.Instance.CityExclusiveBackpacks[city];
			}

			return EventManager.Instance.Backpack;
		}

		/// <summary>
		/// Base folder for every skinned scene; a subclass can point it elsewhere.
		/// </summary>
		protected virtual string GetScenePath(string sceneName)
		{
			return "Shell/Events/Backpack/" + sceneName;
		}

		/// <summary>
		/// A promo popup offering the event. It is shown only under the conditions below and
		/// remembers a hide-reminder choice for the rest of the event.
		/// </summary>
		public class BackpackPopup : EventPopup<Backpack>
		{
			private Action onAccept;

			public BackpackPopup(Action onAccept, Backpack backpack) : base(backpack)
			{
				this.onAccept = onAccept;
			}

			public override PopupProgress GetPopupProgress()
			{
				return The.Progress.BackpackEventProgress?.PopupProgress;
			}

			/// <summary>
			/// Also returns false when OmissionDate falls inside the current event range, meaning
			/// the player asked to hide reminders during this event. Exclusive-city configs never
			/// show the popup.
			/// </summary>
			public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
			{
				if(@event.Config.Enabled == false) return false;
				if(CheckGuardians(promoConfigEnabled, now, ignoreGuardians) == false) return false;
				var progress = The.Progress.BackpackEventProgress;
				if (progress == null)
					return false;
				if (!@event.IsActiveInGameProgress(progress))
					return false;
				if (progress.UnlockRange.IsEffective(progress.PopupProgress.OmissionDate))
					return false;
				if (@event.IsExclusiveForCity())
					return false;
				return true;
			}

			/// <summary>
			/// Ticking the reminder box stores now as OmissionDate, which suppresses the popup
			/// until the range ends. Accepting runs onAccept.
			/// </summary>
			public override IEnumerator<object> ShowTask()
			{
				var promoDialog = new BackpackPromoDialog(
					The.Progress.BackpackEventProgress,
					(accepted, remainder) =>
					{
						if (remainder)
						{
							GetPopupProgress().OmissionDate = TimeServer.GetTime();
						}

						if (accepted)
						{
							onAccept.SafeInvoke();
						}
					});

				yield return promoDialog.WaitForDisappear();
			}
		}

		public class BackpackPromoDialog : Dialog
		{
			public delegate void CloseHandler(bool accepted, bool hideRemainder);

			private CloseHandler onClose;
			private bool closing;
			private bool hideRemainder;

			/// <summary>
			/// closing guards every path, so onClose runs at most once and nothing reacts after
			/// closing starts.
			/// </summary>
			public BackpackPromoDialog(BackpackEventProgress progress, CloseHandler onClose) : base(
				"Shell/Events/Backpack/PromoDialog")
			{
				this.onClose = onClose;
				
				Root["BtnClose"].Clicked = () => { Close(false); };
				Root["BtnOk"].Clicked = () => { Close(true); };

				var content = Root["Content"];

				var hideReminder = Root["HideReminderCheckGroup"];
				hideReminder.Visible = true;
				var check = hideReminder["Check"];
				// Toggles are ignored while closing or while the check animation is running, which
				// keeps the flag and the picture in step.
				hideReminder["BtnCheck"].Clicked = () => {
					if (closing || check.DefaultAnimation.IsRunning) return;
					hideRemainder = !hideRemainder;
					check.RunAnimation(hideRemainder ? "Check" : "Uncheck");
				};
				
				Root["Sam"].TryRunAnimation("Joy");
				// When progress is loaded, the dialog closes without calling onClose; Close
				// removes this handler.
				The.SocialManager.ProgressLoaded += ProgressLoaded;
			}

			private void ProgressLoaded(bool manual)
			{
				if (closing)
				{
					return;
				}

				Close();
			}

			public override void Close()
			{
				closing = true;
				The.SocialManager.ProgressLoaded -= ProgressLoaded;
				base.Close();
			}

			/// <summary>
			/// Reports the choice and the reminder flag once, then closes.
			/// </summary>
			public void Close(bool accepted)
			{
				if (closing)
				{
					return;
				}

				onClose?.Invoke(accepted, hideRemainder);

				closing = true;
				Close();
			}

			/// <summary>
			/// The back button counts as declining.
			/// </summary>
			protected override bool HandleAndroidBackButton()
			{
				Close(false);
				return true;
			}
		}

		/// <summary>
		/// The base event never asks for this tutorial; a subclass can override it.
		/// </summary>
		public virtual bool ShouldShowStartLevelTutorial(GameProgress progress)
		{
			return false;
		}
		
		/// <summary>
		/// The date is recorded and saved before the tutorial appears, so it counts as shown even
		/// if it is left unfinished.
		/// </summary>
		public IEnumerator<object> ShowStartLevelTutorial(Widget backpackWidget, City city, GameProgress progress)
		{
			GetEventProgress(progress).BackpackStartLevelTutorialShownDate = TimeServer.GetTime();
			The.ApplicationData.Save();

			TutorialInfo tutorialInfo = new TutorialInfo
			{
				Accent = TutorialAccent.Circle,
				SamAnimation = TravelMatch.Types.Sam.SamAnimation.Joy,
				CloseMode = TutorialCloseMode.TapAnywhere,
				UpdateHighlightEveryFrame = true,
				CalcTargetPoint = () => backpackWidget.CalcCenterInSpaceOf(The.World),
				Text = "[22936]You started your win streak! Kepp it up as long as you can to start levels with extra boosts!",
			};

			var tutorial = new TutorialScene(tutorialInfo, Layer.DialogTutorial, city);
			tutorial.ReloadFrame();

			while (!tutorial.Closed)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Needs an available, active event whose map-tutorial date lies outside the config's
		/// current range, which allows one showing per event range. After that it depends only on
		/// the city being the event city.
		/// </summary>
		public bool ShouldShowMapTutorials(City city)
		{
			var eventIsOn = GetEventProgress(The.Progress);
			if (IsAvailableInConfig() && IsActiveInGameProgress(eventIsOn)
				&& !UnlockRange.IsEffective(eventIsOn.BackpackMapTutorialShownDate))
			{
				return IsCityEligibleForBackpack(city);
			}

			return false;
		}

		public bool IsActiveOnStartLevelDialog(StartLevelDialogData data)
		{
			return data.BackpackEnabled && IsCityEligibleForBackpack(data.City);
		}
		
		public bool ShouldShowGlobalMapIcon(CityInfo info)
		{
			return IsActiveInCity(info.City, The.Progress);
		}

		public string GetGlobalMapIconName() => "Backpack";

		/// <summary>
		/// The full progress dialog is used when the city has more levels without branches than its
		/// data lists, or when non-progression levels also count. Otherwise the next-city dialog is
		/// shown.
		/// </summary>
		protected virtual Dialog ShowDialog(Action<Backpack> onOkClicked)
		{
			var progress = The.Progress;
			var eventProgress = GetEventProgress(progress);
			if (backpackCity.CalcNumberOfLevelsWithoutBranches() > backpackCity.Data(progress).Levels.Count || !IsBackpackEnabledOnlyOnProgressionLevels())
				return new BackpackDialog(eventProgress, false, onOkClicked, this);

			return new NextCityDialog(eventProgress, this);
		}
	}
}
