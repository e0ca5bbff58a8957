/*
 * An alert-layer dialog whose Try Again button simply closes it.
 */
using Lime;

namespace Match
{
	public class NoNetworkAlertDialog : Dialog
	{
		public NoNetworkAlertDialog() : base("Shell/NoNetworkRetry", "Show", Layer.Alert)
		{
			var tryAgainBtn = Root["BtnTryAgain"];
			tryAgainBtn.Clicked += Close;
		}
	}
}
