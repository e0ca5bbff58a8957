/*
 * Plays the final-card sequence for one of three competitions, each with its own named animation
 * on the root widget. Callers show the card, show and hide a tap-to-continue prompt, then hide the
 * card, each time passing the same one-based play group number.
 */
using System;
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog
{
	public class CompetitionFinalAnimation
	{
		readonly Animation[] animations;

		public CompetitionFinalAnimation(Widget root)
		{
			animations = new Animation[]
			{
				root.Animations.Find("Competition1FinalAnimation"),
				root.Animations.Find("Competition2FinalAnimation"),
				root.Animations.Find("Competition3FinalAnimation")
			};
		}

		public WaitPredicate Show(int playGroupNumber, Action animatePlayGroup = null)
		{
			// The number is one-based: 1 to 3 map to the three animations, and any other value
			// throws an index exception.
			var anim = animations[playGroupNumber - 1];
			var animatePlayGroupMarker = anim.Markers["AnimatePlayGroup"];
			// The variable is declared before the lambda so the lambda can unsubscribe itself,
			// which makes the callback fire once per Show call instead of piling up across calls.
			Action customAction = null;
			customAction = () =>
			{
				animatePlayGroup?.Invoke();
				animatePlayGroupMarker.CustomAction -= customAction;
			};
			animatePlayGroupMarker.CustomAction += customAction;
			anim.Run("ShowFinalCard");
			return anim.WaitForAnimation();
		}

		public WaitPredicate ShowTapToContinue(int playGroupNumber)
		{
			var anim = animations[playGroupNumber - 1];
			anim.Run("ShowTapToContinue");
			return anim.WaitForAnimation();
		}

		public WaitPredicate HideTapToContinue(int playGroupNumber)
		{
			var anim = animations[playGroupNumber - 1];
			anim.Run("HideTapToContinue");
			return anim.WaitForAnimation();
		}

		public WaitPredicate Hide(int playGroupNumber)
		{
			var anim = animations[playGroupNumber - 1];
			anim.Run("HideFinalCard");
			return anim.WaitForAnimation();
		}
	}
}
