/*
 * Drives the intro tickets state animation. Show writes the gift ticket count and plays Show, and
 * Reset and WaitCounter play their named states. Fly plays Fly and also returns a wait for the
 * StartCounterHere marker together with that marker's duration. The constructor aims the group's
 * spline homing at the resource fly target.
 */
using TravelMatch.Types.Components;
using Match.BuildYourIsland.Animations;
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.TicketCounter
{
	public class IntroTickets : BasicAnimation
	{
		private IText giftTicketsText;

		public IntroTickets(Widget root, Widget resourceFlyTarget) : base(root.Animations.Find("IntroTicketsState"))
		{
			// The animation was already taken from the outer root; reassigning the parameter only
			// narrows the lookups below to IntroTicketsGroup.
			root = root["IntroTicketsGroup"];
			giftTicketsText = (IText)(Widget)root["GiftTicketsCount"];
			root["SplineResource/Spline"].Components.GetOrAdd<SplineHomingComponent>().Target = resourceFlyTarget;
		}

		public void Reset()
		{
			animation.Run("Def");
		}

		public WaitPredicate Show(int amount)
		{
			giftTicketsText.Text = amount.Localize("N0");
			animation.Run("Show");
			return Task.WaitForAnimation(animation);
		}

		public WaitPredicate Fly(out WaitPredicate counterAwaiter, out float counterDuration)
		{
			animation.Run("Fly");
			counterAwaiter = WaitCounterStart(out counterDuration);
			return Task.WaitForAnimation(animation);
		}

		public WaitPredicate WaitCounter()
		{
			animation.Run("WaitCounter");
			return Task.WaitForAnimation(animation);
		}

		private WaitPredicate WaitCounterStart(out float duration)
		{
			string counterMarker = "StartCounterHere";
			// The duration comes from CalcDurationForMarker on the same animation that the
			// returned wait watches.
			duration = (float)animation.CalcDurationForMarker(counterMarker);
			return Toolbox.WaitMarkerPass(animation, counterMarker);
		}
	}
}
