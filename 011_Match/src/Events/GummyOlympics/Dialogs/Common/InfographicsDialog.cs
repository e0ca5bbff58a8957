/*
 * A dialog that starts loading its scene as soon as it is built. The Android back button closes
 * it. Once the show animation reaches its Shown marker, a click anywhere on the root also closes
 * it.
 */
using System.Collections.Generic;
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.Common
{
	public class InfographicsDialog : AsyncDialog
	{
		protected override float inputActivationDelay => 1f;

		public InfographicsDialog(string scenePath) :
			base(scenePath, "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None, true, false)
		{
			StartLoading();
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}

		protected override IEnumerator<object> InitializeTask()
		{
			// Click-to-close is enabled only after the Shown marker fires, so a tap during the
			// show animation cannot dismiss the dialog.
			Root.DefaultAnimation.Markers["Shown"].CustomAction += () =>
			{
				Root.HitTestTarget = true;
				Root.Clicked = Close;
			};
			yield break;
		}
	}
}
