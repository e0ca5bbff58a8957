/*
 * Shows the Magic Hat event dialog. The constructor stores the OK callback and starts loading.
 * InitializeTask then finds the widgets, wires the OK, close and help buttons, fills in the
 * current multiplier and hooks Update into the root's per-frame updates. Update recomputes the
 * remaining unlock time on every frame, so the countdown stays live.
 */
using System;
using System.Collections.Generic;
using Lime;
using RainbowDash;

namespace Match
{
	public partial class MagicHat
	{
		public class EventDialog : AsyncDialog
		{
			private readonly Action onOkBtnClicked;

			private Button btnOk;
			private Button btnClose;
			private Button btnHelp;
			private IText timerText;
			private IText multiplierText;

			public EventDialog(Action onOkBtnClicked) :
				base(The.EventManager.MagicHat.GetFolderPath() + "/MagicHatEventDialog", "Show", Layer.Dialog)
			{
				this.onOkBtnClicked = onOkBtnClicked;

				StartLoading();
			}

			private void Update(float delta)
			{
				// Once the unlock range has ended the remaining time is negative, and it is
				// clamped to zero so the timer reads zero.
				var timeLeft = The.Config.MagicHat.UnlockRange.TimeRemaining(TimeServer.GetTime());
				var time = Toolbox.GetFormattedTime(timeLeft < System.TimeSpan.Zero ? System.TimeSpan.Zero : timeLeft);
				timerText.Text = "[8171]Time left: {0}".Localize(time);
			}

			private void InitWidgets()
			{
				btnOk = Root.TryFind<Button>("BtnYes");
				btnClose = Root.TryFind<Button>("BtnBack");
				btnHelp = Root.TryFind<Button>("BtnHelp");
				timerText = Root.TryFind<Widget>("TimeLeftToGet") as IText;
				multiplierText = Root.TryFind<Widget>("MultiplierGroup/Current") as IText;
			}

			private void OnButtonHelpClicked()
			{
				new InfoDialog();
			}

			protected override IEnumerator<object> InitializeTask()
			{
				InitWidgets();
				// OK runs the caller's callback and then closes. The callback can be null, because
				// ShowInfoDialog defaults it to null.
				btnOk.Clicked = () =>
				{
					onOkBtnClicked.SafeInvoke();
					Close();
				};

				btnClose.Clicked = Close;
				btnHelp.Clicked = OnButtonHelpClicked;
				multiplierText.SetLocalizeArguments(The.EventManager.MagicHat.CurrentMultiplier.ToString());
				// Update is attached last, after InitWidgets has looked up timerText, because
				// Update writes to that field.
				Root.Updating += Update;

				yield break;
			}
		}
	}
}
