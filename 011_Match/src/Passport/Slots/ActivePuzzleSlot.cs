/*
 * Shows a puzzle stamp whose event is in progress. On creation it plays the "New" stamp type and
 * fills the progress bar with collected pieces over total pieces. After that it rewrites a
 * countdown text on each widget update. A click opens the city promo dialog when the bundle
 * attaches; otherwise it starts the download, shows a waiting tutorial when online and makes sure
 * a download watcher runs, whose AfterDownload plays the city. The Updated handler added in the
 * constructor is removed again in Dispose.
 */
using System;
using System.Linq;
using Lime;
using Match.PuzzleEvent;
using TravelMatch.Types.Sam;

namespace Match.Passport.Slots
{
	public class ActivePuzzleSlot : PuzzleStampSlot
	{
		private readonly RichText progress;
		private readonly string progressTemplate;
		private readonly Action onPuzzleClicked;
		private readonly int totalPieces;
		private readonly int totalPiecesCollected;
		/// <summary>
		/// Starts at MaxValue so the first Update always passes the one-second check and writes the
		/// text.
		/// </summary>
		private TimeSpan savedTime = TimeSpan.MaxValue;

		public ActivePuzzleSlot(Widget root, PassportController passport, PuzzleInfo puzzle, Action onPuzzleClicked = null) : base(root, passport, puzzle)
		{
			this.onPuzzleClicked = onPuzzleClicked;
			EventGroup.RunAnimation("New", "StampType");
			progress = Root.Find<RichText>("Progress");
			// The raw template is kept so each Update localizes from the original text, not from
			// text that was already filled in.
			progressTemplate = progress.Text;
			totalPieces = PuzzleEventCollectionsConfig.GetPuzzlePiecesTotal(Puzzle);
			totalPiecesCollected = PuzzleEventCollectionsConfig.GetPuzzlePiecesCollected(Puzzle);
			// Float division: for example, 3 of 12 pieces sets the bar to 0.25.
			float progressFraction = (float)totalPiecesCollected / totalPieces;
			Toolbox.SetProgressBar(EventGroup["StateProgress"], "Start", "End", progressFraction);
			Root.Updated += Update;
		}
		
		protected override void OnClickedWithReadyBundle()
		{
			new PuzzleCityPromoDialog(Puzzle.City, Puzzle.EventName, (accepted, hideReminder) =>
			{
				if (accepted)
				{
					PlayCity();
				}
			});
			// The base call hides the indication badge and saves; the optional callback runs only
			// after that.
			base.OnClickedWithReadyBundle();
			onPuzzleClicked?.Invoke();
		}
		
		protected override void OnClicked()
		{
			if (Bundle.Attach())
			{
				OnClickedWithReadyBundle();
				return;
			}
			// Unlike the base OnClicked, a running download is left alone here, so a second tap
			// only shows the tutorial again.
			if (!Bundle.Downloading)
			{
				Bundle.StartDownload(false, true);
			}
			if (Toolbox.IsNetworkAvailable())
			{
				TutorialScene tutorialScene = new TutorialScene(new TutorialInfo
				{
					Text = "[26883]Downloading new content. Please wait a while.",
					Accent = TutorialAccent.None,
					SamAnimation = SamAnimation.Bye,
					CloseMode = TutorialCloseMode.TapAnywhere
				});
				tutorialScene.ReloadFrame();
			}
			// Only one watcher task runs per EventGroup; the one started in the base constructor
			// may still be running.
			if (!EventGroup.Tasks.Any())
			{
				Animation downloadProgressAnimation = GetButton().Animations.Find("DownloadProgress");
				EventGroup.Tasks.Add(WaitForBundleDownload(downloadProgressAnimation, Bundle, EventGroup));
			}
		}

		protected override void AfterDownload()
		{
			PlayCity();
		}

		private TimeSpan GetTimeLeft()
		{
			return Puzzle.City.GetUnlockRemainingTime();
		}
		
		private void Update(float delta)
		{
			TimeSpan unlockRemainingTime = GetTimeLeft();
			// Remaining time only shrinks, so the text is rewritten only once it has dropped by a
			// full second. For example, with 10:00:05 saved and 10:00:04.6 now, the 0.4 s
			// difference is skipped.
			if ((savedTime - unlockRemainingTime) < TimeSpan.FromSeconds(1))
			{
				return;
			}
			savedTime = unlockRemainingTime;
			progress.Text = progressTemplate.Localize(totalPiecesCollected, totalPieces, Toolbox.GetFormattedTime(unlockRemainingTime, useDays: true));
		}

		public override void Dispose()
		{
			Root.Updated -= Update;
			base.Dispose();
		}
	}
}
