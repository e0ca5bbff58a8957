/*
 * Reward dialog that shows the given chest bonuses with the tournament decoration and fireworks,
 * and can replace its title with a custom one. It runs an optional callback whenever it closes,
 * whether from the OK button or from the Android back button.
 */
using System;
using System.Collections.Generic;
using Match.RewardDialogs;
using Lime;

namespace Match.ScreensAndDialogs
{
	internal class EoCTournamentRandomRewardDialog : RewardDialog
	{
		private Action onClose;
		private List<ChestBonus> rewards;
		private BoxType boxType;
		private string customTitle;
		
		protected override IEnumerator<object> InitializeTask()
		{
			// Setup waits until the base initialization has finished, so the widgets it touches
			// are ready. A null or empty customTitle keeps the layout's own title.
			yield return base.InitializeTask();
			(Root["Title"] as IText).OverflowMode = TextOverflowMode.Minify;
			(Root["Text"] as IText).OverflowMode = TextOverflowMode.Minify;
			Root["BtnOk"].Clicked = Close;
			if(!string.IsNullOrEmpty(customTitle))
			{
				Root["Title"].Text = customTitle;
			}

			SetupRewards(Root, rewards, boxType);

			Toolbox.ApplyEoCTournamentDecoration(Root);

			Root["FireworksGroup"].Visible = true;
			Root["FireworksGroup"].RunAnimation("Start");
		}

		public EoCTournamentRandomRewardDialog(List<ChestBonus> rewards, BoxType boxType, string customTitle = null, Action onClose = null) : base("Shell/Events/EoCTournament/EoCRandomReward", "Show", true, City.Sydney)
		{
			this.onClose = onClose;
			this.rewards = rewards;
			this.boxType = boxType;
			this.customTitle = customTitle;
		}

		public override void Close()
		{
			// The caller's callback runs before the base close; onClose is null when none was
			// given.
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
