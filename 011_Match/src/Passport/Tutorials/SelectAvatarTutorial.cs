/*
 * Opens the player info pages and points an arrow at the avatar group of the login slot on the
 * first left page. Both avatar tutorials are marked shown before the scene appears, and input is
 * limited to the avatar group. The avatar group is raised above the dialog's root layer, and
 * clicking it closes the tip. ReleaseCallback restores the saved layer and input scope. The
 * routine ends without a tip when the left page is not a FirstLeftPage.
 */
using System.Collections.Generic;
using Lime;
using Match.Tutorial;

namespace Match.Passport.Tutorials
{
	public class SelectAvatarTutorial : PassportTutorial
	{
		public SelectAvatarTutorial(PassportTutorials controller) : base(controller) { }

		public override TutorialType Type => TutorialType.AvatarPassportTutorial;

		public override bool CheckPage(PageSpread page) => page.Group == PagesGroup.PlayerInfo;

		protected override IEnumerator<object> Execute()
		{
			Passport.OpenPageGroup(PagesGroup.PlayerInfo, true);
			yield return Task.WaitWhile(() => Passport.SwitchLocked);

			if (!(Passport.LeftPage is FirstLeftPage first)) {
				yield break;
			}
			
			var target = first.LoginSlot.Root["AvatarGroup"];
			// Kept so ReleaseCallback can put the avatar group back on its own layer after the
			// tutorial.
			var savedLayer = target.Layer;
			// The highlight offset is a quarter of the target's world height, right and up: an
			// 80-unit-high group gives (20, -20).
			var tutorialInfo = new TutorialInfo {
				Text = "[32226]Tap here to edit your avatar!",
				Highlight = TutorialHighlight.Arrow,
				CalcTargetRect = () => target.CalcAABBInSpaceOf(The.World),
				CloseMode = TutorialCloseMode.ManualNonBlocking,
				Accent = TutorialAccent.Fade,
				ForceInputSource = target,
				ForcePlacement = TutorialPlacement.Bottom,
				CalcHighlightScale = () => target.ParentWidget.Scale,
				CalcHighlightOffset = () =>
					new Vector2(target.CalcAABBInSpaceOf(The.World).Height / 4, -target.CalcAABBInSpaceOf(The.World).Height / 4),
				DimMode = TutorialBackgroundDim.Dark,
				UpdateHighlightEveryFrame = true,
				CalcHighlightRotationAngle = () => 90f,
				ReleaseCallback = _ => {
					target.Input.DerestrictScope();
					target.Layer = savedLayer;
				},
			};
			// Both the map and passport avatar tutorials are recorded before the scene is shown.
			TutorialTypeExtensions.SetAsShown(TutorialType.AvatarMapTutorial);
			TutorialTypeExtensions.SetAsShown(TutorialType.AvatarPassportTutorial);
			target.Input.RestrictScope();
			var tutorial = ShowTutorialScene(tutorialInfo, OwnerCity);
			// RootLayer + 1 draws the target above the dialog so it stays visible and clickable.
			target.Layer = tutorial.Dialog.RootLayer + 1;
			target.Clicked += () => tutorial?.Close();
			yield return tutorial.Dialog.WaitForDisappear();
		}
	}
}
