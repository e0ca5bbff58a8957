/*
 * Builds shop reward animations that fly copies of a resource's prototype from a start widget to
 * that resource's icon in the ResourceBar. All of them share one container and one launch
 * condition, and each landing object refreshes the resource bar.
 */
using System;
using Lime;
using Match.Components;
using Match.FlyingObjectAnimation;
using Match.Shop;

namespace Match
{
	public class ShopFlyingObjectAnimationDirector
	{
		private readonly ResourceBar resourceBar;
		private readonly Widget objectsContainer;
		private readonly Func<bool> launchCondition;
		private readonly Func<ResourceType, Widget> provider;

		public ShopFlyingObjectAnimationDirector(
			ResourceBar resourceBar,
			Widget objectsContainer,
			Func<bool> launchCondition,
			Func<ResourceType, Widget> flyResourceProvider
		)
		{
			this.resourceBar = resourceBar;
			this.objectsContainer = objectsContainer;
			this.launchCondition = launchCondition;
			provider = flyResourceProvider;
		}

		public FlyingObjectAnimation.FlyingObjectAnimation GetAnimation(
			ResourceType type,
			Widget startPoint,
			int amount,
			Action onFinish = null
		)
		{
			// Total stagger stays near half a second whatever the count: amount 10 gives 0.05 s
			// between objects.
			return new FlyingObjectAnimationBuilder()
				.Prototype(provider.Invoke(type))
				.AnimationName("StartFlight")
				.StartPoint(startPoint)
				.EndPoint(resourceBar.GetWidget(type)["Icon"])
				.Container(objectsContainer)
				.Amount(amount)
				.DelayBetweenObjects((1 / 2f) / amount)
				.OnSingleObjectFinish(() => resourceBar.Update())
				.LaunchCondition(launchCondition)
				.OnFinish(onFinish)
				.Build();
		}

		public FlyingObjectAnimation.FlyingObjectAnimation GetCustomCoinsAnimation(
			ResourceType type,
			Widget startPoint,
			int amount,
			Action onFinish = null
		)
		{
			// Each gap is random in [0.5, 1] divided by amount, so 10 coins spread over roughly
			// 0.5 to 1 s; a new Random is created for every gap.
			return new FlyingObjectAnimationBuilder()
				.Prototype(provider.Invoke(type))
				.AnimationName("StartFlight")
				.StartPoint(startPoint)
				.EndPoint(resourceBar.GetWidget(type)["Icon"])
				.Container(objectsContainer)
				.Amount(amount)
				.RandomDelayBetweenObjects(() => Mathf.RandomFloat(new Random(), 0.5f, 1f) / amount)
				.OnSingleObjectFinish(() => resourceBar.Update())
				.LaunchCondition(launchCondition)
				.OnFinish(onFinish)
				.Build();
		}

		/// <summary>
		/// Presets only the container and launch condition; the caller supplies the prototype,
		/// endpoints and amount.
		/// </summary>
		public FlyingObjectAnimationBuilder GetBuilderPreset()
		{
			return new FlyingObjectAnimationBuilder()
				.Container(objectsContainer)
				.LaunchCondition(launchCondition);
		}
	}
}
