/*
 * Reports a TicketManiaPromoDialog state and is notified when that dialog closes, receiving the
 * ctaClicked flag.
 */
namespace Match.BuildYourIsland.TicketMania
{
	public interface IIslandBadgeHandler
	{
		TicketManiaPromoDialog.State PromoState { get; }
		void OnPromoDialogClosed(bool ctaClicked);
	}
}
