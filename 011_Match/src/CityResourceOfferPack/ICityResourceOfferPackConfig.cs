/*
 * Settings for city resource offer packs: enable switches, resource-lack thresholds as a percent
 * and as an absolute amount, cooldown and offer duration, gold price bounds and impact, IAP price
 * data, and availability for each OfferType.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using Yuzu;

namespace Match.CityResourceOfferPack
{
	public interface ICityResourceOfferPackConfig
	{
		/// <summary>
		/// Only the three enable switches have setters. Every other setting is read-only through
		/// this interface.
		/// </summary>
		bool IsEnabled { get; set; }
		bool IsEnabledInEventCities { get; set; }
		bool IsEnabledInReskinnableCities { get; set; }
		float MinimalResourceLackPercent { get; }
		int MinimalResourceLack { get; }
		TimeSpan Cooldown { get; }
		TimeSpan OfferDuration { get; }
		int MinGoldPrice { get; }
		int MaxGoldPrice { get; }
		string IAPPriceThreshold { get; }
		List<IntRange> IAPPriceMap { get; }
		int LocalGoldImpact { get; }
		IntRange GoldLackBounds { get; }
		Dictionary<OfferType, bool> OfferTypesAvailability { get; }
	}
}
