/*
 * Builds and runs the pre-level dialog that shows a level's number, tier, goals, move or time
 * limit, reward icons, boosters and an optional rewarded-video button, then hands control back
 * through callbacks. Three constructors cover ordinary levels, "so" helping-hand levels and bonus
 * levels. Each one dresses the shared "Shell/StartLevelDialogNEW" scene for its mode and then
 * calls CommonSetup, which reads every board of the level, fills in goals and limits, and wires up
 * boosters and buttons. The shared `closed` flag makes Play, Back and the tier cheat act only
 * once. After the show animation, a task runs one-time tutorials that stop as soon as the dialog
 * closes.
 */
namespace Match.ScreensAndDialogs.StartLevelDialog {
	using System.Linq;
	using Lime;
	using System;
	using System.Collections.Generic;
	using Match.ScreensAndDialogs.GameScreen;
	using Sam;
	using RainbowDash;
	using ShineOn.BitPacking;
	using Match.ScreensAndDialogs.ParticleFactory;
	using Match.Supremia.Scripts;
	using Match.Tutorial;
	using Match.ScreensAndDialogs.Map;
	using Match.Settings;
	using Game;

	/// <summary>
	/// Dialog kept open until the player presses Play or Back. The `so` and `bonusLevel` flags, set
	/// only by their constructors, turn off tier, analytics and rewarded-video features in
	/// CommonSetup.
	/// </summary>
	public class StartLevelDialog : Dialog {
		const string ResourceExchangeMarket = "ExchangeMarket";
		const string Casino = "SlotMachine";
		const string GreenGemFactory = "GreenGem";

		LockingFrame locker;
		City city;
		/// <summary>
		/// Set by Play, Back and the tier cheat before they close the dialog, so that later clicks
		/// or queued tutorials do nothing.
		/// </summary>
		bool closed;
		bool so;
		bool bonusLevel;
		Action onCancel;
		Action onGoldChanged;
		Action<int> setTierCheatHandler;
		Action<string, int, int> sendKontagentBoosterPurchaseEvent;
		bool clearTilesGoal;
		int deliverStoneGoal;
		PreLevelBoostersTracker preLevelBoostersTracker;
		/// <summary>
		/// Tier index as used by the switch in the first constructor: -1 challenge, 0 to 2 tiers
		/// one to three, 3 or more a tier-three replay. The other constructors leave it at 0.
		/// </summary>
		int normalLevelTier;
		bool closeOnPlay = true;
		Task rewardedVideoTask;
		Action onCompleteRewardedVideo;
		Action onNoAdFromProvider;
		Action onVideoReady;

		int levelIndex, subLevelIndex, soLevelIndex;
		bool canPlayVideo;
		HighscoresPanel highscoresPanel;
		BoosterType? boosterToPresent;
		PowerUpType? powerUpToPresent;

		/// <summary>
		/// One row of the goals panel. CollectGoals merges goals from all boards into these.
		/// </summary>
		class Goal
		{
			public string MarkerName;
			public int Amount;
			public ITexture DropTexture;
		}

