/*
 * Manages one badge widget: it makes the widget visible with a named animation and disposes of it
 * when the badge is hidden. Subclasses decide when to show or hide and how much time remains. This
 * base class handles visibility, the first-shown flag in saved progress and the hide sequence.
 * Hiding either plays the "Hide" marker, shrinks the widget vertically and then disposes of it, or
 * disposes of it at once. OnHide fires when hiding starts and Hidden fires when it ends.
 */
namespace Match
{
	using System;
	using System.Collections.Generic;
	using Lime;

	public abstract class Badge : IBadgeManagerNode
	{
		/// <summary>
		/// Tag for the hide task, so HideImmediately can stop a hide sequence that is still
		/// running.
		/// </summary>
		static readonly object hideTaskTag = new object();

		protected Action onClick;

		protected string showAni = "Show";
		protected string shownAni = "Shown";

		public Widget Root;

		public bool InitOnce = true;

		bool shown;

		public abstract bool ShouldShow();

		public abstract bool ShouldHide();

		public abstract void Update(float delta);

		protected abstract void InitInternal();

		public abstract TimeSpan GetTimeLeft();

		public bool Shown
		{
			get => shown;
			set
			{
				shown = value;
				// Only the first switch to shown writes to saved progress, and that write queues a
				// save for the next frame.
				if (BadgeProgress is var progress && progress != null && !progress.Shown && shown)
				{
					BadgeProgress.Shown = true;
					The.ApplicationData.SaveOnNextFrame();
				}
			}
		}

		public bool IsHiding { get; private set; }

		public event Action OnHide;
		public event Action Hidden;

		public Badge[] GetBadges()
		{
			// A single badge acts as a node holding only itself, so badges and groups can be
			// nested alike.
			return new Badge[] { this };
		}

		public virtual bool ForceShowImmediately { get; set; }

		protected virtual BadgeProgress BadgeProgress => null;

		public virtual void Init()
		{
			InitInternal();
		}

		public virtual void Show()
		{
			Root.Visible = true;
			Shown = true;
			Root.TryRunAnimation(showAni);
		}

		public virtual void ShowImmediately()
		{
			Root.Visible = true;
			Shown = true;
			Root.TryRunAnimation(shownAni);
		}

		public virtual void Hide()
		{
			Shown = false;
			if (Root != null)
			{
				if (!TryRunHideAnimation(Root.DefaultAnimation, "Hide"))
				{
					HideImmediately();
				}
			}
			else
			{
				InvokeOnHide();
				FinishHide();
			}
		}

		protected bool TryRunHideAnimation(Animation animation, string marker = "Hide")
		{
			if (animation.TryRun(marker))
			{
				// Advance(0f) runs the task's first step at once, so IsHiding and OnHide are set
				// before this method returns true.
				Root.Tasks.Add(ContinueHideAnimation(animation), hideTaskTag).Advance(0f);
				return true;
			}
			return false;
		}

		IEnumerator<object> ContinueHideAnimation(Animation animation)
		{
			IsHiding = true;
			InvokeOnHide();

			// Stays true if the task is stopped before the shrink ends; FinishHide is then left to
			// the caller that stopped it, as HideImmediately does.
			var wasDisposed = true;
			try
			{
				yield return animation;
				yield return SizeReductionTask();
				wasDisposed = false;
			}
			finally
			{
				IsHiding = false;
				if (!wasDisposed)
				{
					FinishHide();
				}
			}
		}

		protected virtual IEnumerator<object> SizeReductionTask()
		{
			const float sizeReductionDuration = 0.3f;
			foreach (var value in Task.LinearMotion(sizeReductionDuration, Root.Scale.Y, 0f))
			{
				Root.Scale = new Vector2(Root.Scale.X, value);
				yield return null;
			}
		}

		public void HideImmediately()
		{
			if (Root == null)
			{
				return;
			}

			Root.Tasks.StopByTag(hideTaskTag);
			Shown = false;
			InvokeOnHide();
			FinishHide();
		}

		protected void InvokeOnHide()
		{
			OnHide?.Invoke();
			// Clearing the subscribers means each OnHide handler fires at most once.
			OnHide = null;
		}

		private void FinishHide()
		{
			if (Root != null)
			{
				Root.Visible = false;
				Root.UnlinkAndDispose();
				Root = null;
			}
			Hidden?.Invoke();
		}

		public override bool Equals(object obj)
		{
			// Equality depends only on the runtime type: any two badges of the same class compare
			// equal.
			return obj is not null && GetType() == obj.GetType();
		}

		public override string ToString()
		{
			return $"{GetType()}";
		}

		public bool WasBadgeShownInCurrentProgress()
		{
			return BadgeProgress is null || BadgeProgress.Shown;
		}
	}
}
