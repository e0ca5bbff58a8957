/*
 * Lists the odds of each reward tier for one wheel config using the OddsInfoDialog layout; the
 * other inherited constructor shapes throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
	public class WoFMovesOddsInfoDialog : OddsInfoDialog
	{
		public WoFMovesOddsInfoDialog(List<ProductInfo> products) : base(products)
		{

			throw new NotSupportedException("Call OddsInfoDialog");
		}


		public WoFMovesOddsInfoDialog(WheelOfFortuneReward[] results, WheelOfFortuneReward loseSpecificReward) : base(results, loseSpecificReward)
		{
			throw new NotSupportedException("Call OddsInfoDialog");
		}


		public WoFMovesOddsInfoDialog(List<SlotMachine.SlotMachineSpinInfo> spins) : base(spins)
		{
			throw new NotSupportedException("Call OddsInfoDialog");
		}

		/// <summary>
		/// Moves the reward type's slot widget into Slots, resets its pivot and position, and
		/// stretches it to the container's width. It then fills one row per tier. RewardOdds01,
		/// RewardOdds02 and so on get that tier's share of the total weight with two decimals, and
		/// the row's count widget plays the animation for that tier's reward amount.
		/// </summary>
		public WoFMovesOddsInfoDialog(IWheelOfFortuneRewardConfig config) : base (Layer.Dialog)
		{
			var slotWidget = Root [config.RewardType.GetOddsSlotWidgetName()];
			slotWidget.Unlink();
			slotWidget.Pivot = Vector2.Zero;
			slotWidget.Position = Vector2.Zero;
			slotWidget.Width = Root["Slots"].Width;
			slotWidget.Anchors = Anchors.LeftRight;
			Root["Slots"].AddNode(slotWidget);
			var weightsSum = config.Weights.Sum ();

			for (int i = 0; i < config.Weights.Length; i++) {
				var percent = (config.Weights [i] / weightsSum) * 100f;
				var textWidget = (IText)slotWidget [$"RewardOdds{i + 1:D2}"];
				textWidget.Text = percent.Localize ("F2") + "%";
				textWidget.OverflowMode = TextOverflowMode.Minify;

				var animation = config.RewardType.GetCountAnimation (i + 1);
				var countAnimation = config.RewardType.GetCountAnimation (config.Rewards [i]);
				slotWidget [animation].RunAnimation (countAnimation);
			}
		}


	}
}
