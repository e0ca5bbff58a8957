/*
 * Shows the start splash dialog and offers coroutines that wait, one step at a time, until its
 * animation reaches the Done marker, then optionally run a callback.
 */
using System.Collections.Generic;
using Lime;

namespace Match
{
	public class Splash : Dialog
	{
		public bool Done { get; private set; }

		public Splash() : base("Shell/Splash", "Start", Layer.Dialog, true, City.Sydney, false)
		{
			Root.Markers["Done"].CustomAction += () =>
				Done = true;
		}

		public static IEnumerator<object> Show()
		{
			var splash = new Splash();
			while (!splash.Done)
				yield return 0;
		}

		public static IEnumerator<object> Show(System.Action onSplashClosed)
		{
			yield return Show();

			onSplashClosed.SafeInvoke();
		}
	}
}
