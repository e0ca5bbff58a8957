/*
 * Binds one starter pack reward to its widget group. It sets up the reward view and wraps the
 * tooltip in a ShowHide that starts hidden. On a click it queues a RewardClicked event that
 * carries this group, and it picks the description marker from the kind of reward.
 */
using System;
using Lime;
using Match.BuildYourIsland.Animations;
using static Match.RewardDialogs.New.BasicRewardDialog;
using TravelMatch.Types.Components;

namespace Match.BuildYourIsland.StarterPack;

public class RewardGroup
{
	public Widget Root { get; }

	public ChestBonus Reward { get; }

	public ShowHide TooltipShowHideAni { get; }

	public RewardGroup(Widget root, ChestBonusItem chestBonusItem, EventQueue eventQueue)
	{
		Root = root;
		Reward = chestBonusItem.Reward;
		Widget node = Root["Reward"];
		chestBonusItem.Setup(node);
		Widget widget = root["Tooltip"];
		widget.Layer = 24;
		Root.Clicked += delegate
		{
			eventQueue.Enqueue(new RewardClicked
			{
				Value = this
			});
		};
		TooltipShowHideAni = new ShowHide(widget);
		SetupDescription();
		// Hidden instantly, so the tooltip starts closed without playing its hide animation.
		TooltipShowHideAni.Hide(instant: true);
	}

	private void SetupDescription()
	{
		if (Reward.IsTimedBonus)
		{
			// Amount is read as seconds: 172800 gives 2 days. Integer division drops a partial
			// day, so 100000 gives 1.
			int days = Reward.Amount / 60 / 60 / 24;
			((IText)(object)Root["DescriptionGroup/Text"]).SetLocalizeArguments(Toolbox.FormatDays(days));
		}
		// Avatar rewards run the marker named after the avatar type, and nothing is logged when
		// the model is not found. Other rewards run their type's name as the marker and log an
		// error when it is missing.
		if (Reward.IsAvatarElement)
		{
			AvatarLibrary avatarLibrary = new AvatarLibrary(The.Config.AvatarsConfig);
			if (avatarLibrary.TryGetModelByAvatarElementId(Reward.AvatarElementId, out var avatarModel))
			{
				Root["DescriptionGroup"].RunAnimation(avatarModel.Data.Type.ToString());
			}
		}
		else
		{
			string id = Reward.Type.ToString();
			if (!Root["DescriptionGroup"].TryRunAnimation(id))
			{
				Logger.Error("Marker for reward description not found: " + id);
			}
		}
	}
}
