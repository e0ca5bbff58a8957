/*
 * Odds dialog fed by a repurchase event's rewards. The event is stored before StartLoading because
 * loading reads Rewards through it.
 */
using System.Collections.Generic;
using static Match.Events.VIPAccount.SpinTheWheel.Slot;

namespace Match.Events.VIPAccount;

public class RepurchaseIAPOddsDialog : OddsDialog
{
	private readonly RepurchaseIAP.Event @event;

	protected override Dictionary<ItemRarity, ChestBonus[]> Rewards => @event.Rewards;

	public RepurchaseIAPOddsDialog(RepurchaseIAP.Event @event)
		: base(@event.RootEvent.GetFolderPath())
	{
		this.@event = @event;
		StartLoading();
	}
}
