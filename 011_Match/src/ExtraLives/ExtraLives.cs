/*
 * Timed boost that raises the player's lives while its unlock range is in effect, with one
 * instance per lives amount. ApplyBonus either starts a new range and adds lives, or extends a
 * running range. It then asks visible dialogs to play an attraction animation, or else stores a
 * pending request that the badge and dialogs query and clear through SatisfyUserAttractionRequest.
 * Saved state sits in Progress entries keyed by LivesAmount inside GameProgress.
 * BadgeDisplayedUnlockRange and the prolongation request live only in memory.
 */
using static Match.GameProgress;
using RainbowDash;
using System.Collections.Generic;
using System.Linq;

namespace Match.ExtraLives
{
	public class ActionWithoutRequestException : System.Exception
	{
		public ActionWithoutRequestException(string msg) : base(msg)
		{
		}
	}

	public class NotPurchasableException : System.Exception
	{
		public NotPurchasableException(ExtraLives @event) : base($"ExtraLives{@event.LivesAmount} is not purchasable")
		{
		}
	}

	public struct StorePack
	{
		public System.TimeSpan Duration;
		public int Cost;

		/// <summary>
		/// A pack is valid when its duration is nonzero and its cost is not negative, so a
		/// zero-cost pack still counts as valid.
		/// </summary>
		public bool IsValid()
		{
			return Duration != System.TimeSpan.Zero && Cost >= 0;
		}
	}

	public class ExtraLives : Event
	{
		public IConfig Config { get; private set; }
		public int LivesAmount => Config.LivesAmount;

		/// <summary>
		/// The entry is created on first access, so even reading it adds an entry for this lives
		/// amount to the saved progress.
		/// </summary>
		private Progress Progress => GetOrAddProgress(The.Progress);
		public ChestBonusType BonusType => Config.BonusType;

		private bool shopReopenRequested;
		private bool badgeTimerAnimationRequested;
		private System.TimeSpan badgeTimerBonusTime;

		/// <summary>
		/// Range shown by the badge timer. During a prolongation it keeps the old end until the
		/// request is satisfied, so the timer does not jump before the animation.
		/// </summary>
		internal UnlockRange BadgeDisplayedUnlockRange;

		public bool DisabledForcefully { get; private set; }
		public override UnlockRange UnlockRange => Progress.UnlockRange;
		public override string DataTrackingName => $"extra_lives_{LivesAmount}";

		public System.TimeSpan PendingBadgeTimerBonusTime => badgeTimerBonusTime;

		public ExtraLives(IConfig config)
		{
			Config = config;
		}

		/// <summary>
		/// The first visible dialog that accepts the request handles it, and nothing is stored.
		/// Otherwise a first-apply request is saved in progress and a prolongation request is kept
		/// in memory.
		/// </summary>
		private void HandleOrRequestAttractionAnimation(UserAttractionAnimation aniType,
			Progress progress)
		{
			foreach (var dlg in Dialog.VisibleDialogs)
			{
				if (dlg is IExtraLivesAttractionRequestHandler handler)
				{
					if (handler.TryHandleAttractionRequest(aniType, this))
					{
						return;
					}
				}
			}

			switch (aniType)
			{
				case UserAttractionAnimation.FirstApply:
					progress.FirstApplyAttractionAnimationRequested = true;
					break;
				case UserAttractionAnimation.Prolongation:
					badgeTimerAnimationRequested = true;
					break;
			}
		}

		public void ApplyBonus(System.TimeSpan bonusTime, GameProgress gameProgress = null)
		{
			if (!IsEnabled())
			{
				return;
			}

			gameProgress = gameProgress ?? The.Progress;

			var currentProgress = GetOrAddProgress(gameProgress);
			var now = TimeServer.GetTime();

			// An active range is extended from its current end, and no lives are added again. For
			// example, a range ending in 2 days plus a 3-day pack now ends in 5 days.
			if (currentProgress.UnlockRange.IsEffective(now))
			{
				currentProgress.UnlockRange = new UnlockRange
				{
					Begin = currentProgress.UnlockRange.Begin,
					End = currentProgress.UnlockRange.End + bonusTime
				};
				// Exposed through PendingBadgeTimerBonusTime until the prolongation request is
				// satisfied.
				badgeTimerBonusTime = bonusTime;
				HandleOrRequestAttractionAnimation(UserAttractionAnimation.Prolongation, currentProgress);
				return;
			}

			// An expired range is replaced by one starting now, and only this path grants the
			// extra lives.
			currentProgress.UnlockRange = new UnlockRange
			{
				Begin = now,
				End = now + bonusTime
			};
			BadgeDisplayedUnlockRange = currentProgress.UnlockRange;

			gameProgress.Lives += LivesAmount;
			HandleOrRequestAttractionAnimation(UserAttractionAnimation.FirstApply, currentProgress);
		}

		public void RequestShopReopen()
		{
			shopReopenRequested = true;
		}

		/// <summary>
		/// Requests count only while the effect is active, and a first-apply request takes
		/// precedence over a pending prolongation.
		/// </summary>
		public bool TryGetUserAttractionRequest(out UserAttractionAnimation request)
		{
			if (IsLifeEffectActive())
			{
				if (Progress.FirstApplyAttractionAnimationRequested)
				{
					request = UserAttractionAnimation.FirstApply;
					return true;
				}
				else if (badgeTimerAnimationRequested)
				{
					request = UserAttractionAnimation.Prolongation;
					return true;
				}
			}

			request = default(UserAttractionAnimation);
			return false;
		}

