/*
 * Shows a dialog that compares local and server game progress side by side and lets the player
 * pick one. The constructor fills both columns from the two GameProgress objects. Run is a
 * coroutine that checks both buttons each frame and asks for confirmation through a Confirmation
 * dialog. It then records the pick in Choice, closes the dialog and keeps yielding until the
 * dialog is detached.
 */
using System;
using System.Collections.Generic;
using Yuzu;
using Lime;

namespace Match
{

	public class SaveConflictDialogExtended : Dialog
	{

		private bool confirmed;

		public SaveConflictDialog.PlayerChoice Choice { get; private set; }

		public SaveConflictDialogExtended(GameProgress local, GameProgress server
			) : base("Shell/SaveConflictDialogNEW", "Show", Layer.Alert, true, City.Sydney, false, DataTracking.PurchaseLocation.None)
		{
			foreach (var s in Root.DescendantsOf<SimpleText>("ButonText"))
			{
				s.OverflowMode = TextOverflowMode.Minify;
			}

			CommonSetup(local, server);
		}

		private void CommonSetup(GameProgress local, GameProgress server)
		{
			int lp = local.TotalLevelsCompleted;
			int sp = server.TotalLevelsCompleted;

			// Equal or greater local progress plays "Device": 40 against 40 gives Device, and 39
			// against 40 gives Server.
			Root["FutherProgressGroup"].RunAnimation(lp >= sp ? "Device" : "Server");

			var pd = Root["ProgressDevice"];
			var ps = Root["ProgressServer"];

			// Shows the completed count plus one, so 12 becomes 13.
			pd["Levels"].Text = (lp + 1).Localize("N0");
			ps["Levels"].Text = (sp + 1).Localize("N0");
			(pd["Levels"] as IText).OverflowMode = TextOverflowMode.Minify;
			(ps["Levels"] as IText).OverflowMode = TextOverflowMode.Minify;

			pd["Coins"].Text = (local.Gold).Localize("N0");
			ps["Coins"].Text = (server.Gold).Localize("N0");
			(pd["Coins"] as IText).OverflowMode = TextOverflowMode.Minify;
			(ps["Coins"] as IText).OverflowMode = TextOverflowMode.Minify;

			pd["TravelVouchers"].Text = local.Vouchers.Localize("N0");
			ps["TravelVouchers"].Text = server.Vouchers.Localize("N0");
			(pd["TravelVouchers"] as IText).OverflowMode = TextOverflowMode.Minify;
			(ps["TravelVouchers"] as IText).OverflowMode = TextOverflowMode.Minify;

			// A MinValue timestamp stands for no save time and is shown as a dash.
			string devTime = local.UpdatedTimeStamp == DateTime.MinValue ? "-" : Toolbox.LocalizeShortDate(local.UpdatedTimeStamp);
			string serTime = server.UpdatedTimeStamp == DateTime.MinValue ? "-" : Toolbox.LocalizeShortDate(server.UpdatedTimeStamp);

			//If saved on the same day, don't show the date twice.
			if (local.UpdatedTimeStamp != DateTime.MinValue && local.UpdatedTimeStamp.Date == server.UpdatedTimeStamp.Date)
			{
				devTime = Toolbox.LocalizeShortTime(local.UpdatedTimeStamp);
				serTime = Toolbox.LocalizeShortTime(server.UpdatedTimeStamp);
			}

			pd["DateTime"].Text = devTime;
			ps["DateTime"].Text = serTime;

			(pd["DateTime"] as IText).OverflowMode = TextOverflowMode.Minify;
			(ps["DateTime"] as IText).OverflowMode = TextOverflowMode.Minify;
		}

		private IEnumerator<object> Confirm()
		{
			// The callback sets confirmed, and the caller reads it only after WaitForDisappear has
			// finished.
			var d = new Confirmation("[202]Are you sure?", () => confirmed = true);
			yield return d.WaitForDisappear();
		}

		public IEnumerator<object> Run()
		{
			var btnDevice = Root["BtnDevice"];
			var btnServer = Root["BtnServer"];
			try
			{
				while (true)
				{
					// The yield comes before the button checks, so each pass of the loop waits a
					// frame and the loop never spins without yielding.
					yield return 0;
					if (btnDevice.WasClicked())
					{
						yield return Confirm();
						if (confirmed)
						{
							Choice = SaveConflictDialog.PlayerChoice.Local;
							break;
						}
					}
					if (btnServer.WasClicked())
					{
						yield return Confirm();
						if (confirmed)
						{
							Choice = SaveConflictDialog.PlayerChoice.Remote;
							break;
						}
					}
				}
			}
			finally
			{
				// The finally block closes the dialog even when the coroutine is disposed before a
				// choice is made.
				Close();
			}
			// Waits until Close has removed Root from its parent, so a caller waiting on Run
			// resumes only after the dialog is gone.
			while (Root.Parent != null)
			{
				yield return 0;
			}
			yield return 0;
		}

	}

}
