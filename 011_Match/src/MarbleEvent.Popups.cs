/*
 * Provides two map popups for the marble event. MarbleEventPopup shows when the event is enabled
 * and saved progress is incomplete and either active or holding pending rewards. Pending rewards
 * skip the reminder date and guardian checks and open the event dialog directly. Otherwise the
 * promo dialog appears, and the event dialog follows if the player accepts. MarbleEventEndedPopup
 * is checked repeatedly and shows the end message once, after time runs out or every stage is
 * reached, provided no rewards are pending.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.RewardDialogs.New;
using Match.SocialManager;
using Match.Testing;

namespace Match
{
	public partial class MarbleEvent
	{
		public class MarbleEventPopup : EventPopup<MarbleEvent>
		{
			private IMapInternals map;

			public MarbleEventPopup(IMapInternals map, MarbleEvent marbleEvent)
				: base(marbleEvent)
			{
				this.map = map;
			}

			public override PopupProgress GetPopupProgress()
			{
				return The.Progress.MarbleEventProgress?.PopupProgress;
			}

			public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
			{
				if (!@event.IsEnabled())
				{
					return false;
				}
				MarbleEventProgress marbleEventProgress = The.Progress.MarbleEventProgress;
				if (marbleEventProgress == null || @event.IsCompleted(marbleEventProgress) || (!@event.IsActiveInGameProgress(marbleEventProgress) && !@event.HasPendingRewards(marbleEventProgress)))
				{
					return false;
				}
				if (!@event.HasPendingRewards(marbleEventProgress))
				{
					// An omission date inside the unlock range, set by the promo's reminder
					// checkbox, silences the promo for the rest of the event.
					if (marbleEventProgress.UnlockRange.IsEffective(marbleEventProgress.PopupProgress.OmissionDate))
					{
						return false;
					}
					if (!CheckGuardians(promoConfigEnabled, now, ignoreGuardians))
					{
						return false;
					}
				}
				return true;
			}

			public override IEnumerator<object> ShowTask()
			{
				MarbleEventProgress progress = The.Progress.MarbleEventProgress;
				if (@event.HasPendingRewards(progress))
				{
					if (@event.IsAssetsAvailable(progress))
					{
						MarbleEventDialog dialog = new MarbleEventDialog(progress, map, @event);
						yield return dialog.WaitForDisappear();
					}
				}
				else
				{
					bool shouldOpenEventDialog = false;
					if (@event.IsAssetsAvailable(progress))
					{
						MarbleEventPromoDialog dialog2 = new MarbleEventPromoDialog(progress, delegate(bool accepted, bool remainder)
						{
							if (remainder)
							{
								// Ticking the reminder box stores the current server time as the
								// omission date.
								GetPopupProgress().OmissionDate = TimeServer.GetTime();
							}
							shouldOpenEventDialog = accepted;
						});
						yield return dialog2.WaitForDisappear();
					}
					// Asset availability is checked again before opening the second dialog.
					if (shouldOpenEventDialog && @event.IsAssetsAvailable(progress))
					{
						MarbleEventDialog dialog3 = new MarbleEventDialog(progress, map, @event);
						yield return dialog3.WaitForDisappear();
					}
				}
			}
		}

		public class MarbleEventEndedPopup : EventPopup<MarbleEvent>
		{
			public MarbleEventEndedPopup(MarbleEvent marbleEvent)
				: base(marbleEvent)
			{
				CheckOnce = false;
			}

			public override PopupProgress GetPopupProgress()
			{
				return null;
			}

			public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
			{
				MarbleEventProgress marbleEventProgress = The.Progress.MarbleEventProgress;
				// Progress that belongs to the current config's event is not announced while that
				// event is disabled.
				if (marbleEventProgress != null && marbleEventProgress.EventName == @event.config.EventName && !@event.IsEnabled())
				{
					return false;
				}
				// Requires the end message to be unshown, no pending rewards, and either a
				// finished time range (inclusive end) or every stage reached.
				if (marbleEventProgress != null && !marbleEventProgress.EndMessageShown && !@event.HasPendingRewards(marbleEventProgress) && (!marbleEventProgress.UnlockRange.IsEffectiveInclusive(now) || @event.GetStage(marbleEventProgress) >= MarbleEvent.GetStageCount(marbleEventProgress)))
				{
					return @event.IsAssetsAvailable(marbleEventProgress);
				}
				return false;
			}

			public override IEnumerator<object> ShowTask()
			{
				MarbleEventProgress progress = The.Progress.MarbleEventProgress;
				// The share variant is requested when every stage was reached; a null result means
				// nothing is shown.
				if (@event.ShowEventCompletedDialog(progress, @event.GetStage(progress) >= MarbleEvent.GetStageCount(progress)) is Dialog dialog)
				{
					yield return dialog.WaitForDisappear();
				}
			}
		}
	}
}