		/// <summary>
		/// Constructor for ordinary city levels; a subLevelIndex of -1 means a main level rather
		/// than a branch. keyTier picks the tier whose reward icon is shown, and
		/// storyIconSelectFunc maps a level index to an optional collectible name and texture path.
		/// </summary>
		public StartLevelDialog(City city, LevelsGroup levels, LevelInfo info, int levelIndex, int subLevelIndex, int tier, int keyTier,
			char? dailyEventSymbol, DailyEvent dailyEvent,
			Action onPlay, Action onGoldChanged, Action onCancel, Action onReopen,
			Action onCompleteRewardedVideo, Action onNoAdFromProvider, Action onVideoReady,
			Func<int, Tuple<string, string>> storyIconSelectFunc, BoosterType? boosterToPresent = null, PowerUpType? powerUpToPresent = null, string collectibleIconTexturePath = null,
			bool closeOnPlay = true, bool tournamentReplay = false)
			: base("Shell/StartLevelDialogNEW", "Show", Layer.Dialog, true, City.Sydney, false) {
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
			// Tier cheat, used only from ShowCheatsMenu. If the level is not completed yet, it
			// pads the saved Levels and BranchLevels lists with empty LevelStats so the index
			// below exists. Choosing tier 0 on such a level changes nothing. It then writes the
			// rating, closes the dialog and calls onReopen so a fresh dialog shows the new tier.
			setTierCheatHandler = t => {
				var cityData = city.Data(The.Progress);
				if (!cityData.IsLevelCompleted(levelIndex, subLevelIndex)) {
					if (t == 0) {
						return;
					}
					while (cityData.Levels.Count <= levelIndex) {
						cityData.Levels.Add(new LevelStats());
					}
					if (subLevelIndex >= 0) {
						if (cityData.Levels[levelIndex].BranchLevels == null) {
							cityData.Levels[levelIndex].BranchLevels = new List<LevelStats>();
						}
						while (cityData.Levels[levelIndex].BranchLevels.Count <= subLevelIndex) {
							cityData.Levels[levelIndex].BranchLevels.Add(new LevelStats());
						}
					}
				}
				LevelStats level = (subLevelIndex < 0) ? cityData.Levels[levelIndex] : cityData.Levels[levelIndex].BranchLevels[subLevelIndex];
				level.rating = t;
				closed = true;
				Close();
				onReopen();
			};
			#region City based starting level background's logic
			// Reef backgrounds are named after the city plus its selected branch; Everest and
			// every other city use fixed animation names.
			Root["Window"].RunAnimation( city.IsEverest()  ? "Everest" : 
										 city.IsReef() 	   ? city.ToString() + BigBarrierReef.GetSelectedBranch(city).ToString() :
										 					 "Def");
			if(city.IsReef()){
				// Map animations are named by one-based level number, so levelIndex 4 runs
				// animation "5".
				Root[string.Format("{0}/Map", city.ToString() + BigBarrierReef.GetSelectedBranch(city).ToString())].RunAnimation((levelIndex + 1).ToString());
			}
			if(city.IsEverest()){
				Root["EverestMap/Map"].RunAnimation((levelIndex + 1).ToString());
			}
			#endregion
			#region BuildingRush
			if (BuildingRush.IsActive(The.Progress, city)) {
				var multiplier = The.Progress.BuildingRushState.GetMultiplier(levelIndex);
				// The rush icon is shown only when this level is the last one the rush state
				// recorded.
				if (The.Progress.BuildingRushState.LastLevel == levelIndex) {
					var bri = new BuildingRush.Icon(Root["BuildingRushInfo"]);
					bri.Set(multiplier);
				}
			}
			#endregion
			#region Hard Level
			if (info.IsHard) {
				Root["HardLevel"].Visible = true;
				Toolbox.ApplyHardLevelDecoration(Root);
				Root["Tier"]["HardLevel"].Visible = true;
				Root["Tier"]["HardLevelNum"].Visible = true;
			}
			#endregion
			Root["LVLRotation"].RunAnimation("Tier");
			highscoresPanel = new HighscoresPanel(city, Root, tasks, levelIndex, subLevelIndex, this);
			string rootPanelName = city == City.BalloonRace ? "LevelNumBalloonRace" : "LevelNum";
			#region New gui for reef levels
			// Reef, Everest and negative-tier levels show just the bare number. Other hard levels
			// write "Hard Level" plus the number into HardLevelNum, and other normal levels write
			// "Level" plus the number. For example, levelIndex 4 with subLevelIndex 1 becomes
			// "Level 5-2".
			bool reefEverestOrSingleTierCityTier = city.IsReef() || city.IsEverest() || tier < 0;
			if(reefEverestOrSingleTierCityTier){				
				if(info.IsHard){
					Root["HardLevelNum"].Text = "[16347]Hard Level".Localize(); 
					Root["LevelLabelSeparate"].Color = Color4.Transparent;
				}
				Root[rootPanelName].Text = (levelIndex + 1).ToString();
			}
			#endregion
			else if (info.IsHard) {
				Root["Tier"]["LevelNum"].Visible = false;
				Root["HardLevelNum"].Text = "[16347]Hard Level".Localize() + " " + (subLevelIndex < 0 ? (levelIndex + 1).ToString() : string.Format("{0}-{1}", levelIndex + 1, subLevelIndex + 1));
			} else {
				Root[rootPanelName].Text = "[333]Level".Localize() + " " + (subLevelIndex < 0 ? (levelIndex + 1).ToString() : string.Format("{0}-{1}", levelIndex + 1, subLevelIndex + 1));
			}
			Root["HardLevelNum"].As<IText>().OverflowMode = TextOverflowMode.Minify;
			Root[rootPanelName].As<IText>().OverflowMode = TextOverflowMode.Minify;
			Root["DailyEventIcon"].RunAnimation(dailyEventSymbol.HasValue ? "Symbol" : "None");
			string storyIconName = null;
			string collectibleIconName = collectibleIconTexturePath;
			// Reward icons are considered only when keyTier is 0, 1 or 2 and not below the current
			// tier. The first matching branch wins: resource buildings not yet built come first,
			// then cities that use collectible textures, then fixed Tokyo and San Francisco level
			// ranges, and finally the collectible name from storyIconSelectFunc.
			if (keyTier >= 0 && keyTier < 3 && keyTier >= tier) {
				ResourceBuildingDesc resourceBuilding = null;
				bool resourceBuildingConstructed = false;
				// -1 when no resource building belongs to this level's block of ten levels.
				int id = GetResourceBuildingIdForLevel(levelIndex);
				if (id >= 0) {
					CityData cityData = The.Progress.GetCityData(city);
					// A building counts as built only when saved progress already has an entry for
					// its id and that entry is marked built.
					resourceBuildingConstructed = (id < cityData.ResourceBuildings.Count) && cityData.ResourceBuildings[id].AlreadyBuilt;
					resourceBuilding = city.GetConfig().ResourceBuildings[id];
				}
				var result = storyIconSelectFunc(levelIndex);
				var collectibleName = result?.Item1;
				var texturePath = result?.Item2;
				if (!resourceBuildingConstructed && (IsResourceExchangeLevel(levelIndex) || (resourceBuilding != null && resourceBuilding.SpecificType == ResourceBuildingType.ResourceExchange))) {
					// The exchange icon is skipped when the exchange is already available through
					// another building or a purchase.
					if (!(The.Progress.IsResourceExchangeBuildingConstructed() || The.Progress.IsPurchased("AbilityResourceExchange"))) {
						storyIconName = ResourceExchangeMarket;
					}
				} else if (!resourceBuildingConstructed && resourceBuilding != null && resourceBuilding.SpecificType == ResourceBuildingType.Casino) {
					storyIconName = Casino;
				} else if (!resourceBuildingConstructed && resourceBuilding != null && resourceBuilding.SpecificType == ResourceBuildingType.GreenGemFactory) {
					if (!The.Progress.IsGreenGemFactoryConstructed()) {
						storyIconName = GreenGemFactory;
					}
				} else if (!resourceBuildingConstructed && resourceBuilding != null) {
					storyIconName = "ResourceBuilding";
				} else if (city == City.MutableCity || city >= City.Halloween2018) {
					collectibleIconName = texturePath;
				} else if (city == City.Tokyo && levelIndex >= 10 && levelIndex < 20) {
					storyIconName = "Dozer";
				} else if (city == City.Tokyo && levelIndex >= 20 && levelIndex < 30) {
					storyIconName = "GemShard";
				} else if (city == City.Tokyo && levelIndex >= 110 && levelIndex < 120 && The.Progress.TokyoRobotDogRewardPending) {
					storyIconName = Toolbox.TokyoReplacedWithShanghai() ? "SpotLight" : (CityExtensions.UseNewTokyo ? "RobotDetailNew" : "RobotDetail");
				} else if (city == City.Tokyo && levelIndex >= 60 && levelIndex < 70) {
					storyIconName = Toolbox.TokyoReplacedWithShanghai() ? "DragonScale" : (CityExtensions.UseNewTokyo ? "TrainWagonNew" : "TrainWagon");
				} else if (city == City.SanFrancisco && levelIndex < 10) {
					storyIconName = "PaintBank";
				} else if (city == City.SanFrancisco && levelIndex >= 20 && levelIndex < 30) {
					storyIconName = "GasTank";
				} else if (city == City.SanFrancisco && levelIndex >= 50 && levelIndex < 60) {
					storyIconName = "AirTank";
				} else if (city == City.SanFrancisco && levelIndex >= 70 && levelIndex < 80) {
					storyIconName = "GoldKey";
				} else if (city == City.SanFrancisco && levelIndex >= 100 && levelIndex < 110) {
					storyIconName = "Pipe";
				} else if (collectibleName != null) {
					storyIconName = collectibleName;
				}
			}
			if (storyIconName != null || collectibleIconName != null) {
				// keyTier 0 to 2 maps to StoryIcon animations Tier1 to Tier3, which ShowTutorials
				// later checks to decide whether to show the level-reward tutorial.
				Root["StoryIcon"].RunAnimation($"Tier{keyTier + 1}");
				// A collectible texture path takes priority over a named story icon animation.
				if (collectibleIconName != null) {
					Root["StoryIconType/Icon"].As<Widget>().Texture = new SerializableTexture(collectibleIconName);
				} else if (!Root["StoryIconType"].TryRunAnimation(storyIconName)) {
					Logger.Write(LogLevel.Warning, "(StartLevelDialog) Couldn't find story icon " + storyIconName + " in scene");
				}

			}else{ 
				// A missing icon is logged only when a key tier was given.
				if (keyTier != -1) {
					var ln = subLevelIndex < 0 ?
						levelIndex.ToString() :
						string.Format("{0}-{1}", levelIndex.ToString(), subLevelIndex.ToString());
					Logger.Warn("(StartLevelDialog) Story icon not set for level {0}", ln);
				}
				Root["StoryIcon"].RunAnimation("None");
			}
			// Tier badges and per-tier resource rewards exist only in multi-tier cities.
			if ( !(city.IsEverest() || city.IsReef() || city.IsSingleTierCity()) ) { // In Reef levels there are no tiers
				
				switch (tier) {
				case -1:
					Root["Tier"].RunAnimation("Tier00"); // Challenge
					break;
				case 0:
					Root["Tier"].RunAnimation("Tier01"); // Tier 1
					break;
				case 1:
					Root["Tier"].RunAnimation("Tier02"); // Tier 2
					break;
				case 2:
					Root["Tier"].RunAnimation("Tier03"); // Tier 3
					break;
				default: // Tier 3 replays
					Root["Tier"].RunAnimation("TierReplay");
					break;
				}
				
				// Fills the resource reward row for each of the three tiers. The current tier, and
				// every tier in OutbackChallenge, uses the passed info; the others are looked up
				// in `levels`. Slots fill in order Tech, Science, Art, so a level with Science and
				// Art puts Science in Res01, Art in Res02, and runs "Res2".
				for (int i = 0; i < 3; i++) {
					LevelInfo levelInfo = tier == i || city == City.OutbackChallenge ? info : GetLevelInfo(levels, levelIndex, subLevelIndex, i);
					var resTierWidget = Root["ResRewardTier{0:00}", i + 1];
					int resNum = 0;
					if (levelInfo.HasTechResource) {
						++resNum;
						resTierWidget["Res0" + resNum].RunAnimation("Tech");
					}
					if (levelInfo.HasScienceResource) {
						++resNum;
						resTierWidget["Res0" + resNum].RunAnimation("Science");
					}
					if (levelInfo.HasArtResource) {
						++resNum;
						resTierWidget["Res0" + resNum].RunAnimation("Art");
					}
					if (resNum > 0) {
						resTierWidget.RunAnimation("Res" + resNum);
					} else {
						resTierWidget.RunAnimation("None");
					}
				}
			} else if (city.IsReef()){
				Root["Tier"].RunAnimation($"{city}{Match.ScreensAndDialogs.Map.BigBarrierReef.GetSelectedBranch(city)}");
			} else if (city == City.BalloonRace) {
				Root["Tier"].RunAnimation( tournamentReplay ?
					"BalloonRaceReplay":
					"BalloonRace");
			} else {
				Root["Tier"].RunAnimation("Challenge");
			}
			// Sends the purchase analytics for pre-level boosters. Level numbers are one-based,
			// and the tier is clamped so that the challenge tier -1 is reported as 0. For example,
			// levelIndex 4 with subLevelIndex 1 at tier 2 is reported as P0=5, P1=2 and label
			// "5-2".
			sendKontagentBoosterPurchaseEvent = (kontagentName, numItems, price) => {
				object custData = null;
				if (subLevelIndex >= 0) {
					custData = new {
					P0 = levelIndex + 1,
					P1 = subLevelIndex + 1 };
				} else {
					custData = new { P0 = levelIndex + 1 };
				}
				Match.Kontagent.FireEvent(kontagentName, numItems, tier.Clamp(0, 3), // min value == 0, because we have no challenge tier
					"economy", "prelevel", "purchase", custData);
				Match.Kontagent.FireEvent(kontagentName, price, 0,
					"economy", "premium_currency_spend", "item_purchase", custData);
				DataTracking.FireEventBuyPowerup(price, kontagentName, numItems, "prelevel", city, (levelIndex + 1) + (subLevelIndex >= 0 ? "-" + (subLevelIndex + 1) : "") , tier);
			};
			this.onCancel = onCancel;
			CommonSetup(info, onPlay);
		}

