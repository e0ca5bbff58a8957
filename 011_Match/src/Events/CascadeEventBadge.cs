/*
 * Shows the map badge for a cascade event, with a countdown to the end of its unlock range and a
 * progress bar of collected items. The constructor may force the badge hidden, and forceHide then
 * overrides the base ShouldShow and ShouldHide checks until ForceShow clears it. InitInternal
 * loads the badge scene and hooks OnUpdated, so the root's height keeps following the scaled
 * content while it animates. Expand and Shrink are coroutines for the fly-to-center and
 * return-to-badge animations, and the ReturnToBadgeStop marker asks the map's BadgeManager to
 * remove stub badges.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.AnimationAcceleration;
using Match.ScreensAndDialogs.Map;

namespace Match.Events
{
	public class CascadeEventBadge : EventBadge<CascadeEvent>
	{
		public CascadeEventProgressBar ProgressBar;

		private Widget timerText;
		private Widget content;
		private float sizeDelta;
		protected bool forceHide;
		protected IMapInternals mapInternals;

		public CascadeEventBadge(CascadeEvent cascadeEvent, IMapInternals mapInternals) : base(cascadeEvent)
		{
			InitOnce = false;
			this.mapInternals = mapInternals;
			// The force-hide checks only run while the badge has never been shown. The early
			// return means that a GlobalMap for which ShouldGoToSydney is true skips the Map
			// tutorial check.
			if (BadgeProgress == null || !BadgeProgress.Shown)
			{
				var globalMap = mapInternals as GlobalMap;
				if (globalMap != null && globalMap.ShouldGoToSydney())
				{
					ForceHide();
					return;
				}

				var map = mapInternals as Map;
				if (map != null && @event.ShouldShowMapTutorial(map.City))
				{
					ForceHide();
				}
			}
		}

		public void ResetAnimation(bool animate)
		{
			if (animate)
			{
				// With animation on, the badge only blends back to "Def" while the current frame
				// is still before the ReturnToBadge marker. At or past that marker, it is left
				// where it is.
				var returnFrame = Root.DefaultAnimation.Markers["ReturnToBadge"].Frame;
				if (Root.DefaultAnimation.Frame < returnFrame)
					Root.RunBlendedAnimation("Def", 0.2f);
			}
			else
				Root.RunAnimation("Def");
		}

		protected override void InitInternal()
		{
			Root = Node.Load<Widget>("Shell/Events/CascadeEvents/" + @event.Progress.Name + "/Badge");
			Root.MinMaxSize = Root.Size;
			Root.Visible = false;
			timerText = Root["Timer"];
			content = Root["BtnEventGroup"];
			Root["StickerGreenGroup"].RunAnimation("Def");
			
			// The animation name is the enum name of CollectedMarble, run on the "MarbleType"
			// animation, so the scene needs one marker per marble kind.
			Root.RunAnimation(@event.Progress.CollectedMarble.ToString(), "MarbleType");
			
			ProgressBar = new CascadeEventProgressBar(Root["ProgressBar"], @event, @event.CurrentCollectedItems, true);
			// This is the fixed gap between the content's scaled height and the root height. For
			// example, content 120 tall at scale 1 with a root 100 tall gives 20. If the content
			// later scales to 1.5, OnUpdated sizes the root to 180 - 20 = 160.
			sizeDelta = content.Size.Y * content.Scale.Y - Root.Size.Y;
			content.Updated += OnUpdated;
			
			var marker = Root.DefaultAnimation.Markers["ReturnToBadgeStop"];
			marker.CustomAction += new Action(mapInternals.BadgeManager.RemoveStubBadges);
		}

		protected override BadgeProgress BadgeProgress => @event.Progress?.BadgeProgress;

		protected override void OnClick()
		{
			var dialog = new CascadeEventDialog(@event);
			dialog.OnAfterShow += () => { @event.ApplyScoresSilently(mapInternals); };
		}

		public override void Hide()
		{
			// A badge that is not visible on screen skips the animated hide entirely.
			if (!Root.GloballyVisible)
			{
				HideImmediately();
				return;
			}
			// When a dialog other than a map is on top, the two audio nodes are unlinked from the
			// content before base.Hide runs, so the hide goes ahead without them.
			if (!(Dialog.Top is Map) && !(Dialog.Top is GlobalMap))
			{
				var content = Root.TryFind<Widget>("BtnEventGroup");
				if (content != null)
				{
					content.Find<Audio>("TradeDown").Unlink();
					content.Find<Audio>("GoalMenuOut").Unlink();
				}
			}

			base.Hide();
		}

		public override void Show()
		{
			// The first-ever show uses the ShowFirstTime animation. Later shows only toggle
			// visibility.
			if (!BadgeProgress.Shown)
			{
				showAni = "ShowFirstTime";
				Root.TryRunAnimation(showAni, null, 0);
			}

			Root.Visible = true;
			Shown = true;
		}

		public override void ShowImmediately()
		{
			Shown = true;
			Root.Visible = true;
		}

		public override bool ShouldShow() => !forceHide
											 && @event.Progress != null
											 && @event.Progress.IsValid()
											 && base.ShouldShow();

		public override bool ShouldHide() => forceHide || base.ShouldHide();

		public void ForceShow()
		{
			forceHide = false;
		}
		
		public void ForceHide()
		{
			forceHide = true;
		}

		public override TimeSpan GetTimeLeft()
		{
			// The time left is the end of the unlock range minus the server time, or zero when
			// there is no progress.
			return @event.Progress == null ? TimeSpan.Zero : @event.Progress.UnlockRange.End - TimeServer.GetTime();
		}
		
		public override void Update(float delta)
		{
			timerText.Text = Toolbox.GetFormattedTime(GetTimeLeft(), true, false);
		}

		private void OnUpdated(float delta)
		{
			var newSize = content.Size.Y * content.Scale.Y - sizeDelta;
			Root.MinSize = Root.MaxSize = Root.Size = new Vector2(Root.Size.X, newSize);
		}
		
		public IEnumerator<object> Expand()
		{
			yield return Root.RunAnimation("FlyToCenter");
		}

		public IEnumerator<object> Shrink(bool accelerated)
		{
			// If the caller asks for acceleration, the accelerator is switched on before the
			// animation runs, and it is switched off again once the animation finishes.
			var accelerator = new AnimationAccelerator(2.5f, 1f);
			if (accelerated)
				accelerator.Accelerate();
			
			yield return accelerator.RunAnimation(Root, "ReturnToBadge");
			accelerator.Decelerate();
		}

		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			// Two badges are equal only when base equality holds and both events' Config values
			// compare equal with ==.
			return obj is CascadeEventBadge badge
			       && base.Equals(badge)
			       && @event.Config == badge.@event.Config;
		}
	}
}
