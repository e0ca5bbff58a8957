/*
 * Builds the end-of-city reward dialog. It picks a scene for the city, skins it and wires the OK
 * button and the text animations. It also shows the gift bag variant for the city, then hands the
 * rewards to the shared SetupRewards with descriptions and tap-to-open enabled. The rewards appear
 * only after the player presses the scene's open button, and closing runs the optional callback
 * before the base close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs.Map;

namespace Match.RewardDialogs
{
	class CityCompletion : RewardDialog
	{
		private readonly Action onClose;

		/// <summary>
		/// Converts the enum box type to its name and delegates to the string overload, where that
		/// name selects the box animation.
		/// </summary>
		public CityCompletion(City city, List<ChestBonus> rewards, BoxType boxType, string customTitle = null, string customDescription = null, Action onClose = null, bool suppressCarnival = true)
			: this(city, rewards, boxType.ToString(), customTitle, customDescription, onClose, suppressCarnival) 
		{ }

		public CityCompletion(City city, List<ChestBonus> rewards, string boxType, string customTitle = null, string customDescription = null, Action onClose = null, bool suppressCarnival = true)
			: base(GetScenePath(city), "Show", suppressCarnival, city)
		{
			Sam.Clip(Root);
			Sam.ApplySkin(Root, city.GetSamSkin(), Sam.Animation.Static);
			
			this.onClose = onClose;

			(Root["Title"] as IText).OverflowMode = TextOverflowMode.Minify;
			(Root["Text"] as IText).OverflowMode = TextOverflowMode.Minify;

			Root["BtnOk"].Clicked = Close;
			var dialog = Root["Dialog"];
			dialog.RunAnimation("Show");
			var textGroup = Root.TryFind<Widget>("TextGroup");
			if (textGroup != null)
			{
				var node = textGroup.TryFindNode("TextCity");
				// The city-named animation runs only when the text node has markers; otherwise the
				// text keeps its default state.
				if (node != null && node.Markers.Count > 0)
				{
					node.TryRunAnimation(city.Id());
				}
				
				// Ties the text group's reward animation to the dialog's StartRewardAnim marker,
				// so the text and the rewards start together.
				dialog.Markers["StartRewardAnim"].CustomAction = () => {
					textGroup.TryRunAnimation("StartRewardAnim");
				};
			}
			
			var shadeGroup = Root.TryFind<Widget>("ShadeGroup");
			shadeGroup?.TryRunAnimation("Show");

			if (!string.IsNullOrEmpty(customTitle))
				Root["Title"].Text = customTitle;

			if (!string.IsNullOrEmpty(customDescription))
				Root["Text"].Text = customDescription;

			if (!city.IsEverest() && !city.IsReef())
			{
				Root["GiftBag"].Visible = (city != City.Transilvania);
				Root["GiftBag_Halloween"].Visible = (city == City.Transilvania);
			}

			// A reward set that includes infinite lives drops plain lives, e.g. [Coins, Lives,
			// InfiniteLives] becomes [Coins, InfiniteLives].
			if (rewards.Any(r => r.Type == ChestBonusType.InfiniteLives))
				rewards = rewards.Where(r => r.Type != ChestBonusType.Lives).ToList();

			SetupRewards(Root, rewards, boxType, true, true);
		}

		public override void Close()
		{
			onClose.SafeInvoke();
			base.Close();
		}

		protected override bool HandleAndroidBackButton()
		{
			// Returns true without calling Close, so onClose is not triggered from here.
			return true;
		}

		static string GetScenePath(City city)
		{
			switch (city)
			{
				case City.Everest:
				case City.HardEverest:
					return "Game/Levels/Everest/CityCompletionReward.Sam.scene";
				case City.BigBarrierReef:
					return "Game/Levels/BigBarrierReef/RandomRewardNEW";
				case City.BigBarrierReef2:
					return "Game/Levels/BigBarrierReef2/RandomRewardNEW";
				case City.MutableCity:
					// MutableCity uses a scene from its own configured directory when the bundle
					// has one, and otherwise the shared shell scene.
					var scenePath = Match.ScreensAndDialogs.Map.MutableCity.GetScenesDirectory(Match.ScreensAndDialogs.Map.MutableCity.Config.Id) + "CityCompletionReward.Sam.scene";
					if (AssetsBundle.Instance.FileExists(scenePath))
						return scenePath;
					return "Shell/CityCompletionReward.Sam.scene";
				case City.BalloonRace:
					return "Game/Levels/BalloonRace/CityCompletionReward.Sam.scene";
                default:
                    return "Shell/CityCompletionReward.Sam.scene";
            }
		}
	}
}
