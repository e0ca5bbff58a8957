using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Analytics;
using static Match.Analytics.StatisticsSchema.Data;
using Match.ScreensAndDialogs.Map;
using Match.ScreensAndDialogs.Map.Offers;
using RainbowDash;

namespace Match.CityResourceOfferPack
{
	public class CityResourceOfferPack : Event
	{
#if OVERLAY
		protected override void FillDebugOverlay(Action<string> writeLine)
		{
			void WriteConstraintFail(string baseMessage, string failReason, int? calculatedPrice = null)
			{
				writeLine.Invoke(baseMessage);
				if (calculatedPrice.HasValue)
				{
					writeLine.Invoke($"Calculated price: {calculatedPrice.Value}");
				}
				writeLine.Invoke($"Reason: {failReason}");
			}

			writeLine.Invoke($"Is Enabled: {IsEnabled()}");
			writeLine.Invoke($"Is Enabled In Event Cities: {Config.IsEnabledInEventCities}");
			writeLine.Invoke($"Is Enabled In Non-Flow Cities: {Config.IsEnabledInReskinnableCities}");
			var map = Dialog.VisibleDialogs.OfType<ScreensAndDialogs.Map.Map>().FirstOrDefault();
			if (map == null)
			{
				return;
			}

			if (!IsOfferApplicableToCity(map.City, out var failReason))
			{
				writeLine.Invoke("Can`t make offer in this city");
				writeLine.Invoke($"Reason: {failReason}");
				return;
			}

			var config = map.cityConfig;
			var data = map.cityData;

			var currentTime = TimeServer.GetTime();

			var currentKbIndex = data.KeyBuildings.FindIndex(isBuild => !isBuild);

			var kbPrice = config.KeyBuildings[currentKbIndex].Cost;
			var lack = Resources.CalcLack(data.Resources, kbPrice);
			lack.Gold = 0;
			var playerType = PlayerSegmentator.GetPlayerType(The.Progress);
			writeLine.Invoke($"Player Type: {playerType}");

			writeLine.Invoke($"Lack {FormatResources(lack)}");
			writeLine.Invoke(string.Empty);

			IEnumerable<(Map.ResourceLocation location, Resources usedResources)> usedLocations;
			Resources offerResources;
			int offerPrice;
			if (!TryMakeOfferInternal(map, lack, out usedLocations, out offerResources, out offerPrice,
				out failReason))
			{
				WriteConstraintFail("Can't make offer", failReason, offerPrice);
				return;
			}


			if (!CheckOfferConstraints(kbPrice, lack, offerResources, offerPrice, out failReason))
			{
				WriteConstraintFail("Can't make offer", failReason, offerPrice);
				return;
			}

			if (playerType.IsPayer())
			{
				if (!CheckOfferType(offerPrice, OfferType.IAP, out failReason))
				{
					WriteConstraintFail("Can't make IAP offer", failReason, offerPrice);
				}

				if (!CheckOfferType(offerPrice, OfferType.Coins, out failReason))
				{
					WriteConstraintFail("Can't make Coins offer", failReason, offerPrice);
				}
			}
			else
			{
				if (!CheckOfferType(offerPrice, OfferType.Coins, out failReason))
				{
					WriteConstraintFail("Can't make Coins offer", failReason, offerPrice);
				}

				if (!CheckOfferType(offerPrice, OfferType.IAP, out failReason))
				{
					WriteConstraintFail("Can't make IAP offer", failReason, offerPrice);
				}
			}

			if (TryGetOfferType(offerPrice, out var offerType))
			{
				writeLine.Invoke($"Generated Offer {offerPrice} {FormatResources(offerResources)} Offer type: {offerType}");
				if (Progress.PerCityProgress.TryGetValue(map.City.Id(), out var cityProgress))
				{
					if (!CheckCooldownConstraints(map.City, currentKbIndex, offerType, offerPrice, out failReason))
					{
						var cooldown = cityProgress.OfferGenerationAvailableTime.DateTime - currentTime;
						writeLine.Invoke("Can`t skip offer cooldown in this city");
						writeLine.Invoke($"Reason: {failReason}");
						writeLine.Invoke($"City cooldown: {cooldown}");
						return;
					}
				}
			}

			if (TryGetOffer(map.City.Id(), out var offer))
			{
				writeLine.Invoke($"Actual Offer {offer.Price} {FormatResources(offer.Resources)} End {offer.UnlockRange.End}");
			}

		}

