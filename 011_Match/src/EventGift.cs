/*
 * Dialog for the 50th-city celebration gift. It shows the configured voucher reward, and the first
 * OK press adds those vouchers to progress, marks the gift claimed, saves, closes and raises
 * Closed.
 */
using System.Text.RegularExpressions;
using Lime;

namespace Match
{
	public class EventGift : Dialog
	{
		public event System.Action Closed;

		private bool closing = false;
		
		public EventGift() : base("Shell/EventGift", "Show", Layer.Alert, false)
		{
			((IText)Root["CityName"]).OverflowMode = TextOverflowMode.Ellipsis;
			
			Root["BtnOk"].Clicked = () => {
				// The closing flag stops repeated presses from granting the vouchers more than
				// once.
				if (closing == false) {
					var vouchers = The.Config.Gift50thCityCelebrationRewardVouchers;
					The.Progress.Vouchers += vouchers;
					The.Progress.Gift50thCityCelebrationClaimed = true;
					The.ApplicationData.Save();
					closing = true;
					Close();
					Closed.SafeInvoke();
				}
			};

			var memberVouchers = Root["Reward01/RewardTemplate"];
			memberVouchers.RunAnimation("TravelVouchers");
			memberVouchers["Value"].Text = The.Config.Gift50thCityCelebrationRewardVouchers.Localize();
			((IText)memberVouchers["Value"]).OverflowMode = TextOverflowMode.Ellipsis;

			((IText)Root["Text"]).OverflowMode = TextOverflowMode.Ellipsis;
			((IText)Root["BtnOk/Title"]).OverflowMode = TextOverflowMode.Ellipsis;
		}
	}
}
