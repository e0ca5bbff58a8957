/*
 * Plays the final crossfade and lets a coroutine resume at its "CrossfadeStart" marker instead of
 * at the animation's end.
 */
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog
{
	public class FinalCrossfadeAnimation : BasicAnimation
	{
		public FinalCrossfadeAnimation(Widget root)
			: base(root.Animations.Find("FinalCrossfade"))
		{
		}

		public IEnumerator<object> Show()
		{
			animation.Run("CrossfadeShow");
			return TaskExtensions.WaitUntilMarker(animation, "CrossfadeStart");
		}
	}
}
