/*
 * Parameterless event types for the seasonal special offer's purchase, exit, odds, expiry and
 * preview actions. Each derives from BasicEventInstanced over its own type and carries no data.
 */
using Lime;
using static Match.Popup;
using Match.RewardDialogs.New;

namespace Match.BuildYourIsland.SeasonalSpecialOffer
{
	public class PurchaseClicked : BasicEventInstanced<PurchaseClicked>
	{
		public PurchaseClicked() : base()
		{
		}
	}

	public class ExitClicked : BasicEventInstanced<ExitClicked>
	{
		public ExitClicked() : base()
		{
		}
	}

	public class OddsClicked : BasicEventInstanced<OddsClicked>
	{
		public OddsClicked() : base()
		{
		}
	}

	public class OfferExpired : BasicEventInstanced<OfferExpired>
	{
		public OfferExpired() : base()
		{
		}
	}
	
	public class PreviewClicked : BasicEventInstanced<PreviewClicked>
	{
		public PreviewClicked() : base()
		{
		}
	}
}
