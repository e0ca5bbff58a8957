/*
 * Shows an alert with the city name and the added time, formatted by Toolbox and minified to fit
 * the message box; OK and the Android back button both close it, the back press being reported as
 * handled.
 */
using Lime;
using System;

namespace Match
{
	public class TravelTimeExtended : Dialog
	{
		public TravelTimeExtended(City city, TimeSpan time) : base("Shell/TravelTimeExtended", "Show", Layer.Alert, true, City.Sydney, false)
		{
			this.Root["City"].Text = city.GetLocalizationName(false);
			(this.Root["Message"] as IText).OverflowMode = TextOverflowMode.Minify;
			this.Root["Message"].Text = "[4481]Your vacation was extended by\n<Title>{0}</Title>".Localize(new object[]
			{
				Toolbox.GetFormattedTime(time, true, false)
			});
			this.Root["BtnOk"].Clicked = new Action(base.Close);
		}

		protected override bool HandleAndroidBackButton()
		{
			base.Close();
			return true;
		}
	}
}
