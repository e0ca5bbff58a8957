/*
 * Odds dialog fed by an IAP event's rewards. The event is stored before StartLoading because
 * loading reads Rewards through it.
 */
using System.Collections.Generic;
using static Match.Events.VIPAccount.SpinTheWheel.Slot;

namespace Match.Events.VIPAccount;

public class IAPOddsDialog : OddsDialog
{
	private readonly IAP.Event @event;

	protected override Dictionary<ItemRarity, ChestBonus[]> Rewards => @event.Rewards;

	public IAPOddsDialog(IAP.Event @event)
		: base(@event.RootEvent.GetFolderPath())
	{
		this.@event = @event;
		StartLoading();
	}
}
