/*
 * Displays reef-city rewards in the city's RandomRewardNEW scene, skinned, with the text group set
 * to the city's animation. The rewards open immediately because tap-to-open is off. Every frame
 * the dialog checks a cheats hot spot. When that spot is clicked, it offers a debug menu that
 * reopens the dialog with a different number of rewards.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.ScreensAndDialogs.Map;
using RainbowDash;
using TravelMatch.Modals;

namespace Match.RewardDialogs
{
	class ReefRewardDialog : RewardDialog
	{
		private readonly Action onClose;

		public ReefRewardDialog(City city, List<ChestBonus> rewards, string boxType, string customTitle = null, string customDescription = null, Action onClose = null, bool suppressCarnival = true)
			: base($"Game/Levels/{city.ToString()}/RandomRewardNEW", "Show", suppressCarnival)
		{
			Sam.Clip(Root);
			Sam.ApplySkin(Root, city.GetSamSkin(), Sam.Animation.Static);
			var textGroup = Root.TryFind<Widget>("TextGroup");
			if (textGroup != null)
			{
				textGroup.TryRunAnimation(city.Id());
			}

			this.onClose = onClose;

			(Root["Title"] as IText).OverflowMode = TextOverflowMode.Minify;
			(Root["Text"] as IText).OverflowMode = TextOverflowMode.Minify;

			Root["BtnOk"].Clicked = Close;
			Root["Dialog"].RunAnimation("Open");

			if (!string.IsNullOrEmpty(customTitle))
				Root["Title"].Text = customTitle;

			if (!string.IsNullOrEmpty(customDescription))
				Root["Text"].Text = customDescription;

			SetupRewards(Root, rewards, boxType, true);
			// This handler runs on every update for the dialog's lifetime and acts only when the
			// hot spot registers a click.
			Root.Updated += dt =>
			{
				if (WasCheatsHotSpotClicked())
				{
					ShowCheatsMenu(city, rewards, boxType);
				}
			};
		}

		void ShowCheatsMenu(City city, List<ChestBonus> rewards, string boxType)
		{
			var menu = new Menu(The.World, 31);
			var section = menu.Section("Restart dialog with");
			// Items 1 to 5 rebuild the dialog with that many rewards drawn at random from the
			// current list, with repeats allowed. For example, 3 items can be drawn from a
			// 2-reward list.
			for (int i = 1; i <= 5; i++)
			{
				var itemCount = i;
				section.Item($"{itemCount} items", () => {
					var newItems = new List<ChestBonus>();
					for (int k = 0; k < itemCount; k++) {
						var id = Mathf.RandomInt(rewards.Count);
						newItems.Add(rewards[id]);
					}
					new ReefRewardDialog(city, newItems, boxType);
					// base.Close bypasses this class's Close, so the original onClose is not
					// invoked, and the new dialog has no callback.
					base.Close();
				});
			}

			Toolbox.AddDebugInfoMenu(menu);
			menu.Show();
		}

		public override void Close()
		{
			onClose.SafeInvoke();
			base.Close();
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}
	}
}
