/*
 * Alert shown over a shaded background. Show() is a task that opens it and finishes once the
 * dialog disappears, which happens after OK closes it.
 */
using System.Collections.Generic;
using Lime;

namespace Match
{
	public class UnsupportedServerProgressVersion : Dialog
	{
		public UnsupportedServerProgressVersion() : base("Shell/SyncTip", "Show", Layer.Alert, shade:true)
		{
			Root["BtnOk"].Clicked += Close;
		}
		
		public static IEnumerator<object> Show()
		{
			var dialog = new UnsupportedServerProgressVersion();
			yield return dialog.WaitForDisappear();
		}
	}
}
