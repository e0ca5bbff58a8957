/*
 * Base for a reward widget that flies and then reveals its rewards. Subclasses define the flight
 * start and the reveal coroutine, and the animation runner can be swapped.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.AnimationAcceleration;

namespace Match.RewardDialogs.New.RewardObjects
{
    public abstract class FlyingRewardObject
    {
	    private readonly Widget widget;
	    protected Widget clone;

		protected IAnimationRunner animationRunner;
	    public System.Action<ChestBonus> OnRewardClicked;
	    public event Action OnRewardsApplying;
	    
	    protected FlyingRewardObject(Widget widget)
	    {
		    this.widget = widget;
		    animationRunner = new DefaultAnimationRunner();
	    }
	    
	    public Widget GetWidget() => widget;
	    /// <summary>
	    /// The clone is made on the first call and reused after that.
	    /// </summary>
	    public Widget GetClone() => clone ?? (clone = widget.DeepCloneFast<Widget>());

	    public abstract void OnFlightBeginning();

	    public void ApplyRewards()
	    {
		    OnRewardsApplying?.Invoke();
		    // Handlers are dropped after one call, so each subscription applies rewards at most
		    // once.
		    OnRewardsApplying = null;
	    }

	    public abstract IEnumerator<object> ShowRewards();

	    public void SetAnimationRunner(IAnimationRunner runner)
	    {
		    animationRunner = runner;
	    }
	}
}
