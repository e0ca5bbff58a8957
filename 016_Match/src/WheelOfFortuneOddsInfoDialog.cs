#if iOS || ANDROID
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
	public class WheelOfFortuneOddsInfoDialog : Dialog
	{
		readonly WheelOfFortune.Result[] results;

		public WheelOfFortuneOddsInfoDialog(WheelOfFortune.Result[] results, WheelOfFortune.Result loseSpecificReward) : base("Shell/WheelOfFortuneOddsInfo", "Show", Layer.PurchaseWheelOfFortune)
		{
			this.results = results;
			var rewardsCountDict = Toolbox.GetEnumValues<WheelOfFortune.Result>().ToDictionary(r => r, r => 0);
			foreach (var result in results) {
				rewardsCountDict[result]++;
			}
			rewardsCountDict.Remove(WheelOfFortune.Result.Nothing);
			var rewardsTextWidget = new Dictionary<WheelOfFortune.Result, Widget>() {
				{ WheelOfFortune.Result.ColdFusion, Root["ColdFusionOdds"] },
				{ WheelOfFortune.Result.ExtraMoves, Root["ExtraMovesOdds"] },
				{ WheelOfFortune.Result.ExtraTime, Root["ExtraTimeOdds"] },
				{ WheelOfFortune.Result.Life, Root["HeartOdds"] },
				{ WheelOfFortune.Result.Vouchers, Root["VouchersOdds"] },
			};
			foreach (var kvp in rewardsCountDict) {
				Widget textWidget;
				if (!rewardsTextWidget.TryGetValue(kvp.Key, out textWidget)) {
					continue;
				}
				textWidget.Text = string.Format ("{0}%", ((int)((float)kvp.Value / (float)results.Length * 100.0f)).Localize());
			}
			string animation = null;
			if (loseSpecificReward == WheelOfFortune.Result.ExtraMoves) {
				animation = "ExtraMoves";
			} else if (loseSpecificReward == WheelOfFortune.Result.ExtraTime) {
				animation = "ExtraTime";
			} else if (loseSpecificReward == WheelOfFortune.Result.ColdFusion) {
				animation = "ColdFusion";	
			}
			Root ["Dialog"].RunAnimation(animation);
			var closeButton = Root ["BtnClose"];
			closeButton.Clicked += () => Close();
		}
	}
}
#endif
