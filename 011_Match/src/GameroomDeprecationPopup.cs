/*
 * Popup whose ShouldShow always returns false; its ShowTask opens the deprecation dialog and waits
 * until it disappears.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
	class GameroomDeprecationPopup : Popup
	{
		public override PopupProgress GetPopupProgress()
		{
			return The.Progress.CommonPopupsProgress.GameroomDeprecationPopupProgress;
		}

		public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
		{
			return false;
		}

		public override IEnumerator<object> ShowTask()
		{
			yield return new GameroomDeprecationDialog((bool accepted, bool remainder) =>
			{
				// With the toggle set, stores the configured reset index and records the current
				// server time as the omission date.
				if (remainder)
				{
					The.Progress.CommonPopupsProgress.GameroomDeprecationPopupResetIndex = The.Config.GameroomDeprecationPopupResetIndex;
					GetPopupProgress().OmissionDate = TimeServer.GetTime();
				}
				// Accepting opens an external web page in the browser.
				if(accepted)
				{
					Toolbox.OpenBrowser("https://www.game-publisher.example/game/announcements.html");
				}
			}).WaitForDisappear();
		}
	}
}
