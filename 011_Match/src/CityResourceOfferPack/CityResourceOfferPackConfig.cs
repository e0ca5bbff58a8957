/*
 * Default tuning for the city resource offer as read by the config parser. It covers the enable
 * switches, the resource-lack thresholds and the offer timing. It also sets the gold price bounds,
 * which offer types may appear and the price bands for in-app offers.
 */
using System;
using System.Collections.Generic;
using Match.ConfigParser;

namespace Match.CityResourceOfferPack;

[ParseProperties]
public class CityResourceOfferPackConfig : ICityResourceOfferPackConfig
{
    public bool IsEnabled { get; set; }

    public bool IsEnabledInEventCities { get; set; }

    public bool IsEnabledInReskinnableCities { get; set; }
    
    public float MinimalResourceLackPercent { get; set; } = 0.2f;

    public int MinimalResourceLack { get; set; } = 100000;

    public TimeSpan Cooldown { get; set; } = TimeSpan.FromHours(8);

    public TimeSpan OfferDuration { get; set; } = TimeSpan.FromMinutes(15);

    public int MinGoldPrice { get; set; } = 100;

    public int MaxGoldPrice { get; set; } = 600;

    public string IAPPriceThreshold { get; set; } = "city_resource_offer_07";

    public int LocalGoldImpact { get; set; } = 100;

    public IntRange GoldLackBounds { get; set; } = new(1, 400);

    /// <summary>
    /// The fixed size of 2 matches the two offer types in the default.
    /// </summary>
    [FixedSizeCollection(2)]
    public Dictionary<OfferType, bool> OfferTypesAvailability { get; set; } = new()
    {
        {OfferType.IAP, true},
        {OfferType.Coins, true},
    };
    
    /// <summary>
    /// Ten bands that span 100..600, the same span as MinGoldPrice..MaxGoldPrice. Band i starts at
    /// 100 + 50·i, so band 3 is 250..299, and the last band ends at 600.
    /// </summary>
    [FixedSizeCollection(10)]
    public List<IntRange> IAPPriceMap { get; set; } = new()
    {
        new (100, 149),
        new (150, 199),
        new (200, 249),
        new (250, 299),
        new (300, 349),
        new (350, 399),
        new (400, 449),
        new (450, 499),
        new (500, 549),
        new (550, 600),
    };
}
