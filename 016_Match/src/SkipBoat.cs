/*
 * A dialog that offers to pay gold to skip a cargo boat's remaining travel time. The constructor
 * fills in the price, the coins, the route and the resource icon. Update then redraws the progress
 * bar and ETA every frame from server time. OK either spends the gold and confirms, or opens the
 * shop with auto-buy. The shop callback refreshes the coins and completes the skip once the gold
 * covers the price.
 */
using System;
using Lime;

namespace Match
{
	public class SkipBoat : Dialog
	{
		private Action onConfirm;
		private City boatFromCity;
		private City playingInCity;

		public SkipBoat(City boatFromCity, City playingInCity, Action onConfirm)
			: base("Shell/ResCargoSkipBoat", "Show", Layer.Dialog, true, playingInCity)
		{
			this.boatFromCity = boatFromCity;
			this.playingInCity = playingInCity;
			this.onConfirm = onConfirm;

			Toolbox.PropagateTextOverflowMode(Root, TextOverflowMode.Minify);
			// In Las Vegas the price is shown without the coins tag.
			if (playingInCity == City.LasVegas)
				Root["Price"].Text = boatFromCity.BoatSkipPrice().Localize();
			else
				Root["Price"].Text = string.Format("<coins> </coins>{0}", boatFromCity.BoatSkipPrice().Localize());

			UpdateCoins();

			var progress = The.Progress.GetCityData(boatFromCity);
			Root["FromValue"].Text = boatFromCity.GetLocalizationName(true);
			Root["ToValue"].Text = ((City)progress.BoatSentDestination).GetLocalizationName(true);
			Root["ResAmount"].Text = progress.BoatSentResourceAmount.Localize();
			switch (progress.BoatSentResourceType)
			{
			case ResourceBuildingType.Industrial:
				Root["ResIco"].RunAnimation("Tech");
				break;
			case ResourceBuildingType.Science:
				Root["ResIco"].RunAnimation("Science");
				break;
			case ResourceBuildingType.Art:
				Root["ResIco"].RunAnimation("Art");
				break;
			}

			// Update runs on every frame of Root for as long as the dialog exists.
			Root.Updating += Update;

			Root["BtnOk"].Clicked = BtnOkClick;
			Root["BtnCancel"].Clicked = Close;
		}

		private void Update(float delta)
		{
			var progress = The.Progress.GetCityData(boatFromCity);
			var travelTime = boatFromCity.GetBoatTravelTimeTo((City)progress.BoatSentDestination);
			// BoatSentTimeStamp.Value throws if no boat has been sent, so the boat must already be
			// in transit.
			var spentTime = (int)(TimeServer.GetTime() - progress.BoatSentTimeStamp.Value).TotalSeconds;
			// For example, with travelTime 600 and spentTime 150, the bar is set to 0.25 and the
			// ETA shows 450 seconds. Once spentTime reaches travelTime, neither the bar nor the
			// ETA is updated again.
			if (spentTime < travelTime)
			{
				Toolbox.SetProgressBar(Root["Progress"], "Min", "Max", (float)spentTime / travelTime);
				Root["ETAValue"].Text = Toolbox.GetFormattedTime(travelTime - spentTime);
			}
		}

		private void UpdateCoins()
		{
			Root["OurCoins"].Text = The.Progress.Gold.Localize();
		}

		private void OpenShop(bool autoBuy)
		{
			Shop.Prepare(() => {
				// With autoBuy, the skip price is passed to the shop as the amount being bought
				// toward; otherwise 0 is passed.
				ShopCompact.ShowOrDefault(playingInCity, autoBuy ? boatFromCity.BoatSkipPrice() : 0, (sender, auto) => {
					UpdateCoins();
					// The skip completes only when the shop reports an automatic purchase and the
					// gold now covers the price.
					if (auto && The.Progress.Gold >= boatFromCity.BoatSkipPrice())
					{
						The.Progress.Gold -= boatFromCity.BoatSkipPrice();
						onConfirm.SafeInvoke();
						Close();
					}
				}, true, true);
			});
		}

		private void BtnOkClick()
		{
			if (The.Progress.Gold >= boatFromCity.BoatSkipPrice())
			{
				The.Progress.Gold -= boatFromCity.BoatSkipPrice();
				onConfirm.SafeInvoke();
				DataTracking.FireEventSpendGold(boatFromCity.BoatSkipPrice(), "skip_boat");
				Close();
			}
			else
			{
				// Without enough gold, the player is sent to the shop in auto-buy mode instead of
				// being refused.
				OpenShop(autoBuy: true);
			}
		}
	}
}
