/*
 * Circles the events bookmark tab with a message that event city statistics can now be found
 * there. While it runs, Passport.IsEventCityPassportTutorialsWillBeShown is true; the flag is
 * reset after the hint closes. When it finishes, it forces the event city page tutorial, which
 * forces this one in turn. It needs the global map pin tutorial to be shown and the events
 * bookmark to be available.
 */
using System.Collections.Generic;
using Lime;
using Match.Tutorial;
using TravelMatch.Types.Sam;

namespace Match.Passport.Tutorials
{
	public class EventCityPassportStatisticsTutorial : PassportTutorial
	{
		public EventCityPassportStatisticsTutorial(PassportTutorials controller) : base(controller)
		{
		}

		public override TutorialType Type => TutorialType.EventCityPassportStatisticsTutorial;
		public override bool CanShow => base.CanShow && TutorialType.GlobalMapPinPick.IsShown() && Passport.IsEventsBookmarkAvailable;

		public override bool CheckPage(PageSpread page)
		{
			// Selected when the EventCity page group is shown.
			return page.Group == PagesGroup.EventCity;
		}

		protected override IEnumerator<object> Execute()
		{
			Passport.IsEventCityPassportTutorialsWillBeShown = true;

			var target = Root["BtnEventsGroup/BtnBookmark"];
			// Input is limited to the tab until the hint's ReleaseCallback lifts it.
			target.Input.RestrictScope();
			var info = new TutorialInfo {
					Text = I.Texts.Get("30047", "An Event City is here! Now you can find statistics of all Event cities!"),
					Accent = TutorialAccent.Circle,
					Highlight = TutorialHighlight.None,
					CalcTargetPoints = () => new[] { target["Icon"].CalcPositionInSpaceOf(The.World) },
					CalcCircleAccentRadius = () => Mathf.Max(target["Icon"].Size.X, target["Icon"].Size.Y),
					ReleaseCallback = _ => { target.Input.DerestrictScope(); },
					SamAnimation = SamAnimation.TapAnywhere,
					CloseMode = TutorialCloseMode.ClickThrough,
					UpdateHighlightEveryFrame = true
			};
			var tutorialScene = ShowTutorialScene(info, OwnerCity);
			// A named local function is used so that the same delegate can be unsubscribed after
			// the hint disappears.
			void CloseTutorial() => tutorialScene.Close(false);
			target.Clicked += CloseTutorial;
			yield return tutorialScene.Dialog.WaitForDisappear();
			target.Clicked -= CloseTutorial;

			// The flag is cleared only after the hint has disappeared and the click handler has
			// been removed.
			Passport.IsEventCityPassportTutorialsWillBeShown = false;
			controller.ForceTutorial(TutorialType.EventCityPassportPageTutorial);
		}
	}
}
