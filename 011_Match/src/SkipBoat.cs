/*
 * Lets the player pay gold, or watch a rewarded ad, to finish a boat already sent from a city, and
 * shows its route, cargo and remaining time. Both paths call onConfirm and close the dialog. A
 * gold shortfall opens the coins shop and can retry the purchase when that shop exits
 * automatically.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CyvaRio;
using Lime;
using RainbowDash;

namespace Match
{
	public class SkipBoat : Dialog
	{
		/// <summary>
		/// Shared tag marking purchase tasks, so OK presses cannot queue a second one while one is
		/// running.
		/// </summary>
		static readonly object purchaseTag = new object();

		readonly Action onConfirm;
		readonly City boatFromCity;
		readonly City playingInCity;

		public SkipBoat(City boatFromCity, City playingInCity, Action onConfirm) : base("Shell/ResCargoSkipBoat", "Show", Layer.Dialog)
		{
			this.boatFromCity = boatFromCity;
			this.playingInCity = playingInCity;
			this.onConfirm = onConfirm;

			Root.PropagateTextOverflowMode(TextOverflowMode.Ellipsis);
			UpdateCoins();

			CityData cityData = The.Progress.GetCityData(boatFromCity);
			Root["FromValue"].Text = boatFromCity.GetLocalizationName();
			Root["ToValue"].Text = ((City)cityData.BoatSentDestination).GetLocalizationName();

			Root["ResAmount"].Text = cityData.BoatSentResourceAmount.Localize();
			switch (cityData.BoatSentResourceType)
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

			Root.Updating += Update;
			Root["BtnCancel"].Clicked = Close;
			Root["BtnOk"].Clicked = () =>
			{
				// The price is read when OK is pressed, not taken from the label.
				if (!Root.Tasks.AnyTagged(purchaseTag))
					Root.Tasks.Add(PurchaseTask(boatFromCity.BoatSkipPrice()), purchaseTag);
			};

			TrySetupAdButton();

			Root["Price"].Text = $"<coins> </coins>{boatFromCity.BoatSkipPrice().Localize()}";
		}

		private void TrySetupAdButton()
		{
			// The ad button is set up, and the proposal is tracked, only if an ad is ready.
			if (The.AdvertisementManager.IsAdvertisementReady(Advertisement.AdvertisementLocation.ResourceShipping))
			{
				Root["Win"].RunAnimation("On", "AdBtn").Advance(default);
				Root["BtnMovie"].Clicked = () =>
				{
					Root.Tasks.Add(ShowAdsForResourceShipping());
				};

				The.AdvertisementManager.FireAdvertismentProposedDataTrackingEvent(Advertisement.AdvertisementLocation.ResourceShipping, null, boatFromCity);
			}
		}

		void Update(float delta)
		{
			CityData cityData = The.Progress.GetCityData(boatFromCity);
			// elapsedSeconds holds the full travel time and leftSeconds the time since departure;
			// with 600 and 150, the bar shows 0.25 and the ETA 450 seconds. After arrival, neither
			// is updated.
			int elapsedSeconds = boatFromCity.GetBoatTravelTimeTo((City)cityData.BoatSentDestination);
			int leftSeconds = (int)(TimeServer.GetTime() - cityData.BoatSentTimeStamp.Value).TotalSeconds;
			if (leftSeconds < elapsedSeconds)
			{
				Root["Progress"].SetProgressBar("Min", "Max", (float)leftSeconds / elapsedSeconds);
				Root["ETAValue"].Text = Toolbox.GetFormattedTime(elapsedSeconds - leftSeconds, true, false);
			}
		}

		private void UpdateCoins()
		{
			Root["OurCoins"].Text = The.Progress.Gold.Localize();
		}

		IEnumerator<object> PurchaseTask(int price)
		{
			// A task retried from the shop callback may run after the dialog closed, so it stops
			// here.
			if (IsClosed)
				yield break;

			if (The.Progress.Gold >= price)
			{
				The.Progress.Gold -= price;
				onConfirm.SafeInvoke();
				DataTracking.FireEventSpendGold(price,"skip_boat");
				EconomyTracker.NewEvent("skip_boat", EconomyTracker.EconomyEventType.CustomEvent, new Resources(){ Gold = -price }, playingInCity, The.Progress);
				Close();
			}
			else
			{
				// The world is locked while the not-enough animation plays, and the coins shop
				// opens once it is ready.
				using (new LockingFrame(The.World, "PurchaseTask"))
				{
					yield return Root.RunAnimation("NotEnoughAni", "NotEnoughAni");
				}
				ShopBuilder.CheckIfReadyAndContinue(() =>
				{
					CompactShopBuilder.ShowCoinsOrDefault(playingInCity, price, (sender, auto) =>
					{
						UpdateCoins();
						// Only an automatic shop exit with enough gold retries the purchase, under
						// the same tag.
						if (auto && The.Progress.Gold >= price)
							Root.Tasks.Add(PurchaseTask(price), purchaseTag);
					}, "skip_boat");
				});
			}
		}

		IEnumerator<object> ShowAdsForResourceShipping()
		{
			var result = new TaskResult<Advertisement.AdvertisementPendingResult>();
			yield return The.AdvertisementManager.ShowAdvertisementTask(result, Advertisement.AdvertisementLocation.ResourceShipping, false, new DataTracking.LocationStats(playingInCity));
			
			// Only a rewarded view skips the boat, at no gold cost; otherwise the dialog stays
			// open.
			if (result.Value.Rewarded)
			{
				DataTracking.FireEvent("app", "ads", "rewarded_video_resource_shipping", "watch", 1, new DataTracking.StatGroup[]
				{
					new DataTracking.StandardStats(),
					new DataTracking.UserStats(),
					new DataTracking.BalanceStats(playingInCity),
					new DataTracking.FlagStats(),
					new DataTracking.ABTestStats(),
					new DataTracking.EventStats(Array.Empty<Event>())
				});
				onConfirm?.Invoke();
				Close();
			}
		}
	}
}
