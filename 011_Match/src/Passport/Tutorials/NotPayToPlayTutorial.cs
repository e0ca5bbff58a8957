/*
 * Shows a text-only hint about unlocking cities, with no target, once the passport has been opened
 * at least three times.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Tutorial;
using TravelMatch.Types.Sam;

namespace Match.Passport.Tutorials
{
	public class NotPayToPlayTutorial : PassportTutorial
	{
		public NotPayToPlayTutorial(PassportTutorials controller) : base(controller)
		{
		}

		public override TutorialType Type => TutorialType.NotPayToPlay;
		/// <summary>
		/// Passes on the third passport opening or any later one, if the hint has not yet been
		/// shown.
		/// </summary>
		public override bool CanShow => base.CanShow && The.Progress.NumberOfTimesPassportWasOpened >= 3;

		public override bool CheckPage(PageSpread page)
		{
			// Returns false for every page, so page matching never selects this tutorial.
			return false;
		}

		protected override IEnumerator<object> Execute()
		{
			// There is no target point or accent, so the hint is only text that closes on any tap.
			var tutorialInfo = new TutorialInfo {
				Text = I.Texts.Get("4477",
					"The next city on the city list unlocks FREE if you build all the city's monuments first! To visit a " +
					"city further down the list, use travel vouchers earned from building monuments to go anywhere you like!"),
				SamAnimation = SamAnimation.TapAnywhere,
				CloseMode = TutorialCloseMode.TapAnywhere
			};
			yield return ShowTutorialSceneAndWait(tutorialInfo);
		}
	}
}
