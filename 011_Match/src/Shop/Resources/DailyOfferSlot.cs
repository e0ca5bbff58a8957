/*
 * Daily offer that trades one resource kind for coins. InitializeTask maps the offer's resource to
 * an icon, a sell rate scaled by rateMultiplier and a ResourceType, then wires the amount counter
 * and the button. UpdateVisuals keeps the price and its Enough state current until
 * RunPurchaseAnimation freezes it.
 */
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;

namespace Match.Shop.Resources
{
	public class DailyOfferSlot : BasicSlot, IUpdatableSlot, ILackIndicatorSlot
	{
		public readonly ResourceExchangeSellOffer Offer;

		private int sellRate;

		private Widget priceGroup;
		private SimpleText priceText;

		private ScoreUpdater scoreUpdater;

		private City city;

		private bool updateStopped;

		private int rateMultiplier;

		public Match.Components.ResourceType Resource { get; private set; }

		private EventQueue eventQueue;

		protected override string ScenePath => "Shell/UiScenes/Shop/ResourcesFrame/SlotOfferCoins";

		public DailyOfferSlot(ResourceExchangeSellOffer offer, City city, int rateMultiplier, EventQueue eventQueue)
		{
			Offer = offer;
			this.city = city;
			this.rateMultiplier = rateMultiplier;
			this.eventQueue = eventQueue;
		}

		/// <summary>
		/// Integer math, multiplied before dividing: a sell rate of 10 with 300 gold and 100 coins
		/// per transaction gives 10*300/100 = 30, and any fraction is dropped. sellRate is 0 until
		/// InitializeTask runs, so Price is 0 before then.
		/// </summary>
		public int Price => sellRate * Offer.OffersGold / The.Config.ExchangeTransactionCoins;

		protected override IEnumerator<object> InitializeTask()
		{
			var resourceType = Offer.ResourceType;
			var amount = Offer.OffersGold;

			switch (resourceType)
			{
				case ExchangeDialog.Resource.Tech:
					Root["ResIcon"].RunAnimation("Tech");
					sellRate = The.Config.ExchangeTechSellRate * rateMultiplier;
					Resource = Match.Components.ResourceType.Tech;
					break;
				case ExchangeDialog.Resource.Science:
					Root["ResIcon"].RunAnimation("Science");
					sellRate = The.Config.ExchangeScienceSellRate * rateMultiplier;
					Resource = Match.Components.ResourceType.Science;
					break;
				case ExchangeDialog.Resource.Art:
					Root["ResIcon"].RunAnimation("Art");
					sellRate = The.Config.ExchangeArtSellRate * rateMultiplier;
					Resource = Match.Components.ResourceType.Art;
					break;
				default:
					// Any other resource kind aborts initialization.
					throw new System.NotImplementedException();
			}

			priceGroup = Root["PriceGroup"];
			priceText = priceGroup.Find<SimpleText>("Price");

			scoreUpdater = new ScoreUpdater(Root["Amount"], 0);
			// The counter starts at 0 and animates up to the offered amount.
			scoreUpdater.Set(amount, immediate: false);

			// Set after the switch because Price needs sellRate.
			Root.Id = $"DailyOffer_{Price}";

			Root["Btn"].Clicked += () => eventQueue.Enqueue(new SlotClicked<DailyOfferSlot> { Value = this });
			yield break;
		}

		public void RunPurchaseAnimation()
		{
			scoreUpdater.Set(0);
			// From here on UpdateVisuals returns without touching the price, leaving the purchase
			// animation undisturbed.
			updateStopped = true;
			Root.RunAnimation("Run", "PurchaseAni");
		}

		public void UpdateVisuals()
		{
			if (updateStopped)
			{
				return;
			}

			priceText.Text = Price.Localize();
			priceGroup.RunAnimation(ExchangeDialog.HasEnoughResources(city, Offer.ResourceType, Price) ? "Enough" : "NotEnough", "PriceGroup");
		}

		public Lime.WaitPredicate RunNotEnoughAni()
		{
			return Task.WaitForAnimation(Root.RunAnimation("NotEnoughAni", "NotEnoughAni"));
		}

		public IEnumerable<Match.Components.ResourceType> GetLackResourceTypes()
		{
			// Always exactly this slot's one resource, whether or not the city is short of it.
			yield return Resource;
		}
	}
}
