/*
 * The secondary offer set, configured by SecondarySetConfig. Activation depends only on the
 * player's segment being in the config's target list; progress is ignored.
 */
using Match.ScreensAndDialogs;

namespace Match.Events
{
	using static PlayerSegmentator;
	
	public class SecondaryConversionOffersSetModel : ConversionOffersSetModel
	{
		protected override ConversionOffersSetConfig Config => @event.Config.SecondarySetConfig;
		
		public SecondaryConversionOffersSetModel(ConversionOffersEvent @event) : base(@event, ConversionOfferSetType.Secondary)
		{
		}
		
		public override bool CanActivate(ConversionOffersSetConfig config, ConversionOffersProgress progress, PlayerType internalPlayerType)
		{
			return config.TargetPlayers.Contains(internalPlayerType);
		}
	}
}
