/*
 * A team tournament reward dialog loaded from the tournament's folder. It shows the given rewards
 * and title after base initialisation and plays the text animation. The claim button raises
 * RewardClaimed and closes the dialog.
 */
using System;
using Lime;
using Match.RewardDialogs.New;
using System.Collections.Generic;

namespace Match.Source.Game.TeamTournament
{
	/// <summary>
	/// Окно с отображением наград
	/// </summary>
	public class TeamTournamentRewardDialog : BasicRewardDialog
	{
		public event Action RewardClaimed;
		private bool isRewardClaimed;
		private string title;

		public TeamTournamentRewardDialog(IEnumerable<ChestBonus> rewards, string title, string backgroundPath = null, bool showManually = false) :
			base($"{The.EventManager.TeamTournament.GetFolderPath()}/RewardDialog.Sam", rewards, backgroundPath, showManually)
		{
			isRewardClaimed = false;
			this.title = title;
			RewardClicked += OnRewardButtonClick;
		}

		protected override IEnumerator<object> InitializeTask()
		{
			yield return base.InitializeTask();
			ShowRewards();
			Root["Dialog/BtnClaim"].Clicked += OnClaimButtonClicked;
			Root["Title"].Text = title;

			Root["TextGroup"].RunAnimation("StartRewardAnim");
		}
		
		private void OnClaimButtonClicked() 
		{
			// Repeated clicks are ignored, so RewardClaimed fires at most once per dialog.
			if (isRewardClaimed) 
			{
				return;
			}
			isRewardClaimed = true;
			RewardClaimed?.Invoke();
			Close();
		}
	}
}
