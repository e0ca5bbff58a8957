/*
 * Tutorial-layer dialog showing Sam in a city-specific skin, with a "hide reminder" check box
 * bound to The.Progress.DontShowVoucherTooltip. Every way out, the close button and the back
 * button alike, goes through Close, which runs the caller's closed callback before the base close.
 */
using System;
using Lime;

namespace Match
{
	public class VoucherReminder : Dialog
	{
		public VoucherReminder(City? city, Action closed, bool isLasVegas) :base("Shell/VoucherReminder.Sam.scene", "Show", Layer.DialogTutorial, true, City.Sydney, false)
		{
			Sam.Clip(base.Root);
			Sam.ApplySkin(base.Root, CityExtensions.GetSamSkin(city), Sam.Animation.Static);

			this.closed = closed;

			var helperText = Root["HelperText"] as IText;
			helperText.OverflowMode = TextOverflowMode.Minify;

			var minifyText = Root["MinifyText"] as IText;
			minifyText.OverflowMode = TextOverflowMode.Minify;

			this.Root["CloseBtn"].Clicked = new Action(this.Close);

			CreateCheckBox(Root["HideReminderCheckGroup"], () => The.Progress.DontShowVoucherTooltip, () => The.Progress.DontShowVoucherTooltip = !The.Progress.DontShowVoucherTooltip);
		}

		/// <summary>
		/// The initial state plays the still animations Checked or Unchecked, while a click toggles
		/// the value and then plays Check or Uncheck based on the new value.
		/// </summary>
		private static Button CreateCheckBox(Widget root, Func<bool> onGetValue, Action onToggleValue)
		{
			root["Check"].RunAnimation(onGetValue() ? "Checked" : "Unchecked");

			root["BtnCheck"].Clicked = () =>
			{
				onToggleValue.SafeInvoke();
				root["Check"].RunAnimation(onGetValue() ? "Check" : "Uncheck");
			};

			return root["BtnCheck"] as Button;
		}

		protected override bool HandleAndroidBackButton()
		{
			this.Close();
			return true;
		}

		public override void Close()
		{
			this.closed.SafeInvoke();

			base.Close();
		}

		private Action closed;
	}
}
