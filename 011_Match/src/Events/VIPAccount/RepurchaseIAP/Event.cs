/*
 * Child event of the VIP account compound event that offers a time-limited chance to buy the VIP
 * account again. Its progress and reward lists live in the root event's progress. It is enabled
 * only while its unlock range covers server time, the IAP event is inactive and the spin-the-wheel
 * event is not active. TryActivateWithRewards opens that window and stores the reward lists, and
 * Init turns them into the rarity-keyed Rewards map that the dialog's slot machine shows.
 */
using System;
using System.Collections.Generic;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using static Match.Events.VIPAccount.SpinTheWheel.Slot;
using static Match.Source.Game.CompoundEvent;
using Lime;
using Match.Events.VIPAccount;
using RainbowDash;

namespace Match.Events.VIPAccount.RepurchaseIAP
{
	public class Event : CompoundChildEvent, IVIPAccountRewardContainer
	{
		public readonly VIPAccountEvent RootEvent;
		/// <summary>
		/// Read through RootEvent on every access, so replacing RepurchaseIAPProgress on the root
		/// takes effect immediately.
		/// </summary>
		public Progress Progress => RootEvent.Progress.RepurchaseIAPProgress;
		public Dictionary<ItemRarity, ChestBonus[]> Rewards { get; private set; }
		public List<ChestBonusConfig> BasicRewards => Progress.BasicRewards;
		public List<ChestBonusConfig> MediumRewards => Progress.MediumRewards;
		public List<ChestBonusConfig> AdvancedRewards => Progress.AdvancedRewards;
		public List<ChestBonusConfig> HighRewards => Progress.HighRewards;
		public List<ChestBonusConfig> PremiumRewards => Progress.PremiumRewards;

		public Event(VIPAccountEvent @event) : base(@event)
		{
			RootEvent = @event;
		}

		public override UnlockRange UnlockRange => Progress.UnlockRange;

		public override IEnumerator<object> Init()
		{
			// Rewards stays null until Init has run; the dialog passes it to its slot machine.
			Rewards = VIPAccountEvent.GetRewards(BasicRewards, MediumRewards, AdvancedRewards, HighRewards, PremiumRewards);
			yield break;
		}

		public override bool IsEnabled()
		{
			return !IsCompleted() && !RootEvent.IAPEvent.IsActive() && Progress.UnlockRange.IsEffectiveInclusive(TimeServer.GetTime());
		}

		public override bool IsActive()
		{
			return IsEnabled() && IsAssetsAvailable();
		}

		public override bool IsCompleted()
		{
			// Completion here means the spin-the-wheel event has become active, which also makes
			// IsEnabled false.
			return RootEvent.SpinTheWheelEvent.IsActive();
		}

		public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true)
		{
			return false;
		}

		public override void PopulateEventData(Match.Analytics.StatisticsSchema.Data.EventData.Event data)
		{
		}

		public override string DataTrackingName => "";

		protected override void Disable()
		{
		}

		protected override void UndoDisabling()
		{
		}

		public override TimeSpan GetTimeLeft()
		{
			// Time until the unlock range ends, measured from server time.
			return UnlockRange.TimeRemaining(TimeServer.GetTime());
		}

		protected override void FillDebugOverlay(Action<string> writeLine)
		{
		}

		protected override string InternalPath => "IAP";

		public override Match.Badge GetBadge(IMapInternals map)
		{
			return new VIPAccount.RepurchaseIAP.Badge(this, map);
		}
		
		public override void AddCheats(Section section)
		{
		}

		public EventDialog ShowEventDialog(IMapInternals map)
		{
			return new EventDialog(this, map);
		}

		public bool TryActivateWithRewards(
				List<ChestBonusConfig> basicRewards, 
				List<ChestBonusConfig> mediumRewards,
				List<ChestBonusConfig> advancedRewards,
				List<ChestBonusConfig> highRewards,
				List<ChestBonusConfig> premiumRewards)
		{
			// Refuses while the IAP offer's window still covers server time, or when the
			// configured repurchase span is zero or negative.
			if (RootEvent.IAPEvent.Progress.UnlockRange.IsEffectiveInclusive(TimeServer.GetTime()) || RootEvent.Config.RepurchaseAvailableTimeSpan <= 0) {
				return false;
			}

			var now = TimeServer.GetTime();
			// The window begins where the spin-the-wheel window ended and ends
			// RepurchaseAvailableTimeSpan seconds from now; with a span of 3600, it closes one
			// hour after this call.
			Progress.UnlockRange = new UnlockRange
			{
				Begin = RootEvent.SpinTheWheelEvent.Progress.UnlockRange.End,
				End = now.AddSeconds(RootEvent.Config.RepurchaseAvailableTimeSpan)
			};
			// If the new range does not cover the current time, for example because the
			// spin-the-wheel window ends later than now, the whole progress is reset to a fresh
			// one and no rewards are stored.
			if (!Progress.UnlockRange.IsEffectiveInclusive(TimeServer.GetTime())) {
				RootEvent.Progress.RepurchaseIAPProgress = new Progress();
				return false;
			}
			Progress.BasicRewards = basicRewards;
			Progress.MediumRewards = mediumRewards;
			Progress.AdvancedRewards = advancedRewards;
			Progress.HighRewards = highRewards;
			Progress.PremiumRewards = premiumRewards;
			// Runs the root's RepurchaseIAPEvent Init on the world task list and advances it until
			// it completes, so the work finishes before true is returned.
			var init = The.World.Tasks.Add(RootEvent.RepurchaseIAPEvent.Init);
			while (!init.Completed) {
				init.Advance(0);
			}
			return true;
		}
	}
}