		public override void AddCheatSection(RainbowDash.Menu menu)
		{
			void Callback()
			{
				Progress = new Progress();
			}

			void EnabledCallback()
			{
				Config.IsEnabled = !Config.IsEnabled;
			}

			void ReskinnableCityEnabled()
			{
				Config.IsEnabledInReskinnableCities = !Config.IsEnabledInReskinnableCities;
			}

			void EventCityEnabled()
			{
				Config.IsEnabledInEventCities = !Config.IsEnabledInEventCities;
			}

			Section section = menu.Section("CityResourceOfferPack");
			section.CheckBox("Enable", () => Config.IsEnabled, EnabledCallback);
			section.CheckBox("Enabled in nonflow cities", () => Config.IsEnabledInReskinnableCities, ReskinnableCityEnabled);
			section.CheckBox("Enable in event cities", () => Config.IsEnabledInEventCities, EventCityEnabled);
			section.Item("Reset progress", Callback);
			section.Item("Log used in offer locations", () =>
			{
				var map = Dialog.VisibleDialogs.OfType<ScreensAndDialogs.Map.Map>().FirstOrDefault();
				var config = map.cityConfig;
				var data = map.cityData;
				if (!IsOfferApplicableToCity(map.City, out var failReason))
				{
					Debug.Write("Can`t make offer in this city");
					Debug.Write($"Reason: {failReason}");
					return;
				}

				var currentKbIndex = data.KeyBuildings.FindIndex(isBuild => !isBuild);

				var kbPrice = config.KeyBuildings[currentKbIndex].Cost;
				var lack = Resources.CalcLack(data.Resources, kbPrice);
				lack.Gold = 0;

				var skippedLocations = new List<Map.ResourceLocation>();
				var usedLocations = GetResourceLocationsForLack(map, lack, Config.LocalGoldImpact,
					skippedLocations);

				Resources offerResources;
				int offerPrice;
				OfferType offerType;
				if (!TryMakeOfferInternal(map, lack, out var usedLocations2, out offerResources, out offerPrice, out failReason) || 
				    !CheckOfferConstraints(kbPrice, lack, offerResources, offerPrice, out failReason) ||
				    !TryGetOfferType(offerPrice, out offerType))
				{
					Debug.Write("Can't make offer");
					Debug.Write($"Calculated price: {offerPrice}");
					Debug.Write($"Reason: {failReason}");
				}
				else
				{
					Debug.Write($"Calculated price: {offerPrice}");
					Debug.Write($"Calculated type: {offerType}");
				}

				foreach (var (location, resources) in usedLocations)
				{
					Debug.Write(
						$"Use {location.FinalTag}({location.Id})-{FormatResources(resources)},    {FormatResources(location.Resources)}");
				}

				foreach (var location in skippedLocations)
				{
					Debug.Write($"Skip {location.FinalTag}({location.Id}), {FormatResources(location.Resources)}");
				}
			}, () => Dialog.VisibleDialogs.OfType<ScreensAndDialogs.Map.Map>().Any());
		}

		private string FormatResources(Resources r)
		{
			return $"G:{r.Gold} T:{r.Tech} S:{r.Science} A:{r.Art} G:{r.GreenGem}";
		}
#endif
		public Progress Progress
		{
			get => The.Progress.CityResourceOfferPackProgress;
			private set => The.Progress.CityResourceOfferPackProgress = value;
		}

		public ICityResourceOfferPackConfig Config => The.Config.CityResourceOfferPack;

		public override UnlockRange UnlockRange => new UnlockRange
		{
			Begin = DateTime.MinValue,
			End = DateTime.MaxValue,
		};

