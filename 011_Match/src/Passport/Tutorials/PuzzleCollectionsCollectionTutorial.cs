/*
 * Runs a passport tutorial that points the player into the puzzle collections once the bookmark
 * and completed-globe tutorials have been shown. It opens the main puzzles page group and waits
 * until the passport is open and no page switch is locked. It then highlights the main right
 * page's tutorial target and only lets its button take input. That click closes the tip. After the
 * dialog fades out, it forces the purchase tutorial as the next step. If the right page is of
 * another type or has no target, it ends without showing anything.
 */
using System.Collections.Generic;
using Lime;
using Match.Tutorial;
using Yuzu;

namespace Match.Passport.Tutorials
{
	public class PuzzleCollectionsCollectionTutorial : PassportTutorial
	{
		public PuzzleCollectionsCollectionTutorial(PassportTutorials controller) : base(controller) { }

		public override TutorialType Type => TutorialType.PuzzleCollectionsCollectionTutorial;

		public override bool CanShow => base.CanShow && 
			TutorialType.PuzzleEventBookmarkTutorial.IsShown() && 
			TutorialType.PuzzleEventCompletedGlobeTutorial.IsShown();

		public override bool CheckPage(PageSpread page) => page.Group == PagesGroup.PuzzlesMain;

		protected override IEnumerator<object> Execute()
		{
			// The reminder is marked before anything is shown, so it counts as shown even when the
			// routine ends early in the else branch.
			TutorialTypeExtensions.SetAsShown(TutorialType.PuzzleCollectionsNewGlobalMapTutorialReminder);
			Passport.OpenPageGroup(PagesGroup.PuzzlesMain);
			// Polls once per frame; yielding null resumes on the next update.
			while (!Passport.IsOpened || Passport.SwitchLocked) {
				yield return null;
			}
			if (Passport.RightPage is PuzzleCollectionsMainRightPage firstPage && firstPage.GetTutorialTarget() != null) {
				var target = firstPage.GetTutorialTarget();
				// The using declaration keeps the layer push in place until the if block ends,
				// through every wait below and the ForceTutorial call.
				using var pusher = new WidgetExtensions.LayerPusher(target, 29);
				var button = target.Find<Button>("Button");
				var tutorial = ShowTutorialScene(new TutorialInfo {
					Text = "[31844] All Puzzles are arranged in the Collections! Move inside to see them.",
					CalcTargetPoints = () => {
						return new[] {target.CalcCenterInSpaceOf(The.World) };
					},
					CloseMode = TutorialCloseMode.ClickThrough,
					Accent = TutorialAccent.Fade,
					CircleAccentRadius = 75f,
					UpdateHighlightEveryFrame = true,
					ForceInputSource = button,
					ReleaseCallback = t => button.Input.DerestrictScope()
				});
				var dialog = tutorial.Dialog;
				// The lock only spans the dialog's appearance, so it is released before the button
				// is given input.
				using (var lockingFrame = new LockingFrame(The.World)) {
					yield return dialog.WaitTillShown();
				}
				// Paired with DerestrictScope in ReleaseCallback, which undoes this when the
				// tutorial is released.
				button.Input.RestrictScope();
				button.Clicked += () => tutorial?.Close();
				yield return dialog.WaitTillClosed();
				using (var lockingFrame = new LockingFrame(The.World)) {
					yield return dialog.WaitForDisappear();
				}
				// Chains into the purchase tutorial only after this dialog has fully disappeared.
				controller.ForceTutorial(TutorialType.PuzzlePurchaseFromPassportTutorial);
			} else {
				yield break;
			}
		}
	}
}
