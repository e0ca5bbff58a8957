using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland.Animations;
using TravelMatch.Types.Components;

namespace Match.BuildYourIsland.IslandMap.Interface.WhatsNew
{
	public abstract class BasicSlot : Match.BuildYourIsland.BasicSlot
	{
		/// <summary> Slot state animation. </summary>
		protected SimpleStateAnimation<SlotState> stateAni;

		/// <summary> Has reveal animation been played or not. </summary>
		public bool IsAppeared => stateAni.HasValue;

		public BasicSlot(Widget root) : base(root)
		{
			stateAni = new SimpleStateAnimation<SlotState>(Root);
			Root.Clicked += () => Clicked?.Invoke();
		}

		/// <summary> Run available animation. </summary>
		public WaitPredicate RunAppearAni(bool instant = false)
		{
			if (instant)
			{
				// ApplyState sets the state without playing, so the wait completes at once.
				stateAni.ApplyState(SlotState.Appear);
				return TaskExtensions.CompletedPredicate;
			}
			else
				return stateAni.SwitchState(SlotState.Appear);
		}
	}

	/// <summary>
	/// Represents whats new slot containing fame and map object frame (effect, upgrade and etc.).
	/// </summary>
	public abstract class MapObjectSlot : BasicSlot
	{
		/// <summary> Fame reward animation. </summary>
		public ShowHide FameShowHideAni { get; }

		/// <summary> Fly animation. </summary>
		public FlyAnimation FlyAni { get; }

		public MapObjectSlot(Widget root, int fame) : base(root)
		{
			((IText)Root["FameReward"]).SetLocalizeArguments(fame.ToString());

			FameShowHideAni = new ShowHide(root.Animations.Find("FameShowHide"));
			FlyAni = new FlyAnimation(root);

			// A zero fame reward hides the fame panel.
			if (fame > 0) FameShowHideAni.Show(true);
			else FameShowHideAni.Hide(true);
		}

		/// <summary> Fly out of the parent widget. </summary>
		public WaitPredicate FlyToTarget(Widget target, float speed)
		{
			var t = Root.Tasks.Add(FlyToTargetTask(target, speed));
			// Advanced by zero at once so the first step happens this frame rather than the next.
			t.Advance(0);
			return TaskExtensions.WaitTask(t);
		}

		private IEnumerator<object> FlyToTargetTask(Widget target, float speed)
		{
			while (true)
			{
				var delta = Task.Current.Delta * speed;
				// Target recomputed each frame so the slot follows a moving target.
				var direction = target.CalcCenterInSpaceOf(Root.ParentWidget) - Root.Center;
				// Step fraction capped at 1; e.g. speed 600, delta 0.016 s gives 9.6 units, so on
				// a 96-unit gap it moves 10%.
				var lerpT = (delta / direction.Length).Min(1);
				Root.Position += lerpT * direction;

				// Stops once the remaining gap fits in one step, having just landed on the target.
				if (direction.Length <= delta) break;
				yield return null;
			}
		}

		/// <summary>
		/// Fly to target animation.
		/// </summary>
		public class FlyAnimation : BasicAnimation
		{
			public FlyAnimation(Widget root) : base(root.Animations.Find("FlyToPanel"))
			{ }

			public WaitPredicate Run(Widget target)
			{
				animation.Run("Run");
				// Target is set after Run, so the spline homes on the current target widget.
				animation.OwnerNode.AsWidget["Spline"].Components.GetOrAdd<SplineHomingComponent>().Target = target;
				return Task.WaitForAnimation(animation);
			}

			public WaitPredicate WaitForNext()
			{
				return Toolbox.WaitMarkerPass(animation, "FlyNextHere");
			}
		}
	}
}
