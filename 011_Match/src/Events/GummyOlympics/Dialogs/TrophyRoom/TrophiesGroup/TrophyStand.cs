/*
 * Binds one trophy room slot to a competition: a trophy, its progress bar, an info button and a
 * stage group. The decoration depends on whether the competition is active, and the stage group
 * starts hidden. When cheats are enabled, holding mouse button index 1 over the slot and turning
 * the wheel adds or removes a medal. The trophy, goal, tier and progress are then refreshed from
 * the event.
 */
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.TrophyRoom.TrophiesGroup;

using BuildYourIsland;
using Common;
using EventStuff.Trophy;

public class TrophyStand : ILockableUIElement
{
    private readonly Widget root;
    
    public string Competition { get; }
    public Trophy Trophy { get; }
    public TrophyProgressBar ProgressBar { get; }
    public TrophyInfoButton TrophyInfoButton { get; }
    public StageGroup StageGroup { get; }
    public bool IsLocked => !root.Enabled; 

    public TrophyStand(Widget root, string competition, EventQueue eventQueue, bool isActiveCompetition)
    {
        this.root = root;
        
        Competition = competition;
        Trophy = new Trophy(root["Trophy"], Competition);
        var backGroundAnimType = isActiveCompetition ? 
            TrophyDecorationAnimation.Decoration.TrophyRoomActive : 
            TrophyDecorationAnimation.Decoration.TrophyRoomRing;
        Trophy.TrophyDecorationAnimation.Show(backGroundAnimType);
        ProgressBar = new TrophyProgressBar(root["ProgressBar"], eventQueue, competition);
        TrophyInfoButton = new TrophyInfoButton(root["TrophyButton"], eventQueue, competition);
        StageGroup = new StageGroup(root["StageGroup"]);
        // It is hidden instantly here. TrophiesGroup shows it again for running competitions that
        // are not finished.
        StageGroup.ShowHideAni.Hide(true);
        
        if (Toolbox.CheatsEnabled())
        {
            root.Updated += CheatsUpdate;
        }
    }
    
    public WaitPredicate AdvanceProgressTo(int value, bool instant = false)
    {
        return ProgressBar.ProgressAnimation.AdvanceProgressTo(value, instant);
    }

    private void CheatsUpdate(float delta)
    {
        if (root.Input.IsMousePressed(1) && root.IsMouseOverThisOrDescendant())
        {
            // Wheel up gives +1 medal and wheel down gives -1. If both arrive in one frame, up
            // wins.
            var medalDiff = 0;
            if (root.Input.WasKeyPressed(Key.MouseWheelUp))
            {
                medalDiff = 1;
            }
            else if (root.Input.WasKeyPressed(Key.MouseWheelDown))
            {
                medalDiff = -1;
            }

            if (medalDiff != 0)
            {
                UpdateStateCheat(medalDiff);
            }
        }
    }

    private void UpdateStateCheat(int medalDiff)
    {
        var @event = The.EventManager.GummyOlympics;
        var oldNextCup = @event.GetNextCup(Competition);
        @event.AddMedalsToCompetition(medalDiff, Competition);
        var newNextCup = @event.GetNextCup(Competition); 
        // The trophy, goal and tier are refreshed only when the next cup or its extension changes.
        if (newNextCup.Item1 != oldNextCup.Item1 || newNextCup.Item2 != oldNextCup.Item2)
        {
            var lastEarnedCup = @event.GetLastEarnedCup(Competition);
            Trophy.SetState(lastEarnedCup.Item1, lastEarnedCup.Item2);
            var amount = @event.Config.CupsThresholds[newNextCup.Item1];
            ProgressBar.SetGoalAmount(amount);
            ProgressBar.TrophyTierAnimation.SetState(lastEarnedCup.Item1, lastEarnedCup.Item2);
        }
        
        // Progress is read against the new next cup and applied instantly on every step.
        var progress = @event.GetCompetitionCupProgress(Competition, newNextCup.Item1);
        AdvanceProgressTo(progress, true);
    }
    
    public void Lock()
    {
        root.Enabled = false;
    }

    public void Unlock()
    {
        root.Enabled = true;
    }
}
