/*
 * Runs the VIP account spin-the-wheel child event: it keeps per-rarity reward pools built from
 * saved progress, decides whether the event is active, and picks the next wheel reward. Init runs
 * as a coroutine: it ends an expired event, rebuilds the pools, scales resource rewards in city 0,
 * clears received rewards when a new drop window starts, and then calls RefreshNextReward.
 * GenerateReward seeds a Random from Toolbox.GetRaveID(), the local date and the claim count, asks
 * ChanceCalculator for a rarity and draws a bonus from that pool, so the same day and count give
 * the same reward. Spin cooldown allows one claim per day, and cheats can skip it or force the
 * next reward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Events.VIPAccount.SpinTheWheelEvent;
using static Match.Source.Game.CompoundEvent;
using RainbowDash;

namespace Match.Events.VIPAccount.SpinTheWheel {
	public class Event : CompoundChildEvent, IVIPAccountRewardContainer {
		public readonly VIPAccountEvent RootEvent;
		/// <summary>
		/// When set from the cheat menu, GenerateReward returns this bonus instead of the random
		/// pick; the rarity is still drawn first.
		/// </summary>
		public (ChestBonus bonus, Slot.ItemRarity rarity)? NextCheatReward;
		public ChestBonus NextReward;
		public Progress Progress => RootEvent.Progress.SpinTheWheelProgress;
		public List<ChestBonusConfig> BasicRewards => Progress.BasicRewards;
		public List<ChestBonusConfig> MediumRewards => Progress.MediumRewards;
		public List<ChestBonusConfig> AdvancedRewards => Progress.AdvancedRewards;
		public List<ChestBonusConfig> HighRewards => Progress.HighRewards;
		public List<ChestBonusConfig> PremiumRewards => Progress.PremiumRewards;

		/// <summary>
		/// Arrays may be null: IsActive needs at least one non-empty array, and GenerateReward
		/// returns null if any array is null.
		/// </summary>
		public Dictionary<Slot.ItemRarity, ChestBonus[]> Rewards { get; private set; }

		public bool IncreaseLivesBlockedByAnimation { get; set; }

		private bool infiniteCheatScrolls;

		public Event(VIPAccountEvent rootEvent) : base(rootEvent) {
			RootEvent = rootEvent;
			Rewards = VIPAccountEvent.GetRewards(BasicRewards, MediumRewards, AdvancedRewards, HighRewards,
				PremiumRewards);
		}

		public override UnlockRange UnlockRange => Progress.UnlockRange;
		/// <summary>
		/// Flashes the badge once the remaining time drops to Config.FlashBadgeWhenTimeLeft seconds
		/// or less.
		/// </summary>
		public bool ShouldAttractAttention => GetTimeLeft() <= TimeSpan.FromSeconds(Config.FlashBadgeWhenTimeLeft);

		/// <summary>
		/// True only with server time in use, a non-default unlock range and its end already
		/// passed.
		/// </summary>
		public bool ShouldEndEvent => TimeServer.IsUsingServerTime() && !Progress.UnlockRange.IsDefault() &&
		                              Progress.UnlockRange.End < TimeServer.GetTime();

		public override IEnumerator<object> Init() {
			if (ShouldEndEvent) {
				EndEvent();
				The.ApplicationData.Save();
			}

			// Rebuilt here because EndEvent above may have replaced the saved progress and its
			// reward lists.
			Rewards = VIPAccountEvent.GetRewards(BasicRewards, MediumRewards, AdvancedRewards, HighRewards,
				PremiumRewards);
			if (The.Progress.GetCurrentCity() == 0) {
				// In city 0 every resource bonus amount is divided by 10, for example 250 becomes
				// 25.
				DecreaseResourceAmount();
			}

			chanceCalculator = new ChanceCalculator(this);
			// ReceivedRewards feeds GetChances, so clearing it resets the rarity chances for the
			// new window.
			if (!Progress.UnlockRange.IsDefault() && !WasChancesDroppedThisMonth()) {
				Progress.LastChancesDropDateTime = TimeServer.GetTime();
				RootEvent.Progress.SpinTheWheelProgress.ReceivedRewards = new List<ChestBonus>();
			}

			Progress.KillSwitchEnabled = Config.KillSwitchEnabled;
			RefreshNextReward();
			yield break;
		}

		private bool WasChancesDroppedThisMonth() {
			// Window start is Begin plus AvailableDays for each purchase after the first, e.g. 30
			// days and 2 purchases gives Begin + 30 days.
			var begin = Progress.UnlockRange.Begin.AddDays(RootEvent.IAPEvent.AvailableDays * (Progress.PurchasesCount - 1));
			var today = TimeServer.GetTime();
			// Returns false only when now is past the window start and more than AvailableDays
			// after the last drop; a null last drop counts as default(DateTime), so the first
			// check after a purchase returns false.
			if (today > begin && today > (Progress.LastChancesDropDateTime ?? (ProtoDateTime)default(DateTime)).DateTime.AddDays(RootEvent.IAPEvent.AvailableDays)) {
				return false;
			}
			return true;
		}

		private void DecreaseResourceAmount() {
			foreach (var (_, bonuses) in Rewards) {
				if (bonuses != null) {
					foreach (var chestBonus in bonuses) {
						if (chestBonus.IsResource) {
							chestBonus.Amount /= 10;
						}
					}
				}
			}
		}

		public void RefreshNextReward() {
			if (!IsActive()) {
				return;
			}	
			NextReward = GenerateReward();
		}

		public override bool IsEnabled() {
			return true;
		}

		public override bool IsActive() {
			// Active needs the kill switch off, now inside the inclusive unlock range, enough
			// completed levels and a non-null Rewards map.
			if (!Config.KillSwitchEnabled &&
			    UnlockRange.IsEffectiveInclusive(TimeServer.GetTime()) &&
			    The.Progress.CalcTotalLevelsCompletedInFlow() >= RootEvent.Config.MinLevelsCompleted && Rewards != null) {
				return Rewards.Any(rewards => rewards.Value != null && rewards.Value.Any());
			}
			return false;
		}

		public override bool IsCompleted() {
			return !IsActive();
		}

		public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1,
			bool turnMade = true) {
			return false;
		}

		public override void PopulateEventData(Match.Analytics.StatisticsSchema.Data.EventData.Event data) { }

		public override string DataTrackingName => RootEvent.DataTrackingName;


		protected override void Disable() {
		}

		protected override void UndoDisabling() {
		}

		public override TimeSpan GetTimeLeft() {
			return UnlockRange.TimeRemaining(TimeServer.GetTime());
		}

		protected override void FillDebugOverlay(Action<string> writeLine) {
			writeLine?.Invoke($"Rewards claimed: {Progress.RewardsClaimedCount}");
			writeLine?.Invoke($"Last claim date: {Progress.LastRewardClaimDate?.DateTime}");
			writeLine?.Invoke($"Next reward: {NextReward}");
			var chances = RootEvent.SpinTheWheelEvent.GetChances();
			writeLine?.Invoke("Chances:");
			foreach (var chance in chances) {
				writeLine?.Invoke($"\t{chance.Key}: {chance.Value}");
			}
		}

		/// <summary>
		/// The cooldown cheat makes the wheel always ready.
		/// </summary>
		public bool IsReadyToSpin => infiniteCheatScrolls || GetTimeLeftToNextSpin() <= 0;

		public long GetTimeLeftToNextSpin() {
			// The next claim is due on the day that is RewardsClaimedCount days after the unlock
			// start, e.g. the fourth day after 3 claims.
			var todayRewardDate = UnlockRange.Begin.AddDays(Progress.RewardsClaimedCount).Date;
			var today = TimeServer.GetLocalTime();
			// If the last claim was made today, by local date, the next spin opens at tomorrow's
			// midnight instead.
			var localTodayDate = Progress.LastRewardClaimDate != null && Progress.LastRewardClaimDate.DateTime.Date == today.Date
				? Progress.LastRewardClaimDate.DateTime.AddDays(1).Date
				: todayRewardDate;

			// Seconds until that moment; zero or negative means a spin is available.
			return (long) (localTodayDate - today).TotalSeconds;
		}

		public override void AddCheats(Section section) {
			section.Item("Reset activation", () => { Progress.ActivationHandled = false; });
			section.CheckBox("Wheel cooldown", () => !infiniteCheatScrolls, () => infiniteCheatScrolls = !infiniteCheatScrolls);
			section.Item($"Claim {Progress.PurchasesCount * RootEvent.IAPEvent.AvailableDays} rewards and roll time to last day", () => {
		                // Marks PurchasesCount * AvailableDays claims and moves server time to the
		                // day before the range end.
		                Progress.RewardsClaimedCount = Progress.PurchasesCount * RootEvent.IAPEvent.AvailableDays;
						Progress.LastRewardClaimDate = null;
		                TimeServer.AdvanceTimeCheat(Progress.UnlockRange.End.Date.AddDays(-1) - TimeServer.GetTime());
					});

			var nextRewardSection = NextCheatReward.HasValue
				? section.SubSection($"Select next reward ({NextCheatReward.Value.bonus})")
				: section.SubSection("Select next reward");
			if (Rewards == null) {
				return;
			}
			foreach (var (rarity, bonuses) in Rewards) {
				if (bonuses != null) {
					foreach (var reward in bonuses) {
						// Each item stores its own bonus and rarity as the forced next reward.
						nextRewardSection.Item(reward.ToString(), () => {
							NextCheatReward = (reward, rarity);
						});	
					}
				}
			}
		}

		protected override string InternalPath => "SpinTheWheel";

		public override Match.Badge GetBadge(IMapInternals map) => new Badge(this, map);

		public EventDialog ShowEventDialog(IMapInternals map) => new EventDialog(this, map);

		public bool IsActivationInProgress;

		public void Activate(IVIPAccountRewardContainer rewardContainer) {
			// The flag stays set until Activated is called.
			IsActivationInProgress = true;
			Progress.BasicRewards = rewardContainer.BasicRewards;
			Progress.MediumRewards =  rewardContainer.MediumRewards;
			Progress.AdvancedRewards = rewardContainer.AdvancedRewards;
			Progress.HighRewards = rewardContainer.HighRewards;
			Progress.PremiumRewards =  rewardContainer.PremiumRewards;
		}

		public void Activated() {
			IsActivationInProgress = false;
			FireEventActivatedDataTrackingEvent();
		}

		public bool IsAllRewardsClaimed =>
			Progress.RewardsClaimedCount >= Progress.PurchasesCount * (RootEvent.IAPEvent.AvailableDays + 1);

		public void UnlockLives() {
			increaseLivesBlocked = false;
		}

		public void LockLives() {
			increaseLivesBlocked = true;
		}

		public Dictionary<Slot.ItemRarity, float> GetChances() {
			return chanceCalculator.GetChances(Progress.ReceivedRewards);
		}

		public Slot.ItemRarity NextRewardRarityType(Random random) {
			return chanceCalculator.GetNextRandomRarityType(random);
		}

		public bool MayShowPassportSkin => IsActive() && Progress.ActivationHandled;
		public bool MayIncreaseLives => IsActive() && !increaseLivesBlocked;
		public bool IsLivesLocked => increaseLivesBlocked;

		private bool increaseLivesBlocked;
		private ChanceCalculator chanceCalculator;

		public IConfig Config => RootEvent.Config;

		public void EndEvent() {
			// Hands the current pools to the repurchase event and then resets the saved
			// spin-the-wheel progress.
			var activationResult = RootEvent.RepurchaseIAPEvent.TryActivateWithRewards(BasicRewards, MediumRewards,
				AdvancedRewards, HighRewards, PremiumRewards);
			The.Progress.VIPAccountProgress.SpinTheWheelProgress = new Progress();
			DataTracking.FireEvent("meta", DataTrackingName, "", "end", 0,
				new DataTracking.StandardStats(),
				new DataTracking.UserStats(),
				new DataTracking.ABTestStats(),
				new DataTracking.BalanceStats(),
				new DataTracking.FlagStats());
			if (!activationResult) {
				// If the repurchase event did not activate, IAPEvent.Init runs to completion at
				// once by advancing its task until it finishes.
				var task = The.World.Tasks.Add(RootEvent.IAPEvent.Init);
				while (!task.Completed) task.Advance(0);
			}
		}

		private void FireEventActivatedDataTrackingEvent() {
			DataTracking.FireEvent("meta", DataTrackingName, "", "start", 0,
				new DataTracking.StandardStats(),
				new DataTracking.LocationStats(The.Progress.GetCurrentCity()),
				new DataTracking.UserStats(),
				new DataTracking.ABTestStats(),
				new DataTracking.BalanceStats(),
				new DataTracking.FlagStats());
		}

		/// <summary>
		/// XOR of the characters, so the result is the same on every run, unlike string.GetHashCode
		/// in .NET Core; it ignores character order, e.g. "ab" and "ba" both give 97 ^ 98 = 3.
		/// </summary>
		private int GetStableHashCode(string s) {
			var hash = 0;
			foreach (var c in s) {
				hash ^= c;
			}

			return hash;
		}

		private ChestBonus GenerateReward() {
			if (!IsActive() || Rewards.Any(rl => rl.Value == null)) {
				return null;
			}
			// Same Rave ID, local date and claim count give the same seed, so refreshing on the
			// same day repeats the reward until a claim raises the count.
			var random = new Random(GetStableHashCode(Toolbox.GetRaveID()) ^
									TimeServer.GetLocalTime().Date.GetHashCode() ^
			                        Progress.RewardsClaimedCount);
			// The rarity comes first and picks which pool the bonus is drawn from.
			var rare = NextRewardRarityType(random);
			var rewards = Rewards[rare].ToList();

			// The forced cheat reward takes priority over the random pick.
			if (NextCheatReward.HasValue) {
				return NextCheatReward.Value.bonus;
			}

			return Toolbox.Random(rewards, random);
		}
	}
}
