/*
 * Lists completed lite decorative events on a passport right page. Template nodes under
 * Events/Content are unlinked, the one matching each completed progress is re-added in the order
 * of completedEventProgresses, and unused templates are disposed. Each event's button opens the
 * event dialog once the common and event bundles attach and assets exist, and otherwise toggles
 * the bundle download while a per-group coroutine drives the progress bar and spinner. Events
 * whose passport tutorial was not shown get a one-time highlight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.DecorativeEvents;
using Match.DecorativeEventsLite;
using Match.ScreensAndDialogs;

namespace Match.Passport
{
	internal class DecorativeEventsLiteRightPage : Page
	{
		public Widget TutorialTarget { get; private set; }

		readonly List<DLCBundle> bundles = new List<DLCBundle>();

		public DecorativeEventsLiteRightPage(PassportController passport, IEnumerable<CompletedDecorativeEventLiteProgress> completedEventProgresses) : base(passport, "DecorativeEventLitePage")
		{
			Root.RunAnimation(PredefinedAnimationNames.Shown);

			var existingNodes = new List<Node>();

			var event_group_nodes = Root["Events/Content"].Nodes.ToArray();
			foreach (var node in event_group_nodes)
			{
				node.Unlink();
			}

			foreach (var e in completedEventProgresses)
			{
				// First throws when no template's first child id matches the event name, so every
				// completed event needs a node in the page scene.
				var eventNode = event_group_nodes.First(n => n.Nodes[0].Id == e.EventName);
				Root["Events/Content"].Nodes.Add(eventNode);
				var eventName = eventNode.Nodes[0].Id;
				SetupEvent(eventName, e, !e.PassportTutorialShown);
				existingNodes.Add(eventNode);
			}

			foreach (var n in event_group_nodes.Except(existingNodes))
			{
				n.Dispose();
			}

			The.World.LayoutManager.Layout();
		}

		private void SetupEvent(string name, CompletedDecorativeEventLiteProgress progress, bool newStamp)
		{
			var eventGroup = Root["Events/" + name + "Group"];
			eventGroup[name].RunAnimation("Complete");
			eventGroup.HitTestTarget = true;
			var btnComplete = eventGroup.Find<Button>("Complete");
			var downloadProgressAnimation = btnComplete.Animations.Find("DownloadProgress");

			var ev = The.EventManager.DecorativeEventLite;

			var bundle = DLCBundles.GetDecorativeEventLiteBundle(DecorativeEventLite.GetBundleName(progress.EventName));
			bundle.DownloadCompletionCallback += BundleDownloadingCompleted;
			bundles.Add(bundle);
			// At most one download watcher runs per event group; it is advanced once immediately,
			// so its first progress-bar update happens during setup.
			if (!eventGroup.Tasks.Any())
			{
				eventGroup.Tasks.Add(WaitForBundleDownload(downloadProgressAnimation, bundle, eventGroup)).Advance();
			}
			btnComplete.Clicked = () => {
				// Short-circuit order: the common bundle is attached first, then the event bundle,
				// and assets are checked only when both attach.
				if (DLCBundles.DecorativeEventCommon.Attach() && bundle.Attach() && ev.IsAssetsAvailable(progress)) {
					World.Instance.Tasks.Add(ShowDialog(eventGroup, progress, newStamp));
				} else {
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

				// The flag is saved right away, so the highlight plays on this opening only; the
				// group sits on layer 25 until the NewStamp animation stops.
				progress.PassportTutorialShown = true;
				The.ApplicationData.Save();

				var tutorialAnim = eventGroup.Animations.FirstOrDefault(a => a.Id == "NewStamp");
				eventGroup.Layer = 25;
				if (tutorialAnim != null) {
					tutorialAnim.Run("Start");
					tutorialAnim.Stopped += () => {
						eventGroup.Layer = 0;
					};
				}
			}
		}

		private IEnumerator<object> ShowDialog(Widget eventGroup, CompletedDecorativeEventLiteProgress progress, bool newStamp)
		{
			var ev = The.EventManager.DecorativeEventLite;
			yield return ev.ShowDialog(Passport.Root, progress);

			if (newStamp) {
				eventGroup.Layer = 0;
				var anim = eventGroup.Animations.FirstOrDefault(a => a.Id == "NewStamp");
					anim?.Run("Def");
			}
		}

		void BundleDownloadingCompleted(DownloadResult result)
		{
			// Canceled downloads, such as one stopped by a second click, raise no alert.
			if (result.Exception != null && !result.Canceled) {
				Logger.Warn($"Error downloading ({result.HttpStatusCode}) city: {result.Exception.Message}");
				AlertDialog.ShowDownloadError(result.Exception);
			}
		}

		/// <summary>
		/// Runs in three phases: it waits until the bundle starts downloading or is installed,
		/// follows the download with a looping spinner, then settles the bar. Progress is a
		/// percentage, so 45 maps to 0.45, and it only moves forward: a reading of 40 after 45 is
		/// ignored. An installed bundle jumps to the End marker; a stopped one keeps the last
		/// reading.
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
			base.Dispose();
			foreach (var bundle in bundles) {
				bundle.DownloadCompletionCallback -= BundleDownloadingCompleted;
			}
		}
	}
}
