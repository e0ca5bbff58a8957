/*
 * Adapter that exposes the loaded ConversionOffersConfig from The.Config through
 * IConversionOffersEventConfig, reading it on every property access so a reloaded config is seen
 * without a new instance.
 */
using System;
using ProtoBuf;

namespace Match.Events
{
	public class DefaultConversionOfferEventConfig : IConversionOffersEventConfig
	{
		/// <summary>
		/// Single shared instance that the event starts with as its Config.
		/// </summary>
		public static DefaultConversionOfferEventConfig Instance = new DefaultConversionOfferEventConfig();
		
		public bool Enabled => The.Config.ConversionOffersConfig.Enabled;

		/// <summary>
		/// Fixed to Limited, so with this config the event builds its time-limited launch phase.
		/// </summary>
		public ConversionOfferLaunchPhase LaunchPhase => ConversionOfferLaunchPhase.Limited;

		public UnlockRange UnlockRange => The.Config.ConversionOffersConfig.UnlockRange;

		public int MinLevelsComplete => The.Config.ConversionOffersConfig.MinLevelsComplete;

		public TimeSpan MinTimeForBadgeBlinking => The.Config.ConversionOffersConfig.MinTimeForBadgeBlinking;
		public TimeSpan FeatureScreenPopupInterval => The.Config.ConversionOffersConfig.FeatureScreenPopupInterval;
		public TimeSpan ExpirationThreshold => The.Config.ConversionOffersConfig.ExpirationThreshold;

		public ConversionOffersSetConfig PrimarySetConfig => The.Config.ConversionOffersConfig.PrimarySetConfig;

		public ConversionOffersSetConfig SecondarySetConfig => The.Config.ConversionOffersConfig.SecondarySetConfig;

		public ConversionOffersSetConfig ReconversionSetConfig => The.Config.ConversionOffersConfig.ReconversionSetConfig;
	}
}
