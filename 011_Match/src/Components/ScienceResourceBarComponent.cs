/*
 * Shows the chosen city's science resource count in a resource bar slot. Without a city it logs a
 * warning and reports zero instead of reading city data.
 */
using Lime;
using System;

namespace Match.Components
{
    public class ScienceResourceBarComponent : ResourceBarComponent
	{
		private readonly City? city;

		public override ResourceType Type => ResourceType.Science;

		public ScienceResourceBarComponent(City? city, Widget widget) : base(widget)
		{
			this.city = city;
		}

		public override int GetAmount()
		{
			if (!city.HasValue)
			{
				Logger.Warn($"Someone tried to get {Type} resources amount on null city");
				return 0;
			}
			return The.Progress.GetCityData(city.Value).ScienceResources;
		}
	}
}
