/*
 * Asks the player to confirm a coin bet. The dialog shows the amount, a checkbox readable through
 * HideReminderChecked, and OK and Cancel buttons.
 */
using Lime;
using Match.ScreensAndDialogs;

namespace Match.LVKB00
{
	public class BetReminder : Dialog
	{
		public bool HideReminderChecked { get; private set; }
		public BetReminder(int bet, System.Action<BetReminder> onConfirm, System.Action<BetReminder> onCancel)
			: base("Game/Levels/LasVegas/BetReminder", "Show", Layer.Dialog, true, City.LasVegas, false)
		{
			Root["Text"].Text = "You're betting <Coins> </Coins>{0}".Localize(bet);
			(Root["MinifyText"] as IText).OverflowMode = TextOverflowMode.Minify;
			var reminderGroup = Root["HideReminderCheckGroup"];
			reminderGroup["BtnCheck"].Clicked = () =>
			{
				HideReminderChecked = !HideReminderChecked;
				reminderGroup["Check"].RunAnimation(HideReminderChecked ? "Check" : "Uncheck");
			};
			// Each button closes the dialog first, then passes it to its callback, which can read
			// HideReminderChecked.
			Root["BtnOk"].Clicked = () => { Close(); onConfirm.SafeInvoke(this); };
			Root["BtnCancel"].Clicked = () => { Close(); onCancel.SafeInvoke(this); };
		}
	}
}
