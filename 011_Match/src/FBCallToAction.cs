using System;
using Lime;
using Yuzu.Json;

namespace Match
{
	public partial class FBCallToAction : Dialog
	{
		private bool closing;

		/// <summary>
		/// Uses the saved life-reward state as the middle argument.
		/// </summary>
		public FBCallToAction(string place, SocialManager.LoginPlacement loginPlacement) : this(place, The.Progress.IsFacebookRewardLifeAchieved, loginPlacement) {}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}
	}
}
