/*
 * Shop slot that sells a bundle of one resource for coins, with plus and minus buttons that scale
 * the bundle. InitializeTask takes the base amount from the config buy rate for the resource. The
 * buttons only enqueue events, while IncreaseMultiplier and DecreaseMultiplier change the count
 * and redraw the amount, the price and the minus button.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;
using Match.Components;

namespace Match.Shop.Resources
{
	public class ResourcesSlot : BasicSlot, IUpdatableSlot, ILackIndicatorSlot
	{
		public readonly ResourceType Resource;

		protected override string ScenePath => "Shell/UiScenes/Shop/ResourcesFrame/SlotRes";

		private int amount;
		private int rateMultiplier;
		private EventQueue eventQueue;

		/// <summary>
		/// Amount and price both scale with Multiplier: with a buy rate of 50 and rateMultiplier 2,
		/// amount is 100, so Multiplier 3 gives 300 units for three times ExchangeTransactionCoins.
		/// </summary>
		public int TotalAmount => amount * Multiplier;
		public int Price => The.Config.ExchangeTransactionCoins * Multiplier;
		public int Multiplier { get; private set; } = 1;

		public ResourcesSlot(ResourceType resource, int rateMultiplier, EventQueue eventQueue)
		{
			Resource = resource;
			this.rateMultiplier = rateMultiplier;
			this.eventQueue = eventQueue;
		}

		protected override IEnumerator<object> InitializeTask()
		{
			switch (Resource) {
				case ResourceType.Art:
					amount = The.Config.ExchangeArtBuyRate * rateMultiplier;
					break;
				case ResourceType.Science:
					amount = The.Config.ExchangeScienceBuyRate * rateMultiplier;
					break;
				case ResourceType.Tech:
					amount = The.Config.ExchangeTechBuyRate * rateMultiplier;
					break;
				// An unsupported resource leaves amount at 0; the error is shown as an alert in QA
				// builds and always recorded to Crashlytics, and the slot is still built.
				default:
					string message = $"Attempt to create shop slot with incorrect resource type: {Resource}";
					if(Toolbox.QAEnvironment())
					{
						new AlertDialog(message, Layer.Alert);
					}
					Crashlytics.RecordException(new ArgumentException(message));
					break;
			}

			Root.Id = $"Resources_{Resource}";
			Root.RunAnimation(
				Resource.ToString(),
				"Res");

			(Root["BtnPlus"] as Widget).Clicked += () => eventQueue.Enqueue(new MultiplierIncreaseClicked { Value = this });
			(Root["BtnMinus"] as Widget).Clicked += () => eventQueue.Enqueue(new MultiplierDecreaseClicked { Value = this });
			(Root["Btn"] as Widget).Clicked += () => eventQueue.Enqueue(new SlotClicked<ResourcesSlot> { Value = this });
			yield break;
		}

		public void IncreaseMultiplier()
		{
			Multiplier++;
			UpdateVisuals();
		}

		public void DecreaseMultiplier()
		{
			// Clamped at 0 here, while UpdateVisuals disables the minus button once Multiplier is
			// 1 or lower.
			Multiplier = Math.Max(Multiplier - 1, 0);
			UpdateVisuals();
		}

		public void UpdateVisuals()
		{
			Root["Amount"].Text = TotalAmount.Localize();
			// In portrait the number goes on a new line under the coin icon.
			string priceFormat = The.Application.IsPortraitOrientation ? "<coins> </coins>\n{0}" : "<coins> </coins> {0}";
			Root["Price"].Text = string.Format(priceFormat, Price.Localize());
			Root.Find<Button>("BtnMinus").Enabled = Multiplier > 1;
		}

		public WaitPredicate RunNotEnoughAni()
		{
			IAnimation animation = Root.RunAnimation("NotEnoughAni", "NotEnoughAni");
			return Task.WaitForAnimation(animation);
		}

		public void RunPurchaseAnimation()
		{
			Root.RunAnimation("Run", "PurchaseAni");
		}

		public IEnumerable<ResourceType> GetLackResourceTypes()
		{
			yield return ResourceType.Coins;
		}
	}
}
