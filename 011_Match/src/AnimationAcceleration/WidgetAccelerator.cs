/*
 * Speeds up one widget's animations for a while and restores them on Dispose. The tap variant adds
 * a per-frame task to the widget that waits for the first mouse press in the window. It then saves
 * the current speed, sets the target speed and applies AccelerationAnimationEngine to the node.
 * Dispose removes the task and restores the saved speed. The isAccelerated flag turns repeated
 * Accelerate or Decelerate calls into no-ops.
 */
using System;
using Lime;
using Match.Events.GummyOlympics.Dialogs.Common;

namespace Match.AnimationAcceleration;

public abstract class WidgetAccelerator : IDisposable
{
	protected readonly Widget targetWidget;
	protected readonly float targetSpeed;

	public WidgetAccelerator(Widget targetWidget, float targetSpeed)
	{
		this.targetWidget = targetWidget;
		this.targetSpeed = targetSpeed;
	}
	
	protected abstract void Accelerate();
	protected abstract void Decelerate();

	public virtual void Dispose() => Decelerate();
}

public class WidgetTapAccelerator : WidgetAccelerator
{
	private Task tapToSkipTask;
	private bool isAccelerated;
	/// <summary>
	/// Holds the speed from before acceleration so that Decelerate restores exactly that value.
	/// </summary>
	private float savedSpeed;
	
	public WidgetTapAccelerator(Widget targetWidget, float targetSpeed) : base(targetWidget, targetSpeed)
	{
		tapToSkipTask = targetWidget.Tasks.Add(TapToSkipTask());
	}

	protected override void Accelerate()
	{
		if (isAccelerated)
		{
			return;
		}

		savedSpeed = targetWidget.AnimationSpeed;
		targetWidget.AnimationSpeed = targetSpeed;
		AccelerationAnimationEngine.ApplyToNode(targetWidget);
		isAccelerated = true;
	}
	
	protected override void Decelerate()
	{
		if (!isAccelerated) 
		{
			return;
		}
		
		targetWidget.AnimationSpeed = savedSpeed;
		AccelerationAnimationEngine.ResetOnNode(targetWidget);
		isAccelerated = false;
	}

	private System.Collections.Generic.IEnumerator<object> TapToSkipTask()
	{
		var shouldHandle = true;
		
		while (shouldHandle)
		{
			if (The.Window.Input.WasMousePressed())
			{
				// The loop ends after the first press, so later taps do nothing.
				shouldHandle = false;
				Accelerate();
			}
			yield return null;
		}
	}

	public override void Dispose()
	{
		// The task is removed before decelerating, so a press cannot accelerate the widget again
		// after disposal.
		targetWidget.Tasks.Remove(tapToSkipTask);
		base.Dispose();
	}
}
