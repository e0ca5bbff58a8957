/*
 * Compound event joining the VIP purchase offer, the spin-the-wheel period and the repurchase
 * offer, which share one config and one progress record. Purchases arrive through OnPurchased,
 * which either extends a running spin period or starts a new one, with the purchase offer or the
 * repurchase offer as the spin event's reward source. Shop slot, need-lives offer and resource
 * boost availability come from config flags and child event state. GetRewards turns five
 * per-rarity bonus config lists into the rarity-keyed reward table that SlotMachine takes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Events.VIPAccount.IAP;
using Match.Events.VIPAccount.SpinTheWheel;
using Match.Events.VIPAccount.RepurchaseIAP;
using Match.Source.Game;
using Match.Tutorial;
using Event = Match.Events.VIPAccount.IAP.Event;

namespace Match.Events.VIPAccount
{
	public class VIPAccountEvent : CompoundEvent, IResourceBoosterEvent
	{
		public IAP.Event IAPEvent;

		public SpinTheWheel.Event SpinTheWheelEvent;

		public RepurchaseIAP.Event RepurchaseIAPEvent;
		/// <summary>
		/// Converts the config percent to a fraction, e.g. 25 gives 0.25.
		/// </summary>
		private float ResourceBoost => Config.ResourceBoostPercent / 100f;

		/// <summary>
		/// Children are added in the constructor in a fixed order: IAP, spin, repurchase.
		/// </summary>
		private readonly List<CompoundChildEvent> events = new List<CompoundChildEvent>();

		public IConfig Config = new DefaultConfig();

		public VIPAccountEvent()
		{
			IAPEvent = new IAP.Event(this);
			SpinTheWheelEvent = new SpinTheWheel.Event(this);
			RepurchaseIAPEvent = new RepurchaseIAP.Event(this);

			events.Add(IAPEvent);
			events.Add(SpinTheWheelEvent);
			events.Add(RepurchaseIAPEvent);
		}

		public Progress Progress
		{
			get => The.Progress.VIPAccountProgress;
			private set => The.Progress.VIPAccountProgress = value;
		}

		public override bool IsAssetsAvailable()
		{
			// Assets count only when the bundle is both installed and attached.
			return DLCBundles.VipAccount.Installed && DLCBundles.VipAccount.Attached;
		}

		public override bool IsEnabled() => Config.IsEnabled;

		public override bool ShouldBeInEventStats() => false;

		public override string DataTrackingName => "vip_account";

		protected override string GetEventPath() => nameof(VIPAccount);

		public override List<CompoundChildEvent> Events => events;

		protected override string CheatsSectionName => "VIP Account";

		/// <summary>
		/// &amp;&amp; binds tighter than ||: available when the IAP offer is active for the shop
		/// slot, or when the spin event is active and attracting attention.
		/// </summary>
		public bool IsShopSlotAvailable => Config.IsShopSlotEnabled && (IAPEvent.IsActiveForShopSlot || SpinTheWheelEvent.IsActive() && SpinTheWheelEvent.ShouldAttractAttention);

		public bool IsNeedLivesOfferAvailable => Config.IsNeedLivesOfferEnabled && (IAPEvent.IsActiveForShopSlot || SpinTheWheelEvent.IsActive() && SpinTheWheelEvent.ShouldAttractAttention);

		/// <summary>
		/// The boost applies only while the spin event is active.
		/// </summary>
		public float ResourceBoosterAmount => SpinTheWheelEvent.IsActive() ? ResourceBoost : 0;

		/// <summary>
		/// A new dictionary is built on each get.
		/// </summary>
		public Dictionary<Slot.ItemRarity, float> BaseChances => new Dictionary<Slot.ItemRarity, float>
		{
			{Slot.ItemRarity.Basic, Config.BaseBasicRewardChance},
			{Slot.ItemRarity.Medium, Config.BaseMediumRewardChance},
			{Slot.ItemRarity.Advanced, Config.BaseAdvancedRewardChance},
			{Slot.ItemRarity.High, Config.BaseHighRewardChance},
			{Slot.ItemRarity.Premium, Config.BasePremiumRewardChance}
		};

		public static Dictionary<Slot.ItemRarity, ChestBonus[]> GetRewards(List<ChestBonusConfig> basicRewards, List<ChestBonusConfig> mediumRewards, List<ChestBonusConfig> advancedRewards, List<ChestBonusConfig> highRewards, List<ChestBonusConfig> premiumRewards)
		{
			return new Dictionary<Slot.ItemRarity, ChestBonus[]>
			{
				{Slot.ItemRarity.Basic, GenerateRewards(basicRewards)},

				{Slot.ItemRarity.Medium, GenerateRewards(mediumRewards)},

				{Slot.ItemRarity.Advanced, GenerateRewards(advancedRewards)},

				{Slot.ItemRarity.High, GenerateRewards(highRewards)},

				{Slot.ItemRarity.Premium, GenerateRewards(premiumRewards)}
			};
		}

		private static ChestBonus[] GenerateRewards(List<ChestBonusConfig> configs)
		{
			// A null config list gives a null entry for that rarity.
			if(configs == null)
				return null;

			// TryGenerateBonus gets false only for ExtraMoves configs; null results are dropped,
			// so the array can be shorter than the config list.
			return configs.Select(r =>
				r.TryGenerateBonus(r.Type != ChestBonusType.ExtraMoves)).Where(r =>
				r != null).ToArray();
		}

		public void OnPurchased()
		{
			// The default duration is the IAP offer's number of days.
			OnPurchased(TimeSpan.FromDays(IAPEvent.AvailableDays));
		}

		public void OnPurchased(TimeSpan duration)
		{
			var isActivatedRightNow = false;
			var begin = TimeServer.GetTime();
			var end = begin + duration;

			// An active period keeps its start and has its end pushed out, e.g. ending on day 10,
			// a 7-day purchase moves the end to day 17.
			if (SpinTheWheelEvent.IsActive())
			{
				begin = Progress.SpinTheWheelProgress.UnlockRange.Begin;
				end = Progress.SpinTheWheelProgress.UnlockRange.End + duration;
			}
			else
			{
				IVIPAccountRewardContainer rewardContainer;

				// The repurchase offer becomes the reward source while it is active, otherwise the
				// IAP offer does.
				if (!RepurchaseIAPEvent.IsActive())
					rewardContainer = IAPEvent;
				 else
					rewardContainer = RepurchaseIAPEvent;

				isActivatedRightNow = true;
				SpinTheWheelEvent.Activate(rewardContainer);
				SpinTheWheelEvent.Progress.LastChancesDropDateTime = (ProtoDateTime)begin;

				SpinTheWheelEvent.LockLives();
			}

			// Written in both branches; for a new period this is now to now plus duration.
			Progress.SpinTheWheelProgress.UnlockRange = new UnlockRange { Begin = begin, End = end };
			Progress.SpinTheWheelProgress.PurchasesCount++;

			if (isActivatedRightNow)
			{
				// The Init task is advanced until it completes, so the spin event is fully set up
				// before OnPurchased returns.
				var task = The.World.Tasks.Add(SpinTheWheelEvent.Init);
				while (!task.Completed) task.Advance(0);
			}

			// Every purchase resets the VIP repurchase tutorial.
			TutorialType.VIPRepurchase.Reset();
		}
	}
}