		protected override string GetCustomRotationAnimation()
		{
			// Matches portrait screens whose landscape ratio is 3:2: 1/1.5 ≈ 0.66667, which lies
			// within 0.0001 of 0.6666.
			if (The.Application.IsPortraitOrientation && Math.Abs(1f/The.Application.GetLandscapeAspectRatio() - 0.6666) < 0.0001) {
				return "iPhone4SPortrait";
			}
			return base.GetCustomRotationAnimation();
		}

		protected override void OnOrientationChanged() {
			// The highscores panel exists only for ordinary levels, so the other constructors
			// leave this null.
			if (highscoresPanel != null) {
				highscoresPanel.OrientationChanged();
			}
			base.OnOrientationChanged();
		}

		/// <summary>
		/// Reads from levels.tier[tier][level], then from its branch list when subLevel is 0 or
		/// more.
		/// </summary>
		LevelInfo GetLevelInfo(LevelsGroup levels, int level, int subLevel, int tier) {
			LevelInfo levelInfo = levels.tier[tier][level];
			return subLevel >= 0 ? levelInfo.branch[subLevel] : levelInfo;
		}

		/// <summary>
		/// Constructor for "so" helping-hand levels. levelIndex and subLevelIndex are set to -1,
		/// and soLevelIndex identifies the level for titles, the config and analytics.
		/// </summary>
		public StartLevelDialog(City city, LevelInfo info, int soLevelIndex, Action onPlay, Action onGoldChanged, Action onCancel,
			ExtraLevelDesc extraLevelDescription,
			SecondaryLevel secondaryLevelData,
			bool suppressCarnival, bool closeOnPlay = true)
			: base("Shell/StartLevelDialogNEW", "Show", Layer.Dialog, true, City.Sydney, false) {
			this.soLevelIndex = soLevelIndex;
			this.city = city;
			this.so = true;
			this.onGoldChanged = onGoldChanged;
			this.onCancel = onCancel;
			this.closeOnPlay = closeOnPlay;
			this.levelIndex = -1;
			this.subLevelIndex = -1;

			var lang = String.IsNullOrWhiteSpace(AssetsBundle.CurrentLanguage) ? "en" : AssetsBundle.CurrentLanguage.ToLower();
			// French puts a space before the colon.
			var devider = lang == "fr" ? " : " : ": ";
			// Rewrites the title text each time it is processed, putting the one-based number and
			// divider before it. soLevelIndex 2 in English gives "3: " followed by the original
			// text inside the localized "Helping hand" format.
			Root["SOLVL/SOTitle"].As<IText>().TextProcessor += (ref string text) => {
				text = "[523]Helping hand {0}".Localize((soLevelIndex + 1).ToString() + devider + text);
			};
			Root["SOLVL/SOTitle"].As<IText>().OverflowMode = TextOverflowMode.Minify;
			Root["SONumber"].Text = (soLevelIndex + 1).ToString();
			Root["Window"].RunAnimation("SO");
			Root["LVLRotation"].RunAnimation(city.UsingNewLVLRotation() ? "SONew" : "SO");

			new SecondaryLevelCardControl(Root["CardPic"], city, soLevelIndex, extraLevelDescription, secondaryLevelData, info);

			if (city.UsingNewLVLRotation()) {
				Root["SOLVLNew/SOTitle"].As<IText>().TextProcessor += (ref string text) => {
					text = "[523]Helping hand {0}".Localize((soLevelIndex + 1).ToString() + devider + text);
				};
				Root["SOLVLNew/SOTitle"].As<IText>().OverflowMode = TextOverflowMode.Minify;
				// The newer layout takes title, description and character from the city's SO
				// config at soLevelIndex. The older layout uses BuildingInfo.Setup instead.
				var soConfig = city.GetSOConfigs()[soLevelIndex];
				Widget soRoot = Root["SOLVLNew"];
				soRoot["SOTitle"].Text = soConfig.Title.Localize();
				soRoot["Info"].Text = soConfig.Description.Localize();
				Frame charSrc = new Frame(city.GetCharactersScenePath());
				if (!charSrc.TryRunAnimation(soConfig.Character)) {
					Logger.Warn("Couldn't run character animation in SO container on start level dialog: " + soConfig.Character);
				}
				Frame ftr = soRoot["CharContainer"] as Frame;
				ftr.PushNode(charSrc);
				// Halloween2018 characters need a fixed, clipped container and their own transform
				// to fit the dialog frame.
				if (city == City.Halloween2018) {
					ftr.Size = new Vector2(345, 378);
					ftr.Pivot = new Vector2(0.61838f, 0.99674f);
					ftr.ClipChildren = ClipMethod.ScissorTest;
					charSrc.Position = new Vector2(50, 50);
					Halloween2018.TransformCharacterForDialogs(charSrc);
				}
				if (soConfig.Character == "Zach") {
					charSrc.Position += new Vector2(0, 85); // slightly move Zach to be centered inside BG
				}
			} else {
				BuildingInfo.Setup(Root["SOLVL"], city, soLevelIndex);
				if (city == City.BBQParty) {
					(Root["SOLVL"]["AllChars"] as Frame).ClipChildren = ClipMethod.ScissorTest;
				}
			}

			if (!suppressCarnival && Toolbox.CarnivalSkin()) {
				// Attached to Updating rather than run here, so it runs on the first update, after
				// the character animation has been chosen.
				Root["SOLVL/AllChars"].Updating += TryToApplyCarnivalCharacter;
			}

			// Analytics for this mode always report tier 0. The level label is the config's
			// one-based extra-level number followed by "a", so a config Level of 12 is reported as
			// "12a".
			sendKontagentBoosterPurchaseEvent = (kontagentName, numItems, price) => {
				Match.Kontagent.FireEvent(kontagentName, numItems, 0, // min value == 0, because we have no challenge tier
					"economy", "prelevel", "purchase", new { P0 = soLevelIndex + 1 });
				Match.Kontagent.FireEvent(kontagentName, price, 0,
					"economy", "premium_currency_spend", "item_purchase", new { P0 = soLevelIndex + 1 });
				int levelNumber = CityTools.GetConfig(city).ExtraLevels[soLevelIndex].Level - 1;
				string levelIndex = $"{levelNumber + 1}a";
				DataTracking.FireEventBuyPowerup(price, kontagentName, numItems, "prelevel", city, levelIndex, 0);
			};

			CommonSetup(info, onPlay);
		}

