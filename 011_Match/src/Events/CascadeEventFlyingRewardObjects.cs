/*
 * Holds three FlyingRewardObject variants that differ in how they show their rewards: a final
 * prize, a gift box holding several bonuses, and a single bonus. Each starts its flight with a
 * scale animation on the clone, and its ShowRewards coroutine reveals the reward and routes clicks
 * to OnRewardClicked. The final and gift variants run animations through animationRunner, while
 * the single variant calls the clone's own RunAnimation.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.RewardDialogs.New;
using Match.RewardDialogs.New.RewardObjects;
using TravelMatch.Types;

namespace Match.Events
{
	public class CascadeEventFinalFlyingRewardObject : FlyingRewardObject
	{
		private ChestBonus item;

		public CascadeEventFinalFlyingRewardObject(Widget widget, ChestBonus item) : base(widget)
		{
			this.item = item;
		}

		public override void OnFlightBeginning()
		{
			animationRunner.RunAnimation(clone, "ScaleFinalReward", "FlyRewardsToClaim");
		}

		public override IEnumerator<object> ShowRewards()
		{
			clone["DescriptionButton"].Clicked = () => { OnRewardClicked(item); };
			// The FX animation is awaited, but the Prize animation is started without waiting for
			// it.
			yield return animationRunner.RunAnimation(clone["FXGroup"], "Final");
			animationRunner.RunAnimation(clone["Prize"], "Final");
		}
	}

	public class CascadeEventGiftFlyingRewardObject : FlyingRewardObject
	{
		private readonly List<BasicRewardDialog.ChestBonusItem> items;

		public CascadeEventGiftFlyingRewardObject(Widget widget, List<ChestBonus> rewards) : base(widget)
		{
			items = new List<BasicRewardDialog.ChestBonusItem>();
			// Every bonus starts loading right away in the constructor, and ShowRewards waits
			// until all of them report loaded.
			foreach (var reward in rewards)
			{
				var bonusItem = new BasicRewardDialog.ChestBonusItem(reward);
				bonusItem.Loader.LoadAsync();
				items.Add(bonusItem);
			}
		}

		public override void OnFlightBeginning()
		{
			animationRunner.RunAnimation(clone, "ScaleReward", "FlyRewardsToClaim");
		}

		public override IEnumerator<object> ShowRewards()
		{
			yield return Task.WaitWhile(() => items.Any(item => !item.Loader.IsLoaded));

			clone["BtnGiftBox"].Enabled = true;
			clone["BtnGiftBox"].HitTestMethod = HitTestMethod.Skip;

			for (var i = 0; i < items.Count; i++)
			{
				var rewardWidget = clone[$"BtnGiftBox/Rewards/Reward0{i + 1}"];
				// The item is copied into a local variable so each click handler captures its own
				// reward rather than the loop variable.
				var item = items[i];
				rewardWidget["FrameGroup"].HitTestTarget = true;
				rewardWidget["FrameGroup"].Clicked = () => { OnRewardClicked(item.Reward); };
				items[i].Setup(rewardWidget["FrameGroup/Frame"]);
			}

			// When the gift box reaches its FlyReward marker, the reward group plays an animation
			// named after the item count. For example, two items play "Get2".
			clone["BtnGiftBox"].DefaultAnimation.Markers["FlyReward"].CustomAction = () =>
			{
				animationRunner.RunAnimation(clone["BtnGiftBox/Rewards"], $"Get{items.Count}");
			};

			yield return animationRunner.RunAnimation(clone["BtnGiftBox"], "OpenGiftBox");
		}
	}

	public class CascadeEventFlyingRewardObject : FlyingRewardObject
	{
		private ChestBonus item;

		public CascadeEventFlyingRewardObject(Widget widget, ChestBonus item) : base(widget)
		{
			this.item = item;
		}

		public override void OnFlightBeginning()
		{
			clone.RunAnimation("ScaleReward", "FlyRewardsToClaim");
		}

		public override IEnumerator<object> ShowRewards()
		{
			clone["DescriptionButton"].Clicked = () => { OnRewardClicked(item); };
			yield return clone["FXGroup"].RunAnimation("Start");
		}
	}
}
