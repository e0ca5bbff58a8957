/*
 * A startup dialog that downloads and attaches the DLC bundles that are still missing and shows an
 * overall percentage bar. The constructor chooses the bundles and starts loading the layout.
 * InitializeTask then adds either a simulated run or the real download task to Root.Tasks. The
 * download task works through the bundles one at a time, retrying failures and showing alert
 * dialogs as needed. IsFinished becomes true only at the end of whichever task ran.
 */
using Lime;
using System;
using System.Collections.Generic;

namespace Match
{
	public class IntroDownloadDialog : AsyncDialog
	{
		private readonly List<DLCBundle> bundles;
		private readonly bool simulate;
		private Widget progressGroup;

		public bool IsFinished { get; private set; }

		public IntroDownloadDialog(bool simulate = false) : base("Shell/IntroDownloadDialog", "Show")
		{
			this.simulate = simulate;
			bundles = new List<DLCBundle>();
			// Installed bundles are skipped. If the list ends up empty, the download loop does
			// nothing and progress jumps straight to 1.
			if (!DLCBundles.Main.Installed)
				bundles.Add(DLCBundles.Main);
			if (DLCBundles.NeedDownloadSydneyBundle() && !DLCBundles.Sydney.Installed)
				bundles.Add(DLCBundles.Sydney);
			if (DLCBundles.NeedDownloadVipAccountBundle() && !DLCBundles.VipAccount.Installed)
				bundles.Add(DLCBundles.VipAccount);

			StartLoading();
		}

		protected override IEnumerator<object> InitializeTask()
		{
			progressGroup = Root["ProgressGroup"];
			if (simulate)
				Root.Tasks.Add(SimulateDownloadAndCloseTask);
			else
				Root.Tasks.Add(DownloadAndCloseTask);
			yield break;
		}

		private IEnumerator<object> SimulateDownloadAndCloseTask()
		{
			// The simulated run advances one step per frame over 240 frames.
			for (var i = 0; i < 240; ++i)
			{
				SetProgress(i / 240f);
				yield return null;
			}
			SetProgress(1);
			IsFinished = true;
		}

		private IEnumerator<object> DownloadAndCloseTask()
		{
			var maxProgressValue = bundles.Count;
			var downloadedBundles = 0;
			foreach (var bundle in bundles)
			{
				var fails = 0;
				bundle.StartDownload(false, true);
				while (!bundle.Installed)
				{
					// Progress counts finished bundles plus the current bundle's fraction. For
					// example, with 3 bundles, 1 done and the current one at 50, the value is (1 +
					// 0.5) / 3 = 0.5.
					var currentProgress = (downloadedBundles + bundle.Progress / 100f) / maxProgressValue;
					SetProgress(currentProgress);
					if (bundle.DownloadFail)
					{
						// A bundle missing on the server always shows the error dialog and then
						// restarts. It does not count toward fails.
						if (bundle.NotFoundOnServer)
						{
							yield return OpenBundleErrorDialogAndWait();
							bundle.StartDownload(false, true);
						}
						else if (!NetworkMonitor.Instance.IsAvailable)
						{
							yield return OpenNoNetworkDialogAndWait();
							bundle.StartDownload(false, true);
						}
						else
						{
							// For other failures while the network is up, the first two retries
							// come after a yield of 5. The third shows the error dialog and resets
							// the counter, so the cycle repeats without limit.
							if (++fails < 3)
							{
								yield return 5;
							}
							else
							{
								yield return OpenBundleErrorDialogAndWait();
								fails = 0;
							}
							bundle.StartDownload(false, true);
						}
					}
					else
					{
						yield return null;
					}
				}
				var attachResult = new TaskResult<bool>();
				// Attaching happens only after the bundle reports Installed.
				yield return bundle.AttachTask(attachResult, false);
				if (attachResult.Value) 
				{
					yield return 1; // Need wait for assets to be initialized
				}
				downloadedBundles++;
				yield return 1; // Need wait for attached bundle to be de-initialized
			}
			SetProgress(1);
			IsFinished = true;
		}

		private IEnumerator<object> OpenNoNetworkDialogAndWait()
		{
			var dialog = new NoNetworkAlertDialog();
			yield return dialog.WaitForDisappear();
		}

		private IEnumerator<object> OpenBundleErrorDialogAndWait()
		{
			var dialog = new BundleDownloadAlertDialog();
			yield return dialog.WaitForDisappear();
		}

		private void SetProgress(float currentProgress)
		{
			Toolbox.SetProgressBar(
				progressGroup["Progress"], 
				"Start",
				"End",
				currentProgress);
			// The percentage is floored, so 0.999 shows as 99.
			progressGroup.Find<SimpleText>("DownloadingText").SetLocalizeArguments(((int)Math.Floor(currentProgress * 100)).Localize("N0"));
		}
	}
}
