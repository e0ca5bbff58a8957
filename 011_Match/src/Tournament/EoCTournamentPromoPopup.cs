/*
 * Decides when the EoC tournament promo appears and shows it. ShouldShow passes only on a
 * GlobalMap, while time remains before the soft end, the state is one of the visible ones, and the
 * player has not asked to hide the reminder. ShowTask shows the promo and records the player's
 * choice on the tournament data. It then waits for the promo to disappear, and after that for any
 * tournament dialog that accepting opened.
 */
using Lime;
using System;
using System.Collections.Generic;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.Map;

namespace Match.Tournament
{
	class EoCTournamentPromoPopup : EventPopup<EoCTournament>
	{
		readonly IMapInternals mapInternals;

		public EoCTournamentPromoPopup(IMapInternals mapInternals, EoCTournament tournament) : base(tournament)
		{
			this.mapInternals = mapInternals;
		}

		public override PopupProgress GetPopupProgress()
		{
			return The.Progress.CommonPopupsProgress.EoCTournamentPopupProgress;
		}

		public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
		{
			// This reads the stored kill switch directly, so any non-zero stored value blocks the
			// promo.
			if (The.Config.EoCTournamentKillSwitch != 0)
			{
				return false;
			}

			if (The.EventManager.MarbleEvent.IsBlockingEvents())
			{
				return false;
			}

			if (!CheckGuardians(promoConfigEnabled, now, ignoreGuardians))
			{
				return false;
			}

			if (!@event.IsAssetsAvailable())
			{
				return false;
			}

			var p = @event.Progress;

			if (p == null || !Visible(p.State))
			{
				return false;
			}

			if (!p.TournamentData.DontShowPromo && mapInternals is GlobalMap)
			{
				if (@event.GetTimeLeftToSoftEnd().TotalSeconds > 0 && mapInternals.CanShowPromo)
				{
					return !mapInternals.SuppressPromoDialog;
				}
			}

			return false;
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

		public override IEnumerator<object> ShowTask()
		{
			var progress = @event.Progress;

			Dialog mainDialog = null;

			var p = new PromoEoCTournament(
				mapInternals,
				(accepted, hideReminder) =>
				{
					progress.TournamentData.SeenPromoOnCityMap = true;

					if (hideReminder)
					{
						progress.TournamentData.DontShowPromo = true;
					}

					if (accepted)
					{
						mainDialog = new EoCTournamentDialog(progress, mapInternals);
					}
				},
				mapInternals is Match.ScreensAndDialogs.Map.Map,
				"Shell/Events/EoCTournament/PromoEoCTournament.Sam");

			mapInternals.OnDialogShown(p);

			yield return p.WaitForDisappear();
			// mainDialog stays null when the player declines, so this yields null instead of
			// waiting on a dialog.
			yield return mainDialog?.WaitForDisappear();
		}
	}
}
