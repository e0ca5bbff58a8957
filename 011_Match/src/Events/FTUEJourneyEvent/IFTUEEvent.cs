/*
 * Declares checks for whether an event has ended and whether it could still activate later.
 */
namespace Match.Events.FTUEJourneyEvent
{
	public interface IFTUEEvent
	{
		bool IsFutureActivationPossible();
		bool IsEnded();
	}
}
