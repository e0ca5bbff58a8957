/*
 * Defines the trophy info click event and a Trophy view that binds a counter text and three
 * animations to one trophy widget. The competition marker is set once at construction. SetState
 * then shows the cup tier and writes the extension count to the counter.
 */
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.EventStuff.Trophy;

using BuildYourIsland;

public class TrophyInfoButtonClicked : BasicEvent
{
    public string CompetitionName { get; }

    public TrophyInfoButtonClicked(string competition)
    {
        CompetitionName = competition;
    }
}

public class Trophy
{
    private readonly IText counter;
    private readonly CompetitionAnimation competitionAnimation;
    
    public TrophyDecorationAnimation TrophyDecorationAnimation { get; }
    public TrophyTierAnimation StateAnimation { get; }

    public Trophy(Widget root, string competition)
    {
        counter = root["Counter/Counter"] as IText;
        StateAnimation = new TrophyTierAnimation(root);
        competitionAnimation = new CompetitionAnimation(root);
        competitionAnimation.SetState(competition);
        TrophyDecorationAnimation = new TrophyDecorationAnimation(root);
    }

    /// <summary>
    /// The tier marker and the counter both derive from the same extension value, so they stay in
    /// step.
    /// </summary>
    public void SetState(GummyOlympicsCup? cup, int extension)
    {
        StateAnimation.SetState(cup, extension);
        SetCounter(extension);
    }

    public void SetCounter(int extension)
    {
        counter.Text = extension.ToString();
    }
}
