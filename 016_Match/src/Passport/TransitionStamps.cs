/*
 * Passport stamps marking arrival at a city or departure from it. Add plays Root's Get animation,
 * or Got when immediate, then picks the label and the stamp look from the subclass. Arrival uses
 * the city's id, and departure uses the next city's id.
 */
using Lime;

namespace Match.Passport
{
	abstract class TransitionStamp
	{
		protected abstract string GetLabelId();

		protected abstract string GetAppearanceId();

		protected Widget Root { get; private set; }

		protected City City { get; private set; }

		public bool IsAnimating => Root.IsRunning;

		public TransitionStamp(Widget root, City city)
		{
			City = city;
			Root = root;
		}

		/// <summary>
		/// immediate jumps straight to the Got state, as BeforePageSwitchTo does for cities already
		/// arrived at.
		/// </summary>
		public void Add(bool immediate)
		{
			Root.RunAnimation(immediate ? "Got" : "Get");

			Root["Label"].RunAnimation(GetLabelId());
			Root["Stamp"].RunAnimation(GetAppearanceId());
		}
	}

	class ArrivalStamp : TransitionStamp
	{
		public ArrivalStamp(Widget root, City city) : base(root, city)
		{
		}

		protected override string GetLabelId()
		{
			return "Arrival";
		}

		protected override string GetAppearanceId()
		{
			return City.Id();
		}
	}

	class DepartureStamp : TransitionStamp
	{
		public DepartureStamp(Widget root, City city) : base(root, city)
		{
		}

		protected override string GetLabelId()
		{
			return "Departure";
		}

		protected override string GetAppearanceId()
		{
			return City.NextCityId();
		}
	}

}
