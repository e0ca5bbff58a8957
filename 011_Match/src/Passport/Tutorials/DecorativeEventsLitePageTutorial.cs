/*
 * Runs a two-step passport hint for the Lite decoration event, shown only once a Lite event
 * progress has been completed. It first circles the Lite bookmark tab and waits for a tap, then
 * waits for the passport to open and settle. Next it circles the Complete button on the Lite right
 * page. While each hint is up, input is restricted to its target, and the hint's ReleaseCallback
 * lifts that restriction. Sam's skin comes from the current event only while the event is active.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using TravelMatch.Types.Sam;
using Match.DecorativeEventsLite;
using Match.Tutorial;
using static Lime.Task;

namespace Match.Passport.Tutorials
{
	public class DecorativeEventsLitePageTutorial : PassportTutorial
	{
		public DecorativeEventsLitePageTutorial(PassportTutorials controller) : base(controller)
		{
		}

		public override TutorialType Type => TutorialType.DecorativeEventLitePassport;
		/// <summary>
		/// Adds to the base not-yet-shown check: at least one completed Lite event progress must
		/// exist.
		/// </summary>
		public override bool CanShow => base.CanShow && The.Progress.DecorativeEventLiteData.CompletedDecorativeEventProgresses.Any();

		public override bool CheckPage(PageSpread page)
		{
			// Returns false for every page, so page matching never selects this tutorial.
			return false;
		}

		protected override IEnumerator<object> Execute()
		{
			// Stays null when the event is inactive; null is also ShowTutorialScene's default skin
			// argument.
			var samSkin = default(SamSkin?);

			if (The.EventManager.DecorativeEventLite.IsActive()) {
				samSkin = The.EventManager.DecorativeEventLite.GetSamSkin(The.Progress.DecorativeEventLiteData.CurrentProgress.EventName);
			}

			// The first hint's lambdas capture this variable, not its value; it is reassigned to
			// the page target only after that hint has disappeared.
			Widget target = Root["BtnDecorationLite/BtnBookmark"];
			var tutorialInfo = new TutorialInfo {
				Highlight = TutorialHighlight.None,
				CalcTargetPoint = () => target["Ico"].CalcPositionInSpaceOf(The.World),
				Text = I.Texts.Get("24856", "Tap on the decoration Lite tab"),
				Accent = TutorialAccent.Circle,
				CalcCircleAccentRadius = () => Mathf.Max(target.Size.X, target.Size.Y),
				ReleaseCallback = _ => { target.Input.DerestrictScope(); },
				CloseMode = TutorialCloseMode.ManualNonBlocking,
				UpdateHighlightEveryFrame = true
			};
			// The wait for the tab to become globally visible runs inside a LockingFrame on Root,
			// which is disposed as soon as the tab shows.
			using (new LockingFrame(Root)) {
				yield return WaitWhile(() => !target.GloballyVisible);
			}

			target.Input.RestrictScope();
			var tutorial = ShowTutorialScene(tutorialInfo, OwnerCity, samSkin);
			target.Clicked += () => tutorial.Close(false);
			yield return tutorial.Dialog.WaitForDisappear();

			// The passport must be both open and not switch-locked; it is checked once per frame.
			while (!(Passport.IsOpened && !Passport.SwitchLocked)) {
				yield return null; // Waiting for Passport to be opened.
			}

			// If the right page is not a Lite event page or has no tutorial target, the tutorial
			// is marked shown and ends here.
			if (!(Passport.RightPage is DecorativeEventsLiteRightPage eventsRightPage) ||
				eventsRightPage.TutorialTarget == null) {
				TutorialTypeExtensions.SetAsShown(TutorialType.DecorativeEventLitePassport);
				yield break;
			}

			PassportDialog.WasPassportOpenedWithDecorativeEventLitePage = true;

			target = eventsRightPage.TutorialTarget;
			if (target == null) {
				TutorialTypeExtensions.SetAsShown(TutorialType.DecorativeEventLitePassport);
				yield break;
			}

			using (new LockingFrame(Root)) {
				// The page's "NewStamp" animation plays to its end under a LockingFrame before the
				// Complete hint appears.
				yield return WaitForAnimation(target.Animations.Find("NewStamp"));
			}

			var completeButton = target.Find<Button>("Complete");
			completeButton.Input.RestrictScope();
			// Starts the "TapAni" marker on the button's parent; the click handler below runs it
			// again and then stops it.
			completeButton.ParentWidget.RunAnimation("Show", "TapAni");
			tutorialInfo = new TutorialInfo {
				Highlight = TutorialHighlight.None,
				CalcTargetPoint = () => completeButton.CalcPositionInSpaceOf(The.World),
				Text = I.Texts.Get("24857", "Here you can visit any completed Paint the Picture event."),
				Accent = TutorialAccent.Circle,
				ReleaseCallback = _ => { completeButton.Input.DerestrictScope(); },
				CloseMode = TutorialCloseMode.ManualNonBlocking,
				UpdateHighlightEveryFrame = true
			};
			tutorial = ShowTutorialScene(tutorialInfo, OwnerCity, samSkin);
			completeButton.Clicked += () => {
				tutorial.Close(false);
				completeButton.ParentWidget.RunAnimation("Show", "TapAni");
				completeButton.ParentWidget.Animations.Find("TapAni").IsRunning = false;
			};
			// Marks the tutorial shown before waiting, so the mark is already saved if the flow
			// stops after this point.
			TutorialTypeExtensions.SetAsShown(TutorialType.DecorativeEventLitePassport);
			yield return tutorial.Dialog.WaitForDisappear();
			// Ends only when the passport dialog is again the top dialog.
			yield return WaitWhile(() => Dialog.Top != PassportDialog);
		}
	}
}
