/*
 * Shows a promo dialog for the event's golden offer, paid either by in-app purchase or with pearls
 * depending on the event config. The constructor starts loading and reports the show to the event.
 * InitializeTask then fills in the price and duration text, picks the purchase-type animation and
 * wires the buttons. A purchase click runs TryPurchaseTask, which on success sets IsPurchased,
 * plays the purchase animation and closes. Any close without a purchase marks the offer as refused
 * on the event. For IAP, UpdatePriceTask keeps polling the store price each frame.
 */
using System.Collections.Generic;
using Match.BuildYourIsland.TicketMania;

namespace Match.BuildYourIsland
{
	public class GoldenOfferPromoDialog : AsyncDialog
	{
		private readonly TicketMania.TicketMania @event;
		private readonly City? city;

		public bool IsPurchased { get; private set; }

		public GoldenOfferPromoDialog(TicketMania.TicketMania @event, City? city) :
			base($"{@event.GetFolderPath()}/GoldenOfferPromoDialog", "Show", Layer.Dialog, false,
				DataTracking.PurchaseLocation.None, true, false)
		{
			this.@event = @event;
			this.city = city;
			StartLoading();
			@event.GoldenOfferPromoShown();
		}

		protected override IEnumerator<object> InitializeTask()
		{
			if (@event.Config.GoldenOfferPurchaseType == GoldenOfferPurchaseType.IAP)
				Root.Tasks.Add(UpdatePriceTask).Advance();
			else
			{
				Root.FindMarkerWidget("PearlsPrice").SetLocalizeArguments(@event.Config.GoldenOfferPrice.ToString());
			}

			// Duration is shown in whole hours and truncated, so 36.5 hours displays as 36.
			Root.FindMarkerWidget("DescriptionText").SetLocalizeArguments(((int)@event.Config.GoldenOfferDuration.TotalHours).ToString());
			Root.RunAnimation(@event.Config.GoldenOfferPurchaseType, "PurchaseType");

			var btnPurchase = Root["BtnPurchase"];
			// Each click queues a new purchase attempt as a separate task.
			btnPurchase.Clicked += () => Root.Tasks.Add(TryPurchaseTask);

			var btnClose = Root["BtnClose"];
			btnClose.Clicked += Close;
			yield break;
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return base.HandleAndroidBackButton();
		}

		public override void Close()
		{
			base.Close();
			// TryPurchaseTask sets IsPurchased before it calls Close, so a successful purchase
			// never marks the offer refused.
			if (!IsPurchased)
				@event.IsGoldenOfferRefused = true;
		}

		private IEnumerator<object> TryPurchaseTask()
		{
			var isSuccess = new Lime.TaskResult<bool>();
			yield return @event.TryPurchaseGoldenOfferTask(city, isSuccess);

			if (isSuccess.Value)
			{
				IsPurchased = true;
				yield return WheelOfFortuneFree.WaitWheelOfFortuneIfNeeded(true);
				using (new LockingFrame(nameof(TryPurchaseTask)))
				{
					yield return Root.RunAnimation("Run", "PurchaseAni");
					Close();
				}
			}
			else if (@event.Config.GoldenOfferPurchaseType == GoldenOfferPurchaseType.Pearls)
			{
				// When a pearls purchase fails, the compact pearl shop opens. After it disappears,
				// the purchase is retried recursively if the balance now covers the price.
				yield return CompactShopBuilder.ShowPearlsOrDefault(city ?? City.BuildYourIsland, @event.Config.GoldenOfferPrice, null, Purchases.TicketManiaGoldenOfferId).WaitForDisappear();
				if (@event.IslandEvent.EconomyManager.Pearls >= @event.Config.GoldenOfferPrice)
					yield return TryPurchaseTask();
			}
		}

		public IEnumerator<object> UpdatePriceTask()
		{
			Lime.Widget priceGroup = Root["PriceGroup"];
			var priceText = priceGroup["Price"] as Lime.IText;

			// This loop never ends on its own; it updates the price group once per frame.
			while (true)
			{
				var price = Purchases.GetPrice(Purchases.TicketManiaGoldenOfferId);
				if (!Toolbox.IsNetworkAvailable())
				{
					priceGroup.SwitchAnimation("NotConnected");
				}
				else if (price.IsNullOrWhiteSpace())
				{
					priceGroup.SwitchAnimation("TryToConnect");
				}
				else
				{
					priceGroup.SwitchAnimation("Connected");
					priceText.Text = price;
				}
				yield return null;
			}
		}
	}
}
