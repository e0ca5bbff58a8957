/*
 * Shows one competition's rewards in the event's RewardInfo scene, plays that competition's marker
 * and formats the title with the number of medals still remaining. Loading starts in the
 * constructor unless the caller passes false and calls StartLoading itself later.
 */
using System.Collections.Generic;
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.EventStuff;

using RewardDialogs.New;

public class GummyOlympicsCompetitionRewardInfo : BasicRewardDialog
{
    private readonly string competition;
    private readonly int remainsMedals;

    protected override bool DisableBackgroundRendering => false;

    public GummyOlympicsCompetitionRewardInfo(IEnumerable<ChestBonus> rewards, string competition, int remainsMedals, 
            bool loadOnConstruct = true, string backgroundPath = null) 
        : base(The.EventManager.GummyOlympics.GetFolderPath() + "/RewardInfo", rewards, backgroundPath, false)
    {
        this.competition = competition;
        this.remainsMedals = remainsMedals;
        CloseOnBackButton = true;
        if (loadOnConstruct)
        {
            StartLoading();
        }
    }

    protected override IEnumerator<object> InitializeTask()
    {
        yield return base.InitializeTask();
        ShowRewards();
        Root["BtnOk"].Clicked += Close;
        Root.RunAnimation(competition, "Competition");
        // The title's current text is used as a localization key and formatted with remainsMedals.
        Root["Title"].Text = Root["Title"].Text.Localize(remainsMedals);
    }
}
