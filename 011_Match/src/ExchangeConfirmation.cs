/*
 * Puts a confirmation dialog in front of a resource-for-gold exchange in China game mode. In any
 * other mode the success callback runs at once. The dialog shows the amount taken, with an icon
 * chosen by resource, and the gold given.
 */
using Lime;
using System;
using Yuzu;

namespace Match
{
	public class ExchangeConfirmation : Dialog
	{
		public static void Invoke(ExchangeDialog.Resource resource, int takes, int givesGold, Action onSuccess)
		{
			if (!The.Application.ChinaGameMode)
			{
				onSuccess.SafeInvoke();
				return;
			}

			new ExchangeConfirmation(resource, takes, givesGold, onSuccess);
		}

		public ExchangeConfirmation(ExchangeDialog.Resource resource, int takes, int givesGold, Action onSuccess)
				: base("Shell/ExchangeConfirmation", "Show")
		{
			var pane = Root["Sell"];
			switch (resource)
			{
				case ExchangeDialog.Resource.Tech:
					pane["ResAmount"].Text = takes.Localize() + " <IconTech> </IconTech>";
					break;
				case ExchangeDialog.Resource.Science:
					pane["ResAmount"].Text = takes.Localize() + " <IconSci> </IconSci>";
					break;
				// Any resource other than Tech or Science gets the art icon.
				default:
					pane["ResAmount"].Text = takes.Localize() + " <IconArt> </IconArt>";
					break;
			}
			pane["RewardPrice"].Text = givesGold.Localize() + " <IconCoins> </IconCoins>";

			Root["BtnOk"].Clicked = () =>
			{
				Close();

				onSuccess.SafeInvoke();
			};
			// Cancel only closes the dialog, so onSuccess is never called.
			Root["BtnCancel"].Clicked = Close;
		}

		public override void Close()
		{
			base.Close();
		}
	}
}
