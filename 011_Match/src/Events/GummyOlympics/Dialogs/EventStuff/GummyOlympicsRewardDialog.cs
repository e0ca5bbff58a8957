/*
 * Presents a flying reward object in the event's reward dialog with a caption. The clone goes
 * either straight into a fixed container or into a flying group, where a spline homing component
 * carries it from the source widget to an end point. Construction applies the rewards and sends
 * reward clicks to ShowDescription. Callers drive the rest through ShowClaimButton, ShowUI and
 * ShowRewards. The claim button is wired only after ShowRewards completes, and clicking it closes
 * the dialog.
 */
using System.Collections.Generic;
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.EventStuff;

using RewardDialogs.New.RewardObjects;
using AnimationAcceleration;

public class GummyOlympicsRewardDialog : AsyncDialog
{
    private readonly FlyingRewardObject @object;
    private readonly IAnimationRunner animationRunner;
    private readonly string text;
    private readonly bool completeRewardFlyImmediately;

    public GummyOlympicsRewardDialog(FlyingRewardObject @object, string text, bool completeRewardFlyImmediately = false, IAnimationRunner runner = null) : base(The.EventManager.GummyOlympics.GetFolderPath() + "/RewardDialog.Sam", "Show", Layer.Dialog, true, DataTracking.PurchaseLocation.None, true, false)
    {
        this.@object = @object;
        this.text = text;
        this.completeRewardFlyImmediately = completeRewardFlyImmediately;
        animationRunner = runner ?? new DefaultAnimationRunner();
        @object.OnRewardClicked = ShowDescription;
        // Rewards are applied when the dialog is built, before any animation has played.
        @object.ApplyRewards();
    }
    
    protected override IEnumerator<object> InitializeTask()
    {
        // With completeRewardFlyImmediately set, the clone lands in the final container and the
        // flight setup below is skipped.
        var rewardContainer = completeRewardFlyImmediately ? 
            Root["RewardContainer"] : Root["FlyingGroup/Container"];
        
        var reward = @object.GetWidget();
        var clone = @object.GetClone();
        clone.PushToNode(rewardContainer);
        clone.Position = rewardContainer.Size / 2;
        clone.Visible = true;
        if (!completeRewardFlyImmediately)
        {
            // The source widget's scale and rotation are converted into the container's space, so
            // the clone starts out matching the original before it flies.
            var transform = reward.CalcTransitionToSpaceOf(rewardContainer).ToTransform2();
            clone.Scale = transform.Scale;
            clone.Rotation = transform.Rotation;
            var spline = Root["FlyingGroup/Spline"].Components.GetOrAdd<TravelMatch.Types.Components.SplineHomingComponent>();
            spline.StartingPosition = reward;
            spline.Target = Root["FlyingGroup/SplineEndPoint"];
        }
        
        Root["TextGroup/Text"].Text = text;
        Root["TextGroup"].RunAnimation("StartRewardAnim");
        yield break;
    }

    public WaitPredicate ShowClaimButton()
    {
        return Lime.Task.WaitForAnimation(animationRunner.RunAnimation(Root, "Show", "ShowClaimButton"));
    }

    public IEnumerator<object> ShowUI()
    {
        yield return animationRunner.RunAnimation(Root, "ShowUI");
    }
    
    public Vector2 GetFlyingContainerPositionInWidget(Widget parentWidget) 
        => Root["FlyingGroup/Container"].CalcPositionInSpaceOf(parentWidget);
    
    public IEnumerator<object> ShowRewards()
    {
        yield return @object.ShowRewards();
        Root["BtnClaim"].Clicked = OnButtonClaimClicked;
    }

    private void OnButtonClaimClicked()
    {
        Close();
    }

    private void ShowDescription(ChestBonus reward)
    {
        // For timed bonuses, the description text is filled with the amount formatted as hours and
        // minutes.
        if (reward.IsTimedBonus)
        {
            (Root["DescriptionGroup/Text"] as IText).SetLocalizeArguments(Toolbox.FormatHoursAndMinutesSimultaneously(reward.Amount));
        }

        // For avatar elements, the marker comes from the avatar model's type. If the element id is
        // not found, no marker runs. Either way the method returns here.
        if (reward.IsAvatarElement)
        {
            var library = new AvatarLibrary(The.Config.AvatarsConfig);
            if (library.TryGetModelByAvatarElementId(reward.AvatarElementId, out var avatarModel))
            {
                Root["DescriptionGroup"].RunAnimation(avatarModel.Data.Type);
            }
            return;
        }

        // All other rewards use the name of the reward type as the marker.
        Root["DescriptionGroup"].RunAnimation(reward.Type.ToString());
    }
}
