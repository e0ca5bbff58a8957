/*
 * Builds and runs the dialog shown before a level starts. It has three constructors: a regular
 * city level with difficulty tiers, a secondary (SO) level, and a bonus level. Each constructor
 * fills its own widgets and then calls CommonSetup. CommonSetup loads every board of the LevelInfo
 * to total goals and limits, decides whether the rewarded-video button appears, creates the
 * pre-level booster tracker, and wires the Back and Play buttons. A shared closed flag lets only
 * the first of Play, Back or the tier cheat fire its callback. Once shown, AfterShow releases the
 * locker and starts a coroutine for first-time tutorials and the surprise reward animation.
 */
namespace Match.ScreensAndDialogs.StartLevelDialog {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.IO;
	using System.Runtime.Serialization.Json;
	using Lime;
	using Map;
	using ScreensAndDialogs.GameScreen;
	using Match.Tutorial;
	using Toolbox = Match.Toolbox;

	/// <summary>
	/// Widget lookups go through the Root scene loaded from "Shell/StartLevelDialogNEW". Every
	/// constructor must end in CommonSetup, because that is where Play, Back and Update get hooked
	/// up.
	/// </summary>
	public class StartLevelDialog : Dialog
	{
		/// <summary>
		/// One row of the goals panel. CollectGoals merges entries with the same MarkerName across
		/// boards. "Drop" entries merge only when their textures resolve to the same path.
		/// </summary>
		class Goal
		{
			public string MarkerName;
			public int Amount;
			public ITexture DropTexture;
		}

		/// <summary>
		/// Created in CommonSetup and disposed by AfterShow or Close, whichever runs first. Nulling
		/// it after disposal makes the later `?.Dispose()` a no-op.
		/// </summary>
		private LockingFrame locker;

		private City city;
		// Indexes start from 0
		private int levelIndex;
		/// <summary>
		/// Negative means the main level; zero or more selects an entry in that level's branch
		/// list.
		/// </summary>
		private int subLevelIndex;
		/// <summary>
		/// Only the SO constructor assigns this. It is used there for titles, config lookups and
		/// tracking.
		/// </summary>
		private int soLevelIndex;
		/// <summary>
		/// Mirrors whether the video button was made visible. ShowTutorials reads it to decide on
		/// the rewarded-video tutorial.
		/// </summary>
		private bool canPlayVideo;

		/// <summary>
		/// When false, Play still invokes onPlay and sets closed, but leaves the dialog on screen;
		/// a second press is then ignored.
		/// </summary>
		private bool closeOnPlay = true;
		/// <summary>
		/// Set by the first of Play, Back or the tier cheat. Tutorial and surprise-reward code
		/// checks it so nothing new appears after the dialog has been dismissed.
		/// </summary>
		bool closed;

		HighscoresPanel highscoresPanel;
		/// <summary>
		/// True only for the SO constructor. It switches CollectGoals to the secondary cornerstone
		/// texture and wall replacement, and rules out the rewarded video.
		/// </summary>
		bool so = false;
		/// <summary>
		/// Set by the bonus-level constructor. It rules out the rewarded video and is passed to the
		/// booster tracker as EocTournamentLevel.
		/// </summary>
		bool bonusLevel;
		Action onCancel;
		Action onGoldChanged;
		/// <summary>
		/// Assigned only in the regular-level constructor, so ShowCheatsMenu's null check hides the
		/// tier section for SO and bonus levels.
		/// </summary>
		Action<int> setTierCheatHandler;
		Action<string, int, int> sendKontagentBoosterPurchaseEvent;
		/// <summary>
		/// Overwritten by each CollectGoals call, so with several boards the tracker receives the
		/// last board's value.
		/// </summary>
		bool clearTilesGoal;
		/// <summary>
		/// Same as clearTilesGoal: the cornerstone count of the last board loaded.
		/// </summary>
		int deliverStoneGoal;

		PreLevelBoostersTracker preLevelBoostersTracker;
        BoosterType? boosterToPresent;
        PowerUpType? powerUpToPresent;
		/// <summary>
		/// Stays 0 in the SO and bonus constructors. A value of 3, labelled as the replay tier in
		/// the cheats menu, excludes the rewarded video.
		/// </summary>
		int normalLevelTier;

		/// <summary>
		/// Lets a click start a new video coroutine only when none exists or the previous one has
		/// completed.
		/// </summary>
		Task rewardedVideoTask;
		Action onCompleteRewardedVideo;
		Action onNoAdFromProvider;
		Action onVideoReady;
		bool surpriseReward;
		bool surpriseRewardAnimationRunning;
		/// <summary>
		/// Non-null while a tutorial started by ShowAndWaitForTutorialDialog is waiting, so Close
		/// can dispose it.
		/// </summary>
		Dialog tutorialDialog;

