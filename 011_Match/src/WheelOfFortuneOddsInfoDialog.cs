/*
 * Shows how often each reward occurs in a list of wheel outcomes: every occurrence is counted, and
 * each labelled reward's share is written as a whole percentage.
 */
using System.Linq;
using System.Collections.Generic;
using Lime;

namespace Match
{
public class WheelOfFortuneOddsInfoDialog : Dialog
{
	private readonly WheelOfFortuneReward[] results;

	public WheelOfFortuneOddsInfoDialog(WheelOfFortuneReward[] results, WheelOfFortuneReward loseSpecificReward) : base("Shell/WheelOfFortuneOddsInfo", "Show", Layer.PurchaseWheelOfFortune, false, DataTracking.PurchaseLocation.None)
	{
		this.results = results;

		// Every enum value starts at zero, so a labelled reward absent from results still shows
		// 0%.
		var rewards = Toolbox.GetEnumValues<WheelOfFortuneReward>().ToDictionary(r => r, r => 0);
		foreach (var result in results) {
			rewards [result]++;
		}
		// Nothing has no label, so it is removed before labels are filled; any other reward
		// without a label entry is skipped.
		rewards.Remove (WheelOfFortuneReward.Nothing);

		Dictionary<WheelOfFortuneReward, Widget> rewardLabels = new Dictionary<WheelOfFortuneReward, Widget> {
			{ WheelOfFortuneReward.ColdFusion, Root ["ColdFusionOdds"] },
			{ WheelOfFortuneReward.ExtraMoves, Root ["ExtraMovesOdds"] },
			{ WheelOfFortuneReward.ExtraTime, Root ["ExtraTimeOdds"] },
			{ WheelOfFortuneReward.Life, Root ["HeartOdds"] },
			{ WheelOfFortuneReward.Vouchers, Root ["VouchersOdds"] },
		};

		foreach (var reward in rewards) {
			Widget label;
			if (!rewardLabels.TryGetValue (reward.Key, out label)) {
				continue;
			}
			// The share is truncated to an integer: 3 of 10 results gives 30, and 2 of 3 gives 66
			// rather than 67.
			label.Text = $"{((int) (((float) reward.Value / results.Length) * 100f)).Localize ("N0")}%";
		}

		string animation = null;
		// The lose-specific reward selects the dialog animation for ExtraMoves, ExtraTime or
		// ColdFusion.
		if (loseSpecificReward == WheelOfFortuneReward.ExtraMoves) {
			animation = "ExtraMoves";
		} else if (loseSpecificReward == WheelOfFortuneReward.ExtraTime) {
			animation = "ExtraTime";
		} else if (loseSpecificReward == WheelOfFortuneReward.ColdFusion) {
			animation = "ColdFusion";
		}
		Root ["Dialog"].RunAnimation (animation);

		Root ["BtnClose"].Clicked += ()=>{
			Close ();
		};		
	}
}
}
