/*
 * Runs the trophy room as one coroutine. An intro may replay the newest trophy upgrade and the
 * room tutorial; a loop then drains the interface's event queue and opens the matching dialogs.
 * The handlingEvent flag lets the loop handle several queued events in one frame and yield only
 * when the queue is empty. The same flag stops the exit-button highlight task started after the
 * tutorial. Exit or back closes the dialog and ends the loop; any other event returns to the loop
 * once its dialogs disappear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland;
using Match.Events.GummyOlympics.Dialogs.Common;
using Match.Events.GummyOlympics.Dialogs.Common.ExitButton;
using Match.Events.GummyOlympics.Dialogs.Common.InfographicsButton;
using Match.Events.GummyOlympics.Dialogs.EventStuff;
using Match.Events.GummyOlympics.Dialogs.EventStuff.Trophy;
using Match.Events.GummyOlympics.Dialogs.TrophyInfo;
using Match.Events.GummyOlympics.Dialogs.TrophyRoom.TrophiesGroup;
using Match.Tutorial;

namespace Match.Events.GummyOlympics.Dialogs.TrophyRoom
{
    public class TrophyRoomUserInterfaceController
    {
        private readonly GummyOlympicsTrophyRoomDialog dialog;

        private TrophyRoomUserInterface userInterface => dialog.UserInterface;

        /// <summary>
        /// Set true while an event is handled and reset at the top of each pass;
        /// ExitButtonHighlightTask reads it to know when to stop.
        /// </summary>
        private bool handlingEvent;

        public TrophyRoomUserInterfaceController(GummyOlympicsTrophyRoomDialog dialog)
        {
            this.dialog = dialog;
        }

        public IEnumerator<object> Run()
        {
            yield return Intro();

            while (true)
            {
                handlingEvent = false;
                
                if (userInterface.EventQueue.TryDequeue(out BasicEvent @event))
                {
                    handlingEvent = true;
                    
                    if (@event is InfographicsButtonClicked)
                    {
                        InfographicsDialog infographicsDialog = dialog.CreateInfographicsDialog();
                        yield return infographicsDialog.WaitForDisappear();
                    }
                    else if (@event is TrophyInfoButtonClicked trophyInfoButtonClicked)
                    {
                        // Held from before the hide until the info dialog is shown, then disposed
                        // before waiting for that dialog to close.
                        LockingFrame lockingFrame = new LockingFrame("Run", 42);

                        yield return userInterface.Hide();

                        GummyOlympicsTrophyInfoDialog infoDialog = new GummyOlympicsTrophyInfoDialog(
                            dialog.Event, trophyInfoButtonClicked.CompetitionName, false);

                        yield return infoDialog.WaitTillShown();

                        lockingFrame.Dispose();

                        yield return infoDialog.WaitForDisappear();
                        yield return userInterface.Show();
                    }
                    else if (@event is CompetitionRewardInfoButtonClicked competitionRewardInfoButtonClicked)
                    {
                        string competition = competitionRewardInfoButtonClicked.Competition;
                        var nextCup = dialog.Event.GetNextCup(competition);
                        // With no rewards for the next cup no panel opens; continue starts the
                        // next pass without yielding a frame, and handlingEvent is reset there.
                        if (!dialog.Event.TryGetRewardsForCompetitionCup(competition, nextCup.Item1,
                            out IEnumerable<ChestBonus> rewards))
                        {
                            continue;
                        }

                        int remains =
                            dialog.Event.GetRemainsCompetitionMedalsToThreshold(competition);
                        GummyOlympicsCompetitionRewardInfo compRewardInfo =
                            new GummyOlympicsCompetitionRewardInfo(rewards, competition, remains, true, "Shell/UiScenes/Shade");
                        yield return compRewardInfo.WaitForDisappear();
                    }
                    else if (@event is ExitButtonClicked || @event is BackButtonPressed)
                    {
                        // Close disposes the main task that runs this loop, and yield break ends
                        // the loop here as well.
                        dialog.Close();
                        yield break;
                    }
                    else
                    {
                        EventQueue.HandleUnknownEvent(@event, this);
                    }
                }

                // A frame passes only when nothing was dequeued; after an event, the next queued
                // one is tried at once.
                if (!handlingEvent)
                {
                    yield return null;
                }
            }
        }

        private IEnumerator<object> Intro()
        {
            bool shouldShowFirstTrophy = ShouldShowFirstTrophy();

            // The staged branch runs when a first trophy is due or the room tutorial is still
            // unseen; otherwise the interface simply appears.
            if (shouldShowFirstTrophy || !TutorialType.GummyOlympicsTrophyRoomTutorial.IsShown())
            {
                using LockingFrame lockingFrame = new LockingFrame("Intro", 94);
                
                var @event = dialog.Event;

                bool shouldHideStage = false;

                if (shouldShowFirstTrophy)
                {
                    TrophyStand stand = GetStandForTutorial();
                    
                    var cup = @event.GetLastEarnedCup(stand.Competition);
                    // altCup is one tier below the last earned cup, or null at tier 0: a last cup
                    // of value 2 with extension 1 stages value 1 with extension 0.
                    var altCup = cup.Item1.HasValue && cup.Item1 > 0 ? (GummyOlympicsCup)((int)cup.Item1 - 1) : (GummyOlympicsCup?)null;
                    var medals = @event.Config.CupsThresholds[cup.Item1.Value];
                    
                    // The stand is staged as it was just before the upgrade: check mark on, bar
                    // full at the last cup's threshold, trophy one step back.
                    stand.ProgressBar.CheckMarkAnimation.Show(true);
                    stand.ProgressBar.SetGoalAmount(medals);
                    stand.AdvanceProgressTo(medals, true);
                    stand.Trophy.SetState(altCup, Math.Max(cup.Item2 - 1, 0));

                    // The stage is shown only for the first listed competition of an active event
                    // that counts as completed at the city's level count; it is hidden again after
                    // the upgrade plays.
                    if (@event.IsActive() && @event.Progress.Data.Competitions.IndexOf(stand.Competition) == 0 &&
                        @event.IsCompetitionCompleted(@event.Progress.Data.CityData.Levels.Count, stand.Competition))
                    {
                        stand.StageGroup.ShowHideAni.Show(true);
                        shouldHideStage = true;
                    }
                }

                yield return userInterface.Show(true);

                // The staging above happens before the dialog finishes showing, so the player
                // first sees the earlier state.
                yield return dialog.WaitTillShown();

                if (shouldShowFirstTrophy)
                {
                    yield return 0.5f;
                    
                    TrophyStand stand = GetStandForTutorial();

                    var cup = @event.GetLastEarnedCup(stand.Competition);
                    
                    yield return stand.Trophy.StateAnimation.ShowUpgradeTo(cup.Item1, cup.Item2);

                    Lime.WaitPredicate hideProgressBar = stand.ProgressBar.ShowHide.Hide();
                    Lime.WaitPredicate hideStage = null;
                    if (shouldHideStage)
                    {
                        hideStage = stand.StageGroup.ShowHideAni.Hide();
                    }

                    // The progress bar and the stage hide together; hideStage stays null when
                    // there is no stage to hide.
                    yield return TaskExtensions.WaitAll(hideProgressBar, hideStage);
                    
                    stand.ProgressBar.CheckMarkAnimation.ShowReward();

                    // The bar is then aimed at the next cup: its goal becomes that cup's
                    // threshold, and it advances to the current progress toward it.
                    var nextCup = @event.GetNextCup(stand.Competition);
                    var medals = @event.Config.CupsThresholds[nextCup.Item1];
                    var progress = @event.GetCompetitionCupProgress(stand.Competition, nextCup.Item1);
                    
                    stand.ProgressBar.SetGoalAmount(medals);
                    stand.AdvanceProgressTo(progress, true);
                    
                    yield return stand.ProgressBar.ShowHide.Show();
                    
                    // Set only after the replay finishes; until then ShouldShowFirstTrophy returns
                    // true whenever any cup has been earned.
                    TutorialType.GummyOlympicsFirstTrophyTutorial.SetAsShown();
                    The.ApplicationData.SaveOnNextFrame();
                }
            }
            else
            {
                using LockingFrame lockingFrame = new LockingFrame("Intro", 155);

                yield return userInterface.Show(true);
                yield return dialog.WaitTillShown();
            }

            if (!TutorialType.GummyOlympicsTrophyRoomTutorial.IsShown())
            {
                if (shouldShowFirstTrophy)
                {
                    // Leaves a 1.5 second gap between the replay and the tutorial; without a
                    // replay the tutorial starts at once.
                    yield return 1.5f;
                }
                
                yield return dialog.ShowTutorialTask();

                // Drops events queued while the tutorial ran, so Run's loop does not replay them.
                userInterface.EventQueue.Clear();

                // Started only on the tutorial path, as a separate task on the dialog root next to
                // the controller loop.
                dialog.Root.Tasks.Add(ExitButtonHighlightTask);
            }
        }

        private IEnumerator<object> ExitButtonHighlightTask()
        {
            // Each 5 seconds without a handled event, the exit button plays its highlight; the
            // wait ends early once handlingEvent turns true, and the highlight is then reset.
            while (!handlingEvent)
            {
                yield return TaskExtensions.WaitAny(TaskExtensions.Delay(5.0f), Lime.Task.WaitWhile(() => !handlingEvent));

                if (!handlingEvent)
                {
                    // Not awaited, so the 5-second count starts again as the animation begins.
                    dialog.UserInterface.HudGroup.ExitButton.HighlightAnimation.Show();
                }
            }

            dialog.UserInterface.HudGroup.ExitButton.HighlightAnimation.Reset();
        }
        
        private bool ShouldShowFirstTrophy()
        {
            // Once the replay has been marked shown, this always returns false.
            if (TutorialType.GummyOlympicsFirstTrophyTutorial.IsShown())
            {
                return false;
            }
        
            foreach (var (_, progress) in dialog.Event.Progress.CompetitionsProgress)
            {
                // Each competition's medal count is mapped directly to a cup; one competition with
                // an earned cup is enough.
                var cup = dialog.Event.GetLastEarnedCup(progress.MedalCount);
                if (cup.Item1 != null)
                {
                    return true;
                }
            }
        
            return false;
        }

        private TrophyStand GetStandForTutorial()
        {
            // Scans the stands from last to first, so the last stand with an earned cup is chosen;
            // returns null if no stand has one.
            foreach (TrophyStand stand in userInterface.TrophiesGroup.Trophies.AsEnumerable().Reverse())
            {
                var cup = dialog.Event.GetLastEarnedCup(stand.Competition);
                if (cup.Item1 != null)
                {
                    return stand;
                }
            }

            return null;
        }
    }
}
