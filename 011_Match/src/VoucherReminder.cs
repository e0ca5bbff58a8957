/*
 * Shows a voucher tooltip reminder with a "don't show again" checkbox bound to
 * The.Progress.DontShowVoucherTooltip, and calls the supplied callback whenever it closes, by the
 * close button or by the Android back button.
 */
using System;
using Lime;

namespace Match
{
public class VoucherReminder : Dialog
{
	private readonly Action closed;

	public VoucherReminder(Action closed) : base("Shell/VoucherReminder.Sam", "Show", Layer.DialogTutorial, false, DataTracking.PurchaseLocation.None)
	{
		this.closed = closed;
		(Root["HelperText"] as IText).OverflowMode = TextOverflowMode.Minify;
		(Root["MinifyText"] as IText).OverflowMode = TextOverflowMode.Minify;
		Root["CloseBtn"].Clicked = Close;
		CreateCheckBox(Root["HideReminderCheckGroup"], 
			onGetValue: () => The.Progress.DontShowVoucherTooltip, 
			onToggleValue: () => { The.Progress.DontShowVoucherTooltip = !The.Progress.DontShowVoucherTooltip; });
	}

	/// <summary>
	/// Sets the initial mark from onGetValue; each click toggles through onToggleValue and re-reads
	/// the value, so the mark follows the stored flag.
	/// </summary>
	static Button CreateCheckBox(Widget root, Func<bool> onGetValue, Action onToggleValue)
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
		Close();
		return true;
	}

	public override void Close()
	{
		closed.SafeInvoke();
		base.Close();
	}
}
}
