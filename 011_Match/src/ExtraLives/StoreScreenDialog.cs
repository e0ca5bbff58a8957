/*
 * Buy-packs dialog loaded from the event's StoreScreen scene, with no behavior beyond the base
 * dialog.
 */
using Lime;
using Match.LifeLifterDeal;
using ProtoBuf;
using RainbowDash;

namespace Match.ExtraLives
{
	public class StoreScreenDialog : BasicBuyPacksDialog
	{
		public StoreScreenDialog
		(
			ExtraLives @event,
			City? city = null,
			bool loadOnConstruct = true
		) : base(@event, @event.GetFolderPath() + "/StoreScreen", city, loadOnConstruct)
		{ }
	}
}
