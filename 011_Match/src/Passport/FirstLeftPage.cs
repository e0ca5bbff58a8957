/*
 * Builds the first left passport page, creating tournament, login, daily-login and trophy-room
 * slots on named child groups of the cloned FirstPageL template. Dispose disposes these slots
 * before the base removes the page root.
 */
using Lime;
using Match.Passport.Slots;

namespace Match.Passport
{
	public class FirstLeftPage : Page
	{
		public TournamentInfoSlot TournamentInfoSlot { get; }
		
		public LoginSlot LoginSlot { get; }
		
		public DailyLoginSlot DailyLoginSlot { get; }
		
		public GummyOlympicsInfoSlot GummyOlympicsInfoSlot { get; }

		public FirstLeftPage(PassportController passport) : base(passport, "FirstPageL")
		{
			Root.RunAnimation("Shown");
			TournamentInfoSlot = new TournamentInfoSlot(Root["LeagueGroup"], Passport);
			LoginSlot = new LoginSlot(Root["LoginGroup"], Passport);
			DailyLoginSlot = new DailyLoginSlot(Root["CalendarGroup"], Passport);
			GummyOlympicsInfoSlot = new GummyOlympicsInfoSlot(Root["TrophyRoomGroup"], Passport);
		}

		public override void Dispose()
		{
			TournamentInfoSlot.Dispose();
			LoginSlot.Dispose();
			DailyLoginSlot.Dispose();
			GummyOlympicsInfoSlot.Dispose();
			base.Dispose();
		}
	}
}