		public override string DataTrackingName  => "city_resource_offer";

		protected override string GetEventPath() => "CityResourceOfferPack";

		protected override void Disable()
		{
			// do nothing
		}

		protected override void UndoDisabling()
		{
			// do nothing
		}

		public override bool ShouldBeInEventStats()
		{
			return false;
		}

		public override void PopulateEventData(Analytics.StatisticsSchema.Data.EventData.Event data)
		{
			throw new NotImplementedException("Attempt to use CityResourceOfferPack DataTracking");
		}

		/// <summary>
		/// Generate offer stat name with iap short id if iap offer
		/// </summary>
		public string GetOfferStatsName(IOfferProgress offer)
		{
			if (offer.Type == OfferType.Coins)
			{
				return DataTrackingName;
			}
			return Purchases.GetShortId(Purchases.CityResourceOfferProductIds[offer.PurchaseIndex]);
		}

		public override TimeSpan GetTimeLeft()
		{
			return UnlockRange.End - TimeServer.GetTime();
		}

		public override bool IsActive()
		{
			return IsAssetsAvailable() && IsEnabled();
		}

		/// <summary>
		/// Return true if city offer active for given city
		/// </summary>
		public bool IsActive(string cityId)
		{
			return TryGetOffer(cityId, out _);
		}

		public override bool IsAssetsAvailable()
		{
			return DLCBundles.CityResourceOfferPack.Installed && DLCBundles.CityResourceOfferPack.Attached;
		}

		public override bool IsCompleted()
		{
			return false;
		}

		public override bool IsEnabled()
		{
			return Config.IsEnabled;
		}

		public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true)
		{
			return false;
		}

		public override IEnumerator<object> Init()
		{
			yield break;
		}

		/// <summary>
		/// Retrieves remaining time for the specified city
		/// </summary>
		public TimeSpan GetTimeLeft(string cityId)
		{
			if (!TryGetOffer(cityId, out var offer))
			{
				return TimeSpan.Zero;
			}
			return offer.UnlockRange.End - TimeServer.GetTime();
		}

		/// <summary>
		/// Retrieves an actual offer for the specified city
		/// </summary>
		public bool TryGetOffer(string cityId, out IOfferProgress offer)
		{
			offer = null;
			if (!IsActive())
			{
				return false;
			}
			if (!Progress.PerCityProgress.TryGetValue(cityId, out var cityProgress))
			{
				return false;
			}
			if (cityProgress.Offer == null)
			{
				return false;
			}
			if (cityProgress.Offer.UnlockRange.End <= TimeServer.GetTime())
			{
				return false;
			}

			offer = cityProgress.Offer;
			return true;
		}

		public bool TryMakeOffer(ScreensAndDialogs.Map.Map map, int kbIndex, out IOfferProgress offer)
		{
			offer = null;
			if (!IsActive())
			{
				return false;
			}

			if (!IsOfferApplicableToCity(map.City, out var failReason))
			{
				return false;
			}

			var currentTime = TimeServer.GetTime();

			Progress.GetOrAddCityProgress(map.City.Id());

			var kbPrice = map.cityConfig.KeyBuildings[kbIndex].Cost;
			var lack = Resources.CalcLack(map.cityData.Resources, kbPrice);
			lack.Gold = 0;

			IEnumerable<(Map.ResourceLocation location, Resources usedResources)> usedLocations;
			Resources offerResources;
			int offerPrice;
			if (!TryMakeOfferInternal(map, lack, out usedLocations, out offerResources, out offerPrice,
				out failReason))
			{
				return false;
			}

			if (!CheckOfferConstraints(kbPrice, lack, offerResources, offerPrice, out failReason))
			{
				return false;
			}

			if (!TryGetOfferType(offerPrice, out var offerType))
			{
				return false;
			}

			if (!CheckCooldownConstraints(map.City, kbIndex, offerType, offerPrice, out failReason))
			{
				return false;
			}

			offer = MakeOffer(map.City, offerResources, offerPrice, offerType, kbIndex);

			The.ApplicationData.SaveOnNextFrame();

			DataTracking.FireEvent(
				"meta",
				GetOfferStatsName(offer),
				string.Join(string.Empty, usedLocations.Select(r => LocationToDataTrackingString(r.location))),
				"show",
				offer.Price,
				new DataTracking.StandardStats(),
				new DataTracking.LocationStats(map.City),
				new DataTracking.UserStats(),
				new DataTracking.ABTestStats(),
				new DataTracking.BalanceStats(),
				new DataTracking.FlagStats()
			);
			return true;
		}

