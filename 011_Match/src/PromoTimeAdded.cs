/*
 * An alert that names a city and shows a localized message with the added time, formatted by
 * GetFormattedTime. Both OK and the back key simply close it.
 */
using System;
using Lime;
using Match.Tutorial;

namespace Match
{
	public class PromoTimeAdded : Dialog
	{
		public PromoTimeAdded(City city, TimeSpan time) : base("Shell/PromoTimeAdded", "Show", Layer.Alert)
		{
			Root["City"].Text = city.GetLocalizationName();
			(Root["Message"] as SimpleText).OverflowMode = TextOverflowMode.Ellipsis;
			Root["Message"].Text = "[4481]Your vacation was extended by\n<Title>{0}</Title>".Localize(time.GetFormattedTime(true));
			Root["BtnOk"].Clicked = Close;
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}
	}
}
