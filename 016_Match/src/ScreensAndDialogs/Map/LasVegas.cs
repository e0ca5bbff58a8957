/*
 * Builds and runs the Las Vegas city map: casino ("KB") buttons and bullets, a recharge timer on
 * the first casino, a limousine arrival animation, a day/night variant, tutorials, the casino book
 * and a weighted random cinema reward. After the inner map loads, OnAfterInnerMapLoaded wires the
 * buttons and goals and queues tutorials. Per-index click handlers are created lazily by
 * GetKBHandler and cached in kbHandlers. SetupKBBullets and InvokeKB only read that cache, so a
 * handler must already exist for an index before those run. Update polls the timer buttons every
 * frame, and coroutine tasks drive the animations and tutorials.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Lime;
using ProtoBuf;
using Match.Tutorial;
using Match.RewardDialogs;
using TravelMatch.Types.Sam;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class LasVegas : Map
	{
		/// <summary>
		/// Localization keys for casino names, indexed by casino (KB) index 0 to 17; the
		/// under-construction message and the jackpot goal text read this table by that index.
		/// </summary>
		public static string[] CasinoNames = new string[] {
			"[8179]LV_CASINO_1_NAME",
			"[8180]LV_CASINO_2_NAME",
			"[8181]LV_CASINO_3_NAME",
			"[8182]LV_CASINO_4_NAME",
			"[8183]LV_CASINO_5_NAME",
			"[8184]LV_CASINO_6_NAME",
			"[8185]LV_CASINO_7_NAME",
			"[8186]LV_CASINO_8_NAME",
			"[8187]LV_CASINO_9_NAME",
			"[8188]LV_CASINO_10_NAME",
			"[8189]LV_CASINO_11_NAME",
			"[8190]LV_CASINO_12_NAME",
			"[8191]LV_CASINO_13_NAME",
			"[8192]LV_CASINO_14_NAME",
			"[8193]LV_CASINO_15_NAME",
			"[8194]LV_CASINO_16_NAME",
			"[8195]LV_CASINO_17_NAME",
			"[8196]LV_CASINO_18_NAME",
		};

		public enum Daytime
		{
			Day,
			Night
		};

		/// <summary>
		/// Compared against progressAdvancedBranch; when equal, unfinished bullets are first hidden
		/// and then shown again as needed after the map loads.
		/// </summary>
		public const int AdvKB = -3;
		/// <summary>
		/// A casino counts as built, and its bullet is visible and its dialog opens, only when its
		/// entry in KBBuildStates equals this value.
		/// </summary>
		public const int BuildingBuiltState = 4;

		/// <summary>
		/// Cache of click handlers keyed by casino index, filled by GetKBHandler and read directly
		/// by SetupKBBullets and InvokeKB.
		/// </summary>
		private readonly Dictionary<int, Action> kbHandlers = new Dictionary<int, Action>();

		/// <summary>
		/// The bullet widgets which where dynamically created.
		/// </summary>
		private readonly List<Widget> kbBullets = new List<Widget>();

		/// <summary>
		/// Buttons polled in Update; the jackpot icon code treats entry 0 as the first casino's
		/// button, which SetupKeyBuilding adds for id 0.
		/// </summary>
		private readonly List<TimerButtonInfo> timerButtons = new List<TimerButtonInfo>();

		private class TimerButtonInfo
		{
			public Button Button;
			public bool Recharging;
			public Func<double> GetSecondsLeft;
			public Func<double> GetTimeout;
		};

		private Goal goalKB00Jackpot;
		private List<Goal> goalsCompleteNextTenLevels = new List<Goal>();
		/// <summary>
		/// Last highlight state applied to the casino book button, so its Start/Stop animation is
		/// run only when the state changes.
		/// </summary>
		private bool casinoBookIcoHighlightd = false;

		protected override Camera.ScrollMode DefaultScrollingMode
		{
			get { return Camera.ScrollMode.Horizontal; }
		}

		public override float MaxScrollOffset { get { return 100f; } }

		/// <summary>
		/// Shifts the scroll range right by MaxScrollOffset (100) on both ends, plus 15 more on the
		/// maximum; with a base range of 0..500, the result is 100..615.
		/// </summary>
		public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
		{
			base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
			min.X += MaxScrollOffset;
			max.X += MaxScrollOffset + 15; // fix left border (graphic)
		}

		/// <summary>
		/// Small state machine. When idle, it only notes whether a countdown has started and draws
		/// nothing that frame. When recharging and the time goes negative, it plays the "Fill"
		/// animation and goes idle. Otherwise it shows the remaining time, and the bar is 1 -
		/// left/timeout; for example 30 s left of 120 gives 0.75.
		/// </summary>
		private void UpdateTimerButtonState(TimerButtonInfo info)
		{
			double secondsLeft = info.GetSecondsLeft();
			if (!info.Recharging) {
				info.Recharging = secondsLeft > 0;
				return;
			}
			if (secondsLeft < 0) {
				info.Recharging = false;
				info.Button["Timer"].RunAnimation("Fill");
				return;
			}

			info.Button["Timer/Timer"].Text = Toolbox.GetFormattedTime(TimeSpan.FromSeconds(secondsLeft), true).Localize();

			Toolbox.SetProgressBar(
				info.Button["Timer"], "Progress", "Fill", 1 - secondsLeft / info.GetTimeout());
		}

		protected override void Update(float dt)
		{
			base.Update(dt);
			foreach (var info in timerButtons) {
				UpdateTimerButtonState(info);
			}
		}

		/// <summary>
		/// Plays only the first limousine segment ("0to1") and then parks it on "Stop0".
		/// </summary>
		public IEnumerator<object> LimuzineTaskA()
		{
			Widget arr = Root["ArrivalAni"];
			arr.RunAnimation("0to1");
			yield return Task.WaitForAnimation(arr.DefaultAnimation);
			arr.RunAnimation("Stop0");
		}

		/// <summary>
		/// Plays all 18 segments "0to1" through "17to18", with the camera following the "Camera"
		/// node inside ArrivalAni, then releases the camera and parks on "Stop17".
		/// </summary>
		public IEnumerator<object> LimuzineTaskB()
		{
			Widget arr = Root["ArrivalAni"];
			Camera.CameraTargetWidget = Root["ArrivalAni"]["Camera"];
			for (int i = 0; i < 18; i++) {
				arr.RunAnimation("{0}to{1}".Format(i, i + 1));
				yield return Task.WaitForAnimation(arr.DefaultAnimation);
			}
			yield return Task.WaitForAnimation(arr.DefaultAnimation);
			Camera.CameraTargetWidget = null;
			arr.RunAnimation("Stop17");
		}

		/// <summary>
		/// Plays segments "from to from+1" up to "to-1 to to" while the camera follows the
		/// limousine. It then releases the camera and parks on "Stop{to-1}". For example, from=2
		/// and to=5 plays 2to3, 3to4 and 4to5, then Stop4. When from &gt;= to, no segment runs.
		/// </summary>
		public IEnumerator<object> LimuzineTask(int from, int to)
		{
			Widget arr = Root["ArrivalAni"];
			Camera.CameraTargetWidget = Root["ArrivalAni"]["Camera"];
			for (int i = from; i < to; i++) {
				arr.RunAnimation("{0}to{1}".Format(i, i + 1));
				yield return Task.WaitForAnimation(arr.DefaultAnimation);
			}
			yield return Task.WaitForAnimation(arr.DefaultAnimation);
			Camera.CameraTargetWidget = null;
			arr.RunAnimation("Stop{0}".Format(to - 1));
		}

		/// <summary>
		/// Returns the cached handler when kbIdx is below the cache count; otherwise it builds a
		/// new handler, stores it under kbIdx and returns it.
		/// </summary>
		private Action GetKBHandler(int kbIdx)
		{
			if (kbIdx < kbHandlers.Count) {
				return kbHandlers[kbIdx];
			}
			int iClone = kbIdx;
			kbHandlers[kbIdx] = () => {
				// An unbuilt casino only shows a message. A built one records itself as last
				// visited and opens its dialog.
				if (CityConfigs.GetLVConfig().KBBuildStates[kbIdx] != BuildingBuiltState) {
					ChildDialog = new MapHelperMessage(
					                                   "[8198]{0} is under construction! Check back again!".Localize(CasinoNames[kbIdx].Localize()),
					                                   samAnimation: SamAnimation.IdleSmiling);
					return;
				}
				The.ApplicationData.LasVegasData.LastVisitedKBIdx = kbIdx;
				LasVegasLevelTracker tracker = new LasVegasLevelTracker(iClone);
				// The first callback plays: it closes the map behind a crossfade into the game
				// scene and starts the tracker's level. The second callback refreshes money, the
				// jackpot icon and goals after the dialog changes them.
				ChildDialog = tracker.ShowKBDialog(kbIdx, delegate {
					OnClosing();
					new ScreenCrossfadeScene(CityExtensions.CrossfadeToGameScenePath(City.LasVegas), delegate {
						Close();
						tracker.Play();
					});
				}, delegate {
					RefreshMoneyAndResources();
					UpdateKB00JackpotIcon();
					RefreshGoals();
				}, false);
			};
			return kbHandlers[kbIdx];
		}

		protected override void OnAfterInnerMapLoaded()
		{
			base.OnAfterInnerMapLoaded();

			// Fetches new random levels in the background when the model says its set is stale;
			// the completion callback does nothing.
			if (Match.LVKB00.Model.NeedReloadLevelsFromServer()) {
				Root.Tasks.Add(Match.LVKB00.Model.LoadRandomLevelsFromServer(delegate { }));
			}

			Widget casinoBook = Root["CasinoBook"];
			Root["PassportGroup"].Visible = false;
			Root["CasinoBook"].RunAnimation("Show");

			LasVegasConfig lvConfig = CityConfigs.GetLVConfig();

			Root["BtnLives"].Clicked = delegate {
				ChildDialog = new MapHelperMessage(
				                                   "[8199]Las Vegas doesn't take your lives! Enjoy infinite game!".Localize(),
				                                   samAnimation: SamAnimation.IdleSmiling);
			};

			// With the booklet enabled, the book icon is unlocked, its reward counter is polled
			// every frame and jackpot goals are set up. Otherwise the button only shows a "coming
			// soon" message.
			if (lvConfig.IsBookletEnabled) {
				casinoBook["IcoGroup"].RunAnimation("Unlocked");
				casinoBook.Tasks.Add(RefreshCasinoBookIcon(casinoBook["CasinoBookRewards"]));
				SetupGoals();
				RefreshGoals();

				Root["BtnCasinoBook"].Clicked = OpenCasinoBook;
			} else { // IsBookletEnabled = false
				casinoBook["IcoGroup"].RunAnimation("Locked");
				casinoBook["CasinoBookRewards"].Visible = false;

				Root["BtnCasinoBook"].Clicked = delegate {
					ChildDialog = new MapHelperMessage("Coming soon!".Localize(), samAnimation: SamAnimation.IdleSmiling);
				};
			}
			SetupKBBullets();
			if (progressAdvancedBranch == AdvKB) {
				HideUncompleteBulletsByForce();
				ShowUncompleteBulletsIfNecessary(true);
			}
			UpdateKB00JackpotIcon();
			// Only one tutorial runs per load. The arrival tutorial runs on the first visit. The
			// resource tutorial runs on a later visit, once any tech, art or science resource is
			// above zero. Each flag is set and saved when the tutorial is queued, so it is not
			// shown again after that.
			if (!The.ApplicationData.LasVegasData.HasSeenArrivalTutorial) {
				The.ApplicationData.LasVegasData.HasSeenArrivalTutorial = true;
				Root.Tasks.Add(ArrivalTutorialTask);
				The.ApplicationData.Save();
			} else if (!The.ApplicationData.LasVegasData.HasSeenResourceTutorial &&
					   (cityData.TechResources > 0 ||
					    cityData.ArtResources > 0 ||
					    cityData.ScienceResources > 0)) {
				The.ApplicationData.LasVegasData.HasSeenResourceTutorial = true;
				The.ApplicationData.Save();
				Root.Tasks.Add(ResourceTutorialTask);
			}
		}

		/// <summary>
		/// Finds the first casino not yet announced: the index after the last state entry equal to
		/// 1. If it is below the number of available casinos, the limousine drives from there, the
		/// newest casino transition plays, and the entry is marked. For example, states [1,1,0]
		/// with last available index 4 give announce=2 and lastKBIdx=5: the limousine drives 2 to
		/// 5, "3to4" plays on Common and state[2] becomes 1. Otherwise the limousine is parked at
		/// the last casino.
		/// </summary>
		private void CheckKBAnnouncements()
		{
			var lastKBIdx = CityConfigs.GetLVConfig().GetLastAvaiableKBIndex() + 1;
			var announce = 0;
			for (int i = 0; i < The.Progress.LVKBAnnouncementState.Count; ++i) {
				if (The.Progress.LVKBAnnouncementState[i] == 1) {
					announce = i + 1;
				}
			}
			if (announce < lastKBIdx) {
				Root.Tasks.Add(LimuzineTask(announce, lastKBIdx));
				if (lastKBIdx - 2 >= 0) {
					Root.Tasks.Add(AnnounceNewKBTask(lastKBIdx - 2, lastKBIdx - 1));
				}
				The.Progress.LVKBAnnouncementState[announce] = 1;
			} else {
				Root["ArrivalAni"].RunAnimation("Stop{0}".Format(lastKBIdx - 1));
			}
		}

		/// <summary>
		/// Runs the "{from}to{to}" animation on the map's Common node and yields that node to the
		/// task runner.
		/// </summary>
		private IEnumerator<object> AnnounceNewKBTask(int from, int to)
		{
			var commonParent = map.FindNode("Common");
			var animation = String.Format("{0}to{1}", from, to);
			commonParent.RunAnimation(animation);
			yield return commonParent;
		}

		/// <summary>
		/// Creates the jackpot goal once. Clicking it scrolls the camera to the first casino
		/// bullet, so SetupKBBullets must have filled kbBullets before it is clicked.
		/// </summary>
		private void SetupGoals()
		{
			if (goalKB00Jackpot == null) {
				goalKB00Jackpot = goals.CreateGoal(0, "ClaimJackpot");
				goalKB00Jackpot.Text = "[8200]Claim jack pot at {0}".Localize(CasinoNames[0].Localize());
				goalKB00Jackpot.Clicked = () => ZoomAndFlyToFromGoal(kbBullets[0]);
			}
		}

		/// <summary>
		/// Shows the jackpot goal only while the player can claim the jackpot, and removes it
		/// otherwise.
		/// </summary>
		private void RefreshGoals()
		{
			if (Match.LVKB00.Model.IsEligibleForJackPot()) {
				goals.AddGoal(goalKB00Jackpot);
			} else {
				goals.RemoveGoal(goalKB00Jackpot);
			}
		}

		private void UpdateKB00JackpotIcon()
		{
			// The jackpot icon sits on the first timer button, so nothing happens until a timer
			// button exists.
			if (timerButtons == null || timerButtons.Count < 1) {
				return;
			}
			var jackpot = timerButtons[0].Button["ClaimReward"];
			if (Match.LVKB00.Model.IsEligibleForJackPot()) {
				jackpot.RunAnimation("Active");
			} else {
				jackpot.RunAnimation("Disable");
			}
		}

		/// <summary>
		/// Button whose content is loaded at construction from the given scene path.
		/// </summary>
		class ButtonFromContents : Button
		{
			public ButtonFromContents(string contentsPath)
			{
				ContentsPath = contentsPath;
				LoadContent();
			}
		}

		/// <summary>
		/// Replaces each placeholder node "BulletKB_i" (i from 0 to 17) found in the map with a
		/// clickable timer button. The new button takes the placeholder's tree position and
		/// coordinates and the size and scale of the timer frame. Indices without a placeholder are
		/// skipped and add nothing to kbBullets, so kbBullets indices match casino indices only
		/// when every earlier placeholder exists.
		/// </summary>
		private void SetupKBBullets()
		{
			var buildingsCount = cityData.Levels.Count;
			var draggableBitmap = new Lime.Frame("Game/Levels/LasVegas/Timer");
			for (int i = 0; i < 18; ++i) {
				var buildState = CityConfigs.GetLVConfig().KBBuildStates[i];
				var bullet = map.TryFindNode("BulletKB_" + i);
				if (bullet != null) {
					var draggableBullet = new ButtonFromContents("Game/Levels/LasVegas/Timer");
					draggableBullet.Pivot = Vector2.Half;
					draggableBullet.Size = draggableBitmap.Size;
					draggableBullet.Scale = draggableBitmap.Scale;
					kbBullets.Add(draggableBullet);
					draggableBullet.InsertBefore(bullet);
					// Position is copied before Unlink because the placeholder is removed from the
					// tree right after.
					draggableBullet.Position = bullet.AsWidget.Position;
					bullet.Unlink();
					draggableBullet.Visible = buildState == BuildingBuiltState;
					draggableBullet.DraggableClicked(kbHandlers[i]);
				}
			}
		}

		/// <summary>
		/// Shows three tutorial steps one after another: the welcome, the casino buttons and the
		/// lives counter. The same TutorialInfo is changed between steps, so any setting not
		/// reassigned carries over from the previous step.
		/// </summary>
		private IEnumerator<object> ArrivalTutorialTask()
		{
			while (ChildDialog != null) {
				yield return 0f; // wait for tutorial timer dialog
			}
			yield return 0.5f;

			var info = new TutorialInfo() {
				CloseMode = TutorialCloseMode.TapAnywhere,
				Text = "Welcome to Las Vegas!".Localize(),
				CompulsoryShowTime = 0.2f,
				ForcePlacement = TutorialPlacement.Top,
				Highlight = TutorialHighlight.None,
				ForceSize = TutorialSize.Big,
				Accent = TutorialAccent.None,
				FadeOutSpeed = 3f,
				DimMode = TutorialBackgroundDim.Dark,
				SamAnimation = SamAnimation.IdleSmiling,
				UpdateHighlightEveryFrame = true
			};
			var tutorialWelcome = new TutorialScene(info, Layer.DialogTutorial, City.LasVegas);
			tutorialWelcome.ReloadFrame();
			while (!tutorialWelcome.Closed) {
				yield return 0;
			}

			info.Text = "Here you can visit any opened casino to play games".Localize();
			info.CircleAccentRadius = 80;
			info.ForcePlacement = TutorialPlacement.Bottom;
			info.Accent = TutorialAccent.Circle;
			info.CalcTargetPoints = () => new Vector2[] {
				Root["BuildBtn0"].CalcPositionInSpaceOf(The.World),
				Root["BuildBtn1"].CalcPositionInSpaceOf(The.World) };

			var tutorialCasino = new TutorialScene(info, Layer.DialogTutorial, City.LasVegas);
			tutorialCasino.ReloadFrame();
			while (!tutorialCasino.Closed) {
				yield return 0;
			}

			info.Text = "Play as much as you want: here in Las Vegas you have infinity lives!".Localize();
			info.ForcePlacement = TutorialPlacement.Top;
			// Points at the top edge of the lives widget: its position moved up by half its
			// height.
			info.CalcTargetPoints = () => new Vector2[] { Root["Lives"].CalcPositionInSpaceOf(The.World) - new Vector2(0, Root["Lives"].Size.Y / 2) };

			var tutorialLives = new TutorialScene(info, Layer.DialogTutorial, City.LasVegas);
			tutorialLives.ReloadFrame();
			while (!tutorialLives.Closed) {
				yield return 0;
			}
			The.ApplicationData.Save();
		}

		/// <summary>
		/// Waits until no child dialog is open and then half a second more, then shows one tutorial
		/// pointing at the resources port.
		/// </summary>
		private IEnumerator<object> ResourceTutorialTask()
		{
			while (ChildDialog != null) {
				yield return 0f; // wait for tutorial timer dialog
			}
			yield return 0.5f;
			var info = new TutorialInfo() {
				CloseMode = TutorialCloseMode.TapAnywhere,
				Text = "Build helipad to send resources to another cities!".Localize(),
				CompulsoryShowTime = 0.2f,
				ForcePlacement = TutorialPlacement.Bottom,
				Highlight = TutorialHighlight.None,
				ForceSize = TutorialSize.Big,
				CalcTargetPoints = () => new Vector2[] { Root["ResourcesPort/BlinkGroupGroup"].CalcPositionInSpaceOf(The.World) },
				Accent = TutorialAccent.Circle,
				FadeOutSpeed = 3f,
				DimMode = TutorialBackgroundDim.Dark,
				SamAnimation = SamAnimation.IdleSmiling,
				UpdateHighlightEveryFrame = false
			};
			var tutorialResources = new TutorialScene(info, Layer.DialogTutorial, City.LasVegas);
			tutorialResources.ReloadFrame();
		}

		protected override bool SetupArrival()
		{
			return false;
		}

		protected override void ArrivalAnimationFinished()
		{
		}

		protected override Sound PlayGreetings()
		{
			return Toolbox.PlayRandomVOFromFolder("LasVegas/Welcome");
		}

		public override void PlayCityMusic()
		{
			PlayMusicSafe("LasVegas/Map");
		}

		/// <summary>
		/// Only key buildings 0 to 2 get a button and handler. Building 0 also becomes the first
		/// timer button, which the jackpot icon is drawn on.
		/// </summary>
		protected override void SetupKeyBuilding(int id, int level)
		{
			if (id > 2)
				return;

			var btnKeyBuilding = map["BuildBtn{0}", id];
			var highlight = btnKeyBuilding.TryFindNode("GoldButtonHightLightGroup");
			if (highlight != null) {
				highlight.TryRunAnimation("Start");
			}

			btnKeyBuilding.DraggableClicked(GetKBHandler(id));

			if (id == 0) {
				timerButtons.Add(new TimerButtonInfo() {
					Button = btnKeyBuilding as Button,
					GetSecondsLeft = () => Match.LVKB00.Model.GetSecondsLeft(),
					GetTimeout = () => Match.LVKB00.Model.GetSecondsLeft()
				});
			}
		}

		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			ReorientView();
			ReorientView();
		}

		/// <summary>
		/// Picks one cinema reward by weight, counting only rewards whose bonus can be generated.
		/// It falls back to one coin when either config list is missing. The reward is applied when
		/// the dialog closes, and a connect call-to-action task is started once per map.
		/// </summary>
		public void ShowLVCinemaRewards()
		{
			List<ChestBonus> selectedRewards = null;

			var config = CityConfigs.GetLVConfig();
			if (config.RewardedVideoCinemaRewards != null && config.RewardedVideoCinemaWeights != null) {
				var availableRewardBonuses =
					config.RewardedVideoCinemaRewardsAndWeights
					.Select(bonusCfg => new { Bonus = bonusCfg.Reward.TryGenerateBonus(true), Weight = bonusCfg.Weight })
					.Where(bonusCfg => bonusCfg.Bonus != null).ToArray();

				float totalWeight = availableRewardBonuses.Sum(b => b.Weight);
				float rolledValue = Mathf.RandomFloat(0, totalWeight);
				float accumulated = 0;

				// Returns the first entry whose running weight total reaches the roll. For
				// example, weights 1 and 3 (total 4) with a roll of 2.5 give totals 1 then 4, so
				// the second reward is picked.
				var rolledBonus = availableRewardBonuses.SkipWhile(bonusCfg => (accumulated += bonusCfg.Weight) < rolledValue).First();
				selectedRewards = new[] { rolledBonus.Bonus }.ToList();
			} else {
				selectedRewards = new[] {
					new ChestBonus { Type = ChestBonusType.Coins, Amount = 1 },
				}.ToList();
			}

			var dialog = new RewardDialogs.New.RandomRewardDialogLV(selectedRewards, RewardDialogs.RewardDialog.BoxType.Small, delegate {
				Toolbox.Apply(selectedRewards);
				RefreshMoneyAndResources();
			});
			ChildDialog = dialog;

			if (!connectCTATaskCreated) {
				connectCTATaskCreated = true;
				Root.Tasks.Add(ShowConnectCTATask());
			}
		}

		/// <summary>
		/// Only casino 0 reopens its dialog after its level; other indices do nothing, and the
		/// reward argument is not read.
		/// </summary>
		public void ShowAfterKB(LVReward reward, int kbIndex)
		{
			if (kbIndex == 0) {
				GetKBHandler(kbIndex)();
			}
		}

		/// <summary>
		/// Saved Las Vegas map state; the ProtoMember numbers identify fields in stored data, so
		/// they must stay the same.
		/// </summary>
		[ProtoContract, YuzuAll]
		public class LasVegasData
		{
			[ProtoMember(1)]
			public Daytime Daytime;

			/// <summary>
			/// Number of map loads left before day and night switch; SelectDayOrNight counts it
			/// down.
			/// </summary>
			[ProtoMember(2)]
			public int DaytimePeriod = 3;

			/// <summary>
			/// Index of the last casino whose dialog was opened, or -1 if none.
			/// </summary>
			[ProtoMember(3)]
			public int LastVisitedKBIdx = -1;

			[ProtoMember(4)]
			public bool HasSeenArrivalTutorial;

			[ProtoMember(5)]
			public bool HasSeenResourceTutorial;
		}

		[ProtoContract, YuzuAll]
		public class LVReward
		{
			[ProtoMember(1)]
			public int Bricks;

			[ProtoMember(2)]
			public int Hats;

			[ProtoMember(3)]
			public int Diamonds;

			[ProtoMember(4)]
			public int Coins;

			/// <summary>
			/// Counts only the building resources; coins are checked separately in AreEmpty.
			/// </summary>
			public bool HasResources()
			{
				return Hats != 0 || Bricks != 0 || Diamonds != 0;
			}

			public bool AreEmpty()
			{
				return !HasResources() && Coins == 0;
			}
		}

		/// <summary>
		/// Sets the gold counter back by the reward so it can count up to the current gold. It
		/// shows the seven coin sprites and, after the dialog closes, flies them from flySource.
		/// When the animation stops, it hides them, restores full alpha and clears the shared
		/// fly-effect fields.
		/// </summary>
		private void HandleLVCoinsReward(RewardDialogs.ClaimRewards dialog, Widget flySource, LVReward reward)
		{
			int prevGold = reward.Coins;
			scoreGold.Reset(The.Progress.Gold - prevGold);
			playedCoinCollectedAnim = false;
			coinFlyEffect = Root["CoinFlyEffect"];
			coinFlyEffectSource = flySource;
			for (int i = 1; i <= 7; ++i) {
				coinFlyEffect["Gold" + i].Visible = true;
			}
			dialog.afterClose += () => {
				coinFlyEffect.RunAnimation("Start");
				coinFlyEffect.AnimationStopped += () => {
					coinFlyEffect.Visible = false;
					coinFlyEffectSource = null;
					playedCoinCollectedAnim = true;
					for (int i = 1; i <= 7; ++i) {
						var gold = coinFlyEffect["Gold" + i];
						gold.Visible = false;
						var c = gold.Color;
						c.A = 255;
						gold.Color = c;
					}
					coinFlyEffect = null;
				};
			};
		}

		/// <summary>
		/// Counts DaytimePeriod down by one each map load; for example 3, 2, 1, 0. When it reaches
		/// 0 on entry, it toggles Day and Night with XOR and draws a new period from the config
		/// range.
		/// </summary>
		private void SelectDayOrNight()
		{
			var prev = The.ApplicationData.LasVegasData.DaytimePeriod;
			if (prev != 0) {
				The.ApplicationData.LasVegasData.DaytimePeriod = Math.Abs(prev - 1);
				return;
			}
			
			The.ApplicationData.LasVegasData.Daytime ^= Daytime.Night;
			var config = CityConfigs.GetLVConfig();
			The.ApplicationData.LasVegasData.DaytimePeriod = Mathf.RandomInt(config.DayNightPeriodMin, config.DayNightPeriodMax);
		}

		/// <summary>
		/// Keeps only the current daytime's art. Nodes ending in the opposite suffix are removed.
		/// Nodes ending in the current suffix lose it, so the rest of the code can find them by
		/// their plain id. Removal waits until the scan ends because unlinking while walking
		/// Descendants would change the tree being walked.
		/// </summary>
		protected override void PreProcessMapScene(Widget map)
		{
			SelectDayOrNight();
			var daytime = The.ApplicationData.LasVegasData.Daytime;
			var oppossite = daytime ^ Daytime.Night;
			var partOfAnimation = Mathf.RandomInt(0, 1);
			var toDelete = new List<Node>();
			var toStopSuffix = "_" + daytime;
			var toDeleteSuffix = "_" + oppossite;
			Logger.Write("LasVegas is in {0} mode".Format(toStopSuffix));
			foreach (var node in map.Descendants) {
				if (node.Id.EndsWith(toDeleteSuffix)) {
					toDelete.Add(node);
					continue;
				}
				if (node.Id.EndsWith(toStopSuffix)) {
					node.Id = node.Id.Substring(0, node.Id.Length - toStopSuffix.Length);
				}
			}
			foreach (var node in toDelete) {
				node.Unlink();
			}
		}

		protected void InitPreviousBullet(Widget button, int index)
		{
			button["BulletGroup"].RunAnimation("Major");
		}

		protected void InitCurrentBullet(Widget button, int index, bool isNewLevelUnlocked)
		{
			button["Gold"].RunAnimation("0only");
		}

		protected IEnumerator<object> ShowOnEnterMapLVTutorials()
		{
			if (closing) {
				yield break;
			}

			if (CityConfigs.GetLVConfig().IsBookletEnabled) {
				HandleCasinoBookTutorial();
			}
		}

		/// <summary>
		/// Shows the casino book tutorial once, only when this map is the top dialog, the camera
		/// has no target and the map is not closing. Dragging is locked and input goes to the book
		/// button until the tutorial's unlock handler releases both.
		/// </summary>
		private void HandleCasinoBookTutorial()
		{
			string tutorialText = "[8201]Here is your VIP Golden Membership card which stores every detail about your Las Vegas expirience.";
			if (!TutorialType.LasVegasCasinoBook.IsShown() && IsTopDialog() && Camera.CameraTargetWidget == null && !closing) {
				TutorialType.LasVegasCasinoBook.SetAsShown(null);
				Camera.LockDragging();
				Root["BtnCasinoBook"].Input.CaptureAll();
				var tutorialData = new TutorialData {
					Text = tutorialText,
					Highlight = Highlight.Arrow,
					HighlightPositionFunc = delegate {
						return Root["BtnCasinoBook"].CalcPositionInSpaceOf(Root);
					},
					UnlockHandler = delegate {
						Camera.UnlockDragging();
						Root["BtnCasinoBook"].Input.ReleaseAll();
					},
				};
				NewTutorialDialog(tutorialData, city);
			}
		}

		/// <summary>
		/// Runs the cached handler directly, so GetKBHandler must already have created one for
		/// kbIdx.
		/// </summary>
		public void InvokeKB(int kbIdx)
		{
			kbHandlers[kbIdx]();
		}

		/// <summary>
		/// Closes the map behind a crossfade, keeping the music, and opens the casino book. When
		/// the book returns an index other than -1, the map is reloaded and that casino's handler
		/// is run on the new map.
		/// </summary>
		private void OpenCasinoBook()
		{
			if (closing) {
				return;
			}

			OnClosing();
			leaveMusicOnClose = true;
			new ScreenCrossfade(delegate {
				Close();
				new CasinoBookDialogNew(delegate(int kbIdx) {
					new ScreenCrossfade(delegate {
						new MapLoader(city, null, delegate(Map map) {
							if (kbIdx != -1)
								(map as LasVegas).InvokeKB(kbIdx);
						});
					}, true, true);
				});
			}, true, true);
		}

		/// <summary>
		/// Endless per-frame loop that shows the combined count of claimable rewards from both
		/// casino pages, hides the counter when there are none, and switches the button highlight
		/// only when that state changes.
		/// </summary>
		private IEnumerator<object> RefreshCasinoBookIcon(Widget rewardGroup)
		{
			while (true) {
				int rewards = CasinoBookCasino00Page.CalcAvailableRewards() + CasinoBookCasino01Page.CalcAvailableRewards();
				bool shouldOpenBook = rewards > 0;

				rewardGroup.Visible = shouldOpenBook;
				if (shouldOpenBook) {
					var rewardsStr = rewards.Localize();
					rewardGroup["Counter"].Text = rewardsStr;
					Toolbox.AdjustForLength(rewardGroup, rewardsStr);
				}
				rewardGroup.Visible = shouldOpenBook;

				if (casinoBookIcoHighlightd != shouldOpenBook) {
					casinoBookIcoHighlightd = shouldOpenBook;
					Root["BtnCasinoBook"]["Highlight"].RunAnimation(casinoBookIcoHighlightd ? "Start" : "Stop");
				}
				yield return 0;
			}
		}

		/// <summary>
		/// cinemaTimer is the time since the last video minus the interval, so a positive value
		/// means the next video is ready. Otherwise a countdown dialog is shown; each frame it
		/// recomputes the remaining time, and at zero it unhooks itself, closes, and reopens the
		/// cinema once the dialog has disappeared.
		/// </summary>
		protected void ShowCinemaDialog()
		{
			var timeout = CityConfigs.GetLVConfig().CinemaInterval;
			var cinemaTimer = (TimeServer.GetTime() - The.Progress.LasVegasCinemaLastTime).TotalSeconds - timeout;

			if (cinemaTimer > 0) { // show cinema dialog
				var cinemaDialog = new CinemaDialog(this);
				ChildDialog = cinemaDialog;
			} else { // show cinema timer dialog
				Dialog dialog = ChildDialog = new Confirmation(
				"[8202]Next video will be available in:\n" + Toolbox.GetFormattedTime(TimeSpan.FromSeconds(cinemaTimer), true),
				null, false, null);
				var root = dialog.Root;
				UpdateHandler updateTime = null;
				updateTime = delegate (float dt) {
					var dif = -(TimeServer.GetTime() - The.Progress.LasVegasCinemaLastTime).TotalSeconds + timeout;
					root["Title"].Text = "[8202]Next video will be available in:\n" + Toolbox.GetFormattedTime(TimeSpan.FromSeconds(dif), true);
					if (dif <= 0) {
						root.Updated -= updateTime;
						dialog.Close();
						Root.Tasks.Add(WaitForChildDialogToDisappearAndShowCinema(dialog));
					}
				};
				root.Updated += updateTime;
			}
		}

		private IEnumerator<object> WaitForChildDialogToDisappearAndShowCinema(Dialog dialog)
		{
			yield return dialog.WaitForDisappear();
			ShowCinemaDialog();
		}

		public class Events : CityEvents
		{
		}
	}
}
