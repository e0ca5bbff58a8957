/*
 * Wraps an AcceleratedAnimationRunner whose default speeds are 10 when accelerated and 1
 * otherwise. It adds an Enabled flag and events raised when acceleration changes. Animation calls
 * and speed queries go straight to the inner runner.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match.AnimationAcceleration;

public class AnimationAccelerator : IAnimationRunner
{
	private readonly AcceleratedAnimationRunner runner;
	
	public bool Enabled { get; private set; }

	public event Action AccelerationEnabled;
	public event Action AccelerationDisabled;
	
	public AnimationAccelerator(float acceleratedAnimationSpeed = 10f, float defaultAnimationSpeed = 1f)
	{
		runner = new AcceleratedAnimationRunner(acceleratedAnimationSpeed, defaultAnimationSpeed);
	}
	
	public Animation RunAnimation(Widget widget, string markerId, string animationId = null)
	{
		return runner.RunAnimation(widget, markerId, animationId);
	}

	public bool TryRunAnimation(Widget widget, string markerId, string animationId = null)
	{
		return runner.TryRunAnimation(widget, markerId, animationId);
	}

	public IAnimationRunner Runner => runner;
	public float CurrentAnimationSpeed => runner.CurrentAnimationSpeed;

	public void Accelerate()
	{
		// The event fires before the runner changes speed and before Enabled is set, so handlers
		// still see the old state.
		AccelerationEnabled?.Invoke();
		runner.Accelerate();
		Enabled = true;
	}
	
	public void Decelerate()
	{
		// As in Accelerate, handlers run before the speed and Enabled change.
		AccelerationDisabled?.Invoke();
		runner.Decelerate();
		Enabled = false;
	}

	public IEnumerator<object> Delay(float delay)
	{
		// Yields the runner's delay enumerator as a nested step of this one.
		yield return runner.Delay(delay);
	}
}
