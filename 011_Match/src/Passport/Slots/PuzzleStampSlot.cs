/*
 * Base for puzzle-event stamps. It loads the event's stamp scene into the slot, looks up the
 * event's downloadable bundle and drives a download progress animation from it. One watcher
 * coroutine per EventGroup waits for the download to start, follows its percent, hides the spinner
 * at the end and calls AfterDownload when the bundle was not installed at the start. A click with
 * the bundle attached hides the indication badge; otherwise the click starts or stops the
 * download. Dispose removes the bundle completion handler.
 */
using System;
using Lime;
using Match.PuzzleEvent;
using System.Linq;
using System.Collections.Generic;

namespace Match.Passport.Slots
{
	public class PuzzleStampSlot : SlotWithTip
	{
		protected readonly PuzzleInfo Puzzle;
		protected readonly DLCBundle Bundle;
		protected bool isIndicationShown;
		public Widget EventGroup { get; private init; }

		protected override bool CanOpenTip => false;

		public PuzzleStampSlot(Widget root, PassportController passport, PuzzleInfo puzzle) : base(root, passport)
		{
			Puzzle = puzzle;
			EventGroup = Node.Load<Widget>("Game/Levels/" + puzzle.EventName + "/PassportStamp");
			root.AddNode(EventGroup);
			Bundle = DLCBundles.GetReskinnableCityBundle(puzzle.EventName);
			Bundle.DownloadCompletionCallback += BundleDownloadingCompleted;
			GetButton().Clicked += OnClicked;
			Animation downloadProgressAnimation = GetButton().Animations.Find("DownloadProgress");
			if (!EventGroup.Tasks.Any())
			{
				// Advance(0) runs the first step at once, so the bar shows the current percent
				// before the first frame.
				EventGroup.Tasks.Add(WaitForBundleDownload(downloadProgressAnimation, Bundle, EventGroup)).Advance(0);
			}
			if (Puzzle.ShouldShowIndicationBadge())
			{
				EventGroup["CounterGroupGroup"].RunAnimation("Shown");
				isIndicationShown = true; 
			}
			The.ApplicationData.SaveOnNextFrame();
		}

		protected void PlayCity()
		{
			new MapLoader("Shell/LoadingCrossfadeClouds", Puzzle.City, () => Passport.Close?.Invoke());
		}

		protected virtual void OnClickedWithReadyBundle()
		{
			if (isIndicationShown)
			{
				EventGroup["CounterGroupGroup"].RunAnimation("Hide");
				isIndicationShown = false;
				// The cleared flag is written to progress and saved, so the badge stays hidden
				// when the passport is opened again.
				The.Progress.PuzzleEventData.GetPuzzleEventProgress(Puzzle.City).ShouldShowIndicationBadge = false;
				The.ApplicationData.SaveOnNextFrame();
			}
		}
		
		protected override void OnClicked()
		{
			if (Bundle.Attach())
			{
				OnClickedWithReadyBundle();
				return;
			}
			// A tap on a bundle that is downloading cancels the download instead of restarting it.
			if (Bundle.Downloading)
			{
				Bundle.StopDownload();
			}
			else
			{
				Bundle.StartDownload(false, true);
			}
			if (!EventGroup.Tasks.Any())
			{
				Animation downloadProgressAnimation = GetButton().Animations.Find("DownloadProgress");
				EventGroup.Tasks.Add(WaitForBundleDownload(downloadProgressAnimation, Bundle, EventGroup));
			}
		}
		
		private void BundleDownloadingCompleted(DownloadResult result)
		{
			// Canceled downloads, such as one stopped by a second tap, log nothing and show no
			// error dialog.
			if (result.Exception != null && !result.Canceled)
			{
				Logger.Warn($"Error downloading ({result.HttpStatusCode}  ) city:   {result.Exception.Message}");
				AlertDialog.ShowDownloadError(result.Exception);
			}
		}
		
		protected IEnumerator<object> WaitForBundleDownload(Animation downloadProgressAnimation, DLCBundle bundle, Widget eventGroup)
		{
			int progress = bundle.Progress;
			// Read before waiting; AfterDownload runs after the loop whenever the bundle was not
			// installed at this point.
			bool wasBundleInstalled = Bundle.Installed;
			Toolbox.SetProgressBar(downloadProgressAnimation, "Start", "End", progress / 100.0f);
			// Idles until a download starts; if the bundle is already installed, both loops are
			// skipped.
			while (!bundle.Downloading && !bundle.Installed)
			{
				yield return null;
			}
			eventGroup["Spinner"].RunAnimation("Loop");
			while (bundle.Downloading)
			{
				// Only moves the bar forward; percent becomes a fraction, so 45 gives 0.45.
				if (progress < bundle.Progress)
				{
					progress = bundle.Progress;
					Toolbox.SetProgressBar(downloadProgressAnimation, "Start", "End", progress / 100.0f);
				}
				yield return null;
			}
			progress = bundle.Progress;
			if (bundle.Installed)
			{
				downloadProgressAnimation.Run("End");
			}
			else
			{
				Toolbox.SetProgressBar(downloadProgressAnimation, "Start", "End", progress / 100.0f);
			}
			eventGroup["Spinner"].RunAnimation("Hide");
			if (!wasBundleInstalled)
			{
				AfterDownload();
			}
		}

		protected virtual void AfterDownload()
		{
		}
		
		public override void Dispose()
		{
			Bundle.DownloadCompletionCallback -= BundleDownloadingCompleted;
			base.Dispose();
		}
	}
}
