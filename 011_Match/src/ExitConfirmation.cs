/*
 * Confirmation dialog for leaving a level, or for keeping a streak when keepStreakArgs is given.
 * It shows Sam, an optional hard or tournament decoration and a bubble of resources at stake.
 * LostResourcesBubble.Setup registers animations here: some play after showing, others before
 * confirming. The onOk path runs all lose animations, waits for them, calls onOk and closes, and
 * may queue an advertisement for once the dialog is hidden. The onCancel path calls onCancel and
 * closes at once.
 */
using Lime;
using System.Collections.Generic;
using System;
using TravelMatch.Types.Sam;
using System.Linq;
using Match.Advertisement;
using static Match.RewardCalendar;

namespace Match
{
	public class ExitConfirmation : Dialog
	{
		private readonly Action onCancel;
		private readonly Action onOk;
		private bool closed;
		private City city;
		private readonly Advertisement.ExitConfirmationAdvertisement advertisement = new Advertisement.ExitConfirmationAdvertisement();
		private readonly bool shouldShowAfterLevelAd;
		private readonly string levelTitle;
		private readonly int tierIndex;

		private List<Func<IEnumerator<object>>> registeredLoseAnimations = new List<Func<IEnumerator<object>>>();
		private List<Func<IEnumerator<object>>> registeredAfterShowingAnimations = new List<Func<IEnumerator<object>>>();

		public ExitConfirmation(Action onOk, Action onCancel, City city, int level = -1, int subLevel = -1, bool isHard = false,
			bool isEoCTournament = false, StreakSaver.KeepStreakArgs keepStreakArgs = null, bool showLoseLife = true, int art = 0, int tech = 0, int science = 0, int bingoBalls = 0, bool rewardVideoWatched = false, bool shouldShowAfterLevelAd = false, string levelTitle = null, int tierIndex = -1) : base("Shell/ExitConfirmation.Sam", "Show", Layer.Alert, false)
		{
			this.shouldShowAfterLevelAd = shouldShowAfterLevelAd;
			this.city = city;
			this.levelTitle = levelTitle;
			this.tierIndex = tierIndex;
			SamSkin skin = city.GetSamSkin();
			SamAnimation animation = SamAnimation.Win;
			// The hard look, night skin and anxious animation apply only outside EoC tournaments.
			if (!isEoCTournament && isHard) {
				var hardLevelIcon = Root.TryFind<Widget>("HardLevel");
				if (hardLevelIcon != null) {
					hardLevelIcon.Visible = true;
				}
				skin = SamSkin.TravelMatch_Pirat_HardNight;
				animation = SamAnimation.AllAnxious;
				Root.ApplyHardLevelDecoration();
			}
			SamWidget sam;
			if (Root.TryFind("Sam", out sam)) {
				sam.Skin = skin;
				sam.Animation = animation;
			}
			this.onCancel = onCancel;
			this.onOk = onOk;
			LostResourcesBubble.SetupSettings loseSettings = new LostResourcesBubble.SetupSettings() {
				City = city,
				IsEoCTournament = isEoCTournament,
				Level = level,
				SubLevel = subLevel,
				ShowLoseLife = showLoseLife,
				Art = art,
				Tech = tech,
				Science = science,
				BingoBalls = bingoBalls,
				RewardVideoWatched = rewardVideoWatched,
				RegisterLoseAnimation = RegisterLoseAnimation,
				RegisterAfterShowingAnimation = RegisterAfterShowingAnimations,
				IsExitConfirmation = true,
			};
			string winWindowAnimation;
			// The Win animation picks the bubble variant: DailyReward for a streak, Def when Setup
			// reports something to show, and Continue otherwise.
			if (keepStreakArgs != null) {
				winWindowAnimation = "DailyReward";
				Root["Win/BubbleDailyReward/Counter"].Text = keepStreakArgs.DaysCount.Localize();
				((IText)Root["Win/Price"]).SetLocalizeArguments(keepStreakArgs.Price.Localize());
			} else if (LostResourcesBubble.Setup(Root["Win/BubbleResources"], loseSettings)) {
				winWindowAnimation = "Def";
			} else {
				winWindowAnimation = "Continue";
			}
			if (isEoCTournament) {
				Root.ApplyEoCTournamentDecoration();
			}
			Root["Win"].RunAnimation(winWindowAnimation);
			// Without streak arguments the three primary buttons run onCancel and BtnCancel runs
			// onOk; with streak arguments the roles swap.
			foreach (string id in new[] { "BtnOk", "BtnOk2", "BtnKeepStreak" }) {
				if (keepStreakArgs == null) {
					Root[id].Clicked = CancelButton_Clicked;
				} else {
					Root[id].Clicked = OkButton_Clicked;
				}
			}
			if (keepStreakArgs == null) {
				Root["BtnCancel"].Clicked = OkButton_Clicked;
			} else {
				Root["BtnCancel"].Clicked = CancelButton_Clicked;
			}
			OnAfterShow += PlayAfterShowingTasks;
		}

