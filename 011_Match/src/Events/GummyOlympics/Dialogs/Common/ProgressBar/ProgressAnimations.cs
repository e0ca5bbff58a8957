/*
 * Drives a progress bar that counts toward a goal. ProgressBar holds the current and goal counts
 * and rewrites its "current/goal" text whenever either one changes. ProgressAnimation turns a
 * count into a fraction of the goal and moves the bar's "Progress" animation between its Min and
 * Max markers. The move takes time in proportion to the distance, while a score updater animates
 * the text alongside it. ProgressFXAnimation plays a separate effect and reports when its
 * "AddProgressHere" marker is passed. The goal must be set before advancing, because every
 * fraction divides by it.
 */
using System;
using System.Collections.Generic;
using Match.BuildYourIsland.Animations;
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.Common.ProgressBar
{
	public class ProgressFXAnimation : BasicAnimation
	{
		public ProgressFXAnimation(Widget root) : base(root.Animations.Find("ProgressbarFX")) { }

		public WaitPredicate Play()
		{
			animation.Run("Start");
			// The returned predicate finishes at the marker, not at the end of the effect.
			return Toolbox.WaitMarkerPass(animation, "AddProgressHere");
		}
	}

	public class ProgressAnimation : BasicAnimation
	{
		private readonly ProgressBar progressBar;
		private readonly float fullProgressAnimationDuration;
		private readonly ScoreUpdater scoreUpdater;

		public ProgressAnimation(ProgressBar progressBar) :
			base(progressBar.Root.Animations.Find("Progress"))
		{
			this.progressBar = progressBar;
			// This is the time the bar takes to sweep from empty to full. A partial move takes a
			// proportional share of it.
			this.fullProgressAnimationDuration = (float)(animation.Markers["Max"].Time - animation.Markers["Min"].Time);
			this.scoreUpdater = new ScoreUpdater(
				progressBar.GoalText as Widget,
				0,
				value => progressBar.ResetGoalText(value)
			);
		}

		/// <summary>
		/// Advances progress of the progress bar.
		/// Progress cannot be bigger than goal.
		/// </summary>
		/// <exception cref="ArgumentException"><c>value &gt; progressBar.GoalAmount</c></exception>
		public WaitPredicate AdvanceProgressTo(int value, bool instant = false)
		{
			if (value > progressBar.GoalAmount)
			{
				throw new ArgumentException($"Value {value} can't be bigger than goal {progressBar.GoalAmount}");
			}
			var from = progressBar.CurrentValue;
			// Storing the target first makes the setter rewrite the text with the final count
			// right away.
			progressBar.CurrentValue = value;

			// For example, with a goal of 10, moving from 4 to 7 gives fractions 0.4 and 0.7, so
			// the move lasts 0.3 of the full sweep.
			var to = (float) value / progressBar.GoalAmount;
			var fromFraction = (float) from / progressBar.GoalAmount;
			var duration = CalculateDuration(fromFraction, to);
			// When the move is instant or covers no distance, the bar and the text jump to the
			// target and an already-completed predicate is returned.
			if (instant || duration == 0f)
			{
				SetProgressBar(to);
				scoreUpdater.Set(value, true);
				return TaskExtensions.CompletedPredicate;
			}
			var moveTask = progressBar.Root.Tasks.Add(
				MoveProgressTask(fromFraction, to, duration)
			);
			// This runs the task's first step at once, so the bar is set to its start fraction
			// without waiting for the next update.
			moveTask.Advance(0f);
			scoreUpdater.Set(value, false, duration: duration);
			// The predicate completes only when both the bar move and the score counting have
			// finished.
			return TaskExtensions.WaitAll(
				moveTask.WaitTask(),
				WaitScoreUpdater()
			);
		}

		private float CalculateDuration(float from, float to)
		{
			return Math.Abs(fullProgressAnimationDuration * (to - from));
		}
		
		// from and to must be in [0, 1].
		private IEnumerator<object> MoveProgressTask(float from, float to, float duration)
		{
			if (from < 0f || from > 1f)
			{
				throw new ArgumentException($"Invalid argument '{nameof(from)}' {from}");
			}
			if (to < 0f || to > 1f)
			{
				throw new ArgumentException($"Invalid argument '{nameof(to)}' {to}");
			}
			if (duration < 0)
			{
				throw new ArgumentException($"Invalid argument '{nameof(duration)}' {duration}");
			}
			// The elapsed fraction grows with each frame's delta. For example, with a duration of
			// 0.5, after 0.2 seconds the bar is 0.4 of the way from its start to its end.
			for (var timeLeft = duration; timeLeft > 0; timeLeft -= Task.Current.Delta)
			{
				var fraction = (duration - timeLeft) / duration;
				SetProgressBar(from + (to - from) * fraction);
				yield return null;
			}
			// The bar is set exactly to the end fraction even if the last frame overshot, and also
			// when the duration is zero and the loop never ran.
			SetProgressBar(to);
		}

		private void SetProgressBar(float fraction) => Toolbox.SetProgressBar(animation, "Min", "Max", fraction);

		private WaitPredicate WaitScoreUpdater()
		{
			return Task.WaitWhile(() => scoreUpdater.Playing);
		}
	}

	public class ProgressBar
	{
		private int currentValue;
		private int goalAmount;

		public ProgressAnimation ProgressAnimation { get; }
		public Widget Root { get; }
		public IText GoalText { get; }
		public int CurrentValue
		{
			get => currentValue;
			set {
				// Unchanged values skip the text rewrite.
				if (currentValue != value)
				{
					currentValue = value;
					ResetGoalText();
				}
			}
		}
		public int GoalAmount
		{
			get => goalAmount;
			private set {
				if (goalAmount != value)
				{
					goalAmount = value;
					ResetGoalText();
				}
			}
		}

		public ProgressBar(Widget root)
		{
			Root = root;
			GoalText = root["GoalText"] as IText;

			ProgressAnimation = new ProgressAnimation(this);
		}

		public void SetGoalAmount(int amount)
		{
			GoalAmount = amount;
		}

		public void Reset(int goal)
		{
			SetGoalAmount(goal);
			// The goal is applied first, so the instant reset to zero divides by the new goal.
			ProgressAnimation.AdvanceProgressTo(0, instant: true);
		}

		public void ResetGoalText(int? value = null)
		{
			// The text is a localization pattern with two slots. A passed value takes the place of
			// the stored count, which lets the score updater show in-between counts.
			GoalText.Text = $"[]{{0}}/{{1}}";
			GoalText.SetLocalizeArguments(
				(value ?? currentValue).ToString(),
				goalAmount.ToString()
			);
		}
	}
}
