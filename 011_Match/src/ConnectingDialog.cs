/*
 * Opens the shared wait dialog and plays its waiting animation.
 */
using Lime;

namespace Match
{
	public class ConnectingDialog : Dialog
	{
		public ConnectingDialog() : base("Shell/Wait", "Show", Layer.Options, false)
		{
			Root["Dialog"].RunAnimation("Wait");
		}
	}
}
