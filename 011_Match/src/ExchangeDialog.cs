/*
 * Static helpers for the resource exchange: they build gold sell offers and green-gem offers,
 * decide when offers may be regenerated, and read or change a city's tech, science and art
 * resources. A per-city cache holds the first tier-0 level where each resource appears, and
 * InvalidateResourceUnlockCache empties it so the next lookup recomputes. GenerateOffers spreads a
 * random coin total over the offers, and RefillOffers puts a fresh batch in front of the kept
 * start of the current list.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using Lime;

namespace Match
{
	public static class ExchangeDialog
	{
		static Dictionary<City, ResourceUnlockLevels> resourceUnlockCache = new Dictionary<City, ResourceUnlockLevels>();


		public static void InvalidateResourceUnlockCache()
		{
			lock (resourceUnlockCache) {
				resourceUnlockCache.Clear();
			}
		}

		public static ResourceUnlockLevels GetResourceUnlockLevels(City city)
		{
			ResourceUnlockLevels result;
			lock (resourceUnlockCache) {
				if (resourceUnlockCache.TryGetValue(city, out result)) {
					return result;
				}
			}

			result = new ResourceUnlockLevels();
			var levelsGroup = LevelsGroup.GetOrAddFromCache(city);
			// 99999 stands for "not found"; a resource that no tier-0 level has keeps this value.
			result.FirstTechLevel = 99999;
			result.FirstSciLevel = 99999;
			result.FirstArtLevel = 99999;
			if (levelsGroup.tier.Length > 0 && levelsGroup.tier[0] != null) {
				for (int level = 0; level < levelsGroup.tier[0].Count; level++) {
					var levelInfo = levelsGroup.tier[0][level];
					if (level < result.FirstTechLevel && levelInfo.HasTechResource) {
						result.FirstTechLevel = level;
					}
					if (level < result.FirstSciLevel && levelInfo.HasScienceResource) {
						result.FirstSciLevel = level;
					}
					if (level < result.FirstArtLevel && levelInfo.HasArtResource) {
						result.FirstArtLevel = level;
					}
					// Levels are scanned in ascending order, so each first hit is already the
					// minimum; with tech at 2, science at 0 and art at 5, the scan stops at level
					// 5.
					if (result.FirstTechLevel < 99999 && result.FirstSciLevel < 99999 && result.FirstArtLevel < 99999) {
						break;
					}
				}
			}

			lock (resourceUnlockCache) {
				resourceUnlockCache.Add(city, result);
			}
			return result;
		}

		public static bool CanGenerateOffers
		{
			get
			{
				var now = TimeServer.GetTime(fromCacheWhenDelayed: false);
				// Offers may be regenerated once more than a day has passed since the stored
				// timestamp.
				if ((now - The.Progress.SellOffers.GeneratedTimeStamp).TotalDays > 1) {
					return true;
				}
				if (The.Progress.KnownTimeShifter) {
					// When progress has flagged a clock shift, a stored timestamp more than three
					// days ahead of now also allows regeneration.
					return (The.Progress.SellOffers.GeneratedTimeStamp - now).TotalDays > 3;
				}
				return false;
			}
		}

		public static GreenGemExchangeOffer GenerateGemOffer(bool techInResGemOffers, bool sciInResGemOffers, bool artInResGemOffers, int rateMultiplier)
		{
			int coins = Mathf.RandomInt(The.Config.GreenGemOfferMinCoins, The.Config.GreenGemOfferMaxCoins);
			float percentTech = techInResGemOffers ? Mathf.RandomFloat(0.1f, 1f) : 0;
			float percentSci = sciInResGemOffers ? Mathf.RandomFloat(0.1f, 1f) : 0;
			float percentArt = artInResGemOffers ? Mathf.RandomFloat(0.1f, 1f) : 0;
			// Each enabled resource gets a random weight from 0.1 to 1, and its share of the coins
			// is its weight over the sum. For example, tech and art both at 0.5 with 1000 coins
			// give 500 coins each, which are divided by ExchangeTransactionCoins, scaled by the
			// buy rate times rateMultiplier, truncated and rounded to 10.
			var percentSum = percentTech + percentSci + percentArt;

			GreenGemExchangeOffer offer = new GreenGemExchangeOffer()
			{
				GeneratedTimeStamp = TimeServer.GetTime(fromCacheWhenDelayed: false),
				CostTech = ((int)(percentTech / percentSum * coins / The.Config.ExchangeTransactionCoins * (The.Config.ExchangeTechBuyRate * rateMultiplier))).RoundTo(10),
				CostScience = ((int)(percentSci / percentSum * coins / The.Config.ExchangeTransactionCoins * (The.Config.ExchangeScienceBuyRate * rateMultiplier))).RoundTo(10),
				CostArt = ((int)(percentArt / percentSum * coins / The.Config.ExchangeTransactionCoins * (The.Config.ExchangeArtBuyRate * rateMultiplier))).RoundTo(10)
			};
			return offer;
		}

		public static ResourceExchangeSellOffers RefillOffers(ResourceExchangeSellOffers currentOffers)
		{
			// The new batch comes first, then up to Min current offers are appended. With Max 6,
			// Min 3 and five current offers, that is three new offers followed by current offers 0
			// to 2.
			var newOffers = GenerateOffers(The.Config.ExchangeSellOffersCountMax - The.Config.ExchangeSellOffersCountMin);
			for (int i = 0; i < currentOffers.Offers.Count && i < The.Config.ExchangeSellOffersCountMin; i++) {
				newOffers.Offers.Add(currentOffers.Offers[i]);
			}
			return newOffers;
		}

		public static ResourceExchangeSellOffers GenerateOffers(int? count = null, int? seed = null)
		{
			var random = !seed.HasValue ? Mathf.RandomGenerator : new Random(seed.Value);
			int offersCount = 0;
			// With no explicit count, the upgrade flag picks between the configured max and min
			// offer counts.
			if (count == null) {
				if (The.Progress.UpgradeSellOffersCount) {
					offersCount = The.Config.ExchangeSellOffersCountMax;
				} else {
					offersCount = The.Config.ExchangeSellOffersCountMin;
				}
			} else {
				offersCount = count.Value;
			}

			var maxCoinsLimit = The.Progress.UpgradeSellOffersCount ? The.Config.OfferTotalCoinLimitMaxUpgrade : The.Config.OfferTotalCoinLimitMax;
			var minCoinsLimit = The.Config.OfferTotalCoinLimitMin;

			ResourceExchangeSellOffers sellOffers = new ResourceExchangeSellOffers() {
				GeneratedTimeStamp = TimeServer.GetTime(fromCacheWhenDelayed: false),
				Offers = new List<ResourceExchangeSellOffer>(offersCount)
			};

			int requestedMinCoins = The.Config.OfferMinCoins * offersCount;
			int requestedMaxCoins = The.Config.OfferMaxCoins * offersCount;
			if (requestedMinCoins > maxCoinsLimit) {
				Logger.Error($"Requested offer minimal amount of coins {The.Config.OfferMinCoins}*{offersCount} exceeding total max coins {maxCoinsLimit}, results will be wrong");
			} else if (requestedMaxCoins < minCoinsLimit) {
				Logger.Error($"Requested offer maximum amount of coins {The.Config.OfferMaxCoins}*{offersCount} not enough to reach minimum {minCoinsLimit}, results will be wrong");
			}
			// The total is drawn between the larger of the lower limit and the summed minimums and
			// the smaller of the upper limit and the summed maximums. The guaranteed minimums are
			// then taken off. With 100 to 300 per offer, 3 offers and limits of 500 to 800, the
			// total lies in 500 to 800 and the spare gold in 200 to 500.
			int coinsRemaining = Mathf.RandomInt(random, minCoinsLimit.Max(requestedMinCoins), maxCoinsLimit.Min(requestedMaxCoins)) - requestedMinCoins;
			for (int i = 0; i < offersCount; i++) {
				// The extra is capped by both the spare gold and the per-offer spread, so no offer
				// goes past OfferMaxCoins here.
				int additionalGold = Mathf.RandomInt(random, coinsRemaining.Min(The.Config.OfferMaxCoins - The.Config.OfferMinCoins));
				coinsRemaining -= additionalGold;
				ResourceExchangeSellOffer offer = new ResourceExchangeSellOffer() {
					OffersGold = The.Config.OfferMinCoins + additionalGold
				};
				// Art for 0, Science for 1, and Tech for any other value.
				switch (Mathf.RandomInt(random, 3)) {
				case 0:
					offer.ResourceType = Resource.Art;
					break;
				case 1:
					offer.ResourceType = Resource.Science;
					break;
				default:
					offer.ResourceType = Resource.Tech;
					break;
				}
				sellOffers.Offers.Add(offer);
			}

			// Distribute any remaining gold over the offers, up to MaxCoins per offer
			if (coinsRemaining > 0) {
				foreach (var offer in sellOffers.Offers) {
					// Leftover gold tops up offers in list order, each only up to OfferMaxCoins,
					// so the earlier offers fill first.
					int additional = (The.Config.OfferMaxCoins - offer.OffersGold).Min(coinsRemaining);
					coinsRemaining -= additional;
					offer.OffersGold += additional;
				}
			}

			return sellOffers;
		}

		public static bool HasEnoughResources(City city, Resource resource, int amount)
		{
			if (resource == Resource.Tech) {
				return The.Progress.GetCityData(city).TechResources >= amount;
			}
			if (resource == Resource.Science) {
				return The.Progress.GetCityData(city).ScienceResources >= amount;
			}
			// Any resource other than Tech or Science is treated as Art, here and in AddResources.
			return The.Progress.GetCityData(city).ArtResources >= amount;
		}

		public static void AddResources(City city, Resource resource, int amount)
		{
			if (resource == Resource.Tech) {
				The.Progress.GetCityData(city).TechResources += amount;
			} else if (resource == Resource.Science) {
				The.Progress.GetCityData(city).ScienceResources += amount;
			} else {
				The.Progress.GetCityData(city).ArtResources += amount;
			}
		}

		public class ResourceUnlockLevels
		{
			public int FirstTechLevel;
			public int FirstSciLevel;
			public int FirstArtLevel;
		}

		[ProtoContract]
		public enum Resource
		{
			[ProtoEnum]
			Art,
			[ProtoEnum]
			Tech,
			[ProtoEnum]
			Science
		}
	}
}
