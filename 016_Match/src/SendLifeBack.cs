/*
 * Confirms sending a friend a free life; Yes runs the callback and closes, No only closes.
 */
using Lime;
using Match.Social;

namespace Match
{
	public class SendLifeBack : Dialog
	{
		public SendLifeBack(SocialUser friend, System.Action onOk) : base("Shell/SendLifeBack", "Show")
		{
			Root["Text"].Text = "[35]Sending a free life to {0} as a gratitude.".Localize(friend.LocalizedName);
			Root["BtnYes"].Clicked = delegate
			{
				onOk.SafeInvoke();
				Close();
			};
			Root["BtnNo"].Clicked = delegate { Close(); };
		}
	}
}
