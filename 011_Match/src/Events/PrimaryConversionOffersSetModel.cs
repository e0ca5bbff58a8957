/*
 * The primary offer set, configured by the event's PrimarySetConfig.
 */
using System.Linq;
using Match.ScreensAndDialogs;
using static Match.PlayerSegmentator;

namespace Match.Events
{
	public class PrimaryConversionOffersSetModel : ConversionOffersSetModel
	{
		protected override ConversionOffersSetConfig Config => @event.Config.PrimarySetConfig;
		
		public PrimaryConversionOffersSetModel(ConversionOffersEvent @event) : base(@event, ConversionOfferSetType.Primary)
		{
		}

		public override bool CanActivate(ConversionOffersSetConfig config, ConversionOffersProgress progress, PlayerType internalPlayerType)
		{
			// A player can activate it by being in a targeted segment, or when their last purchase
			// was a conversion offer from the secondary set. && binds tighter than ||, so both
			// purchase checks must hold together.
			return config.TargetPlayers.Contains(internalPlayerType) 
				|| @event.Economy.IsLastPurchaseIsConversionOffer() && @event.Economy.IsLastPurchasedOfferMatchType(ConversionOfferSetType.Secondary);
		}
	}
}
