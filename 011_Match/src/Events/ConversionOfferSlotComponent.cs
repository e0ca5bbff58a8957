/*
 * Drives one conversion-offer slot widget. When the component is attached to a node, it fills in
 * the title, wires the buy button, subscribes to network status changes and starts a per-frame
 * task that polls the product price and the event timer. The price group shows one of three
 * states, chosen from the network flag and the last non-blank price, so both the network callback
 * and the polling loop call UpdatePrice. InitializeTask is a separate coroutine that places the
 * generated bonuses onto reward widgets. Dispose removes the task, click handler and network
 * subscription that OnOwnerChanged added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match;

namespace Match.Events
{
	public class ConversionOfferSlotComponent : NodeBehavior
	{
		public readonly ConversionOfferModel Model;
		private readonly Action<ConversionOfferSlotComponent> onPurchaseButtonClicked;
		/// <summary>
		/// Filled by InitializeTask: the coins group comes first if there is one, then one group
		/// for each remaining bonus in generation order.
		/// </summary>
		public readonly List<ConversionOfferRewardGroup> Rewards = new List<ConversionOfferRewardGroup>();

		private readonly bool fromShop;
		private bool isNetworkAvailable;
		
		private Widget button;
		private Widget priceGroup;
		/// <summary>
		/// The last non-blank price reported by Purchases. It stays null until a price arrives,
		/// which keeps the price group in its TryToConnect state.
		/// </summary>
		private string currentPrice;
		private Task priceWatcherTask;
		private Widget timer;

		/// <summary>
		/// In the shop the owner widget itself is the slot; elsewhere the slot is its child named
		/// Slot. Every widget lookup goes through this property.
		/// </summary>
		private Widget Root
		{
			get {
				if (!fromShop) {
					return Owner.AsWidget["Slot"];
				}

				return Owner.AsWidget;
			}
		}
		
		public ConversionOfferSlotComponent(ConversionOfferModel model, Action<ConversionOfferSlotComponent> onPurchaseButtonClicked, bool fromShop = false)
		{
			Model = model;
			this.onPurchaseButtonClicked = onPurchaseButtonClicked;
			this.fromShop = fromShop;
		}

		protected override void OnOwnerChanged(Node oldOwner)
		{
			// When the component is detached, Owner is null and nothing is wired.
			if (Owner == null) {
				return;
			}

			NetworkMonitor.NetworkStatusChanged += NetworkChanged;
			
			var root = Root;
			root["OfferName/RichText"].Text = ConversionOffersEvent.GetOfferTitle(Model.Product).Localize();
			priceGroup = root["PriceGroup"];
			timer = root["Timer/Timer"];
			button = root["Btn"];
			
			button.Clicked += OnClick;

			// The task's first pass runs immediately, so priceGroup and timer must already be
			// assigned. isNetworkAvailable is still false at that point, so a price found in this
			// pass shows NotConnected until the NetworkChanged call below corrects it.
			priceWatcherTask = root.Tasks.Add(Update());
			priceWatcherTask.Advance();

			UpdateSlotStatus();
			// Seeds the network flag from the monitor's current state, because the event only
			// reports later changes.
			NetworkChanged(NetworkMonitor.Instance.IsAvailable);
		}

		public IEnumerator<object> InitializeTask()
		{
			var root = Root;
			// Coins are removed from the list and shown in the dedicated Coins widget. The count
			// of the remaining bonuses picks the animation: three non-coin bonuses run Get3, and
			// Advance(0) applies it now so the visibility checks below see its result.
			var bonuses = Model.OfferConfig.Content.GenerateBonuses();
			var coinsReward = bonuses.FirstOrDefault(c => c.Type == ChestBonusType.Coins);
			
			if (coinsReward != null) {
				var coins = root["Coins"];
				Rewards.Add(new CoinsConversionOfferRewardGroup(coins, coinsReward));
				bonuses.Remove(coinsReward);
			}
			
			root.RunAnimation($"Get{bonuses.Count}", "RewardNumber").Advance(0);

			var rewardWidgets = root["Rewards"];

			var regularRewardWidgets = new List<Widget>();

			// Only the visible widgets among Reward01 to Reward06, in order, receive bonuses, so
			// the k-th remaining bonus goes to the k-th visible widget.
			for (var i = 1; i <= 6; i++) {
				var widget = rewardWidgets[$"Reward0{i}"];
				if (widget.Visible) {
					regularRewardWidgets.Add(widget);
				}
			}
			
			var k = 0;
			foreach (var bonus in bonuses) {
				var widget = regularRewardWidgets[k++];
				Rewards.Add(new DefaultConversionOfferRewardGroup(widget, bonus));
			}

			// Completes only after every reward group has finished its own initialization.
			yield return TaskExtensions.RunParallel(Rewards.Select(r => r.InitializeTask()));
		}

		void OnClick()
		{
			// Clicks on a purchased product are ignored here, in addition to UpdateSlotStatus
			// disabling the button.
			if(ConversionOfferEconomy.IsProductPurchased(Model.Product)) {
				return;
			}
			
			onPurchaseButtonClicked?.Invoke(this);
		}

		void UpdateSlotStatus()
		{
			var root = Root;
			var soldOut = ConversionOfferEconomy.IsProductPurchased(Model.Product);
			root.RunAnimation(soldOut ? "NotAvailable" : "Available", "Status");
			if (soldOut) {
				root.RunAnimation("Purchased", "State");
			}

			button.Enabled = !soldOut;
		}

		public void RunShadingAnimation()
		{
			Root.RunAnimation("Shading", "State");
		}

		public IEnumerator<object> RunSoldOutAnimation()
		{
			var root = Root;
			yield return root.RunAnimation("Start", "Status");
		}

		public void RunPurchasedAnimation()
		{
			Root.RunAnimation("Purchased", "State");
		}

		IEnumerator<object> Update()
		{
			// Runs for the slot's lifetime. Each frame it re-reads the price and updates the UI
			// only when the price changed; a blank price counts as unknown, so a known price is
			// never replaced by a blank one.
			var @event = The.EventManager.ConversionOffers;
			while (true)
			{
				var price = Purchases.GetPrice(Model.Product);
				price = price.IsNullOrWhiteSpace() ? null : price;
				if (price != null && price != currentPrice) {
					currentPrice = price;
					UpdatePrice();
				}
				
				var timeLeftSeconds = @event.GetTimeLeft().TotalSeconds;
				// When the time left is negative, the last timer text stays on screen.
				if (timeLeftSeconds >= 0) {
					timer.Text = Toolbox.GetFormattedTime(TimeSpan.FromSeconds(timeLeftSeconds), showHoursIfNonZero: true, showFullHours: false);
				}
				
				yield return null;
			}
		}

		void NetworkChanged(bool isAvailable)
		{
			isNetworkAvailable = isAvailable;
			UpdatePrice();
		}

		void UpdatePrice()
		{
			// The network state takes priority: with no network, a cached price is not shown.
			if (!isNetworkAvailable) {
				priceGroup.SwitchAnimation("NotConnected");
				return;
			}

			if (currentPrice == null) {
				priceGroup.SwitchAnimation("TryToConnect");
				return;
			}
				
			priceGroup.SwitchAnimation("Connected");
			priceGroup["Price"].Text = currentPrice;
		}

		public override void Dispose()
		{
			Root.Tasks.Remove(priceWatcherTask);
			button.Clicked -= OnClick;
			NetworkMonitor.NetworkStatusChanged -= NetworkChanged;
		}
	}
}
