/*
 * Controls the gift box on the island progress bar. SetupRewards filters the rewards and picks a
 * Single or Multiple layout through the RewardType state animation. GetRewardObject later builds
 * the matching flying reward object from that state. NewLevelAnimation plays the box's
 * NewLevelReward animation and, for a single timed bonus, sets the template's timed-booster look.
 * SetupRewards must run before GetRewardObject or Show, since both read Rewards and the layout
 * state.
 */
using System.Collections.Generic;
using System.Linq;
using Match.BuildYourIsland.Animations;
using Match.RewardDialogs;
using Match.RewardDialogs.New;
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.ProgressBar
{
	public class GiftBoxGroup
	{
		public Widget Root { get; }
		public SimpleStateAnimation<RewardType> RewardTypeAni { get; }
		public NewLevelAnimation NewLevelAni { get; }
		public IEnumerable<ChestBonus> Rewards { get; private set; }

		public GiftBoxGroup(Widget root)
		{
			Root = root;
			RewardTypeAni = new SimpleStateAnimation<RewardType>(root.Animations.Find("RewardType"));
			NewLevelAni = new NewLevelAnimation(this);
		}

		public void SetupRewards(IEnumerable<ChestBonus> rewards)
		{
			// Rewards keeps the filtered list, and the layout choice below uses the same
			// filtered list.
			Rewards = Toolbox.ReplaceBonusesThatShouldNotBeShown(rewards, false);
            var rewardsArray = Rewards.ToArray();
			// Single layout only for exactly one non-resource reward; one resource reward, or two
			// rewards of any kind, use Multiple.
			if (rewardsArray.Length == 1 && !rewardsArray.First().IsResource)
			{
				ChestBonus reward = rewardsArray.First();
				RewardTypeAni.SwitchState(RewardType.Single);
				RewardDialog.SetupRewardTemplate(Root["SingleReward"], reward);
			}
			else
			{
				RewardTypeAni.SwitchState(RewardType.Multiple);
			}
		}

		public IslandFlyingRewardObject GetRewardObject()
		{
			if (RewardTypeAni.State == RewardType.Single)
			{
				// The Single state implies Rewards holds exactly one item, so First is that
				// reward.
				return new SingleFlyingRewardObject(Root, Rewards.First());
			}
			return new MultipleFlyingRewardObject(Root, Rewards);
		}

		public class NewLevelAnimation : BasicAnimation
		{
			private GiftBoxGroup giftBox;

			public NewLevelAnimation(GiftBoxGroup giftBox) : base(giftBox.Root.Animations.Find("NewLevelReward"))
			{
				this.giftBox = giftBox;
			}

			public WaitPredicate Show(bool instant = false)
			{
				if (giftBox.RewardTypeAni.State == RewardType.Single)
				{
					ChestBonus b = giftBox.Rewards.First();
					Widget template = giftBox.Root["SingleReward"];
					// A timed bonus starts disabled and switches on either at once (instant) or
					// when the animation reaches the EnableTimedBooster marker; any other single
					// reward stays in the Disabled look.
					if (b.IsTimedBonus)
					{
						if (instant)
						{
							template.RunAnimation("Enabled", "IslandTimedBooster");
						}
						else
						{
							template.RunAnimation("Disabled", "IslandTimedBooster");
							Marker marker = animation.Markers["EnableTimedBooster"];
							// The marker action clears itself after firing, so it plays Enable
							// once per non-instant Show.
							marker.CustomAction = () =>
							{
								template.RunAnimation("Enable", "IslandTimedBooster");
								marker.CustomAction = null;
							};
						}
					}
					else
					{
						template.RunAnimation("Disabled", "IslandTimedBooster");
					}

				}

				animation.Run(instant ? "Shown" : "Show");

				// Instant callers run Shown and get an already completed predicate; otherwise the
				// caller waits for the Show animation to end.
				return instant ? TaskExtensions.CompletedPredicate : Lime.Task.WaitForAnimation(animation);
			}
		}
	}
}
