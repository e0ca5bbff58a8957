using System;
using Lime;

namespace Match
{
	/// <summary>Shown when a running city unlock is extended: the city and the hours added.</summary>
	public class TravelTimeExtended : Dialog
	{
		public TravelTimeExtended(City city, TimeSpan extension) : base("Shell/TravelTimeExtended", "Show", Layer.Dialog, false, city)
		{
			Root["Time"].Text = "+" + ((int)extension.TotalHours).Localize("N0");
		}
	}
}
