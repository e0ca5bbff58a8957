/*
 * Cheat-menu config that turns the event on and opens it for 180 days from creation, while taking
 * every other value from the code defaults of a private ConversionOffersEventConfig.
 */
using System;
using Lime;

namespace Match.Events
{
	/// <summary>
	/// Test config that do not affect the actual server configuration
	/// </summary>
	public class TestConversionOfferEventConfig : IConversionOffersEventConfig
	{
		/// <summary>
		/// Builds a fresh object on every access, so each cheat switch gets an unlock range that
		/// starts at that moment.
		/// </summary>
		public static TestConversionOfferEventConfig Instance => new TestConversionOfferEventConfig();

		private readonly ConversionOffersEventConfig config = new ConversionOffersEventConfig();

		public bool Enabled => true;

		public ConversionOfferLaunchPhase LaunchPhase => ConversionOfferLaunchPhase.Limited;

		public UnlockRange UnlockRange { get; }

		public int MinLevelsComplete => config.MinLevelsComplete;
		public TimeSpan MinTimeForBadgeBlinking => config.MinTimeForBadgeBlinking;
		public TimeSpan FeatureScreenPopupInterval => config.FeatureScreenPopupInterval;
		public TimeSpan ExpirationThreshold => config.ExpirationThreshold;

		public ConversionOffersSetConfig PrimarySetConfig => config.PrimarySetConfig;

		public ConversionOffersSetConfig SecondarySetConfig => config.SecondarySetConfig;

		public ConversionOffersSetConfig ReconversionSetConfig => config.ReconversionSetConfig;

		public TestConversionOfferEventConfig()
		{
			// Begins at server time and ends 180 days after the local clock's current time.
			UnlockRange = new UnlockRange()
			{
				Begin = TimeServer.GetTime(),
				End = System.DateTime.Now + System.TimeSpan.FromDays(180),
			};
		}
	}
}