		/// <summary>
		/// Regular-level constructor. Fields are stored first because CommonSetup, called last,
		/// reads normalLevelTier and invokes onVideoReady or onNoAdFromProvider. The body then
		/// picks window and map animations per city kind, labels hard levels, writes the level
		/// number, chooses a story icon and fills the per-tier resource rows. The tracking lambda
		/// is assigned before CommonSetup too, since it is handed to the booster tracker there.
		/// </summary>
		public StartLevelDialog(
			City city,
			LevelsGroup levels,
			LevelInfo info,
			int levelIndex,
			int subLevelIndex,
			int tier,
			int keyTier,
			char? dailyEventSymbol,
            DailyEvent dailyEvent,
			Action onPlay,
			Action onGoldChanged,
			Action onCancel,
			Action onReopen,
			Action onCompleteRewardedVideo,
			Action onNoAdFromProvider,
			Action onVideoReady,
			Func<int, Tuple<string, string>> storyIconSelectFunc,
			BoosterType? boosterToPresent = null,
            PowerUpType? powerUpToPresent = null,
			string collectibleIconTexturePath = null,
			bool closeOnPlay = true,
			bool tournamentReplay = false,
			bool surpriseReward = false)
			: base("Shell/StartLevelDialogNEW", "Show", Layer.Dialog, true, City.Sydney, false, DataTracking.PurchaseLocation.StartLevel)
		{
			this.city = city;
			this.levelIndex = levelIndex;
			this.subLevelIndex = subLevelIndex;
			this.onGoldChanged = onGoldChanged;
			this.normalLevelTier = tier;
			this.onCompleteRewardedVideo = onCompleteRewardedVideo;
			this.onNoAdFromProvider = onNoAdFromProvider;
            this.onVideoReady = onVideoReady;
			this.boosterToPresent = boosterToPresent;
			this.powerUpToPresent = powerUpToPresent;
			this.closeOnPlay = closeOnPlay;
			this.surpriseReward = surpriseReward;
			
			// Debug cheat that writes a rating into progress and reopens the dialog. For a level
			// not yet completed, choosing 0 does nothing. Any other value pads cd.Levels (and the
			// branch list) with empty LevelStats until the index exists: with levelIndex 5 and
			// Count 3, entries 3, 4 and 5 are added. A completed level skips the padding and
			// indexes its existing entry directly.
			setTierCheatHandler = t => {
				var cd = city.Data(The.Progress);
				if (!cd.IsLevelCompleted(levelIndex, subLevelIndex)) {
					if (t == 0)
						return;
					while (cd.Levels.Count <= levelIndex) {
						cd.Levels.Add(new LevelStats());
                    }
					if (subLevelIndex >= 0) {
						if (cd.Levels[levelIndex].BranchLevels == null)
							cd.Levels[levelIndex].BranchLevels = new List<LevelStats>();
						while (cd.Levels[levelIndex].BranchLevels.Count <= subLevelIndex)
							cd.Levels[levelIndex].BranchLevels.Add(new LevelStats());
					}
				}
				var lvl = subLevelIndex < 0 ?
					cd.Levels[levelIndex] :
					cd.Levels[levelIndex].BranchLevels[subLevelIndex];
				lvl.rating = t;
				// Marking closed before Close makes Play and Back ignore any later clicks.
				// onReopen runs last so the caller can build a fresh dialog with the new tier.
				closed = true;
				Close();
				onReopen();
			};

			// Map animations are named by the 1-based level number, so levelIndex 4 runs "5". For
			// Reef, the city name plus the selected branch name serves both as the window
			// animation and as the path of the map node.
			if (city.IsEverest()) {
				Root["Window"].RunAnimation("Everest");
				Root["EverestMap/Map"].RunAnimation((levelIndex + 1).ToString());
			} else if (city.IsReef()) {
				var branch = ReefCityMap.GetSelectedBranch(city);
				string anim = city.ToString() + branch.ToString();
				Root["Window"].RunAnimation(anim);
				Root[string.Format("{0}/Map", anim)].RunAnimation((levelIndex + 1).ToString());
			} else
				Root["Window"].RunAnimation("Def");
			// The multiplier is read whenever the event is active, but the icon is only shown when
			// this level is the event's LastLevel.
			if (The.EventManager.BuildingRush.IsActive(The.Progress, city)) {
				float multiplier = The.Progress.BuildingRushState.GetMultiplier(levelIndex);
				if (The.Progress.BuildingRushState.LastLevel == levelIndex) {
					var icon = new BuildingRush.Icon(Root["BuildingRushInfo"]);
					icon.Set(multiplier);
				}
			}
			if (info.IsHard) {
				Root["HardLevel"].Visible = true;
				Toolbox.ApplyHardLevelDecoration(Root);
				Root["Tier"]["HardLevel"].Visible = true;
				Root["Tier"]["HardLevelNum"].Visible = true;
			}
			Root["LVLRotation"].RunAnimation("Tier");
			highscoresPanel = new HighscoresPanel(city, levelIndex, subLevelIndex, this);
			// BalloonRace shows its number in a separate widget. Every later write to the level
			// number goes through this id.
			var levelNumWidgetId = city == City.BalloonRace ? "LevelNumBalloonRace" : "LevelNum";
			// Reef, Everest and negative tiers show the bare 1-based number. Other levels get a
			// localized prefix, and branch levels use "level-branch" 1-based: levelIndex 4 with
			// subLevelIndex 1 gives "5-2".
			if (city.IsReef() || city.IsEverest() || tier < 0) {
				if (info.IsHard) {
					Root["HardLevelNum"].Text = "[16347]Hard Level".Localize();
					Root["LevelLabelSeparate"].Color = Color4.Transparent;
				}
				Root[levelNumWidgetId].Text = (levelIndex + 1).ToString();
			} else {
				if (info.IsHard) {
					Root["Tier"]["LevelNum"].Visible = false;
					Root["HardLevelNum"].Text =
						"[16347]Hard Level".Localize() + " " +
						(subLevelIndex < 0 ?
							(levelIndex + 1).ToString() :
							string.Format("{0}-{1}", levelIndex + 1, subLevelIndex + 1));
				} else {
					Root[levelNumWidgetId].Text =
					"[333]Level".Localize() + " " +
					(subLevelIndex < 0 ?
						(levelIndex + 1).ToString() :
						string.Format("{0}-{1}", levelIndex + 1, subLevelIndex + 1));
				}
			}
			((IText)Root["HardLevelNum"]).OverflowMode = TextOverflowMode.Ellipsis;
			((IText)Root[levelNumWidgetId]).OverflowMode = TextOverflowMode.Ellipsis;
			// Only the presence of a symbol matters here; the icon animation is either "Symbol" or
			// "None".
			Root["DailyEventIcon"].RunAnimation(
				dailyEventSymbol != null ? "Symbol" : "None");

			// Story icons are only considered when keyTier is 0–2 and not below the current tier.
			// For example, tier 1 with keyTier 2 qualifies, while tier 2 with keyTier 1 does not.
			// A collectible texture path from the caller still shows an icon outside this range.
			string storyIconAnimationId = null;
			string specificIconTexturePath = collectibleIconTexturePath;
			if (keyTier >= 0 && keyTier < 3 && keyTier >= tier) {
				ResourceBuildingDesc resourceBuildingDesc = null;
				bool resourceBuildingAlreadyBuilt = false;
				// Returns -1 when no resource building covers this level's block of ten, leaving
				// resourceBuildingDesc null.
				int resourceBuildingId = GetResourceBuildingIdForLevel(levelIndex);
				if (resourceBuildingId >= 0) {
					var progressCity = The.Progress.GetCityData(city);
					// An id beyond the saved list counts as not built, rather than indexing out of
					// range.
					resourceBuildingAlreadyBuilt =
						resourceBuildingId < progressCity.ResourceBuildings.Count
						&& progressCity.ResourceBuildings[resourceBuildingId].AlreadyBuilt;
					resourceBuildingDesc = CityTools.GetConfig(city).ResourceBuildings[resourceBuildingId];
				}
				// Called for every qualifying level, but its texture is used only by the
				// MutableCity branch and its animation id only by the last fallback.
				var storyOverrides = storyIconSelectFunc(levelIndex);
				var animId = storyOverrides?.Item1;
				var specificIconTexPath = storyOverrides?.Item2;
				// The chain is first-match: an unbuilt resource building outranks every
				// city-specific range. When the exchange or green-gem branch matches but its
				// building already exists, the icon stays null and no later branch is tried.
				if (!resourceBuildingAlreadyBuilt &&
					(IsResourceExchangeLevel(levelIndex) ||
					(resourceBuildingDesc != null && resourceBuildingDesc.SpecificType == ResourceBuildingType.ResourceExchange))) {
					if (!The.Progress.IsResourceExchangeBuildingConstructed()
					&& !The.Progress.IsPurchased("AbilityResourceExchange"))
						storyIconAnimationId = "ExchangeMarket";
				}
				else if (!resourceBuildingAlreadyBuilt &&
						 (resourceBuildingDesc != null && resourceBuildingDesc.SpecificType == ResourceBuildingType.Casino)) {
					storyIconAnimationId = "SlotMachine";
				}
				else if (!resourceBuildingAlreadyBuilt &&
						 (resourceBuildingDesc != null && resourceBuildingDesc.SpecificType == ResourceBuildingType.GreenGemFactory)) {
					if (!The.Progress.IsGreenGemFactoryConstructed())
						storyIconAnimationId = "GreenGem";
				}
				else if (!resourceBuildingAlreadyBuilt &&
						 (resourceBuildingDesc != null && city == City.Tokyo && resourceBuildingDesc.SpecificType == ResourceBuildingType.UnderMaintenance))
				{
					storyIconAnimationId = "SlotMachine";
				}
				else if (!resourceBuildingAlreadyBuilt &&
						 (resourceBuildingDesc != null)) {
					storyIconAnimationId = "ResourceBuilding";
				}
				else if (city == City.MutableCity || (int)city >= 97) {
					specificIconTexturePath = specificIconTexPath;
				}
				else if (city == City.Tokyo && levelIndex >= 10 && levelIndex < 20) {
					storyIconAnimationId = "Dozer";
				}
				else if (city == City.Tokyo && levelIndex >= 20 && levelIndex < 30) {
					storyIconAnimationId = "GemShard";
				}
				else if (city == City.Tokyo && levelIndex >= 110 && levelIndex < 120
					&& The.Progress.TokyoRobotDogRewardPending) {
					storyIconAnimationId = Toolbox.TokyoReplacedWithShanghai()
						? "SpotLight" : CityExtensions.UseNewTokyo
						? "RobotDetailNew" : "RobotDetail";
				}
				else if (city == City.Tokyo && levelIndex >= 60 && levelIndex < 70) {
					storyIconAnimationId = Toolbox.TokyoReplacedWithShanghai()
						? "DragonScale" : CityExtensions.UseNewTokyo
						? "TrainWagonNew" : "TrainWagon";
				}
				else if (city == City.SanFrancisco && levelIndex < 10) {
					storyIconAnimationId = "PaintBank";
				}
				else if (city == City.SanFrancisco && levelIndex >= 20 && levelIndex < 30) {
					storyIconAnimationId = "GasTank";
				}
				else if (city == City.SanFrancisco && levelIndex >= 50 && levelIndex < 60) {
					storyIconAnimationId = "AirTank";
				}
				else if (city == City.SanFrancisco && levelIndex >= 70 && levelIndex < 80) {
					storyIconAnimationId = "GoldKey";
				}
				else if (city == City.SanFrancisco && levelIndex >= 100 && levelIndex < 110) {
					storyIconAnimationId = "Pipe";
				}
				else if (animId != null) {
					storyIconAnimationId = animId;
				}
			}
			// A texture path wins over an animation id. The frame runs "Tier" + (keyTier + 1), so
			// keyTier 0 gives "Tier1". ShowTutorials checks for Tier1–Tier3 to decide on the
			// level-reward tutorial; a keyTier of -1 with a collectible path produces "Tier0",
			// which does not trigger it.
			if (storyIconAnimationId != null || specificIconTexturePath != null) {
				Root["StoryIcon"].RunAnimation("Tier" + (keyTier + 1));
				if (specificIconTexturePath != null) {
					Root["StoryIconType/Icon"].Texture = new SerializableTexture(specificIconTexturePath);
				} else if (!Root["StoryIconType"].TryRunAnimation(storyIconAnimationId)) {
					Match.Logger.Write(LogLevel.Warning, "(StartLevelDialog) Couldn't find story icon " + storyIconAnimationId + " in scene");
				}
			} else {
				// A keyTier of -1 means the level has no reward tier, so the warning only fires
				// when a tier was expected. The logged name is zero-based, unlike the displayed
				// number.
				if (keyTier != -1) {
					var levelName = subLevelIndex < 0 ?
						levelIndex.ToString() :
						string.Format("{0}-{1}", levelIndex.ToString(), subLevelIndex.ToString());
					Logger.Warn("(StartLevelDialog) Story icon not set for level {0}", levelName);
				}
				Root["StoryIcon"].RunAnimation("None");
			}

			// Tier -1 maps to "Tier00" and 0–2 to "Tier01"–"Tier03"; any other value, such as 3,
			// shows the replay frame.
			if (!city.IsEverest() && !city.IsReef() && city.IsSingleTierCity() == false) {
				switch (tier) {
				case -1:
					Root["Tier"].RunAnimation("Tier00");
					break;
				case 0:
					Root["Tier"].RunAnimation("Tier01");
					break;
				case 1:
					Root["Tier"].RunAnimation("Tier02");
					break;
				case 2:
					Root["Tier"].RunAnimation("Tier03");
					break;
				default:
					Root["Tier"].RunAnimation("TierReplay");
					break;
				}

				// Fills one reward row per tier, Tier01 to Tier03. The current tier, and every
				// tier in OutbackChallenge, reuses info; other tiers are looked up through
				// GetLevelInfo. Slots are packed in order, so a level with Tech and Art resources
				// puts Tech in Res01, Art in Res02, and runs "Res2" on the row.
				for (int t = 0; t < 3; t++) {
					var l = tier == t || city == City.OutbackChallenge ?
						info : GetLevelInfo(levels, levelIndex, subLevelIndex, t);
					var w = Root["ResRewardTier{0:00}", t + 1];
					int n = 0;
					if (l.HasTechResource) {
						n++;
						w["Res0" + n].RunAnimation("Tech");
					}
					if (l.HasScienceResource) {
						n++;
						w["Res0" + n].RunAnimation("Science");
					}
					if (l.HasArtResource) {
						n++;
						w["Res0" + n].RunAnimation("Art");
					}
					if (n > 0)
						w.RunAnimation("Res" + n);
					else
						w.RunAnimation("None");
				}
			} else if (city.IsReef()) {
				var branch = ReefCityMap.GetSelectedBranch(city);
				Root["Tier"].RunAnimation(city.ToString() + branch.ToString());
			} else if (city == City.BalloonRace) {
				Root["Tier"].RunAnimation(tournamentReplay ? "BalloonRaceReplay" : "BalloonRace");
			} else if (CityExtensions.IsMutableCity(city)
			&& MutableCity.Config != null
			&& city.IsWeekendGetawayCity()) {
				SetupWeekendGetawayUI();
			} else {
				Root["Tier"].RunAnimation("Challenge");
			}

			// Captures the constructor's indexes and tier for booster purchases made through the
			// tracker. It sends one event for the item count and one for the premium currency
			// spent, both with stageNum only for branch levels and the tier clamped to 0–3. It
			// then records the purchase with a 1-based level string such as "5-2".
			sendKontagentBoosterPurchaseEvent = (kontagentName, numItems, price) => {
				object param2 = subLevelIndex >= 0 ?
					(object)new { levelNum = levelIndex + 1, stageNum = subLevelIndex + 1 } :
					(object)new { levelNum = levelIndex + 1 };

				Kontagent.FireEvent(kontagentName, numItems, tier.Clamp(0, 3),
					"economy", "prelevel", "purchase", param2);


				Kontagent.FireEvent(kontagentName, price, 0,
					"economy", "premium_currency_spend", "item_purchase", param2);

                var levelStr = (levelIndex + 1) + (subLevelIndex >= 0 ? "-" + (subLevelIndex + 1) : "");

				DataTracking.FireEventBuyPowerup(price, kontagentName, numItems, "prelevel", city, levelStr, tier);
			};

			this.onCancel = onCancel;
			CommonSetup(info, onPlay);
		}

