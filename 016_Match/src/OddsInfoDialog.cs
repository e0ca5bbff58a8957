/*
 * Fills the shared odds dialog in one of three ways. It can show a scrolling list of products,
 * each with its rewards' share of the wheel weight. It can show a single wheel-of-fortune slot
 * with how often each result occurs. It can show a list of slot-machine bets with their stated
 * odds plus a final losing entry. Every public constructor chains into the private one, which
 * loads the scene and wires the cancel button. They then fill widgets named with two-digit
 * suffixes such as RewardOdds01.
 */
using System.Linq;
using System.Collections.Generic;
using Lime;
using Task = System.Collections.Generic.IEnumerator<object>;
using System;

namespace Match
{
	public class OddsInfoDialog : Dialog
	{
		public OddsInfoDialog(List<ProductInfo> products) : this()
		{
			var listView = new ListView((Frame)Root["Slots"], ScrollDirection.Vertical);
			listView.Slider = Root["SliderGroup"];
			var slotPrototype = Root["SlotPrototype"];
			slotPrototype.Unlink();
			foreach (var product in products)
			{
				var slot = slotPrototype.DeepCloneFast<Widget>();
				slot["Name"].Text = product.DisplayName;
				slot["IcoGroup"].TryRunAnimation(product.IconMarker);
				// Products without their own reward list fall back to the legacy wheel rewards.
				var rewards = The.Config.GetRewardsByPurchase(product.Id) ?? The.Config.LegacyPurchaseWheelRewards;
				float wheelWeight = rewards.Sum(r => r.Weight);
				for (var i = 0; i < rewards.Count; i++)
				{
					var reward = rewards[i];
					// The :00 format pads the index, so the first reward fills Reward01 and
					// RewardOdds01.
					var rewardWidget = slot[$"Reward{i + 1:00}"];
					var rewardOddsTextWidget = slot[$"RewardOdds{i + 1:00}"] as IText;
					// Share of the total weight, e.g. weights 1 and 3 give 25.00% and 75.00% in
					// the localization culture's number format.
					var weight = (reward.Weight / wheelWeight);
					var cultureInfo = Toolbox.GetLocalizationCulture();
					rewardOddsTextWidget.Text = (weight * 100).ToString("F2", cultureInfo.NumberFormat) + "%";
					Shop.SetupRewardIcon(rewardWidget, reward.Reward.Type, reward.Reward.MinAmount, reward.Reward.MaxAmount);
				}
				listView.Add(slot);
			}
		}

		public OddsInfoDialog(WheelOfFortune.Result[] results, WheelOfFortune.Result loseSpecificReward, City city = City.Sydney) : this(Layer.PurchaseWheelOfFortune, city)
		{
			// The prototype itself is reattached and filled rather than cloned, stretched across
			// Slots from its top-left corner.
			var slotPrototype = city.IsLasVegas() ? Root["SlotPrototypeWoFLasVegas"] : Root["SlotPrototypeWoF"];
			slotPrototype.Unlink();
			slotPrototype.Pivot = Vector2.Zero;
			slotPrototype.Position  = Vector2.Zero;
			slotPrototype.Width = Root["Slots"].Width;
			slotPrototype.Anchors = Anchors.LeftRight;
			Root["Slots"].AddNode(slotPrototype);

			// Every enum value starts at zero, so incrementing any result finds its key.
			var resultsCounts = Toolbox.GetEnumValues<WheelOfFortune.Result>().ToDictionary(r => r, r => 0);
			foreach (var result in results)
			{
				resultsCounts[result]++;
			}

			Dictionary<WheelOfFortune.Result, Widget> rewardMapping;
			if (city.IsLasVegas())
			{
				// Collection initializers call Add, so loseSpecificReward must differ from the
				// other keys. It always takes the first odds widget.
				rewardMapping = new Dictionary<WheelOfFortune.Result, Lime.Widget>
				{
					{ loseSpecificReward, slotPrototype["RewardOdds01"] },
					{ WheelOfFortune.Result.Tech, slotPrototype["RewardOdds02"] },
					{ WheelOfFortune.Result.Science, slotPrototype["RewardOdds03"] },
					{ WheelOfFortune.Result.Art, slotPrototype["RewardOdds04"] },
					{ WheelOfFortune.Result.Nothing, slotPrototype["RewardOdds05"] },
				};
			}
			else 
			{
				rewardMapping = new Dictionary<WheelOfFortune.Result, Lime.Widget>
				{
					{ loseSpecificReward, slotPrototype["RewardOdds01"] },
					{ WheelOfFortune.Result.Life, slotPrototype["RewardOdds02"] },
					{ WheelOfFortune.Result.Vouchers, slotPrototype["RewardOdds03"] },
					{ WheelOfFortune.Result.Nothing, slotPrototype["RewardOdds04"] },
				};
			}
				
			// Only results that occur in results are written, and each must be a key of
			// rewardMapping; e.g. 2 of 8 entries give 25.00%.
			foreach (var kv in resultsCounts.Where(kv => kv.Value != 0))
			{
				var cultureInfo = Toolbox.GetLocalizationCulture();
				var oddTextWidget = rewardMapping[kv.Key] as IText;
				float odds = kv.Value / (float)results.Length;
				oddTextWidget.Text = (odds * 100).ToString("F2", cultureInfo.NumberFormat) + "%";
				oddTextWidget.OverflowMode = TextOverflowMode.Ellipsis;
			}
			// Picks the indicator animation for the lose-specific reward; any other value leaves
			// it null.
			string showIndicatorAnm = null;
			if (loseSpecificReward == WheelOfFortune.Result.ExtraMoves)
				showIndicatorAnm = "ExtraMoves";
			else if (loseSpecificReward == WheelOfFortune.Result.ExtraTime)
				showIndicatorAnm = "ExtraTime";
			else if (loseSpecificReward == WheelOfFortune.Result.ColdFusion)
				showIndicatorAnm = "ColdFusion";
			slotPrototype.RunAnimation(showIndicatorAnm);
		}

