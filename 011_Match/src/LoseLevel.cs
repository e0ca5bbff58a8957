/*
 * Runs the dialog shown after a level is lost. The constructor picks Sam's skin and decorations
 * from the city, the hard-level flag and the tournament flag, fills the goals panel, shows the old
 * and new lives counts and chooses the title animation and buttons. Update polls the lives state
 * every frame and keeps prevLives, the heart, the title, the Play button and the refill timer in
 * step with it. Two gates pause this lives handling: canCheckLives while a refill dialog is up,
 * and a tagged task while a wheel-of-fortune dialog is pending. Close unsubscribes from purchase
 * events and may start an advertisement task on the world, so it outlives the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Advertisement;
using Match.ScreensAndDialogs.Map;
using TravelMatch.Types;
using TravelMatch.Types.Configs;
using TravelMatch.Types.Sam;
using Match.Tutorial;

using BFGPurchaseManager = Match.BFGPurchaseManager;

namespace Match
{
	public class LoseLevel : Dialog
	{
		/// <summary>
		/// Invoked once at most, with true when Play is pressed and with false on Back or the
		/// Android back button.
		/// </summary>
		public Action<bool> Closed;

		readonly City city;
		readonly string levelTitle;
		readonly int tierIndex;
		/// <summary>
		/// Last lives count Update has reacted to; a difference from the current count triggers the
		/// refresh animations.
		/// </summary>
		int prevLives;
		Widget lifeAddTimer;
		Widget lifePlusGroup;
		bool closed;
		bool buyAskFriendsButtonsShown;

		Task rewardedVideoTask;
		bool infiniteLives;
		SamWidget samWidget;

		private LiveButtonsController liveButtonsController;
		private readonly LoseLevelAdvertisement advertisement = new LoseLevelAdvertisement();
		readonly LevelInfo levelInfo;

		private string dataTrackingLocation = "lose_level";

		public LoseLevel(City city, LevelInfo levelInfo, ScreensAndDialogs.GameScreen.GoalsPanelFiller goalsPanelFiller, bool bombExploded, bool loseLife, int soLevelIndex, bool extraLivesWasActive, bool isEocTournamentLevel = false, string levelTitle = null, int tierIndex = -1) : base(GetScenePath(city))
		{
			Map.PreloadAssets(city);

			SamSkin samSkin = city.GetSamSkin();
			SamAnimation samAnimation = SamAnimation.Angry;

			// The hard-level branch sets the skin and animation; the tournament branch below can
			// replace the skin but keeps the AngryHard animation.
			if (levelInfo.IsHard)
			{
				Root["HardLevel"].Visible = true;
				samSkin = SamSkin.HardLevel;
				samAnimation = SamAnimation.AngryHard;
				Toolbox.ApplyHardLevelDecoration(Root);
			}

			if(city.IsReef()) {
				Root["BigBarrierReef"].Visible = true;
				Root["SecretaryGroup"].Visible = false;
			}

			if(city.IsEverest()) {
				Root["ShadeIce"].Visible = true;
				Root["SecretaryGroup"].Visible = false;
			}

			if (isEocTournamentLevel) {
				samSkin = SamSkin.EoCTournament;
                Toolbox.ApplyEoCTournamentDecoration(Root);
			}
			
			SamWidget samWidget;
			if(Root.TryFind("Sam", out samWidget)) {
				samWidget.Skin = samSkin;
				samWidget.Animation = samAnimation;
				this.samWidget = samWidget;
			}
			
			this.city = city;
			this.levelTitle = levelTitle ;
			this.tierIndex = tierIndex;
			this.levelInfo = levelInfo;

			prevLives = The.Progress.Lives;
			lifeAddTimer = Root["LifeAddTimer"];
			lifePlusGroup = Root["LifePlusGroup"];

			Root.Find<SimpleText>("Title").OverflowMode = TextOverflowMode.Minify;
			Root.Find<SimpleText>("TimeLeftToGet").OverflowMode = TextOverflowMode.Minify;

			goalsPanelFiller.FillGoalPanel(Root, false, null);

			Root["NewLivesCount"].Text = The.Progress.Lives.ToString();

			// With lives at max and extra lives active, a life was lost from above the normal
			// maximum; for example, with a max of 5 this shows 6 going to 5.
			if (The.Progress.Lives == The.Progress.GetMaxLives() && extraLivesWasActive)
			{
				Root["OldLivesCount"].Text = (The.Progress.Lives + 1).ToString();
			}
			else
			{
				// When a life was lost and lives are below max, the old count is one higher; for
				// example, 3 lives shows 4 going to 3. Otherwise both counts match.
				Root["OldLivesCount"].Text = (loseLife && The.Progress.Lives < The.Progress.GetMaxLives() ? The.Progress.Lives + 1 : The.Progress.Lives).ToString();
			}

			if(city.IsReef()) {
				Root["TitleGroup"].RunAnimation("BigBarrierReef");
			}
			else if(city.IsEverest()) {
				Root["TitleGroup"].RunAnimation("Challenge");
			} 
			else if (The.Progress.Lives == 0 && !The.Progress.InfiniteLives())
			{
				Root["TitleGroup"].RunAnimation("NoLives");
			}
			else
			{
				Root["TitleGroup"].RunAnimation(bombExploded ? "BombExploded" : "TryAgain");
			}

			// Reef shows no secretary at all, and Everest shows one only when
			// Everest.AllowSecretaryGroup is set.
			if(!city.IsReef()) {
				if(!city.IsEverest() || Everest.AllowSecretaryGroup) {
					// A soLevelIndex of -1 means no SO config applies; otherwise it indexes the
					// city's SO configs to pick the character.
					if (city.UsingNewLVLRotation() && soLevelIndex != -1) {
						Root["Sam"].Visible = false;
						Root["SecretaryGroup"].Visible = false;
						var secretaryGroupNew = Root["SecretaryGroupNew"];
						
						SoConfig dayConfig = CityExtensions.GetSOConfigs(city)[soLevelIndex];
						Frame newSecretaryFrame;
						
						// Separate character scenes play their own "Show" animation, while the
						// shared scene selects the character by running an animation named after
						// it.
						if (city.UsingSeparateCharacterScenes()) {
							newSecretaryFrame = (Frame) Node.Load(city.GetCharacterScenePath(dayConfig.Character));
							newSecretaryFrame.RunAnimation("Show");						
						} else {
							newSecretaryFrame = (Frame) Node.Load(city.GetCharactersScenePath());
							newSecretaryFrame.RunAnimation(dayConfig.Character);						
						}

						if(city == City.Halloween2018 || city == City.Halloween2021 || city == City.Halloween2024) {
							Halloween2018.TransformCharacterForDialogs(newSecretaryFrame);
						}

						secretaryGroupNew.PushNode(newSecretaryFrame);
						secretaryGroupNew.Visible = true;
					} else if (!string.IsNullOrEmpty(levelInfo.secretaryOverride)) {

						string animation = CityExtensions.ConvertLegacySecretaryOverrides(city, levelInfo.secretaryOverride);
						
						Root["Sam"].Visible = false;
						Root["SecretaryGroup"].RunAnimation(animation);
						if(city == City.BBQParty || city == City.BBQParty2_ || city == City.BBQParty3_ || city == City.BBQParty2023 || city == City.BBQParty2024) {
							(Root["SecretaryGroup"] as Frame).ClipChildren = ClipMethod.ScissorTest;
						}
						if(Toolbox.IsSkinEnabled(Skins.Carnival)) {
							Root["SecretaryGroup"].TryRunAnimation("Carnival" + animation);
						}
					}
					else {
						Root["SecretaryGroup"].Visible = false;
					}
				}
			}

			// Streak event cities never get Play here; elsewhere it needs at least one life or
			// infinite lives.
			Root["BtnPlay"].Visible = !city.IsStreakEventCity() && (The.Progress.Lives > 0 || The.Progress.InfiniteLives());
			if (The.Progress.InfiniteLives())
			{
				Root["Heart"].RunAnimation("InfiniteLives");
				infiniteLives = true;
			}
			else if (loseLife && (The.Progress.Lives < The.Progress.GetMaxLives() || The.Progress.Lives == The.Progress.GetMaxLives() && extraLivesWasActive))
			{
				Root["Heart"].RunAnimation("LostLife");
			}
			else
			{
				Root["Heart"].RunAnimation("NormalAppear");
			}

			// With no lives left, the buy, ask-friends, extra-lives and rewarded-video buttons are
			// wired through the LiveButtonsController.
			if (The.Progress.Lives == 0 && !The.Progress.InfiniteLives())
			{
				Root["BuyAskFriendsButtons"].RunAnimation("Show");
				
				liveButtonsController = new LiveButtonsController(Root["BuyAskFriendsButtonsGroup"], true,
					city, levelTitle, tierIndex);
				
				liveButtonsController.Setup(BtnBuyLivesClick, () =>	{
					LiveButtonsController.BtnFriendsClicked(SocialManager.LoginPlacement.LoseLevel, dataTrackingLocation, city);
				}, () =>{
					ExtraLives.ExtraLives extraLivesBoostEvent = The.EventManager.ExtraLivesBoostEvent;

					if (!The.Progress.IsLifeLifterPurchased() && Toolbox.IsNetworkAvailable())
					{
						ExtraLives.IncreaseLivesDialog d = new ExtraLives.IncreaseLivesDialog(extraLivesBoostEvent, city)  {
							DataTrackingLocation = dataTrackingLocation,
							OnPurchased = () => 
							{
								extraLivesBoostEvent.SatisfyUserAttractionRequest();
							}
						};
					}
					else
					{
						var dialog = new ExtraLives.StoreScreenDialog(extraLivesBoostEvent, city);
						dialog.DataTrackingLocation = dataTrackingLocation;
						dialog.OnPurchased = () =>
						{
							extraLivesBoostEvent.SatisfyUserAttractionRequest();
						};
					}
				}, () =>	{
					LiveButtonsController.BtnRewardedVideoClicked(city);
				});
			}

			Root["BtnLives"].Clicked = BtnLivesClick;
			Root["BtnPlay"].Clicked = BtnPlayClick;
			Root["BtnBack"].Clicked = BtnBackClick;

			Root.Updating += Update;
			BFGPurchaseManager.ProductPurchased += ProductPurchased;
		}

		protected override void AfterShow()
		{
			base.AfterShow();

			Root.Tasks.Add(AfterShowTask());
		}

		IEnumerator<object> AfterShowTask()
		{
			// Everest tutorial
			if (city.IsEverest() && !TutorialType.EverestLose.IsShown())
			{
				// Marked as shown and saved before display, so the tutorial appears once even if
				// the dialog is closed during it.
				TutorialType.EverestLose.SetAsShown();
				The.ApplicationData.Save();

				var tutorialInfo = new TutorialInfo
				{
					Text = "[9779]Everest lose tutorial message placeholder",
					CloseMode = TutorialCloseMode.TapAnywhere,
					SamAnimation = SamAnimation.Workout
				};

				var tutorialScene = ShowTutorialScene(tutorialInfo, city);
				yield return tutorialScene.Dialog.WaitForDisappear();
			}

			// canCheckLives stays false while a refill dialog is showing, and its callback sets it
			// back; when ShowIfNeedded returns null, no dialog appeared and checking continues.
			if (The.Progress.CanRefillLives())
			{
				RefillLives refillLives = RefillLives.ShowIfNeedded(city, () =>
				{
					canCheckLives = true;
				});

				canCheckLives = (refillLives == null);
			}

			yield break;
		}

		private bool canCheckLives = true;
		
		void Update(float delta)
		{
			// Credits any lives earned over time before the checks below read the count.
			The.ApplicationData.GetLivesByTime();
			// Reacts only to the switch into infinite lives, since the flag is then set and
			// further frames skip this branch.
			if (infiniteLives != The.Progress.InfiniteLives() && The.Progress.InfiniteLives())
			{
				infiniteLives = true;
				buyAskFriendsButtonsShown = false;
				Root["BuyAskFriendsButtons"].RunAnimation("Hide");
				Root["Heart"].RunAnimation("InfiniteLives");
				if (!city.IsStreakEventCity())
				{
					Root["TitleGroup"].RunAnimation("TryAgain");
					Root["ButtonsGroup"].RunAnimation("PlayAppear");
					Root["BtnPlay"].Visible = true;
				}
			}
			else if (!The.Progress.InfiniteLives())
			{
				infiniteLives = false;
			}
			// Lives changes are ignored while a wheel-of-fortune wait task runs or a refill dialog
			// is open, and are picked up afterwards because prevLives still holds the old count.
			if (!IsHandlingWheelOfFortune && canCheckLives && The.Progress.Lives != prevLives && !The.Progress.InfiniteLives())
			{
				if (The.Progress.Lives > prevLives)
				{
					Root["Heart"].RunAnimation("ALive");
					Root["HeartSmGroup"].RunAnimation("Alive");
				}
				Root["NewLivesCount"].Text = The.Progress.Lives.ToString();
				if (!city.IsStreakEventCity())
				{
					Root["TitleGroup"].RunAnimation(The.Progress.Lives == 0 && !The.Progress.InfiniteLives() ? "NoLives" : "TryAgain");
					Root["BtnPlay"].Visible = The.Progress.Lives > 0 || The.Progress.InfiniteLives();
				}
				// Going from 0 to a positive count restores Play and hides the purchase buttons;
				// for example, a timer refill from 0 to 1 lands here once, because prevLives is
				// then set to 1.
				if (prevLives == 0 && The.Progress.Lives > 0 && !The.Progress.InfiniteLives())
				{
					Root["ButtonsGroup"].RunAnimation("PlayAppear");
					Root["BuyAskFriendsButtons"].RunAnimation("Hide");
					buyAskFriendsButtonsShown = false;
					samWidget.Animation = SamAnimation.Starting;
				}
				prevLives = The.Progress.Lives;
			}

			// The plus button and the countdown are mutually exclusive: the plus needs at least
			// one life, and the timer shows only at zero lives.
			lifePlusGroup.Visible = The.Progress.Lives > 0 && The.Progress.CanRestoreLives() && !The.Progress.InfiniteLives();
			lifeAddTimer.Visible = The.Progress.Lives == 0 && !The.Progress.InfiniteLives();
			if (lifeAddTimer.Visible)
            {
				var secondsUntilNextLife = The.Progress.GetSecondsUntilNextLife();
				// A negative count from GetSecondsUntilNextLife makes the timer play "Full"
				// instead of a countdown.
				if (secondsUntilNextLife >= 0)
				{
					lifeAddTimer.RunAnimation("Time");
					lifeAddTimer["TimeLeftToGet"].Text = Toolbox.GetFormattedTime(secondsUntilNextLife);
				}
                else
                {
					lifeAddTimer.RunAnimation("Full");
				}
			}
		}

		void BtnPlayClick()
		{
			// Preloaded map assets are released on every press, before the closed check.
			Map.DisposePreloadedAssets();
			// The closed flag stops a second press from raising Closed or closing twice.
			if (!closed)
			{
				if (Closed != null)
					Closed(true);
				Close();
				closed = true;
			}
		}

		void BtnLivesClick()
		{
			if (The.Progress.CanRestoreLives() && !The.Progress.InfiniteLives())
			{
				// The wait task starts only if NeedLives invokes the action, and its tag makes
				// Update hold off lives animations until this dialog is back on top.
				Action action = delegate()
				{
					Root.Tasks.Add(WaitWheelOfFortuneDialog, WaitWheelOfFortuneDialogTaskTag);
				};
				NeedLives.Show(city, null, action, true, levelTitle, tierIndex);
			}
		}

		void BtnBackClick()
		{
			if (!closed)
			{
				if (Closed != null)
					Closed(false);
				Close();
				closed = true;
			}
		}

		protected override bool HandleAndroidBackButton()
		{
			BtnBackClick();
			return true;
		}

		readonly object WaitWheelOfFortuneDialogTaskTag = new object();

		bool IsHandlingWheelOfFortune
		{
			get
			{
				return Root.Tasks.AnyTagged(WaitWheelOfFortuneDialogTaskTag);
			}
		}

		IEnumerator<object> WaitWheelOfFortuneDialog()
		{
			// First waits until a wheel-of-fortune dialog (paid or free) reaches the top, then
			// until a LoseLevel is on top again; while this runs, IsHandlingWheelOfFortune is
			// true.
			yield return Task.WaitWhile(() => !(Dialog.Top is WheelOfFortune) && !(Dialog.Top is WheelOfFortuneFree));
			yield return Task.WaitWhile(() => !(Dialog.Top is LoseLevel));
			yield break;
		}

		void BtnBuyLivesClick()
		{
			Root.RunAnimation("Shade");
			var buyLives = new BuyLives(city, true);
			// The shade is always removed on close, but the wheel-of-fortune wait starts only
			// after a successful purchase that included the lifter.
			buyLives.Closed = delegate(bool success, bool lifterPurchased)
			{
				if (success && lifterPurchased)
				{
					Root.Tasks.Add(WaitWheelOfFortuneDialog, WaitWheelOfFortuneDialogTaskTag);
				}
				Root.RunAnimation("Unshade");
			};
		}

		public override void Close()
		{
			if (buyAskFriendsButtonsShown)
			{
				buyAskFriendsButtonsShown = false;
				Root["BuyAskFriendsButtons"].RunAnimation("Hide");
			}

			BFGPurchaseManager.ProductPurchased -= ProductPurchased;

			// Secondary levels get no advertisement; otherwise one plays only when enabled and
			// already loaded, and it runs on the world's task list so it continues after this
			// dialog closes.
			if (!levelInfo.isSecondary && advertisement.IsEnabled() && The.AdvertisementManager.IsAdvertisementReady(advertisement)) {
				ShowAdvertisement();
			}
			
			base.Close();
		}

		private void ShowAdvertisement()
		{
			The.World.Tasks.Add(LoseLevelAdvertisementScript());
		}		

		private void ProductPurchased(bool isSuccess, string productId, string transactionId, bool restoring = false)
		{
			if (isSuccess)
			{				
				// Only successful purchases of a trial life-lifter discount id or the ability-life
				// product request the lifter purchase animation.
				if (Purchases.GetTrialLifeLifterDiscountIds().Contains(productId) || productId == Purchases.AbilityLifeProductId)
				{
					The.EventManager.TrialLifeLifter.SatisfyPurchaseAnimationRequest();
				}
			}
		}

		static string GetScenePath(City city)
		{
			return "Shell/LoseLevel.Sam";
		}
		
		IEnumerator<object> LoseLevelAdvertisementScript()
		{
			// The lock is held for the whole advertisement, including the wait for its result.
			using (new LockingFrame("ShowAdvertisement", 364))
			{
				// tierIndex is shifted by one for tracking, so the default of -1 is reported as 0.
				var locationStats = new DataTracking.LocationStats(city, levelTitle, tierIndex + 1);
				TaskResult<AdvertisementPendingResult> pendingResult = new TaskResult<AdvertisementPendingResult>();
				yield return The.AdvertisementManager.ShowAdvertisementTask(pendingResult, advertisement, false, locationStats);

				var rewarded = pendingResult.Value.Rewarded;
				if (!rewarded)
				{
					// An interstitial counts as watched when its status is Shown or Completed,
					// even without a reward flag.
					rewarded = advertisement.Mode == AdvertisementMode.Interstitial &&
					           (pendingResult.Value.Status == AdvertisementStatus.Shown ||
					            pendingResult.Value.Status == AdvertisementStatus.Completed);
				}

				// The watch event is sent only for a rewarded view or a counted interstitial.
				if (rewarded)
				{
					DataTracking.FireEvent("app", "ads", advertisement.StatisticsName, "watch", 1, new DataTracking.StandardStats(), new DataTracking.UserStats(),
						locationStats, new DataTracking.BalanceStats(city), new DataTracking.FlagStats(), new DataTracking.ABTestStats(), new DataTracking.EventStats());
				}
			}
		}
	}
}
