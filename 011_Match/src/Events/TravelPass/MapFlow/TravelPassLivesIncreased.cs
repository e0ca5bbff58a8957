/*
 * Plays the lives-increase attraction animation for the configured extra lives, with the world
 * locked. It runs while the event still grants extra lives and the animation flag is set. ShowOnce
 * is false, so it replays whenever the flag is set again.
 */
using System.Collections.Generic;
using Match.ScreensAndDialogs;

namespace Match.Events.TravelPass.MapFlow;

public class TravelPassLivesIncreased<T> : MapFlowEvent<T> where T : IMapInternals
{
	public override bool ShowOnce => false;

	private TravelPassEvent @event => The.EventManager.TravelPass;

	public override IEnumerator<object> PlayEventTask(T map)
	{
		using (new LockingFrame(The.World, nameof(PlayEventTask)))
		{
			yield return map.LivesComponent.LivesIncreasedAttractionAnimationTask(@event.Config.ExtraLives);
			// Cleared inside the locked block after the animation, so ShouldShow turns false for
			// later checks.
			@event.ShouldShowLivesAttractionAnimation = false;
		}
	}

	public override bool ShouldShow(T map)
	{
		return @event.ShouldIncreaseLives() && @event.ShouldShowLivesAttractionAnimation;
	}
}