		/// <summary>
		/// Constructor for bonus levels. It hides social, bonus, video and limit panels, and the
		/// "Bonus" tier animation is applied after CommonSetup.
		/// </summary>
		public StartLevelDialog(City city, LevelInfo info, Action onPlay, Action onGoldChanged, Action onCancel)
			: base("Shell/StartLevelDialogNEW", "Show", Layer.Dialog, true, City.Sydney, false) {
			this.city = city;
			this.onGoldChanged = onGoldChanged;
			this.onCancel = onCancel;
			this.bonusLevel = true;
			this.levelIndex = -1;
			this.subLevelIndex = -1;

			Root["FBRotation"].Visible = false;
			Root["Bonuses"].Visible = false;
			Root["BtnMovieGroup"].Visible = false;
			Root["Limits"].Visible = false;

			CommonSetup(info, onPlay);

			Root["LVLRotation/Tier"].RunAnimation("Bonus");
		}

		/// <summary>
		/// One-shot Updating handler: it tries the carnival version of the current character
		/// animation and then unsubscribes itself.
		/// </summary>
		void TryToApplyCarnivalCharacter(float delta) {
			Widget charNode = Root["SOLVL/AllChars"];
			charNode.TryRunAnimation("Carnival" + charNode.CurrentAnimation);
			charNode.Updating -= TryToApplyCarnivalCharacter;
		}

