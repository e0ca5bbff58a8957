/*
 * Right page that lists one stamp per puzzle event. Each stamp is cloned from a template, filled
 * with the event's stamp scene and tied to the event's downloadable bundle. Clicking a stamp opens
 * the completed dialog when the bundle attaches, and otherwise toggles its download, while a
 * per-stamp task drives the progress bar and spinner. The stamp of the most recently completed
 * event becomes the tutorial target and plays a raised new-stamp animation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.PuzzleEvent;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.Map;

namespace Match.Passport
{
    class PuzzleCollectionsRightPageOld : Page
    {
        /// <summary>
        /// Captured after setup and restored when the completed dialog closes.
        /// </summary>
        private readonly string previousMusic;
        public new Widget TutorialTarget { get; private set; }
        private readonly List<DLCBundle> bundles = new List<DLCBundle>();

        public PuzzleCollectionsRightPageOld(PassportController passport, List<PuzzleInfo> puzzleEvents)
            : base(passport, $"PuzzleCollectionsRightPage_Old")
        {
            Root.RunAnimation("Shown");

            var template = Root["Events/Content/PuzzleTemplate"];
            foreach (var puzzleEvent in puzzleEvents)
            {
                // The scene path is built from the event name, so each event needs a PassportStamp
                // scene in its level folder.
                using var stamp = Node.Load($"Game/Levels/{puzzleEvent.EventName}/PassportStamp");
                var eventGroup = (Widget)template.Clone();
                eventGroup.ReplaceContentSafe(stamp);

                template.Parent.AddNode(eventGroup);

                // SetupEvent clears the record when it marks a new stamp, so only the first
                // matching event in the list is flagged.
                bool newStamp = PuzzleEventCity.LastCompletedPuzzleEvent == puzzleEvent.EventName;
                if (newStamp)
                {
                    TutorialTarget = eventGroup;
                }
                SetupEvent(eventGroup, puzzleEvent, newStamp);
            }

            // Removed once all clones exist, so only real stamps remain in the list.
            template.UnlinkAndDispose();
            PuzzleEventCity.LastCompletedPuzzleEvent = null;
            The.World.LayoutManager.Layout();
            previousMusic = The.SoundManager.Music;
        }

        private void SetupEvent(Widget eventGroup, PuzzleInfo puzzleEventData, bool newStamp)
        {
            eventGroup.RunAnimation("Complete", "StampType");
            eventGroup.HitTestTarget = true;

            var button = eventGroup.Find<Button>("Button");
            var downloadProgressAnimation = button.Animations.Find("DownloadProgress");

            // Each bundle is kept in bundles so that Dispose can unhook this page's completion
            // handler from it.
            DLCBundle bundle = DLCBundles.GetReskinnableCityBundle(puzzleEventData.EventName);
            bundle.DownloadCompletionCallback += BundleDownloadingCompleted;
            bundles.Add(bundle);

            // A download-watch task is added only when the group has no task yet.
            if (!eventGroup.Tasks.Any())
            {
                eventGroup.Tasks.Add(WaitForBundleDownload(downloadProgressAnimation, bundle, eventGroup), null).Advance(0f);
            }

            // An attached bundle opens the completed dialog and fades the music, restoring the
            // saved track when the dialog closes. Otherwise the click stops a running download or
            // starts one, and adds a new watch task if the previous one has ended.
            button.Clicked = () =>
            {
                if (bundle.Attach())
                {
                    if (newStamp)
                    {
                        eventGroup.Layer = 0;
                        eventGroup.Animations.FirstOrDefault(a => a.Id == "NewStamp").Run("Def");
                    }

                    The.SoundManager.StopMusic(0.5f);
                    new PuzzleEventCompletedDialog(puzzleEventData.EventName, () =>
                    {
                        The.SoundManager.PlayMusic(previousMusic, true, 1f, 0.5f);
                    });
                }
                else
                {
                    if (bundle.Downloading)
                    {
                        bundle.StopDownload();
                    }
                    else
                    {
                        bundle.StartDownload(false, true);
                    }

                    if (!eventGroup.Tasks.Any())
                    {
                        eventGroup.Tasks.Add(WaitForBundleDownload(downloadProgressAnimation, bundle, eventGroup), null);
                    }
                }
            };

            if (newStamp)
            {
                PuzzleEventCity.LastCompletedPuzzleEvent = null;
                var newStampAnimation = eventGroup.Animations.FirstOrDefault(a => a.Id == "NewStamp");

                // The new-stamp animation runs on layer 25 and drops back to 0 when it stops.
                eventGroup.Layer = 25;
                newStampAnimation.Run("Start");
                newStampAnimation.Stopped += () =>
                {
                    eventGroup.Layer = 0;
                };
            }
        }

        /// <summary>
        /// Only real failures are reported. A cancelled download, such as one stopped by clicking
        /// the stamp, stays silent.
        /// </summary>
        private void BundleDownloadingCompleted(DownloadResult result)
        {
            if (result.Exception != null && !result.Canceled)
            {
                Logger.Warn($"Error downloading ({result.HttpStatusCode} ) city:  {result.Exception.Message}");
                AlertDialog.ShowDownloadError(result.Exception);
            }
        }

        /// <summary>
        /// Shows the stored percentage, then waits until the bundle is downloading or installed.
        /// During the download it runs the spinner and moves the bar forward. Progress is a
        /// percentage, so 40 puts the bar 0.4 of the way from Start to End. Afterwards the bar
        /// jumps to End if installed, or stays at the last percentage, and the spinner hides.
        /// </summary>
        private IEnumerator<object> WaitForBundleDownload(Animation downloadProgressAnimation, DLCBundle bundle, Widget eventGroup)
        {
            int progress = bundle.Progress;
            Toolbox.SetProgressBar(downloadProgressAnimation, "Start", "End", progress / 100f);

            while (!bundle.Downloading && !bundle.Installed)
            {
                yield return null;
            }

            eventGroup["Spinner"].RunAnimation("Loop");

            while (bundle.Downloading)
            {
                // Only increases are applied, so the bar never moves backwards during a download.
                if (progress < bundle.Progress)
                {
                    progress = bundle.Progress;
                    Toolbox.SetProgressBar(downloadProgressAnimation, "Start", "End", progress / 100f);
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
                Toolbox.SetProgressBar(downloadProgressAnimation, "Start", "End", progress / 100f);
            }

            eventGroup["Spinner"].RunAnimation("Hide");
        }

        /// <summary>
        /// Unhooks this page from every bundle subscribed in SetupEvent.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            foreach (var bundle in bundles)
            {
                bundle.DownloadCompletionCallback -= BundleDownloadingCompleted;
            }
        }
    }
}
