/*
 * Defines the flying gift-box objects used by the island progress bar. Both variants work on the
 * clone widget from the FlyingRewardObject base and play ScaleReward when the flight begins.
 * ShowRewards in each variant wires clicks to RewardClicked with the clicked ChestBonus. The
 * single variant reuses the existing template. The multiple variant loads one button scene per
 * reward, fills each one, and then opens the box.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Match.RewardDialogs;
using static Match.RewardDialogs.New.BasicRewardDialog;
using Match.RewardDialogs.New.RewardObjects;
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.ProgressBar
{
	public class SingleFlyingRewardObject : IslandFlyingRewardObject
	{
		ChestBonus reward;

		public SingleFlyingRewardObject(Widget widget, ChestBonus reward) : base(widget)
		{
			this.reward = reward;
		}

		public override void OnFlightBeginning()
		{
			clone.RunAnimation("ScaleReward", "FlyRewardsToClaim");
			if (reward.IsTimedBonus)
			{
				clone["SingleReward"].RunAnimation("Disable", "IslandTimedBooster");
			}
		}

		public override IEnumerator<object> ShowRewards()
		{
			// The Button child is removed, and BtnGiftBox itself becomes the tap target for the
			// one reward.
			clone["Button"].UnlinkAndDispose();
			clone["BtnGiftBox"].Clicked += () => RewardClicked?.Invoke(reward);
			yield break;
		}
	}

	public abstract class IslandFlyingRewardObject : FlyingRewardObject
	{
		/// <summary>
		/// Invoked with the tapped reward; it may be left null, which the ?.Invoke calls allow.
		/// </summary>
		public Action<ChestBonus> RewardClicked;

		protected IslandFlyingRewardObject(Widget widget) : base(widget)
		{
		}
	}

	public class MultipleFlyingRewardObject : IslandFlyingRewardObject
	{
		readonly List<ChestBonusItem> items;

		public MultipleFlyingRewardObject(Widget widget, IEnumerable<ChestBonus> rewards) : base(widget)
		{
			items = new List<ChestBonusItem>();
			foreach (var reward in rewards)
			{
				var item = new ChestBonusItem(reward);
				// Loading begins at construction, and ShowRewards waits until every item reports
				// IsLoaded.
				item.Loader.LoadAsync();
				items.Add(item);
			}
		}

		public override void OnFlightBeginning()
		{
			animationRunner.RunAnimation(clone, "ScaleReward", "FlyRewardsToClaim");
		}

		public override IEnumerator<object> ShowRewards()
		{
			yield return Lime.Task.WaitWhile(() => items.Any(item => !item.Loader.IsLoaded));
			var btnScenes = new List<Node>();
			// The scene is loaded once on the asset thread pool and cloned for the other items,
			// giving one scene per item; with no items, a single scene is still loaded.
			yield return AssetLoader.ThreadPool.EnqueueAssetsSafeWorkAndWait(() =>
			{
				var btnScene = Node.Load("Shell/UiScenes/BtnRewards");
				btnScenes.Add(btnScene);
				for (var i = 0; i < items.Count - 1; i++)
				{
					btnScenes.Add(btnScene.Clone());
				}
			});
			for (var index = 0; index < items.Count; index++)
			{
				var item = items[index];
				// Slots are named from a 1-based index; for example, the third item goes into
				// Reward03.
				Widget rewardButton = clone[$"BtnGiftBox/Rewards/Reward0{index + 1}"];
				// Each scene is disposed at the end of the using block, after its content has been
				// placed into the slot.
				using (btnScenes[index])
				{
					rewardButton.ReplaceContentSafe(btnScenes[index]);
					item.Setup(rewardButton["FrameGroup/Frame"]);
					var reward = item.Reward;
					rewardButton["FrameGroup"].Clicked += () => RewardClicked?.Invoke(reward);
				}
			}
			// When the Open animation passes FlyReward, the Rewards group plays an animation named
			// after the item count, such as Get3 for three rewards.
			clone["BtnGiftBox"].Animations.Find("Open").Markers["FlyReward"].CustomAction =
				() => animationRunner.RunAnimation(clone["BtnGiftBox/Rewards"], $"Get{items.Count}");
			yield return animationRunner.RunAnimation(clone["BtnGiftBox"], "OpenGiftBox", "Open");
		}
	}
}
