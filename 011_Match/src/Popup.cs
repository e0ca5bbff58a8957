/*
 * Base class for popups that decide whether to show through ShouldShow, which can combine
 * CheckGuardians with popup-specific conditions. The guardians are a once-only flag, set by
 * SetChecked, and a daily show limit or cooldown read from the popup's PopupProgress. After a
 * popup shows, callers record it with UpdateShownCountAndTimer, and ResetShownCountAtNewDay clears
 * the count when the local day changes.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
	public abstract class Popup
	{
		/// <summary>
		/// While true, the once guardian passes only until SetChecked has been called.
		/// </summary>
		public bool CheckOnce { get; protected set; } = true;
		private bool isChecked = false;

		protected struct PopupShowFrequency
		{
			public int Frequency;
			public int CooldownSeconds;
		}

		public abstract bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians);
		/// <summary>
		/// A null progress makes the frequency guardian fail and turns the count update and daily
		/// reset into no-ops.
		/// </summary>
		public abstract PopupProgress GetPopupProgress();

		public void SetChecked()
		{
			isChecked = true;
		}

		public void UpdateShownCountAndTimer(DateTime now)
		{
			PopupProgress progress = GetPopupProgress();
			if (progress != null) {
				progress.ShownCount++;
				progress.LastTimeShown = now;
			}
		}

		public virtual IEnumerator<object> ShowTask()
		{
			yield break;
		}

		public virtual IEnumerator<object> ShowTask(GlobalMap globalMap)
		{
			yield return ShowTask();
		}

		public virtual string GetDebugString()
		{
			return GetType().Name;
		}

		/// <summary>
		/// Compares local calendar dates: last shown at 23:50 and now 00:10 the next day resets the
		/// count to 0.
		/// </summary>
		public void ResetShownCountAtNewDay(bool promoConfigEnabled, DateTime now)
		{
			if (promoConfigEnabled) {
				PopupProgress progress = GetPopupProgress();
				if (progress != null) {
					if (now.ToLocalTime().Date != progress.LastTimeShown.ToLocalTime().Date) {
						progress.ShownCount = 0;
					}
				}
			}
		}

		public virtual bool IsPromoConfigEnabled()
		{
			return Toolbox.IsInCohort(Toolbox.GetRaveID(), The.Config.EventPopupConfigEnabledCohorts);
		}

		protected bool CheckGuardians(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
		{
			// && binds tighter than ||, so ignoreGuardians bypasses both guardians.
			return ignoreGuardians || CheckOnceGuardian() && CheckFrequencyGuardian(promoConfigEnabled, now);
		}

		private bool CheckFrequencyGuardian(bool promoConfigEnabled, DateTime now)
		{
			if (!promoConfigEnabled) {
				return true;
			}
			PopupProgress progress = GetPopupProgress();
			if (progress == null) {
				return false;
			}
			PopupShowFrequency freq = GetFrequencySettings();
			// Passes while ShownCount is below Frequency. Frequency -1 instead applies a cooldown:
			// with CooldownSeconds 3600 and a last show 30 minutes ago, it fails.
			return (progress.ShownCount < freq.Frequency || freq.Frequency == -1 && progress.LastTimeShown.AddSeconds(freq.CooldownSeconds) < now);
		}

		private bool CheckOnceGuardian()
		{
			if (CheckOnce) {
				return !isChecked;
			} else {
				return true;
			}
		}

		/// <summary>
		/// Subclasses override this for their own limits; the default uses the event popup config.
		/// </summary>
		protected virtual PopupShowFrequency GetFrequencySettings()
		{
			return new PopupShowFrequency {
				Frequency = The.Config.EventPopupFrequency,
				CooldownSeconds = The.Config.EventPopupShowAgainTimer
			};
		}
	}
}
