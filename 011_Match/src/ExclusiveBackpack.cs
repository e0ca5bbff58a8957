/*
 * A backpack event bound to one city, with progress stored per city in
 * GameProgress.ExclusiveBackpackEventProgressPerCity. Init picks the config: per-city values from
 * The.Config.ExclusiveBackpack when the city has an entry, otherwise DisabledConfig. It then ends
 * expired progress, resets a run with an interrupted level, or starts a new run. Texts, scenes and
 * the map goal label are overridden from a per-city static config file that is loaded lazily and
 * cached. When that file or a value is absent, the base backpack behaviour is used. Cheats and the
 * debug overlay read and edit the same per-city progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using RainbowDash;
using TravelMatch.Types;
using Match.ScreensAndDialogs.Map;
using Match.Tutorial;
using static Lime.StringExtensions;
using Schema = Match.Analytics.StatisticsSchema.Data.EventData;

namespace Match {
	public class ExclusiveBackpack : Backpack {
		public override void AddCheatSection(Menu menu) {
			if(!IsEnabled()) {
				return;
			}
			// The section name includes the city, so each exclusive backpack gets its own cheat
			// section.
			var section = menu.Section($"ExclusiveBackpack_{City}");
			section.Item("Add progress", delegate() {
				var dlg = new TextInputDialog("Progress", new Regex(@"\d+"));
				dlg.Closed += delegate(string contribution) {
					var progress = GetEventProgress(The.Progress);
					// The digits-only regex limits input to a non-negative number, which is added
					// to the streak. An open BackpackDialog is then told to apply the change so it
					// shows the new value.
					progress.Streak += int.Parse(contribution);
					if(Dialog.VisibleDialogs.Where(d => d is BackpackDialog).FirstOrDefault() is BackpackDialog dialog) {
						dialog.ApplyCheatChanges();
					}
				};
			});
			section.Item("Remove progress", delegate() {
				var progress = GetEventProgress(The.Progress);
				progress.Streak = 0;
				progress.LastSeenStreak = 0;
			});
			// The flag is captured when the menu is built. The label and the toggle both use this
			// snapshot, so the item writes the opposite of the value at build time.
			bool enabledOnNonProgressionLevels = Config.EnabledOnNonProgressionLevels;
			section.Item($"{(enabledOnNonProgressionLevels ? "Disable" : "Enable")} on non-progression levels", () => {
				The.Config.ExclusiveBackpack[City].EnabledOnNonProgressionLevels = !enabledOnNonProgressionLevels;
			});
			section.Item($"{(The.Config.ExclusiveBackpackEnabled ? "Disable" : "Enable")} Exclusive Backpack", () => {
				// This global flag is what ExclusiveBackpackConfig.Enabled returns, so toggling it
				// enables or disables every exclusive backpack.
				The.Config.ExclusiveBackpackEnabled = !The.Config.ExclusiveBackpackEnabled;
			});
			section.Item("Reset tutorial", delegate() {
				Tutorial.TutorialType.BackpackNonProgressionCity.Reset();
			});
		}

		protected override void FillDebugOverlay(System.Action<string> writeLine) {
			writeLine($"City : {backpackCity}");
			writeLine($"Enabled : {Config.Enabled}");
			writeLine($"UnlockRange : {UnlockRange}");
			writeLine($"Active : {IsActive()}");
			var progress = GetEventProgress(The.Progress);
			writeLine($"Streak : {progress.Streak}");
			var sb = new System.Text.StringBuilder("Stage 1 rewards : ");
			// Rewards are looked up with the stored difficulty, but ExclusiveBackpackConfig
			// ignores that argument.
			sb.AppendJoin(", ", Config.GetStage1Reward(progress.CityDifficulty));
			writeLine(sb.ToString());
			sb.Clear();
			sb.Append("Stage 2 rewards : ");
			sb.AppendJoin(", ", Config.GetStage2Reward(progress.CityDifficulty));
			writeLine(sb.ToString());
			sb.Clear();
			sb.Append("Stage 3 rewards : ");
			sb.AppendJoin(", ", Config.GetStage3Reward(progress.CityDifficulty));
			writeLine(sb.ToString());
			writeLine($"EnabledOnNonProgressionLevels : {Config.EnabledOnNonProgressionLevels}");
		}

		/// <summary>
		/// The range comes from the exclusive city's promo unlock. If GetExclusiveCity returns
		/// null, an empty UnlockRange is returned.
		/// </summary>
		public override UnlockRange UnlockRange { get {
			var exclusiveCity = GetExclusiveCity();
			if(exclusiveCity != null) {
				return ((City)exclusiveCity).PromoUnlock().ToUnlockRange();
			}
			return new UnlockRange();
		}}

		protected override BackpackConfig Config {get; set;}

		/// <summary>
		/// Each property re-reads The.Config.ExclusiveBackpack[ExclusiveCity.Value] on every
		/// access, so edits such as the cheat toggle take effect without rebuilding the config.
		/// Init constructs it only when the city has an entry. UnlockRange is always empty and
		/// MinLevelsCompleted is 0.
		/// </summary>
		class ExclusiveBackpackConfig : BackpackConfig {
			public override bool Enabled { get {return The.Config.ExclusiveBackpackEnabled;}}
			public override UnlockRange UnlockRange { get {return new UnlockRange();}}
			public override int MinLevelsCompleted {get {return 0;}}
			public override bool EnabledOnNonProgressionLevels { get {return The.Config.ExclusiveBackpack[ExclusiveCity.Value].EnabledOnNonProgressionLevels;}}
			public override string ProgressBarAnimation {get {return The.Config.ExclusiveBackpack[ExclusiveCity.Value].ProgressBarAnimation;}}
			public override City? ExclusiveCity {get;}

			/// <summary>
			/// The difficulty is ignored, so every difficulty gets the same thresholds, and the
			/// stage rewards below work the same way.
			/// </summary>
			public override int[] GetThresholds(CityDifficulty _) {
				return The.Config.ExclusiveBackpack[ExclusiveCity.Value].Thresholds;
			}

			public override List<SpawnableBonus> GetStage1Reward(CityDifficulty _) {
				return The.Config.ExclusiveBackpack[ExclusiveCity.Value].Stage1Reward;
			}

			public override List<SpawnableBonus> GetStage2Reward(CityDifficulty _) {
				return The.Config.ExclusiveBackpack[ExclusiveCity.Value].Stage2Reward;
			}

			public override List<SpawnableBonus> GetStage3Reward(CityDifficulty _) {
				return The.Config.ExclusiveBackpack[ExclusiveCity.Value].Stage3Reward;
			}

			public ExclusiveBackpackConfig(City city) {
				ExclusiveCity = city;
			}
		}

		public class ExclusiveBackpackStaticConfig {
			public string BulletTutorial;
			public string BadgeTutorial;
			public string MapGoalDescription;
			public string BonusDescriptionForStage1;
			public string BonusDescriptionForStage2;
			public string BonusDescriptionForStage3;
			public string ExitConfirmationMessage;

			public string NoBulletTutorial;

			/// <summary>
			/// This is shared by all instances and keyed by city. Only successful loads are stored.
			/// </summary>
			static Dictionary<City, ExclusiveBackpackStaticConfig> configCache = new();

			/// <summary>
			/// The lock guards the shared cache. It returns null when the city's bundle is not
			/// installed or the file is missing, and nothing is cached then, so a later call tries
			/// again. Callers below check the result for null.
			/// </summary>
			public static ExclusiveBackpackStaticConfig GetConfig(City city) {
				lock(configCache) {
					if(configCache.TryGetValue(city, out var result)) {
						return result;
					}
					DLCBundle bundle = city.GetBundle();
					if(!bundle.Installed) {
						return null;
					}
					// The bundle is attached before the file lookups, which go through
					// Lime.AssetBundle.Current.
					bundle.Attach();
					var path = GetConfigPath(city);
					if(!Lime.AssetBundle.Current.FileExists(path)) {
						return null;
					}
					ExclusiveBackpackStaticConfig config = null;
					using(var stream = Lime.AssetBundle.Current.OpenFile(path, System.IO.FileMode.Open)) {
						config = ConfigParser.GenericConfigLoader<ExclusiveBackpackStaticConfig>.LoadFromStream(stream, path);
					}
					Logger.Debug($"Config for ExclusiveBackpack at {city} is loaded and cached");
					configCache[city] = config;
					return config;
				}
			}

			private static string GetConfigPath(City city) {
				// For a city named X this gives "Shell/Events/Backpack/Skins/X/Backpack.config",
				// the same folder GetScenePath checks for scenes.
				return $"Shell/Events/Backpack/Skins/{city}/Backpack.config";
			}
		}

		public City City { get { return backpackCity; } }

		public ExclusiveBackpack(City city) {
			backpackCity = city;
			// The instance starts disabled until Init chooses the real config.
			Config = new DisabledConfig();
		}

		/// <summary>
		/// This returns null when the city has no stored progress.
		/// </summary>
		protected override BackpackEventProgress GetEventProgress(GameProgress progress) {
			progress.ExclusiveBackpackEventProgressPerCity.TryGetValue(City, out var result);
			return result;
		}

		public override IEnumerator<object> Init() {
			var progress = The.Progress;
			if(The.Config.ExclusiveBackpack.TryGetValue(backpackCity, out var _)) {
				Config = new ExclusiveBackpackConfig(backpackCity);
			} else {
				Config = new DisabledConfig();
			}
			if(!Config.Enabled) {
				yield break;
			}
			var eventProgress = GetEventProgress(progress);
			if(eventProgress != null) {
				// An expired run fires the "end" event with this event's stats before its progress
				// is removed. Setting the local to null lets the creation branch below start a
				// fresh run in the same Init.
				if(GetTimeLeft(eventProgress).TotalSeconds <= 0) {
					DataTracking.FireEvent(
						"meta", DataTrackingName, "", "end", 0, new DataTracking.StatGroup[] {
							new DataTracking.StandardStats(),
							new DataTracking.LocationStats(backpackCity),
							new DataTracking.UserStats(),
							new DataTracking.BalanceStats(backpackCity),
							new DataTracking.FlagStats(),
							new DataTracking.ABTestStats(),
							new DataTracking.EventStats(this)
						}
					);
					eventProgress = null;
					progress.ExclusiveBackpackEventProgressPerCity.Remove(City);
				} else {
					// The range is refreshed from the city's current promo unlock on every Init.
					eventProgress.UnlockRange = UnlockRange;
					// If LevelStarted is still set at Init, the flag is cleared and both streak
					// counters drop to zero.
					if(eventProgress.LevelStarted) {
						eventProgress.LevelStarted = false;
						eventProgress.Streak = 0;
						eventProgress.LastSeenStreak = 0;
					}
				}
			}
			if(
				eventProgress == null &&
				IsAvailableInConfig(The.Config.GetCityDifficulty(backpackCity)) &&
				progress.TotalLevelsCompletedInFlow >= Config.MinLevelsCompleted
			) {
				// Leaving here also skips the bundle attach at the end, so no progress and no
				// bundle are set up.
				if(backpackCity.CalcNumberOfLevelsWithoutBranches() == backpackCity.Data(progress).Levels.Count) {
					yield break;
				}
				eventProgress = new BackpackEventProgress {
					UnlockRange = UnlockRange,
					Streak = 0,
					LastSeenStreak = 0,
					PopupProgress = new PopupProgress(),
					CityDifficulty = The.Config.GetCityDifficulty(backpackCity)
				};
				// The non-progression-city tutorial is reset for each new run, so it can show
				// again.
				Tutorial.TutorialType.BackpackNonProgressionCity.Reset();
				progress.ExclusiveBackpackEventProgressPerCity[City] = eventProgress;
				// Unlike the "end" event, the start event passes EventStats without this event.
				DataTracking.FireEvent(
					"meta", DataTrackingName, "", "start", 0, new DataTracking.StatGroup[] {
						new DataTracking.StandardStats(),
						new DataTracking.LocationStats(backpackCity),
						new DataTracking.UserStats(),
						new DataTracking.BalanceStats(backpackCity),
						new DataTracking.FlagStats(),
						new DataTracking.ABTestStats(),
						new DataTracking.EventStats()
					}
				);
			}
			// The common backpack bundle is attached only when a run exists and the bundle is
			// installed.
			if(eventProgress != null && DLCBundles.Backpack.Installed) {
				DLCBundles.Backpack.Attach();
			}
		}

		public override bool ShouldUseSamSkin(City city, GameProgress progress) {
			return false;
		}

		protected override string GetBadgeTutorialMessage() {
			// The first call caches a non-null config, so the second call returns it from the
			// cache. A missing config or a blank text falls back to the base message. The two
			// methods below follow the same pattern.
			if((ExclusiveBackpackStaticConfig.GetConfig(backpackCity)?.BadgeTutorial).IsNullOrWhiteSpace()) {
				return base.GetBadgeTutorialMessage();
			}
			return ExclusiveBackpackStaticConfig.GetConfig(backpackCity).BadgeTutorial;
		}

		protected override string GetBulletTutorialMessage() {
			if((ExclusiveBackpackStaticConfig.GetConfig(backpackCity)?.BulletTutorial).IsNullOrWhiteSpace()) {
				return base.GetBulletTutorialMessage();
			}
			return ExclusiveBackpackStaticConfig.GetConfig(backpackCity).BulletTutorial;
		}

		protected override string GetNoBulletTutorialMessage() {
			if((ExclusiveBackpackStaticConfig.GetConfig(backpackCity)?.NoBulletTutorial).IsNullOrWhiteSpace()) {
				return base.GetNoBulletTutorialMessage();
			}
			return ExclusiveBackpackStaticConfig.GetConfig(backpackCity).NoBulletTutorial;
		}
		
		protected override string GetScenePath(string sceneName) {
			// Since we need to use the common backpack bundle for other progress-based backpack events to have a base theme
			// with shared bonuses layout among all cities for a specific progress-based backpack event, the path needs to
			// be changed to allow using another assetbundles for other events at all cities
			string path = $"Shell/Events/Backpack/Skins/{backpackCity}/{sceneName}";
			// The check uses the ".tan" file but returns the path without the extension. When no
			// city scene exists, the common backpack scene from the base class is used.
			if(Lime.AssetBundle.Current.FileExists(path + ".tan")) {
				return path;
			}
			return base.GetScenePath(sceneName);
		}

		public override Match.Badge GetBackpackBadge(BadgeManager badgeManager) {
			return badgeManager.GetFirstBadgeOfType<ExclusiveBackpack.Badge>();
		}

		public override void SetupBackpackGoal(Goal mapGoal) {
			base.SetupBackpackGoal(mapGoal);
			// The icon is always offered for replacement, but the label is changed only when a
			// static config is loaded.
			TryReplaceIconScene(mapGoal.Slot["BackpackIcon"]);
			var config = ExclusiveBackpackStaticConfig.GetConfig(backpackCity);
			if(config != null) {
				mapGoal.Slot["Label"].Text =config.MapGoalDescription;
			}
		}

		public override void SetupExitConfirmationText(Lime.Widget text) {
			// The frame of the parent's "Backpack" marker selects which key of the "Text" animator
			// gets the city's exit message.
			var marker = text.Parent.DefaultAnimation.Markers["Backpack"].Frame;
			var config = ExclusiveBackpackStaticConfig.GetConfig(backpackCity);
			if(config != null && text.Animators.TryFind("Text", out var animator)) {
				var key = animator.Keys.FirstOrDefault(f => f.Frame == marker);
				key.Value = config.ExitConfirmationMessage;
			}
		}

		protected override string GetStateDescriptionForStage(int stage) {
			ExclusiveBackpackStaticConfig config = ExclusiveBackpackStaticConfig.GetConfig(backpackCity);
			if(config == null) {
				return base.GetStateDescriptionForStage(stage);
			}
			// Stages 1 to 3 use their config text, localized with the stage's bonus list as the
			// argument. Any other stage throws.
			switch(stage) {
				case 1:
					return config.BonusDescriptionForStage1.Localize(GetBonusesString(stage));

				case 2:
					return config.BonusDescriptionForStage2.Localize(GetBonusesString(stage));

				case 3:
					return config.BonusDescriptionForStage3.Localize(GetBonusesString(stage));

				default:
					throw new NotImplementedException();
			}
		}

		public override bool ShouldShowStartLevelTutorial(GameProgress progress) {
			var s = GetEventProgress(progress);
			// With no streak the tutorial is never shown. Otherwise the stored shown date is
			// tested against the current UnlockRange, which ties the tutorial to the current run.
			if(s.Streak <= 0) {
				return false;
			}
			return !UnlockRange.IsEffective(s.BackpackStartLevelTutorialShownDate);
		}

		public override string DataTrackingName => "exclusive_backpack_event";

		public override bool ShouldBeInEventStats() {
			return IsEnabled() && base.ShouldBeInEventStats();
		}

		public override void PopulateEventData(Schema.Event data) {
			if(!IsEnabled()) {
				// This throws when disabled, so callers are expected to check ShouldBeInEventStats
				// first.
				throw new System.Exception("An attempt to use an inactive event in statistics");
			}
			var time = TimeServer.GetTime();
			var progress = GetEventProgress(The.Progress);
			// Dates are written as yyyy-MM-dd. secondsleft becomes negative once the range's end
			// has passed.
			var schema = new Schema.Event.Exclusive_backpack_event {
				start = progress.UnlockRange.Begin.ToString("yyyy-MM-dd"),
				end = progress.UnlockRange.End.ToString("yyyy-MM-dd"),
				streak = progress.Streak,
				secondsleft = (float)(progress.UnlockRange.End - time).TotalSeconds
			};
			var thresholds = GetThresholds();
			if(thresholds != null) {
				// Indices 0 to 2 fill goal_1 to goal_3. For example, four thresholds set all three
				// goals and raise one QA alert for index 3 without stopping.
				for(var i = 0; i < thresholds.Length; i++) {
					switch(i) {
						case 0: {
							schema.goal_1 = thresholds[i];
							break;
						}
						case 1: {
							schema.goal_2 = thresholds[i];
							break;
						}
						case 2: {
							schema.goal_3 = thresholds[i];
							break;
						}
						default: {
							Toolbox.QAAlert(new Match.Analytics.SchemaFieldException($"Unknown exclusive backpack goal index {i}"));
							break;
						}
					}
				}
			}
			data.exclusive_backpack_event = schema;
		}

		protected override string GetLocalizedBonusDescription(string text, int stage) {
			return Toolbox.LocalizeEx(GetTextCase(stage), text);
		}

		/// <summary>
		/// Stages 1 and 3 use case "T" and stage 2 uses "B". Any other stage passes null to
		/// LocalizeEx.
		/// </summary>
		private string GetTextCase(int stage) {
			return stage switch {
				1 => "T",
				2 => "B",
				3 => "T",
				_ => null
			};
		}

		protected override Dialog ShowDialog(System.Action<Backpack> onOkClicked) {
			var progress = The.Progress;
			// The dialog receives this city's progress, which is null when no run exists.
			return new BackpackDialog(GetEventProgress(progress), false, onOkClicked, this);
		}

		public class Badge : Backpack.Badge {
			public Badge(City city, System.Action<Backpack> onDialogOkClicked, Backpack @event) : base(city, onDialogOkClicked, @event) { }

			protected override void InitInternal() {
				base.InitInternal();
				// The base init runs first, and then the event labels are hidden for the exclusive
				// variant.
				Root["EventLabels"].Visible = false;
			}

			/// <summary>
			/// The empty override replaces the base badge's per-frame update.
			/// </summary>
			public override void Update(float delta) { }
		}
	}
}
