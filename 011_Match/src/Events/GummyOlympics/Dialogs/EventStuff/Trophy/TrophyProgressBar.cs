/*
 * Bundles the widgets and animations of one competition's progress bar so a caller reaches every
 * part through one object. Each part binds to the same root except the impact animation, which
 * uses the Reward child. The competition marker is fixed when the object is built.
 */
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.EventStuff.Trophy;

using BuildYourIsland;
using BuildYourIsland.Animations;
using Common;
using Common.ProgressBar;

public class TrophyProgressBar
{
    public ProgressBar ProgressBar { get; }
    /// <summary>
    /// This is read through the inner bar rather than stored, so it always matches ProgressBar.
    /// </summary>
    public ProgressAnimation ProgressAnimation => ProgressBar.ProgressAnimation;
    public TrophyTierAnimation TrophyTierAnimation { get;  }
    public CompetitionAnimation CompetitionAnimation { get;  }
    public CompetitionRewardInfoButton CompetitionRewardInfoButton { get; }
    public ProgressImpact ProgressImpact { get; }
    public ProgressFXAnimation ProgressFXAnimation { get; }
    public ShowHide ShowHide { get;  }
    public CheckMarkAnimation CheckMarkAnimation { get; }

    public TrophyProgressBar(Widget root, EventQueue eventQueue, string competition)
    {
        ProgressBar = new ProgressBar(root);
        TrophyTierAnimation = new TrophyTierAnimation(root);
        CompetitionAnimation = new CompetitionAnimation(root);
        CompetitionRewardInfoButton = new CompetitionRewardInfoButton(root, eventQueue, competition);
        ProgressImpact = new ProgressImpact(root["Reward"]);
        ProgressFXAnimation = new ProgressFXAnimation(root);
        ShowHide = new ShowHide(root);
        CheckMarkAnimation = new CheckMarkAnimation(root);
        CompetitionAnimation.SetState(competition);
    }
    
    /// <summary>
    /// Forwards the goal to the inner bar. For example, a trophy stand passes the threshold of the
    /// next cup.
    /// </summary>
    public void SetGoalAmount(int amount)
    {
        ProgressBar.SetGoalAmount(amount);
    }
}
