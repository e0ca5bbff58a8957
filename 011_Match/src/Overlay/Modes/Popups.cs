/*
 * While a global map is visible, shows the event popup config. Then, for each pending or shown
 * popup that would show now, it shows how many displays remain today and when the popup may show
 * again.
 */
using System;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs.Map;

namespace Match.Overlay.Modes
{
	public class Popups : OverlayMode
	{
		public Popups() : base("Popups")
		{
		}

		public override void Update(float delta)
		{
			var map = Dialog.VisibleDialogs.Where(d => d is global::Match.GlobalMap).FirstOrDefault() as global::Match.GlobalMap;
			if (map == null)
				return;

			var promoConfigEnabled = Toolbox.IsInCohort(Toolbox.GetRaveID(), The.Config.EventPopupConfigEnabledCohorts);
			var now = TimeServer.GetTime();
			
			AddInfoString($"Config : {(promoConfigEnabled ? "enabled" : "disabled")} |" +
			              $" TimesPerDay: {The.Config.EventPopupFrequency}{(The.Config.EventPopupFrequency == -1 ? "(infinity)" : "")}|" +
			              $" Timer: {The.Config.EventPopupShowAgainTimer}");

			if (map.PopupManager != null)
			{
				foreach (var popup in map.PopupManager.PendingPopups.Concat(map.PopupManager.ShownPopups).ToArray())
				{
					if (!popup.ShouldShow(promoConfigEnabled, now, true))
						continue;

					// The flag passed here is constant true, so the fallback branch below runs
					// only for a null popup progress.
					AddPopupString(popup.GetDebugString(), true, now, popup.GetPopupProgress());
				}
			}
		}
		
		
		void AddPopupString(string name, bool promoConfigEnabled, DateTime now, PopupProgress popupProgress)
		{
			string exStatus;
			string nextShowProgress;
			if (promoConfigEnabled && popupProgress != null)
			{
				// A frequency of -1 means unlimited; otherwise, for example, a frequency of 3 with
				// 1 shown leaves 2.
				nextShowProgress = (The.Config.EventPopupFrequency == -1) ? "infinity" : 
					(The.Config.EventPopupFrequency - popupProgress.ShownCount).ToString();

				// Seconds until the show-again timer runs out, for example a 3600 timer with the
				// last show 600 s ago gives 3000; a negative value means ready.
				var exTimeLeft = The.Config.EventPopupShowAgainTimer - (now - popupProgress.LastTimeShown).TotalSeconds;
				exStatus = exTimeLeft < 0 ? "ready" : "next in: " + Toolbox.GetFormattedTime((long)exTimeLeft, true, false, false);
			}
			else
			{
				exStatus = "ready";
				nextShowProgress = "infinity";
			}
			AddInfoString($"{name}: {exStatus} | times left today: {nextShowProgress}");
		}
	}
}