		/// <summary>
		/// Shows position within the current group of ten: with 23 level entries lvlMod is 3,
		/// giving "Unlocked3" and a glow on "Progress4". A count that is a multiple of ten gives
		/// "Unlocked0" and "Progress1".
		/// </summary>
		private void SetupWeekendGetawayUI()
		{
			Root["Tier"].RunAnimation("WeekendGetaway");
			var progress = Root["Tier"]["Display"];
			progress["Reward"].RunAnimation("StartLevel");
			var levelCount = city.Data(The.Progress).Levels.Count;
			var lvlMod = levelCount - (levelCount / 10) * 10;
			progress["Progress"].RunAnimation($"Unlocked{lvlMod}");
			progress["Progress"][$"Progress{lvlMod + 1}"].RunAnimation("Glow");
		}

		/// <summary>
		/// Matches a landscape aspect ratio of 3:2: 1 / 1.5 ≈ 0.666667, which is within 0.0001 of
		/// 0.6666. All other shapes use the base rotation animation.
		/// </summary>
		protected override string GetCustomRotationAnimation()
		{
			if (The.Application.IsPortraitOrientation &&
				Math.Abs(1f / The.Application.LandscapeAspectRatio - 0.6666) < 0.0001) {
				return "iPhone4SPortrait";
			}
			return base.GetCustomRotationAnimation();
		}

