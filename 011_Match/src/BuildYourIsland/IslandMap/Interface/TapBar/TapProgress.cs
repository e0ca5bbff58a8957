/*
 * Plays the tap bar's progress animation at a given position as a task on the bar's root. It can
 * report through an optional TaskResult that the animation passed its completion marker. Terminate
 * stops a running progress and returns a wait on the bar's hide animation, or an already completed
 * wait when nothing is running.
 */
using System.Collections.Generic;
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.TapBar
{
    public class TapProgress : Animations.BasicAnimation
    {
        private TapBarGroup bar;
        public TapProgress(TapBarGroup bar) : base(bar.Root.Animations.Find("TapProgress"))
        {
            this.bar = bar;
        }

        public WaitPredicate Show(Vector2 position, TaskResult<bool> isCompleted = null)
        {
            var task = bar.Root.Tasks.Add(ShowTask(position, isCompleted));
            task.Advance();
            return task.WaitTask();
        }

        private IEnumerator<object> ShowTask(Vector2 position, TaskResult<bool> isCompleted = null)
        {
            bar.Root.Position = position;
            animation.Run("Run");

            var marker = animation.Markers["CompleteThreshold"];
            // The marker handler is attached only for this run and detached once the animation
            // finishes.
            marker.CustomAction += Complete;
            yield return animation;
            marker.CustomAction -= Complete;

            void Complete()
            {
                // The result is only ever set to true. If the marker is never reached it keeps
                // whatever value it had.
                if (isCompleted != null)
                {
                    isCompleted.Value = true;
                }
            }
        }

        public WaitPredicate Terminate()
        {
            if (animation.IsRunning)
            {
                animation.IsRunning = false;
                // Stopping the progress first, then playing the Hide marker of the ShowHide
                // animation, and returning a wait on it.
                return Task.WaitForAnimation(bar.Root.RunAnimation("Hide", "ShowHide"));
            }

            return TaskExtensions.CompletedPredicate;
        }
    }
}
