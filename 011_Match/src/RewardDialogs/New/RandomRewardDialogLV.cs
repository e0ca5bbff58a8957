/*
 * Shows the shared random-reward scene with Las Vegas decoration and a Las Vegas-skinned Sam. It
 * stores the rewards as an array, the box type and the onClose callback as the base dialog's claim
 * action. A null reward list throws only after the scene is already set up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.RewardDialogs.New
{
	public class RandomRewardDialogLV : GeneralRewardDialog {


		public RandomRewardDialogLV(List<ChestBonus> rewards, RewardDialog.BoxType boxType, Action onClose)
			: base("Shell/RandomRewardNEW", false)
		{
			Toolbox.ApplyLasVegasDecoration(Root);

			Sam.ApplySkin(Root["Sam"], City.LasVegas.GetSamSkin(), Sam.Animation.Static);

			if (rewards == null) throw new ArgumentNullException("rewards");
			Rewards = rewards.ToArray();
			Box = boxType;
			OnClaim = onClose;
		}
	}
}
