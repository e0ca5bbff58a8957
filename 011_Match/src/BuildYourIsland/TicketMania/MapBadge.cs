using System.Linq;

namespace Match.BuildYourIsland.TicketMania;

public class MapBadge : Badge
{
	public bool NeedShowTutorialOnPromo;

	public MapBadge(TicketMania @event)
		: base(@event, manualControl: false)
	{
		base.Clicked = delegate
		{
			// The tutorial flag is read and cleared before opening so it is shown once at most.
			bool needTutorial = NeedShowTutorialOnPromo;
			NeedShowTutorialOnPromo = false;
			// Without a visible dialog acting as island badge handler the click does nothing.
			if (Dialog.VisibleDialogs.OfType<IIslandBadgeHandler>().FirstOrDefault() is IIslandBadgeHandler handler)
			{
				TicketManiaPromoDialog promo = new TicketManiaPromoDialog(@event, handler.PromoState, true, needTutorial);
				promo.Closed += delegate
				{
					handler.OnPromoDialogClosed(promo.IsCTAClicked);
				};
			}
		};
	}
}
