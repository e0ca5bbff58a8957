/*
 * Base class for the reward dialogs, holding the shared routine that fills numbered scene slots
 * with reward icons and plays the box animation. It then opens the rewards at once, on an
 * open-button tap or after a short delay. SetupRewards clones a template into each slot and
 * configures it through SetupRewardTemplate. It then calls OpenReward directly or through
 * BtnOpenClicked. OpenReward starts the visible box and the GetN reward animation, where N is the
 * number of filled slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Orange;
using TravelMatch.Modals;

namespace Match.RewardDialogs
{
	public class RewardDialog : Dialog
	{
		/// <summary>
		/// These names double as box animation names through ToString.
		/// </summary>
		public enum BoxType
		{
			Small,
			Medium,
			Large,
			Super,
			Prize
		}

		protected RewardDialog(string scenePath, string animation, bool suppressCarnival = true, City city = City.Sydney) : base(scenePath, animation, Layer.Dialog, suppressCarnival, city)
		{
		}
		
		protected RewardDialog(string scenePath, City city = City.Sydney) : base(scenePath, "Show", Layer.Dialog, city: city) { }

		protected static void SetupRewards(Widget root, List<ChestBonus> rewards, BoxType boxType, bool setupDescriptions = false, bool tapToOpen = false)
		{
			SetupRewards(root, rewards, boxType.ToString(), setupDescriptions, tapToOpen);
		}

		/// <summary>
		/// autoOpen takes effect only together with tapToOpen, and the BoxType overload never sets
		/// it.
		/// </summary>
		protected static void SetupRewards(Widget root, List<ChestBonus> rewards, string boxType, bool setupDescriptions = false, bool tapToOpen = false, bool autoOpen = false)
		{
			// A scene uses either a BoxGroup or a GiftBag node, and the box type name picks its
			// animation; for example, Large runs "Large".
			var box = root.TryFindNode("BoxGroup") ?? root.TryFindNode("GiftBag");
			if (box != null)
			{
				Toolbox.AttachSimpleAnimationBlender(box.Parent.AsWidget);
				box.TryRunAnimation($"{boxType}");
			}

			// The list is replaced before any slot is filled, so slot order and count follow the
			// returned list.
			rewards = Toolbox.ReplaceBonusesThatShouldNotBeShown(rewards);

			var rewardCount = 0;
			for (int i = 0; i < rewards.Count; i++)
			{
				// Slots are named Reward01, Reward02 and so on. The loop stops at the first
				// missing slot, so five rewards in a scene with three slots give rewardCount 3,
				// and later only Get3 plays.
				var node = root.TryFind<Widget>("Reward0" + (i + 1));
				if (node == null)
					break;

				// Each slot gets its own clone of RewardTemplate, made visible and centered in the
				// slot.
				var template = root["RewardTemplate"].DeepCloneFast().AsWidget;
				template.Visible = true;
				node.AddNode(template);
				template.CenterOnParent();

				(template["EffectTime"] as IText).OverflowMode = TextOverflowMode.Minify;

				var reward = rewards[i];

				// tipName selects the description animation. Vouchers use TravelVouchers, and
				// timed boosters share the tip of their normal booster.
				string tipName = reward.Type.ToString();

				if (reward.Type == ChestBonusType.Vouchers)
				{
					tipName = "TravelVouchers";
				}
				else if (reward.IsTimedBooster)
				{
					var normalType = ChestBonus.ConvertFromTimedToNormalBooster(reward.Type);
					tipName = normalType.ToString();
				}
				
				SetupRewardTemplate(template, reward.Type, reward.Amount);

				if (setupDescriptions)
				{
					// reward is declared inside the loop, so each click handler describes its own
					// slot's reward.
					node.Clicked += () => {
						if (reward.Type == ChestBonusType.InfiniteLives)
						{
							root["DescriptionGroup/TextForInfiniteLives"].Text = "[10018]Enjoy {0} of Infinite Lives!".Localize(Toolbox.FormatHoursAndMinutesSimultaneously(reward.Amount));
						}
						root["DescriptionGroup"].RunAnimation(tipName);
					};
				}
				rewardCount++;
			}

			if (tapToOpen)
			{
				var btn = root["Dialog/BtnOpen"] as Button;
				btn.Clicked += () => {
					btn.Enabled = false;
					// A manual tap cancels any pending auto-open, so the reward opens only once.
					root.Tasks.StopByTag("auto_open");
					BtnOpenClicked(root, rewardCount, setupDescriptions);
				};

				if (autoOpen)
				{
					root.Tasks.Add(
						Toolbox.RunWithDelayTask(0.35f, () => {
							btn.Enabled = false;
							BtnOpenClicked(root, rewardCount, setupDescriptions);
						}), "auto_open");
				}
			}
			else
			{
				OpenReward(root, rewardCount, setupDescriptions);
			}
		}

		private static void BtnOpenClicked(Widget root, int rewardCount, bool setupDescriptions)
		{
			var source = root.TryFind<Audio>("PassportJingleShort");
			if (source != null && source.IsPlaying())
			{
				// Fades the jingle out over half a second instead of cutting it off.
				source.FadeTime = 0.5f;
				source.Stop();
			}

			OpenReward(root, rewardCount, setupDescriptions);
			root["Rewards"].Parent.RunAnimation("Open");
			
			var shadeGroup = root.TryFind<Widget>("ShadeGroup");
			shadeGroup?.TryRunAnimation("Open");
		}

		public static void OpenReward(Widget root, int rewardCount, bool setupDescriptions)
		{
			var box = root.TryFindNode("BoxGroup");
			if (box != null)
			{
				// Only the first visible child of the box group runs Start.
				var activeBox = box.Nodes.FirstOrDefault(n => n.AsWidget is { Visible: true });
				activeBox?.TryRunAnimation("Start");
			}

			if (rewardCount > 0)
			{
				// With a StartRewardAnim marker, GetN waits for that point of the parent's
				// timeline; otherwise it starts immediately. With zero rewards, no Get animation
				// runs.
				var marker = root["Rewards"].Parent.Markers.TryFind("StartRewardAnim");
				if (marker != null)
				{
					marker.CustomAction += () => {
						root["Rewards"].RunAnimation($"Get{rewardCount}");
					};
				}
				else
				{
					root["Rewards"].RunAnimation($"Get{rewardCount}");
				}
			}

			if (setupDescriptions && root.TryFind<Widget>("TextGroup", out var textGroup))
			{
				textGroup.TryRunAnimation("StartRewardAnim");
				if (textGroup.TryFind<Widget>("DescriptionGroup", out var desc))
				{
					(desc["Text"] as IText).OverflowMode = TextOverflowMode.Minify;
					(desc["TextForResources"] as IText).OverflowMode = TextOverflowMode.Minify;
					(desc["TextForInfiniteLives"] as IText).OverflowMode = TextOverflowMode.Minify;
				}
			}
		}
		
		public static void SetupRewardTemplate(Widget widget, ChestBonus bonus)
		{
			SetupRewardTemplate(widget, bonus.Type, bonus.Amount);
		}

		public static void SetupRewardTemplate(Widget widget, ChestBonusType type, int amount)
		{
			switch (type)
			{
				case ChestBonusType.Coins:
				case ChestBonusType.GreenGems:
				case ChestBonusType.Tech:
				case ChestBonusType.Science:
				case ChestBonusType.Art:
					widget.RunAnimation(type.ToString());
					widget["Value"].Text = amount.Localize();
					break;
				case ChestBonusType.Vouchers:
					widget.RunAnimation($"TravelVouchers");
					widget["Value"].Text = amount.Localize();
					break;
				case ChestBonusType.Lives:
					// Exactly one life uses the SingleLife pose; any other amount, including zero,
					// uses Lives.
					widget.RunAnimation(amount != 1 ? "Lives" : "SingleLife");
					widget["Counter"].Text = amount.Localize();
					break;
				case ChestBonusType.InfiniteLives:
					widget.RunAnimation("InfiniteLives");
					widget["EffectTime"].Text = Toolbox.GetFormattedTime(amount);
					(widget["EffectTime"] as IText).OverflowMode = TextOverflowMode.Minify;
					break;
				case ChestBonusType.BronzeChest:
				case ChestBonusType.SilverChest:
				case ChestBonusType.GoldChest:
				case ChestBonusType.SilverKey:
				case ChestBonusType.GoldKey:
					widget.RunAnimation(type.ToString());
					break;
				case ChestBonusType.DiamondChest:
				{
					// A scene without a DiamondChest animation shows the gold chest instead.
					var found = widget.TryRunAnimation(type.ToString());
					if (!found)
						widget.RunAnimation($"{ChestBonusType.GoldChest}");
					break;
				}
				case ChestBonusType.InfiniteEnergy:
				case ChestBonusType.InfiniteLightning:
				case ChestBonusType.InfiniteKites:
				case ChestBonusType.InfinitePlasmaBall:
				{
					// Timed boosters use the TimedBooster layout, with the icon of their normal
					// booster and the duration formatted from amount.
					widget.RunAnimation("TimedBooster");
					(widget["TimerGroup/TimeLeftToGeta"] as IText).OverflowMode = TextOverflowMode.Minify;
					var normalType = ChestBonus.ConvertFromTimedToNormalBooster(type);
					widget["BoosterType"].RunAnimation($"{normalType}");
					widget["TimerGroup/TimeLeftToGeta"].Text = Toolbox.GetFormattedTime(amount);
					break;
				}
				default:
					// Any other type is shown as a counted booster whose BoosterType animation is
					// named after the type.
					widget.RunAnimation($"{(amount != 1 ? "Booster" : "SingleBooster")}");
					widget["BoosterType"].RunAnimation($"{type}");
					widget["Counter"].Text = amount.Localize();
					break;
			}
		}
	}
}
