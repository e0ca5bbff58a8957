/*
 * Widget component that runs named animations on its owner for idle, stopped and progress-fill
 * states, each only while Enabled and with a non-empty name. Idle and stop run their animation
 * unless it is already the running current one. Fill runs only when the owner's default animation
 * is not running or FillAnimationOverride is set, and only if fill is not already the current
 * animation.
 */
using System;
using Lime;
using Yuzu;

namespace TravelMatch.Types.MarbleEvents
{
	[TangerineRegisterComponent]
	[AllowedComponentOwnerTypes(typeof(Widget))]
	public class MarbleEventProgressAnimationComponent : NodeComponent
	{
		[YuzuMember]
		public bool Enabled { get; set; } = true;

		[YuzuMember]
		public String IdleAnimation { get; set; }

		[YuzuMember]
		public String StoppedAnimation { get; set; }

		[YuzuMember]
		public String FillAnimation { get; set; }

		[YuzuMember]
		public bool FillAnimationOverride { get; set; }

		public void RunIdleAnimation()
		{
			if (Enabled && !string.IsNullOrEmpty(IdleAnimation)) {
				// Leaves the idle animation alone when it is already playing, so repeated calls
				// don't rerun it.
				if (!(this.Owner.DefaultAnimation.IsRunning && this.Owner.CurrentAnimation == IdleAnimation)) {
					this.Owner.RunAnimation(IdleAnimation);
				}
			}
		}

		public void RunStopAnimation()
		{
			if (Enabled && !string.IsNullOrEmpty(StoppedAnimation)) {
				if (!(this.Owner.DefaultAnimation.IsRunning && this.Owner.CurrentAnimation == StoppedAnimation)) {
					this.Owner.RunAnimation(StoppedAnimation);
				}
			}
		}

		public void AnimateProgressFill()
		{
			if (Enabled && !string.IsNullOrEmpty(FillAnimation)) {
				// Without the override, any running default animation blocks the fill. If
				// CurrentAnimation still names the fill animation, it is not run again even when
				// stopped.
				if (!this.Owner.DefaultAnimation.IsRunning || FillAnimationOverride) {
					if (this.Owner.CurrentAnimation != FillAnimation) {
						this.Owner.RunAnimation(FillAnimation);
					}
				}
			}
		}
	}
}
