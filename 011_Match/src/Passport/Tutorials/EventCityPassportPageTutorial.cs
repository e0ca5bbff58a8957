/*
 * Opens the Events page group and circles its bookmark tab, telling the player that they can
 * switch to event city information there. Tapping the tab, or the hint's click-through close, ends
 * the hint. The tutorial then forces the statistics tutorial, which in turn forces this one when
 * it finishes. It runs only after the global map pin tutorial and only when at least one EventCity
 * page exists.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Tutorial;
using TravelMatch.Types.Sam;

namespace Match.Passport.Tutorials
{
	public class EventCityPassportPageTutorial : PassportTutorial
	{
		public EventCityPassportPageTutorial(PassportTutorials controller) : base(controller)
		{
		}

		public override TutorialType Type => TutorialType.EventCityPassportPageTutorial;
		public override bool CanShow =>
			base.CanShow &&
			TutorialType.GlobalMapPinPick.IsShown() &&
			Passport.EnumeratePagesByGroup(PagesGroup.EventCity).Any();

		public override bool CheckPage(PageSpread page)
		{
			// Selected when the Events page group is shown.
			return page.Group == PagesGroup.Events;
		}

		protected override IEnumerator<object> Execute()
		{
			Passport.OpenPageGroup(PagesGroup.Events);

			var target = Root["BtnEventsGroup/BtnBookmark"];
			target.Input.RestrictScope();
			var info = new TutorialInfo {
					Text = I.Texts.Get("30048",
						"You can tap on the tab to switch between Event city information!"),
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
			// A named local function is used so that the same delegate can be removed from Clicked
			// after the hint disappears.
			void CloseTutorial() => tutorialScene.Close(false);
			target.Clicked += CloseTutorial;
			yield return tutorialScene.Dialog.WaitForDisappear();
			target.Clicked -= CloseTutorial;
			// Hands off to the event city statistics tutorial once this hint has gone.
			controller.ForceTutorial(TutorialType.EventCityPassportStatisticsTutorial);
		}
	}
}