		/// <summary>
		/// The highscores panel lays out its own content, so it is told before the base class
		/// handles the rotation.
		/// </summary>
		protected override void OnOrientationChanged()
		{
			if (highscoresPanel != null)
				highscoresPanel.OrientationChanged();
			base.OnOrientationChanged();
		}

		/// <summary>
		/// Looks up tier first, then level; a non-negative subLevel selects that branch entry
		/// instead of the main level.
		/// </summary>
		private LevelInfo GetLevelInfo(LevelsGroup levels, int level, int subLevel, int tier)
		{
			var lvl = levels.tier[tier][level];
			if (subLevel >= 0)
				return lvl.branch[subLevel];
			return lvl;
		}

		/// <summary>
		/// Secondary (SO) level constructor. It sets so and -1 indexes before anything else because
		/// CollectGoals and CommonSetup read them. The title is built by a text processor that
		/// prepends the 1-based number. Two layouts are chosen by UsingNewLVLRotation: the new one
		/// fills title, description and a character scene from the SO config, while the old one
		/// uses BuildingInfo.
		/// </summary>
		public StartLevelDialog(
			City city,
			LevelInfo info,
			int soLevelIndex,
			Action onPlay,
			Action onGoldChanged,
			Action onCancel,
			ExtraLevelDesc extraLevelDescription,
			SecondaryLevel secondaryLevelData, bool suppressCarnival, bool closeOnPlay = true)
			: base("Shell/StartLevelDialogNEW", "Show", Layer.Dialog, true, City.Sydney, false, DataTracking.PurchaseLocation.None)
		{
			this.so = true;
			this.soLevelIndex = soLevelIndex;
			this.city = city;
			this.onGoldChanged = onGoldChanged;
			this.onCancel = onCancel;
			this.closeOnPlay = closeOnPlay;
			this.levelIndex = -1;
			this.subLevelIndex = -1;

			// An empty or whitespace language falls back to "en". Only French uses a spaced colon,
			// so soLevelIndex 2 with text "X" passes "3 : X" in French and "3: X" otherwise.
			var currentCulture = AssetBundle.CurrentLanguage.IsNullOrWhiteSpace() ? "en" : AssetBundle.CurrentLanguage.ToLower();
			var devider = currentCulture == "fr" ? " : " : ": ";

			((IText)Root["SOLVL/SOTitle"]).TextProcessor += (ref string text, Widget widget) => {
				text = "[523]Helping hand {0}".Localize((soLevelIndex + 1) + devider + text);
			};
			((IText)Root["SOLVL/SOTitle"]).OverflowMode = TextOverflowMode.Ellipsis;

			Root["SONumber"].Text = (soLevelIndex + 1).ToString();
			Root["Window"].RunAnimation("SO");
			Root["LVLRotation"].RunAnimation(city.UsingNewLVLRotation() ? "SONew" : "SO");
			new SecondaryLevelCardControl(Root["CardPic"], city, soLevelIndex, extraLevelDescription, secondaryLevelData, info);

			if (city.UsingNewLVLRotation()) {
				((IText)Root["SOLVLNew/SOTitle"]).TextProcessor += (ref string text, Widget widget) => {
					text = "[523]Helping hand {0}".Localize((soLevelIndex + 1) + devider + text);
				};
				((IText)Root["SOLVLNew/SOTitle"]).OverflowMode = TextOverflowMode.Ellipsis;

				// Indexes the config list directly, so soLevelIndex must be within the city's SO
				// configs.
				var soConfig = city.GetSOConfigs()[soLevelIndex];
				var soNew = Root["SOLVLNew"];

				soNew["SOTitle"].Text = soConfig.Title.Localize();
				soNew["Info"].Text = soConfig.Description.Localize();

				// A missing character animation only logs a warning; the scene is still added to
				// the container.
				var scene = (Frame)Node.CreateFromAssetBundle(city.GetCharactersScenePath());

				if(!scene.TryRunAnimation(soConfig.Character))
					Logger.Warn($"Couldn't run character animation in SO container on start level dialog: {soConfig.Character}");


				var charContainer = soNew["CharContainer"] as Frame;
				charContainer.PushNode(scene);

				// Halloween2018 gets a fixed clipped frame and its own character transform,
				// applied after the 50,50 offset.
				if (city == City.Halloween2018) {
					charContainer.Size = new Vector2(345, 378);
					charContainer.Pivot = new Vector2(0.61838f, 0.99674f);
					charContainer.ClipChildren = ClipMethod.ClipAlways;

					scene.Position = new Vector2(50f, 50f);
					Halloween2018.TransformCharacterForDialogs (scene);
				}

				// This character is shifted by +85 on y after any city-specific placement.
				if(soConfig.Character == "Zach")
					scene.Position += new Vector2(0f, +85);
			}else{
				BuildingInfo.Setup(Root["SOLVL"], city, soLevelIndex);

                if (city == City.BBQParty) {
                    (Root["SOLVL"]["AllChars"] as Frame).ClipChildren = ClipMethod.ClipAlways;
                }
			}

			// The carnival variant is applied on the first update instead of immediately, so it
			// builds on whatever animation the character node has by then.
			if (!suppressCarnival && Toolbox.CarnivalSkin()) {
				Root["SOLVL/AllChars"].Updating += TryToApplyCarnivalCharacter;
			}

			sendKontagentBoosterPurchaseEvent = (kontagentName, numItems, price) => {
				Kontagent.FireEvent(
					kontagentName, numItems, 0,
					"economy", "prelevel", "purchase",
					new { levelNum = soLevelIndex + 1 });
				Kontagent.FireEvent(
					kontagentName, price, 0,
					"economy", "premium_currency_spend", "item_purchase",
					new { levelNum = soLevelIndex + 1 });

				// The stored extra level number is 1-based, so Level 12 is reported as "12a".
				var levelLiteral = CityTools.GetConfig(city).ExtraLevels[soLevelIndex].Level - 1;
				var levelStr = string.Format("{0}a", levelLiteral + 1);

				DataTracking.FireEventBuyPowerup(price, kontagentName, numItems, "prelevel", city, levelStr, 0);
			};
			CommonSetup(info, onPlay);
		}

