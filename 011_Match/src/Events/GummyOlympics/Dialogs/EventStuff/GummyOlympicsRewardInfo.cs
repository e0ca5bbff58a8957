/*
 * Shows a list of rewards under a caption in the event's RewardInfo scene. Unlike the competition
 * variant, it always starts loading in its constructor and plays no competition marker.
 */
using System.Collections.Generic;
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.EventStuff;

using Match.RewardDialogs.New;
    
public class GummyOlympicsRewardInfo : BasicRewardDialog
{
    protected override bool DisableBackgroundRendering => false;

    public GummyOlympicsRewardInfo(IEnumerable<ChestBonus> rewards, string text, string backgroundPath = null) 
        : base(The.EventManager.GummyOlympics.GetFolderPath() + "/RewardInfo", rewards, backgroundPath, false)
    {
        Title = text;
        CloseOnBackButton = true;
        StartLoading();
    }

    protected override IEnumerator<object> InitializeTask()
    {
        yield return base.InitializeTask();
        ShowRewards();
        Root["BtnOk"].Clicked += Close;
    }
}
