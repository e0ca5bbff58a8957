/*
 * Shows the marble event promo with OK and close buttons and a "hide reminder" toggle. Close(bool)
 * reports the player's choice and toggle state to the handler once, and the closing flag blocks
 * any second report or later toggling. When social progress reloads, the dialog closes itself
 * without calling the handler.
 */
using Lime;
using Match.ScreensAndDialogs;
using Match.SocialManager;
using Match.Testing;
using RainbowDash;

namespace Match
{
	public partial class MarbleEvent
	{
		public class MarbleEventPromoDialog : Dialog
		{
			public delegate void CloseHandler(bool accepted, bool hideRemainder);

			private CloseHandler onClose;

			private bool closing;

			private bool hideRemainder;

			public MarbleEventPromoDialog(MarbleEventProgress progress, CloseHandler onClose)
				: base("Shell/Events/MarbleEvents/" + GetBaseEventName(progress) + "/PromoDialog", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
			{
				this.onClose = onClose;
				Root["BtnClose"].Clicked = delegate
				{
					Close(accepted: false);
				};
				Root["BtnOk"].Clicked = delegate
				{
					Close(accepted: true);
				};
				Widget widget = Root["Content"];
				Widget hideReminderGroup = Root["HideReminderCheckGroup"];
				hideReminderGroup.Visible = true;
				Widget check = hideReminderGroup["Check"];
				hideReminderGroup["BtnCheck"].Clicked = delegate
				{
					// Ignored while closing or while the check animation runs, so the flag and its
					// visual stay in step.
					if (!closing && !check.DefaultAnimation.IsRunning)
					{
						hideRemainder = !hideRemainder;
						check.RunAnimation(hideRemainder ? "Check" : "Uncheck");
					}
				};
				Root["Sam"].TryRunAnimation("Joy");
				The.SocialManager.ProgressLoaded += ProgressLoaded;
			}

			/// <summary>
			/// Closes without reporting a choice, so the caller's handler is not invoked on this
			/// path.
			/// </summary>
			private void ProgressLoaded(bool manual)
			{
				if (!closing)
				{
					Close();
				}
			}

			public override void Close()
			{
				closing = true;
				// Unsubscribes so the social manager no longer holds this dialog.
				The.SocialManager.ProgressLoaded -= ProgressLoaded;
				base.Close();
			}

			public void Close(bool accepted)
			{
				if (!closing)
				{
					if (onClose != null)
					{
						onClose(accepted, hideRemainder);
					}
					closing = true;
					Close();
				}
			}

			/// <summary>
			/// Back counts as a decline, and returning true marks the press as handled.
			/// </summary>
			protected override bool HandleAndroidBackButton()
			{
				Close(accepted: false);
				return true;
			}
		}
	}
}
