/*
 * Drives the passport icon widget. It wires the click handler, hides the icon when passports are
 * suppressed, updates the unclaimed reward counter every frame, and animates the sync indicator
 * from the passport manager's status. The status is applied once at construction with atStart
 * true, then on each StatusChanged event. Dispose removes that subscription, so the owner must
 * call it when the icon goes away.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match.Passport
{
	public class PassportIcoControl : IDisposable
	{
		private Widget root;

		public PassportIcoControl(Widget root, Action onClick)
		{
			this.root = root;
			this.root["BtnPassport"].Clicked = onClick;
			root.RunAnimation("Shown");
			this.root.Tasks.Add(UpdateRewardCounterTask());
			this.root.Visible = !The.Progress.ShouldSuppressPassports();
			HandleStatus(true);
			PassportManager.Instance.StatusChanged += HandleStatus;
		}

		IEnumerator<object> UpdateRewardCounterTask()
		{
			Widget rewardGroup = root["PassportRewards"];
			while (true) {
				int rewardCount = PassportController.UnclaimedRewardsCount;
				rewardGroup.Visible = rewardCount > 0;
				if (rewardGroup.Visible) {
					rewardGroup["Counter"].Text = rewardCount.Localize();
				}
				yield return 0;
			}
		}

		private void HandleStatus()
		{
			HandleStatus(false);
		}

		private void HandleStatus(bool atStart)
		{
			switch (PassportManager.Instance.Status) {
			case PassportStatus.Available:
				// At construction an Available status shows the idle Def state; only a later
				// change to Available plays Connect.
				root["IcoSyncGroup"].RunAnimation(atStart ? "Def" : "Connect");
				break;
			case PassportStatus.Unavailable:
			case PassportStatus.DownloadingPaused:
				root["IcoSyncGroup"].RunAnimation("Def");
				break;
			case PassportStatus.Downloading:
				root["IcoSyncGroup"].RunAnimation("Connecting");
				break;
			}
		}

		#region IDisposable implementation

		public void Dispose()
		{
			PassportManager.Instance.StatusChanged -= HandleStatus;
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
