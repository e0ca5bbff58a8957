/*
 * Runs a one-time map tutorial that points at the passport button once the passport is available
 * and this tutorial has not been shown yet. While the tutorial runs, input is limited to that
 * button. The coroutine ends when the player clicks the button or closes the bubble.
 */
using Lime;
using System.Collections.Generic;
using TravelMatch.Types.Sam;
using Match.Tutorial;

namespace Match
{
	public class AvatarTutorialCityFlowEvent : MapFlowEvent<GlobalMap>
	{
		public override bool ShouldShow(GlobalMap map)
		{
			return !TutorialType.AvatarMapTutorial.IsShown() && Toolbox.IsPassportAvailable();
		}

		public override IEnumerator<object> PlayEventTask(GlobalMap map)
		{
			// The tutorial is marked as shown before anything is displayed, so ShouldShow returns
			// false afterwards even if this coroutine is cut short.
			TutorialType.AvatarMapTutorial.SetAsShown();
			var passportButton = map.Root["BtnPassport"];
			// This restriction is lifted only in ReleaseCallback below, so the tutorial scene must
			// release for input to return to the rest of the map.
			passportButton.Input.RestrictScope();
			var tutorialInfo = new TutorialInfo()
			{
				ForcePlacement = TutorialPlacement.Auto,
				ForceCompact = true,
				Text = "[32227]Now you can edit your avatar! Let’s try it!",
				Accent = TutorialAccent.Circle,
				UpdateHighlightEveryFrame = true,
				SamAnimation = SamAnimation.Hint,
				CalcTargetPoint = () => passportButton.CalcPositionInSpaceOf(The.World),
				ReleaseCallback = _ =>
				{
					passportButton.Input.DerestrictScope();
				},
				CloseMode = TutorialCloseMode.ManualNonBlocking
			};
			var tutorialScene = map.ShowTutorialScene(tutorialInfo);
			// The loop polls once per frame. Either a click on the button or a closed bubble leads
			// to Close and then ends the event.
			while (true)
			{
				if (passportButton.WasClicked() || tutorialScene.Closed)
				{
					tutorialScene.Close();
					break;
				}
				yield return null;
			}
		}
	}
}
