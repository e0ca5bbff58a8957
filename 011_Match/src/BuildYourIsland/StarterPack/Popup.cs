/*
 * Decides when the starter pack promo pops up on the map, and shows it. Besides the shared
 * guardian checks, when promos are enabled it skips a popup that was already shown on the same
 * calendar day within the cooldown. It also needs the pack to be active and not yet bought.
 * ShowTask waits for the dialog to disappear and opens the island after a purchase.
 */
using System;
using System.Collections.Generic;
using static Match.Popup;

namespace Match.BuildYourIsland.StarterPack;

public class Popup : EventPopup<Match.BuildYourIsland.StarterPack.StarterPack>
{
	public Popup(Match.BuildYourIsland.StarterPack.StarterPack @event)
		: base(@event)
	{
	}

	public override PopupProgress GetPopupProgress()
	{
		return @event.Progress.StarterPackPopupProgress;
	}

	protected override PopupShowFrequency GetFrequencySettings()
	{
		return new PopupShowFrequency
		{
			Frequency = @event.Config.StarterPackPromoFrequency,
			CooldownSeconds = @event.Config.StarterPackPromoCooldown
		};
	}

	public override bool IsPromoConfigEnabled()
	{
		// Reports the promo config as enabled in every case.
		return true;
	}

	public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
	{
		if (!CheckGuardians(promoConfigEnabled, now, ignoreGuardians))
		{
			return false;
		}
		if (promoConfigEnabled)
		{
			PopupProgress popupProgress = GetPopupProgress();
			// With a 3600-second cooldown and a popup shown at 10:00 today, 10:30 is skipped and
			// 11:00 passes. A popup shown at 23:50 yesterday lets 00:10 pass, because the dates
			// differ.
			if (popupProgress.LastTimeShown.Date == now.Date && now - popupProgress.LastTimeShown < TimeSpan.FromSeconds(GetFrequencySettings().CooldownSeconds))
			{
				return false;
			}
		}
		if (!@event.IsActive())
		{
			return false;
		}
		if (!@event.CanPurchase())
		{
			return false;
		}
		return true;
	}

	public override IEnumerator<object> ShowTask(GlobalMap globalMap)
	{
		StarterPackDialog promo = new StarterPackDialog(@event, false);
		yield return promo.WaitForDisappear();
		if (promo.IsPurchased)
		{
			globalMap.OpenIsland();
		}
	}
}