		/// <summary>
		/// Setup shared by all three constructors. It must run after the mode fields (so,
		/// bonusLevel, normalLevelTier, sendKontagentBoosterPurchaseEvent) are set, because it
		/// reads them.
		/// </summary>
		void CommonSetup(LevelInfo info, Action onPlay) {
			// The lock is released either in AfterShow or in Close, whichever comes first.
			locker = new LockingFrame(Root, Root.Layer);

			var meID = The.SocialDatabase.Me.Id;

			bool hasPayed = The.Progress.NumTransactions > 0;

			bool canPlayRewarded = false;
			var rewardedVideoProgressBar = Root["BtnMovieGroup"];
			// Rewarded video is offered only on ordinary, non-replay levels outside Reef, Everest
			// and BalloonRace. In MutableCity it also needs level completion rewards to be
			// enabled.
			bool rewardedVideoAllowedInCurrentContext = !city.IsReef() && !city.IsEverest()
				&& !so && !bonusLevel && (normalLevelTier != 3) && city != City.BalloonRace
				&& (!city.IsMutableCity() || MutableCity.Config.EnableLevelCompletionRewards);
			bool rewardedVideoActiveForPlayerStatus = hasPayed ?
				The.Config.PayersRewardedVideoStartLevelActive != 0 :
				The.Config.NonPayersRewardedVideoStartLevelActive != 0;
			char[] activeCohortsForPlayerStatus = hasPayed ?
				The.Config.PayersRewardedVideoStartLevelCohorts :
				The.Config.NonPayersRewardedVideoStartLevelCohorts;
			if (rewardedVideoAllowedInCurrentContext) {
				// Because && binds tighter than ||, test mode skips both the config switch and the
				// cohort check, though an ad must still be ready.
				if (rewardedVideoActiveForPlayerStatus && Toolbox.IsInCohort(meID, activeCohortsForPlayerStatus) || VideoAdManager.testMode) {
					if (VideoAdManager.IsAdReady(VideoAdManager.VideoLocation.StartOfLevel)) {
						canPlayRewarded = true;
						onVideoReady.SafeInvoke();
					} else {
						canPlayRewarded = false;
						onNoAdFromProvider.SafeInvoke();
					}
				} else {
					canPlayRewarded = false;
				}
			} else {
				canPlayRewarded = false;
			}

			// Percentage shown on the video button label, for example "+ 20%".
			int rewardedVideoPercentage = hasPayed ?
				The.Config.PayersRewardedVideoStartLevelRewardPercent :
				The.Config.NonPayersRewardedVideoStartLevelRewardPercent;


			canPlayVideo = canPlayRewarded;
			rewardedVideoProgressBar.Visible = canPlayRewarded;
			rewardedVideoProgressBar["Add"].Text = "+ {0}%".Format(rewardedVideoPercentage);
			// Ignores further clicks while a previous video task is still running.
			rewardedVideoProgressBar["BtnMovie"].Clicked = () => {
				if (rewardedVideoTask == null || rewardedVideoTask.Completed) {
					rewardedVideoTask = Root.Tasks.Add(ButtonRewardedVideoClicked());
				}
			};

			Root["Title"].As<IText>().OverflowMode = TextOverflowMode.Minify;
			Root["Info"].As<IText>().OverflowMode = TextOverflowMode.Minify;
			Root["FBPromoRotation/TitleGroup/Text1"].As<IText>().OverflowMode = TextOverflowMode.Minify;
			foreach (var text in Root["FB_Reward"].Descendants.OfType<IText>()) {
				text.OverflowMode = TextOverflowMode.Minify;
			}
			foreach (var text in Root["FBPlayWithFriends"].Descendants.Where(n => n.Id == "Features").OfType<IText>()) {
				text.OverflowMode = TextOverflowMode.Minify;
			}

			// Goals
			int turnLimit = 0;
			int timeLimit = 0;
			int scoreGoal = 0;
			var goals = new List<Goal>();
			// Multi-board levels add up goals, limits and score over all their boards.
			foreach (var li in info.GetAllBoards()) {
				CollectGoals(li, goals, ref turnLimit, ref timeLimit, ref scoreGoal);
			}

			for (int i = 0; i < goals.Count; ++i) {
				var goal = goals[i];
				var goalWidget = Root["Goal{0:00}", i + 1];
				goalWidget.RunAnimation(goal.MarkerName);
				goalWidget["Goal"].Text = goal.Amount.Localize();
				goalWidget["DropImg"].Texture = goal.DropTexture;
			}

			// More than three distinct goals has no layout and throws, unless the NewSO layout
			// applies.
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
				throw new NotSupportedException("Unsupported number of goals: " + goals.Count);
			}

