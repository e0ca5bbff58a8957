/*
 * Builds the passport right page of completed decorative events from template nodes under
 * Events/Content. All templates are unlinked, the one matching each completed progress by first
 * child id is re-added in list order, and the rest are disposed. Clicking an event's Complete
 * button opens its dialog when the bundle attaches and assets are available. Otherwise it starts
 * or stops the download while a coroutine on the event group animates the progress bar and
 * spinner. A stamp not yet marked as shown gets the NewStamp highlight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.DecorativeEvents;
using Match.ScreensAndDialogs;

namespace Match.Passport
{
	internal class DecorativeEventsRightPage : Page
	{
		public Widget TutorialTarget { get; private set; }

		readonly List<DLCBundle> bundles = new List<DLCBundle>();

		public DecorativeEventsRightPage(PassportController passport, List<CompletedDecorativeEventProgress> completedEventProgresses) : base(passport, PredefinedWidgetNames.DecorativeEventPage)
		{
			Root.RunAnimation(PredefinedAnimationNames.Shown);

			var existingNodes = new List<Node>();

			var event_group_nodes = Root["Events/Content"].Nodes.ToArray();
			foreach (var node in event_group_nodes)
			{
				node.Unlink();
			}

			foreach (var decorativeEventProgress in completedEventProgresses)
			{
				// Throws if a completed event has no matching template node.
				var eventNode = event_group_nodes.First(n => n.Nodes[0].Id == decorativeEventProgress.EventName);
				Root["Events/Content"].Nodes.Add(eventNode);
				var eventName = eventNode.Nodes[0].Id;
				SetupEvent(eventName, decorativeEventProgress, !decorativeEventProgress.StampCompletionShown);
				existingNodes.Add(eventNode);
			}

			foreach (var n in event_group_nodes.Except(existingNodes))
			{
				n.Dispose();
			}

			The.World.LayoutManager.Layout();
		}

		private void SetupEvent(string name, CompletedDecorativeEventProgress progress, bool newStamp)
		{
			var eventGroup = Root["Events/" + name + "Group"];
			eventGroup[name].RunAnimation("Complete");
			eventGroup.HitTestTarget = true;
			var btnComplete = eventGroup.Find<Button>("Complete");
			var downloadProgressAnimation = btnComplete.Animations.Find("DownloadProgress");

			var ev = The.EventManager.DecorativeEvent;

			var bundle = DLCBundles.GetDecorativeEventBundle(DecorativeEvent.GetBundleName(progress.EventName));
			bundle.DownloadCompletionCallback += BundleDownloadingCompleted;
			bundles.Add(bundle);
			// Prevents stacked watchers: a new one is added here or on click only when the group
			// has no running task.
			if (!eventGroup.Tasks.Any())
			{
				eventGroup.Tasks.Add(WaitForBundleDownload(downloadProgressAnimation, bundle, eventGroup)).Advance();
			}
			btnComplete.Clicked = () =>
			{
				// Only the event bundle must attach here; assets are checked after it attaches.
				if (bundle.Attach() && ev.IsAssetsAvailable(progress))
				{
					World.Instance.Tasks.Add(ShowDialog(eventGroup, progress, newStamp));
				}
				else
				{
					if (bundle.Downloading) {
						bundle.StopDownload();
					} else {
						bundle.StartDownload();
					}
					if (!eventGroup.Tasks.Any()) {
						eventGroup.Tasks.Add(WaitForBundleDownload(downloadProgressAnimation, bundle, eventGroup));
					}
				}
			};

			if (newStamp)
			{
				TutorialTarget = eventGroup;

				var tutorialAnim = eventGroup.Animations.FirstOrDefault(a => a.Id == "NewStamp");
				// Marking the stamp as shown on the progress means later page builds pass newStamp
				// as false.
				progress.StampCompletionShown = true;
				if (tutorialAnim != null)
				{
					// The group is lifted to layer 25 only when a NewStamp animation exists, and
					// drops back to 0 when it stops or when the dialog closes.
					eventGroup.Layer = 25;
					tutorialAnim.Run("Start");
					tutorialAnim.Stopped += () => { eventGroup.Layer = 0; };
				}
			}
		}

		private IEnumerator<object> ShowDialog(Widget eventGroup, CompletedDecorativeEventProgress progress, bool newStamp)
		{
			var ev = The.EventManager.DecorativeEvent;
			yield return ev.ShowDialog(Passport.Root, progress);

			if (newStamp) {
				eventGroup.Layer = 0;
				var anim = eventGroup.Animations.FirstOrDefault(a => a.Id == "NewStamp");
					anim?.Run("Def");
			}
		}

		void BundleDownloadingCompleted(DownloadResult result)
		{
			if (result.Exception != null && !result.Canceled) {
				Logger.Warn($"Error downloading ({result.HttpStatusCode} ) city:  {result.Exception.Message}");
				AlertDialog.ShowDownloadError(result.Exception);
			}
		}

		/// <summary>
		/// Percent values from bundle.Progress are scaled by 1/100, e.g. 70 becomes 0.7. The bar
		/// waits for a download to start or the bundle to be installed, updates only on rising
		/// values, then ends at End if installed or at the last value if stopped.
		/// </summary>
		private IEnumerator<object> WaitForBundleDownload(Animation downloadProgressAnimation, DLCBundle bundle, Widget eventGroup)
		{
			var progress = bundle.Progress;
			Toolbox.SetProgressBar(downloadProgressAnimation, "Start", "End", progress / 100f);
			while (!bundle.Downloading && !bundle.Installed) {
				yield return null;
			}
			eventGroup["Spinner"].RunAnimation("Loop");
			while (bundle.Downloading) {
				if (progress < bundle.Progress) {
					progress = bundle.Progress;
					Toolbox.SetProgressBar(downloadProgressAnimation, "Start", "End", progress / 100f);
				}
				yield return null;
			}
			progress = bundle.Progress;
			if (bundle.Installed) {
				downloadProgressAnimation.Run(PredefinedAnimationNames.End);
			} else {
				Toolbox.SetProgressBar(downloadProgressAnimation, "Start", "End", progress / 100f);
			}
			eventGroup["Spinner"].RunAnimation("Hide");
		}

		public override void Dispose()
		{
			// Unhooking the completion handler keeps finished downloads from calling back into
			// this page.
			base.Dispose();
			foreach (var bundle in bundles) {
				bundle.DownloadCompletionCallback -= BundleDownloadingCompleted;
			}
		}
	}
}
