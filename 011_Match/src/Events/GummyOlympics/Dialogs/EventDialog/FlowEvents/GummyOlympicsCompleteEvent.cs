/*
 * Plays the event's final main-reward sequence. It runs once the event is active, the main reward
 * has not been received, and the city data's level count equals the configured level count. It
 * animates the main reward widget, shows a reward dialog with a flying reward object, and grants
 * the bonuses when that object raises its applying callback. It then crossfades out and
 * transitions to the passport or the global map, depending on whether the passport tutorial has
 * been shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland;
using Match.Events.GummyOlympics.Dialogs.EventStuff;
using Match.Tutorial;
using TravelMatch.Types.Sam;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog.FlowEvents;

public class GummyOlympicsCompleteEvent : MapFlowEvent<GummyOlympicsDialog>
{
    private readonly GummyOlympicsEvent @event;

    public GummyOlympicsCompleteEvent()
    {
        @event = The.EventManager.GummyOlympics;
    }

    public override IEnumerator<object> PlayEventTask(GummyOlympicsDialog gummyOlympicsDialog)
    {
        // The locking frame is held only while the reward dialog loads. It is disposed just before
        // the dialog is shown.
        LockingFrame lockingFrame = new LockingFrame(gummyOlympicsDialog.Root);
        Widget mainRewardWidget = gummyOlympicsDialog.UserInterface.GetMainRewardWidget();
        // The bonuses are generated once, and this same list is displayed, applied and tracked, so
        // what is shown is what is granted.
        List<ChestBonus> rewards = @event.Config.EventMainReward.GenerateBonuses();
        yield return mainRewardWidget.RunAnimation("JumpNew", "Idle");
        GummyOlympicsFlyingRewardObject rewardObject = new GummyOlympicsFlyingRewardObject(mainRewardWidget, rewards);
        // Setting MainRewardReceived and saving inside the callback is what makes ShouldShow
        // return false afterwards, so the sequence does not replay after a restart.
        rewardObject.OnRewardsApplying += delegate
        {
            Toolbox.Apply(rewards.ToList());
            @event.Progress.Data.MainRewardReceived = true;
            The.ApplicationData.Save();
            DataTracking.FireEventCollectChestBonus(rewards, "obstacle_course_reward", City.GummyOlympics, "", 0, fastenYourSeatbelts: false, 0, 0);
        };
        GummyOlympicsRewardDialog rewardDialog = new GummyOlympicsRewardDialog(rewardObject, "[30919]Gummy Olympics main reward text placeholder");
        // The event dialog's buttons are locked before the reward dialog opens, and its interface
        // is hidden once the claim button is shown.
        gummyOlympicsDialog.UserInterface.LockButtons();
        rewardDialog.StartLoading();
        yield return rewardDialog.WaitTillLoaded();
        lockingFrame.Dispose();
        rewardDialog.Show("ShowNoUI");
        yield return rewardDialog.WaitTillShown();
        yield return rewardDialog.ShowUI();
        yield return rewardDialog.ShowRewards();
        rewardDialog.ShowClaimButton();
        gummyOlympicsDialog.UserInterface.Hide();
        // This empty widget is added to root before its position is set, because the position is
        // computed in root space. It stays until the crossfade finishes and is then unlinked and
        // disposed.
        Widget splineStartPoint = new Widget
        {
            Anchors = Anchors.CenterH | Anchors.CenterV
        };
        Frame root = gummyOlympicsDialog.Root;
        root.AddNode(splineStartPoint);
        splineStartPoint.Position = rewardDialog.GetFlyingContainerPositionInWidget(root);
        yield return rewardDialog.WaitTillClosed();
        yield return gummyOlympicsDialog.FinalCrossfadeAnimation.Show();
        splineStartPoint.UnlinkAndDispose();
        DataTracking.FireEvent("saga", "world", "", "end", 0, new DataTracking.StandardStats(), new DataTracking.LocationStats(gummyOlympicsDialog.City), new DataTracking.UserStats(), new DataTracking.BalanceStats(gummyOlympicsDialog.City), new DataTracking.FlagStats(), new DataTracking.ABTestStats(), new DataTracking.EventStats());
        yield return TransitionScreen.Transit("Shell/Events/GummyOlympics/CrossFadeFromEvent", TransitAfterEvent(gummyOlympicsDialog));
    }

    public override bool ShouldShow(GummyOlympicsDialog gummyOlympicsDialog)
    {
        if (!@event.IsActive() || @event.Progress.Data.MainRewardReceived)
        {
            return false;
        }
        CityData cityData = @event.Progress.Data.CityData;
        int levelsCount = @event.Progress.Data.LevelsCount;
        // Equality is required: with LevelsCount 10, ten entries in Levels return true, while nine
        // return false.
        return cityData.Levels.Count == levelsCount;
    }

    internal static IEnumerator<object> TransitAfterEvent(GummyOlympicsDialog dialog)
    {
        if (!TutorialType.GummyOlympicsPassportTutorial.IsShown())
        {
            yield return GummyOlympicsDialog.TransitToPassportTask(dialog, dialog.Event);
        }
        else
        {
            yield return GummyOlympicsDialog.TransitToGlobalMapTask(dialog);
        }
    }
}
