/*
 * Decides whether to show the team-tournament promo dialog on a map, and runs that dialog.
 * ShouldShow returns false at the first failed check, in this order: guardians, a blocking marble
 * event, availability and assets, state, the "don't show" flag, and a promo already seen on the
 * city map. Only then does it require time left before the soft end and the map's CanShowPromo.
 * ShowTask opens PromoTeamTournament and waits for its callback, which records the seen and "don't
 * show" flags in the tournament data.
 */
using System;
using System.Collections.Generic;
using Match.ScreensAndDialogs.Map;

namespace Match.Tournament
{
	public class TeamTournamentPromoPopup : EventPopup<Tournament>
	{
		private readonly IMapInternals mapInternals;

		public TeamTournamentPromoPopup(IMapInternals mapInternals, Tournament tournament)
			: base(tournament)
		{
			this.mapInternals = mapInternals;
		}

		public override PopupProgress GetPopupProgress()
		{
			return The.Progress.CommonPopupsProgress.TeamTournamentPopupProgress;
		}

		public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
		{
			if (!CheckGuardians(promoConfigEnabled, now, ignoreGuardians))
			{
				return false;
			}
			if (The.EventManager.MarbleEvent.IsBlockingEvents() || !@event.IsAvailable() || !@event.IsAssetsAvailable())
			{
				return false;
			}
			if (!Visible(@event.Progress.State))
			{
				return false;
			}
			if (@event.Progress.TournamentData.DontShowPromo)
			{
				return false;
			}
			// Only the city Map type is suppressed by SeenPromoOnCityMap; other IMapInternals
			// implementations can still show the promo.
			if (mapInternals is Match.ScreensAndDialogs.Map.Map && @event.Progress.TournamentData.SeenPromoOnCityMap)
			{
				return false;
			}
			if (@event.GetTimeLeftToSoftEnd().TotalSeconds > 0.0)
			{
				return mapInternals.CanShowPromo;
			}
			return false;
		}

		public override IEnumerator<object> ShowTask()
		{
			TournamentProgress progress = @event.Progress;
			bool done = false;
			TournamentGoalType goalType = progress.TournamentData.GoalType;
			mapInternals.OnDialogShown(new PromoTeamTournament(goalType, delegate(bool accepted, bool hideReminder)
			{
				done = true;
				// SeenPromoOnCityMap is set whatever the answer and whichever map showed the
				// dialog, so one showing anywhere suppresses the promo on the city map.
				progress.TournamentData.SeenPromoOnCityMap = true;
				if (hideReminder)
				{
					progress.TournamentData.DontShowPromo = true;
				}
				if (accepted)
				{
					mapInternals.OnPromoOkButtonPressed();
				}
			}, mapInternals is Match.ScreensAndDialogs.Map.Map));
			// The task ends only after the dialog's callback has set done, yielding once per frame
			// until then.
			while (!done)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Lists the same six states as the badge's visibility check.
		/// </summary>
		private static bool Visible(State s)
		{
			switch (s)
			{
			case State.ActiveNotRegistered:
			case State.ActiveAndRegistered:
			case State.GracePeriod:
			case State.UserScorePending:
			case State.FinalLeaderboardPending:
			case State.RewardPending:
				return true;
			default:
				return false;
			}
		}
	}
}
