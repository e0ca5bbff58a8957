/*
 * Runs the conversion-offer event: it decides when a player gets a set of purchasable offers,
 * which set it is, and when the run ends. Saved state lives in
 * The.Progress.ConversionOffersProgress, while the three set models (Primary, Secondary,
 * Reconversion) supply durations, cooldowns and eligibility. Init is the entry point: it first
 * tries to deactivate, else to activate, else to start a new iteration, each decision built on
 * IsAvailable, the current stage window and the cooldown. Purchase records bought offers, and
 * StartNewIteration picks a set in the order Secondary, Primary, Reconversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Lime;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using Match.Analytics;
using Match.Tutorial;
using RainbowDash;

namespace Match.Events
{
	public class ConversionOffersEvent : Event
	{
		/// <summary>
		/// The dictionary holds only Primary, Secondary and Reconversion, so callers must first
		/// check that the stored type is not None, as IsActive, ShouldDeactivateEvent and
		/// GetTimeLeft do.
		/// </summary>
		public ConversionOffersSetModel CurrentSet => conversionOfferSets[Progress.CurrentConversionOfferSetType];

		/// <summary>
		/// The state lives inside the global progress object, so assigning here (DeactivateEvent,
		/// cheats) swaps the whole saved record instead of editing its fields.
		/// </summary>
		public ConversionOffersProgress Progress
		{
			get
			{
				return The.Progress.ConversionOffersProgress;
			}
			private set
			{
				The.Progress.ConversionOffersProgress = value;
			}
		}
		public readonly ConversionOfferEconomy Economy = new ConversionOfferEconomy();
		public override UnlockRange UnlockRange => Config.UnlockRange;

		/// <summary>
		/// Starts on the shared default instance; the cheat menu can replace it with a test config,
		/// which then drives every check that reads Config.
		/// </summary>
		public IConversionOffersEventConfig Config { get; private set; } = DefaultConversionOfferEventConfig.Instance;

		/// <summary>
		/// Gates availability and forced deactivation by the config's unlock range; it is assigned
		/// only when the config reports the Limited launch phase.
		/// </summary>
		private readonly IConversionOffersLaunchPhase launchPhase;
		/// <summary>
		/// One model per set type other than None, built and initialized once in the constructor.
		/// </summary>
		private readonly Dictionary<ConversionOfferSetType,ConversionOffersSetModel> conversionOfferSets;
		/// <summary>
		/// Static toggle flipped by the cheat menu checkbox.
		/// </summary>
		public static bool CheckIssueWithAsyncLoadingCheat;

		/// <summary>
		/// Config is read here before any cheat can swap it, so the kind of launch phase is fixed
		/// for this object's lifetime, though the phase itself reads Config on every call.
		/// </summary>
		public ConversionOffersEvent()
		{
			if (Config.LaunchPhase == ConversionOfferLaunchPhase.Limited)
			{
				launchPhase = new TimeLimitedLaunchPhase(this);
			}

			conversionOfferSets = new Dictionary<ConversionOfferSetType, ConversionOffersSetModel>
			{
				{ConversionOfferSetType.Primary, new PrimaryConversionOffersSetModel(this)},
				{ConversionOfferSetType.Secondary, new SecondaryConversionOffersSetModel(this)},
				{ConversionOfferSetType.Reconversion, new ReconversionConversionOffersSetModel(this)}
			};

			foreach (var offersSetModel in conversionOfferSets.Values)
			{
				offersSetModel.Initialize();
			}
		}

		public override bool IsEnabled()
		{
			return Config.Enabled;
		}

		public override bool IsActive()
		{
			return IsAvailable(out _) && Progress.CurrentConversionOfferSetType != ConversionOfferSetType.None &&
			       IsCurrentStageActive();
		}

		public override bool IsAssetsAvailable() => true;

		/// <summary>
		/// The event never reports completion; its run ends only when progress is reset.
		/// </summary>
		public override bool IsCompleted()
		{
			return false;
		}

		private bool ShouldActivateEvent() => CheckActivationConditions(out _);
		private bool ShouldStartNewIteration() => CheckNewIterationActivationCondition(out _);

		/// <summary>
		/// Makes at most one state change per call, checked in the order deactivate, activate,
		/// start a new iteration, and yields no value. Example: a running event whose unlock range
		/// has ended is reset here and is not reactivated in the same call.
		/// </summary>
		public override IEnumerator<object> Init()
		{
			if (ShouldDeactivateEvent())
			{
				DeactivateEvent();
				yield break;
			}

			if (ShouldActivateEvent())
			{
				Activate();
				yield break;
			}

			if (ShouldStartNewIteration())
			{
				StartNewIteration();
			}
		}

		private bool ShouldDeactivateEvent()
		{
			if (Progress.CurrentConversionOfferSetType == ConversionOfferSetType.None || !Config.Enabled)
			{
				return false;
			}

			// True only once the stage is over (all offers bought or the duration elapsed) and its
			// cooldown has also ended.
			var isCurrentSetActive = !IsCurrentStageActive() && !IsOnCooldown();
			
			// && binds before ||, so the flag set by a Reconversion purchase deactivates only
			// after the stage and cooldown end, while a closed unlock range deactivates at once.
			return Progress.ShouldDeactivateEvent && isCurrentSetActive || launchPhase.ShouldDeactivate();
		}

		/// <summary>
		/// Gate for the first activation: requires availability, no set already running, and a
		/// segmentator player type in GetValidPlayerTypes; the out string feeds the debug overlay.
		/// </summary>
		private bool CheckActivationConditions(out string result)
		{
			result = "Not restricted";

			if (!IsAvailable(out var restrictionResult))
			{
				result = restrictionResult;
				return false;
			}

			if (Progress.CurrentConversionOfferSetType != ConversionOfferSetType.None)
			{
				result = "Event is already active";
				return false;
			}

			// Activation uses PlayerSegmentator's type, while StartNewIteration without an
			// argument and TryGetNextSet use the separately computed GetInternalPlayerType.
			var playerType = PlayerSegmentator.GetPlayerType();
			
			if (!IsValidPlayerType(playerType))
			{
				result = $"Invalid player type. Player is {playerType}, but should be {string.Join(',',GetValidPlayerTypes())}";
				return false;
			}
			
			return true;
		}

		public bool LaunchPhaseIsAvailable()
		{
			var result = launchPhase.IsAvailable(out _);
			return result;
		}

		/// <summary>
		/// Gate for a repeat run: a set must already be stored, its stage must be over and its
		/// cooldown elapsed.
		/// </summary>
		private bool CheckNewIterationActivationCondition(out string result)
		{
			result = "Not restricted";

			if (!IsAvailable(out var restrictionResult))
			{
				result = restrictionResult;
				return false;
			}

			if (Progress.CurrentConversionOfferSetType == ConversionOfferSetType.None)
			{
				result = "Event is not active";
				return false;
			}

			if (IsCurrentStageActive())
			{
				result = "Iteration is already active and not all offers purchased";
				return false;
			}

			if (IsOnCooldown())
			{
				result = $"Event is on cooldown: {GetCooldownTimeLeft()}";
				return false;
			}
			return true;
		}

		/// <summary>
		/// Shared first check for every gate: config enabled, enough Sydney levels completed, and
		/// the launch phase open. Example: with MinLevelsComplete 45 and 44 Sydney levels, it fails
		/// with the levels message.
		/// </summary>
		public bool IsAvailable(out string result)
		{
			result = "Not restricted";

			if (!Config.Enabled)
			{
				result = $"Disabled in config";
				return false;
			}
			
			var sydneyLevelsCount = The.Progress.GetCityData(City.Sydney).Levels.Count;
			if (sydneyLevelsCount < Config.MinLevelsComplete)
			{
				result = $"Total levels completed: {The.Progress.TotalLevelsCompleted}, required: {Config.MinLevelsComplete}";
				return false;
			}

			if (!launchPhase.IsAvailable(out var reason))
			{
				result = reason;
				return false;
			}

			return true;
		}

		/// <summary>
		/// A fresh progress object puts the set type back to None, which also makes IsActive false;
		/// the save is queued for the next frame.
		/// </summary>
		public void DeactivateEvent()
		{
			Progress = new ConversionOffersProgress();
			The.ApplicationData.SaveOnNextFrame();
		}

		void Activate()
		{
			var playerType = PlayerSegmentator.GetPlayerType();
			StartNewIteration(playerType);
		}

		/// <summary>
		/// Clears the per-iteration fields but keeps LastOfferPurchaseDate, LastPurchasedOfferId
		/// and LastFeatureScreenPopupTime, so player typing and popup pacing carry over between
		/// runs. The type is reset to None first so the check below can tell when no set started.
		/// </summary>
		void StartNewIteration(PlayerSegmentator.PlayerType? playerType = null)
		{
			Progress.ActivationDate = TimeServer.GetTime();
			Progress.AllOffersPurchaseDate = new ProtoDateTime();
			Progress.ShouldDeactivateEvent = false;
			Progress.CurrentConversionOfferSetType = ConversionOfferSetType.None;
			Progress.PurchasedOfferIds.Clear();
			Progress.HasSeenOffers = false;
			Progress.BadgeProgress = new BadgeProgress();

			// Activate passes the segmentator type; a repeat iteration passes nothing and falls
			// back to GetInternalPlayerType.
			var internalPlayerType = playerType ?? GetInternalPlayerType();

			// Short-circuit evaluation sets the priority Secondary, then Primary, then
			// Reconversion; a later set is tried only when the earlier ones return false.
			if (!conversionOfferSets[ConversionOfferSetType.Secondary].TryActivate(Progress, internalPlayerType) &&
			    !conversionOfferSets[ConversionOfferSetType.Primary].TryActivate(Progress, internalPlayerType))
			{
				conversionOfferSets[ConversionOfferSetType.Reconversion].TryActivate(Progress, internalPlayerType);
			}

			if (Progress.CurrentConversionOfferSetType == ConversionOfferSetType.None)
			{
				// When no set started, development builds throw so the problem shows at once,
				// while other builds only report it to Crashlytics and carry on with type None.
				if (Toolbox.GetExecutionEnvironment() == ExecutionEnvironment.Development)
				{
					throw new InvalidOperationException("Failed to initialize any conversion offer set");
				}
				else Crashlytics.RecordException(new InvalidOperationException("Failed to initialize any conversion offer set"));
			}

			The.ApplicationData.SaveOnNextFrame();
		}

		public bool IsValidPlayerType(PlayerSegmentator.PlayerType playerType)
		{
			return GetValidPlayerTypes().Contains(playerType);
		}

		/// <summary>
		/// False once every offer of the set is bought; otherwise true strictly inside the window
		/// from ActivationDate to ActivationDate plus the set duration. Example: activated at 10:00
		/// with a one-day duration, it stays active until just before 10:00 the next day.
		/// </summary>
		public bool IsCurrentStageActive()
		{
			if (CurrentSet.IsAllOffersPurchased())
			{
				return false;
			}

			var now = TimeServer.GetTime();
			return (Progress.ActivationDate < now) && Progress.ActivationDate.DateTime + CurrentSet.GetDuration() > now;
		}

		/// <summary>
		/// The cooldown window comes from the set model; only its IsEffective test against server
		/// time is done here.
		/// </summary>
		public bool IsOnCooldown()
		{
			var purchaseCooldown = CurrentSet.GetCooldownRange();
			var now = TimeServer.GetTime();
			return purchaseCooldown.IsEffective(now);
		}

		/// <summary>
		/// Types allowed for first activation; NewPayer and ActivePayer, which
		/// GetInternalPlayerType can return, are not among them.
		/// </summary>
		public IEnumerable<PlayerSegmentator.PlayerType> GetValidPlayerTypes()
		{
			yield return PlayerSegmentator.PlayerType.NewNonPayer;
			yield return PlayerSegmentator.PlayerType.OldNonPayer;
			yield return PlayerSegmentator.PlayerType.NewLapsedPayer;
			yield return PlayerSegmentator.PlayerType.OldLapsedPayer;
			yield return PlayerSegmentator.PlayerType.AbsoluteNonPayer;
		}

		/// <summary>
		/// Measured to the end of the set's cooldown range, so it turns negative once that end has
		/// passed.
		/// </summary>
		public TimeSpan GetCooldownTimeLeft()
		{
			return CurrentSet.GetCooldownRange().End - TimeServer.GetTime();
		}

		/// <summary>
		/// Records a bought offer by short id. A purchase that completes the set stamps
		/// AllOffersPurchaseDate, and any purchase in a Reconversion run sets
		/// ShouldDeactivateEvent, so Init resets the event after that stage and cooldown instead of
		/// starting another iteration.
		/// </summary>
		public void Purchase(string shortId)
		{
			Progress.PurchasedOfferIds.Add(shortId);
			Progress.LastPurchasedOfferId = shortId;

			if (CurrentSet.IsAllOffersPurchased())
			{
				Progress.AllOffersPurchaseDate = TimeServer.GetTime();
			}

			if (Progress.CurrentConversionOfferSetType == ConversionOfferSetType.Reconversion)
			{
				Progress.ShouldDeactivateEvent = true;
			}

			The.ApplicationData.SaveOnNextFrame();
		}

		/// <summary>
		/// Payers are split by whole days since FirstPurchaseTime and since lastPurchaseTime, both
		/// truncated; non-payers by days since install, Sydney level 79 and total levels. Example:
		/// a payer whose first purchase was 45 days ago and last 40 days ago is past the 30-day
		/// window and lapsed over 30 but not 60 days, so NewLapsedPayer.
		/// </summary>
		public PlayerSegmentator.PlayerType GetInternalPlayerType(DateTime? lastPurchaseTime = default)
		{
			var progress = The.Progress;
			var now = TimeServer.GetTime();
			// Falls back to the stored LastOfferPurchaseDate when no time is passed; TryGetNextSet
			// passes a future moment instead.
			lastPurchaseTime ??= Progress.LastOfferPurchaseDate;

			if (progress.NumTransactions > 0)
			{
				var daysLapsed = (int)(now - lastPurchaseTime.Value).TotalDays;
				var daysSinceInstall = (int)(now - progress.FirstPurchaseTime).TotalDays;
				if (daysSinceInstall <= 30)
				{
					return PlayerSegmentator.PlayerType.NewPayer;
				}
				else if (daysLapsed > 60)
				{
					return PlayerSegmentator.PlayerType.OldLapsedPayer;
				}
				else if (daysLapsed > 30)
				{
					return PlayerSegmentator.PlayerType.NewLapsedPayer;
				}
				return PlayerSegmentator.PlayerType.ActivePayer;
			}
			var daysSinceInstallNonPayer = progress.DaysSinceInstall(now);
			// Example: a non-payer 20 days after install, or one who has not completed Sydney
			// level 79, is NewNonPayer; past both, fewer than 620 total levels or fewer than 290
			// days gives OldNonPayer.
			if (daysSinceInstallNonPayer < 14 || !progress.GetCityData(City.Sydney).IsLevelCompleted(79))
			{
				return PlayerSegmentator.PlayerType.NewNonPayer;
			}
			else if (progress.TotalLevelsCompleted < 620 || daysSinceInstallNonPayer < 290)
			{
				return PlayerSegmentator.PlayerType.OldNonPayer;
			}
			else
			{
				return PlayerSegmentator.PlayerType.AbsoluteNonPayer;
			}
		}

		/// <summary>
		/// Maps each known offer short id to a title key carrying a numeric tag; several ids share
		/// a title, and unknown ids give null.
		/// </summary>
		public static string GetOfferTitle(Product product)
		{
			switch (product.ShortId)
			{
				// Offer sets with 3 offers
				case "conversion_offer_primary_1":      return "[29806] Hot Offer";
				case "conversion_offer_primary_2":      return "[29807] Welcome pack";
				case "conversion_offer_primary_3":      return "[29808] Exclusive offer";
				// Offer sets with 2 offers
				case "conversion_offer_secondary_1":      return "[29806] Hot Offer";
				case "conversion_offer_secondary_2":     return "[29808] Exclusive offer";
				// Offer sets with 3 offers
				case "conversion_offer_reconversion_1":     return "[29809] Super Offer";
				case "conversion_offer_reconversion_2":   return "[29806] Hot offer";
				case "conversion_offer_reconversion_3":   return "[29808] Exclusive offer";
			}
			return null;
		}

		/// <summary>
		/// Icon marker per short id, matching the cases of GetOfferTitle; unknown ids give null.
		/// </summary>
		public static string GetOfferProductInfoIconMarker(Product product)
		{
			switch (product.ShortId)
			{
				// Offer sets with 3 offers
				case "conversion_offer_primary_1":      return "Coins1";
				case "conversion_offer_primary_2":      return "Coins2";
				case "conversion_offer_primary_3":      return "Coins3";

				// Offer sets with 2 offers
				case "conversion_offer_secondary_1":      return "Coins1";
				case "conversion_offer_secondary_2":     return "Coins2r";

				// Offer sets with 3 offers
				case "conversion_offer_reconversion_1":     return "Coins1";
				case "conversion_offer_reconversion_2":   return "Coins2";
				case "conversion_offer_reconversion_3":   return "Coins3";
			}
			return null;
		}
		
		/// <summary>
		/// Builds the odds dialog entry from the product id, the localized title and the icon
		/// marker.
		/// </summary>
		public static OddsInfoDialog.ProductInfo GetProductInfo(Product product)
		{
			return new OddsInfoDialog.ProductInfo(product.Id, GetOfferTitle(product).Localize(), GetOfferProductInfoIconMarker(product));
		}

		/// <summary>
		/// Requires IsActive, and then either the skip flag or a full interval since
		/// LastFeatureScreenPopupTime. Example: last popup at 06:00 with an 8-hour interval allows
		/// the next from 14:00. Nothing here updates LastFeatureScreenPopupTime.
		/// </summary>
		public bool ShouldFeatureScreenPopup(bool skipPopupTimeChecking = false)
		{
			var now = TimeServer.GetTime();
			var nextPopupTime = Progress.LastFeatureScreenPopupTime.DateTime + Config.FeatureScreenPopupInterval;
			return IsActive() && (now >= nextPopupTime || skipPopupTimeChecking);
		}

		public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true)
		{
			return false;
		}

		public override bool ShouldBeInEventStats()
		{
			return false;
		}

		public override void PopulateEventData(Match.Analytics.StatisticsSchema.Data.EventData.Event data) { }
		public override string DataTrackingName => null;

		/// <summary>
		/// Zero when no set runs; otherwise the time to the end of the stage window, negative once
		/// it has passed.
		/// </summary>
		public override TimeSpan GetTimeLeft()
		{
			if (Progress.CurrentConversionOfferSetType == ConversionOfferSetType.None)
			{
				return TimeSpan.Zero;
			}
			var endTime = Progress.ActivationDate.DateTime + CurrentSet.GetDuration();
			var now = TimeServer.GetTime();
			return endTime - now;
		}

		/// <summary>
		/// Checks run in the order Secondary, Primary, Reconversion, and the first eligible set
		/// wins. That matches the priority used in StartNewIteration.
		/// </summary>
		public bool TryGetNextSet(out ConversionOffersSetModel set)
		{
			set = null;

			// The player type is judged as of the moment the next set could start, the end of the
			// current stage unlock range plus the cooldown, passed in place of the last purchase
			// time.
			var time = CurrentSet.GetStageUnlockRange().End + CurrentSet.GetCooldown();
			var playerType = GetInternalPlayerType(time);

			if (conversionOfferSets[ConversionOfferSetType.Secondary].CanActivate(Config.SecondarySetConfig, Progress, playerType))
			{
				set = conversionOfferSets[ConversionOfferSetType.Secondary];
			}

			if (set == null && conversionOfferSets[ConversionOfferSetType.Primary].CanActivate(Config.PrimarySetConfig, Progress, playerType))
			{
				set = conversionOfferSets[ConversionOfferSetType.Primary];
			}

			if (set == null && conversionOfferSets[ConversionOfferSetType.Reconversion].CanActivate(Config.ReconversionSetConfig, Progress, playerType))
			{
				set = conversionOfferSets[ConversionOfferSetType.Reconversion];
			}

			if (set != null)
			{
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// The first three checks run only for their reason strings; their booleans are ignored.
		/// </summary>
		protected override void FillDebugOverlay(Action<string> writeLine)
		{
			IsAvailable(out var isAvailable);
			CheckActivationConditions(out var activationConditions);
			CheckNewIterationActivationCondition(out var iterationConditions);
			var shouldDeactivate = ShouldDeactivateEvent() ? "yes" : "no";

			writeLine("Available restriction: " + isAvailable);
			writeLine("Activation restriction: " + activationConditions);
			writeLine("Start new iteration restriction: " + iterationConditions);
			writeLine($"Current offer set: {Progress.CurrentConversionOfferSetType}");
			writeLine($"Current player type: {PlayerSegmentator.GetPlayerType()}");
			writeLine($"Internal player type in system: {GetInternalPlayerType()}");
			writeLine("Should Deactivate event: " + shouldDeactivate);
		}

		/// <summary>
		/// Config switches here only change this object's property, while the progress resets
		/// replace the saved record.
		/// </summary>
		public override void AddCheatSection(Menu menu)
		{
			var mainSection = menu.Section("Conversion offers");
			
			var configType = Config is TestConversionOfferEventConfig ? "Test Config" : "DefaultConfig";

			var currentConfigSubSection = mainSection.SubSection($"Configs. Current Config: {configType}");

			currentConfigSubSection.Item("Default config", () => Config = DefaultConversionOfferEventConfig.Instance);
			currentConfigSubSection.Item("Test config", () => Config = TestConversionOfferEventConfig.Instance);

			// Empties progress, switches to the test config, zeroes NumTransactions so
			// GetInternalPlayerType treats the player as a non-payer, and resets the conversion
			// offers tutorial.
			mainSection.Item("Full restart", () =>
			{
				Progress = new ConversionOffersProgress();
				Config = TestConversionOfferEventConfig.Instance;
				The.Progress.NumTransactions = 0;
				TutorialTypeExtensions.Reset(TutorialType.ConversionOffers);
			});
			// Leaves the set type at None under the test config's open unlock range, so the next
			// Init can activate the event.
			mainSection.Item("Activate", () =>
			{
				Progress = new ConversionOffersProgress();
				Config = TestConversionOfferEventConfig.Instance;
			});
			mainSection.Item("Reset progress", () => Progress = new ConversionOffersProgress());
			mainSection.Item("Reset player type", () => The.Progress.NumTransactions = 0);
			mainSection.Item("Reset tutorial", () => TutorialTypeExtensions.Reset(TutorialType.ConversionOffers));

			mainSection.CheckBox("Check Issue GD32889", () => CheckIssueWithAsyncLoadingCheat,
				() => CheckIssueWithAsyncLoadingCheat = !CheckIssueWithAsyncLoadingCheat);
		}

		protected override string GetEventPath() => string.Empty;
		protected override void Disable() {}
		protected override void UndoDisabling() {}

		/// <summary>
		/// Launch gate tied to the config's unlock range, read through the event on each call so a
		/// swapped Config takes effect at once.
		/// </summary>
		private class TimeLimitedLaunchPhase : IConversionOffersLaunchPhase
		{
			private readonly ConversionOffersEvent @event;

			public TimeLimitedLaunchPhase(ConversionOffersEvent @event)
			{
				this.@event = @event;
			}

			public bool IsAvailable(out string reason)
			{
				var now = TimeServer.GetTime();

				if (!@event.Config.UnlockRange.IsEffective(now))
				{
					reason = string.Format("Unlock range is not effective in config. Config: {0}, time: {1}",
						@event.Config.UnlockRange, now);
					return false;
				}

				reason = "Success";
				return true;
			}

			/// <summary>
			/// The exact negation of the range test in IsAvailable, so deactivation begins the
			/// moment availability ends.
			/// </summary>
			public bool ShouldDeactivate()
			{
				var now = TimeServer.GetTime();
				return !@event.Config.UnlockRange.IsEffective(now);
			}
		}

		/// <summary>
		/// Contract the event uses to ask whether the launch window is open and whether a running
		/// event must stop.
		/// </summary>
		private interface IConversionOffersLaunchPhase
		{
			bool IsAvailable(out string reason);
			bool ShouldDeactivate();
		}
	}
}
