/*
 * Runs a daily reward calendar dialog in which each claim on a new local day advances a stored
 * progression counter and grants a chest reward whose tier depends on that counter. A companion
 * StreakSaver dialog lets a returning player pay gold to keep a lapsed streak. ShowRewardOrSaver
 * chooses between the two dialogs using static checks built on CalcResetAndLocalTimeDiff. Static
 * day ranges are shared by all instances and must be recomputed through UpdateRanges before they
 * are read for a given progression. Each RewardCalendar instance runs three coroutines: InitTask
 * picks the already-claimed or win path, WaitShowAndClaimTask starts the claim, and
 * UpdateTimeLabelTask keeps the countdown current and reinitialises the dialog at local midnight.
 */
namespace Match
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Lime;
	using RewardDialogs;
	using Match.AnimationAcceleration;
	using Match.Advertisement;
	using TravelMatch.Types.Sam;

	public class RewardCalendar : Dialog
	{
		/// <summary>
		/// Set the first time ResetAutoPopUpCounter runs and never cleared, so the counter is
		/// zeroed at most once while this static state lives.
		/// </summary>
		private static bool popUpAlreadyReset = false;
		public const int NetworkCheckTimeoutSeconds = 5;
		/// <summary>
		/// Four day ranges, one per chest tier from bronze to diamond, built by UpdateRanges and
		/// read by GetChestKind, GetChestBonusType, UpdateLabels and UpdateChestsIndication. They
		/// are shared by every instance.
		/// </summary>
		private static IntRange[] ranges;
		private static bool networkAvailable;
		private static long networkCheckedTime;

		protected override bool DisableBackgroundRendering => true;
		protected override bool DisableBackgroundUpdating => true;

		/// <summary>
		/// Offered instead of the calendar when a streak has lapsed. Keeping the streak costs
		/// The.Config.StreakSaverPrice gold and then opens a RewardCalendar with saveStreak set, so
		/// the lapsed progression is not reset.
		/// </summary>
		public class StreakSaver: Dialog
		{
			public class KeepStreakArgs
			{
				public int Price;
				public int DaysCount;

				public KeepStreakArgs(int price, int daysCount)
				{
					Price = price;
					DaysCount = daysCount;
				}
			}

			protected override bool DisableBackgroundRendering => true;
			protected override bool DisableBackgroundUpdating => true;

			private ScoreUpdater goldCounter;

			/// <summary>
			/// Both buttons can end in SaveStreakTask. BtnOk first asks for confirmation, and
			/// declining opens a plain RewardCalendar, which treats the lapse as a loss.
			/// </summary>
			public StreakSaver(City city, Action<ChestBonus> onClosing = null) : base("Shell/SaveStreak", "Show", Layer.Dialog)
			{
				var progression = The.Progress.RewardCalendarProgress.Progression;
				var price = The.Config.StreakSaverPrice;

				Root["Text1"].Text = "[16344]We missed you! Would you like to keep your {0} day streak or start over?".Localize(progression);
				Root["CurrentDay"].Text = progression.ToString();
				Root["BtnClaim/Price"].Text = "[16345]Keep Streak <coins> </coins>{0}".Localize(price);
				// Passing true recomputes the static ranges for the current progression before the
				// chest tier is chosen.
				Root["CurrentChest"].RunAnimation(GetChestKind(progression, true).ToString());
				((IText)Root["Price"]).OverflowMode = TextOverflowMode.Minify;
				((IText)Root["TextLose"]).OverflowMode = TextOverflowMode.Minify;
				Root["BtnClaim"].Clicked = () =>
				{
					Root.Tasks.Add(SaveStreakTask(price, city, onClosing));
				};
				Root["BtnOk"].Clicked = () =>
				{
					new ExitConfirmation(() =>
						{
							Root.Tasks.Add(SaveStreakTask(price, city, onClosing));
						},
						() =>
						{
							new RewardCalendar(city, onClosing);
							Close();
						},
						city,
						keepStreakArgs: new KeepStreakArgs(price, progression));
				};
				goldCounter = new ScoreUpdater(Root["OurCoins"], 0);
				Root["CoinsBalance"].Layer = 24;
				UpdateGoldCounter(true);
			}

			private void UpdateGoldCounter(bool immediate = false)
			{
				goldCounter.Set(The.Progress.Gold, immediate);
			}

			/// <summary>
			/// When gold is short, this plays the not-enough animation, then offers the coin shop
			/// if context-sensitive purchases are allowed and polls each frame until the shop
			/// reports it has closed. It then tries to spend the gold. If gold is still short, the
			/// saver simply stays open.
			/// </summary>
			IEnumerator<object> SaveStreakTask(int price, City? city, Action<ChestBonus> onClosing)
			{
				if (The.Progress.Gold < price)
				{
					using (new LockingFrame(The.World, nameof(SaveStreakTask)))
					{
						yield return Root.RunAnimation("NotEnoughAni", "NotEnoughAni");
					}

					if (!Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Coins))
						yield break;

					var shopClosed = false;
					ShopBuilder.CheckIfReadyAndContinue(() =>
					{
						// The shop needs a concrete city, so a null city falls back to Sydney. The
						// lambda captures the parameter, so the fallback city is also what
						// TrySpendGold receives afterwards.
						if (!city.HasValue)
							city = City.Sydney;
						
						CompactShopBuilder.ShowCoinsOrDefault((City) city, price, (sender, auto) =>
						{
							shopClosed = true;
						}, "streak_saver", true, true, goldCounter);
					});
					while (!shopClosed)
						yield return null;
				}

				if (TrySpendGold(price, city))
				{
					// saveStreak true tells the new calendar not to reset progression even though
					// Lose still holds.
					new RewardCalendar(city, onClosing, true);
					Close();
				}
			}

			/// <summary>
			/// Deducts and saves only when the balance covers the price, and returns false without
			/// any side effect otherwise. The economy event needs a city, so a null city only
			/// produces a warning when that tracker is enabled.
			/// </summary>
			private bool TrySpendGold(int price, City? city)
			{
				if (The.Progress.Gold >= price)
				{
					The.Progress.Gold -= price;
					The.ApplicationData.Save();

					DataTracking.FireEventSpendGold(price, "streak_saver", city, "", 0);
					if (city != null)
					{
						EconomyTracker.NewEvent(
							"streak_saver", 
							EconomyTracker.EconomyEventType.CustomEvent, 
							new Resources { Gold = -price }, 
							(City) city,
							The.Progress);
					}
					else
					{
						if (EconomyTracker.Enabled)
							Logger.Write("[WARNING]: STREAK SAVIOUR NOT LOGGED BY EconomyTracker!");
					}

					UpdateGoldCounter();
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Chest legend widgets in the same order as the ranges array, so chests[i] shows
		/// ranges[i].
		/// </summary>
		Widget[] chests;
		SamWidget samWidget;
		Widget calendar;
		Widget legend;

		/// <summary>
		/// Assigned by WinTask and invoked once by WaitShowAndClaimTask. It stays null on the
		/// already-claimed path, so no claim starts there.
		/// </summary>
		Action claimButtonClicked;
		Action<ChestBonus> onClosing;

		City city;
		/// <summary>
		/// Guards against claiming twice and stops the midnight reload once a claim has begun.
		/// </summary>
		bool claimed;
		bool allowCloseOnBackButton;
		/// <summary>
		/// Reward handed to onClosing by Close. It stays null unless ClaimTask or a rewarded ad set
		/// it.
		/// </summary>
		ChestBonus rewardBonus;

		AnimationAccelerator animationAccelerator;

		/// <summary>
		/// Becomes true when the chest opening animation finishes, after which clicks no longer
		/// speed animations up.
		/// </summary>
		bool chestWasOpened;

		Widget chest;
		bool shouldShowOkButton;
		/// <summary>
		/// Prevents scheduling more than one midnight reinit during the second when the countdown
		/// reads zero.
		/// </summary>
		bool reloaded;

		/// <summary>
		/// The saver is shown only when it is enabled in config, the streak counts as lost, the
		/// time elapsed since the reset (converted to days) is still inside the configured maximum
		/// absence, and progression has reached the configured minimum. Otherwise the normal
		/// calendar opens.
		/// </summary>
		public static Dialog ShowRewardOrSaver(City city, Action<ChestBonus> onClosing = null)
		{
			var config = The.Config;
			var saverMaxAbsence = TimeSpan.FromSeconds(config.StreakSaverMaxAbsenceTime).TotalDays;
			if (config.StreakSaverEnabled != 0 && RewardCalendar.Lose && 
				saverMaxAbsence > RewardCalendar.CalcResetAndLocalTimeDiff().TotalDays && 
				The.Progress.RewardCalendarProgress.Progression >= config.StreakSaverMinRewardCalendarProgression)
			{
				return new StreakSaver(city, onClosing);
			}

			return new RewardCalendar(city, onClosing);
		}

		public static void ResetAutoPopUpCounter()
		{
			if (!popUpAlreadyReset)
			{
				The.Progress.DailyRewardAutoPopupCounter = 0;
				popUpAlreadyReset = true;
			}
		}

		public static bool IsUnlockedByProgress
		{
			get
			{
				var completedLevelRequired = The.Config.RewardCalendarCompletedLevelsRequired;
				// Level indices are zero-based here, so a requirement of N completed levels checks
				// index N-1 in Sydney.
				return The.Progress.GetCityData(City.Sydney).IsLevelCompleted(completedLevelRequired - 1);
			}
		}

		public static bool EnabledOffline => The.Config.RewardCalendarEnabled != 0 && IsUnlockedByProgress;

		public static bool Enabled => Toolbox.IsNetworkAvailable() && EnabledOffline;

		public static ChestKind CurrentChest => GetChestKind(The.Progress.RewardCalendarProgress.Progression, true);

		/// <summary>
		/// Positive once the day after the last claim has begun, meaning a claim or a loss is due.
		/// With no claim ever made, it is the time since local midnight.
		/// </summary>
		public static bool WinOrLosePending => Enabled && CalcResetAndLocalTimeDiff().Ticks > 0;

		/// <summary>
		/// A loss needs a nonzero progression, all three introductory rewards claimed, and at least
		/// one whole day past the reset. Example: a claim made at 22:00 on day 1 resets at midnight
		/// starting day 2, so at 10:00 on day 3 the difference is 34 hours and Days is 1.
		/// </summary>
		public static bool Lose => The.Progress.RewardCalendarProgress.Progression != 0 && 
								   The.Progress.RewardCalendarProgress.AllFirstThreeRewardsClaimed && 
								   CalcResetAndLocalTimeDiff().Days >= 1;

		public static bool ShouldTriggerAutoPopup()
		{
			var triggerWithOffline = The.Config.RewardCalendarTriggerAutoPopupOnLevelCompletion != 0;
			// && binds tighter than ||, so the config flag picks exactly one of the two
			// conditions.
			return triggerWithOffline && WinOrLosePending ||
				!triggerWithOffline && Enabled && !ClaimedToday();
		}

		public static void UpdateProgress()
		{
			// When the calendar is switched off in config, any claimed state is wiped once. The
			// LastClaim check keeps this from saving on every call after that.
			if (The.Config.RewardCalendarEnabled == 0 && The.Progress.RewardCalendarProgress.LastClaim.Ticks != 0)
			{
				The.Progress.RewardCalendarProgress.LastClaim = default;
				The.Progress.RewardCalendarProgress.Progression = 0;
				The.ApplicationData.Save();
			}
		}

		/// <summary>
		/// Claims today's reward without any dialog. The tier comes from the progression before it
		/// is incremented, and Claim then applies the rewards and saves the incremented counter.
		/// Returns false when today is already claimed or the streak is lost.
		/// </summary>
		public static bool SilenlyClaim()
		{
			// GetChestBonusType reads the static ranges without refreshing them, so they are
			// rebuilt here for the current progression first.
			UpdateRanges(The.Progress.RewardCalendarProgress.Progression);
			if (!ClaimedToday() && !Lose)
			{
				var chestBonusType = GetChestBonusType();
				ChestKind chestKind = ChestKind.Bronze;
				ChestBonus.TryGetChestKind(chestBonusType, out chestKind);

				var chestBonus = The.Progress.GetRandomChestBonus(chestKind, false);
				var city = The.Progress.GetCurrentCity();

				var chestBonuses = new List<ChestBonus>() { chestBonus };
				chestBonuses = chestBonuses.WithBingoBalls();

				city.Data(The.Progress).NotificationAboutSilentRewardCalendarClaimPending = true;
				The.Progress.RewardCalendarProgress.Progression++;
				Claim(city, chestBonuses);

				Logger.Write("Reward calendar silent claim {0}", chestBonus.ToString());

				return true;
			}

			return false;
		}

		public static bool ForceCheckAvailability()
		{
			networkCheckedTime = 0;

			return Enabled;
		}

		/// <summary>
		/// Called before both time checks so that, with cheats enabled, a LastClaim in the future
		/// is clamped to now. Otherwise a future claim time would keep the difference negative.
		/// </summary>
		public static TimeSpan CalcResetAndLocalTimeDiff()
		{
			RevertCheatedTime();

			var now = TimeServer.GetTime().ToLocalTime();
			var lastClam = The.Progress.RewardCalendarProgress.LastClaim.ToLocalTime();

			// A zero LastClaim means nothing has been claimed yet.
			if (lastClam.Ticks == 0)
				return now - now.Date;

			// Measures from local midnight of the day after the last claim. It is negative until
			// that midnight and grows by one day for each day skipped.
			return now - lastClam.Date.AddDays(1);
		}

		public static bool ClaimedToday()
		{
			RevertCheatedTime();

			var now = TimeServer.GetTime().ToLocalTime();
			var lastClaim = The.Progress.RewardCalendarProgress.LastClaim.ToLocalTime();
			
			// A never-set LastClaim has a date long past, so this is false until the first claim.
			return now.Date == lastClaim.Date;
		}

		private static void RevertCheatedTime()
		{
			var now = TimeServer.GetTime();

			if (The.Progress.RewardCalendarProgress.LastClaim > now && Toolbox.CheatsEnabled())
			{
				The.Progress.RewardCalendarProgress.LastClaim = now;
				The.ApplicationData.Save();
			}
		}

		public static void DisableForTesting()
		{
			The.Config.RewardCalendarEnabled = 0;
		}

		/// <summary>
		/// Fills ranges before any static member reads them.
		/// </summary>
		static RewardCalendar()
		{
			UpdateRanges(The.Progress.RewardCalendarProgress.Progression);
		}

		public RewardCalendar(City? city = null, Action<ChestBonus> onClosing = null, bool saveStreak = false) :
			base("Shell/RewardCalendar.Sam", "Show", Layer.Dialog)
		{
			this.city = city == null ? The.Progress.GetCurrentCity() : city.Value;
			this.onClosing = onClosing;

			// AnimationAccelerator is given 5 and 1. Update calls Accelerate on each press, and
			// ShowChestTask calls Decelerate.
			animationAccelerator = new AnimationAccelerator(5, 1);

			samWidget = Root.Find<SamWidget>("Sam");
			samWidget.Skin = this.city.GetSamSkin();

			calendar = Root["CalendarGroup"];
			legend = Root["Legend"];
			chests = new[] 
			{ 
				Root["1-3"],
				Root["4-6"],
				Root["7-29"],
				Root["30"]
			};

			legend.RunAnimation("Shown");

			Root["Dialog"].RunAnimation(ClaimedToday() ? "Claimed" : "Unclaimed", "RewardState");

			Root["BtnCancelGroup"].Visible = false;
			Root["BtnCancelGroup"].RunAnimation("Shown");
			Root["BtnCancel"].Clicked = Close;
			
			// Three coroutines run side by side: InitTask sets the dialog up and prepares the
			// claim, UpdateTimeLabelTask refreshes the countdown, and WaitShowAndClaimTask starts
			// the claim once InitTask has provided it.
			Root.Tasks.Add(InitTask(saveStreak));
			Root.Tasks.Add(UpdateTimeLabelTask(saveStreak));
			Root.Tasks.Add(WaitShowAndClaimTask(saveStreak));

			((IText)Root["TitleGroup/Title"]).OverflowMode = TextOverflowMode.Minify;

			Root.Updated += Update;
		}

		/// <summary>
		/// Offers an ad that doubles the daily reward when one is ready. ClickAd unsubscribes
		/// itself and disables OK so the ad cannot start twice. After a rewarded view, the extra
		/// rewards are claimed under the ad tracking label and rewardBonus becomes the main reward
		/// of the doubled list.
		/// </summary>
		private void TrySetupAdvertisementButton(List<ChestBonus> rewards)
		{
			var adButton = Root["BtnAd"] as Button;
			
			if (The.AdvertisementManager.IsAdvertisementReady(AdvertisementLocation.DailyReward))
			{
				Root["BtnOkGroup"].RunAnimation("On", "AdBtn");
				adButton.Clicked += ClickAd;
				The.AdvertisementManager.FireAdvertismentProposedDataTrackingEvent(AdvertisementLocation.DailyReward,
					"rewarded_video_double_daily_reward", city);
			}

			void ClickAd()
			{
				adButton.Clicked -= ClickAd;
				Root["BtnOk"].Enabled = false;
				Root["BtnOkGroup"].RunAnimation("Off", "AdBtn");
				Root.Tasks.Add(WatchAdTask());
			}

			IEnumerator<object> WatchAdTask()
			{
				var result = new TaskResult<AdvertisementPendingResult>();
				yield return The.AdvertisementManager.ShowAdvertisementTask(result,
				AdvertisementLocation
					.DailyReward,
				false, new DataTracking.LocationStats(city));
				Root["BtnOk"].Enabled = true;

				if (result.Value.Rewarded)
				{
					var rewardsWithDoubled = DailyRewardAdvertisement.GetRewardsWithDoubled(rewards);
					var doubleFxAnimation = chest["Prize"].RunAnimation("Start", "AdDoubleFX");
					var doubleFxMarker = doubleFxAnimation.Markers["ValueSwitch"];
					// The displayed prize switches to the doubled values at the animation's
					// ValueSwitch marker, and the handler removes itself after running once.
					doubleFxMarker.CustomAction += SetDoubled;
					rewardBonus = GetMainReward(rewardsWithDoubled);
					Claim(city, DailyRewardAdvertisement.GetRewardsForDoubling(rewards), true);
					DataTracking.FireEvent("app", "ads", "rewarded_video_double_daily_reward", "watch");

					void SetDoubled()
					{
						SetupRewardTemplates(rewardsWithDoubled);
						doubleFxMarker.CustomAction -= SetDoubled;
					}
				}
			}
		}

		void Update(float delta)
		{
			if (!chestWasOpened && Input.WasMousePressed())
			{
				animationAccelerator.Accelerate();
			}
		}

		/// <summary>
		/// Waits for the root animation, then closes if the streak is lost without a save. It then
		/// polls each frame until WinTask supplies claimButtonClicked and fires it once, so the
		/// claim starts without a button press.
		/// </summary>
		IEnumerator<object> WaitShowAndClaimTask(bool saveStreak)
		{
			yield return Root;

			if (Lose && !saveStreak)
			{
				Close();
			}

			while (claimButtonClicked == null)
			{
				yield return null;
			}

			if (claimButtonClicked != null && !claimed)
			{
				claimed = true;

				claimButtonClicked();
			}
		}

		/// <summary>
		/// Also re-run by UpdateTimeLabelTask at local midnight, which is why ranges and labels are
		/// rebuilt here each time.
		/// </summary>
		IEnumerator<object> InitTask(bool saveStreak)
		{
			UpdateRanges(The.Progress.RewardCalendarProgress.Progression);
			UpdateLabels();

			if (ClaimedToday())
			{
				// The back button may close the dialog only when no claim is pending.
				// WinChestCloseTask enables it again after a claim.
				allowCloseOnBackButton = true;
				yield return AlreadyClaimedTask();
			}
			else
			{
				allowCloseOnBackButton = false;

				// Reset progress without popup.
				if (Lose && !saveStreak)
				{
					ResetProgress();
				}


				yield return WinTask();
			}
		}

		/// <summary>
		/// The calendar shows at least day 1. The indicator uses progression - 1, which is the tier
		/// of the chest already taken today.
		/// </summary>
		IEnumerator<object> AlreadyClaimedTask()
		{
			SetMood(null);

			CalendarSetDays(Math.Max(1, The.Progress.RewardCalendarProgress.Progression));
			Root.Tasks.Add(CalendarGetTask());
			UpdateChestsIndication(GetChestKind(The.Progress.RewardCalendarProgress.Progression - 1));

			var btnOkGroup = Root.TryFind<Widget>("BtnOkGroup");
			if (btnOkGroup != null)
			{
				btnOkGroup["BtnOk"].Clicked += () => Close();
				btnOkGroup.RunAnimation("Show");
			}

			yield return null;
		}

		/// <summary>
		/// The calendar shows the day about to be claimed in one-based form: a progression of 0
		/// shows day 1. The page flip plays only after the first day.
		/// </summary>
		IEnumerator<object> WinTask()
		{
			SetMood(true);
			UpdateChestsIndication(true, The.Progress.RewardCalendarProgress.Progression != 0);

			CalendarSetDays(Math.Max(1, The.Progress.RewardCalendarProgress.Progression + 1));
			yield return Root;

			yield return 0.5f;

			if (The.Progress.RewardCalendarProgress.Progression != 0)
			{
				yield return CalendarGetTask();
			}

			claimButtonClicked = () =>
			{
				Root.Tasks.Add(ClaimTask(() =>
				{
					Root.Tasks.Add(WinChestCloseTask());
				},
				() =>
				{
					// This runs inside ClaimTask after the chest tier has been read, so today's
					// chest matches the progression before the increment. Claim's save then
					// persists the new value.
					The.Progress.RewardCalendarProgress.Progression++;
				}));
			};

			yield return null;
		}

		private void ResetProgress()
		{
			The.Progress.RewardCalendarProgress.Progression = 0;
			The.ApplicationData.Save();
		}

		/// <summary>
		/// Example with silver 3, gold 6, diamond 14 as unlock days: progression 5 gives ranges
		/// (0,3), (3,6), (6,13), (13,13). Progression 20 gives base 14 and ranges (0,3), (3,6),
		/// (14,27), (27,27).
		/// </summary>
		private static void UpdateRanges(int progress)
		{
			var silverUnlock = The.Config.RewardCalendarSilverChestUnlockDay;
			var goldUnlock = The.Config.RewardCalendarGoldChestUnlockDay;
			var diamondUnlock = The.Config.RewardCalendarDiamondChestUnlockDay;
			
			var chestMilestone = diamondUnlock - 1;
			// Integer division rounds progress down to the start of its diamond cycle.
			var base14days = diamondUnlock * (progress / diamondUnlock);
			var lastGoldRange =
				progress > chestMilestone
					? new IntRange(base14days, base14days + chestMilestone)
					: new IntRange(goldUnlock, chestMilestone);

			var diamondRange = new IntRange(base14days + chestMilestone, base14days + chestMilestone);

			ranges = new[]
			{
				new IntRange(0, silverUnlock),
				new IntRange(silverUnlock, goldUnlock),
				lastGoldRange,
				diamondRange
			};
		}

		/// <summary>
		/// Lower bounds are inclusive and upper bounds exclusive for the first three tiers. Diamond
		/// catches everything up to its right bound. With the example values, progression 5 is
		/// Silver, 13 is Diamond, 20 is Gold and 27 is Diamond. A progress value above
		/// ranges[3].RightBound throws.
		/// </summary>
		private static ChestKind GetChestKind(int progress, bool update = false)
		{
			if (update)
			{
				UpdateRanges(progress);
			}

			if (progress >= ranges[0].LeftBound && progress < ranges[0].RightBound) return ChestKind.Bronze;
			if (progress >= ranges[1].LeftBound && progress < ranges[1].RightBound) return ChestKind.Silver;
			if (progress >= ranges[2].LeftBound && progress < ranges[2].RightBound) return ChestKind.Gold;
			if (progress <= ranges[3].RightBound) return ChestKind.Diamond;

			throw new Exception();
		}

		/// <summary>
		/// Uses the same bounds as GetChestKind but never refreshes ranges, so callers must have
		/// run UpdateRanges for the current progression.
		/// </summary>
		private static ChestBonusType GetChestBonusType()
		{
			var progress = The.Progress.RewardCalendarProgress.Progression;

			if (progress >= ranges[0].LeftBound && progress < ranges[0].RightBound) return ChestBonusType.BronzeChest;
			if (progress >= ranges[1].LeftBound && progress < ranges[1].RightBound) return ChestBonusType.SilverChest;
			if (progress >= ranges[2].LeftBound && progress < ranges[2].RightBound) return ChestBonusType.GoldChest;
			if (progress <= ranges[3].RightBound) return ChestBonusType.DiamondChest;

			throw new Exception();
		}

		/// <summary>
		/// Applies every bonus to progress, stamps LastClaim with server time and saves. This is
		/// the point that marks today as claimed. The tracking event receives the progression as it
		/// stands at this moment.
		/// </summary>
		private static void Claim(City city, List<ChestBonus> prize, bool ad = false)
		{
			prize.ForEach(b => b.Apply(city, The.Progress));
			The.Progress.RewardCalendarProgress.LastClaim = TimeServer.GetTime();
			The.ApplicationData.Save();

			DataTracking.FireEventCollectChestBonus(prize, ad ? "daily_reward_ads" : "daily_reward", city, "", 0, false, 0,
				The.Progress.RewardCalendarProgress.Progression);
		}

		/// <summary>
		/// Bingo rewards use a different chest widget, and this also sets chest, which
		/// ShowChestTask and ChestCloseTask animate.
		/// </summary>
		void SetupRewardTemplates(List<ChestBonus> rewards)
		{
			var hasBingoBall = rewards.Any(r => r.Type == ChestBonusType.BingoBall);
			var chestPrefix = hasBingoBall ? "ChestBingo" : "Chest";

			chest = Root["Dialog/" + chestPrefix];

			if (hasBingoBall)
			{
				var bingoGroup = chest["PrizeBingoGroup"];
				bingoGroup.Visible = true;
				RewardDialog.SetupRewardTemplate(bingoGroup["BingoRewardTemplate"], rewards.Find(r => r.Type == ChestBonusType.BingoBall));
			}

			if (rewards.Count > 0)
				RewardDialog.SetupRewardTemplate(chest["PrizeGroup"]["Prize"]["RewardTemplate"], GetMainReward(rewards));
		}

		/// <summary>
		/// Prefers the first reward that is not a bingo ball and falls back to a bingo ball. It
		/// returns null for an empty list.
		/// </summary>
		private ChestBonus GetMainReward(List<ChestBonus> rewards)
		{
			var main = rewards.Find(r => r.Type != ChestBonusType.BingoBall);
			if (main != null)
				return main;

			return rewards.Find(r => r.Type == ChestBonusType.BingoBall);
		}

		/// <summary>
		/// The first three claims of a player give fixed rewards in order: shovel, earthquake,
		/// shovel. Later claims draw a random bonus for the chest tier. The reward is applied
		/// before the chest animation plays, and OK appears only after the ShowOkHere marker sets
		/// shouldShowOkButton.
		/// </summary>
		IEnumerator<object> ClaimTask(Action onOkClicked, Action onClaiming)
		{
			var chestBonus = new List<ChestBonus>();
			animationAccelerator.RunAnimation(Root["BtnCancelGroup"], "Hide");
			animationAccelerator.RunAnimation(Root["CurrentChestGroup"], "Hide");

			var chestBonusType = GetChestBonusType();
			ChestKind chestKind = ChestKind.Bronze;

			ChestBonus.TryGetChestKind(chestBonusType, out chestKind);

			if (!The.Progress.RewardCalendarProgress.FirstRewardClaimed)
			{
				rewardBonus = new ChestBonus { Type = ChestBonusType.Shovel, Amount = 1 };
				The.Progress.RewardCalendarProgress.FirstRewardClaimed = true;
			}
			else if (!The.Progress.RewardCalendarProgress.SecondRewardClaimed)
			{
				rewardBonus = new ChestBonus { Type = ChestBonusType.Earthquake, Amount = 1 };
				The.Progress.RewardCalendarProgress.SecondRewardClaimed = true;
			}
			else if (!The.Progress.RewardCalendarProgress.ThirdRewardClaimed)
			{
				rewardBonus = new ChestBonus { Type = ChestBonusType.Shovel, Amount = 1 };
				The.Progress.RewardCalendarProgress.ThirdRewardClaimed = true;
			}
			else
			{
				rewardBonus = The.Progress.GetRandomChestBonus(chestKind, false);
			}
			
			if (rewardBonus != null)
				chestBonus.Add(rewardBonus);

			if (onClaiming != null)
			{
				onClaiming();
			}

			if (The.EventManager.ActualBingo.IsActive())
			{
				var silverBallsReward = The.EventManager.ActualBingo.GetDailyRewardBingoBallsReward();

				if (silverBallsReward.Amount > 0)
					chestBonus.Add(silverBallsReward);

				chestBonus = chestBonus.WithBingoBalls();
			}
			
			// Stored so DailyRewardAdvertisement can build the doubled rewards if an ad is
			// watched.
			DailyRewardAdvertisement.SetLastDailyReward(chestBonus);
			SetupRewardTemplates(chestBonus); 

			if (chestBonus.Count > 0)
				Claim(city, chestBonus);

			Root.Tasks.Add(ShowChestTask(chestKind, chestBonus));

			while (!shouldShowOkButton)
			{
				yield return null;
			}

			animationAccelerator.RunAnimation(Root["BtnOkGroup"], "Show");

			Root["BtnOk"].Clicked = () =>
			{
				if (onOkClicked != null)
				{
					animationAccelerator.RunAnimation(Root["BtnOkGroup"], "Hide");
					onOkClicked();
				}
			};
		}

		IEnumerator<object> ChestCloseTask()
		{
			chest.RunAnimation("Continue");
			Root["CurrentChestGroup"].RunAnimation("Pick");
			yield return chest;
		}

		/// <summary>
		/// Progression has already been incremented at this point, so a multiple of the diamond
		/// unlock day means the diamond chest of a cycle was just taken. Example with diamond 14:
		/// progression 14 rebuilds ranges with base 14, and the diamond label animates to day 28.
		/// </summary>
		IEnumerator<object> WinChestCloseTask()
		{
			allowCloseOnBackButton = true;
			var diamond = The.Progress.RewardCalendarProgress.Progression % The.Config.RewardCalendarDiamondChestUnlockDay == 0;
			yield return ChestCloseTask();

			if (diamond)
			{
				UpdateRanges(The.Progress.RewardCalendarProgress.Progression);
				UpdateLabels(true);
				yield return 0.6f;
			}

			Root["BtnCancelGroup"].RunAnimation("Show");
			Close();
		}

		/// <summary>
		/// Closes after the chest and calendar animations, with no label refresh.
		/// </summary>
		IEnumerator<object> LoseChestCloseTask()
		{
			yield return ChestCloseTask();
			Root["BtnCancelGroup"].RunAnimation("Show");
			yield return CalendarGetTask();
			Close();
		}

		void SetChestKind(Widget group, ChestKind kind)
		{
			group["Chest/Base"].RunAnimation(kind.ToString());
			group["Chest/CapOpen"].RunAnimation(kind.ToString());
			group["Chest/CapClosed"].RunAnimation(kind.ToString());
		}

		/// <summary>
		/// The ShowOkHere marker reveals OK and offers the ad button partway through the chest
		/// animation. Once the animation completes, acceleration stops and clicks are ignored.
		/// </summary>
		IEnumerator<object> ShowChestTask(ChestKind kind, List<ChestBonus> rewards)
		{
			SetChestKind(chest["Chests"], kind);
			animationAccelerator.RunAnimation(chest, "Start");

			var showOkHereMarker = chest.DefaultAnimation.Markers["ShowOkHere"];
			showOkHereMarker.CustomAction += () =>
			{
				shouldShowOkButton = true;
				TrySetupAdvertisementButton(rewards);
			};

			yield return chest;

			animationAccelerator.Decelerate();
			chestWasOpened = true;
		}

		/// <summary>
		/// A null value gives the thinking pose used on the already-claimed path, true gives a
		/// celebration and false an idle pose.
		/// </summary>
		void SetMood(bool? happy)
		{		
			if (happy == null)
			{
				Root["FX"].RunAnimation("Start");
				Root["Stars"].RunAnimation("Hidden");
				samWidget.Animation = SamAnimation.Thinking1;
				return;
			}

			if (happy == true)
			{
				Root["FX"].RunAnimation("Start");
				Root["Stars"].RunAnimation("Show");
				samWidget.Animation = SamAnimation.Celebrate;
			}
			else
			{
				Root["FX"].RunAnimation("Hidden");
				Root["Stars"].RunAnimation("Hidden");
				samWidget.Animation = SamAnimation.Idle;
			}
		}

		void CalendarReset()
		{
			calendar["CalendarPageGroup"].RunAnimation("Def");
			calendar.RunAnimation("Shown");
		}

		void CalendarSetDays(int currentDay)
		{
			calendar["CurrentDay"].Text = currentDay.ToString();
		}


		IEnumerator<object> CalendarMissTask()
		{
			calendar.RunAnimation("Shown");

			calendar["CalendarPageGroup"].RunAnimation("Miss");
			yield return calendar["CalendarPageGroup"];

			calendar.RunAnimation("SwapPage");
			yield return calendar;
		}

		IEnumerator<object> CalendarGetTask()
		{
			animationAccelerator.RunAnimation(calendar, "Show");
			animationAccelerator.RunAnimation(calendar["CalendarPageGroup"], "Get");

			yield return calendar;
		}

		/// <summary>
		/// Runs every frame for the life of the dialog and counts down to the next local midnight.
		/// </summary>
		IEnumerator<object> UpdateTimeLabelTask(bool saveStreak)
		{
			var info = Root["InfoGroup"]["Info"];
			var timer = Root["Timer"];
			
			while (true)
			{
				var now = TimeServer.GetTime().ToLocalTime();
				var next = now.Date.AddDays(1);
				var diff = next - now;

				// TotalSeconds truncates to 0 during the last second before midnight. reloaded
				// keeps that second from scheduling several reloads, and the 1 s delay lets the
				// date roll over before InitTask runs again.
				if ((int)diff.TotalSeconds == 0 && !claimed && !reloaded)
				{
					reloaded = true;
					Root.Tasks.Add(DelayedAction(() =>
					{
						reloaded = false;
						Root.Tasks.Add(InitTask(saveStreak));
					}, 1f));
				}

				if (!ClaimedToday())
				{
					info.Text = string.Format("[8171]Time left: {0}".Localize(), Toolbox.GetFormattedTime((long)diff.TotalSeconds, showDays: true));
				}
				else
				{
					var text = string.Format("[11230]Next reward in: {0}".Localize(), Toolbox.GetFormattedTime((long) diff.TotalSeconds, showDays: true));
					info.Text = text;
					timer.Text = text;
				}
				
				yield return null;
			}
		}

		/// <summary>
		/// Progression is zero-based and labels are one-based, so range (3,6) shows as days 4-6 and
		/// gold (6,13) as Day 7+.
		/// </summary>
		void UpdateLabels(bool animateDiamondLabel = false)
		{
			var dayString = "[10931]Day {0}".Localize();
			chests[0]["RichText1"].Text = String.Format(dayString, FormatRange(ranges[0]));
			chests[1]["RichText1"].Text = String.Format(dayString, FormatRange(ranges[1]));
			chests[2]["RichText1"].Text = String.Format(dayString, (ranges[2].LeftBound + 1)) + "+";

			if (!animateDiamondLabel)
			{
				chests[3]["RichText1"].Text = String.Format(dayString, FormatRange(ranges[3])) + "<sign> </sign>";
			}
			else
			{
				// When animated, the diamond day text changes at the ChangeDayValueHere marker of
				// the Change animation.
				chests[3].DefaultAnimation.Markers["ChangeDayValueHere"].CustomAction = () =>
				{
					chests[3]["RichText1"].Text = String.Format(dayString, FormatRange(ranges[3])) + "<sign> </sign>";					
				};

				chests[3].RunAnimation("Change");
			}
		}

		IEnumerator<object> DelayedAction(Action action, float delay)
		{
			yield return delay;

			action.SafeInvoke();

		}

		void UpdateChestsIndication(bool runChestAnimation = true, bool enableChest = false)
		{
			UpdateChestsIndication(CurrentChest, runChestAnimation, enableChest);
		}

		/// <summary>
		/// add is the position within the current cycle, taken modulo the diamond day plus one.
		/// Example with 3, 6, 14 and progression 4: add is 4, bronze is dimmed, silver is marked
		/// current and gold is not.
		/// </summary>
		void UpdateChestsIndication(ChestKind chestKind, bool runChestAnimation = true, bool enableChest = false)
		{
			Root["CurrentChest"].RunAnimation(chestKind.ToString());

			if (runChestAnimation)
			{
				string runChestAnimationName;
				if (!enableChest && ClaimedToday())
				{
					runChestAnimationName = "Picked";
				}
				else
				{
					runChestAnimationName = "Show";
				}

				Root["CurrentChestGroup"].RunAnimation(runChestAnimationName);
			}


			var add = The.Progress.RewardCalendarProgress.Progression % (ranges[3].RightBound + 1);

			if (add >= ranges[0].RightBound)
			{
				chests[0].RunAnimation("Dimmed");
			}
			else if (add >= ranges[0].LeftBound)
			{
				chests[0]["CurrentGroup"].RunAnimation("Show");
			}

			if (The.Progress.RewardCalendarProgress.Progression >= ranges[1].RightBound)
			{
				chests[1].RunAnimation("Dimmed");
			}
			else if (add >= ranges[1].LeftBound)
			{
				chests[1]["CurrentGroup"].RunAnimation("Show");
			}

			if (add >= ranges[3].RightBound)
			{
				chests[3]["CurrentGroup"].RunAnimation("Show");
			}
			else if (add >= ranges[2].LeftBound && add < ranges[2].RightBound)
			{
				chests[2]["CurrentGroup"].RunAnimation("Show");
			}
		}

		IEnumerator<object> DisableChestsTask()
		{
			foreach (var chest in chests)
			{
				chest.RunAnimation("Disable");
				yield return 0.15f;
			}
		}

		/// <summary>
		/// A single-day range shows one day: (13,13) becomes 14. Other ranges show left+1 through
		/// right, so (3,6) becomes 4-6.
		/// </summary>
		private string FormatRange(IntRange range)
		{
			if (range.LeftBound == range.RightBound)
				return (range.RightBound + 1).ToString();
			else
				return $"{range.LeftBound + 1}-{range.RightBound}";
		}

		/// <summary>
		/// Calls onClosing at most once, with rewardBonus or null, before the base dialog closes.
		/// </summary>
		protected void Close()
		{
			if (onClosing != null)
			{
				onClosing(rewardBonus);
				onClosing = null;
			}

			base.Close();
		}

		/// <summary>
		/// The back button closes the dialog only when allowed. The base handler runs in either
		/// case and supplies the return value.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			if (allowCloseOnBackButton)
			{
				Close();
			}

			return base.HandleAndroidBackButton();
		}
		
	}
}
