/*
 * Asks the player about update notifications once. Only "Yes" sets and saves the asked flag, so
 * after "No" Invoke shows the dialog again next time.
 */
using Lime;

namespace Match
{
	public class KeptUpdate : Dialog
	{
		public KeptUpdate() : base("Shell/KeptUpdateNew", "Show", Layer.Dialog, true, city: City.Sydney)
		{
			Root["BtnYes"].Clicked = () =>
			{
				The.ApplicationData.AskedForPushNotifications = true;
				The.ApplicationData.Save();
				Close();
			};

			Root["BtnNo"].Clicked = () =>
			{
				Close();
			};

			((IText)Root["BtnYes/Text"]).OverflowMode = TextOverflowMode.Minify;
		}

		public static void Invoke()
		{
			if (!The.ApplicationData.AskedForPushNotifications)
			{
				new KeptUpdate();
			}
		}
	}
}
