/*
 * Fluent builder that fills one FlyingObjectAnimation through chained setters. Build returns that
 * same instance, so setter calls made after Build still change an animation that was already
 * built. Values that are never set keep the defaults of FlyingObjectAnimation.
 */
using System;
using Lime;

namespace Match.FlyingObjectAnimation;

public class FlyingObjectAnimationBuilder
{
	private readonly FlyingObjectAnimation animation;

	public FlyingObjectAnimationBuilder() => animation = new FlyingObjectAnimation();

	public FlyingObjectAnimation Build() => animation;

	public FlyingObjectAnimationBuilder StartPoint(Widget startPoint)
	{
		animation.StartPoint = startPoint;

		return this;
	}

	public FlyingObjectAnimationBuilder EndPoint(Widget endPoint)
	{
		animation.EndPoint = endPoint;

		return this;
	}

	public FlyingObjectAnimationBuilder Prototype(Widget @object)
	{
		animation.FlyingObjectPrototype = @object;

		return this;
	}

	public FlyingObjectAnimationBuilder Container(Widget container)
	{
		animation.ContainingWidget = container;

		return this;
	}

	public FlyingObjectAnimationBuilder Amount(int amount)
	{
		animation.Amount = amount;

		return this;
	}

	public FlyingObjectAnimationBuilder Speed(float speed)
	{
		animation.Speed = speed;

		return this;
	}

	public FlyingObjectAnimationBuilder DelayBetweenObjects(float delay)
	{
		animation.DelayBetweenObjects = delay;

		return this;
	}

	/// <summary>
	/// When set, this randomizer replaces the fixed delay between copies.
	/// </summary>
	public FlyingObjectAnimationBuilder RandomDelayBetweenObjects(Func<float> randomizer)
	{
		animation.DelayRandomizer = randomizer;

		return this;
	}

	/// <summary>
	/// A null animation name makes both the run and the stop handlers use the clone's default
	/// animation.
	/// </summary>
	public FlyingObjectAnimationBuilder AnimationName(string markerName, string animationName = null)
	{
		animation.MarkerName = markerName;
		animation.AnimationName = animationName;

		return this;
	}

	public FlyingObjectAnimationBuilder OnSingleObjectFinish(Action onFinish)
	{
		animation.OnSingleObjectFinish = onFinish;

		return this;
	}

	public FlyingObjectAnimationBuilder OnFinish(Action onFinish)
	{
		animation.OnFinish = onFinish;

		return this;
	}

	public FlyingObjectAnimationBuilder LaunchCondition(Func<bool> launchCondition)
	{
		animation.LaunchCondition = launchCondition;

		return this;
	}

	/// <summary>
	/// Unlike the other setters, this one appends, so repeated calls add several marker actions.
	/// </summary>
	public FlyingObjectAnimationBuilder MarkerCustomAction(MarkerCustomActionConfiguration configuration)
	{
		animation.MarkerCustomActions.Add(configuration);

		return this;
	}

	/// <summary>
	/// The action receives each clone after it is placed in the container and before its spline and
	/// animation are set up.
	/// </summary>
	public FlyingObjectAnimationBuilder ClonePreparation(Action<Widget> action)
	{
		animation.ClonePreparation = action;

		return this;
	}
}
