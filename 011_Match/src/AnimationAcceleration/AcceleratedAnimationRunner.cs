/*
 * Runs widget animations and tracks which widgets are animating, so one switch can speed them all
 * up or slow them down. Each started animation registers its widget and sets it to the current
 * speed. When the animation stops, the widget is removed and set back to the default speed.
 * Accelerate and Decelerate flip the flag and reapply the speed to every tracked widget. Delay
 * scales waits by the same speed.
 */
using System.Collections.Generic;
using Lime;

namespace Match.AnimationAcceleration;

public class AcceleratedAnimationRunner : IAnimationRunner
{
	private readonly List<Node> animatingWidgets = [];
	private readonly float acceleratedAnimationSpeed;
	private readonly float defaultAnimationSpeed;
	private bool accelerationEnabled = false;
	
	public AcceleratedAnimationRunner(float acceleratedAnimationSpeed, float defaultAnimationSpeed)
	{
		this.acceleratedAnimationSpeed = acceleratedAnimationSpeed;
		this.defaultAnimationSpeed = defaultAnimationSpeed;
	}

	public Animation RunAnimation(Widget widget, string markerId, string animationId = null)
	{
		var animation = widget.RunAnimation(markerId, animationId);
		SetupAnimation(animation, widget);

		return animation;
	}

	public bool TryRunAnimation(Widget widget, string markerId, string animationId = null)
	{
		// Setup happens only when the animation is found and TryRun starts it at the marker.
		if (widget.Animations.TryFind(animationId, out var animation) && animation.TryRun(markerId, 0))
		{
			SetupAnimation(animation, widget);
			return true;
		}

		return false;
	}

	public void Accelerate()
	{
		accelerationEnabled = true;
		UpdateAnimationsSpeed();
	}
	
	public void Decelerate()
	{
		accelerationEnabled = false;
		UpdateAnimationsSpeed();
	}

	public IEnumerator<object> Delay(float delay)
	{
		// The delay is divided by the speed, so a 2 second delay at speed 10 yields 0.2.
		yield return delay / CurrentAnimationSpeed;
	}

	public float CurrentAnimationSpeed => accelerationEnabled ? acceleratedAnimationSpeed : defaultAnimationSpeed;
	
	private void SetupAnimation(Animation animation, Node widget)
	{
		// A new handler is added on each run, so a widget started twice is listed twice, and each
		// stop removes one entry.
		animation.Stopped += () =>
		{
			animatingWidgets.Remove(widget);
			widget.AnimationSpeed = defaultAnimationSpeed;
		};

		animatingWidgets.Add(widget);
		widget.AnimationSpeed = CurrentAnimationSpeed;
	}
	
	private void UpdateAnimationsSpeed()
	{
		foreach (var widget in animatingWidgets)
		{
			widget.AnimationSpeed = CurrentAnimationSpeed;
		}
	}
}
