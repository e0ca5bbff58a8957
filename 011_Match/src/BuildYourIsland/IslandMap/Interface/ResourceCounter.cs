/*
 * Shows an animated resource count: CurrentValue holds the target number at once while a score
 * updater rolls the displayed digits toward it. Each Set or Substract returns a wait predicate
 * that stays pending while that roll is playing.
 */
using Yuzu;
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface
{
	public class ResourceCounter
	{
		ScoreUpdater scoreUpdater;
		TicketCounter.ResourceSubstract resourceSubstract;

		public Widget Root { private set; get; }
		/// <summary>
		/// Null here; a caller that needs show/hide must go through a subclass that overrides it,
		/// such as TicketCounterGroup.
		/// </summary>
		public virtual Animations.ShowHide ShowHideAni {
			get {
				return null;
            }
		}
		
		public SidePanel.NotEnoughTickets NotEnoughAni { get; private set; }
		public Animations.ShowHide PlusShowHideAni { get; private set; }
		public TicketCounter.ResourcesFly ResourcesFlyAni { get; private set; }
		public TicketCounter.IntroTickets IntroTicketsAni { get; private set; }

		public int CurrentValue { get; private set; }

		public Button Button { get; private set; }
		public Widget ResourceFlyTarget { get { return Root["ResourceFlyTarget"]; } }



		public ResourceCounter(Widget root)
		{
			Root = root;
			NotEnoughAni = new SidePanel.NotEnoughTickets(Root.Animations.Find("NotEnoughAni"));
			ResourcesFlyAni = new TicketCounter.ResourcesFly(Root, ResourceFlyTarget);
			IntroTicketsAni = new TicketCounter.IntroTickets(Root, ResourceFlyTarget);
			PlusShowHideAni = new Animations.ShowHide(root.Animations.Find("BtnPlusHide"));

			var portraitDigitsCount = 9;//we can not predict how long score will be for playsessions
			var counterComponent = root["CounterContent"].Components.Get<TravelMatch.Types.Components.CounterComponent>();
			// The updater starts at 0 and writes through SetCount, capping digits at
			// portraitDigitsCount in portrait orientation and passing null otherwise.
			scoreUpdater = new ScoreUpdater(	
				counterComponent.CounterTextWidget.GetNode(counterComponent.Owner),
				0,
				v => counterComponent.SetCount(v, digitCount: The.Application.IsPortraitOrientation ? portraitDigitsCount : null)
			);

			// When an orientation is applied, the text currently shown is written again with the
			// digit count that matches the new orientation.
			counterComponent.Owner.Components.Get<TravelMatch.Types.Components.OrientationComponent>().OrientationApplied += () => {
				counterComponent.SetCustomText(counterComponent.CounterTextWidget.GetNode(counterComponent.Owner).Text,digitCount: The.Application.IsPortraitOrientation ? portraitDigitsCount : null);
			};

			resourceSubstract = new TicketCounter.ResourceSubstract(root, scoreUpdater);
			Button = Root.Find<Button>("Btn");
			PlusShowHideAni.Show(instant: true);
		}
		public WaitPredicate Set(int amount, float duration)
		{
			CurrentValue = amount;
			scoreUpdater.Set(amount, false, duration);
			return WaitScoreUpdater();
		}

		public WaitPredicate Set(int amount, bool instant = false)
		{
			CurrentValue = amount;
			scoreUpdater.Set(amount, instant);
			return WaitScoreUpdater();
		}

		/// <summary>
		/// The stored value drops immediately, with no floor: 10 minus 3 passes 7 and 3 to the
		/// subtract animation, and 2 minus 5 stores -3. The returned predicate waits for both that
		/// animation and the score roll.
		/// </summary>
		public WaitPredicate Substract(int amount)
		{
			CurrentValue -= amount;
			return TaskExtensions.WaitAll(resourceSubstract.Substract(CurrentValue, amount), WaitScoreUpdater());
		}

		WaitPredicate WaitScoreUpdater()
		{
			return Task.WaitWhile(() => scoreUpdater.Playing);
		}
	}
}
