/*
 * Tracks one ad show request: ad system callbacks push status and reward flags into it, and a
 * coroutine waits on them. SetStatus makes Error final, so a later close event cannot overwrite a
 * failed show. WaitTillEnd first waits up to three seconds for the ad to leave NotStarted. It then
 * waits with no limit for a terminal status, and optionally up to three more seconds for a late
 * reward.
 */
using System.Collections.Generic;
using Lime;

namespace Match.Advertisement
{
	public class AdvertisementPendingResult
	{
		public AdvertisementStatus Status { get; private set; }
		public bool Rewarded;
		bool waitForReward;

		public AdvertisementPendingResult(AdvertisementStatus status, bool waitForReward)
		{
			this.Status = status;
			this.waitForReward = waitForReward;
		}

		/// <summary>
		/// Once Error is set, every later status is ignored; a failed show followed by a close
		/// callback still ends as Error.
		/// </summary>
		public void SetStatus(AdvertisementStatus status)
		{
			if (Status == AdvertisementStatus.Error)
			{
				return;
			}
			Status = status;
		}

		private IEnumerator<object> WaitTimeout()
		{
			yield return 3; //Seconds
		}

		private IEnumerator<object> WaitStarted()
		{
			yield return Task.WaitWhile(() => Status == AdvertisementStatus.NotStarted);
		}

		private IEnumerator<object> WaitTillCompleted()
		{
			yield return Task.WaitWhile(() => Status != AdvertisementStatus.NotAvailable &&
				Status != AdvertisementStatus.Error && Status != AdvertisementStatus.Completed);
		}

		private IEnumerator<object> WaitRewarded()
		{
			yield return Task.WaitWhile(() => !Rewarded);
		}

		/// <summary>
		/// Returns silently when the ad never started or was not available; callers read Status and
		/// Rewarded afterwards.
		/// </summary>
		public IEnumerator<object> WaitTillEnd()
		{
			yield return TaskExtensions.RunParallelAny(WaitTimeout(), WaitStarted());
			if (Status == AdvertisementStatus.NotStarted)
			{
				Logger.Write("[AdvertisementPendingResult]: Ad did not started!");
				yield break;
			}
			if (Status == AdvertisementStatus.NotAvailable)
			{
				Logger.Write("[AdvertisementPendingResult]: Ad not available!");
				yield break;
			}
			if (Status == AdvertisementStatus.Shown)
			{
				Logger.Write("[AdvertisementPendingResult]: Ad started - waiting till complete");
				yield return WaitTillCompleted();
			}
			// Covers a reward callback that arrives after the close callback; gives up after the
			// timeout and leaves Rewarded false.
			if (waitForReward && Status == AdvertisementStatus.Completed && !Rewarded)
			{
				Logger.Write("[AdvertisementPendingResult]: Ad completed but not rewarded, should we wait till the reward?");
				yield return TaskExtensions.RunParallelAny(WaitRewarded(), WaitTimeout());
			}
			if (Status == AdvertisementStatus.Error)
			{
				Logger.Write("[AdvertisementPendingResult]: Error");
			}
		}
	}
}
