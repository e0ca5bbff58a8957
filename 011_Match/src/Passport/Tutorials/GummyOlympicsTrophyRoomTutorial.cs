/*
 * Guides the player to the Gummy Olympics trophy room in the passport, after the Gummy Olympics
 * intro tutorial has been shown. If the first left page is not open, it first circles the
 * first-page bookmark and waits for a tap. It then holds a LockingFrame until the passport is open
 * and settled. On the first left page it circles the trophy room button. The LockingFrame is
 * disposed either before that second hint or on the early exit.
 */
using System.Collections.Generic;
using Lime;
using Match.Tutorial;
using TravelMatch.Types.Sam;
using static Lime.Task;

namespace Match.Passport.Tutorials
{
	public class GummyOlympicsTrophyRoomTutorial : PassportTutorial
	{
		public override TutorialType Type => TutorialType.GummyOlympicsPassportTutorial;
		public override bool CanShow => base.CanShow && TutorialType.GummyOlympicsIntroTutorial.IsShown();

		public override bool CheckPage(PageSpread page)
		{
			return page.Group == PagesGroup.PlayerInfo;
		}

		public GummyOlympicsTrophyRoomTutorial(PassportTutorials controller) : base(controller)
		{
		}

		protected override IEnumerator<object> Execute()
		{
			var samSkin = SamSkin.GummyOlympics;
			LockingFrame lockingFrame = null;
			if (!(Passport.LeftPage is FirstLeftPage)) {
				var bookmarkTarget = Root["BtnFirstPageGroup/BtnBookmark"];
				// Bounds are measured once here, so the circle radius stays fixed even though the
				// highlight is updated every frame.
				var bookmarkBounds = bookmarkTarget.CalcAABBInSpaceOf(Root);
				var bookmarkTutorialInfo = new TutorialInfo {
					Highlight = TutorialHighlight.FingerTap,
					CalcTargetPoints = () => new[] { bookmarkTarget["Ico"].CalcPositionInWorldSpace() },
					Text = I.Texts.Get("30929", "Here's a new feature unlocked in your passport!"),
					Accent = TutorialAccent.Circle,
					CalcCircleAccentRadius = () => Mathf.Max(bookmarkBounds.Size.X, bookmarkBounds.Size.Y),
					ReleaseCallback = _ => { bookmarkTarget.Input.DerestrictScope(); },
					CloseMode = TutorialCloseMode.ManualNonBlocking,
					UpdateHighlightEveryFrame = true,
					ForceInputSource = bookmarkTarget
				};
				using (new LockingFrame(Root)) {
					yield return WaitWhile(() => !bookmarkTarget.GloballyVisible);
				}

				bookmarkTarget.Input.RestrictScope();
				var bookmarkTutorial = ShowTutorialScene(bookmarkTutorialInfo, OwnerCity, samSkin);
				bookmarkTarget.Clicked += () => bookmarkTutorial.Close(false);
				yield return bookmarkTutorial.Dialog.WaitTillClosed();
				// Taken after the bookmark hint closes and held until the trophy room hint is
				// about to show or the tutorial exits.
				lockingFrame = new LockingFrame(Root);

				// Waiting for Passport to be opened.
				while (!(Passport.IsOpened && !Passport.SwitchLocked)) {
					yield return null;
				}
			}

			// Quits when the passport did not end up on the first left page; lockingFrame is null
			// when the bookmark step was skipped.
			if (!(Passport.LeftPage is FirstLeftPage leftPage)) {
				lockingFrame?.Dispose();
				yield break;
			}

			var target = leftPage.GummyOlympicsInfoSlot.Root["ButtonTrophyRoom"];

			var trophyRoomTutorialInfo = new TutorialInfo {
				Highlight = TutorialHighlight.FingerTap,
				CalcTargetPoints = () => new[] { target.CalcPositionInWorldSpace() },
				Text = I.Texts.Get("30930","You opened a Trophy room! Let’s check it out!"),
				Accent = TutorialAccent.Circle,
				CalcCircleAccentRadius = () => Mathf.Max(target.Size.X, target.Size.Y) * 0.8f,
				ReleaseCallback = _ => { target.Input.DerestrictScope(); },
				CloseMode = TutorialCloseMode.ManualNonBlocking,
				UpdateHighlightEveryFrame = true,
				ForceInputSource = target
			};

			lockingFrame?.Dispose();
			target.Input.RestrictScope();
			var tutorial = ShowTutorialScene(trophyRoomTutorialInfo, OwnerCity, samSkin);
			target.Clicked += () => tutorial?.Close(false);
			yield return tutorial.Dialog.WaitForDisappear();
			// Ends once the passport dialog is the top dialog again.
			yield return WaitWhile(() => !PassportDialog.IsTopDialog());
		}
	}
}
