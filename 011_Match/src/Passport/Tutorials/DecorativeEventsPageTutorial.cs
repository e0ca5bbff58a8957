/*
 * Runs a two-step passport hint for the regular decoration event, shown only once a decoration
 * event progress has been completed. It first circles the decoration bookmark tab and waits for a
 * tap, then waits for the passport to open and settle. Next it circles the Complete button on the
 * decoration right page. Input is restricted to each target while its hint is up and released by
 * the hint's ReleaseCallback. If the right page is of another type or has no target, the tutorial
 * marks itself shown and stops.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using TravelMatch.Types.Sam;
using Match.DecorativeEvents;
using Match.Tutorial;
using static Lime.Task;

namespace Match.Passport.Tutorials
{
	public class DecorativeEventsPageTutorial : PassportTutorial
	{
		public DecorativeEventsPageTutorial(PassportTutorials controller) : base(controller)
		{
		}

		public override TutorialType Type => TutorialType.DecorativeEventPassport;
		/// <summary>
		/// Adds to the base not-yet-shown check: at least one completed decoration event progress
		/// must exist.
		/// </summary>
		public override bool CanShow => base.CanShow && The.Progress.DecorativeEventData.CompletedDecorativeEventProgresses.Any();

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

			if (The.EventManager.DecorativeEvent.IsActive()) {
				samSkin = The.EventManager.DecorativeEvent.GetSamSkin(The.Progress.DecorativeEventData.CurrentProgress.EventName);
			}

			// The first hint's lambdas capture this variable; it is reassigned to the page target
			// only after that hint has disappeared.
			Widget target = Root["BtnDecoration/BtnBookmark"];
			var tutorialInfo = new TutorialInfo {
				Highlight = TutorialHighlight.None,
				CalcTargetPoint = () => target["Ico"].CalcPositionInSpaceOf(The.World),
				Text = I.Texts.Get("20874", "Tap on the decoration tab"),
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

			if (!(Passport.RightPage is DecorativeEventsRightPage eventsRightPage)) {
				TutorialTypeExtensions.SetAsShown(TutorialType.DecorativeEventPassport);
				yield break;
			}

			PassportDialog.WasPassportOpenedWithDecorativeEventPage = true;

			target = eventsRightPage.TutorialTarget;
			// A decoration right page without a tutorial target also ends the tutorial, marking it
			// shown.
			if (target == null) {
				TutorialTypeExtensions.SetAsShown(TutorialType.DecorativeEventPassport);
				yield break;
			}

			// The "NewStamp" animation is optional here: when the page has none, the Complete hint
			// appears at once, with no LockingFrame.
			var animation = target.Animations.FirstOrDefault(a => a.Id == "NewStamp");
			if (animation != null) {
				using (new LockingFrame(Root)) {
					yield return WaitForAnimation(animation);
				}
			}

			var completeButton = target.Find<Button>("Complete");
			completeButton.Input.RestrictScope();
			// Starts the "TapAni" marker on the button's parent; the click handler runs it again
			// and then stops it.
			completeButton.ParentWidget.RunAnimation("Show", "TapAni");
			tutorialInfo = new TutorialInfo {
				Highlight = TutorialHighlight.None,
				CalcTargetPoint = () => completeButton.CalcPositionInSpaceOf(The.World),
				Text = I.Texts.Get("20875", "Here you can visit any completed decoration event and change something."),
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
			yield return tutorial.Dialog.WaitForDisappear();
			// Ends only when the passport dialog is again the top dialog; the shown mark is then
			// set by the base Show.
			yield return WaitWhile(() => Dialog.Top != PassportDialog);
		}
	}
}
