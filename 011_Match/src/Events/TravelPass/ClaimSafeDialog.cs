/*
 * Plays a safe-opening sequence for a coin reward. The balance counter starts coinsReward below
 * the current gold. It waits for the open button, then rolls up to the current gold when the Open
 * animation reaches its marker, and closes when that animation ends.
 */
using System;
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Components;

namespace Match.Events.TravelPass;

public class ClaimSafeDialog : AsyncDialog
{
    private Animation stateAni;
    private ScoreUpdater scoreUpdater;

    private readonly int coinsReward;

    public ClaimSafeDialog(TravelPassEvent @event, int coinsReward)
        : base(@event.GetFolderPath() + "/ClaimSafeDialog", "Show")
    {
        this.coinsReward = coinsReward;
        StartLoading();
    }

    protected override IEnumerator<object> InitializeTask()
    {
        stateAni = Root.Animations.Find("State");

        scoreUpdater = new ScoreUpdater(Root["CoinsBalance/OurCoins"], 0);
        // Starting below the current gold by the reward makes the roll at the marker show exactly
        // the reward being added.
        scoreUpdater.Set(The.Progress.Gold - coinsReward);

        Root["FlyingCoins"].Layer = 25;
        // Points the spline's homing target at the balance widget, so the flying coins end at the
        // counter.
        Root["SplineResource/Spline"].Components.GetOrAdd<SplineHomingComponent>().Target = scoreUpdater.GetWidget();
        Root["GiftCount"].Text = coinsReward.Localize("N0");

        Root.Tasks.Add(MainTask());

        yield break;
    }

    private IEnumerator<object> MainTask()
    {
        yield return Root;

        stateAni.Run("Begin");
        yield return stateAni;

        yield return Task.WaitWhile(() => !Root["BtnOpen"].WasClicked());

        stateAni.Run("Open");
        yield return TaskExtensions.FastWaitPredicate.WaitUntilMarker(stateAni, "IncreaseCounterHere");
        scoreUpdater.RollTo(The.Progress.Gold);

        yield return stateAni;
        Close();
    }
}