		/// <summary>
		/// Bonus-level constructor. It hides the social, bonus, video and limits groups before
		/// CommonSetup, and sets the bonus tier frame afterwards. The level indexes stay -1 and
		/// normalLevelTier stays 0.
		/// </summary>
		public StartLevelDialog(
			City city,
			LevelInfo info,
			Action onPlay,
			Action onGoldChanged,
			Action onCancel)
			: base("Shell/StartLevelDialogNEW", "Show", Layer.Dialog, true, City.Sydney, false, DataTracking.PurchaseLocation.None)
		{
			this.city = city;
			this.onGoldChanged = onGoldChanged;
			this.onCancel = onCancel;
			this.bonusLevel = true;
			levelIndex = -1;
			subLevelIndex = -1;
			Root["FBRotation"].Visible = false;
			Root["Bonuses"].Visible = false;
			Root["BtnMovieGroup"].Visible = false;
			Root["Limits"].Visible = false;
			CommonSetup(info, onPlay);
			Root["LVLRotation/Tier"].RunAnimation("Bonus");
		}

		/// <summary>
		/// Runs once: it tries "Carnival" plus the current animation name and unsubscribes itself.
		/// If no such animation exists, the node keeps its animation.
		/// </summary>
		private void TryToApplyCarnivalCharacter(float delta)
		{
			var charNode = Root["SOLVL/AllChars"];
			charNode.TryRunAnimation("Carnival" + charNode.CurrentAnimation);
			charNode.Updating -= TryToApplyCarnivalCharacter;
		}

