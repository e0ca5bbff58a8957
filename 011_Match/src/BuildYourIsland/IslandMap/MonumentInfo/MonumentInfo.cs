/*
 * Widget helpers and button events for the monument info screen. BonusClaimGroup and
 * TicketCounterGroup each wrap a root with a show/hide animation that starts hidden, plus an
 * IntroTickets animation aimed at a named target child. TicketCounterGroup also drives an animated
 * number through ScoreUpdater and records the target in CurrentValue. Its Set overloads return a
 * predicate that waits until the updater stops playing.
 */
using Lime;
using Match.BuildYourIsland.Animations;
using Match.BuildYourIsland.IslandMap.Interface;
using Match.BuildYourIsland.StarterPack;
using Match.BuildYourIsland.TicketMania;
using TravelMatch.Types.Components;

namespace Match.BuildYourIsland.IslandMap.MonumentInfo
{
	public class BonusClaimGroup
	{
		public Widget Root { get; }

		public ShowHide ShowHideAni { get; }
		public Interface.TicketCounter.IntroTickets FlyBonusAni { get; }

		public Widget ResourceFlyTarget => Root["SplineTarget"];

		public BonusClaimGroup(Widget root)
		{
			Root = root;
			ShowHideAni = new ShowHide(root);
			FlyBonusAni = new Interface.TicketCounter.IntroTickets(root, ResourceFlyTarget);

			ShowHideAni.Hide(true);
		}
	}

	public class TicketCounterGroup
	{
		public Widget Root { get; }
		public ShowHide ShowHideAni { get; }
		public Interface.TicketCounter.IntroTickets FlyTicketsAni { get; }
		public int CurrentValue { get; private set; }
		public Widget ResourceFlyTarget => Root["ResourceFlyTarget"];

		ScoreUpdater scoreUpdater;

		public TicketCounterGroup(Widget root)
		{
			Root = root;
			ShowHideAni = new ShowHide(root);
			FlyTicketsAni = new Interface.TicketCounter.IntroTickets(root, ResourceFlyTarget);

			// digitCount is 9 only in portrait orientation and null otherwise. The same choice is
			// made when the score ticks and when the orientation changes.
			var portraitDigitsCount = 9;
			var counterComponent = root["TicketCounterContent"].Components.Get<CounterComponent>();
			scoreUpdater = new ScoreUpdater(counterComponent.CounterTextWidget.GetNode(counterComponent.Owner), 0,
				(v) => counterComponent.SetCount(v, digitCount: The.Application.IsPortraitOrientation ? portraitDigitsCount : null));
			// After an orientation switch, the text already shown is applied again with the new
			// digitCount, so it is reformatted without changing the value.
			counterComponent.Owner.Components.Get<OrientationComponent>().OrientationApplied += () =>
				counterComponent.SetCustomText(counterComponent.CounterTextWidget.GetNode(counterComponent.Owner).Text,
					digitCount: The.Application.IsPortraitOrientation ? portraitDigitsCount : null);

			ShowHideAni.Hide(true);
		}

		public WaitPredicate Set(int amount, float duration)
		{
			// CurrentValue holds the target immediately, even while the display is still animating
			// toward it.
			CurrentValue = amount;

			// This overload always animates (instant is false) over the given duration.
			scoreUpdater.Set(amount, false, duration);
			return WaitScoreUpdater();
		}

		public WaitPredicate Set(int amount, bool instant = false)
		{
			CurrentValue = amount;
			scoreUpdater.Set(amount, instant);
			return WaitScoreUpdater();
		}

		private WaitPredicate WaitScoreUpdater()
		{
			return Task.WaitWhile(() => scoreUpdater.Playing);
		}
	}

	public class ExitClicked : BasicEventInstanced<ExitClicked>, IClaimInterruptor { }
	public class ReskinClicked : BasicEventInstanced<ReskinClicked>, IClaimInterruptor { }
	public class SummaryClicked : BasicEventInstanced<SummaryClicked>, IClaimInterruptor { }
	public class InfoClicked : BasicEventInstanced<InfoClicked> { }
	public class ClaimClicked : BasicEventInstanced<ClaimClicked> { }
	public class OddsClicked : BasicEventInstanced<OddsClicked> { }
	public class ChargeClicked : BasicEventInstanced<ChargeClicked> { }
}
