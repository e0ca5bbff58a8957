/*
 * A promo dialog for the lite decorative event, loaded from the progress folder's PromoDialog
 * scene, that reports the user's choice through a CloseHandler callback. The OK and close buttons
 * call Close(bool), which passes accepted and the hide-reminder flag to the callback and then runs
 * the parameterless Close. That method marks the promo as shown, unhooks the progress-loaded
 * handler and closes the base dialog. The closing flag stops Close(bool) and ProgressLoaded from
 * acting again once a close has begun.
 */
using Lime;
using Match.BuildYourIsland;
using Match.Testing;
using Match.Tutorial;


namespace Match.DecorativeEventsLite
{
	public partial class DecorativeEventLite
	{
		public class DecorativeEventPromoDialog : Dialog
		{
			public delegate void CloseHandler(bool accepted, bool hideRemainder);

			private CloseHandler onClose;
			private bool closing;
			private bool hideRemainder;


			static string GetPromoDialogPath(DecorativeEventLiteProgress progress) => GetFolderPath(progress) + "/PromoDialog";


			// ctor
			public DecorativeEventPromoDialog(DecorativeEventLiteProgress progress, CloseHandler onClose)
				: base(GetPromoDialogPath(progress), "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
			{
				var eventLite = The.EventManager.DecorativeEventLite;

				Root.RunAnimation("Inactive", "Multiplier");

				this.onClose = onClose;

				Root["BtnClose"].Clicked = () => Close(false);

				Root["BtnOk"].Clicked = () => Close(true);

				// The hide-reminder checkbox and the close button are shown only after either
				// event tutorial has been shown.
				var isTutorialShown = TutorialType.DecorativeEventLiteWelcome.IsShown() ||
					TutorialType.DecorativeEventLiteMainTutorial.IsShown();


				var container = Root["Content"];
				var hideReminderCheckGroup = Root["HideReminderCheckGroup"];
				hideReminderCheckGroup.Visible = isTutorialShown;

				var hideReminderCheck = hideReminderCheckGroup["Check"];
				hideReminderCheckGroup["BtnCheck"].Clicked = () =>
				{
					// Toggles are ignored while closing or while the check animation still plays,
					// so the flag and the shown mark stay in step.
					if (closing || hideReminderCheck.DefaultAnimation.IsRunning) 
						return;

					hideRemainder = !hideRemainder;
					hideReminderCheck.RunAnimation(hideRemainder ? "Check" : "Uncheck");
				};

				Root["Sam"].TryRunAnimation("Joy");


				The.SocialManager.ProgressLoaded += ProgressLoaded;

				if (Root.TryFind("BtnClose", out Lime.Button closeButton))
				{
					closeButton.Visible = isTutorialShown;
				}


				MonumentUtility.TrySetupMonumentPlaceholder(Root, progress.Rewards.Value);
			}


			private void ProgressLoaded(bool manual)
			{
				if (closing)
					return;
				// A progress load closes the dialog without calling onClose, so the popup's
				// accepted flag stays false.
				Close();
			}


			public override void Close()
			{
				closing = true;
				The.SocialManager.ProgressLoaded -= ProgressLoaded;

				The.Progress.DecorativeEventLiteData.CurrentProgress.EventPromoShown = true;
				base.Close();
			}

			public void Close(bool accepted)
			{
				if (closing) return;
				onClose?.Invoke(accepted, hideRemainder);
				Close();
			}

			protected override bool HandleAndroidBackButton()
			{
				// When debug data exists and does not force closing, the back button is consumed
				// and the dialog stays open.
				if (DebugData.TryGetInstance(out var testingData) && !testingData.ForceCloseDialogOnBackButton)
				{
					return true;
				}

				if (Toolbox.QAEnvironment())
				{
					The.Progress.DecorativeEventLiteData.CurrentProgress.EventDialogSeen = true;
				}

				Close(false);
				return true;
			}
		}
	}
}