		/// <summary>
		/// Calculate lack until current kb and with activeOfferGoldImpact (config) generate random offer with restrictions (config)
		/// You can configure resources locations which we can use to fill the lack, and restricts offers for players.
		/// see config ICityResourceOfferPackConfig in RemoteConfig.cs
		/// </summary>
		public bool TryMakeOfferForCurrentKB(ScreensAndDialogs.Map.Map map)
		{
			if (!IsActive() || IsActive(map.City.Id()))
			{
				return false;
			}

			var kbIndex = map.cityData.KeyBuildings.FindIndex(isBuild => !isBuild);
			if (kbIndex < 0)
			{
				return false;
			}

			return TryMakeOffer(map, kbIndex, out _);
		}

		/// <summary>
		/// Make offer
		/// </summary>
		public IOfferProgress MakeOffer(City city, Resources offerResources, int offerPrice, OfferType offerType, int kbIndex)
		{
			var currentTime = TimeServer.GetTime();
			var progress = Progress.GetOrAddCityProgress(city.Id());
			progress.OfferGenerationAvailableTime = currentTime + Config.OfferDuration + Config.Cooldown;
			progress.LastOfferKB = kbIndex;
			progress.Introduced = false;
			progress.Offer = new OfferProgress
			{
				Resources = offerResources,
				Price = offerPrice,
				UnlockRange = new UnlockRange
				{
					Begin = currentTime,
					End = currentTime + Config.OfferDuration
				},
				GeneratedForKbIndex = kbIndex,
				Type = offerType,
				PurchaseIndex = GetOfferPurchaseIndex(offerType, offerPrice)
			};
			return progress.Offer;
		}

		/// <summary>
		/// Use this method to make purchase for offer.
		/// If spendGold - we will decrease players resources on offer price
		/// </summary>
		public void PurchaseOffer(City city, IOfferProgress offer, bool spendGold)
		{
			if (The.Progress.Gold < offer.Price & spendGold)
			{
				throw new InvalidOperationException();
			}
			city.Data(The.Progress).Resources += offer.Resources;
			if (spendGold)
			{
				The.Progress.Gold -= offer.Price;
			}
			var cityProgress = Progress.PerCityProgress[city.Id()];
			cityProgress.OfferGenerationAvailableTime = TimeServer.GetTime() + Config.Cooldown;
			cityProgress.Offer = null;

			var cityName = city;
			var offerType = GetOfferStatsName(offer);
			var goldMinus = spendGold ? offer.Price : 0;
			var greenGemPlus = offer.Resources.GreenGem;
			var acientPlusMinus = 0;
			var oilPlusMinus = 0;
			var coalPlusMinus = 0;
			var brickPlusMinus = 0;
			var woodPlusMinus = 0;
			var ironPlusMinus = 0;
			var ironOrePlusMinus = 0;
			var coinPlusMinus = 0;
			var artPlus = offer.Resources.Art;
			var techPlus = offer.Resources.Tech;
			var sciencePlus = offer.Resources.Science;
			var goldenTicketPlus = 0;
			var silverTicketPlus = 0;
			DataTracking.LocationStats locationStats = null;

			DataTracking.FireEventResourceTransaction(
				goldMinus,
				acientPlusMinus,
				oilPlusMinus,
				coalPlusMinus,
				brickPlusMinus,
				woodPlusMinus,
				ironPlusMinus,
				ironOrePlusMinus,
				coinPlusMinus,
				greenGemPlus,
				artPlus,
				techPlus,
				sciencePlus,
				goldenTicketPlus,
				silverTicketPlus,
				0,
				offerType,
				cityName,
				"",
				0,
				false,
				false,
				0,
				0,
				locationStats
			);
		}

