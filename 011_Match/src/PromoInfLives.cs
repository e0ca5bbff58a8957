/*
 * Offers a time-limited gift of infinite lives. The gift length is fixed when the dialog is built,
 * as the seconds left until the config range ends. Pressing OK grants the gift only if no earlier
 * claim falls inside that range, then saves. If the checkbox is ticked, OK also records an
 * omission date, which makes ShouldShow false for the rest of the range.
 */
using System;
using Lime;
using Match.Tutorial;

namespace Match
{
	public class PromoInfLives : Dialog
	{
		public PromoInfLives() : base("Shell/PromoInfLives")
		{
			(Root["Content/Title"] as SimpleText).OverflowMode = TextOverflowMode.Ellipsis;
			(Root["Content/Text"] as SimpleText).OverflowMode = TextOverflowMode.Ellipsis;

			var timestamp = TimeServer.GetTime();

			// Measured from construction time, so a late tap grants the same amount. For example,
			// a range that ends 3600 s after construction grants 3600 s.
			var duration = (int)(The.Config.InfiniteLivesGiftTimeRange.End - timestamp).TotalSeconds;
			var btnOk = Root["BtnOk"];
			var hide = false;
			btnOk.Clicked = () =>
			{
				var timeRange = The.Config.InfiniteLivesGiftTimeRange;
				// A claim timestamp already inside the range blocks a second grant within the same
				// range.
				if (!timeRange.IsEffective(The.Progress.InfiniteLivesGiftClaimTimestamp))
				{
					The.Progress.InfiniteLivesGiftClaimTimestamp = timestamp;
					The.Progress.EnableInfiniteLives(duration);
					The.ApplicationData.Save();
				}
				if (hide)
				{
					The.Progress.InfiniteLivesPromoOmissionDate = TimeServer.GetTime();
				}

				btnOk.HitTestMethod = HitTestMethod.Arbitrary;
				Close();
			};
			var check = Root["HideReminderCheckGroup/Check"];
			Root["HideReminderCheckGroup/BtnCheck"].Clicked = () =>
			{
				hide = !hide;
				check.RunAnimation(hide ? "Check" : "Uncheck");
			};
		}

		public static PromoInfLives ShowIfNeedded()
		{
			return ShouldShow() ? new PromoInfLives() : null;
		}

		public static bool ShouldShow()
		{
			var timeRange = The.Config.InfiniteLivesGiftTimeRange;
			// True only while the current time lies in the gift range and the player has not opted
			// out during that same range.
			return !timeRange.IsEffective(The.Progress.InfiniteLivesPromoOmissionDate) && timeRange.IsEffective(TimeServer.GetTime());
		}
	}
}
