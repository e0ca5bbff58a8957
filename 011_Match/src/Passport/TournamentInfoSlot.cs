/*
 * Shows the player's tournament league when one applies. When it does, a tap on ButtonLeague opens
 * the leagues dialog instead of the tip; otherwise the tip opens.
 */
using Lime;
using Match.ScreensAndDialogs;
using Match.Tournament;

namespace Match.Passport
{
    namespace Slots
    {
        public class TournamentInfoSlot : SlotWithTip
        {
            private bool hasLeague;

            protected override bool CanOpenTip => !hasLeague;

            protected override Button GetButton() => Root.TryFind<Button>("ButtonLeague");

            public TournamentInfoSlot(Widget root, PassportController passport) : base(root, passport)
			{
				var tournament = The.EventManager.ActualTournament;
                var ftueTournament = The.EventManager.FTUEJourneyEvent.Tournament;
                var progress = tournament.Progress;
                var onboardingTournamentKey = ftueTournament.GetTournamentKey(ftueTournament.Config);

				// A league shows only with past tournaments, available assets and the FTUE journey
				// inactive. A history holding only the onboarding tournament, for example a count
				// of 1 with that key, shows no league.
				hasLeague = progress.PastTournaments.Count > 0 &&
                    tournament.IsAssetsAvailable() &&
                    !The.EventManager.FTUEJourneyEvent.IsActive() &&
                    !(progress.PastTournaments.Count == 1 && progress.PastTournaments.ContainsKey(onboardingTournamentKey));

				if (hasLeague)
				{
					Root["LeagueGroup"].RunAnimation(progress.LocalPlayer.League.ToString());
					Root["LeagueText"].Text = The.EventManager.ActualTournament.GetLocalizedLeagueName(progress.LocalPlayer.League);
				}
			}

			protected override void OnClicked()
			{
                // With no league, the tap only falls through to base handling, and the tip opens
                // through CanOpenTip.
                if (hasLeague)
				{
					new TournamentLeaguesDialog(The.EventManager.ActualTournament.Progress);
				}
                base.OnClicked();
			}
        }
    }
}
