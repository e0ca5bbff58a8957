/*
 * A special offer that belongs to the island event. Its settings come from the current config, and
 * each activation copies them into saved progress. Init calls TryActivate once per process. That
 * call starts a new offer when the previous one was bought or has expired, the island level is
 * high enough, the config yields a new id and the reward roll is not empty. Activation then writes
 * id, rewards, window, price, currency and IAP id to progress and logs a show event. Purchase goes
 * through TryPurchaseTask, which checks and spends the chosen currency or runs a store purchase.
 * Purchased then grants the rewards and records the id, so the offer counts as completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using Match.RewardDialogs.New;
using static Match.Source.Game.CompoundEvent;
using RainbowDash;
using TravelMatch.Types;

namespace Match.BuildYourIsland.SpecialOffer
{
	using static Event;

	/// <summary>
	/// This event is special. It exist beyond other three modes of the event.
	/// </summary>
	public sealed class SpecialOffer : CompoundChildEvent
	{
		public readonly BuildYourIsland IslandEvent;
		public NewSpecialOfferConfig    Config => IslandEvent.Config.CurrentNewSpecialOffer;

		/// <summary>
		/// The setter replaces the whole progress object inside the island event's economy
		/// progress. The reset cheat uses it.
		/// </summary>
		public NewSpecialOfferProgress Progress
		{
			get { return IslandEvent.Progress.EconomyProgress.CurrentNewSpecialOfferProgress; }
			set { IslandEvent.Progress.EconomyProgress.CurrentNewSpecialOfferProgress = value; }
		}

		/// <summary>
		/// These read the activated copy in progress, not the config, so config edits after
		/// activation do not change the running offer.
		/// </summary>
		public string     ProductId => Purchases.GetSpecialOfferProductId(Progress.IAPId);
		public bool       IsPurchased => IsPurchasedById(Progress.Id);
		public List<ChestBonus> Rewards => Progress.Rewards;

		public SpecialOffer(BuildYourIsland rootEvent) : base(rootEvent)
		{
			IslandEvent = rootEvent;
		}

		public override UnlockRange UnlockRange => Progress.UnlockRange;

		/// <summary>
		/// Static, so activation is tried once per process even if more than one SpecialOffer is
		/// created. Later Init calls do nothing.
		/// </summary>
		static bool isTriedToActivate;

		public override IEnumerator<object> Init()
		{
			if(!isTriedToActivate)
			{
				TryActivate();
				isTriedToActivate = true;
			}
			yield break;
		}

		void TryActivate()
		{
			DateTime currentTime = TimeServer.GetTime();
			// An unbought offer that is still inside its window is kept. A bought or expired one
			// may be replaced.
			if(!IsPurchasedById(Progress.Id))
			{
				if(Progress.UnlockRange.IsEffective(currentTime))
					return;
			}
			if(IslandEvent.EconomyManager.CurrentLevel < Config.IslandLevelRequirement)
				return;

			// An id equal to the stored one means this config was already activated, so nothing is
			// regenerated.
			string id = Config.MakeUniqueId();
			if(id == Progress.Id)
				return;

			UnlockRange unlockRange;
			// In Duration mode the window starts at activation. For example, with a 2-day duration
			// at 10:00, the offer ends at 10:00 two days later, but only if the config window
			// covers now. Other modes copy the config window unchanged.
			if(Config.ActivationType == NewSpecialOfferConfig.ActivationMode.Duration)
			{
				if(!Config.UnlockRange.IsEffective(currentTime))
					return;
				unlockRange = new UnlockRange
				{
					Begin = currentTime,
					End = currentTime + Config.Duration
				};
			}
			else
			{
				unlockRange = Config.UnlockRange;
			}

			// If the reward roll is empty, the method returns before any progress field is
			// written, so the old offer stays in place.
			List<ChestBonus> rewards = Config.Rewards.GenerateBonuses();
			if(!rewards.Any())
				return;

			Progress.Id = id;
			Progress.Rewards = rewards;
			Progress.UnlockRange = unlockRange;
			Progress.Price = Config.Price;
			Progress.PurchaseType = Config.PurchaseType;
			Progress.IAPId = Config.IAPId;

			// Label for the analytics event: the currency name, or "iap_" followed by the IAP id.
			// Pearls and other currencies leave it empty.
			string data = String.Empty;
			switch(Progress.PurchaseType)
			{
				case NewSpecialOfferConfig.PurchaseCurrency.Vouchers:
					data = "voucher";
					break;
				case NewSpecialOfferConfig.PurchaseCurrency.Coins:
					data = "coin";
					break;
				case NewSpecialOfferConfig.PurchaseCurrency.Tickets:
					data = "ticket";
					break;
				case NewSpecialOfferConfig.PurchaseCurrency.IAP:
					data = $"iap_{Progress.IAPId}";
					break;
			}

			DataTracking.FireEvent(
				"meta",
				"island_special_offer",
				data,
				"show",
				Progress.Price,
				new DataTracking.StandardStats(),
				new DataTracking.UserStats(),
				new DataTracking.ABTestStats(),
				new DataTracking.BalanceStats(null),
				new DataTracking.FlagStats(),
				new DataTracking.EventStats());
		}

		public override bool IsEnabled()
		{
			return IslandEvent.IsEnabled() && (Config.Enabled);
		}

		/// <summary>
		/// Activity is tested inclusively against local server time, while GetTimeLeft uses the
		/// non-local time. An IAP offer also needs its product id to be in the known island offer
		/// list.
		/// </summary>
		public override bool IsActive()
		{
			if(IsEnabled())
			{
				if(UnlockRange.IsEffectiveInclusive(TimeServer.GetTime(local: true)))
				{
					if(Progress.PurchaseType == NewSpecialOfferConfig.PurchaseCurrency.IAP &&
						!Purchases.IslandSpecialOfferIds.Contains(ProductId))
					{
						return false;
					}

					return IsAssetsAvailable();
				}
			}
			return false;
		}

		public override bool IsCompleted()
		{
			return IsPurchased;
		}

		public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true)
		{
			return false;
		}

		public override void PopulateEventData(Match.Analytics.StatisticsSchema.Data.EventData.Event data)
		{
		}

		protected override void Disable()
		{
		}

		protected override void UndoDisabling()
		{
		}

		public override TimeSpan GetTimeLeft()
		{
			return UnlockRange.TimeRemaining(TimeServer.GetTime(false));
		}

		protected override void FillDebugOverlay(Action<string> writeLine)
		{
		}

		/// <summary>
		/// Debug menu for forcing, resetting and reconfiguring the offer.
		/// </summary>
		public override void AddCheats(Section menu)
		{
			var specialOffer = menu.SubSection("SpecialOffer");
			specialOffer.CheckBox("Enabled", () => Config.Enabled, () => Config.Enabled = !Config.Enabled);
			specialOffer.Item("Activate", () =>
				{
					Config.UnlockRange = new UnlockRange
					{
						Begin = TimeServer.GetTime(),
						End = TimeServer.GetTime() + TimeSpan.FromDays(3)
					};
					// If the config's id was already bought, an override id based on the time
					// makes MakeUniqueId return something new, so TryActivate does not stop at the
					// id check.
					if(IsPurchasedById(Config.MakeUniqueId()))
					{
						Config.OverridenId = $"Cheat_{TimeServer.GetTime()}";
					}

					// A zero price is replaced with 230 so the cheat-activated offer has a price.
					if(Config.Price == 0)
						Config.Price = 230;
					
	                TryActivate();
				}
			);
			specialOffer.Item(
				"Reset progress", () =>
				{
					Progress = new NewSpecialOfferProgress();
					The.ApplicationData.Save();
				}
			);
			// Each press moves to the next currency: IAP, Coins, Vouchers, Tickets, Pearls, then
			// back to IAP. Config and progress are set together.
			specialOffer.Switch(
				"Type",
				() => Progress.PurchaseType,
				(NewSpecialOfferConfig.PurchaseCurrency v) => v.ToString(),
				(NewSpecialOfferConfig.PurchaseCurrency v) =>
				{
					NewSpecialOfferConfig.PurchaseCurrency next;
					switch(v)
					{
						case NewSpecialOfferConfig.PurchaseCurrency.IAP:
							next = NewSpecialOfferConfig.PurchaseCurrency.Coins;
							break;
						case NewSpecialOfferConfig.PurchaseCurrency.Coins:
							next = NewSpecialOfferConfig.PurchaseCurrency.Vouchers;
							break;
						case NewSpecialOfferConfig.PurchaseCurrency.Vouchers:
							next = NewSpecialOfferConfig.PurchaseCurrency.Tickets;
							break;
						case NewSpecialOfferConfig.PurchaseCurrency.Tickets:
							next = NewSpecialOfferConfig.PurchaseCurrency.Pearls;
							break;
						default:
							next = NewSpecialOfferConfig.PurchaseCurrency.IAP;
							break;
					}
					Config.PurchaseType = Progress.PurchaseType = next;
				},
				Enum.GetValues(typeof(NewSpecialOfferConfig.PurchaseCurrency)).Length);
			// One entry per known IAP product. It uses the short id as both offer id and IAP id
			// and rerolls rewards from the config.
			var iaps = specialOffer.SubSection("IAPs");
			foreach(var id in Purchases.IslandSpecialOfferIds)
			{
				string shortId = Purchases.GetShortId(id);
				iaps.Item(
					shortId,
					() =>
					{
						Progress.Id = shortId;
						Progress.IAPId = shortId;
						Progress.PurchaseType = NewSpecialOfferConfig.PurchaseCurrency.IAP;
						List<ChestBonusConfig> config = Config.Rewards;
						Progress.Rewards = config.GenerateBonuses();
					}
				);
			}
			
		}

		protected override string InternalPath => "SpecialOffer";

		public override Match.Badge GetBadge(IMapInternals map)
		{
			return null;
		}

		public bool IsPurchasedById(string id)
		{
			return Progress.PurchasedOfferIds.Contains(id);
		}

		/// <summary>
		/// False once bought, or whenever IsActive fails.
		/// </summary>
		public bool CanBePurchased()
		{
			return IsActive() && (!IsPurchased);
		}

		/// <summary>
		/// Sets result to false and stops when the offer cannot be bought or the balance is below
		/// the price. For example, with a price of 230 and 200 gold, nothing is charged. IAP hands
		/// the result to the store task and returns without calling Purchased or the analytics
		/// below. For other currencies the price is taken first, then rewards are granted.
		/// </summary>
		public IEnumerator<object> TryPurchaseTask(City? city, Lime.TaskResult<bool> result)
		{
			if(!CanBePurchased())
			{
				result.Value = false;
				yield break;
			}

			switch(Progress.PurchaseType)
			{
				case NewSpecialOfferConfig.PurchaseCurrency.IAP:
					yield return Purchases.MakePurchaseTask(ProductId, city, result);
					yield break;
				case NewSpecialOfferConfig.PurchaseCurrency.Vouchers:
					if(The.Progress.Vouchers < Progress.Price)
					{
						result.Value = false;
						yield break;
					}
					The.Progress.Vouchers -= Progress.Price;
					break;
				case NewSpecialOfferConfig.PurchaseCurrency.Coins:
					if(The.Progress.Gold < Progress.Price)
					{
						result.Value = false;
						yield break;
					}
					The.Progress.Gold -= Progress.Price;
					break;
				case NewSpecialOfferConfig.PurchaseCurrency.Tickets:
					if(IslandEvent.EconomyManager.Tickets < Progress.Price)
					{
						result.Value = false;
						yield break;
					}
					IslandEvent.EconomyManager.DecreaseTickets(Progress.Price);
					break;
				case NewSpecialOfferConfig.PurchaseCurrency.Pearls:
					if(IslandEvent.EconomyManager.Pearls < Progress.Price)
					{
						result.Value = false;
						yield break;
					}
					IslandEvent.EconomyManager.DecreasePearls(Progress.Price);
					break;
			}
			
			// Rewards are granted and the id recorded before analytics, so IsPurchased is already
			// true when the events fire.
			Purchased(out var rewards);
			result.Value = true;
			string data = String.Empty;
			var purchaseCurrency = Progress.PurchaseType;
			switch(purchaseCurrency)
			{
				// The voucher price goes into the seventh amount slot of the resource transaction,
				// and the pearl price into the eighth.
				case NewSpecialOfferConfig.PurchaseCurrency.Vouchers:
					data = "voucher_island_special_offer";
					DataTracking.FireEventResourceTransaction(
						0,
						0,
						0,
						0,
						0,
						0,
						Progress.Price,
						0,
						0,
						0,
						0,
						0,
						0,
						0,
						0,
						0,
						data,
						city);
					break;
				case NewSpecialOfferConfig.PurchaseCurrency.Coins:
					data = "coin_island_special_offer";
					DataTracking.FireEventSpendGold(Progress.Price, data, city);
					break;
				case NewSpecialOfferConfig.PurchaseCurrency.Tickets:
					data = "ticket_island_special_offer";
					DataTracking.FireEventSpendVouchers(Progress.Price, data, city);
					break;
				case NewSpecialOfferConfig.PurchaseCurrency.Pearls:
					data = "pearl_island_special_offer";
					DataTracking.FireEventResourceTransaction(
						0,
						0,
						0,
						0,
						0,
						0,
						0,
						Progress.Price,
						0,
						0,
						0,
						0,
						0,
						0,
						0,
						0,
						data,
						city);
					break;
			}

			// Logged for every non-IAP currency with the label chosen above. Any other currency
			// leaves the label empty.
			DataTracking.FireEventCollectChestBonus(
				rewards,
				data,
				city);
		}

		/// <summary>
		/// Applies the rewards stored at activation, then adds the offer id to the purchased list,
		/// which makes IsPurchased and IsCompleted true.
		/// </summary>
		public void Purchased(out List<ChestBonus> rewards)
		{
			rewards = Progress.Rewards;
			rewards.Apply(null);

			Progress.PurchasedOfferIds.Add(Progress.Id);
		}
	}
}