		public bool HasFirstApplyRequest()
		{
			UserAttractionAnimation request;
			return TryGetUserAttractionRequest(out request) && request == UserAttractionAnimation.FirstApply;
		}

		public bool HasShopReopenRequest()
		{
			return IsLifeEffectActive() && shopReopenRequested;
		}

		public void SatisfyUserAttractionRequest()
		{
			// When disabled, it returns without clearing anything, so pending requests remain.
			if (!IsEnabledAndAssetsAvailable())
			{
				return;
			}

			if (!TryGetUserAttractionRequest(out var request))
			{
				// Calling this with no pending request, including after the effect has expired,
				// throws.
				throw new ActionWithoutRequestException("There is no user attraction request to satisfy");
			}

			switch (request)
			{
				case UserAttractionAnimation.FirstApply:
					Progress.FirstApplyAttractionAnimationRequested = false;
					break;
				case UserAttractionAnimation.Prolongation:
					badgeTimerBonusTime = default(System.TimeSpan);
					badgeTimerAnimationRequested = false;
					// The badge timer catches up to the extended range only at this point.
					BadgeDisplayedUnlockRange = UnlockRange;
					break;
			}
		}

		public void SatisfyShopReopenRequest()
		{
			shopReopenRequested = false;
		}

		public Progress GetOrAddProgress(GameProgress gameProgress)
		{
			// Entries are keyed by lives amount, so the +1, +2 and +6 boosts keep separate saved
			// state.
			if (gameProgress.ExtraLivesProgresses.TryGetValue(LivesAmount, out Progress progress))
			{
				return progress;
			}

			progress = new Progress();
			gameProgress.ExtraLivesProgresses.Add(LivesAmount, progress);
			return progress;
		}

		public override void AddCheatSection(Menu menu)
		{
			var section = menu.Section($"ExtraLives{LivesAmount}");

			section.CheckBox("Force disable",
				() => DisabledForcefully,
				() => {
					if (DisabledForcefully)
					{
						UndoDisabling();
					}
					else
					{
						Disable();
					}
				}, supportedPlatforms: Platform.All);

			section.CheckBox("Enable for purchase",
				() => Config.IsAvailiableForPurchase,
				() => Config.IsAvailiableForPurchase = !Config.IsAvailiableForPurchase, supportedPlatforms: Platform.All);

			section.Item("Add 1 day", () => ApplyBonus(System.TimeSpan.FromDays(1)), supportedPlatforms: Platform.All);

			// After removal, the next Progress access creates a fresh default entry.
			section.Item("Remove progress", () => The.Progress.ExtraLivesProgresses.Remove(LivesAmount), supportedPlatforms: Platform.All);
		}

		protected override void Disable()
		{
			DisabledForcefully = true;
		}

		protected override void UndoDisabling()
		{
			DisabledForcefully = false;
		}

		public override System.TimeSpan GetTimeLeft()
		{
			return UnlockRange.TimeRemaining(TimeServer.GetTime());
		}

		public override IEnumerator<object> Init()
		{
			// The badge timer starts out matching the saved range.
			BadgeDisplayedUnlockRange = UnlockRange;
			yield break;
		}

		/// <summary>
		/// IsAssetsAvailable always returns true here, so IsActive equals IsLifeEffectActive.
		/// </summary>
		public override bool IsActive() => IsAssetsAvailable() && IsLifeEffectActive();

		/// <summary>
		/// A forceful disable hides the effect even while the saved range is still running.
		/// </summary>
		public bool IsLifeEffectActive() => IsEnabled() ? UnlockRange.IsEffective(TimeServer.GetTime()) : false;

		public bool IsAvailiableForPurchase() => IsEnabled() && Config.IsAvailiableForPurchase && IsAssetsAvailable();

		public bool IsEnabledAndAssetsAvailable() => IsEnabled() && IsAssetsAvailable();

		public override bool IsAssetsAvailable() => true;

		public override bool IsCompleted() => false;

		public override bool IsEnabled() => !DisabledForcefully;

		public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true) => false;

		public override bool ShouldBeInEventStats() => false;

		public override void PopulateEventData(Analytics.StatisticsSchema.Data.EventData.Event data) { }

		protected override void FillDebugOverlay(System.Action<string> writeLine)
		{
			writeLine($"Lives count : {LivesAmount}");
			writeLine($"Config Enabled : {IsEnabled()}");
			writeLine($"Force Disabled : {DisabledForcefully}");
			writeLine($"UnlockRange : {UnlockRange}");
			writeLine($"IsActive : {IsActive()}");
			writeLine($"IsLifeEffectActive : {IsLifeEffectActive()}");
			writeLine($"LivesAttractionAnimationRequested : {Progress.FirstApplyAttractionAnimationRequested}");
			writeLine($"TimerAttractionAnimationTime : {badgeTimerAnimationRequested}");
		}

		protected override string GetEventPath() => "ExtraLives";

		public override string GetOverlayName() => $"ExtraLives{LivesAmount}";
	}
}
