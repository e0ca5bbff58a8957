/*
 * Shows a promo for a reskinnable city from a scene chosen by id, with a character, the city name,
 * an optional hide-reminder checkbox and a countdown to the city's unlock. Closing through OK, the
 * close button or the back button calls the handler once, with whether the promo was accepted and
 * the checkbox state. The closing flag then blocks repeat closes and checkbox clicks. When the
 * scene has a TimeLeftToGet widget, UpdateTime runs on every update and redraws the countdown.
 */
using Lime;
using Match.ScreensAndDialogs.Map;
using TravelMatch.Types.Sam;

namespace Match
{
	public class ReskinnableCityPromoDialog : Dialog
	{
		public delegate void CloseHandler(bool accepted, bool hideRemainder);

		private readonly Widget timeWidget;
		private readonly City city;
		private CloseHandler onClose;
		private bool closing;
		private bool hideRemainder;
		private string id;
		/// <summary>
		/// Remaining seconds last shown in the countdown.
		/// </summary>
		private double savedTime;

		public ReskinnableCityPromoDialog(City city, string id, CloseHandler onClose, bool showCheckbox = true) : base($"Game/Levels/{id}/PromoEventCity.Sam", "Show", Layer.Alert) {
			this.id = id;
			this.hideRemainder = false;
			this.onClose = onClose;
			this.city = city;

			if (Root.TryFind<SamWidget>("Sam", out SamWidget samWdg)) {
				samWdg.Skin = city.GetSamSkin();
			}
			
			Root["CityName"].Text = city.GetLocalizationName(false);
			Root["BtnClose"].Clicked = () => Close(false);
			Root["BtnOk"].Clicked = () => Close(true);
			/// character icon
			var content = Root["Content"];
			var charIcon = city.PromoUnlock().Event;
			// With the Passport bundle installed, the promo event's animation is tried first and
			// then one named by the city id; if neither exists on Content, or Passport isn't
			// installed, the Universal animation runs.
			if (DLCBundles.Passport.Installed && ((!string.IsNullOrEmpty(charIcon) && content.TryRunAnimation(charIcon)) || content.TryRunAnimation(city.Id()))) {
				/// We have a character image, no need to run animation
			} else content.RunAnimation("Universal");

			var check = Root["HideReminderCheckGroup/Check"];
			Root["HideReminderCheckGroup/BtnCheck"].Clicked = () => {
				// Clicks are ignored while closing or while the check animation plays, which keeps
				// the shown state in step with hideRemainder.
				if (closing || check.DefaultAnimation.IsRunning) {
					return;
				}
				hideRemainder = !hideRemainder;
				check.RunAnimation(hideRemainder ? "Check" : "Uncheck");
			};
			check.RunAnimation(hideRemainder ? "Checked" : "Unchecked");
			Root["HideReminderCheckGroup"].Visible = showCheckbox;
			(Root["CityName"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			(Root["Title"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			(Root["Text"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			(Root["HideReminderCheckGroup/MinifyText"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			
			Root["Sam"].TryRunAnimation("Joy");
			Root["Dialog"].RunAnimation("Start");

			timeWidget = Root.TryFind<Widget>("TimeLeftToGet");
			if (timeWidget != null) {
				var time = CityTools.GetUnlockRemainingTime(city);
				savedTime = time.TotalSeconds;
				timeWidget.Text = Toolbox.GetFormattedTime(time, forceHours: true, format: false);
				Root.Updating += UpdateTime;
			}
		}

		public void Close(bool accepted) {
			if (closing)
			{
				return;
			}
			// The handler runs before closing is set and the dialog closes.
			onClose?.Invoke(accepted, hideRemainder);
			closing = true;
			Close();
		}

		protected override bool HandleAndroidBackButton() {
			Close(false);
			return true;
		}

		private void UpdateTime(float delta) {
			var time = CityTools.GetUnlockRemainingTime(city);
			// Once the remaining time reaches zero or less, the text stops changing. Before that,
			// it refreshes only after at least one whole second has passed since the last shown
			// value: from 3600, a reading of 3599.4 is skipped and 3598.9 redraws.
			if (time.TotalSeconds <= 0) return;
			if (savedTime - time.TotalSeconds >= 1) {
				savedTime = time.TotalSeconds;
				timeWidget.Text = Toolbox.GetFormattedTime(time, forceHours: true, format: false);
			}
		}
	}
}
