/*
 * Alert dialog with a fixed localized message; ShowIfNeeded returns null and shows nothing.
 */
using Lime;

namespace Match
{
	public class CarnivalNotSupportedDialog : AlertDialog
	{
		public CarnivalNotSupportedDialog() : base("[4851]Carnival supported only on iOS devices")
		{
		}

		public static CarnivalNotSupportedDialog ShowIfNeeded()
		{
			return null;
		}
	}
}
