/*
 * Launches copies of a prototype widget one after another along a spline, from a start widget to
 * an end widget, inside a container. RunTask waits for the launch condition and then calls
 * SendObject once per copy. Each copy disposes itself when its animation stops, and the last copy
 * also raises OnFinish.
 */
using System;
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Components;

namespace Match.FlyingObjectAnimation;

public class FlyingObjectAnimation
{

	public Widget StartPoint;
	public Widget EndPoint;
	public Widget FlyingObjectPrototype;
	public Widget ContainingWidget;
    public string MarkerName;
	public string AnimationName;

	public int Amount = 1;
	public float Speed = 1.0f;
	public float DelayBetweenObjects;
	public Func<float> DelayRandomizer;

	public Action OnSingleObjectFinish;
	public Action OnFinish;

	public Action<Widget> ClonePreparation;
	public Func<bool> LaunchCondition;

	public List<MarkerCustomActionConfiguration> MarkerCustomActions = new List<MarkerCustomActionConfiguration>();

	public WaitPredicate Run() => ContainingWidget.Tasks.Add(RunTask).WaitTask();

	public WaitPredicate RunWithLockingFrame() => ContainingWidget.Tasks.Add(RunWithLockingFrameTask).WaitTask();

	public IEnumerator<object> RunTask()
	{
		// A null LaunchCondition yields null, which does not equal false, so the task does not
		// wait.
		yield return Task.WaitWhile(() => LaunchCondition?.Invoke() == false);

		for (var i = 0; i < Amount; i++)
		{
			// The sound index is clamped, so the first copy plays Suck1 and the twentieth plays
			// Suck15.
			The.SoundManager.PlaySound($"ResourcesSuckIn/Suck{Mathf.Clamp(i + 1, 1, 15)}");
			var clone = SendObject();

			// OnFinish is tied to the last copy's animation stop; with Amount at 0 or below no
			// copy is sent and it never fires.
			if (i == Amount - 1)
			{
				var animation = AnimationName is null
					?
					clone.DefaultAnimation
					:
					clone.Animations.Find(AnimationName);

				animation.Stopped += () => OnFinish?.Invoke();
			}

			// A randomizer takes priority over the fixed delay, and either delay also follows the
			// last copy.
			if (DelayRandomizer != null)
			{
				yield return DelayRandomizer();
				continue;
			}

			if (DelayBetweenObjects > 0)
			{
				yield return DelayBetweenObjects;
			}
		}
	}

	private Widget SendObject()
	{
		var clone = FlyingObjectPrototype.DeepCloneFast<Widget>();
		clone.PushToNode(ContainingWidget);
		clone.Position = FlyingObjectPrototype.CalcPositionInSpaceOf(ContainingWidget);
		clone.AnimationSpeed = Speed;

		ClonePreparation?.Invoke(clone);

		// ClonePreparation has already run, so it can alter the clone; the clone needs a child
		// named Spline.
		var spline = clone["Spline"].Components.GetOrAdd<SplineHomingComponent>();
		spline.StartingPosition = StartPoint;
		spline.Target = EndPoint;
		spline.Update(0);

		clone.RunAnimation(MarkerName, AnimationName);

		var animation = AnimationName is null
			?
			clone.DefaultAnimation
			:
			clone.Animations.Find(AnimationName);
		animation.Stopped += () =>
		{
			clone.UnlinkAndDispose();

			OnSingleObjectFinish?.Invoke();
		};

		// Each configuration hooks its marker on every clone, so its action runs once per copy
		// that reaches that marker.
		foreach (var customAction in MarkerCustomActions)
		{
			var markerToCapture = (customAction.Animation is null
				?
				clone.DefaultAnimation
				:
				clone.Animations.Find(customAction.Animation)).Markers[customAction.Marker];

			markerToCapture.CustomAction += customAction.Action;
		}

		return clone;
	}

	public IEnumerator<object> RunWithLockingFrameTask()
	{
		// At least one frame passes before the condition is checked, and the locking frame is
		// released when RunTask finishes launching rather than when the flights end.
		do
		{
			yield return null;
		} while (LaunchCondition?.Invoke() == false);

		using (new LockingFrame(ContainingWidget, nameof(RunWithLockingFrameTask))) {
			yield return RunTask();
		}
	}
}

public struct MarkerCustomActionConfiguration
{
	public string Marker;
	public Action Action;
	public string Animation;

	public MarkerCustomActionConfiguration(string marker, Action action, string animation = null)
	{
		Marker = marker;
		Action = action;
		Animation = animation;
	}
}
