/*
 * Shows a modal tournament promo dialog with Sydney's Sam skin, OK and close buttons, and a
 * hide-reminder checkbox. When it closes, it reports whether the user accepted and the checkbox
 * state to the caller's handler, once.
 */
using Lime;
using Welnovo;

namespace Match
{
	public class PromoTournament : Dialog
	{
		public PromoTournament(CloseHandler onClose, bool hideCheckGroup = false) : base(new Frame($"Shell/PromoGummyTournament.Sam.scene"), "Show", Layer.Dialog, modal: true, grayOut: true, city: City.Sydney, interrupt: true,  checkShowTimer: false)
		{
			Sam sam = new Sam(Root);
			sam.Apply(CityExtensions.GetSamSkin(City.Sydney));
			this.onClose = onClose;
			Root["CityName"].Text = "[16714]Gummy Tournament";

			Root["BtnClose"].Clicked = () => Close(false);
			Root["BtnOk"].Clicked = () => Close(true);

			Widget content = Root["Content"];
			Widget checkGroup = Root["HideReminderCheckGroup"];
			checkGroup.Visible = !hideCheckGroup;
			Widget check = checkGroup["Check"];
			// Toggles are ignored while closing or while the check animation runs, so the stored
			// flag and the shown mark stay in step.
			checkGroup["BtnCheck"].Clicked = () =>
			{
				if (closing || check.IsRunning)
				{
					return;
				}
				hideRemainder = !hideRemainder;
				check.RunAnimation(hideRemainder ? "Check" : "Uncheck");
			};
			(Root["CityName"] as IText).OverflowMode = TextOverflowMode.Minify;
			(Root["Text"] as IText).OverflowMode = TextOverflowMode.Minify;
			(checkGroup["MinifyText"] as IText).OverflowMode = TextOverflowMode.Minify;
			Root["Sam"].TryRunAnimation("Joy");
			Root["Dialog"].RunAnimation("Start");
		}

		/// <summary>
		/// The closing flag turns repeated calls into no-ops, so onClose runs at most once.
		/// </summary>
		public void Close(bool accepted)
		{
			if (closing)
				return;
			onClose?.Invoke(accepted, hideRemainder);
			closing = true;
			Close();
		}

		/// <summary>
		/// The Android back button counts as declining, and returning true marks the press as
		/// handled.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			Close(false);
			return true;
		}

		public delegate void CloseHandler(bool accepted, bool hideRemainder);
		CloseHandler onClose;
		bool closing;
		bool hideRemainder;
	}	
}
