/*
 * Offers the King Pack through a PromoCoins prompt, with progress kept in the shared
 * CommonPopupsProgress.
 */
using System;
using System.Collections.Generic;

namespace Match
{
	public class KingPackPromoPopup : Popup
	{
		private readonly Action onAccept;

		public KingPackPromoPopup(Action onAccept)
		{
			this.onAccept = onAccept;
		}

		public override PopupProgress GetPopupProgress()
		{
			return The.Progress.CommonPopupsProgress.KingPackPopupProgress;
		}

		public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
		{
			if (!base.CheckGuardians(promoConfigEnabled, now, ignoreGuardians))
			{
				return false;
			}
			// Shown only when the pack is available and KingPackPromo.IsEffective returns false
			// for the stored OmissionDate.
			bool flag = The.Config.KingPackPromo.IsEffective(The.Progress.CommonPopupsProgress.KingPackPopupProgress.OmissionDate);
			return The.Config.KingPackAvailable() && !flag;
		}

		public override IEnumerator<object> ShowTask()
		{
			yield return new PromoCoins(delegate (bool accepted, bool hide)
			{
				// The hide is recorded before onAccept runs, and both happen inside the prompt
				// callback, before WaitForDisappear completes.
				if (hide)
				{
					The.Progress.CommonPopupsProgress.KingPackPopupProgress.OmissionDate = TimeServer.GetTime();
				}
				if (accepted)
				{
					this.onAccept();
				}
			}).WaitForDisappear();
		}
	}
}
