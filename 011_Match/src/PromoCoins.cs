/*
 * Shows a coin-pack promotion filled from config entry 6, with close, accept and hide-reminder
 * controls. Every exit goes through Close(bool), which passes the accept choice and the checkbox
 * state to the caller's handler before the dialog closes.
 */
using Lime;

namespace Match
{
	public class PromoCoins : Dialog
	{
		bool hide = false;
		CloseHandler onClose;

		public delegate void CloseHandler(bool accepted, bool hide);

		public PromoCoins(CloseHandler onClose) : base("Shell/PromoCoins.Sam")
		{
			this.onClose = onClose;
			Root["DealTag"]["Discount"].Text = The.Config.GetCoinPackDeal(6).GetLocalizedString();
			Root["DescriptionText"].Text = The.Config.GetCoinPackDescriptionText(6);

			Root["BtnClose"].Clicked = () =>
			{
				Close(false);
			};

			Root["BtnOk"].Clicked = () =>
			{
				Close(true);
			};

			var check = Root["HideReminderCheckGroup/Check"];
			Root["HideReminderCheckGroup/BtnCheck"].Clicked = () =>
			{
				// Flips the flag that is later reported to the handler; the check animation
				// follows the new value.
				hide = !hide;
				check.RunAnimation(hide ? "Check" : "Uncheck");
			};
		}

		public void Close(bool accepted)
		{
			if (onClose != null) {
				onClose(accepted, hide);
			}
			Close();
		}

		protected override bool HandleAndroidBackButton()
		{
			Close(false);
			return true;
		}
	}
}
