/*
 * Shows reward odds in one shared layout, with one constructor per data source: purchase reward
 * tables, recorded wheel-of-fortune results and slot machine spins. Each public constructor first
 * runs the protected one, which loads the layout and wires cancel. The list-based constructors
 * unlink a prototype slot and add one filled clone per product or spin to a vertical ListView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
	public class OddsInfoDialog : Dialog
	{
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

		public OddsInfoDialog(params ProductInfo[] products) : this(products.AsEnumerable()) { }
		public OddsInfoDialog(IEnumerable<ProductInfo> products) : this(Layer.Dialog)
		{
			var listView = new ListView(Root["Slots"], Root["SliderGroup"], ScrollDirection.Vertical);
			var prototypeSlot = Root["SlotPrototype"];
			// Unlinked so the template itself never appears; only its clones are added to the
			// list.
			prototypeSlot.Unlink();
			foreach (var product in products)
			{
				var slot = prototypeSlot.Clone<Widget>();
				slot["Name"].Text = product.DisplayName;
				slot["IcoGroup"].TryRunAnimation(product.IconMarker);
				// A product without its own reward table falls back to the legacy purchase wheel
				// rewards.
				var rewards = The.Config.GetRewardsByPurchase(product.Id) ??  The.Config.LegacyPurchaseWheelRewards;
				var weightSum = rewards.Sum(r => r.Weight);
				for (var index = 0; index < rewards.Count; index++)
				{
					var item = rewards[index];
					// Widget names are one-based and two-digit, so reward index 0 fills Reward01
					// and RewardOdds01.
					var slotWidget = slot[$"Reward{index + 1:00}"];
					var text = slot[$"RewardOdds{index + 1:00}"] as IText;
					var odds = item.Weight / weightSum;
					var currentCulture = Toolbox.GetLocalizationCulture();
					text.Text = (odds * 100).ToString("F2", currentCulture.NumberFormat) + "%";
					ShopDialog.SetupOddsRewardIcon(slotWidget, item.Reward.Type, item.Reward.MinAmount, item.Reward.MaxAmount);
				}
				listView.Add(slot);
			}
		}

		public OddsInfoDialog(WheelOfFortuneReward[] results, WheelOfFortuneReward loseSpecificReward) : this(Layer.PurchaseWheelOfFortune)
		{
			// The wheel variant uses one slot stretched across the Slots width instead of a list.
			var root = Root["SlotPrototypeWoF"];
			root.Unlink();
			root.Pivot = Vector2.Zero;
			root.Position = Vector2.Zero;
			root.Width = Root["Slots"].Width;
			root.Anchors = Anchors.LeftRight;
			Root["Slots"].AddNode(root);
			// Every enum value starts at zero, so the increment below never misses a key; the odds
			// are observed frequencies over the given results.
			var countDictionary =
				Toolbox.GetEnumValues<WheelOfFortuneReward>().ToDictionary(r => r, r => 0);
			foreach (var result in results)
			{
				countDictionary[result]++;
			}
			var textWidgetsDictionary = new Dictionary<WheelOfFortuneReward, Widget>();
			textWidgetsDictionary =
				new Dictionary<WheelOfFortuneReward, Widget>
				{
					{loseSpecificReward, root["RewardOdds01"]},
					{WheelOfFortuneReward.Life, root["RewardOdds02"]},
					{WheelOfFortuneReward.Vouchers, root["RewardOdds03"]},
					{WheelOfFortuneReward.Nothing, root["RewardOdds04"]}
				};

			// Zero counts are skipped, so an empty results array never divides. For example, 3
			// Life results out of 10 show 30.00%.
			foreach (var kv in countDictionary.Where(kv => kv.Value != 0))
			{
				var currentCulture = Toolbox.GetLocalizationCulture();
				var odds = (float) kv.Value / results.Length;
				var text = textWidgetsDictionary[kv.Key] as IText;
				text.Text = (odds * 100).ToString("F2", currentCulture.NumberFormat) + "%";
				text.OverflowMode = TextOverflowMode.Ellipsis;
			}

			string animationMarker = null;
			if (loseSpecificReward == WheelOfFortuneReward.ExtraMoves)
			{
				animationMarker = "ExtraMoves";
			}
			else if (loseSpecificReward == WheelOfFortuneReward.ExtraTime)
			{
				animationMarker = "ExtraTime";
			}
			else if (loseSpecificReward == WheelOfFortuneReward.ColdFusion)
			{
				animationMarker = "ColdFusion";
			}
			root.RunAnimation(animationMarker);
		}

		public OddsInfoDialog(List<SlotMachine.SlotMachineSpinInfo> spins) : this(Layer.Dialog)
		{
			var listView = new ListView(Root["Slots"], Root["SliderGroup"], ScrollDirection.Vertical);
		    var prototypeSlot = Root["SlotPrototypeTokyoSlotMachine"];
			prototypeSlot.Unlink();
			foreach (var spin in spins)
			{
				var slot = prototypeSlot.Clone<Widget>();
			    // Indices are sorted by descending odds, so Reward01 shows the likeliest payout;
			    // odds [10, 40] give the order [1, 0].
			    var bestOddIndexes = spin.Odds
			        .Select((v,i) => new KeyValuePair<int, float>(i, v))
			        .OrderByDescending(kv => kv.Value)
			        .Select(kv => kv.Key)
                    .ToList();

				slot["Name"].Text = "[14049]{0}<Coins> </Coins>bet".Localize(spin.Bet);
			    var totalOdds = spin.Odds.Sum(r => r);
				for (var index = 0; index < bestOddIndexes.Count; index++)
				{
				    var oddIndex = bestOddIndexes[index];
				    
					var rewardValue = spin.Rewards[oddIndex];
					var slotWidget = slot[$"Reward{index + 1:00}"];
					var odds = spin.Odds[oddIndex];
					// Spin odds are used directly as percentages: they get a % sign and are
					// subtracted from 100 below.
					slot[$"RewardOdds{index + 1:00}"].Text = $"{odds:0.##}%";
					ShopDialog.SetupOddsRewardIcon(slotWidget, ChestBonusType.Coins, rewardValue, rewardValue);
				}
			    {
				    // The slot after the last reward shows the remaining chance. Odds 30 and 40
				    // leave 30%, and the 00 format pads values under ten, so 5.5 shows as 05.5%.
				    var rewardsCount = bestOddIndexes.Count + 1;
				    slot[$"RewardOdds{rewardsCount:00}"].Text = $"{100d - totalOdds:00.##}%";
			    }
				listView.Add(slot);
			}
		}

		/// <summary>
		/// Shared by every public constructor; only the wheel-of-fortune view passes a different
		/// layer.
		/// </summary>
		protected OddsInfoDialog(Layer layer = Layer.Dialog) : base("Shell/OddsInfo", "Show", layer)
		{
			Root["BtnCancel"].Clicked = Close;
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}
	}
}
