/*
 * Builds the trophy room list. It moves the layout, geometry and animators of a design-time
 * content node onto a vertical scroll view with a slider, then clones a slot template into a
 * TrophyStand for each configured competition. Competitions are ordered by their last medal time.
 * While the event runs, the current competitions go last, in reverse order. Lock and Unlock toggle
 * scrolling together with every stand.
 */
using System.Linq;
using System.Collections.Generic;
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.TrophyRoom.TrophiesGroup;

using Common;
using BuildYourIsland;

public class TrophiesGroup : ILockableUIElement
{
    private readonly List<ILockableUIElement> lockableUIElements;
    
    public List<TrophyStand> Trophies { get; }
    /// <summary>
    /// True only when every stand is locked. With no stands, All returns true, so an empty group
    /// counts as locked.
    /// </summary>
    public bool IsLocked => lockableUIElements.All(item => item.IsLocked);
    private readonly ScrollViewWithSlider scrollView;
    private readonly Widget content;
    private readonly Widget slotTemplate;
    private readonly GummyOlympicsEvent @event;
    private readonly EventQueue eventQueue;

    public TrophiesGroup(Frame root, GummyOlympicsEvent @event, EventQueue eventQueue)
    {
        this.@event = @event;
        this.eventQueue = eventQueue;
        lockableUIElements = new List<ILockableUIElement>();
        Trophies = new List<TrophyStand>();
        
        slotTemplate = root["SlotTemplate"];
        // The template is detached from the scene so it serves only as a source for clones.
        slotTemplate.Unlink();

        Widget scrollContent = root["ScrollContent"];
        scrollContent.Unlink();

        FlowLayout contentLayout = scrollContent.Components.Get<FlowLayout>();
        // The FlowLayout is taken off the scene node and reapplied to the scroll view's content,
        // which becomes the real parent of the slots.
        scrollContent.Components.Remove<FlowLayout>();

        scrollView = new ScrollViewWithSlider(
            root["ScrollFrame"] as Frame, 
            root["SliderGroup"],
            ScrollDirection.Vertical,
            false
            );
        
        content = scrollView.Content;
        content.Layout = contentLayout;
        
        content = scrollView.Content;
        content.Pivot = scrollContent.Pivot;
        content.Anchors = scrollContent.Anchors;
        content.Size = scrollContent.Size;
        // ToArray snapshots the animators because the loop removes items from the collection it
        // reads.
        foreach (var animator in scrollContent.Animators.ToArray())
        {
            scrollContent.Animators.Remove(animator);
            content.Animators.Add(animator);
        }
        
        scrollContent.Dispose();
        Initialize();
    }

    private void Initialize()
    {
        var progress = @event.Progress.CompetitionsProgress;

        // A competition with no progress sorts by the default DateTime, so those come first. The
        // rest run from oldest to newest medal.
        var orderedCompetitions = @event.Config.CompetitionRewards.Keys
            .OrderBy(comp =>
                progress.TryGetValue(comp, out var competitionProgress)
                    ? competitionProgress.LastMedalReceivingTime.DateTime
                    : default).ToList();

        // For example, with configured order A, B, C, D and current competitions [B, C], the
        // result is A, D, C, B.
        if (@event.IsActiveInCurrentTime())
        {
            orderedCompetitions = orderedCompetitions
                .Except(@event.Progress.Data.Competitions)
                .ToList();
            orderedCompetitions.AddRange(Enumerable.Reverse(@event.Progress.Data.Competitions));
        }

        for (var i = 0; i < orderedCompetitions.Count; i++)
        {
            var competition = orderedCompetitions[i];
            var clone = slotTemplate.Clone<Widget>();
            content.PushNode(clone);

            var isActiveCompetition = @event.IsActive() && @event.Progress.Data.Competitions.Contains(competition);
            var trophyStand = new TrophyStand(clone, competition, eventQueue, isActiveCompetition);
            var lastEarnedCup = @event.GetLastEarnedCup(competition);
            var nextCup = @event.GetNextCup(competition);
            // The goal is the threshold of the next cup, looked up by that cup in CupsThresholds.
            var amount = @event.Config.CupsThresholds[nextCup.Item1];
            
            trophyStand.ProgressBar.SetGoalAmount(amount);
            // Progress toward the next cup is applied instantly, with no animation.
            trophyStand.AdvanceProgressTo(@event.GetCompetitionCupProgress(competition, nextCup.Item1), true);
            // The trophy shows the last earned cup, while the bar's tier shows the next cup to
            // earn.
            trophyStand.Trophy.SetState(lastEarnedCup.Item1, lastEarnedCup.Item2);
            trophyStand.ProgressBar.TrophyTierAnimation.SetState(nextCup.Item1, nextCup.Item2);
            trophyStand.ProgressBar.ShowHide.Show(true);
            
            Trophies.Add(trophyStand);
            lockableUIElements.Add(trophyStand);
            
            // The stage group appears only for current competitions that are not yet completed for
            // the city's level count.
            if (@event.IsActiveInCurrentTime() 
                && @event.Progress.Data.Competitions.IndexOf(competition) != -1
                && !@event.IsCompetitionCompleted(@event.Progress.Data.CityData.Levels.Count, competition))
            {
                trophyStand.StageGroup.ShowHideAni.Show(true);
            }
        }
    }

    public void Lock()
    {
        // Scrolling is disabled along with every stand, so the list cannot move while it is
        // locked.
        scrollView.CanScroll = false;
        
        foreach (var element in lockableUIElements)
        {
            element.Lock();
        }
    }

    public void Unlock()
    {
        scrollView.CanScroll = true;
        
        foreach (var element in lockableUIElements)
        {
            element.Unlock();
        }
    }
}
