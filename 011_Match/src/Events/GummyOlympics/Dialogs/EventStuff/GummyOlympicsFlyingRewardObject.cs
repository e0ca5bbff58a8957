/*
 * Opens a gift box on the flying clone and fills its slots with the given rewards. The constructor
 * starts loading every reward item asynchronously. ShowRewards waits until all of them are loaded,
 * disables the info button, binds each item to its slot and wires slot clicks to OnRewardClicked,
 * then plays the box opening followed by a reward animation chosen by item count.
 */
using System.Linq;
using System.Collections.Generic;
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.EventStuff;

using RewardDialogs.New.RewardObjects;
using RewardDialogs.New;

public class GummyOlympicsFlyingRewardObject : FlyingRewardObject
{
    private readonly List<BasicRewardDialog.ChestBonusItem> items;
    
    public GummyOlympicsFlyingRewardObject(Widget widget, IEnumerable<ChestBonus> rewards) : base(widget)
    {
        items = new List<BasicRewardDialog.ChestBonusItem>();
        foreach (var reward in rewards)
        {
            var item = new BasicRewardDialog.ChestBonusItem(reward);
            item.Loader.LoadAsync();
            items.Add(item);
        }
    }

    public override void OnFlightBeginning()
    {
        animationRunner.RunAnimation(clone, "ScaleReward", "FlyRewardsToClaim");
    }
    
    public override IEnumerator<object> ShowRewards()
    {
        yield return Lime.Task.WaitWhile(() => items.Any(item => !item.Loader.IsLoaded));

        clone["RewardInfoButton"].Enabled = false;
        clone["RewardInfoButton"].HitTestMethod = HitTestMethod.Skip;
        
        clone["BtnGiftBox"].Enabled = true;
        clone["BtnGiftBox"].HitTestMethod = HitTestMethod.Skip;

        for (var i = 0; i < items.Count; i++)
        {
            // Slot names are one-based with a literal leading zero, so i = 0 gives Reward01 and i
            // = 2 gives Reward03.
            var frame = clone[$"BtnGiftBox/Rewards/Reward0{i + 1}"];
            var item = items[i];
            frame["FrameGroup"].HitTestTarget = true;
            // The local item keeps each click handler bound to its own reward rather than the
            // shared loop counter.
            frame["FrameGroup"].Clicked = () => OnRewardClicked(item.Reward);
            items[i].Setup(frame["FrameGroup/Frame"]);
        }
        
        var animation = animationRunner.RunAnimation(clone["BtnGiftBox"], "OpenGiftBox");
        yield return animation.WaitUntilMarker("FlyReward");
        // For example, three items play "Get3" after the box reaches its FlyReward marker.
        yield return animationRunner.RunAnimation(clone["BtnGiftBox/Rewards"], $"Get{items.Count}");
    }
}