			Root["LimitsTextTime"].As<IText>().OverflowMode = TextOverflowMode.Minify;
			Root["LimitsTextMoves"].As<IText>().OverflowMode = TextOverflowMode.Minify;
			Root["BoosterDescription"]["Text"].As<IText>().OverflowMode = TextOverflowMode.Minify;
			// A time limit takes precedence over a move limit and is shown as minutes and seconds,
			// so 95 becomes "01 : 35". With neither, the limits panel is hidden.
			if (timeLimit > 0) {
				Root["Limits"].RunAnimation("Time");
				Root["LimitsTextTime"].Text = string.Format("{0:00} : {1:00}", timeLimit / 60, timeLimit % 60);
			} else if (turnLimit > 0) {
				Root["Limits"].RunAnimation("Moves");
				Root["LimitsTextMoves"].Text = turnLimit.ToString();
			} else {
				Root["Limits"].Visible = false;
			}
			Root["GoalScore"].Text = scoreGoal.Localize();

			// Receives the tile and stone goal values left by the last board that CollectGoals
			// processed.
			preLevelBoostersTracker = new PreLevelBoostersTracker(this, tasks, city,
				clearTilesGoal, deliverStoneGoal, sendKontagentBoosterPurchaseEvent, onGoldChanged, !bonusLevel, boosterToPresent);

			Root["BtnBack"].Clicked = BackButton_Clicked;

			// Play runs at most once. closeOnPlay false keeps the dialog open after onPlay.
			Root["BtnPlay"].Clicked = () => {
				if (!closed) {
					closed = true;
					onPlay.SafeInvoke();
					if (closeOnPlay) {
						Close();
					}
				}
			};

			Root.Updating += Update;
		}

