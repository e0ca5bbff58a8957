/*
 * Shows a dialog comparing the progress saved on the device with the progress from the server, and
 * returns which one the player keeps. The constructor fills both panels from the two GameProgress
 * objects. The caller then drives Run as a coroutine, which polls the two buttons each frame, asks
 * for confirmation, and records the result in Choice before closing the dialog.
 */
using Lime;
using System;
using System.Collections.Generic;

namespace Match
{
	public class SaveConflictDialogExtended : Dialog
	{
		private bool confirmed;
		public SaveConflictDialog.PlayerChoice Choice { get; private set; }
		public SaveConflictDialogExtended(GameProgress local, GameProgress server) : base("Shell/SaveConflictDialogNEW", "Show", Layer.Alert, true, City.Sydney, false)
		{
			foreach (SimpleText button in Root.DescendantsOf<SimpleText>("ButonText"))
				button.OverflowMode = TextOverflowMode.Ellipsis;
			CommonSetup(local, server);
		}

		void CommonSetup(GameProgress local, GameProgress server)
		{
			// Both totals also decide which side the "FutherProgressGroup" animation highlights;
			// on a tie, for example 12 and 12, "Device" runs.
			int localProgress = local.CalcTotalLevelsCompleted();
			int serverProgress = server.CalcTotalLevelsCompleted();
			Root["FutherProgressGroup"].RunAnimation(localProgress >= serverProgress ? "Device" : "Server");
			Widget progressDevice = Root["ProgressDevice"];
			Widget progressServer = Root["ProgressServer"];
			// The shown number is one more than the completed count, so 4 completed levels display
			// as "5".
			progressDevice["Levels"].Text = (localProgress + 1).Localize();
			progressServer["Levels"].Text = (serverProgress + 1).Localize();
			(progressDevice["Levels"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			(progressServer["Levels"] as IText).OverflowMode = TextOverflowMode.Ellipsis;

			progressDevice["Coins"].Text = local.Gold.Localize();
			progressServer["Coins"].Text = server.Gold.Localize();
			(progressDevice["Coins"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			(progressServer["Coins"] as IText).OverflowMode = TextOverflowMode.Ellipsis;

			progressDevice["TravelVouchers"].Text = local.Vouchers.Localize();
			progressServer["TravelVouchers"].Text = server.Vouchers.Localize();
			(progressDevice["TravelVouchers"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			(progressServer["TravelVouchers"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			// A DateTime.MinValue timestamp shows as "-" instead of a date.
			var sDevice = local.UpdatedTimeStamp == DateTime.MinValue ? "-" : Toolbox.LocalizeShortDate(local.UpdatedTimeStamp);
			var sServer = server.UpdatedTimeStamp == DateTime.MinValue ? "-" : Toolbox.LocalizeShortDate(server.UpdatedTimeStamp);
			// When both saves fall on the same calendar day, the dates would look alike, so both
			// panels switch to showing the time of day.
			if (local.UpdatedTimeStamp != DateTime.MinValue && local.UpdatedTimeStamp.Date == server.UpdatedTimeStamp.Date)
			{
				sDevice = Toolbox.LocalizeShortTime(local.UpdatedTimeStamp);
				sServer = Toolbox.LocalizeShortTime(server.UpdatedTimeStamp);
			}
			progressDevice["DateTime"].Text = sDevice;
			progressServer["DateTime"].Text = sServer;
			(progressDevice["DateTime"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			(progressServer["DateTime"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
		}

		IEnumerator<object> Confirm()
		{
			// The callback is the only place that sets confirmed, so declining leaves it false and
			// Run keeps polling.
			var confirmation = new Confirmation("[202]Are you sure?", () => { confirmed = true; });
			yield return confirmation.WaitForDisappear();
		}

		public IEnumerator<object> Run()
		{
			var btnDevice = Root["BtnDevice"];
			var btnServer = Root["BtnServer"];

			try
			{
				while (true)
				{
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
				Close();
			}
			while (Root.Parent != null) yield return 0;
			yield return 0;
		}
	}
}
