/*
 * Wraps another animation engine so that each time advance is split into steps of at most 1/30
 * second, and each step is passed to the wrapped engine. All other engine calls go straight to the
 * wrapped engine. A static cache holds one wrapper per wrapped engine, so wrappers are shared
 * across nodes. ApplyToNode installs wrappers on every animation in a node tree, and ResetOnNode
 * puts back the wrapped engine wherever it finds a wrapper. Calling ApplyToNode twice wraps the
 * wrappers, and ResetOnNode removes only one layer.
 */
using System.Collections.Generic;
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.Common
{
	public class AccelerationAnimationEngine : AnimationEngine
	{
		/// <summary>
		/// This is the largest step the wrapped engine ever receives. For example, a delta of 0.05
		/// runs as a step of 1/30 followed by a step of about 0.0167.
		/// </summary>
		private const double MaxStepDelta = 1.0 / 30.0;

		public AnimationEngine OriginEngine { get; }

		AccelerationAnimationEngine(AnimationEngine origin)
		{
			OriginEngine = origin;
		}

		public override void AdvanceAnimation(Animation animation, double delta)
		{
			var remainingDelta = delta;
			// A zero or negative delta skips the loop, so the animation does not move.
			while (remainingDelta > 0)
			{
				var localDelta = remainingDelta > MaxStepDelta ? MaxStepDelta : remainingDelta;
				OriginEngine.AdvanceAnimation(animation, localDelta);
				remainingDelta -= localDelta;
			}
		}

		public override bool TryRunAnimation(Animation animation, string markerId, double animationTimeCorrection = 0)
		{
			return OriginEngine.TryRunAnimation(animation, markerId, animationTimeCorrection);
		}

		public override void ApplyAnimatorsAndExecuteTriggers(
			Animation animation, double previousTime, double currentTime, bool executeTriggersAtCurrentTime
		)
		{
			OriginEngine.ApplyAnimatorsAndExecuteTriggers(animation, previousTime, currentTime, executeTriggersAtCurrentTime);
		}

		public override bool AreEffectiveAnimatorsValid(Animation animation)
		{
			return OriginEngine.AreEffectiveAnimatorsValid(animation);
		}

		public override void BuildEffectiveAnimators(Animation animation)
		{
			OriginEngine.BuildEffectiveAnimators(animation);
		}

		public override void RaiseStopped(Animation animation)
		{
			OriginEngine.RaiseStopped(animation);
		}

		/// <summary>
		/// The cache is keyed by the wrapped engine and is never cleared. It is shared by every
		/// node tree these helpers touch.
		/// </summary>
		static readonly Dictionary<AnimationEngine, AccelerationAnimationEngine> replacement =
			new Dictionary<AnimationEngine, AccelerationAnimationEngine>();

		public static AccelerationAnimationEngine GetInstance(AnimationEngine origin)
		{
			AccelerationAnimationEngine result;
			if (replacement.TryGetValue(origin, out result)) {
				return result;
			}

			result = new AccelerationAnimationEngine(origin);
			replacement[origin] = result;
			return result;
		}

		public static void ApplyToNode(Node root)
		{			
			foreach (var node in root.SelfAndDescendants)
			{
				foreach (var animation in node.Animations)
				{
					// Engines that share an original also share one wrapper, because the wrapper
					// comes from the cache.
					animation.AnimationEngine = GetInstance(animation.AnimationEngine);
				}
			}
		}
		
		public static void ResetOnNode(Node root)
		{
			foreach (var node in root.SelfAndDescendants)
			{
				foreach (var animation in node.Animations)
				{
					// Animations whose engine is not a wrapper are left unchanged.
					var engine = animation.AnimationEngine as AccelerationAnimationEngine;
					if (engine != null)
					{
						animation.AnimationEngine = engine.OriginEngine;
					}
				}
			}
		}
	}
}
