/*
 * Animates the island progress bar between the Min and Max markers of its Progress animation,
 * while a ScoreUpdater counts the goal text to the new value. AdvanceProgressTo records the new
 * value on the ProgressBarGroup at once. It then either sets the bar and score immediately or
 * starts a per-frame task whose length scales with how far the bar moves. The returned predicate
 * completes when both the bar task and the score counting are done.
 */
using System;
using System.Collections.Generic;
using Match.BuildYourIsland.Animations;
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.ProgressBar
{
	public class ProgressAnimation : BasicAnimation
	{
		private ProgressBarGroup progressBar;
		private ScoreUpdater scoreUpdater;
		private readonly float fullProgressAnimationDuration;

		public ProgressAnimation(ProgressBarGroup progressBar) : base(progressBar.Root.Animations.Find("Progress"))
		{
			this.progressBar = progressBar;
			// Time from Min to Max, so a full 0-to-1 fill takes this long and partial moves take a
			// proportional share.
			fullProgressAnimationDuration = (float)(animation.Markers["Max"].Time - animation.Markers["Min"].Time);
			scoreUpdater = new ScoreUpdater(progressBar.goalText, 0, (int v) => progressBar.ResetGoalText(v));
		}

		public WaitPredicate AdvanceProgressTo(int value, bool instant = false)
		{
			// Values above the goal are rejected before any state changes.
			if (value > progressBar.GoalAmount) throw new ArgumentException($"Value {value} can't be bigger than goal {progressBar.GoalAmount}");

			int prevAmount = progressBar.CurrentValue;
			// Stored before animating, so CurrentValue already holds the target while the bar is
			// still moving.
			progressBar.CurrentValue = value;

			float toFraction = (float)value / progressBar.GoalAmount;
			float fromFraction = (float)prevAmount / progressBar.GoalAmount;
			// Example: goal 200, moving from 50 to 150 with a 2 s full duration, gives fractions
			// 0.25 to 0.75 and a duration of 1 s; moving back down gives the same positive
			// duration.
			float duration = CalculateDuration(fromFraction, toFraction);

			// An unchanged value gives zero duration and takes this branch, so MoveProgressTask
			// never divides by zero.
			if (instant || duration == 0.0f)
			{
				SetProgressBar(toFraction);
				scoreUpdater.Set(value, true, -1);
				return TaskExtensions.CompletedPredicate;
			}

			Task t = progressBar.Root.Tasks.Add(MoveProgressTask(fromFraction, toFraction, duration));
			t.Advance();
			scoreUpdater.Set(value, false, duration);
			return TaskExtensions.WaitAll(t.WaitTask(), WaitScoreUpdater());
		}

		private float CalculateDuration(float from, float to)
		{
			return (fullProgressAnimationDuration * (to - from)).Abs();
		}

		private IEnumerator<object> MoveProgressTask(float from, float to, float duration)
		{
			if (from < 0 || from > 1) throw new ArgumentException($"Invalid argument '{nameof(from)}' {from}");
			if (to < 0 || to > 1) throw new ArgumentException($"Invalid argument '{nameof(to)}' {to}");
			if (duration < 0) throw new ArgumentException($"Invalid argument '{nameof(duration)}' {duration}");
			var progressFillSound = progressBar.ProgressFillSoundAni;
			progressFillSound.Enable(false);
			// Counts down by each frame's delta; with duration 1 s and 0.25 s left, the bar sits
			// 0.75 of the way from from to to.
			for (float timeLeft = duration; timeLeft > 0; timeLeft -= Task.Current.Delta)
			{
				float currentProgress = (duration - timeLeft) / duration;
				SetProgressBar(from + (to - from) * currentProgress);
				yield return null;
			}
			// The loop exits before the last frame's remainder is applied, so this final call
			// lands exactly on to.
			SetProgressBar(to);
			progressFillSound.Disable(false);
		}

		private void SetProgressBar(float fraction)
		{
			animation.SetProgressBar("Min", "Max", fraction);
		}

		private Lime.WaitPredicate WaitScoreUpdater()
		{
			return Lime.Task.WaitWhile(() => scoreUpdater.Playing);
		}
	}
}
