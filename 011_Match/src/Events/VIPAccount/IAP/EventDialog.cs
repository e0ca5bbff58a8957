/*
 * Shows the VIP account purchase offer dialog. On initialization it wires its buttons, builds a
 * slot machine over the event's rewards, subscribes to purchase and network-status events, and
 * starts two per-frame tasks: one refreshes the price label and the other counts down the event
 * time. The price label depends on two fields, networkAvailable and currentPrice, which
 * UpdatePrice reads to choose one of three PriceGroup animations. The map is hidden once the
 * dialog appears and shown again in Close. Close also removes the input filter and the purchase
 * and network handlers, and both a successful VIP purchase and an expired timer end there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lime;
using RainbowDash;
using Match.Source.ScreensAndDialogs;
using Event = Match.Events.VIPAccount.IAP.Event;

namespace Match.Events.VIPAccount.IAP
{
	public class EventDialog : CommonPromoAsyncDialog
	{
		private readonly Event @event;
		private Widget instantRewards;
		private SimpleText eventTimeLeftText;
		private readonly IMapInternals map;
		public SlotMachine SlotMachine;
		private string currentPrice;
		private Widget purchaseButton;
		private bool networkAvailable = true;

		public EventDialog(Event @event, IMapInternals map) : base(Path.Combine(@event.GetFolderPath(), "Dialog"), "Show", DataTracking.PurchaseLocation.Promo)
		{
			this.@event = @event;
			this.map = map;
			// The filter is registered before Root is built, so KeyFilter has to cope with a null
			// Root; Close removes it again.
			WidgetInput.Filter += KeyFilter;
		}
		
		protected override PopupProgress PopupProgress => @event.Progress.PopupProgress;

		protected override void AfterShow()
		{
			base.AfterShow();
			map.HideMap();
		}
		
		/// <summary>
		/// Returning false drops the key. Mouse-wheel up and down aimed at the slot machine's list
		/// view are swallowed, so the wheel cannot scroll it; all other widgets and keys pass, and
		/// everything passes while Root is null.
		/// </summary>
		private bool KeyFilter(Widget widget, Key key)
		{
			if (Root == null) {
				return true;
			}
			return widget != Root["SlotMachine/ListView"] || (key != Key.MouseWheelDown && key != Key.MouseWheelUp);
		}

		protected override IEnumerator<object> InitializeTask()
		{
			instantRewards = Root["InstantRewardInfo"];
			InstantRewardInfo.ApplyToWidget(instantRewards, Root["InstantRewards"],
				@event.RootEvent.Config.ResourceBoostPercent, @event.RootEvent.Config.ExtraLives);
			// Initial network state; later changes arrive through NetworkStatusHandler.
			networkAvailable = Toolbox.IsNetworkAvailable();
			
			var btnInfo = Root["BtnInfo"];
			btnInfo.Clicked += () => new InfographicsDialog(@event.RootEvent);
			
			purchaseButton = Root["Dialog/BtnPurchase"];
			// Plain assignment replaces any handler already on the button rather than adding to
			// it.
			purchaseButton.Clicked = Purchase;
			Root["Dialog/BtnExit"].Clicked = Close;
			var btnOdds = Root["BtnOdds"];
			btnOdds.Clicked += () => new IAPOddsDialog(@event);
			
			SlotMachine = new SlotMachine(@event.Rewards, Root.Find<Frame>("SlotMachine/ListView"));
			
			eventTimeLeftText = Root.Find<SimpleText>("EventTimeLeftText");
			
			BFGPurchaseManager.ProductPurchased += PurchaseHandler;
			NetworkMonitor.NetworkStatusChanged += NetworkStatusHandler;
			// currentPrice is still null here, so this first call shows NotConnected or
			// TryToConnect.
			UpdatePrice();
			// Advance(0) runs the watcher's first step immediately, so a price Purchases already
			// knows appears without waiting a frame.
			Root.Tasks.Add(PriceWatcher(Purchases.VIPAccountProductId)).Advance(0);
			Root.Tasks.Add(TimeLeftMonitoringTask);
			// IsOfferShown is saved in Progress, so the first-show tracking event fires once per
			// saved progress.
			if (!@event.Progress.IsOfferShown) {
				@event.Progress.IsOfferShown = true;
				VIPAccountDataTracking.FireDataTrackingEventAboutFirstShow();
			}

			yield break;
		}

		/// <summary>
		/// Rewrites the countdown text every frame while time remains, and closes the dialog when
		/// GetTimeLeft reaches zero or below. If time is already up at the start, Close runs on the
		/// first step.
		/// </summary>
		private IEnumerator<object> TimeLeftMonitoringTask()
		{
			var timeLeft = @event.GetTimeLeft();
			while (timeLeft > TimeSpan.Zero) {
				eventTimeLeftText.SetLocalizeArguments(Toolbox.GetFormattedTime(timeLeft));
				yield return null;
				timeLeft = @event.GetTimeLeft();
			}
			Close();
		}

		protected override bool HandleAndroidBackButton()
		{
			// A back press while the instant-reward info is open only hides that info; a later
			// press closes the dialog.
			if (instantRewards["Button"].Visible) {
				instantRewards["Button"].Visible = false;
				instantRewards.RunAnimation("Hide");
				return base.HandleAndroidBackButton();
			}
			Close();
			return base.HandleAndroidBackButton();
		}

		private void NetworkStatusHandler(bool isActive)
		{
			networkAvailable = isActive;
			UpdatePrice();
		}

		/// <summary>
		/// Polls the store price every frame, forever. A blank or whitespace price counts as null
		/// and never replaces a known one, so currentPrice keeps the last non-empty value, and
		/// UpdatePrice runs only when that value actually changes.
		/// </summary>
		private IEnumerator<object> PriceWatcher(string productId)
		{
			while (true) {
				var newPrice = Purchases.GetPrice(productId);
				newPrice = string.IsNullOrWhiteSpace(newPrice) ? null : newPrice;
				if (newPrice != null && newPrice != currentPrice) {
					currentPrice = newPrice;
					UpdatePrice();
				}
				yield return null;
			}
			// ReSharper disable once IteratorNeverReturns
		}
		
		/// <summary>
		/// Picks the price-group state in priority order. No network gives NotConnected even when a
		/// price is known; otherwise a blank price gives TryToConnect; otherwise Connected with the
		/// price text, minified to fit. Until InitializeTask sets purchaseButton, calls from the
		/// network handler do nothing.
		/// </summary>
		private void UpdatePrice()
		{
			if (purchaseButton == null)
				return;
			var priceGroup = purchaseButton.TryFind<Widget>("PriceGroup");
			if (priceGroup == null)
				return;
			if (!networkAvailable) {
				priceGroup.SwitchAnimation("NotConnected");
				return;
			}
			if (string.IsNullOrWhiteSpace(currentPrice)) {
				priceGroup.SwitchAnimation("TryToConnect");
				return;
			}
			priceGroup.SwitchAnimation("Connected");
			var educationsTextWidget = priceGroup["Price"] as IText;
			educationsTextWidget.Text = currentPrice;
			educationsTextWidget.OverflowMode = TextOverflowMode.Minify;
		}

		public void Purchase()
		{
			Purchases.StartPurchase(Purchases.VIPAccountProductId);
		}

		private void PurchaseHandler(bool success, string productId, string transactionId, bool restoring = false)
		{
			// Only a successful purchase of the VIP product is handled; other products and
			// failures are ignored. The map's first IAP badge, if there is one, is hidden before
			// the dialog closes.
			if (success && productId == Purchases.VIPAccountProductId) {
				// ReSharper disable once SuspiciousTypeConversion.Global
				var badge = map.BadgeManager?.GetFirstBadgeOfType<VIPAccount.IAP.Badge>();
				if (badge != null) {
					map.BadgeManager.TryHideBadge(badge, true);
				}
				Close();
			}
		}

		public override void Close()
		{
			// Removes the filter added in the constructor and the handlers added in
			// InitializeTask, and restores the map hidden in AfterShow.
			WidgetInput.Filter -= KeyFilter;
			BFGPurchaseManager.ProductPurchased -= PurchaseHandler;
			NetworkMonitor.NetworkStatusChanged -= NetworkStatusHandler;
			map.ShowHiddenMap();
			base.Close();
		}
	}
}
