/*
 * Plays the passport stamp animation. Start shows the root, blocks input with a LockingFrame and
 * runs FlowTask, which builds a nested Controller on the "PassportStampAnim" child and polls it
 * until done. The controller reacts when a rewards page for its city reaches the left side: it
 * adds the stamps and waits for the arrival stamp to stop animating. The cut scene's IsCompleted
 * follows after a final yield of 1f. Stop relies on root and locker from Start, so it must come
 * after it.
 */
namespace Match.Passport
{
	using System.Collections.Generic;
	using Lime;

	internal class PassportStampCutScene
	{
		internal class Controller: PassportController
		{
			private City city;
			private bool departure;

			public bool IsCompleted { get; private set; }

			public Controller(Widget root, City city, bool departure, bool allowMassSwitch, bool intro = false) : 
				base(root, city, allowMassSwitch, intro)
			{
				this.city = city;
				this.departure = departure;
			}

			protected override void BeforePageSwitchTo(Page leftPage, Page rightPage)
			{
			}

			protected override void AfterPageSwitchTo(Page leftPage, Page rightPage)
			{
				var rewardsPage = leftPage as CityRewards;
				if (rewardsPage != null && rewardsPage.City == city) {
					// The arrival stamp receives the departure flag; the departure stamp is added
					// with false, and only on departure.
					rewardsPage.ArrivalStamp.Add(departure);
					if (departure) {
						rewardsPage.DepartureStamp.Add(false);
					}
					// Completion is tracked through ArrivalStamp.IsAnimating alone.
					Root.Tasks.Add(WaitForCompletion(rewardsPage.ArrivalStamp, rewardsPage.DepartureStamp));
				}
			}

			private IEnumerator<object> WaitForCompletion(ArrivalStamp arrivalStamp, DepartureStamp departureStamp)
			{
				while (arrivalStamp.IsAnimating) {
					yield return null;
				}
				IsCompleted = true;
			}
		}

		private Widget root;
		private LockingFrame locker;

		public bool IsCompleted { get; private set; }

		public void Start(Widget root, City city, bool departure)
		{
			this.root = root;
			root.Tasks.Add(FlowTask(root, city, departure));
			locker = new LockingFrame(root, root.Layer);
		}

		public void Stop()
		{
			root.RunAnimation("Hide");
			locker.Dispose();
			locker = null;
		}

		private IEnumerator<object> FlowTask(Widget root, City city, bool departure)
		{
			root.RunAnimation("Show");
			yield return root;

			var controller = new Controller(root["PassportStampAnim"], city, departure, false);
			while (!controller.IsCompleted) {
				yield return 0;
			}

			yield return 1f;
			IsCompleted = true;
		}
	}
}