		/// <summary>
		/// Check InAppConstraints and if we can make offer for given city
		/// </summary>
		private bool IsOfferApplicableToCity(City city, out string failReason)
		{
			failReason = string.Empty;
			if (city == City.First)
			{
				failReason = "Can`t make offer for Sydney because it is FTUE city";
				return false;
			}

			if (!city.IsInFlowOrEvent())
			{
				failReason = "Can`t make offer for non-flow or non-event city";
				return false;
			}

			if (city.IsEventCity() && !Config.IsEnabledInEventCities)
			{
				failReason = "Can`t make offer for Event city because config IsEnabledInEventCities is disabled";
				return false;
			}

			if (city.IsReskinnableCity() && city.IsUnlockedInProgress(The.Progress) && !Config.IsEnabledInReskinnableCities)
			{
				failReason = "Can`t make offer for Reskinnable city because config IsEnabledInReskinnableCities is disabled";
				return false;
			}

			var data = city.Data(The.Progress);
			var currentKbIndex = data.KeyBuildings.FindIndex(isBuild => !isBuild);
			if (currentKbIndex == -1)
			{
				failReason = "There are no uncompleted KB";
				return false;
			}

			if (!data.IsKeyBuildingOpened(currentKbIndex, city))
			{
				failReason = "Current KB is not open";
				return false;
			}

			//Current KB dialog was shown. if it is less, it can cause a problem with offers to the player,
			//who didnt see current KB
			if (!Progress.GetOrAddCityProgress(city.Id()).CurrentKBDialogShown)
			{
				failReason = "Current KB dialog was not opened any time";
				return false;
			}

			return true;
		}

		private bool TryGetBestLocation(IEnumerable<Map.ResourceLocation> locations, Resources lack, out Map.ResourceLocation? location)
		{
			var bestDistance = lack;

			location = null;

			foreach (var loc in locations)
			{
				var currentDistance = Resources.CalcLack(loc.Resources, lack);

				if (currentDistance.Total >= bestDistance.Total)
					continue;

				bestDistance = currentDistance;
				location = loc;
			}

			return location != null;
		}

		private IEnumerable<(Map.ResourceLocation location, Resources usedResources)> GetResourceLocationsForLack(ScreensAndDialogs.Map.Map map, Resources lack, int localGoldImpact, List<Map.ResourceLocation> skippedLocations = null)
		{
			var cityConfig = map.cityConfig;
			var cityData = map.cityData;
			var locations = map.GetResourceLocations().ToList();
			var goldAdjustedLack = lack * new Resources(1, 1, 1, 1, 0);
			while (locations.Any())
			{
				if (TryGetBestLocation(locations, goldAdjustedLack, out var bestLocation))
				{
					goldAdjustedLack = Resources.CalcLack(bestLocation.Value.Resources, goldAdjustedLack);
					locations.Remove(bestLocation.Value);

					var usedLocationGoldPrice = Resources.GoldUnit * localGoldImpact;
					if (bestLocation.Value.IsSO())
					{
						var resources = cityConfig.ExtraLevels[bestLocation.Value.SoIndex.Value].NeedResources;
						goldAdjustedLack += resources;
						yield return (bestLocation.Value, resources + usedLocationGoldPrice);
					}
					else if (bestLocation.Value.FinalTag == Map.ResourceLocationTag.Offer)
					{
						var lvl = bestLocation.Value.DataForStatistics.Level;
						var cs = map.offers.FirstOrDefault(o => o.Level == lvl) ??
								 cityConfig.Spots.First(o => o.Level == lvl);
						goldAdjustedLack += cs.RequiredResources;

						yield return (bestLocation.Value, cs.RequiredResources + usedLocationGoldPrice);
					}
					else
					{
						yield return (bestLocation.Value, usedLocationGoldPrice);
					}
				}
				else
				{
					skippedLocations?.AddRange(locations);
					yield break;
				}
			}
		}