		/// <summary>
		/// Loads one board from its text, counts its goal items, and merges them into `goals` by
		/// marker name. It also adds the board's turn limit, time limit and score goal to the
		/// running totals.
		/// </summary>
		void CollectGoals(LevelInfo info, List<Goal> goals, ref int turnLimit, ref int timeLimit, ref int scoreGoal) {
			var board = new PlayBoard(Board.VersionFromCity(city));
			using (var reader = new System.IO.StringReader(info.board)) {
				board.Load(reader);
			}

			// Helping-hand boards use the secondary cornerstone texture and may replace walls from
			// an extra animation. Other boards use the city's cornerstone textures.
			if (so) {
				board.ReplaceCornerstoneTexture(city.SecondaryObjectiveCornerstonePrefix() + city.ConvertLegacyExtraAnimations(info.extraAnimation));
				SetupWalls(board, city, info);
			} else {
				city.SetupCornerstoneTextures(board);
			}

			board.SpawnMoreStones = info.stones;

			int numTiles = board.NumHiddenObjects(false);
			// Armored tiles are counted only when the board has no hidden objects, so a board with
			// hidden objects shows a Tile goal of zero.
			int numArmored = numTiles > 0 ? 0 : board.NumArmoredTiles(false, true);
			clearTilesGoal = numArmored > 0;
			deliverStoneGoal = board.NumCornerstones(false, false, true);

			// `markers` and `numGoals` are parallel arrays: entry i of one matches entry i of the
			// other, so both must change together. The two "Drop" entries count cornerstones and
			// special walls.
			string[] markers = {
				"Tile", "Drop", "Drop", "Tech", "Science", "Art", "LineBomb", "AreaBomb", "Ice", "MatchAround", "Trash",
				"HiddenObject", "BlockerBomb", "Desert", "Lightning",
				"Marble10", "Marble11", "Marble12", "Marble13", "Marble14", "Marble15", "Marble16", "Marble17"
			};
			int[] numGoals = {
				numArmored, deliverStoneGoal, board.NumSpecialWalls(), info.engineeringGoal, info.scienceGoal, info.aestheticsGoal, info.lineBombGoal, info.areaBombGoal,
				info.iceBreakGoal,
				board.NumMatchArounds(false), info.destroyTrashGoal,
				numTiles, info.blockerBombGoal, info.desertGoal ? board.NumDesertPieces(false) : 0, info.lightningGoal,
				info.marbleGoals.Goals[0], info.marbleGoals.Goals[1], info.marbleGoals.Goals[2], info.marbleGoals.Goals[3],
				info.marbleGoals.Goals[4], info.marbleGoals.Goals[5], info.marbleGoals.Goals[6], info.marbleGoals.Goals[7],
			};
			var dropTexture = board.GetCornerstoneTexture();
			for (int i = 0; i < markers.Length; ++i) {
				string marker = markers[i];
				int goalAmount = numGoals[i];
				if (goalAmount > 0) {
					// "Drop" goals merge only when their cornerstone texture paths match, so
					// boards with different drop textures give separate rows. Within one board,
					// the two Drop counts share a texture and add into one row.
					var goal = goals.Find(g => g.MarkerName == marker && (g.MarkerName != "Drop" || Toolbox.GetPath(g.DropTexture) == Toolbox.GetPath(dropTexture)));
					if (goal != null) {
						goal.Amount += goalAmount;
					} else {
						goals.Add(new Goal { MarkerName = marker, Amount = goalAmount, DropTexture = dropTexture });
					}
				}
			}
			// Limit adjustments treat helping-hand levels as tier -1.
			int tier = so ? -1 : normalLevelTier;
			turnLimit += GameScreen.AdjustTurnLimit(city, info, tier, levelIndex, subLevelIndex);
			timeLimit += GameScreen.AdjustTimeLimit(city, info, tier, levelIndex, subLevelIndex);
			scoreGoal += info.scoreGoal;
		}

		/// <summary>
		/// Leaves the board unchanged unless the extra animation exists and contains a
		/// "WallReplacement" widget. That widget is unlinked from its frame before the board
		/// converts its walls from it.
		/// </summary>
		static void SetupWalls(PlayBoard board, City city, LevelInfo levelInfo) {
			if (string.IsNullOrEmpty(levelInfo.extraAnimation)) {
				return;
			}

			string animationName = city.ConvertLegacyExtraAnimations(levelInfo.extraAnimation);
			Node node = new Frame(city.ExtraAnimationsPath()).TryFindNode(animationName);
			if (node == null) {
				return;
			}
			Widget wallWidget = node.TryFind<Widget>("WallReplacement");
			if (wallWidget == null) {
				return;
			}
			wallWidget.Unlink();
			board.ConvertWalls(wallWidget);
		}

		protected virtual void Update(float delta) {
			// Checked on every frame through Root.Updating, which CommonSetup wires up.
			if (WasCheatsHotSpotClicked()) {
				ShowCheatsMenu();
			}
		}

		void ShowCheatsMenu() {
			var menu = new Menu(The.World, 31);
			var section = menu.Section("Main");
			section.Item("Get many Boosts", GetManyBoostsCheat);
			// The tier section appears only for ordinary levels, because only the first
			// constructor sets the handler. The current tier is marked in the labels.
			if (setTierCheatHandler != null) {
				int cheatTier = normalLevelTier;
				var tierSection = menu.Section("Set Current Tier");
				tierSection.Item((cheatTier == 0 ? "Tier 1 (current)" : "Tier 1"), () => setTierCheatHandler(0));
				tierSection.Item((cheatTier == 1 ? "Tier 2 (current)" : "Tier 2"), () => setTierCheatHandler(1));
				tierSection.Item((cheatTier == 2 ? "Tier 3 (current)" : "Tier 3"), () => setTierCheatHandler(2));
				tierSection.Item((cheatTier == 3 ? "Tier 3 replay (current)" : "Tier 3 replay"), () => setTierCheatHandler(3));
			}
			section.Item("Invite Friends - New", () => tasks.Add(The.SocialManager.InviteFriendsViaRequest()));
			Toolbox.AddDebugInfoMenu(menu, null);
			menu.Show();
		}

		void GetManyBoostsCheat() {
			foreach (BoosterType t in Toolbox.GetEnumValues<BoosterType>()) {
				Boosters.SetCount(t, 100);
			}
			// Refreshes the booster panel so it shows the new counts.
			preLevelBoostersTracker.UpdateBoosters(clearTilesGoal, deliverStoneGoal);
		}

		protected override bool HandleAndroidBackButton() {
			BackButton_Clicked();
			return true;
		}

		/// <summary>
		/// The closed check makes Back, or the Android back key, cancel only once, and never after
		/// Play.
		/// </summary>
		void BackButton_Clicked() {
			var ac = new Action(() => {
				closed = true;
				onCancel.SafeInvoke();
				Close();
			});

			if (!closed) ac();
		}

		/// <summary>
		/// Starts the tutorials after the show animation and drops the input lock.
		/// </summary>
		protected override void AfterShow() {
			base.AfterShow();
			tasks.Add(ShowTutorials());
			if (locker != null) {
				locker.Dispose();
				locker = null;
			}
		}

