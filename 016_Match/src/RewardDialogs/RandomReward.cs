/*
 * Shows a generic reward box from the shell scene with an optional title. The rewards open on tap
 * and show descriptions. The OK button and the Android back button both close the dialog, and
 * onClose runs first.
 */
using System;
using System.Collections.Generic;
using Lime;
using Orange;
using Match.ScreensAndDialogs.World;

namespace Match.RewardDialogs
{
	public class RandomReward : RewardDialog
	{
		private readonly Action onClose;

		public RandomReward(List<ChestBonus> rewards, BoxType boxType, string customTitle = null, Action onClose = null)
			: base("Shell/RandomReward.scene", "Show")
		{
			this.onClose = onClose;

			(Root["Title"] as IText).OverflowMode = TextOverflowMode.Minify;
			(Root["Text"] as IText).OverflowMode = TextOverflowMode.Minify;
			(Root["TextForResources"] as IText).OverflowMode = TextOverflowMode.Minify;

			Root["BtnOk"].Clicked = Close;

			if (!string.IsNullOrEmpty(customTitle))
				Root["Title"].Text = customTitle;

			SetupRewards(Root, rewards, boxType, true);
		}

		public override void Close()
		{
			onClose.SafeInvoke();
			base.Close();
		}

		protected override bool HandleAndroidBackButton()
		{
			// The back button closes through Close, so onClose still fires.
			Close();
			return true;
		}
	}
}
