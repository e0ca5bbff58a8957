/*
 * Builds the city map dialog: it loads the scene, level data and controls, either in one call or
 * as a coroutine that parses the scene file in a background operation, and then Loaded attaches
 * event handlers, tasks, ambient sounds and music. Handlers that Loaded subscribes to application,
 * purchase, message and resource-hint events are removed again in Close, and Reopen closes the map
 * and builds a new one for the same city. A per-frame task keeps the reward-calendar countdown and
 * its goal entry in step. ShowHighlight only posts a request, which UpdateHighlightTask later
 * shows as a fading ring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Social;
using Match.Tutorial;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : Dialog, Match.Tournament.IMapInternalsForTournament
	{
		/// <summary>
		/// Waits until the map has been the top dialog for more than 10 frames in a row, resetting
		/// the count whenever another dialog covers it, then shows a message whose Closed callback
		/// exits to the menu. If the map starts closing first, nothing is shown.
		/// </summary>
		IEnumerator<object> ShowEverestCompletedMsgTask()
		{
			int cnt = 0;
			while (!closing) {
				if (IsTopDialog()) {
					if (++cnt > 10) {
						childDialog = new MapHelperMessage("[10012]GlobalMap: Everest completed message placeholder", Sam.Animation.IdleSmiling, SuppressCarnival) { 
							Closed = () => {
								OnBtnExitToMenuClick();
							}
						};
						yield break;
					}
				} else {
					cnt = 0;
				}
				yield return 0;
			}
		}
		/// <summary>
		/// Same debounce as the Everest message: after 11 consecutive frames as the top dialog, it
		/// exits to the menu directly.
		/// </summary>
		IEnumerator<object> ExitToMapTask()
		{
			int cnt = 0;
			while (!closing) {
				if (IsTopDialog()) {
					if (++cnt > 10) {
						OnBtnExitToMenuClick();
						yield break;
					}
				} else {
					cnt = 0;
				}
				yield return 0;
			}
		}
		/// <summary>
		/// Both loading paths call this after the scene exists and before they scale score goals,
		/// so an override must leave levels.tier filled for those loops.
		/// </summary>
		protected virtual void LoadLevels()
		{
			levels = new LevelsGroup(city, false);
			levels.Load();
		}

		void Loading(bool suppressCarnival)
		{
			// The last argument is false only for the two reef cities.
			LoadFromFile(city.GetCityMapScreenScenePath(), Sam.Scene.Layer.Screen, suppressCarnival, city, city != Match.City.BigBarrierReef && city != Match.City.BigBarrierReef2);
			inGameMenuControl = new InGameMenuControl(Root["InGameMenu"], OnBtnExitToMenuClick, false, InGameMenuControl.ExitButtonType.None, city);
			if (city.IsShowingGoalsList()) {
				goals = new MapGoals(city, Root["GlobalGoalsGroup"]);
				// shown is captured by both callbacks, so the Hide and Show animations run once
				// per transition even if OnOpening or OnHidden fires again in the same state.
				var shown = true;
				goals.OnOpening = () => {
					if (shown) {
						shown = false;
						OnUiHide();
						Root["UI"].RunAnimation("Hide");
						Root["ControlPanelGroup"].RunAnimation("Hide");
					}
				};
				goals.OnHidden = () => {
					if (!shown) {
						shown = true;
						OnUiShow();
						Root["UI"].RunAnimation("Show");
						Root["ControlPanelGroup"].RunAnimation("Show");
					}
				};
			}
			borderTexture = new SerializableTexture(city.GetMapBorderTexturePath());

			LoadLevels();
			// Multi-tier cities get doubled goals in tier 1 and tripled goals in tier 2. For
			// example, a tier 2 level with scoreGoal 5000 becomes 15000 with scoreMultiplier 3.
			// This runs once per load on the levels that LoadLevels has just created.
			if (city != City.LasVegas && !city.IsEverest() && !city.IsReef() && !city.IsSingleTierCity()) {
				foreach (var level in levels.tier[1]) {
					level.scoreGoal *= 2;
					level.scoreMultiplier = 2;
				}
				foreach (var level in levels.tier[2]) {
					level.scoreGoal *= 3;
					level.scoreMultiplier = 3;
				}
			}
			// branches maps a level index to its number of branch levels, as MEGACHEAT also reads
			// it.
			if (branches.Count > 0) {
				levels.ExpandBranches(branches);
			}
			// SetupControls runs while the application data lock is held, then the config manager
			// type lock, in that order.
			lock (The.ApplicationData) {
			lock (typeof(CfgManager)) {
			SetupControls();
			}}
			msgGroup = Root["MessagesGroup"];
			if (The.Application.NonSocialMode) {
				msgGroup.Visible = false;
			}
			msgGroup["BtnMessages"].Clicked = BtnMessagesClicked;
			Toolbox.SetupSocialButton(msgGroup["SocialIco"]);
			Root.Tasks.Add(RefreshMsgGroupTask());
		}

		/// <summary>
		/// Coroutine form of Loading. Unlike Loading, it creates the border texture before the
		/// scene, and it waits on the background load, so Root is used only after that yield
		/// resumes.
		/// </summary>
		IEnumerator<object> LoadingAsync(bool suppressCarnival)
		{
			borderTexture = new SerializableTexture(city.GetMapBorderTexturePath());
			yield return BackgroundOperation.Run(() => LoadFromFile(city.GetCityMapScreenScenePath(), Sam.Scene.Layer.Screen, suppressCarnival, city, city != Match.City.BigBarrierReef && city != Match.City.BigBarrierReef2));
			inGameMenuControl = new InGameMenuControl(Root["InGameMenu"], OnBtnExitToMenuClick, false, InGameMenuControl.ExitButtonType.None, city);
			if (city.IsShowingGoalsList()) {
				goals = new MapGoals(city, Root["GlobalGoalsGroup"]);
				var shown = true;
				goals.OnOpening = () => {
					if (shown) {
						shown = false;
						OnUiHide();
						Root["UI"].RunAnimation("Hide");
						Root["ControlPanelGroup"].RunAnimation("Hide");
					}
				};
				goals.OnHidden = () => {
					if (!shown) {
						shown = true;
						OnUiShow();
						Root["UI"].RunAnimation("Show");
						Root["ControlPanelGroup"].RunAnimation("Show");
					}
				};
			}

			LoadLevels();
			if (city != City.LasVegas && !city.IsEverest() && !city.IsReef() && !city.IsSingleTierCity()) {
				foreach (var level in levels.tier[1]) {
					level.scoreGoal *= 2;
					level.scoreMultiplier = 2;
				}
				foreach (var level in levels.tier[2]) {
					level.scoreGoal *= 3;
					level.scoreMultiplier = 3;
				}
			}
			if (branches.Count > 0) {
				levels.ExpandBranches(branches);
			}
			lock (The.ApplicationData) {
			lock (typeof(CfgManager)) {
				// Both locks stay held while the coroutine waits on SetupControlsAsync.
				yield return SetupControlsAsync();
			}}
			msgGroup = Root["MessagesGroup"];
			if (The.Application.NonSocialMode) {
				msgGroup.Visible = false;
			}
			msgGroup["BtnMessages"].Clicked = BtnMessagesClicked;
			Toolbox.SetupSocialButton(msgGroup["SocialIco"]);
			Root.Tasks.Add(RefreshMsgGroupTask());
		}

		/// <summary>
		/// Adds 20000 art, science and tech resources and 1000 gold, plus 5 gems outside Everest,
		/// and marks every key building as built. If any key building was not yet built, it sets
		/// forceRefresh, which makes Loaded reopen the map.
		/// </summary>
		void MEGACHEAT()
		{
			cityData.ArtResources += 20000;
			cityData.ScienceResources += 20000;
			cityData.TechResources += 20000;
			The.Progress.Gold += 1000;
			if (city != Match.City.Everest) {
				The.Progress.GemsResources += 5;
			}
			for (int i = 0; i < cityData.KeyBuildings.Count; ++i) {
				if (!cityData.KeyBuildings[i]) {
					forceRefresh = true;
				}
				cityData.KeyBuildings[i] = true;
			}

			// Appends zero-rated stats until each level has an entry. For example, 12 stats and 20
			// levels adds 8 entries.
			while (cityData.Levels.Count < levels.Count) {
				LevelStats levelStats = new LevelStats {
					rating = 0,
					topScore = 0,
				};
				cityData.Levels.Add(levelStats);
			}
			// item.Key is a level index and item.Value a branch level count. The padding loop
			// above has created cityData.Levels[item.Key] for any key below levels.Count.
			foreach (var item in branches) {
				if (cityData.Levels[item.Key].BranchLevels == null) {
					cityData.Levels[item.Key].BranchLevels = new List<LevelStats>();
				}
				var branchLevels = cityData.Levels[item.Key].BranchLevels;
				while (branchLevels.Count < item.Value) {
					branchLevels.Add(new LevelStats());
				}
			}
		}
		/// <summary>
		/// Runs after either loading path. When invalid is set, it returns right after detaching
		/// ProgressUpdated, so none of the subscriptions or tasks below are created.
		/// </summary>
		protected virtual void Loaded(bool suppressCarnival)
		{
			if (The.Application.ChinaBuildType == ChinaBuildTypeEnum.GOVTCHEAT) {
				MEGACHEAT();
			}

			// loaded is set before the invalid check, so it is true even for a map that stops
			// here.
			loaded = true;
			if (invalid) {
				The.SocialManager.ProgressLoaded -= ProgressUpdated;
				return;
			}
			var likeeGroup = map.TryFindNode("LikeeGroup");
			if (likeeGroup != null) {
				likeeGroup.Find<SimpleText>("Text").OverflowMode = TextOverflowMode.Ellipsis;
			}
			foreach (var t in Root.DescendantsOf<SimpleText>("DealText")) {
				t.OverflowMode = TextOverflowMode.Ellipsis;
			}
			var signText = map.TryFindNode("SignText");
			if (signText != null) {
				// Sign texts are localized in place, and rescaling is skipped for NorthPole2.
				foreach (RichText t in signText.Nodes.OfType<RichText>()) {
					t.Text = Toolbox.LocalizeAndStripBracketsWithText(t.Text);
					if (city != Match.City.NorthPole2) {
						t.RescaleToFitWidth(0.5f);
					}
				}
			}
			Show();
			ApplyLocalization();
			RefreshAvatar();
			UpdateResourceExchangeButton();
			var soundMarkers = map.TryFindNode("SoundMarkers");
			if (soundMarkers != null) {
				// Slot 0 holds the port ambience and slot 1 the city ambience. For the reef
				// cities, the port sound is stopped before slot 0 is replaced with the above-water
				// sound, and Close stops whatever each slot holds at that time.
				positionalSounds = new PositionalSound[2];
				positionalSounds[0] = new PositionalSound(soundMarkers, "Port", "PortAtmo", 0.5f);
				if (city == Match.City.Rome) {
					positionalSounds[1] = new PositionalSound(soundMarkers, "City", "Rome/RomeStreetsAmbient", 0.5f);
				} else if (city == Match.City.Paris) {
					positionalSounds[1] = new PositionalSound(soundMarkers, "City", "Paris/ParisAmbient", 0.5f);
				} else if (city == Match.City.NorthPole) {
					positionalSounds[1] = new PositionalSound(soundMarkers, "City", "NorthPole/Ambient", 0.5f);
				} else if (city == Match.City.BBQParty) {
					positionalSounds[1] = new PositionalSound(soundMarkers, "City", "BBQParty/GardenAmbient", 0.2f);
				} else if (city == Match.City.BigBarrierReef || city == Match.City.BigBarrierReef2) {
					positionalSounds[0].Stop();
					positionalSounds[0] = new PositionalSound(soundMarkers, "AboveWater", "BigBarrierReef/AboveWater", 0.5f);
					positionalSounds[1] = new PositionalSound(soundMarkers, "UnderWater", "BigBarrierReef/UnderWater", 0.5f);
				} else {
					positionalSounds[1] = new PositionalSound(soundMarkers, "City", "CityStreets", 0.5f);
				}
				// The marker node is removed from the scene once both sounds have been built from
				// it.
				soundMarkers.Unlink();
			}
			// Every handler added in these lines is removed in Close; a new subscription here
			// needs a matching removal there.
			The.Application.OrientationChanged += OrientationChanged;
			BFGPurchaseManager.ProductPurchased += PurchaseHandler;
			BFGPurchaseManager.RestorePurchasesSuccess += Reopen;
			FBMessages.OnLifeAdded += LivesChanged;
			ShowResourcesHintEvent += ShowGetAdditionalResourcesHint;
			// When the cheat is on, the last lottery time is set 24 hours before the server time.
			isLotteryCheatOn = The.Application.InfiniteLotteryTicketsCheat || The.Application.CommandLineFlags[CommandLineFlag.ShowLotteryEachRun];
			if (isLotteryCheatOn) {
				The.Progress.LatestLotteryTimeStamp = TimeServer.GetTime(false) - new TimeSpan(24, 0, 0);
			} else if (The.Application.ChinaGameMode && !The.Progress.LatestLotteryTimeStamp.HasValue) {
				// On china we don't show Lottery on new city play, so for first time we should immersely set LatestLotteryTimeStamp to have consistent rules
				The.Progress.LatestLotteryTimeStamp = TimeServer.GetTime(false);
				// This branch stamps the current time only while no timestamp exists, and saves it
				// at once.
				The.ApplicationData.Save();
			}
			if (!city.IsChallengeCity()) {
				this.tasks.Add(CheckLotteryTask());
			}
			The.SocialManager.Synced += FacebookSynced;
			The.SocialManager.TrySync();
			SocialActionsManager.PauseUpdate = false;
			// A non-null camera selects the Cutscene animation instead of Normal.
			Root.RunAnimation(camera == null ? "Normal" : "Cutscene");
			tasks.Add(ProcessAfterLevelTutorials());
			tasks.Add(UpdateHighlightTask());
			if (The.Progress.CanOfferStarterPackInShop()) {
				tasks.Add(UpdateStarterPackIcon());
			} else {
				Root["StarterPackGroup"].Visible = false;
			}
			// The greeting plays 0.7 s later and only when arriving from the map or the main menu.
			// It is kept in playingVO so that Close can fade it out.
			if (fromMapOrMainMenu) {
				tasks.Add(Toolbox.Timer(0.7f, () => {
					playingVO = PlayGreetings();
				}));
			}
			// Creates the connect task at most once per map instance. It is created when
			// progressAdvancedBranch differs from -2, the value Reopen() passes, or when a card
			// was newly unlocked.
			if (!connectCTATaskCreated) {
				if (progressAdvancedBranch != -2 || unlockedNewCard >= 0) {
					connectCTATaskCreated = true;
					tasks.Add(ShowConnectCTATask());
				}
			}
			Root.Updating += Update;
			Root.Updated += workflow.Update;
			Root.Updated += (delta) =>
			{
				UpdateCamera();
			};
			UpdateLogInGoal();
			// Set by MEGACHEAT when it built a key building. Reopen() then rebuilds the map with
			// branch -2 and keeps the music playing.
			if (forceRefresh) {
				forceRefresh = false;
				Reopen();
			}
			if (enableShopButtonHighlightNextTime) {
				enableShopButtonHighlightNextTime = false;
				shopButtonHighlight = true;
			}
			PlayCityMusic();

			AddCcsButton();

			WelcomeBack.TryShowWelcomeBackDialog(
				city,
				() => RefreshMoneyAndResources()
			);
		}

		/// <summary>
		/// This method only hides: for cities other than Everest and LasVegas, it hides the
		/// calendar group whenever the group exists.
		/// </summary>
		private void RefreshRewardCalendarIco()
		{
			if (rewardCalendarGroup != null && !city.IsEverest() && city != Match.City.LasVegas) {
				rewardCalendarIcoVisible = false;
				rewardCalendarGroup.Visible = false;
			}
		}

		/// <summary>
		/// Never ends on its own and updates once per frame. The time left is one day minus
		/// CalcResetAndLocalTimeDiff, clamped at zero. For example, a 20 h difference gives 14400
		/// s, and a difference over 24 h gives 0.
		/// </summary>
		IEnumerator<object> UpdateRewardCalendarTask()
		{
			Widget timer = rewardCalendarGroup["TimeLeft"];
			while (true) {
				RefreshRewardCalendarIco();
				var resetAndLocalDiff = RewardCalendar.CalcResetAndLocalTimeDiff();
				long sec = (long)(new TimeSpan(1, 0, 0, 0) - resetAndLocalDiff).TotalSeconds;
				if (sec < 0) {
					sec = 0;
				}
				rewardCalendarTimeLeft = sec;
				timer.Text = Toolbox.GetFormattedTime(sec);
				RefreshRewardCalendarGoal();

				yield return null;
			}
		}

		/// <summary>
		/// Yields 2 before the first check. Each time the blocking conditions clear, it yields 2
		/// again and checks once more, so the popup waits until popups stay allowed through a full
		/// wait.
		/// </summary>
		protected IEnumerator<object> ShowRewardCalendarPopupIfNeedTask()
		{
			yield return 2;
			while (!CanShowPopups() || flyingToViewTarget || kbBuildAnims > 0) {
				yield return null;
				if (!CanShowPopups() || flyingToViewTarget || kbBuildAnims > 0) {
					continue;
				}
				yield return 2;
			}
			var cityData = city.Data(The.Progress);
			// In both branches a pending silent-claim flag is cleared and saved. When an
			// auto-popup is due, the calendar shows anyway; otherwise it shows only for a pending
			// flag.
			if (RewardCalendar.ShouldTriggerAutoPopup()) {
				if (cityData.NotificationAboutSilentRewardCalendarClaimPending) {
					// we are showing popup now, so just clear flag
					cityData.NotificationAboutSilentRewardCalendarClaimPending = false;
					The.ApplicationData.Save();
				}
				ShowRewardCalendar(true);
			} else {
				// Check for missed claims, when player haven't started this city during day or day newly rewarded
				if (cityData.NotificationAboutSilentRewardCalendarClaimPending) {
					cityData.NotificationAboutSilentRewardCalendarClaimPending = false;
					The.ApplicationData.Save();
					ShowRewardCalendar(true);
				}
			}
		}

		/// <summary>
		/// The counter is capped by config. For example, with a maximum of 3, a counter of 3 stays
		/// at 3.
		/// </summary>
		private void ShowRewardCalendar(bool increaseAutoPopupCounter = false)
		{
			if (increaseAutoPopupCounter) {
				The.Progress.DailyRewardAutoPopupCounter = Math.Min(The.Progress.DailyRewardAutoPopupCounter + 1, The.Config.RewardCalendarMaxAutoPopUpPerSession);
			}
			// Event, challenge and mutable screens send resource rewards to the current main city,
			// so the callback shows a tip naming that city instead of flying resources here.
			var isEventScreen = city.IsEventCity() || city.IsChallengeCity() || city.IsMutableCity();
			var actualCity = isEventScreen ? The.Progress.GetCurrentCity() : city;
			RewardCalendar.ShowRewardOrSaver(
				city, 
				(rewardBonus) => {
					// Show hint with reward because resource was sent through app server to main menu city
					if (actualCity != city && rewardBonus != null && rewardBonus.IsResource) {
						ShowPopupTip("[6529]Your gift has been sent to city {0}".Localize(actualCity.GetLocalizationName()), true);
					}
					RefreshMoneyAndResources(false, Map.RefreshFlags.All);
					RefreshRewardCalendarIco();
				}
			);
		}

		/// <summary>
		/// When the calendar is off even offline, or the level-completion trigger in config is 0,
		/// any goal is removed and its references cleared. Otherwise the goal is created on first
		/// use, and rewardCalendarGoalShiny remembers the last reward animation so Shiny or Def
		/// runs only when the claim state changes.
		/// </summary>
		private void RefreshRewardCalendarGoal()
		{
			if (!RewardCalendar.EnabledOffline || The.Config.RewardCalendarTriggerAutoPopupOnLevelCompletion == 0) {
				if (rewardCalendarGoal != null) {
					goals.RemoveGoal(rewardCalendarGoal);
					rewardCalendarGoal = null;
                    rewardCalendarGoalTimer = null;
                    rewardCalendarGoalChestsIcon = null;
				}
				return;
			}
			if (rewardCalendarGoal == null) {
				rewardCalendarGoal = goals.CreateGoal(9f, "RewardCalendar");
				rewardCalendarGoal.Clicked = RewardCalendarGoalClicked;
				rewardCalendarGoalTimer = rewardCalendarGoal.Slot["Timer"];
				rewardCalendarGoalChestsIcon = rewardCalendarGoal.Slot["Chests"];
                rewardCalendarGoalReward = rewardCalendarGoal.Slot["Reward"];
                (rewardCalendarGoalTimer as IText).OverflowMode = TextOverflowMode.Ellipsis;
            }
			if (!RewardCalendar.ClaimedToday()) {
				if (!rewardCalendarGoalShiny) {
					rewardCalendarGoalShiny = true;
                    rewardCalendarGoalReward.RunAnimation("Shiny");
                }
			} else {
				if (rewardCalendarGoalShiny) {
					rewardCalendarGoalShiny = false;
                    rewardCalendarGoalReward.RunAnimation("Def");
                }
			}
			// Reached only when the offline check passed, so this state shows the NoInternet
			// animation rather than removing the goal.
			if (!RewardCalendar.Enabled) {
				rewardCalendarGoal.Slot.SwitchAnimation("NoInternet");
				return;
			}
			// The timer text is refreshed only while the goals list is open. It counts to local
			// midnight, so 21:30 gives 9000 s.
			if (goals.Opened) {
				var today = TimeServer.GetTime(false).ToLocalTime();
				var untilTomorrow = today.Date.AddDays(1) - today;
				rewardCalendarGoalTimer.Text = Toolbox.GetFormattedTime((long)untilTomorrow.TotalSeconds);
				rewardCalendarGoalChestsIcon.SwitchAnimation(RewardCalendar.CurrentChest.ToString());
			}
			if (RewardCalendar.ClaimedToday()) {
				rewardCalendarGoal.Slot.SwitchAnimation("Tomorrow");
			} else {
				rewardCalendarGoal.Slot.SwitchAnimation("Today");
			}
		}
		/// <summary>
		/// Searches the fading-part bullets first and then the main bullets, each from the last
		/// entry back, for one whose avatar shows HardHatGroup. It returns that list with the
		/// index, or null when neither list has one.
		/// </summary>
		Tuple<List<Button>, int> GetBuildingRushBulletIndex()
		{
			Func<List<Button>, int> findIndex = (list) => {
				for (int i = list.Count - 1; i >= 0; i--) {
					var fbAvatarSlot = list[i]["FbAvatar"];
					if (fbAvatarSlot.TryFind<Widget>("HardHatGroup").Visible) {
						return i;
					}
				}
				return -1;
			};
			var index = findIndex(currentFadingPartBullets);
			if (index != -1) {
				return Tuple.Create(currentFadingPartBullets, index);
			}
			index = findIndex(bullets);
			if (index != -1) {
				return Tuple.Create(bullets, index);
			}
			return null;
		}
			
		Button GetBuildingRushBullet()
		{
			var res = GetBuildingRushBulletIndex();
			if (res == null) return null;
			return res.Item1[res.Item2];
		}

		/// <summary>
		/// Returns the last visible, enabled bullet, skipping members of hideGroup while
		/// hideGroupBulletsHidden is set, or null when none qualifies.
		/// </summary>
		protected virtual Button GetLastBullet()
		{
			for (int i = bullets.Count - 1; i >= 0; i--) {
				var b = bullets[i];
				if (b.Visible && b.Enabled) {
					if (!hideGroupBulletsHidden || !hideGroup.Contains(b)) {
						return b;
					}
				}
			}

			return null;
		}
		private void RewardCalendarGoalClicked()
		{
		// Flies to the last bullet only while the calendar is online and today's reward is
		// unclaimed.
		if (RewardCalendar.Enabled && !RewardCalendar.ClaimedToday()) {
				var bullet = GetLastBullet();
				if (bullet != null) {
					ZoomAndFlyToFromGoal(bullet, false);
				}
			}
		}

		protected virtual void PlayCityMusic()
		{
			PlayMusicSafe(city.Id() + "/Map");
		}

		/// <summary>
		/// Picks the city track when Audio/Music/&lt;name&gt;.sound exists. Otherwise it plays Map
		/// if the VO bundle attaches, and Map_CUT if it does not.
		/// </summary>
		protected void PlayMusicSafe(string musicName)
		{
			const string Ext = ".sound";
			string path = "Audio/Music/" + musicName + Ext;
			if (AssetsBundle.Instance.FileExists(path)) {
				The.SoundManager.PlayMusic(musicName, true);
			} else if (DLCBundles.VO.Attach()) {
				The.SoundManager.PlayMusic("Map", true);
			} else {
				The.SoundManager.PlayMusic("Map_CUT", true);
			}
		}

		protected virtual Lime.Sound PlayGreetings()
		{
			// Everest uses the shared Welcome folder, and other cities use a folder under their
			// id.
			if (city == Match.City.Everest) {
				return Toolbox.PlayRandomVOFromFolder("Welcome");
			}
			return Toolbox.PlayRandomVOFromFolder(city.Id() + "/Welcome");
		}

		public void LivesChanged()
		{
			infiniteLivesIco = false;

			((Widget)Root["LivesCount"]).Text = The.Progress.Lives.ToString();
			// LasVegas always shows the infinite-lives animation, whatever the lives count is.
			if (The.Progress.InfiniteLives() || city == Match.City.LasVegas) {
				Root["LivesCountGroup"].RunAnimation("Infinite");
				infiniteLivesIco = true;
			} else {
				Root["LivesCountGroup"].RunAnimation("Normal");
			}
		}
		/// <summary>
		/// Does nothing when the city shows no goals list.
		/// </summary>
		void UpdateLogInGoal()
		{
			if (goals == null) {
				return;
			}
			// Any existing login goal is removed first, so the goal is rebuilt each time while the
			// player is not connected and social mode is on.
			if (logInGoal != null) {
				goals.RemoveGoal(logInGoal);
				logInGoal = null;
			}
			var isConnected = The.SocialManager.IsConnected;
			if (logInGoal == null && !isConnected && !The.Application.NonSocialMode) {
				logInGoal = goals.CreateGoal(20f, "FBConnect");
				Toolbox.SetupSocialNodes(logInGoal.Slot);
				logInGoal.Text = "[894]Log in to Gummy Drop!".Localize();
				logInGoal.Clicked = () => {
					goals.Opened = false;
					new FBCallToAction(city.KontagentName());
				};
			} else if (logInGoal != null && isConnected) {
				goals.RemoveGoal(logInGoal);
				logInGoal = null;
			}
		}
		void OrientationChanged()
		{
			if (goals != null) {
				goals.OrientationChanged();
			}
			RefreshHud();
			ReorientView();
			// ccsRefresh is set only when the orientation actually flips since the last recorded
			// value.
			if (ccsPrevIsPortrait != The.Application.IsPortraitOrientation) {
				ccsRefresh = true;
				ccsPrevIsPortrait = The.Application.IsPortraitOrientation;
			}
		}

		protected void ReorientView()
		{
			// Outside unlimited scrolling, the scale is clamped to the map limits. The target is
			// set to the clamped current scale, which drops any zoom that was still in progress.
			if (ScrollingMode != MapScrollingMode.Unlimited) {
				viewScale = Mathf.Clamp(viewScale, MapScaleMin, MapScaleMax);
				targetViewScale = Mathf.Clamp(viewScale, MapScaleMin, MapScaleMax);
			}
		}
		void Reopen()
		{
			Reopen(-2, true);
		}
		/// <summary>
		/// Does nothing while closing. It closes any tutorial and child dialog first, turns off
		/// saving on close, and optionally keeps the music. The map is rebuilt only when its root
		/// is visible and attached; otherwise it is just closed.
		/// </summary>
		void Reopen(int progressAdvanceBranch, bool leaveMusic)
		{
			if (closing) {
				return;
			}
			if (TutorialDialog.Instance != null) {
				TutorialDialog.Instance.Close(false);
			}
			if ((childDialog != null) && !childDialog.IsClosed) {
				childDialog.Close();
			}
			dontSaveOnClose = true;
			leaveMusicOnClose = leaveMusic;
			if (Root.Visible && Root.Parent != null) {
				Close();
				Create(city, progressAdvanceBranch);
			} else {
				Close();
			}
		}

		/// <summary>
		/// A negative subLevel selects a main bullet. Otherwise branch bullets are looked up by
		/// level, and null comes back when the level has no branch list or the index is past its
		/// end.
		/// </summary>
		protected Button GetBullet(int level, int subLevel)
		{
			if (subLevel < 0) {
				if (level >= bullets.Count) {
					return null;
				}
				return bullets[level];
			}
			List<Button> subBullets;
			if (branchBullets.TryGetValue(level, out subBullets)) {
				if (subLevel >= subBullets.Count) {
					// Oopsie, looks like design shifted bullet, so actual map don't fit design file
					return null;
				}
				return subBullets[subLevel];
			}
			return null;
		}
		void BtnMessagesClicked()
		{
			// resourceTask is shared by both Inbox callbacks, so a direct money refresh on close
			// happens only when no resource flight was started.
			IEnumerator<object> resourceTask = null;
			var tip = GetResBar()["ResToFurtherCityTip"];
			var tipLayer = tip.Layer;
			// Stops a running highlight on the messages button and resets its animation before the
			// inbox opens.
			if (higlightTask != null && !higlightTask.Completed) {
				Root.Tasks.Stop(t => t == higlightTask);
				msgGroup["BtnMessagesGroup"].RunAnimation("Def");
			}
			msgGroup["BtnMessagesGroup/Highlight"].RunAnimation("Stop");
			new Inbox(
				city.IsEverest() ? null : this, 
				(resourceType) => {
					var currentCity = The.Progress.GetCurrentCity();
					// Resources for this city, or of type None, fly here; gifts meant for another
					// current city only show a tip.
					if (currentCity == city || resourceType == ResourceBuildingType.None ) {
						resourceTask = FlyResourcesTask(ResBuildingTypeToFlyResType(resourceType));
						workflow.Add(resourceTask);
					} else {
						ShowPopupTip("[6529]Your gift has been sent to city {0}".Localize(currentCity.GetLocalizationName()), true);
					}
				}, 
				() => {
					// The tip layer is restored 0.25 s after the inbox closes, using the layer
					// captured before it opened.
					workflow.Add(RestoreTipLayerTask(tip, tipLayer));
					LivesChanged();
					if (resourceTask == null) {
						RefreshMoneyAndResources();
					}
				});
		}

		IEnumerator<object> RestoreTipLayerTask(Lime.Widget tipWidget, int originalLayer)
		{
			yield return 0.25f;
			tipWidget.Layer = originalLayer;
		}

		/// <summary>
		/// Launches 10 resources 0.05 s apart, about 0.5 s in all, from the messages group position
		/// shifted by minus half its height in Y.
		/// </summary>
		IEnumerator<object> FlyResourcesTask(FlyResourceType resourceType)
		{
			var amount = 10;
			var delay = 0.5f / amount;
			for (int i = 0; i < amount; i++) {
				var pos = Root["MessagesGroup"].Position;
				pos += new Vector2(0, -(Root["MessagesGroup"].Size / 2f).Y);
				FlyResource(pos, Vector2.One, resourceType);
				yield return delay;
			}
		}
		public override void Close()
		{
			// Returns early for a map that is already closed or a dummy.
			if (IsClosed || isDummy) {
				return;
			}
			childDialog = null;
			OnClosing();
			inGameMenuControl.DisableClicks = true;
			The.SocialManager.Synced -= UpdateFriendsOnMap;
			The.SocialManager.ProgressLoaded -= ProgressUpdated;
			The.SocialManager.Synced -= FacebookSynced;
			The.Application.OrientationChanged -= OrientationChanged;
			BFGPurchaseManager.ProductPurchased -= PurchaseHandler;
			BFGPurchaseManager.RestorePurchasesSuccess -= Reopen;
			FBMessages.OnLifeAdded -= LivesChanged;
			ShowResourcesHintEvent -= ShowGetAdditionalResourcesHint;
			if (playingVO != null && !playingVO.IsStopped) {
				playingVO.Stop(0.5f);
			}
			// Reopen sets dontSaveOnClose, so a rebuild skips saving, and it keeps the music when
			// asked to.
			if (!dontSaveOnClose) {
				SaveViewPosAndApplicationData(false);
			}
			if (!leaveMusicOnClose) {
				The.SoundManager.PlayMusic(null);
			}
			if (positionalSounds != null) {
				foreach (var sound in positionalSounds) {
					sound.Stop();
				}
			}
			// Preloaded textures are discarded before the base dialog closes.
			preloadedTexturesHandlers.ForEach(t => t.Discard());
			base.Close();
		}

		/// <summary>
		/// Waits 0.2 s and then until the map is on top. On Everest with 26 level entries, after a
		/// return with progressAdvancedBranch -1, the secondary-level tutorial is marked as shown
		/// without being displayed.
		/// </summary>
		IEnumerator<object> ProcessAfterLevelTutorials()
		{
			yield return 0.2f;
			while (!IsTopDialog()) {
				yield return 0;
			}
			if (progressAdvancedBranch == -1 && !closing) {
				int lastLevel = cityData.Levels.Count - 1;
				if (city == Match.City.Everest && lastLevel == 25 && !Tutorial.TutorialType.SecondaryLevelOpened.IsShown()) {
					Tutorial.TutorialType.SecondaryLevelOpened.SetAsShown();
				}
			}
		}

		/// <summary>
		/// Records a request only if a highlight can be shown right now. A pending request is
		/// dropped by the task only once highlightTimer reads exactly 0 while it still cannot be
		/// shown.
		/// </summary>
		void ShowHighlight(Vector2 position, float radius, bool showUnderOtherDialogs)
		{
			if (CanShowHighlight()) {
				highlightSettings = new HighlightSettings
				{
					Target = position,
					Radius = radius,
					ShowUnderOtherDialogs = showUnderOtherDialogs
				};
				highlightTimer = 5f;
			}
		}

		IEnumerator<object> UpdateHighlightTask()
		{
			// The highlight starts fully transparent, keeping its base color for later fade-ins.
			var baseColor = highlight.Color;
			highlight.Color = baseColor * Color4.FromFloats(1, 1, 1, 0);
			while (true) {
				if (!highlightSettings.HasValue) {
					yield return 0;
					continue;
				}
				// An unshowable or off-screen request is kept and retried each frame until
				// highlightTimer reaches 0.
				if (!CanShowHighlight() || !HighlightIsInView()) {
					if (highlightTimer == 0f) {
						highlightSettings = null;
					}
					yield return 0;
					continue;
				}
				var h = highlightSettings.Value;
				highlight.Target = h.Target;
				highlight.Radius = h.Radius;
				// The request is cleared before the fade, so a new ShowHighlight during the hold
				// ends the hold and is shown next.
				highlightSettings = null;

				yield return Toolbox.FadeIn(highlight, baseColor, 0.5f);
				highlightTimer = 3.0f;
				while (highlightTimer > 0 && !Input.WasMousePressed() && !highlightSettings.HasValue) {
					yield return 0;
				}
				// An early end from a click or a new request fades out in 0.25 s; an expired timer
				// fades out in 0.8 s. Either way a 0.5 s pause follows.
				yield return Toolbox.FadeOut(highlight, highlightTimer > 0 ? 0.25f : 0.8f);
				yield return 0.5f;
			}
		}

		private bool CanShowHighlight()
		{
			bool showUnderOtherDialogs = highlightSettings.HasValue && highlightSettings.Value.ShowUnderOtherDialogs; 
			// ShowUnderOtherDialogs lets a request skip the top-dialog and tutorial checks, but
			// never a camera cutscene or closing.
			return ((IsTopDialog() && TutorialDialog.Instance == null) || showUnderOtherDialogs) && camera == null && !closing;
		}

		private bool HighlightIsInView()
		{
			// Reads highlightSettings.Value, so it relies on the task having checked HasValue
			// first. The box has sides of twice the radius around the target.
			var h = highlightSettings.Value;
			var radScale = new Vector2(h.Radius, h.Radius);
			return IsBoxInView(h.Target - radScale, h.Target + radScale);
		}
	}
}
