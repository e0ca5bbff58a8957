/*
 * Conversion offer event settings: enable switch, launch phase, unlock range, minimum completed
 * levels, three TimeSpan timing values, and a ConversionOffersSetConfig for each of the primary,
 * secondary and reconversion sets. All members are read-only.
 */
using System;
using ProtoBuf;
using Yuzu;

namespace Match.Events
{
	public interface IConversionOffersEventConfig
	{
		bool Enabled { get; }
		ConversionOfferLaunchPhase LaunchPhase { get; }
		UnlockRange UnlockRange { get; }
		int MinLevelsComplete { get; }
		TimeSpan MinTimeForBadgeBlinking { get; }
		TimeSpan FeatureScreenPopupInterval { get; }
		TimeSpan ExpirationThreshold { get; }
		ConversionOffersSetConfig PrimarySetConfig { get; }
		ConversionOffersSetConfig SecondarySetConfig { get; }
		ConversionOffersSetConfig ReconversionSetConfig { get; }
	}
}
