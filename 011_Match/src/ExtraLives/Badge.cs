using System;
using System.Collections.Generic;
using Lime;

namespace Match.ExtraLives
{
	public class Badge : EventBadge<ExtraLives>
	{
		private Widget timerText;

		private bool showRequested;
		private Vector2 initialScale;

		/// <summary>
		/// InitOnce is false so the badge can be initialised again. The badge starts requested only
		/// when the effect is already running with no pending first-apply animation.
		/// </summary>
		public Badge(ExtraLives @event) : base(@event)
		{
			InitOnce = false;
			showRequested = @event.IsLifeEffectActive() && !@event.HasFirstApplyRequest();
		}

		public override void Show()
		{
			Root.Visible = true;
			Shown = true;
			// While a first-apply request is pending, the badge stays collapsed for FirstShowTask
			// to reveal, so the normal show animation is skipped.
			if (!@event.HasFirstApplyRequest())
			{
				Root.RunAnimation(shownAni);
			}
		}

		public override void ShowImmediately()
		{
			Root.Visible = true;
			Shown = true;
			if (!@event.HasFirstApplyRequest())
			{
				Root.RunAnimation(shownAni);
			}
		}

		/// <summary>
		/// Grows the badge vertically from 0 to the scale saved in InitInternal over 0.3 s, with
		/// the default animation paused meanwhile.
		/// </summary>
		private IEnumerator<object> FirstShowTask()
		{
			Root.RunAnimation("ShowFirstTime");
			Root.DefaultAnimation.IsRunning = false;

			foreach (float i in Task.SinMotion(0.3f, 0f, initialScale.Y))
			{
				Root.Scale = new Vector2(initialScale.X, i);
				yield return null;
			}

			Root.DefaultAnimation.IsRunning = true;
			yield return Root.DefaultAnimation;
		}

		public IEnumerator<object> RequestShowTask()
		{
			// The flag feeds ShouldShow; the task then waits until the manager has actually shown
			// the badge.
			showRequested = true;
			yield return Task.WaitWhile(() => !Shown);
			yield return FirstShowTask();
		}

		/// <summary>
		/// If the badge is hidden will show it as soon as it's asks for and. Otherwise will persist until badge is hidden. Intended to use along with BadgeManager.AddBadgeWithPriority or second arg to BadgeManager.ScrollTo.
		/// </summary>
		public void RequestShowImmediately()
		{
			showRequested = true;
		}

		public void PrepareToProlongation(TimeSpan bonusTime)
		{
			Root["EventLabels"].Find<SimpleText>("Addition").Text = "+" + Toolbox.GetFormattedTime(bonusTime, true, true, true);
		}

		public IEnumerator<object> ShowProlongationAnimationTask(Action onTimerSwitch)
		{
			// The marker callback lets the caller swap the timer value at the right frame of the
			// "Prolonging" animation.
			Root.DefaultAnimation.Markers["TimerSwitch"].CustomAction = () => onTimerSwitch?.Invoke();
			yield return Root.RunAnimation("Prolonging");
		}

		protected override void InitInternal()
		{
			Root = (Widget)Node.Load(@event.GetFolderPath() + "/EventBadge");
			timerText = Root["Timer"];
			Root.RunAnimation(@event.LivesAmount.ToString(), "LivesCount");

			// A pending first apply collapses the badge to zero height so FirstShowTask can grow
			// it.
			if (@event.HasFirstApplyRequest())
			{
				initialScale = Root.Scale;
				Root.Scale = new Vector2(initialScale.X, 0);
			}
		}

		protected override void OnClick()
		{
			new PromoDialog(@event);
		}

		public override bool ShouldHide()
		{
			return Shown && !@event.IsActive();
		}

		public override bool ShouldShow()
		{
			return !Shown && @event.IsActive() && showRequested;
		}

		public override void Update(float delta)
		{
			// A show request is consumed on the first update after the badge appears.
			showRequested = false;

			var timeLeft = GetTimeLeft();

			timerText.Text = Toolbox.GetFormattedTime(timeLeft);
		}

		public override TimeSpan GetTimeLeft()
		{
			// Uses the displayed range rather than the live one, so the timer keeps showing the
			// old end until the prolongation animation has been satisfied.
			return @event.BadgeDisplayedUnlockRange.TimeRemaining(TimeServer.GetTime());
		}

		public override bool Equals(object obj)
		{
			// Add check will replace already existent badge if it's equal, but don't create new one
			// In our case this means timer will not be interupted
			return base.Equals(obj) && ((Badge)obj).@event.LivesAmount == @event.LivesAmount;
		}
	}
}
