/*
 * Plays the passport stamp cut scene. Start adds a flow task that shows the root, hides the
 * bookmarks and opens a nested passport controller on the city's page. The task waits until the
 * arrival stamp finishes, waits one more second, hides the root and sets IsCompleted. Start also
 * creates a LockingFrame that Stop disposes, so Stop needs a prior Start.
 */
using System.Collections.Generic;
using Lime;

namespace Match.Passport
{
	internal class PassportStampCutScene
	{
		private Widget root;
		private LockingFrame locker;

		public bool IsCompleted { get; private set; }

		public void Start(Widget root, City city)
		{
			this.root = root;
			root.Tasks.Add(FlowTask(root, city));
			locker = new LockingFrame(root, root.Layer, "Start", 62);
		}

		public void Stop()
		{
			root.RunAnimation("Hide");
			locker.Dispose();
			locker = null;
		}
		
		IEnumerator<object> FlowTask(Widget root, City city)
		{
			root.RunAnimation("Show");
			yield return root;
			root["Bookmarks"].Visible = false;
			var controller = new Controller(root["PassportStampAnim"], city);
			while (!controller.IsCompleted) {
				yield return 0;
			}
			yield return 1f;
			root.RunAnimation("Hide");
			IsCompleted = true;
			controller.Dispose();
		}
		
		/// <summary>
		/// Passport controller for the cut scene. Before the page switch it plays the city slot's
		/// Arrival animation and applies the stamps-page orientation. After the switch it adds the
		/// arrival stamp and marks itself complete once that stamp's animation stops.
		/// </summary>
		internal class Controller: PassportController
		{
			public bool IsCompleted { get; private set; }

			public Controller(Widget root, City city) : base(root)
			{
				this.city = city;
				Open(new OpenCityStrategy(city, true));
			}

			protected override void BeforePageSwitchTo(Page leftPage, Page rightPage)
			{
				if (leftPage is CityLeftPage cityLeftPage && cityLeftPage.City == city) {
					cityLeftPage.CitySlot.Root.RunAnimation("Arrival");
				}
				if (rightPage is StampsPage stampsPage) {
					stampsPage.ApplyOrientation(false);
				}
			}

			protected override void AfterPageSwitchTo(Page leftPage, Page rightPage)
			{
				if (leftPage is CityLeftPage cityLeftPage && cityLeftPage.City == city) {
					cityLeftPage.ArrivalStamp.Add(false);
					Root.Tasks.Add(WaitForCompletion(cityLeftPage.ArrivalStamp));
				}
			}

			IEnumerator<object> WaitForCompletion(ArrivalStamp arrivalStamp)
			{
				while (arrivalStamp.IsAnimating) {
					yield return null;
				}
				IsCompleted = true;
			}

			readonly City city;
		}
	}
}