		/// <summary>
		/// Runs up to three one-time tutorials in order: level reward, rewarded video, then goals.
		/// Each one first checks that the dialog is still open and the tutorial has not been shown,
		/// and marks it as shown before displaying it.
		/// </summary>
		IEnumerator<object> ShowTutorials() {
			#region Tutorials within this dialog
			yield return 0.4f; // small fade in animation for dialog
			// Shown only when a story icon with a tier is visible and no other tutorial dialog is
			// open.
			if (!closed && !TutorialType.LevelReward.IsShown() && TutorialDialog.Instance == null) {
				string animationName = Root["StoryIcon"].CurrentAnimation;

				if (animationName == "Tier1" || animationName == "Tier2" || animationName == "Tier3") {
					Widget icon = Root["StoryIcon"]["Icon"];
					if (icon.GloballyVisible) {
						TutorialType.LevelReward.SetAsShown();
						var data = new TutorialData {
							Text = "[94]There are special rewards for finishing levels at greater difficulties.",
							Highlight = Highlight.Arrow,
							HighlightPositionFunc = () => icon.CalcPositionInSpaceOf(The.World),
						};
						yield return NewTutorialDialog(data, city).WaitForDisappear();
					}
				}
			}
			if (!closed && !TutorialType.RewardedVideo.IsShown() && canPlayVideo) {
				while (!IsTopDialog()) yield return 0;
				TutorialType.RewardedVideo.SetAsShown();
				var data = new TutorialData {
					Text = "[7893]Rewarded Video Sam tutorial placeholder, shows up on level start screen for users who have not seen rewarded video",
					Highlight = Highlight.Arrow,
					HighlightPositionFunc = () => Root["BtnMovie"].CalcPositionInSpaceOf(The.World),
				};
				yield return NewTutorialDialog(data, city).WaitForDisappear();
			}

			if (!closed && !TutorialType.StartLevelDialogGoals.IsShown()) {
				while (!IsTopDialog()) yield return 0;
				TutorialType.StartLevelDialogGoals.SetAsShown();
				var goals = Root["Goals"];
				// Hides the booster description so it doesn't cover the highlighted goals.
				preLevelBoostersTracker.HideDescription(forCurrentBooster: true);
				var data = new TutorialData {
					Text = "[11928]Before you start, you can review the goals for any level here",
					Highlight = Highlight.Arrow,
					HighlightPositionFunc = () => goals.CalcCenterInSpaceOf(The.World),
					Accent = Accent.Disabled,
					BoardCellSizeFunc = () => {
						// Maps the goals panel size into world space: the transformed origin is
						// subtracted so only scale and rotation remain, without translation.
						Matrix32 t = goals.CalcTransitionToSpaceOf(The.World);
						return t * goals.Size - t * Vector2.Zero;
					},
					BoardCellsMaskFunc = () => new List<Vector2> { goals.CalcCenterInSpaceOf(The.World) }
				};
				yield return NewTutorialDialog(data, city).WaitForDisappear();
			}
			#endregion
		}

		/// <summary>
		/// Returns the index of the city's resource building whose Levels value times ten starts a
		/// ten-level block containing `level`, or -1. For example, Levels 4 covers indices 40 to
		/// 49.
		/// </summary>
		int GetResourceBuildingIdForLevel(int level) {
			int i = 0;
			foreach (var item in city.GetConfig().ResourceBuildings) {
				int b = item.Levels * 10;
				if (level >= b && level < b + 10) {
					return i;
				}
				++i;
			}
			return -1;
		}

		bool IsResourceExchangeLevel(int level) {
			return city == City.Olympus && level >= 40 && level < 50;
		}

		/// <summary>
		/// Installs the after-show callback, which resets the daily count once a day has passed
		/// since the day's start time, counts this view, and notifies the caller. It then plays the
		/// ad if one is still ready, or explains why none is available.
		/// </summary>
		IEnumerator<object> ButtonRewardedVideoClicked(bool skipVideoWatching = false) {
			#region Setup actions for successful video
			VideoAdManager.AfterShow = () => {
				AudioSystem.ResumeAll();
				Root["BtnMovieGroup"].RunAnimation("On");
				if (Match.Game.TimeServer.GetTime() - The.Progress.RewardedVideoStartLevelDayStartDateTime >= TimeSpan.FromDays(1)) {
					The.Progress.RewardedVideoStartLevelDayStartDateTime = Match.Game.TimeServer.GetTime();
					The.Progress.RewardedVideoStartLevelSeenTodayCount = 0;
				}
				++The.Progress.RewardedVideoStartLevelSeenTodayCount;
				The.Progress.RewardedVideoStartLevelLastSeenDateTime = Match.Game.TimeServer.GetTime();
				onCompleteRewardedVideo.SafeInvoke();
				Match.Kontagent.FireEvent("watched", 1, 1, "rewarded_video", "start_level", "",
					new { P0 = "ironsource" });
			};
			#endregion
			if (VideoAdManager.IsAdReady(VideoAdManager.VideoLocation.StartOfLevel)) {
				AudioSystem.PauseAll();
				VideoAdManager.PlayAd(VideoAdManager.VideoLocation.StartOfLevel);
			} else {
				ShowNoRenraTecVideoAlert();
				yield break;
			}
		}

		void ShowNoRenraTecVideoAlert() {
			// Without a network the no-connection dialog is shown; otherwise a generic "no video"
			// alert.
			if (!Toolbox.IsNetworkAvailable()) {
				new NoInternetConnectionDialog(city == City.LasVegas);
			} else {
				new AlertDialog("[6486]No video available at the time.".Localize(), city == City.LasVegas);
			}
		}

		/// <summary>
		/// Releases the lock first in case the dialog closes before AfterShow has run.
		/// </summary>
		public override void Close() {
			if (locker != null) {
				locker.Dispose();
				locker = null;
			}
			base.Close();
		}
	}
}
