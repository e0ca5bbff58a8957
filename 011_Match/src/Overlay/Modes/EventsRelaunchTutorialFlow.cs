/*
 * Debug page that prints one line per tutorial each frame, saying whether TutorialType.IsShown
 * reports it as shown. It covers sixteen tutorials for the relaunched events: Travel Jar, Marble,
 * the marathons, Building Rush, Backpack, Bingo, the Decorative events and both tournaments.
 */
using Match.Tutorial;

namespace Match.Overlay.Modes
{
	public class EventsRelaunchTutorialFlow : OverlayMode
	{
		public EventsRelaunchTutorialFlow() : base("EventsRelaunchTutorialFlow")
		{
		}

		public override void Update(float delta)
		{
			AddInfoString($"Travel Jar intro tutorial is shown: {TutorialType.TravelJarIntro.IsShown()}");
			AddInfoString($"Marble Event badge tutorial is shown: {TutorialType.MarbleEventBadge.IsShown()}");
			AddInfoString($"Marathon badge tutorial is shown: {TutorialType.MarathonBadge.IsShown()}");
			AddInfoString($"Long Marathon badge tutorial is shown: {TutorialType.LongMarathonBadge.IsShown()}");
			AddInfoString($"Building Rush tutorial is shown: {TutorialType.BuildingRush.IsShown()}");
			AddInfoString($"Backpack tutorial is shown: {TutorialType.Backpack.IsShown()}");
			AddInfoString($"Backpack in non-progression city tutorial is shown: {TutorialType.BackpackNonProgressionCity.IsShown()}");
			// Bingo keeps two separate flags, one for the main tutorial and one for its first-time
			// showing, so both are listed.
			AddInfoString($"Bingo main tutorial is shown: {TutorialType.BingoMainTutorial.IsShown()}");
			AddInfoString($"Bingo main tutorial is shown first time: {TutorialType.BingoMainTutorialFirstTime.IsShown()}");
			// Decorative events come as a lite and a full variant, each with a main tutorial and a
			// first-time second-spot tutorial; only the full variant also has a picture dialog
			// tutorial.
			AddInfoString($"Decorative Event lite main tutorial is shown: {TutorialType.DecorativeEventLiteMainTutorial.IsShown()}");			
			AddInfoString($"Decorative Event lite item second spot tutorial is shown first time: {TutorialType.DecorativeLiteItemSecondSpotFirstTime.IsShown()}");
			AddInfoString($"Decorative Event main tutorial is shown: {TutorialType.DecorativeEventMainTutorial.IsShown()}");
			AddInfoString($"Decorative Event item second sport tutorial is shown first time: {TutorialType.DecorativeItemSecondSpotFirstTime.IsShown()}");
			AddInfoString($"Decorative Event picture dialog tutorial is shown: {TutorialType.DecorativeEventPictureDialog.IsShown()}");
			AddInfoString($"Team Tournament tutorial is shown: {TutorialType.TeamTournamentTable.IsShown()}");
			AddInfoString($"Tournament tutorial is shown: {TutorialType.TournamentTable.IsShown()}");
		}
	}
}