		private bool TryGetOfferType(int offerPrice, out OfferType offerType)
		{
			if (PlayerSegmentator.GetPlayerType(The.Progress).IsPayer())
			{
				if (CheckOfferType(offerPrice, OfferType.IAP, out _))
				{
					offerType = OfferType.IAP;
					return true;
				}

				if (CheckOfferType(offerPrice, OfferType.Coins, out _))
				{
					offerType = OfferType.Coins;
					return true;
				}
			}
			else
			{
				if (CheckOfferType(offerPrice, OfferType.Coins, out _))
				{
					offerType = OfferType.Coins;
					return true;
				}

				if (CheckOfferType(offerPrice, OfferType.IAP, out _))
				{
					offerType = OfferType.IAP;
					return true;
				}
			}
			offerType = OfferType.Coins;
			return false;
		}
		
		private bool CheckOfferType(int offerPrice, OfferType offerType, out string failReason)
		{
			failReason = string.Empty;
			var iapProductId = Purchases.GetFullSKU(Config.IAPPriceThreshold);
			var iapProductIdIndex = Purchases.CityResourceOfferProductIds.IndexOf(iapProductId);
			var iapProductPriceBounds = Config.IAPPriceMap[iapProductIdIndex];
			var playerType = PlayerSegmentator.GetPlayerType(The.Progress);
			var lack = Math.Max(offerPrice - The.Progress.Gold, 0);
			if (!Config.OfferTypesAvailability[offerType])
			{
				failReason = $"Offer type {offerType} disabled in config";
				return false;
			}
			switch (offerType)
			{
				case OfferType.Coins:
					if (playerType.IsPayer() &&
					    offerPrice <= iapProductPriceBounds.RightBound)
					{
						failReason = $"CoinsOffer price {offerPrice} is less than max IAP price";
						return false;
					}
					if (!Config.GoldLackBounds.InRange(lack))
					{
						failReason = $"Amount of gold not enough to purchase {lack} is out of bounds {Config.GoldLackBounds}";
						return false;
					}
					return true;
				case OfferType.IAP:
					if (playerType.IsPayer() && offerPrice > iapProductPriceBounds.RightBound)
					{
						failReason = $"IAPOffer price {offerPrice} is more than max IAP price {iapProductPriceBounds.RightBound}";
						return false;
					}
					return true;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		private int GetOfferPurchaseIndex(OfferType offerType, int offerPrice)
		{
			if (offerType == OfferType.IAP)
			{
				var playerType = PlayerSegmentator.GetPlayerType(The.Progress);
				if (!playerType.IsPayer())
				{
					return 0;
				}
			}

			var purchaseIndex =
				Config.IAPPriceMap.FindIndex(range => range.InRange(offerPrice));
			if (purchaseIndex == -1)
			{
				purchaseIndex = 0;
				Crashlytics.RecordException(new ArgumentException($"Attempt to setup Resource Offer Coins with price {offerPrice}"));
			}

			return purchaseIndex;
		}

		private bool TryMakeOfferInternal(
			ScreensAndDialogs.Map.Map map, 
			Resources lack, 
			out IEnumerable<(Map.ResourceLocation location, Resources usedResources)> usedLocations,
			out Resources offerResources, 
			out int offerPrice, out string failReason)
		{
			failReason = string.Empty;
			offerResources = default;
			offerPrice = default;

			var localGoldImpact = Config.LocalGoldImpact;
			usedLocations = GetResourceLocationsForLack(map, lack, localGoldImpact);
			if (!usedLocations.Any())
			{
				failReason = $"There are no resource locations that we can use";
				return false;
			}

			var cityConfig = map.cityConfig;

			var mapRes = usedLocations
				.Select(kv => kv.location.Resources)
				.Aggregate(new Resources(), (l, r) => l + r);

			var usedRes = usedLocations
				.Select(kv => kv.usedResources)
				.Aggregate(new Resources(), (l, r) => l + r);

			var overUsedGold = usedRes.Gold;
			usedRes.Gold = 0;

			var needed = mapRes - usedRes;
			if (needed.EnumerateMembers().Any(m => m < 0))
			{
				failReason = $"Used locations cost more than offer provides resources";
				return false;
			}

			//Set the difference to what is needed to fit the remaining resources
			//Change resource here if needed
			needed.GreenGem = Mathf.Min(needed.GreenGem, lack.GreenGem);
		
			var additionalLack = Resources.CalcLack(needed, lack);
			if (additionalLack.Any())
			{
				failReason = $"Offer does not provide enough resources";
				return false;
			}

			if (!needed.Any())
			{
				failReason = $"Offer does not provide any resources";
				return false;
			}
			
			//set gold price
			offerPrice = overUsedGold;
			
			offerResources = needed;
			
			return true;
		}

		private bool CheckOfferConstraints(Resources kbPrice, Resources lack, Resources offerResources, int offerPrice, out string failReason)
		{
			if (offerResources.EnumerateMembers().All(r => r < Config.MinimalResourceLack))
			{
				failReason = $"Offer provide resources less than {Config.MinimalResourceLack}";
				return false;
			}

			if (kbPrice.EnumerateMembers()
				.Zip(lack.EnumerateMembers(), (k, l) => k == 0 ? 0 : (float)l / k)
				.All(lackPercent => lackPercent < Config.MinimalResourceLackPercent))
			{
				failReason = $"Offer provide resources in percentage less than {Config.MinimalResourceLackPercent}";
				return false;
			}

			if (offerPrice < Config.MinGoldPrice)
			{
				failReason = $"Offer price {offerPrice} is less than minimal price {Config.MinGoldPrice}";
				return false;
			}

			if (offerPrice > Config.MaxGoldPrice)
			{
				failReason = $"Offer price {offerPrice} is more than maximal price {Config.MaxGoldPrice}";
				return false;
			}

			failReason = string.Empty;
			return true;
		}

		private bool CheckCooldownConstraints(City city, int kbIndex, OfferType offerType, int offerPrice, out string failReason)
		{
			failReason = string.Empty;
			var currentTime = TimeServer.GetTime();
			var cityProgress = Progress.GetOrAddCityProgress(city.Id());
			//if cooldown time is passed
			if (cityProgress.OfferGenerationAvailableTime.DateTime <= currentTime)
			{
				return true;
			}
			//or kb was changed
			if (cityProgress.LastOfferKB != kbIndex)
			{
				return true;
			}
			//or player hasn't purchased previous offer
			if (cityProgress.Offer == null)
			{
				return true;
			}

			//last Offer is not equal to calculated Offer type
			if (cityProgress.Offer.Type != offerType)
			{
				failReason = $"Last Offer type {cityProgress.Offer.Type} is not equal to calculated offer type {offerType}";
				return false;
			}

			//or calculated purchase price is higher then last purchase price
			var calculatedPurchaseIndex = Config.IAPPriceMap.FindIndex(range => range.InRange(offerPrice));
			var lastPurchaseIndex = Config.IAPPriceMap.FindIndex(range => range.InRange(cityProgress.Offer.Price));
			if (lastPurchaseIndex <= calculatedPurchaseIndex)
			{
				failReason =  $"Last Offer purchase index {lastPurchaseIndex} is less than calculated purchase index {calculatedPurchaseIndex}";
				return false;
			}
			return true;
		}

		private string LocationToDataTrackingString(Map.ResourceLocation location)
		{
			switch (location.FinalTag)
			{
				case Map.ResourceLocationTag.Offer:
					return "o" + location.Id;
				case Map.ResourceLocationTag.Card:
					return "s" + location.Id;
				case Map.ResourceLocationTag.Box:
				case Map.ResourceLocationTag.CitizenGift:
					return "g" + location.Id;
				case Map.ResourceLocationTag.Bonus:
				case Map.ResourceLocationTag.Booster:
				case Map.ResourceLocationTag.BoosterGiftTag:
				default:
					return "h" + location.Id;
			}
		}
	}
}
