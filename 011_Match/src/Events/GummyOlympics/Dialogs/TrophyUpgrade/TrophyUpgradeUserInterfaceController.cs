/*
 * Plays the trophy upgrade for one competition while the dialog's buttons are locked and its
 * speed-up is on. The progress bar first advances by one medal. If that medal leaves the earned
 * cup and extension unchanged, the medal is committed and the dialog closes. A tier change shows
 * the new-tier text and the upgrade animation. The medal is then committed at once if the new cup
 * has no rewards; otherwise a reward dialog takes over and commits when it applies the rewards.
 * Each commit adds the medal, clears the competition's pending reward and saves.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Events.GummyOlympics.Dialogs.Common;
using Match.Events.GummyOlympics.Dialogs.EventStuff;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;

namespace Match.Events.GummyOlympics.Dialogs.TrophyUpgrade
{
	public class TrophyUpgradeUserInterfaceController
	{
		private readonly GummyOlympicsTrophyUpgradeDialog dialog;

		private TrophyUpgradeUserInterface userInterface => dialog.UserInterface;

		public TrophyUpgradeUserInterfaceController(GummyOlympicsTrophyUpgradeDialog dialog, GummyOlympicsEvent @event)
		{
			this.dialog = dialog;
		}

		public IEnumerator<object> Run()
		{
			yield return dialog.Root;

			userInterface.LockButtons();
			dialog.SetSpeedUp();
			
			yield return ShowProgression();
			
			dialog.ResetSpeedUp();
			userInterface.UnlockButtons();
		}

		private IEnumerator<object> ShowProgression()
		{
			// The bar's current value plus one is the count reached once the awarded medal is
			// added.
			int targetAmount = userInterface.ProgressBar.ProgressBar.CurrentValue + 1;

			yield return (0.5f);

			yield return userInterface.ProgressBar.ProgressFXAnimation.Play();
			
			yield return userInterface.ProgressBar.ProgressAnimation.AdvanceProgressTo(targetAmount);

			string competition = userInterface.Competition;
			int medalsCount = dialog.Event.GetCompetitionMedalsCount(competition);
			var (cup, extension) = dialog.Event.GetLastEarnedCup(medalsCount);
			// Comparing the cup earned at the current count with the cup at one more medal shows
			// whether this medal crosses a threshold; if both are equal, there is no visible
			// upgrade.
			var nextEarnedCup = dialog.Event.GetLastEarnedCup(medalsCount + 1);
			if (cup == nextEarnedCup.Item1 && extension == nextEarnedCup.Item2)
			{
				yield return (0.5f);
				
				dialog.Event.AddMedalsToCompetition(1, competition);
				dialog.Event.Progress.Data.PendingRewards.Remove(competition);
				The.ApplicationData.SaveOnNextFrame();
				dialog.Close();
				yield break;
			}
			
			userInterface.NewTrophyTierText.Text = GetCupUpgradeText(nextEarnedCup.Item1.Value, nextEarnedCup.Item2);
			yield return userInterface.ProgressBar.ProgressImpact.Show();

			// The callback sets the slot counter to the new extension while the animation plays.
			yield return userInterface.UpgradeTrophyAnimation
				.ShowUpgradeTo(cup, extension, nextEarnedCup.Item1, nextEarnedCup.Item2,
					() => { userInterface.TrophySlot.SetCounter(nextEarnedCup.Item2); });

			// If the new cup has no rewards, the medal is committed and the pending reward is
			// cleared here before the dialog closes.
			if (!dialog.Event.TryGetRewardsForCompetitionCup(competition, nextEarnedCup.Item1.Value, out var rewards))
			{
				dialog.Event.AddMedalsToCompetition(1, competition);
				dialog.Event.Progress.Data.PendingRewards.Remove(competition);
				The.ApplicationData.SaveOnNextFrame();
				dialog.Close();
				yield break;
			}

			yield return dialog.Root["Reward"].RunAnimation("JumpNew", "Idle");
			
			GummyOlympicsFlyingRewardObject rewardsObject =
				new GummyOlympicsFlyingRewardObject(dialog.Root["Reward"], rewards);
			// The medal is committed only when the reward dialog applies the rewards, together
			// with the rewards themselves.
			rewardsObject.OnRewardsApplying += () =>
			{
				rewards.ToList().Apply(null);
				dialog.Event.AddMedalsToCompetition(1, competition);
				dialog.Event.Progress.Data.PendingRewards.Remove(competition);
				The.ApplicationData.SaveOnNextFrame();
				
				DataTracking.FireEventCollectChestBonus(rewards, "obstacle_course_reward", City.GummyOlympics);
			};
			
			var rewardDialog = new GummyOlympicsRewardDialog(rewardsObject, "[30925]Gummy Olympics stage reward text placeholder");
			rewardDialog.StartLoading();
			yield return rewardDialog.WaitTillLoaded();
			rewardDialog.Show("ShowNoUI");
			yield return rewardDialog.WaitTillShown();
			yield return rewardDialog.ShowUI();
			
			// This dialog closes once the reward UI is up; the remaining steps run as a task on
			// the reward dialog's root, so they outlive this dialog.
			dialog.Close();
			
			rewardDialog.Root.Tasks.Add(Task);
			
			IEnumerator<object> Task()
			{
				yield return rewardDialog.ShowRewards();
				yield return rewardDialog.ShowClaimButton();
				yield return rewardDialog.WaitForDisappear();
			}
		}
		
		private string GetCupUpgradeText(GummyOlympicsCup cup, int? extension)
		{
			switch (cup)
			{
				case GummyOlympicsCup.Bronze:
					return "[31145]You got a Bronze Trophy!".Localize();
				case GummyOlympicsCup.Silver:
					return "[31146]You have upgraded your trophy to silver!".Localize();
				case GummyOlympicsCup.Gold:
					// A null extension compares as false, so Gold without a positive extension
					// gets the plain text.
					return extension > 0 ? 
						"[31148]You have upgraded your trophy to Gold +{0}!".Localize(extension) : "[31147]You have upgraded your trophy to Gold!".Localize();
			}

			// Any cup outside the three cases gets an empty string.
			return string.Empty;
		}
	}
}
