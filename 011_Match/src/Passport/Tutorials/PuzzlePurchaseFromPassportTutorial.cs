/*
 * Opens the puzzles page group and waits for the passport to settle. It first runs an optional
 * step on the last completed puzzle event. That step forces a click on its button, then waits for
 * a PuzzleEventCompletedDialog to appear, close and disappear. After that, if the right page has
 * an unfinished puzzle target, it shows a click-through tip on it. Each step returns early when
 * its page type or target is missing, so either tip can be skipped without affecting the other.
 */
using Match.Tutorial;
using System.Collections.Generic;
using Lime;
using Yuzu;

namespace Match.Passport.Tutorials
{
	public class PuzzlePurchaseFromPassportTutorial : PassportTutorial
	{
		public PuzzlePurchaseFromPassportTutorial(PassportTutorials controller) : base(controller) { }

		public override TutorialType Type => TutorialType.PuzzlePurchaseFromPassportTutorial;

		public override bool CanShow => base.CanShow && 
			TutorialType.PuzzleEventBookmarkTutorial.IsShown() && 
			TutorialType.PuzzleEventCompletedGlobeTutorial.IsShown();

		public override bool CheckPage(PageSpread page) => page.Group == PagesGroup.PuzzlesMain;

		protected override IEnumerator<object> Execute()
		{
			Passport.OpenPageGroup(PagesGroup.Puzzles);
			while (!Passport.IsOpened || Passport.SwitchLocked) {
				yield return null;
			}
			// Runs the whole completed-event step, including its dialog round trip, before the
			// unfinished-puzzle tip is considered.
			yield return TryShowPuzzleEventCompletedTutorial();
			if (Passport.RightPage is PuzzleCollectionsRightPage firstPage) {
				// With no unfinished target, the routine ends after the optional first step.
				if (firstPage.FirstUnfinishedTutorialTarget == null) {
					yield break;
				}
				var target = firstPage.FirstUnfinishedTutorialTarget;
				// Not a using declaration: it is disposed by hand once the dialog closes, before
				// its disappear animation is awaited.
				var pusher = new WidgetExtensions.LayerPusher(target, 29);
				var tutorial = ShowTutorialScene(new TutorialInfo {
					Text = "[31845] You can prolong any unfinished Puzzle to complete it and get awesome rewards!",
					CalcTargetPoints = () => {
						return new[] {target.CalcCenterInSpaceOf(The.World) };
					},
					CloseMode = TutorialCloseMode.ClickThrough,
					Accent = TutorialAccent.Fade,
				});
				var dialog = tutorial.Dialog;
				// The lock covers the dialog's appearance plus the extra 0.6 yield, so input stays
				// blocked briefly after it is shown.
				using (new LockingFrame(The.World)) {
					yield return dialog.WaitTillShown();
					yield return 0.6;
				}
				yield return dialog.WaitTillClosed();
				pusher.Dispose();
				yield return dialog.WaitForDisappear();
			}
		}

		/// <summary>
		/// Shows the tip on the last completed event only when the right page is a
		/// PuzzleCollectionsRightPage with such a target; otherwise it returns at once and Execute
		/// goes on.
		/// </summary>
		private IEnumerator<object> TryShowPuzzleEventCompletedTutorial()
		{
			if (!(Passport.RightPage is PuzzleCollectionsRightPage rightPage) || rightPage.LastCompletedTutorialTarget == null) {
				yield break;
			}

			var target = rightPage.LastCompletedTutorialTarget;
			var button = target.Find<Button>("Button");
			// Held by hand rather than by using: disposed once the tip is shown, then a new lock
			// is taken for the event dialog's disappearance.
			var lockingFrame = new LockingFrame(The.World, "TryShowPuzzleEventCompletedTutorial");
			yield return 3f; // Wait UI fully build
			// Disposed in ReleaseCallback together with the input release, not at the end of this
			// method.
			var pusher = new WidgetExtensions.LayerPusher(target, 29);
			var tutorial = ShowTutorialScene(new TutorialInfo {
				Text = "[31846] Here you can visit any completed Puzzle event.",
				CalcTargetPoints = () => {
					return new[] {target.CalcCenterInSpaceOf(The.World) };
				},
				CloseMode = TutorialCloseMode.ClickThrough,
				Accent = TutorialAccent.Fade,
				ReleaseCallback = t => {
					button.Input.DerestrictScope();
					pusher.Dispose();
				}
			});
			var dialog = tutorial.Dialog;
			yield return dialog.WaitTillShown();
			lockingFrame.Dispose();
			button.Input.RestrictScope();
			button.Clicked += () => tutorial?.Close();
			yield return dialog.WaitForDisappear();
			// Keeps waiting for as long as the top dialog is not a PuzzleEventCompletedDialog,
			// then tracks that dialog instance.
			yield return Task.WaitWhile(() => !(Dialog.Top is PuzzleEventCompletedDialog));
			var puzzleDialog = Dialog.Top;
			yield return puzzleDialog.WaitTillClosed();
			lockingFrame = new LockingFrame(The.World, "TryShowPuzzleEventCompletedTutorial");
			yield return puzzleDialog.WaitForDisappear();
			lockingFrame.Dispose();
		}
	}
}
