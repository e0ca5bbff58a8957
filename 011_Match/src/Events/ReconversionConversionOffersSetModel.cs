/*
 * The reconversion offer set, configured by ReconversionSetConfig. Its CanActivate accepts any
 * player segment and any progress.
 */
using static Match.PlayerSegmentator;

namespace Match.Events
{
	public class ReconversionConversionOffersSetModel  : ConversionOffersSetModel
	{
		protected override ConversionOffersSetConfig Config => @event.Config.ReconversionSetConfig;
		
		public ReconversionConversionOffersSetModel(ConversionOffersEvent @event) : base(@event, ConversionOfferSetType.Reconversion)
		{
		}
		
		public override bool CanActivate(ConversionOffersSetConfig config, ConversionOffersProgress progress, PlayerType internalPlayerType)
		{
			return true;
		}
	}
}
