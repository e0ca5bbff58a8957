/*
 * Shows the TravelPass event on the map as a badge with a countdown, a progress bar for one stage
 * and a count of rewards waiting to be claimed. Setup rebuilds that state from a points total and
 * picks the stage the bar tracks (currentAdjustedStage). CollectPoints plays a points gain as a
 * task on Root, built on the bar value and stage that the last Setup left. Setup disposes any
 * running collection task, and WaitCollectPoints lets callers wait for one. Closing the pass
 * dialog opened by a click runs Setup again with the full total.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.Animations;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.Map;

namespace Match.Events.TravelPass;

public class Badge : EventBadge<TravelPassEvent>
{
    public Button Button { get; private set; }
    private readonly IMapInternals map;
    private BuildYourIsland.CommonProgressBar progressBar;
    private IndicationCount indicationAni;
    private IText timerText;
    private IText eocCoinsText;
    private Stage currentAdjustedStage;

    /// <summary>
    /// Holds the running CollectPointsTask, or null when none has been started or Setup has dropped
    /// it.
    /// </summary>
    private Task collectPointsTask;

    public Badge(TravelPassEvent @event, IMapInternals map) : base(@event)
    {
        InitOnce = false;
        this.map = map;
    }

    protected override void InitInternal()
    {
        Root = Node.Load<Widget>(@event.GetFolderPath() + "/EventBadge");
        Button = Root.Find<Button>("BtnEvent");
        timerText = Root["Timer"] as IText;
        progressBar = new BuildYourIsland.CommonProgressBar(Root, Root["Ribbon/Count"] as IText);
        indicationAni = new IndicationCount(Root["IndicationGroup"]);
        eocCoinsText = Root["AddCoinsAni/Value"] as IText;

        // Starts from the pass points minus SubstractedItemsFromBadge, then clears that amount so
        // a later InitInternal starts from the full total.
        Setup(@event.PassPoints - @event.SubstractedItemsFromBadge);
        @event.SubstractedItemsFromBadge = 0;
    }

    public void Setup(int passPoints)
    {
        // Nothing to update before InitInternal has loaded the widgets.
        if (Root == null)
        {
            return;
        }

        if (@event.Progress.StageProgresses.Count == 0)
        {
            return;
        }

        // Stops any collection animation in progress so it does not keep moving the bar that is
        // being reset here.
        collectPointsTask?.Dispose();
        collectPointsTask = null;

        var stage = @event.GetCurrentStage();
        // Counts unclaimed branches of completed, non-EoC stages. The premium branch counts only
        // for premium players. Example: stage A with free claimed and premium not, stage B with
        // both unclaimed, gives 3 for a premium player and 1 otherwise.
        int toStart = @event.GetStages()
            .Where(s => s.IsCompleted() && !s.IsEoC())
            .Sum(s => (s.FreeBranch.IsClaimed ? 0 : 1)
                      + (s.PremiumBranch.IsClaimed || !@event.IsPremium() ? 0 : 1));

        // Walks the stages from the current one, spending each threshold. Every non-EoC stage the
        // points fully cover adds 2 (premium) or 1 to the count. The first stage not covered
        // becomes currentAdjustedStage. Example: 250 points against thresholds 100, 100, 100
        // covers two stages and leaves the bar at 50 of 100 on the third.
        var stagesFromCurrent = @event.GetStages().Skip(@event.GetCurrentStage().Index);
        currentAdjustedStage = stage;
        int remainingPoints = passPoints;
        foreach (var stageToCheck in stagesFromCurrent)
        {
            currentAdjustedStage = stageToCheck;
            if (remainingPoints < stageToCheck.Threshold)
            {
                break;
            }

            remainingPoints -= stageToCheck.Threshold;
            if (!stageToCheck.IsEoC())
            {
                if (@event.IsPremium())
                {
                    toStart += 2;
                }
                else
                {
                    toStart++;
                }
            }
        }

        progressBar.GoalAmount = currentAdjustedStage.Threshold;
        // Once the last stage is completed, the bar shows full. Otherwise it shows the leftover
        // points, capped at the threshold.
        if (currentAdjustedStage.IsLast() && currentAdjustedStage.IsCompleted())
        {
            progressBar.AdvanceProgressTo(currentAdjustedStage.Threshold, dontAnimate: true);
        }
        else
        {
            progressBar.AdvanceProgressTo(Mathf.Min(remainingPoints, currentAdjustedStage.Threshold), dontAnimate: true);
        }

        indicationAni.AdjustForCount(toStart, true);

        // The completed look is applied only when Setup got the full total, not the reduced start
        // value from InitInternal.
        if (@event.IsCompleted() && passPoints == @event.PassPoints)
        {
            Root.RunAnimation("Done", "StageCompletedSafe");
        }
    }

    protected override void OnClick()
    {
        var dialog = new TravelPassDialog(@event, map.City);
        // Re-running Setup with the full total makes the bar and count reflect whatever changed
        // while the dialog was open.
        dialog.Closed += () => { Setup(@event.PassPoints); map.RefreshMoneyAndResources(); };
    }

    public override bool ShouldShow() => @event.IsActive();

    public override void Update(float delta)
    {
        var time = GetTimeLeft();
        if (@event.IsActive())
        {
            timerText.Text = Toolbox.GetFormattedTime(time, true, false, false);
        }
    }

    public override TimeSpan GetTimeLeft() => @event.GetTimeLeft();

    public TaskExtensions.FastWaitPredicate WaitCollectPoints()
    {
        // A missing task counts as already finished, so callers never block when no collection is
        // running.
        return collectPointsTask == null ? TaskExtensions.FastWaitPredicate.CompletedPredicate : TaskExtensions.FastWaitPredicate.WaitTask(collectPointsTask);
    }

    public TaskExtensions.FastWaitPredicate CollectPoints(int collectedPoints)
    {
        collectPointsTask?.Dispose();
        collectPointsTask = Root.Tasks.Add(CollectPointsTask(collectedPoints));
        // Advancing by zero runs the task up to its first yield right away, so the collect
        // animation starts this frame.
        collectPointsTask.Advance(0);
        return TaskExtensions.FastWaitPredicate.WaitTask(collectPointsTask);
    }

    private IEnumerator<object> CollectPointsTask(int collectedPoints)
    {
        bool finished = false;
        try
        {
            var collectAni = Root.RunAnimation("Run", "CollectPoints");
            yield return TaskExtensions.FastWaitPredicate.WaitUntilMarker(collectAni, "IncreaseCounterHere");
            // Adds to the bar's current value rather than to the event total. Example: a bar at 80
            // of 100 plus 30 collected gives 110, so the bar fills to 100 and the stage counts as
            // reached.
            int passPoints = progressBar.CurrentValue + collectedPoints;

            yield return progressBar.AdvanceProgressTo(Mathf.Min(passPoints, currentAdjustedStage.Threshold));

            if (passPoints >= currentAdjustedStage.Threshold)
            {
                bool isEoc = currentAdjustedStage.IsEoC();
                if (isEoc)
                {
                    eocCoinsText.SetLocalizeArguments(new[] { currentAdjustedStage.PremiumBranch.EoCCoinsReward.ToString() });
                }

                var aniToRun = "StageReached";
                if (isEoc)
                {
                    // For an EoC stage, waits until the collect animation ends before switching to
                    // a safe animation.
                    yield return collectAni;
                    aniToRun = @event.IsCompleted() ? "StageCompletedSafe" : "StageReachedSafe";
                }

                yield return Root.RunAnimation("Run", aniToRun);

                if (!isEoc)
                {
                    // Raises the count by 2 for premium players and by 1 otherwise, matching the
                    // per-stage step in Setup.
                    int count = indicationAni.Count;
                    if (@event.IsPremium())
                    {
                        count += 2;
                    }
                    else
                    {
                        count++;
                    }
                    yield return indicationAni.AdjustForCount(count, false);
                }
            }

            finished = true;
        }
        finally
        {
            // This is a safeguard to avoid disappearing icons if the task crashes mid animation
            if (!finished)
            {
                Root.RunAnimation("Def", "CollectPoints");
                Root.RunAnimation("Def", "StageReached");
                Root.RunAnimation("Def", "StageReachedSafe");
            }
        }
    }

    public static void CheatTryResetBadge()
    {
        foreach (var map in Dialog.VisibleDialogs.OfType<IMapInternals>())
        {
            // Re-runs Setup with the full points on the first TravelPass badge of each visible map
            // dialog that has a badge manager.
            var badge = map.BadgeManager?.GetFirstBadgeOfType<Badge>();
            badge?.Setup(badge.@event.PassPoints);
        }
    }
}
