/*
 * Asks the user to confirm sending a free life to a friend; Yes runs onOk and closes only when
 * online, otherwise an alert appears and the dialog stays open.
 */
using System;
using Lime;

namespace Match
{
	public class SendLifeBack : Dialog
	{

		public SendLifeBack (Social.SocialUser friend, Action onOk) :
			base("Shell/SendLifeBack", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
		{
			Root ["Text"].Text = "[35]Sending a free life to {0} as a gratitude.".Localize(friend.LocalizedName);

			Root ["BtnYes"].Clicked = () => {
				if (Toolbox.IsNetworkAvailable())
				{
					onOk.SafeInvoke();
					Close();
				}
				else
				{
					new NoInternetConnectionDialog(Layer.Alert);
				}
			};

			Root ["BtnNo"].Clicked = () => {
				Close();
			};
		}

	}

}