		public OddsInfoDialog(List<SlotMachine.SlotMachineSpinInfo> spins) : this()
		{
			var listView = new ListView((Frame)Root["Slots"], ScrollDirection.Vertical);
			listView.Slider = Root["SliderGroup"];
			var slotPrototype = Root["SlotPrototypeTokyoSlotMachine"];
			slotPrototype.Unlink();
			foreach (var spin in spins)
			{
				Widget slot = slotPrototype.DeepCloneFast<Widget>();

				// Every index of spin.Odds, ordered from highest odds to lowest, so the rows list
				// rewards in that order.
				var notNullRewards = spin.Odds.Select((v, i) => new KeyValuePair<int, float>(i, v)).OrderByDescending(kv => kv.Value).Select(kv => kv.Key).ToList();
				slot["Name"].Text = "[14049]{0}<Coins> </Coins>bet".Localize(spin.Bet);
				// The sum sets the losing entry after the loop: odds of 10, 5 and 2.5 leave 82.5%.
				float totalOdds = spin.Odds.Sum(r => r);
				for (var i = 0; i < notNullRewards.Count; i++)
				{
					var rewardIndex = notNullRewards[i];
					var rewardValue = spin.Rewards[rewardIndex];
					var rewardWidget = slot[$"Reward{i + 1:00}"];
					// Odds are shown as stored, already in percent, with up to two decimals, e.g.
					// 12.5 becomes 12.5%.
					slot[$"RewardOdds{i + 1:00}"].Text = string.Format("{0:0.##}%", spin.Odds[rewardIndex]);
					Shop.SetupRewardIcon(rewardWidget, ChestBonusType.Coins, rewardValue, rewardValue);
				}
				// add lose

				slot[$"RewardOdds{notNullRewards.Count + 1:00}"].Text = string.Format("{0:0.##}%", 100d - totalOdds);
				listView.Add(slot);
			}
		}

		/// <summary>
		/// Carries a product's id, used to look up its rewards, plus the name and icon animation
		/// marker shown in its row.
		/// </summary>
		public struct ProductInfo
		{
			public readonly string IconMarker;
			public readonly string DisplayName;
			public readonly string Id;
			public ProductInfo(string id, string displayName, string iconMarker)
			{
				Id = id;
				DisplayName = displayName;
				IconMarker = iconMarker;
			}
		}

		/// <summary>
		/// Loads the OddsInfo scene with its Show animation on the given layer and city, and makes
		/// the cancel button close the dialog.
		/// </summary>
		private OddsInfoDialog(Layer layer = Layer.Dialog, City city = City.Sydney) : base("Shell/OddsInfo", "Show", layer, true, city)
		{
			Root["BtnCancel"].Clicked = Close;
		}
	}
}
