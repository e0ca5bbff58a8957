/*
 * Animates a play group's progress after a level is finished. The current competition is the first
 * group that is Playable or ReadyToComplete. The level index inside that competition comes from
 * the city level count, and CompetitionProgressAnimation.GetTargetState maps the before and after
 * positions to milestone states. Progress is animated as a dialog task but switches to an instant
 * version if another dialog covers this one; both orientation copies of the group are then synced.
 * When the level ends the competition, the HUD is hidden and the completion sequence, trophy
 * dialog, tier upgrade and overall bar advance play, and the next competition is unlocked.
 */
using System.Collections.Generic;
using Lime;
using Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup;
using Match.Events.GummyOlympics.Dialogs.TrophyUpgrade;
using Match.ScreensAndDialogs.Map;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog.FlowEvents
{
	public class GummyOlympicsProgressionEvent : MapFlowEvent<GummyOlympicsDialog>
	{
		private readonly GummyOlympicsEvent @event;

		public GummyOlympicsProgressionEvent()
		{
			@event = The.EventManager.GummyOlympics;
		}

		public override IEnumerator<object> PlayEventTask(GummyOlympicsDialog eventDialog)
		{
			yield return ScreensAndDialogs.Map.Map.AwaitForCrossfadeClosureTask();
			
			CityData cityData = @event.Progress.Data.CityData;
			var playGroups = eventDialog.UserInterface.PlayGroups;
			// Precondition: at least one group is Playable or ReadyToComplete, since FindIndex
			// returns -1 when none matches.
			var currentCompetitionIndex = playGroups.FindIndex(group => group.State == StateAnimation.State.Playable || group.State == StateAnimation.State.ReadyToComplete);
			var currentCompetitionGroup = playGroups[currentCompetitionIndex];
			var competition = @event.Progress.Data.Competitions[currentCompetitionIndex];
			// The level count minus one is the index of the last finished level, which is
			// converted to an index inside this competition.
			var levelIndex = @event.GetCompetitionLevelIndex(cityData.Levels.Count - 1, competition);
			var competitionsCount = @event.Progress.Data.Competitions.Count;
			// Integer division spreads the levels evenly, so 30 levels over 3 competitions gives
			// 10 per competition.
			var competitionLevelsCount = @event.Progress.Data.LevelsCount / competitionsCount;
			// With the curve starting 1, 4, levelIndex 3 maps to state 1 and index 4 to state 2,
			// so the milestone animation plays.
			var previousState = CompetitionProgressAnimation.GetTargetState(levelIndex);
			var nextState = CompetitionProgressAnimation.GetTargetState(levelIndex + 1);
			LockingFrame lockingFrame = null;
			// For example, levelIndex 9 with 10 levels per competition means this level completes
			// the competition.
			bool completeCompetition = levelIndex + 1 == competitionLevelsCount;
			if (completeCompetition) {
				// The frame is held through the completion sequence, released while the trophy
				// dialog is up, then created again.
				lockingFrame = new LockingFrame(eventDialog.Root, nameof(PlayEventTask), 41);
				eventDialog.SetSpeedUp();
				yield return TaskExtensions.WaitAll(
					eventDialog.UserInterface.BottomHud.ShowHideAni.Hide(false),
					eventDialog.UserInterface.OptionsButton.ShowHideAni.Hide(false),
					eventDialog.UserInterface.InfographicsButton.ShowHideAni.Hide(false),
					eventDialog.UserInterface.TrophyRoomButton.ShowHideAni.Hide(false),
					eventDialog.UserInterface.Timer.ShowHideAni.Hide(false));
			}
			Task progressTask = eventDialog.Root.Tasks.Add(PlayGroupProgressTask(currentCompetitionGroup, levelIndex, previousState, nextState, completeCompetition));
			// Each frame checks whether another dialog covers this one; if so, the animated task
			// is removed and disposed and the end state is applied instantly.
			while (!progressTask.Completed) {
				if (eventDialog.UnderOtherDialog) {
					eventDialog.Root.Tasks.Remove(progressTask);
					progressTask.Dispose();
					yield return PlayGroupProgressInstantlyTask(currentCompetitionGroup, levelIndex, previousState, nextState);
					break;
				}
				yield return null;
			}
			// Both orientation copies jump to the final progress and state instantly, whichever
			// group was animated.
			PlayGroup.PlayGroup competitionGroupHorizontal = eventDialog.UserInterface.PlayGroupsHorizontal[currentCompetitionIndex];
			PlayGroup.PlayGroup competitionGroupVertical = eventDialog.UserInterface.PlayGroupsVertical[currentCompetitionIndex];
			competitionGroupHorizontal.CompetitionProgressAnimation.SwitchState(nextState, true);
			competitionGroupVertical.CompetitionProgressAnimation.SwitchState(nextState, true);
			competitionGroupHorizontal.AdvanceProgressTo(levelIndex + 1, true);
			competitionGroupVertical.AdvanceProgressTo(levelIndex + 1, true);
			if (completeCompetition) {
				yield return TaskExtensions.WaitAll(
					eventDialog.UserInterface.EventProgressBar.ShowHideAni.Hide(false),
					currentCompetitionGroup.SetState(StateAnimation.State.Complete, false),
					competitionGroupHorizontal.SetState(StateAnimation.State.Complete, true),
					competitionGroupVertical.SetState(StateAnimation.State.Complete, true));
				// The callback plays the full milestone animation on both orientation copies.
				yield return eventDialog.UserInterface.CompetitionFinalAnimation.Show(currentCompetitionIndex + 1, () => {
					competitionGroupHorizontal.CompetitionProgressAnimation.PlayFullAnimation();
					competitionGroupVertical.CompetitionProgressAnimation.PlayFullAnimation();
				});
				yield return TaskExtensions.WaitAll(
					currentCompetitionGroup.SetState(StateAnimation.State.Completed, true),
					competitionGroupHorizontal.SetState(StateAnimation.State.Completed, false),
					competitionGroupVertical.SetState(StateAnimation.State.Completed, false));
				yield return eventDialog.UserInterface.CompetitionFinalAnimation.ShowTapToContinue(currentCompetitionIndex + 1);
				eventDialog.ResetSpeedUp();
				yield return Task.WaitForInput();
				yield return eventDialog.UserInterface.CompetitionFinalAnimation.HideTapToContinue(currentCompetitionIndex + 1);
				// The cup is read before the trophy dialog opens, so a change made while it is
				// shown can be detected after it closes.
				var currentCup = @event.GetLastEarnedCup(competition);
				@event.GetCompetitionMedalsCount(competition);
				GummyOlympicsTrophyUpgradeDialog infoDialog = new(eventDialog.Event, competition);
				yield return infoDialog.WaitTillShown();
				// The locking frame is released once the trophy dialog is shown, and created again
				// only after this dialog is back on top.
				lockingFrame.Dispose();
				yield return infoDialog.WaitForDisappear();
				yield return Task.WaitWhile(() => !eventDialog.IsTopDialog());
				eventDialog.SetSpeedUp();
				lockingFrame = new LockingFrame(eventDialog.Root, nameof(PlayEventTask), 126);
				var lastEarnedCup = @event.GetLastEarnedCup(competition);
				if (currentCup != lastEarnedCup) { // because this animation now plays after the trophy dialog
					yield return TaskExtensions.WaitAll(
						currentCompetitionGroup.TrophyTierAnimation.ShowUpgradeTo(lastEarnedCup.Item1, lastEarnedCup.Item2),
						competitionGroupHorizontal.TrophyTierAnimation.ShowUpgradeTo(lastEarnedCup.Item1, lastEarnedCup.Item2),
						competitionGroupVertical.TrophyTierAnimation.ShowUpgradeTo(lastEarnedCup.Item1, lastEarnedCup.Item2));
				}
				yield return TaskExtensions.WaitAll(
					currentCompetitionGroup.SetState(StateAnimation.State.FinalCompleted, true),
					competitionGroupHorizontal.SetState(StateAnimation.State.FinalCompleted, false),
					competitionGroupVertical.SetState(StateAnimation.State.FinalCompleted, false));
				yield return eventDialog.UserInterface.CompetitionFinalAnimation.Hide(currentCompetitionIndex + 1);
				yield return eventDialog.UserInterface.EventProgressBar.ShowHideAni.Show(false);
				EventProgressBar progressBar = eventDialog.UserInterface.EventProgressBar;
				yield return progressBar.ProgressFXAnimation.Play();
				yield return progressBar.ProgressAnimation.AdvanceProgressTo(currentCompetitionIndex + 1, false);
				// Only a competition that is not the last unlocks the next group and restores the
				// HUD; after the last competition the HUD stays hidden.
				if (currentCompetitionIndex != competitionsCount - 1) {
					var nextCompetitionIndex = currentCompetitionIndex + 1;
					var nextCompetitionGroup = playGroups[nextCompetitionIndex];
					var nextCompetitionGroupHorizontal = eventDialog.UserInterface.PlayGroupsHorizontal[nextCompetitionIndex];
					var nextCompetitionGroupVertical = eventDialog.UserInterface.PlayGroupsVertical[nextCompetitionIndex];
					yield return TaskExtensions.WaitAll(
						nextCompetitionGroup.SetState(StateAnimation.State.Playable, false),
						nextCompetitionGroupHorizontal.SetState(StateAnimation.State.Playable, true),
						nextCompetitionGroupVertical.SetState(StateAnimation.State.Playable, true));
					yield return TaskExtensions.WaitAll(
						eventDialog.UserInterface.BottomHud.ShowHideAni.Show(false),
						eventDialog.UserInterface.OptionsButton.ShowHideAni.Show(false),
						eventDialog.UserInterface.InfographicsButton.ShowHideAni.Show(false),
						eventDialog.UserInterface.TrophyRoomButton.ShowHideAni.Show(false),
						eventDialog.UserInterface.Timer.ShowHideAni.Show(false));
				}
				eventDialog.ResetSpeedUp();
				lockingFrame.Dispose();
			}
		}

		public override bool ShouldShow(GummyOlympicsDialog eventDialog) => @event.IsActive() && eventDialog.ShouldShowEventProgression();

		/// <summary>
		/// The bar grows, fills to levelIndex + 1, shrinks, and plays the highlight and state
		/// switch only when a milestone threshold is crossed.
		/// </summary>
		private IEnumerator<object> PlayGroupProgressTask(PlayGroup.PlayGroup group, int levelIndex, int previousState, int nextState, bool completeCompetition)
		{
			yield return group.ProgressBar.SizeAnimation.Increase(false);
			yield return group.ProgressBar.ProgressFXAnimation.Play();
			yield return group.AdvanceProgressTo(levelIndex + 1, false);
			if (completeCompetition)
				yield return group.ProgressBar.FullProgressFXAnimation.Play();
			yield return group.ProgressBar.SizeAnimation.Reduce(false);
			if (previousState != nextState) {
				yield return TaskExtensions.WaitAll(
					group.HighlightAnimation.Play(false),
					group.CompetitionProgressAnimation.SwitchState(nextState, false));
			}
		}

		/// <summary>
		/// This version ends with the bar reduced instantly, in case the animated task was cut off
		/// while the bar was enlarged.
		/// </summary>
		private IEnumerator<object> PlayGroupProgressInstantlyTask(PlayGroup.PlayGroup group, int levelIndex, int previousState, int nextState)
		{
			yield return group.AdvanceProgressTo(levelIndex + 1, true);
			if (previousState != nextState)
				yield return group.CompetitionProgressAnimation.SwitchState(nextState, true);
			yield return group.ProgressBar.SizeAnimation.Reduce(true);
		}
	}
}
