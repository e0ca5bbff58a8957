/*
 * Schedules the island special offer dialog as a map popup. The offer must pass the guardian
 * checks, have island assets, be active and not yet purchased.
 */
using System;
using System.Collections.Generic;
using static Match.Popup;

namespace Match.BuildYourIsland.SpecialOffer
{
	public class Popup : EventPopup<SpecialOffer>
	{
		public Popup(SpecialOffer @event) : base(@event)
		{
		}

		public override PopupProgress GetPopupProgress()
		{
			return @event.Progress.PopupProgress;
		}

		/// <summary>
		/// The cooldown is 8 hours, which is 28800 seconds between shows. Frequency is set to -1.
		/// </summary>
		protected override PopupShowFrequency GetFrequencySettings()
		{
			return new PopupShowFrequency()
			{
				Frequency = -1,
				CooldownSeconds = (int)TimeSpan.FromHours(8).TotalSeconds
			};
		}

		public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
		{
			if(!CheckGuardians(promoConfigEnabled, now, ignoreGuardians))
				return false;

			if(!@event.IslandEvent.IsAssetsAvailable())
				return false;

			if(!@event.IsActive())
				return false;

			if(@event.IsCompleted())
				return false;

			return true;
		}

		public override bool IsPromoConfigEnabled()
		{
			return true;
		}

		/// <summary>
		/// On a purchase the offer's map badge is hidden before the map UI comes back, so it never
		/// reappears for an offer already bought. The task then waits for the dialog's disappear
		/// animation.
		/// </summary>
		public override IEnumerator<object> ShowTask(GlobalMap globalMap)
		{
			globalMap.HideUI();

			var promo = new SpecialOfferDialog(@event, null);
			yield return promo.WaitTillClosed();

			if(promo.IsPurchased)
			{
				globalMap.BadgeManager.TryHideBadgeOfType<MapBadge>(true);
			}

			globalMap.ShowUI();
			yield return promo.WaitForDisappear();
		}
	}
}
