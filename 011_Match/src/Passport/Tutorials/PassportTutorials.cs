using System.Collections.Generic;
using System.Linq;
using Match.Tutorial;

namespace Match.Passport.Tutorials
{
	/// <summary>
	/// The passport tips of one dialog. A tip can hand over to another by its type; that one runs only if it still
	/// can show.
	/// </summary>
	public class PassportTutorials
	{
		private readonly List<PassportTutorial> tutorials;

		public PassportDialog PassportDialog { get; }
		public PassportController Passport { get; }
		public City? OwnerCity { get; }

		public PassportTutorials(PassportDialog passportDialog, PassportController passport, City? ownerCity)
		{
			PassportDialog = passportDialog;
			Passport = passport;
			OwnerCity = ownerCity;
			tutorials = new List<PassportTutorial> {
				new SelectAvatarTutorial(this), new HonoraryCitizenTutorial(this), new NotPayToPlayTutorial(this),
				new DecorativeEventsPageTutorial(this), new DecorativeEventsLitePageTutorial(this),
				new EventCityPassportPageTutorial(this), new EventCityPassportStatisticsTutorial(this),
				new GummyOlympicsTrophyRoomTutorial(this), new PuzzleCollectionsCollectionTutorial(this),
				new PuzzlePurchaseFromPassportTutorial(this)
			};
		}

		/// <summary>Starts the tip of the type on the dialog's tasks.</summary>
		public void ForceTutorial(TutorialType type)
		{
			var tutorial = tutorials.FirstOrDefault(t => t.Type == type);
			if (tutorial != null) {
				PassportDialog.Root.Tasks.Add(tutorial.Show());
			}
		}
	}
}
