/*
 * Two-step account deletion confirmation and its result alerts, all built on Dialog. Yes on the
 * first confirmation opens the second, and Yes on the second calls BradeRen.DeleteAccount.Perform;
 * each Yes then closes its own dialog. Cancel, No and a tap on the shade close a confirmation
 * without confirming. The three result alerts differ only in scene path and close only through
 * BtnNo.
 */
using Lime;

namespace Match.AccountDeletion
{
	public abstract class AccountDeletionConfirmation : Dialog
	{
		protected abstract void OnConfirm();

		public AccountDeletionConfirmation(string scene) : base(scene, "Show", Layer.Alert)
		{
			Root["BtnCancel"].Clicked += Close;
			Root["BtnNo"].Clicked += Close;
			Root["Shade"].Clicked += Close;
			// The shade and the window area are both made hit-test targets, but only the shade has
			// a Close handler.
			Root["Shade"].HitTestTarget = true;
			Root["Win/WinHitTestArea"].HitTestTarget = true;
			Root["BtnYes"].Clicked += () =>
			{
				// OnConfirm runs before Close, so the first dialog builds the second one before it
				// closes itself.
				OnConfirm();
				Close();
			};
		}
	}

	public class AccountDeletionConfirmationFirst : AccountDeletionConfirmation
	{
		public AccountDeletionConfirmationFirst() : base("Shell/UiScenes/AccountDeletionConfirmation/AccountDeletionConfirmationFirst")
		{ }

		protected override void OnConfirm()
		{
			new AccountDeletionConfirmationSecond();
		}
	}

	public class AccountDeletionConfirmationSecond : AccountDeletionConfirmation
	{
		public AccountDeletionConfirmationSecond() : base("Shell/UiScenes/AccountDeletionConfirmation/AccountDeletionConfirmationSecond")
		{ }

		protected override void OnConfirm()
		{
			BradeRen.DeleteAccount.Perform();
		}
	}

	public class AccountDeletionProcessedAlert : AccountDeletionResultAlert
	{
		public AccountDeletionProcessedAlert() : base("Shell/UiScenes/AccountDeletionConfirmation/DeletionProcessed")
		{ }
	}

	public class AccountDeletionWarningAlert : AccountDeletionResultAlert
	{
		public AccountDeletionWarningAlert() : base("Shell/UiScenes/AccountDeletionConfirmation/DeletionWarning")
		{ }
	}

	public class AccountDeletionErrorAlert : AccountDeletionResultAlert
	{
		public AccountDeletionErrorAlert() : base("Shell/UiScenes/AccountDeletionConfirmation/DeletionError")
		{ }
	}

	public class AccountDeletionResultAlert : Dialog
	{
		public AccountDeletionResultAlert(string scene) : base(scene, "Show", Layer.Dialog)
		{
			Root["BtnNo"].Clicked += Close;
		}
	}
}