		public void TryToggleNewUI()
		{
			if (The.Config.UseNewGameScreenUI) {
				Root.RunAnimation("NewUI", "UIupdate");
			}
		}

		private void PlayAfterShowingTasks()
		{
			Root.Tasks.Add(AfterShowingTask());
		}

		private void RegisterLoseAnimation(Func<IEnumerator<object>> animation)
		{
			registeredLoseAnimations.Add(animation);
		}

		private void RegisterAfterShowingAnimations(Func<IEnumerator<object>> animation)
		{
			registeredAfterShowingAnimations.Add(animation);
		}

		protected override bool HandleAndroidBackButton()
		{
			CancelButton_Clicked();
			return true;
		}

		private void CancelButton_Clicked()
		{
			// The closed flag lets only the first of cancel, the back key or OK take effect.
			if (!closed) {
				closed = true;
				onCancel.SafeInvoke();
				Close();
			}
		}

		private void OkButton_Clicked()
		{
			if (!closed) {
				closed = true;
				Root.Tasks.Add(CloseTask());
			}
		}

		private IEnumerator<object> CloseTask()
		{
			// Each lose animation starts as its own task on Root, and the close waits until every
			// one has completed, so onOk and Close come only after all of them finish.
			if (registeredLoseAnimations.Count > 0) {
				var tasks = new List<Task>();
				foreach (var animation in registeredLoseAnimations) {
					Task loseAnimationTask = Root.Tasks.Add(animation);
					tasks.Add(loseAnimationTask);
				}
				yield return Task.WaitWhile(() => {
					return tasks.Any(t => t.Completed == false);
				});
			}
			if (shouldShowAfterLevelAd && advertisement.IsEnabled() && The.AdvertisementManager.IsAdvertisementReady(advertisement)) {
				// The ad waits until the dialog is hidden, and the handler unsubscribes itself, so
				// it fires once.
				Hidden += ShowAdvertisement;
			}
			onOk.SafeInvoke();
			Close();
		}

		public override void Close()
		{
			base.Close();

			// Detaches the after-showing handler that the constructor attached.
			OnAfterShow -= PlayAfterShowingTasks;
		}

		private void ShowAdvertisement()
		{
			Hidden -= ShowAdvertisement;
			The.World.Tasks.Add(ShowAdvertisementTask());
		}

		private IEnumerator<object> AfterShowingTask()
		{
			foreach (var animation in registeredAfterShowingAnimations) {
				// Animations run one after another, each as a nested coroutine; a null entry
				// yields null.
				yield return animation?.Invoke();
			}
		}

		private IEnumerator<object> ShowAdvertisementTask()
		{
			using (new LockingFrame("ShowAdvertisement")) {
				// The tier is passed one-based, so the default tierIndex of -1 becomes 0.
				var locationStats = new DataTracking.LocationStats(city, levelTitle, tierIndex + 1, 0, "", "", 0, false, false, 0, 0);
				var result = new TaskResult<AdvertisementPendingResult>();
				yield return The.AdvertisementManager.ShowAdvertisementTask(result, advertisement, locationStats: locationStats);
				// A watch event is tracked when the ad reports a reward, or in interstitial mode
				// when its status is Shown or Completed.
				var rewarded = result.Value.Rewarded || advertisement.Mode == AdvertisementMode.Interstitial && (result.Value.Status == AdvertisementStatus.Shown || result.Value.Status == AdvertisementStatus.Completed);
				if (rewarded) {
					DataTracking.FireEvent("app", "ads", advertisement.StatisticsName, "watch", 1,
						new DataTracking.StandardStats(), new DataTracking.UserStats(), locationStats, new DataTracking.BalanceStats(city), new DataTracking.FlagStats(), new DataTracking.ABTestStats(), new DataTracking.EventStats());
				}
			}
		}
	}
}
