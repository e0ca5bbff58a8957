/*
 * Wires up the VIP instant-reward panel: each reward button in rewardsContainer opens a detail
 * popup in root, and the buttons' avatar, lives and boost texts are filled in. When root is null,
 * only the texts and avatar are set and no click handlers are added.
 */
using System;
using Lime;
namespace Match.Events.VIPAccount;

public static class InstantRewardInfo
{
	/// <summary>
	/// Each value's name is also the name of its button in rewardsContainer and selects its state
	/// in root.
	/// </summary>
	private enum RewardType
	{
		AvatarFrame,
		ExtraLives,
		ExtraResources
	}

	public static void ApplyToWidget(
		Widget root,
		Widget rewardsContainer,
		int resourceBoost,
		int livesCount)
	{
		if (root != null)
		{
			// Each handler captures its own rewardType because the foreach variable is fresh per
			// iteration. Calling ApplyToWidget again adds a second set of handlers.
			foreach (RewardType rewardType in Toolbox.GetEnumValues<RewardType>())
			{
				rewardsContainer.Find<Button>((rewardType.ToString())).Clicked += delegate
				{
					ShowInfo(root, rewardType, resourceBoost, livesCount);
				};
			}
		}
		Button extraLivesButton = rewardsContainer.Find<Button>((RewardType.ExtraLives.ToString()));
		Button extraResourcesButton = rewardsContainer.Find<Button>((RewardType.ExtraResources.ToString()));
		Match.ScreensAndDialogs.SceneElements.AvatarElement
			.Create(rewardsContainer.Find<Button>((RewardType.AvatarFrame.ToString()))["AvatarGroup"])
			.SetAvatarElement(Match.Avatars.AvatarLibraryHelper.VipAccountAvatarElementData);
		// These container texts are filled whether or not root exists, so the buttons show correct
		// numbers even without the popup.
		extraLivesButton.Find<RichText>("LivesCount/LivesCount").SetLocalizeArguments(livesCount.Localize("N0"));
		extraResourcesButton.Find<RichText>("BoostPercent").SetLocalizeArguments(resourceBoost.Localize("N0"));
		extraResourcesButton.Find<RichText>("AdsRes/BoostPercent").SetLocalizeArguments(resourceBoost.Localize("N0"));
		if (root != null)
		{
			// Root's close button only plays Hide, and the reward-button handlers stay attached
			// for the next click.
			root.Find<Button>("Button").Clicked += delegate
			{
				root.RunAnimation("Hide");
			};
		}
	}

	/// <summary>
	/// Selects the type-specific state through the RewardType animation before playing Show, then
	/// fills only the texts that belong to that type.
	/// </summary>
	private static void ShowInfo(Widget root, RewardType rewardType, int resourceBoost, int livesCount)
	{
		root.RunAnimation((rewardType), "RewardType");
		root.RunAnimation("Show");
		if (rewardType == RewardType.ExtraResources)
		{
			SimpleText simpleText = root.Find<SimpleText>("Header");
			RichText richText = root.Find<RichText>("BoostPercent");
			string boostText = resourceBoost.ToString().Localize();
			simpleText.SetLocalizeArguments(boostText);
			richText.SetLocalizeArguments(boostText);
		}
		if (rewardType == RewardType.ExtraLives)
		{
			root["ExtraLivesIcon"].Find<RichText>("LivesCount/LivesCount").SetLocalizeArguments(livesCount.Localize("N0"));
			root.Find<SimpleText>("Header").SetLocalizeArguments(livesCount.Localize("N0"));
		}
		if (rewardType == RewardType.AvatarFrame)
		{
			Match.ScreensAndDialogs.SceneElements.AvatarElement
				.Create(root["AvatarGroup"])
				.SetAvatarElement(Match.Avatars.AvatarLibraryHelper.VipAccountAvatarElementData);
		}
	}
}
