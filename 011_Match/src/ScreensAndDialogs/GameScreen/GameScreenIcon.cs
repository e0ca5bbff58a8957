/*
 * Base for game-screen icons. Initialize binds the icon to a cloned widget and wires its
 * GoalsGroup click to the optional callback, gated by canClickIcons. It then hands off to the
 * subclass's InitializeInternal. Layout and text animations follow the vertical flag passed in by
 * the group. Collection feedback plays the FX splash and the Goals gather animation only when each
 * is not already running.
 */
using System;
using System.Linq;
using Lime;

namespace Match.ScreensAndDialogs.GameScreen
{
	public abstract class GameScreenIcon
	{
		private Action onClick;

		public Widget Root { get; protected set; }

		public GameScreenIcon(Action onClick = null)
		{
			this.onClick = onClick;
		}

		public void Initialize(GameScreenPayload levelPayload, Widget root, Func<bool> canClickIcons)
		{
			Root = root;
			root["GoalsGroup"].Clicked = () =>
			{
				// canClickIcons is evaluated at click time, so the gate reflects the screen's
				// state at that moment rather than at setup.
				if(canClickIcons())
					onClick.SafeInvoke();
			};

			InitializeInternal(levelPayload, root);
		}

		protected abstract void InitializeInternal(GameScreenPayload levelPayload, Widget root);
		
		public virtual void OnOrientationChanged(bool isVertical)
		{
			SetTextProperties(isVertical);
			Root.RunAnimation(isVertical ? "Vertical" : "Horizontal", "Position");
		}

		protected virtual void SetTextProperties(bool isVertical)
		{
			Root.RunAnimation(isVertical ? "DefVertical" : "DefHorizontal", "TextProperties");
		}

		public void ShowCollectedAnimation()
		{
			ShowSplashAnimation();

			var gatherAni =
				 Root["Goals"].Animations
				 .FirstOrDefault(a => a.Id == "GatherAni");

			// The guard keeps repeated collections from restarting a gather animation that is
			// still playing.
			if(!gatherAni.IsRunning)
				gatherAni.Run("GatherStart");
		}

		protected virtual void ShowSplashAnimation()
		{
			var splash = Root["FX"];
			if(!splash.DefaultAnimation.IsRunning)
				splash.RunAnimation("Start");
		}

		public virtual Widget GetFlyingItemTarget() => Root["Goals"];

		public abstract void Update(int count);

		public abstract bool ShouldBeShown(GameScreenPayload levelPayload);
	}
}
