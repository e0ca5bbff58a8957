/*
 * Shows a promo scene for the mutable city, with accept and decline buttons and a "hide reminder"
 * checkbox. The constructor skins the scene and picks which content animation to play. It also
 * wires the buttons and sets the checkbox to its starting state. Close(bool) reports the choice
 * and the checkbox state through onClose at most once, and the back button counts as a decline.
 */
using Lime;

namespace Match
{
	public class MutableCityPromoDialog : Dialog
	{
		public delegate void CloseHandler(bool accepted, bool hideRemainder);

		private CloseHandler onClose;
		private bool closing;
		private bool hideRemainder;
		private string id;

		public MutableCityPromoDialog(string id, bool hideRemainder, CloseHandler onClose)
			: base($"Game/Levels/{id}/PromoEventCity.Sam.scene", "Show", Layer.Alert, true, City.MutableCity)
		{
			this.id = id;
			this.hideRemainder = hideRemainder;
			this.onClose = onClose;
			Sam.Clip(Root);
			Sam.ApplySkin(Root, City.MutableCity.GetSamSkin());
			Root["CityName"].Text = City.MutableCity.GetLocalizationName();
			Root["BtnClose"].Clicked = () => Close(false);
			Root["BtnOk"].Clicked = () => Close(true);
			var content = Root["Content"];
			string event_ = City.MutableCity.PromoUnlock().Event;
			// && binds tighter than ||, so "Universal" plays if the passport bundle is missing. It
			// also plays if the promo event is empty or has no animation and no animation named
			// after the city id exists. Each TryRunAnimation both tests and plays, and
			// short-circuiting stops at the first one that succeeds.
			if (!DLCBundles.Passport.Installed || (string.IsNullOrEmpty(event_) || !content.TryRunAnimation(event_)) && !content.TryRunAnimation(City.MutableCity.Id()))
			{
				content.RunAnimation("Universal");
			}
			var check = Root["HideReminderCheckGroup/Check"];
			Root["HideReminderCheckGroup/BtnCheck"].Clicked = () => {
				// Clicks are ignored while closing or while the check animation is still running,
				// so the flag and the visual state cannot drift apart.
				if (closing || check.IsRunning) return;
				this.hideRemainder = !this.hideRemainder;
				check.RunAnimation(this.hideRemainder ? "Check" : "Uncheck");
			};
			// The starting state uses the Checked and Unchecked animations, while clicks run Check
			// and Uncheck.
			check.RunAnimation(this.hideRemainder ? "Checked" : "Unchecked");
			((IText)Root["CityName"]).OverflowMode = TextOverflowMode.Minify;
			((IText)Root["Title"]).OverflowMode = TextOverflowMode.Minify;
			((IText)Root["Text"]).OverflowMode = TextOverflowMode.Minify;
			((IText)Root["HideReminderCheckGroup/MinifyText"]).OverflowMode = TextOverflowMode.Minify;
			Root["Sam"].TryRunAnimation("Joy");
			Root["Dialog"].RunAnimation("Start");
			AddDefaultCheatsMenu();
		}

		public void Close(bool accepted)
		{
			// The closing flag makes onClose fire only once, even if both buttons or the back
			// button are pressed.
			if (closing) return;
			if (onClose != null) onClose(accepted, hideRemainder);
			closing = true;
			Close();
		}
		
		protected override bool HandleAndroidBackButton()
		{
			Close(false);
			return true;
		}
	}
}
