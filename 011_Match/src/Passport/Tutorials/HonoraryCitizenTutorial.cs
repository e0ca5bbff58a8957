/*
 * Shows the Jet Setter hint to honorary citizens: it opens the player info pages, waits for the
 * page switch to finish, then points an arrow at the small honor badge.
 */
using System.Collections.Generic;
using Lime;
using Match.Tutorial;
using TravelMatch.Types.Sam;
using static Lime.Task;

namespace Match.Passport.Tutorials
{
	public class HonoraryCitizenTutorial : PassportTutorial
	{
		public HonoraryCitizenTutorial(PassportTutorials controller) : base(controller) { }

		public override TutorialType Type => TutorialType.HonoraryBadge;

		/// <summary>
		/// Requires that the player's progress marks them as an honorary citizen.
		/// </summary>
		public override bool CanShow => base.CanShow && The.Progress.HonoraryCitizen;

		public override bool CheckPage(PageSpread page)
		{
			return page.Group == PagesGroup.PlayerInfo;
		}

		protected override IEnumerator<object> Execute()
		{
			Passport.OpenPageGroup(PagesGroup.PlayerInfo, true);
			// Waits for the page switch to finish so that the badge's position is read after the
			// page has changed.
			yield return WaitWhile(() => Passport.SwitchLocked);
			
			var tutorialInfo = new TutorialInfo {
				Text = I.Texts.Get("4254",
					"As a reward for being ahead of the crowd, we’ve made you a Jet Setter – and the golden frame around " +
					"your passport photo will always be visible to your friends and the world!"),
				CalcTargetPoint = () => Root["HonorCitizenTiny"].GlobalPosition,
				Accent = TutorialAccent.Circle,
				Highlight = TutorialHighlight.Arrow,
				SamAnimation = SamAnimation.TapAnywhere,
				CloseMode = TutorialCloseMode.TapAnywhere
			};
			yield return ShowTutorialSceneAndWait(tutorialInfo);
		}
	}
}
