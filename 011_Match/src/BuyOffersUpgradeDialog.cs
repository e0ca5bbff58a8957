/*
 * Asks the player to pay a gold cost that raises an offer count from a default to an extended
 * number. The charge itself is left to the tryPurchaseFunc passed in. InitializeTask wires the
 * buttons and shows the price, the balance and both counts. When the function fails, OpenShopTask
 * plays a not-enough animation and opens the coin shop, whose callback updates the balance and may
 * retry. IsPurchased becomes true only after the function succeeds, so a caller can read it once
 * the dialog closes.
 */
using System;
using System.Collections.Generic;
using RainbowDash;
using Lime;

namespace Match
{
	public class BuyOffersUpgradeDialog : AsyncDialog
	{
        private readonly string purchaseDataTrackingId;
        public bool IsPurchased { get; set; }
		private ScoreUpdater goldCounter;
		private int requiredGold;
		private int defaultOffers;
		private int extendedOffers;
		private Func<bool> tryPurchaseFunc;

		public BuyOffersUpgradeDialog(Func<bool> tryPurchaseFunc, int goldCost, int defaultOffers, int extendedOffers, DataTracking.PurchaseLocation purchaseLocation = DataTracking.PurchaseLocation.None, bool loadOnConstruct = true, string purchaseDataTrackingId = null) : base("Shell/BuyUpgradeOffers", "Show", Layer.Dialog, default(bool), purchaseLocation)
		{
			this.tryPurchaseFunc = tryPurchaseFunc;
			this.defaultOffers = defaultOffers;
			this.extendedOffers = extendedOffers;
            this.purchaseDataTrackingId = purchaseDataTrackingId;
			requiredGold = goldCost;
            
			// With loadOnConstruct false, the caller must start loading. Until InitializeTask
			// runs, goldCounter and the buttons are unset.
			if (loadOnConstruct)
				StartLoading();
		}
		
		protected override IEnumerator<object> InitializeTask()
		{
			// GetGoldBar's AmountUpdater uses this counter, so it exists only after
			// initialization.
			goldCounter = new ScoreUpdater(Root["OurCoins"]);
			Root["Price"].Text = $"<coins> </coins>{requiredGold.Localize("N0")}";
			Root["BtnOk"].Clicked = BtnOkClick;
			Root["BtnCancel"].Clicked = BtnCancelClick;
			((IText)Root["Description"]).SetLocalizeArguments(defaultOffers.ToString(), extendedOffers.ToString());
			goldCounter.Set(The.Progress.Gold, true);

			yield break;
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return base.HandleAndroidBackButton();
		}

		private IEnumerator<object> OpenShopTask()
		{
			// The world stays locked only for the not-enough animation and is released before the
			// shop opens.
			using (new LockingFrame(The.World, "OpenShopTask", 61))
				yield return Root.RunAnimation("NotEnoughAni", "NotEnoughAni");

			ShopBuilder.CheckIfReadyAndContinue(() => CompactShopBuilder.ShowCoinsOrDefault(
					City.BuildYourIsland,
					requiredGold,
					(sender, auto) => 
					{
						goldCounter.Set(The.Progress.Gold, true);

						// A purchase is retried only when the shop callback reports auto, and only
						// its success marks the dialog purchased.
						if (auto && tryPurchaseFunc())
						{
							IsPurchased = true;
							Close();
						}
					},
                    purchaseDataTrackingId, true));
		}

		private void BtnOkClick()
		{
			// This class deducts no gold itself. A false result is the only signal that the player
			// could not pay.
			if (!tryPurchaseFunc())
			{
				Root.Tasks.Add(OpenShopTask);
				return;
			}

			Root.RunAnimation("Run", "PurchaseAni");
			IsPurchased = true;
			Close();
		}

		private void BtnCancelClick()
		{
			Close();
		}

		public override GoldBar GetGoldBar()
		{
			var goldGroup = Root["CoinsBalance/Coins"];
			return new GoldBar
			{
				Icon = goldGroup,
				AmountUpdater = amount => goldCounter.Set(amount),
                ItemDeliveryHandler = () =>
				{
					if (!goldGroup.DefaultAnimation.IsRunning)
						goldGroup.RunAnimation("Collected");
				}
			};
		}
	}
}
