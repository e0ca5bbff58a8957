/*
 * Odds dialog fed by a wheel event's rewards. The event is stored before StartLoading because
 * loading reads Rewards through it.
 */
using System.Collections.Generic;
using static Match.Events.VIPAccount.SpinTheWheel.Slot;

namespace Match.Events.VIPAccount;

public class SpinTheWheelOddsDialog : OddsDialog
{
	private readonly SpinTheWheel.Event @event;

	protected override Dictionary<ItemRarity, ChestBonus[]> Rewards => @event.Rewards;

	public SpinTheWheelOddsDialog(SpinTheWheel.Event @event)
		: base(@event.RootEvent.GetFolderPath())
	{
		this.@event = @event;
		StartLoading();
	}
}
