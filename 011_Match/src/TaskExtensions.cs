/*
 * Helpers for Lime's coroutine tasks: ready-made wait predicates, combinators that wait on several
 * predicates or tasks, and a synchronous runner. A WaitPredicate keeps its task waiting while
 * Evaluate returns true. The compound and continuation predicates forward the time passed since
 * their previous poll into the predicates they wrap, so nested timed waits advance at the outer
 * pace. RunParallel drives a TaskList from inside the calling task and stops whatever is still
 * running when it ends or is abandoned.
 */
using Lime;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Match
{
	public static class TaskExtensions
	{
		public enum WaitType
		{
			Any,
			All
		}

		/// <summary>
		/// Advances the task in a loop by advanceDelta per step until it completes, without
		/// yielding to any frame loop.
		/// </summary>
		public static void RunTaskOnThisThreadAndBlock(IEnumerator<object> enumerator, float advanceDelta = 0)
		{
			using (var task = new Task(enumerator))
			{
				while (!task.Completed)
				{
					task.Advance(advanceDelta);
				}
			}
		}

		public static WaitPredicate WaitRendering(int renderFrames = 1)
		{
			// The cycle is read at call time, not at first poll: with cycle 10 and renderFrames 1,
			// the wait ends once the renderer reaches cycle 11.
			var currentCycle = Renderer.RenderCycle;
			return Task.WaitWhile(() => currentCycle + renderFrames > Renderer.RenderCycle);
		}

		public static IEnumerator<object> WaitAll(IEnumerable<Task> tasks)
		{
			// The sequence is enumerated again on every poll.
			yield return Task.WaitWhile(() => tasks.Any(t => !t.Completed));
		}

		public static WaitPredicate WaitAll<T>(params T[] args) where T : WaitPredicate
		{
			return new CompoundWaitPredicate(WaitType.All, args);
		}

		public static WaitPredicate WaitAll(this IEnumerable<WaitPredicate> args)
		{
			return new CompoundWaitPredicate(WaitType.All, args);
		}

		public static FastWaitPredicate WaitAll(this IEnumerable<FastWaitPredicate> args) =>
			FastWaitPredicate.FromWaitPredicate(new CompoundWaitPredicate(WaitType.All, args));

		public static WaitPredicate WaitAny<T>(params T[] args) where T : WaitPredicate
		{
			return new CompoundWaitPredicate(WaitType.Any, args);
		}

		public static WaitPredicate WaitAny(IEnumerable<WaitPredicate> args)
		{
			return new CompoundWaitPredicate(WaitType.Any, args);
		}

		public static WaitPredicate WaitTask(Task task)
		{
			return Task.WaitWhile(() => !task.Completed);
		}

		public static WaitPredicate Delay(float time)
		{
			// Stops waiting at the first poll whose passed value exceeds time; a value equal to
			// time still waits.
			return Task.WaitWhile(t => t <= time);
		}

		public static WaitPredicate ContinueWith(this WaitPredicate predicate, Func<WaitPredicate> createContinuation)
		{
			return new ContinuableWaitPredicate(predicate, createContinuation);
		}

		public static IEnumerator<object> ContinueWith(this IEnumerator<object> task, Action continuation)
		{
			yield return task;
			continuation();
		}

		public static IEnumerator<object> ContinueWith(this IEnumerator<object> task, IEnumerator<object> continuation)
		{
			yield return task;
			yield return continuation;
		}

		public static IEnumerator<object> RunParallel(this IEnumerable<Task> tasks, WaitType waitType = WaitType.All)
		{
			var runningTasks = new TaskList();
			try
			{
				runningTasks.AddRange(tasks);
				var initialCount = runningTasks.Count;

				while (runningTasks.Any())
				{
					// The list is updated with the enclosing task's delta before the first yield,
					// so children step in the same frame RunParallel starts.
					runningTasks.Update(Task.Current.Delta);
					int completedTasks = runningTasks.Count(t => t.Completed);
					if (runningTasks.Count == 0)
					{
						yield break;
					}

					if (completedTasks == runningTasks.Count)
					{
						yield break;
					}

					// Any also ends when the list's size differs from its starting count.
					if (waitType == WaitType.Any && (completedTasks >= 1 || initialCount != runningTasks.Count))
					{
						yield break;
					}

					yield return null;
				}
			}
			finally
			{
				// Runs on normal exit and when the caller disposes this iterator early, so
				// children still in the list are stopped either way.
				runningTasks.Stop();
			}
		}

		public static IEnumerator<object> RunParallel(params Task[] tasks)
		{
			yield return RunParallel(tasks.AsEnumerable());
		}

		public static IEnumerator<object> RunParallel(this IEnumerable<IEnumerator<object>> tasks)
		{
			// Null enumerators are dropped before they are wrapped in tasks.
			yield return RunParallel(tasks.Where(e => e != null).Select(t => new Task(t)));
		}

		public static IEnumerator<object> RunParallel(params IEnumerator<object>[] tasks)
		{
			yield return RunParallel(tasks.AsEnumerable());
		}

		public static IEnumerator<object> RunParallelAny(params Task[] tasks)
		{
			yield return RunParallel(tasks.AsEnumerable(), WaitType.Any);
		}

		public static IEnumerator<object> RunParallelAny(IEnumerable<IEnumerator<object>> tasks)
		{
			yield return RunParallel(tasks.Select(t => new Task(t)), WaitType.Any);
		}

		public static IEnumerator<object> RunParallelAny(params IEnumerator<object>[] tasks)
		{
			yield return RunParallelAny(tasks.AsEnumerable());
		}

		public static readonly WaitPredicate CompletedPredicate = Task.WaitWhile(() => false);
		/// <summary>
		/// A single shared enumerator that yields nothing; once advanced, it stays finished.
		/// </summary>
		public static IEnumerator<object> CompletedEnumerator = CompletedTask();
		private static IEnumerator<object> CompletedTask()
		{
			yield break;
		}

		public static IEnumerator<object> WaitUntilMarker(Widget widget, string marker)
		{
			var frameId = widget.DefaultAnimation.Markers[marker].Frame;
			yield return Task.WaitWhile(() => widget.DefaultAnimation.Frame < frameId);
			// Snaps the frame back to the marker in case the animation moved past it during the
			// last step: with the marker at 30, frame 32 becomes 30.
			widget.DefaultAnimation.Frame = frameId;
		}

		public static IEnumerator<object> WaitUntilMarker(Animation animation, string marker)
		{
			var frameId = animation.Markers[marker].Frame;
			yield return Task.WaitWhile(() => animation.Frame < frameId);
			animation.Frame = frameId;
		}

		private class CompoundWaitPredicate : WaitPredicate
		{
			private WaitPredicate[] predicates;
			private WaitType waitType;
			private float previousTime;

			public CompoundWaitPredicate(WaitType waitType, params WaitPredicate[] args) : this(waitType, args.AsEnumerable())
			{
			}

			public CompoundWaitPredicate(WaitType waitType, IEnumerable<WaitPredicate> args)
			{
				this.waitType = waitType;
				// Null predicates are dropped, and the sequence is read only once, here.
				this.predicates = args.Where(p => p != null).ToArray();
			}

			public override bool Evaluate()
			{
				// Any starts true and ANDs, so it waits only while every child waits and ends when
				// one finishes. All starts false and ORs, so it waits while any child waits. Every
				// child is evaluated on every poll, and with no predicates All ends on the first
				// poll.
				bool result = waitType == WaitType.Any;
				var delta = TotalTime - previousTime;
				this.previousTime = TotalTime;
				foreach (var p in predicates)
				{
					// Forwards only the time since the previous poll, so each child's TotalTime
					// grows as if it were polled directly.
					p.TotalTime += delta;
					switch (waitType)
					{
						case WaitType.Any:
							result &= p.Evaluate();
							break;
						case WaitType.All:
							result |= p.Evaluate();
							break;
						default:
							throw new InvalidOperationException();
					}
				}

				return result;
			}
		}

		private class ContinuableWaitPredicate : WaitPredicate
		{
			private WaitPredicate predicate;
			private Func<WaitPredicate> createContinuation;
			private float previousTime;

			public ContinuableWaitPredicate(WaitPredicate predicate, Func<WaitPredicate> createContinuation)
			{
				this.predicate = predicate;
				this.createContinuation = createContinuation;
			}

			public override bool Evaluate()
			{
				var delta = TotalTime - previousTime;
				this.previousTime = TotalTime;
				predicate.TotalTime += delta;
				var result = predicate.Evaluate();
				// When the first predicate finishes, the factory runs once and its predicate is
				// checked in the same poll with the same delta; a null factory or a null result
				// ends the wait.
				if (!result)
				{
					var newPredicate = createContinuation?.Invoke();
					// Cleared so the factory is never called again; once the continuation
					// finishes, the wait stays finished.
					createContinuation = null;
					if (newPredicate != null)
					{
						newPredicate.TotalTime += delta;
						result = newPredicate.Evaluate();
						predicate = newPredicate;
					}
				}

				return result;
			}
		}

		/// <summary>
		/// Waits while its predicate answers true, the predicate being a plain function checked on every poll.
		/// </summary>
		public class FastWaitPredicate : WaitPredicate
		{
			protected Func<bool> predicate;

			public FastWaitPredicate() { }

			public FastWaitPredicate(Func<bool> predicate)
			{
				this.predicate = predicate;
			}

			public override bool Evaluate() => predicate();

			/// <summary>
			/// Unlike the shared TaskExtensions.CompletedPredicate, each read makes a new instance
			/// that ends on its first check.
			/// </summary>
			public static FastWaitPredicate CompletedPredicate => new FastWaitPredicate(() => false);

			public static FastWaitPredicate WaitWhile(Func<bool> predicate) => new FastWaitPredicate(predicate);

			public static FastWaitPredicate WaitTask(Task task) => WaitWhile(() => !task.Completed);

			/// <summary>Passes on the waited time, so a timed predicate runs as it would on its own.</summary>
			public static FastWaitPredicate FromWaitPredicate(WaitPredicate wait)
			{
				var result = new FastWaitPredicate();
				result.predicate = () => {
					wait.TotalTime = result.TotalTime;
					return wait.Evaluate();
				};
				return result;
			}

			public static FastWaitPredicate WaitUntilMarker(Animation animation, string marker)
			{
				var frameId = animation.Markers[marker].Frame;
				// Also stops waiting once the animation is no longer running, so a stopped
				// animation does not hold the task.
				return WaitWhile(() => animation.IsRunning && animation.Frame < frameId);
			}
		}
	}
}
