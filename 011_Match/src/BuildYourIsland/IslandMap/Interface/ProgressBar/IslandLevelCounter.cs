/*
 * Animates the island level shown in the progress bar's level group, as a wait predicate.
 * IncreaseLevel checks the new level, then schedules a task on the progress bar root. That task
 * stores the level at once and either sets the counter text directly or plays the level-up
 * animation. When animated, the text changes at a marker partway through, not at the start or end.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland.Animations;
using TravelMatch.Types.Components;

namespace Match.BuildYourIsland.IslandMap.Interface.ProgressBar
{
	public class IslandLevelCounter: BasicAnimation
	{
		private readonly ProgressBarGroup progressBar;
		private readonly CounterComponent counter;

		public IslandLevelCounter(ProgressBarGroup progressBar)
			: base(progressBar.Root["LevelGroup"].Animations.Find("LevelIncrease"))
		{
			this.progressBar = progressBar;
			counter = progressBar.Root["LevelGroup"].Components.Get<CounterComponent>();
		}

		public WaitPredicate IncreaseLevel(int newLevel, bool instant = false)
		{
			// The level may only grow. With CurrentLevel 3, IncreaseLevel(3) or IncreaseLevel(2)
			// throws.
			if (newLevel <= progressBar.CurrentLevel)
			{
				throw new ArgumentOutOfRangeException($"Can't increase {progressBar.CurrentLevel} to less or equal value {newLevel}");
			}
			var task = progressBar.Root.Tasks.Add(IncreaseLevelTask(newLevel, instant));
			// Advancing by zero runs the task's first step now, so CurrentLevel is updated before
			// this method returns. A following call already compares against the new level.
			task.Advance(0);
			return task.WaitTask();
		}

		private IEnumerator<object> IncreaseLevelTask(int newLevel, bool instant)
		{
			progressBar.CurrentLevel = newLevel;
			string levelText = progressBar.CurrentLevel.Localize("N0");
			if (instant)
			{
				counter.SetCustomText(levelText);
				yield break;
			}
			var marker = animation.Markers["ChangeLevelHere"];
			// The handler removes itself when the marker fires, so the text is set once per run.
			marker.CustomAction += ChangeCounterText;
			animation.Run("Run");
			yield return animation;

			void ChangeCounterText()
			{
				marker.CustomAction -= ChangeCounterText;
				counter.SetCustomText(levelText);
			}
		}
	}
}
