/*
 * Decides when the regular tournament promo appears on a map and shows it until the player
 * answers. ShowTask shows the promo and records the choice on the tournament data. On accept it
 * also calls mapInternals.OnPromoOkButtonPressed. It then polls a done flag each frame until the
 * answer arrives.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.Map;

namespace Match.Tournament
{
	class TournamentPromoPopup : EventPopup<Tournament>
	{
		readonly IMapInternals mapInternals;

		public TournamentPromoPopup(IMapInternals mapInternals, Tournament tournament) : base(tournament)
		{
			this.mapInternals = mapInternals;
		}

		public override PopupProgress GetPopupProgress()
		{
			return The.Progress.CommonPopupsProgress.TournamentPopupProgress;
		}

		public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
		{
			// The order of the short-circuit chain matters: Progress is read only after
			// IsAvailable and IsAssetsAvailable pass. On a Map the promo appears only once,
			// because answering it sets SeenPromoOnCityMap; other map types ignore that flag.
			var showTournament = CheckGuardians(promoConfigEnabled, now, ignoreGuardians)
				&& !The.EventManager.MarbleEvent.IsBlockingEvents()
				&& @event.IsAvailable()
				&& @event.IsAssetsAvailable()
				&& Visible(@event.Progress.State)
				&& !@event.Progress.TournamentData.DontShowPromo
				&& (!(mapInternals is Map) || !@event.Progress.TournamentData.SeenPromoOnCityMap)
				&& @event.GetTimeLeftToSoftEnd().TotalSeconds > 0
				&& mapInternals.CanShowPromo;

			return showTournament;
		}

		public override IEnumerator<object> ShowTask()
		{
			var progress = @event.Progress;
			var done = false;
			var goalType = progress.TournamentData.GoalType;

			mapInternals.OnDialogShown(new PromoTournament(
				goalType,
				(accepted, hideReminder) =>
				{
					done = true;
					progress.TournamentData.SeenPromoOnCityMap = true;

					if (hideReminder)
					{
						progress.TournamentData.DontShowPromo = true;
					}

					if (accepted)
					{
						mapInternals.OnPromoOkButtonPressed();
					}
				},
				mapInternals is Map,
				"Shell/Events/Tournament/PromoTournament"));

			// The task ends as soon as the callback runs, without waiting for the promo to
			// disappear.
			while (!done)
			{
				yield return null;
			}
		}

		static bool Visible(State s)
		{
			switch (s)
			{
				case State.ActiveAndRegistered:
				case State.ActiveNotRegistered:
				case State.FinalLeaderboardPending:
				case State.GracePeriod:
				case State.RewardPending:
				case State.UserScorePending:
					return true;

				default:
					return false;
			}
		}
	}
}
