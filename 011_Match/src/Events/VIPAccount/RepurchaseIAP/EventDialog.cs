/*
 * Shows the repurchase offer dialog. It works like the IAP offer dialog, but it tracks purchases
 * under the extension location, tolerates a null map, and closes on purchase without touching
 * badges. InitializeTask wires the buttons, builds a slot machine over the event's rewards,
 * subscribes to purchase and network events, and starts a per-frame price watcher and a countdown.
 * networkAvailable and currentPrice are the shared state that UpdatePrice reads. Close removes the
 * input filter and both handlers and restores the map hidden in AfterShow.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lime;
using RainbowDash;
using Match.Source.ScreensAndDialogs;
using Event = Match.Events.VIPAccount.RepurchaseIAP.Event;

namespace Match.Events.VIPAccount.RepurchaseIAP
{
	public class EventDialog : CommonPromoAsyncDialog
	{
		private readonly Event @event;
		private Widget instantRewards;
		private SimpleText eventTimeLeftText;
		private readonly IMapInternals map;
		private string currentPrice;
		private Widget purchaseButton;
		private bool networkAvailable = true;

		public EventDialog(Event @event, IMapInternals map) : base(Path.Combine(@event.GetFolderPath(), "Dialog"), "Show", DataTracking.PurchaseLocation.Extension)
		{
			this.@event = @event;
			this.map = map;
			// Added before Root exists, which is why KeyFilter returns true while Root is null;
			// Close removes it.
			WidgetInput.Filter += KeyFilter;
		}
		
		protected override PopupProgress PopupProgress => @event.Progress.PopupProgress;

		protected override void AfterShow()
		{
			base.AfterShow();
			// With a null map, nothing is hidden here and nothing is restored in Close.
			map?.HideMap();
		}
		
		/// <summary>
		/// Swallows mouse-wheel up and down on the slot machine's list view so the wheel cannot
		/// scroll it; all other input passes.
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
			networkAvailable = Toolbox.IsNetworkAvailable();
			
			var btnInfo = Root["BtnInfo"];
			btnInfo.Clicked += () => new InfographicsDialog(@event.RootEvent);
			
			purchaseButton = Root["Dialog/BtnPurchase"];
			purchaseButton.Clicked = Purchase;
			Root["Dialog/BtnExit"].Clicked = Close;
			var btnOdds = Root["BtnOdds"];
			btnOdds.Clicked += () => new RepurchaseIAPOddsDialog(@event);
			
			// The slot machine is created for its effect on the frame and is not kept in a field.
			new SlotMachine(@event.Rewards, Root.Find<Frame>("SlotMachine/ListView"));
			
			eventTimeLeftText = Root.Find<SimpleText>("EventTimeLeftText");
			
			BFGPurchaseManager.ProductPurchased += PurchaseHandler;
			NetworkMonitor.NetworkStatusChanged += NetworkStatusHandler;
			// currentPrice is still null, so this first call shows NotConnected or TryToConnect.
			UpdatePrice();
			// Advance(0) runs the first price poll immediately.
			Root.Tasks.Add(PriceWatcher(Purchases.VIPAccountProductId)).Advance(0);
			Root.Tasks.Add(TimeLeftMonitoringTask);
			// Saved in progress, so the first-show tracking event fires once per progress.
			if (!@event.Progress.IsOfferShown) {
				@event.Progress.IsOfferShown = true;
				VIPAccountDataTracking.FireDataTrackingEventAboutFirstShow();
			}

			yield break;
		}

		/// <summary>
		/// Updates the countdown every frame and closes the dialog once the time left is zero or
		/// below.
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
			// The first back press hides open instant-reward info; the next one closes the dialog.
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
		/// Polls every frame without end. Blank prices become null and are ignored, so UpdatePrice
		/// runs only when a new non-empty price differs from the stored one.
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
		/// Order matters: no network wins, then a missing price, then Connected with the minified
		/// price text. Only null triggers TryToConnect here, but PriceWatcher never stores a blank
		/// price, so the outcome matches the IAP dialog.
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
			if (currentPrice == null) {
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

		/// <summary>
		/// Only a successful purchase of the VIP product closes the dialog; anything else is
		/// ignored.
		/// </summary>
		private void PurchaseHandler(bool success, string productId, string transactionId, bool restoring = false)
		{
			if (success && productId == Purchases.VIPAccountProductId) {
				Close();
			}
		}

		public override void Close()
		{
			// Undoes the constructor and InitializeTask subscriptions before the base close.
			WidgetInput.Filter -= KeyFilter;
			BFGPurchaseManager.ProductPurchased -= PurchaseHandler;
			NetworkMonitor.NetworkStatusChanged -= NetworkStatusHandler;
			map?.ShowHiddenMap();
			base.Close();
		}
	}
}
