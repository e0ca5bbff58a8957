/*
 * Wraps a City value as a CityInfo, passing name, unlock, availability, completion, bundle, event
 * and reskin queries to that City; its pin and city slot are always viewable.
 */
namespace Match
{
	public class ActualCityInfo : CityInfo
	{
		public override City City { get; }

		public override string OriginalId => City.Id();

		public override bool IsUsingPin => !City.NotUsingPin();

		public ActualCityInfo(City city) : base(GetId(city))
		{
			this.City = city;
		}

		public override string GetLocalizedName(bool expandBrackets = false)
		{
			return City.GetLocalizationName(expandBrackets);
		}

		public override bool IsUnlocked()
		{
			return City.IsUnlocked();
		}

		public override bool IsAvailable()
		{
			return City.IsAvailable();
		}

		public override bool IsCompleted()
		{
			return City.IsCompleted();
		}

		public override DLCBundle GetBundle()
		{
			return City.GetBundle();
		}

		public override bool IsEventCity()
		{
			return City.IsEventCity();
		}

		public override bool IsReskinnable()
		{
			return City.IsReskinnableCity();
		}

		public override bool CanPinBeViewed()
		{
			return true;
		}

		public override bool IsCitySlotVisible()
		{
			return true;
		}

		public override bool Equals(object obj)
		{
			// Equal when the other object is also an ActualCityInfo, subclasses included, for the
			// same City.
			return obj is ActualCityInfo otherCityInfo && City == otherCityInfo.City;
		}

		/// <summary>
		/// Picks the base Id: Sydney, HardEverest and Tokyo get fixed strings, so HardEverest's Id
		/// is "Everest" while OriginalId still returns City.Id(); every other city uses City.Id().
		/// </summary>
		static string GetId(City city)
		{
			switch (city)
			{
				case City.Sydney:
					return "Sydney";
				case City.HardEverest:
					return "Everest";
				case City.Tokyo:
					return "Tokyo";
				default:
					return city.Id();
			}
		}
	}
}