		/// <summary>
		/// Shared setup for all three constructors. The video button needs a regular non-replay
		/// level in a city with completion rewards, plus either the enabled flag and cohort for
		/// payers or non-payers, or the test mode. A payer is anyone with at least one transaction.
		/// Because `&amp;&amp;` binds tighter than `||`, test mode skips the flag and cohort checks
		/// but not the general condition or ad readiness. It then lays out goals and limits, builds
		/// the booster tracker, and wires Back, Play and Update.
		/// </summary>
		private void CommonSetup(LevelInfo info, System.Action onPlay)
		{
			locker = new LockingFrame(Root, Root.Layer);
			var raveID = Toolbox.GetRaveID() ;
			bool payingUser = The.Progress.NumTransactions > 0;
			bool showVideoButton = false;
			var videoButton = Root["BtnMovieGroup"];
			bool generalConditionMet = !city.IsReef() && !city.IsEverest() && !so && !bonusLevel &&
							 (normalLevelTier != 3) &&
							 city.LevelCompletionRewardsEnabled();
			bool videoEnabled = payingUser ?
				The.Config.PayersRewardedVideoStartLevelActive != 0 :
				The.Config.NonPayersRewardedVideoStartLevelActive != 0;
			char[] cohotsToool = payingUser ?
				The.Config.PayersRewardedVideoStartLevelCohorts.ToArray() :
				The.Config.NonPayersRewardedVideoStartLevelCohorts.ToArray();
			if (generalConditionMet) {
				if (videoEnabled && Toolbox.IsInCohort(raveID, cohotsToool) || VideoAdManager.testMode) {
					if (VideoAdManager.IsAdReady(VideoAdManager.VideoLocation.StartOfLevel)) {
						showVideoButton = true;
						onVideoReady.SafeInvoke();
					} else {
						showVideoButton = false;
						onNoAdFromProvider.SafeInvoke();
					}
				} else {
					showVideoButton = false;
				}
			} else {
				showVideoButton = false;
			}
	
			// Percent shown on the button, e.g. 25 becomes "+ 25%".
			int percentForVideoView = payingUser ? The.Config.PayersRewardedVideoStartLevelRewardPercent : The.Config.NonPayersRewardedVideoStartLevelRewardPercent;
			canPlayVideo = showVideoButton;
			videoButton.Visible = showVideoButton;
			videoButton["Add"].Text = "+ {0}%".Format(percentForVideoView);
			// A second click while the video coroutine is still running is ignored.
			videoButton["BtnMovie"].Clicked = () => {
				if (rewardedVideoTask == null || rewardedVideoTask.Completed) {
					rewardedVideoTask = Root.Tasks.Add(
					   ButtonRewardedVideoClicked(false)
					);
				}
			};

			(Root["Title"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			(Root["Info"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			(Root["FBPromoRotation/TitleGroup/Text1"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			foreach (var n in Root["FB_Reward"].Descendants.OfType<IText>()) {
				n.OverflowMode = TextOverflowMode.Ellipsis;
			}
			foreach (var n in Root["FBPlayWithFriends"].Descendants.Where(x => x.Id == "Features").OfType<IText>()) {
				n.OverflowMode = TextOverflowMode.Ellipsis;
			}

			int turnLimit = 0;
			int timeLimit = 0;
			int scoreGoal = 0;

			// Collect goals
			var goals = new List<Goal>();
			// Goals and limits are totalled across every board of the level.
			foreach (var i in info.GetAllBoards()) {
				CollectGoals(i, goals, ref turnLimit, ref timeLimit, ref scoreGoal);
			}

			// Goal widgets are named with two digits, so the first goal fills "Goal01".
			for (int i = 0; i < goals.Count; i++) {
				var goal = goals[i];
				var w = Root["Goal{0:00}", i + 1];
				w.RunAnimation(goal.MarkerName);
				w["Goal"].Text = goal.Amount.Localize();
				w["DropImg"].Texture = goal.DropTexture;
			}
			// The new SO layout overrides the count-based frames. Otherwise four or more distinct
			// goals throw, because only up to three slots exist.
			if (Toolbox.NewSO(city, info)) {
				Root["Goals"].RunAnimation("NEWSO");
			} else if (goals.Count == 0) {
				Root["Goals"].RunAnimation("JustScoreGoal");
			} else if (goals.Count == 1) {
				Root["Goals"].RunAnimation("Goals1");
			} else if (goals.Count == 2) {
				Root["Goals"].RunAnimation("Goals2");
			} else if (goals.Count == 3) {
				Root["Goals"].RunAnimation("Goals3");
			} else {
				throw new NotSupportedException();
			}

			((IText)Root["LimitsTextTime"]).OverflowMode = TextOverflowMode.Ellipsis;
			((IText)Root["LimitsTextMoves"]).OverflowMode = TextOverflowMode.Ellipsis;
			((IText)Root["BoosterDescription"]["Text"]).OverflowMode = TextOverflowMode.Ellipsis;
			// A time limit takes priority over moves and is shown as minutes and seconds: 125
			// becomes "02 : 05".
			if (timeLimit > 0) {
				Root["Limits"].RunAnimation("Time");
				Root["LimitsTextTime"].Text = String.Format(
					"{0:00} : {1:00}",
					timeLimit / 60,
					timeLimit % 60);

			} else if (turnLimit > 0) {
				Root["Limits"].RunAnimation("Moves");
				Root["LimitsTextMoves"].Text = turnLimit.ToString();
			} else
				Root["Limits"].Visible = false;
			Root["GoalScore"].Text = scoreGoal.Localize();
			// Created only after CollectGoals, because clearTilesGoal and deliverStoneGoal are set
			// there.
			preLevelBoostersTracker = new PreLevelBoostersTracker(new StartLevelDialogData { Dialog = this, Root = Root, City = city, LevelIndex = levelIndex, SubLevelIndex = subLevelIndex, ClearTilesGoal = clearTilesGoal, DeliverStoneGoal = deliverStoneGoal, SendDataTrackingBoosterPurchaseEvent = sendKontagentBoosterPurchaseEvent, OnGoldChanged = onGoldChanged, EocTournamentLevel = bonusLevel, BoosterToPresent = boosterToPresent });

			Root["BtnBack"].Clicked = BackButton_Clicked;
			// The closed flag makes Play fire onPlay at most once and blocks it after Back.
			Root["BtnPlay"].Clicked = () => {
				if (!closed) {
					closed = true;
					onPlay.SafeInvoke();
					if (closeOnPlay)
						Close();
				}
			};
			Root.Updating += Update;
		}

		/// <summary>
		/// Parses one board from its text and adds its goals and limits to the running totals. SO
		/// boards get the secondary cornerstone texture and optional wall replacement; other boards
		/// use the city's textures. Armored tiles are counted only when the board has no hidden
		/// objects. The marker and amount arrays are parallel, with 23 entries each, so any new
		/// goal needs an entry in both at the same position.
		/// </summary>
		private void CollectGoals(LevelInfo info, List<Goal> goals, ref int turnLimit, ref int timeLimit, ref int scoreGoal)
		{
			var board = new PlayBoard(Board.VersionFromCity(city));
			using (var reader = new StringReader(info.board)) {
				board.Load(reader);
			}

			if (so) {
				board.ReplaceCornerstoneTexture(
					city.SecondaryObjectiveCornerstonePrefix() +
					city.ConvertLegacyExtraAnimations(info.extraAnimation)
				);
				SetupWalls(board, city, info);
			} else {
				city.SetupCornerstoneTextures(board);
			}

			board.SpawnMoreStones = info.stones;

			int numHidden = board.NumHiddenObjects(false);
			int numArmored = numHidden > 0 ? 0 : board.NumArmoredTiles(false, true);
			clearTilesGoal = numArmored > 0;
			deliverStoneGoal = board.NumCornerstones(false, false, true);

			var markers = new string[] { "Tile", "Drop", "Drop", "Tech", "Science", "Art", "LineBomb", "AreaBomb", "Ice", "MatchAround", "Trash", "HiddenObject", "BlockerBomb", "Desert", "Lightning", "Marble10", "Marble11", "Marble12", "Marble13", "Marble14", "Marble15", "Marble16", "Marble17" };
			var amounts = new int[] {
				numArmored,//Tile,
				deliverStoneGoal, //Drop,
				board.NumSpecialWalls(), //Drop, it's an additional goal, not for deliever stone
				info.engineeringGoal,//Tech,
				info.scienceGoal,
				info.aestheticsGoal,
				info.lineBombGoal,
				info.areaBombGoal,
				info.iceBreakGoal,
				board.NumMatchArounds(false),
				info.destroyTrashGoal,//Trash
				numHidden,
				info.blockerBombGoal, //BlockerBomb
				info.desertGoal ? board.NumDesertPieces(false) : 0, //Desert
				info.lightningGoal,//Lightning
				info.marbleGoals.Goals[0],
				info.marbleGoals.Goals[1],
				info.marbleGoals.Goals[2],
				info.marbleGoals.Goals[3],
				info.marbleGoals.Goals[4],
				info.marbleGoals.Goals[5],
				info.marbleGoals.Goals[6],
				info.marbleGoals.Goals[7]
			};

			var dropTexture = board.GetCornerstoneTexture();

			for (int i = 0; i < markers.Length; i++) {
				var marker = markers[i];
				var amount = amounts[i];
				if (amount > 0) {
					// Tech from two boards with 3 each becomes one Tech goal of 6. Both "Drop"
					// rows of one board share dropTexture, so 4 cornerstones plus 2 special walls
					// merge into one Drop goal of 6.
					var goal = goals.Find(g => g.MarkerName == marker && (g.MarkerName != "Drop" || Toolbox.GetPath(g.DropTexture) == Toolbox.GetPath(dropTexture)));
					if (goal != null) {
						goal.Amount += amount;
					} else {
						goals.Add(new Goal { MarkerName = marker, Amount = amount, DropTexture = dropTexture });
					}
				}
			}
			// SO levels adjust limits as tier -1; other levels use the stored tier.
			var normalTier = so ? -1 : this.normalLevelTier;
			turnLimit += GameScreen.AdjustTurnLimit(
				city, info, normalTier, levelIndex, subLevelIndex);
			timeLimit += GameScreen.AdjustTimeLimit(
				city, info, normalTier, levelIndex, subLevelIndex);
			scoreGoal += info.scoreGoal;
		}

		/// <summary>
		/// Swaps the board's walls for the "WallReplacement" widget from the level's extra
		/// animation scene. It returns without changes when the animation id is empty or the node
		/// or prefab is missing. The prefab is unlinked from its container before ConvertWalls
		/// receives it.
		/// </summary>
		private static void SetupWalls(PlayBoard board, City city, LevelInfo levelInfo)
		{
			if (string.IsNullOrEmpty(levelInfo.extraAnimation))
				return;

			var animationId = city.ConvertLegacyExtraAnimations(levelInfo.extraAnimation);
			var animContainer = Node.CreateFromAssetBundle(city.ExtraAnimationsPath());
			var cleanedSceneNode = animContainer.TryFindNode(animationId);
			if (cleanedSceneNode == null)
				return;

			var wallPrefab = cleanedSceneNode.TryFind<Widget>("WallReplacement");
			if (wallPrefab == null)
				return;

			wallPrefab.Unlink();
			board.ConvertWalls(wallPrefab);
		}

		/// <summary>
		/// Runs on every update of Root and only polls the cheats hot spot.
		/// </summary>
		protected virtual void Update(float delta)
		{
			if (WasCheatsHotSpotClicked())
				ShowCheatsMenu();
		}

		/// <summary>
		/// Debug menu. The tier items call setTierCheatHandler with 0–3, and "(current)" marks the
		/// stored normalLevelTier.
		/// </summary>
		private void ShowCheatsMenu()
		{
			var menu = new RainbowDash.Menu(The.World, 31);
			var s = menu.Section("Main");
			s.Item("Get many Boosts", GetManyBoostsCheat);
			if (setTierCheatHandler != null) {
				var tier = normalLevelTier;
				var s2 = menu.Section("Set Current Tier");
				s2.Item(tier == 0 ? "Tier 1 (current)" : "Tier 1", () => setTierCheatHandler(0));
				s2.Item(tier == 1 ? "Tier 2 (current)" : "Tier 2", () => setTierCheatHandler(1));
				s2.Item(tier == 2 ? "Tier 3 (current)" : "Tier 3", () => setTierCheatHandler(2));
				s2.Item(tier == 3 ? "Tier 3 replay (current)" : "Tier 3 replay", () => setTierCheatHandler(3));
			}
			s.Item("Invite Friends - New", () => Root.Tasks.Add(The.SocialManager.InviteFriendsViaRequest()));
			Toolbox.AddDebugInfoMenu(menu);
			menu.Show();
		}

		/// <summary>
		/// Sets every booster type to 100 and then refreshes the tracker so the dialog shows the
		/// new counts.
		/// </summary>
		private void GetManyBoostsCheat()
		{
			foreach (var i in Toolbox.GetEnumValues<BoosterType>()) {
				Boosters.SetCount(i, 100);
			}
			preLevelBoostersTracker.UpdateBoosters();
		}

		/// <summary>
		/// Behaves like the Back button and returns true so the back press counts as handled.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			BackButton_Clicked();
			return true;
		}

		/// <summary>
		/// The closed guard stops Back from cancelling after Play, or from firing twice.
		/// </summary>
		private void BackButton_Clicked()
		{
			Action closeDialog = () => {
				closed = true;
				onCancel.SafeInvoke();
				Close();
			};
			if (!closed)
				closeDialog();
		}

		/// <summary>
		/// Starts the tutorial coroutine and then releases the locker held since CommonSetup.
		/// </summary>
		protected override void AfterShow()
		{
			base.AfterShow();
			Root.Tasks.Add(ShowTutorialsAndSurpriseReward());
			locker?.Dispose();
			locker = null;
		}

	/// <summary>
	/// Keeps the tutorial dialog in a field while waiting, so Close can dispose it if this dialog
	/// goes away first.
	/// </summary>
	System.Collections.Generic.IEnumerator<object> ShowAndWaitForTutorialDialog(TutorialData td, City? city, Sam.Skin? samSkin = null)
		{
			tutorialDialog = NewTutorialDialog(td, city, samSkin);
			yield return tutorialDialog.WaitForDisappear();
			tutorialDialog = null;
		}

		/// <summary>
		/// Waits for the dialog's own tutorials and for any other tutorial dialog to disappear.
		/// Then it plays the surprise reward animation. When that stops, the tutorial is shown once
		/// with a highlight, and the icon becomes clickable to show it again without one.
		/// </summary>
		private IEnumerator<object> ShowTutorialsAndSurpriseReward()
		{
			yield return ShowTutorials();

			while (TutorialDialog.Instance != null)
				yield return null;

			if (surpriseReward) {
				var surprise = Root["SurpriseRewardGroup"];
				surprise["SurpriseReward"].Visible = true;
				surprise.Visible = true;
				surprise.RunAnimation("Show");
				surpriseRewardAnimationRunning = true;
				surprise.AnimationStopped += () => {
					if (!closed && !TutorialType.SurpriseRewardPreLevel.IsShown())
						ShowSurpriseRewardTutorial(highlight: true);
					surpriseRewardAnimationRunning = false;
					surprise["SurpriseReward"].HitTestTarget = true;
					surprise["SurpriseReward"].Clicked = () => {
						if (!closed)
							ShowSurpriseRewardTutorial(highlight: false);
					};
				};
			}
		}

		/// <summary>
		/// Waits 0.4f only when one of the two tutorials may follow. The level-reward tutorial
		/// needs a Tier1–Tier3 story icon that is visible. The video tutorial waits until this is
		/// the top dialog and gives up if the dialog closed meanwhile. Each tutorial is marked as
		/// shown before it is displayed, so it is not repeated even if the dialog closes during it.
		/// </summary>
		private IEnumerator<object> ShowTutorials()
		{
			if (TutorialType.LevelReward.IsShown() == false || (!TutorialType.RewardedVideo.IsShown() && canPlayVideo)) {
				yield return 0.4f;
			}
			if (!closed && !TutorialType.LevelReward.IsShown() && TutorialDialog.Instance == null) {
				string anim = Root["StoryIcon"].CurrentAnimation;
				if (anim == "Tier1" || anim == "Tier2" || anim == "Tier3") {
					var iconPic = Root["StoryIcon"]["Icon"];
					if (iconPic.GloballyVisible) {
						TutorialType.LevelReward.SetAsShown();
						var tutorialData = new TutorialData {
							Text = "[94]There are special rewards for finishing levels at greater difficulties.",
							Highlight = Highlight.Arrow,
							HighlightPositionFunc = () => iconPic.CalcPositionInSpaceOf(The.World)
						};

						yield return ShowAndWaitForTutorialDialog(tutorialData, city);
					}
				}
			}

			if (!closed
				&& !TutorialType.RewardedVideo.IsShown()
				&& canPlayVideo) {

				while (!IsTopDialog())
					yield return 0;

				if (IsClosed)
					yield break;

				TutorialType.RewardedVideo.SetAsShown();
				var onVideoButton = Root["BtnMovie"];

				yield return ShowAndWaitForTutorialDialog(new TutorialData {
					Text = "[7893]Rewarded Video Sam tutorial placeholder, shows up on level start screen for users who have not seen rewarded video",
					Highlight = Highlight.Arrow,
					HighlightPositionFunc = () => onVideoButton.CalcPositionInSpaceOf(The.World)
				}, city);
			}
		}

		/// <summary>
		/// Marks the tutorial as shown every time, and points it at the surprise reward widget. A
		/// tap anywhere closes it.
		/// </summary>
		void ShowSurpriseRewardTutorial(bool highlight)
		{
			TutorialType.SurpriseRewardPreLevel.SetAsShown();
			var surprise = Root["SurpriseReward"];
			var info = new TutorialInfo {
				Text = "[18104]Surprise reward tutorial",
				SamAnimation = (TravelMatch.Types.Sam.SamAnimation)Sam.Animation.Idle,
				Accent = highlight ? TutorialAccent.Target : TutorialAccent.None,
				CloseMode = TutorialCloseMode.TapAnywhere,
				CalcTargetPoint = () => surprise.CalcPositionInSpaceOf(The.World),
			};
			ShowTutorialScene(info, city);
		}


		/// <summary>
		/// Each resource building covers ten levels starting at Levels * 10; a value of 4 covers
		/// levels 40–49. It returns the first match in config order, or -1 if none.
		/// </summary>
		private int GetResourceBuildingIdForLevel(int level)
		{
			int id = 0;
			foreach (var i in CityTools.GetConfig(city).ResourceBuildings) {
				var startIndex = i.Levels * 10;
				if (level >= startIndex && level < startIndex + 10)
					return id;
				id++;
			}
			return -1;
		}

		/// <summary>
		/// Ten-level block of LosAngeles hard-coded as the resource exchange, checked alongside the
		/// building config.
		/// </summary>
		private bool IsResourceExchangeLevel(int level)
		{
			return city == City.LosAngeles && level >= 40 && level < 50;
		}

		/// <summary>
		/// The completion callback is set before the ad plays. It resumes audio and resets the
		/// daily counter when at least one day has passed since the stored day start. It then
		/// increments the counter, records the time, and notifies the caller. If no ad is ready, an
		/// alert is shown instead.
		/// </summary>
		IEnumerator<object> ButtonRewardedVideoClicked(bool skipVideoWatching = false)
		{
			VideoAdManager.AfterShow = () => {
				Lime.AudioSystem.ResumeAll();
				Root["BtnMovieGroup"].RunAnimation("On");
				if ((TimeServer.GetTime() - The.Progress.RewardedVideoStartLevelDayStartDateTime).TotalDays >= 1) {
					The.Progress.RewardedVideoStartLevelDayStartDateTime = TimeServer.GetTime();
					The.Progress.RewardedVideoStartLevelSeenTodayCount = 0;
				}

				The.Progress.RewardedVideoStartLevelSeenTodayCount += 1;
				The.Progress.RewardedVideoStartLevelLastSeenDateTime = TimeServer.GetTime();
				onCompleteRewardedVideo.SafeInvoke();

				Kontagent.FireEvent("watched", 1,1, "rewarded_video", "start_level", "", new { on_off = "ironsource" });
			};

			  if (VideoAdManager.IsAdReady(VideoAdManager.VideoLocation.StartOfLevel)) {
					Lime.AudioSystem.PauseAll();
					VideoAdManager.PlayAd(VideoAdManager.VideoLocation.StartOfLevel);
				}
				else {
					ShowNoRenraTecVideoAlert();
					yield break;
				}
		}

		/// <summary>
		/// Without a network a no-connection dialog is shown; otherwise a generic "no video" alert.
		/// </summary>
		private void ShowNoRenraTecVideoAlert()
		{
			if (!Toolbox.IsNetworkAvailable()) {
				new NoInternetConnectionDialog();
				return;
			}
			new AlertDialog("[6486]No video available at the time.".Localize());
		}

		/// <summary>
		/// Disposes the locker and any open tutorial dialog before the base close, so neither
		/// outlives this dialog.
		/// </summary>
		public override void Close()
		{
			locker?.Dispose();
			locker = null;
			if (tutorialDialog != null) {
				tutorialDialog.Dispose();
			}
			base.Close();
		}
	}
}
