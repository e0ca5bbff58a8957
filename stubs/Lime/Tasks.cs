// Stand-in for the engine's task system (namespace Lime): a task steps through an IEnumerator<object>, one step per
// update. A step may yield null (next update), a number (that many seconds), a WaitPredicate (while it holds), an
// Animation (while it runs), a Task (until it completes) or another IEnumerator<object> (run inside, at once).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Lime
{
	/// <summary>
	/// Waits while Evaluate answers true; the task adds each update's time to TotalTime first.
	/// </summary>
	public class WaitPredicate
	{
		internal Func<float, bool> Predicate;

		// Time waited so far, in seconds; the predicate is given it.
		public float TotalTime { get; set; }

		public virtual bool Evaluate() => Predicate(TotalTime);
	}

	// Where a task leaves its answer.
	public class TaskResult<T>
	{
		public T Value { get; set; }
	}

	public partial class Task : IDisposable
	{
		readonly Stack<IEnumerator<object>> stack = new Stack<IEnumerator<object>>();
		object waitFor;
		float waitTime;

		public Task(IEnumerator<object> steps, object tag = null)
		{
			stack.Push(steps);
			Tag = tag;
		}

		public object Tag { get; set; }

		public static Task Current { get; private set; }
		public float Delta { get; private set; }
		public bool Completed { get; private set; }

		public static WaitPredicate WaitWhile(Func<bool> predicate) => WaitWhile(t => predicate());

		public static WaitPredicate WaitWhile(Func<float, bool> predicate) => new WaitPredicate { Predicate = predicate };

		public static WaitPredicate WaitDelay(float seconds) => WaitWhile(t => t < seconds);

		public static WaitPredicate WaitForAnimation(IAnimation animation) => WaitWhile(() => ((Animation)animation).IsRunning);

		// The next update.
		public static WaitPredicate WaitForInput() => WaitWhile(() => false);

		// Runs the action on a worker thread and waits for it; its throw comes through.
		public static IEnumerator<object> ExecuteAsync(Action action)
		{
			var work = System.Threading.Tasks.Task.Run(action);
			while (!work.IsCompleted) {
				yield return null;
			}
			work.GetAwaiter().GetResult();
		}

		public static IEnumerator<object> Delay(float seconds, Action action)
		{
			yield return seconds;
			action();
		}

		// Calls the body every update while it answers true.
		public static IEnumerator<object> Repeat(Func<bool> body)
		{
			while (body()) {
				yield return null;
			}
		}

		public static Task Sequence(params IEnumerator<object>[] steps) => new Task(steps.Cast<object>().GetEnumerator());

		// From one value to the other over the duration, along a quarter sine; the last value is the target.
		public static IEnumerable<float> SinMotion(float duration, float from, float to) =>
			Motion(duration, t => from + (to - from) * (float)Math.Sin(t * Math.PI / 2), to);

		public static IEnumerable<float> LinearMotion(float duration, float from, float to) =>
			Motion(duration, t => from + (to - from) * t, to);

		static IEnumerable<float> Motion(float duration, Func<float, float> at, float to)
		{
			for (float t = 0; t < duration; t += Current.Delta) {
				yield return at(t / duration);
			}
			yield return to;
		}

		public WaitPredicate WaitTask() => WaitWhile(() => !Completed);

		public void Advance(float delta = 0)
		{
			if (Completed) {
				return;
			}
			var saved = Current;
			Current = this;
			Delta = delta;
			try {
				if (waitTime > 0 && (waitTime -= delta) > 0) {
					return;
				}
				if (waitFor is WaitPredicate w) {
					w.TotalTime += delta;
					if (w.Evaluate()) {
						return;
					}
				} else if (waitFor is Animation a && a.IsRunning || waitFor is Task t && !t.Completed) {
					return;
				}
				waitFor = null;
				while (stack.Count > 0) {
					var top = stack.Peek();
					var moved = top.MoveNext();
					// A step may complete its own task: nothing of it is left to run.
					if (Completed) {
						return;
					}
					if (!moved) {
						stack.Pop().Dispose();
						continue;
					}
					switch (top.Current) {
						case IEnumerator<object> inner:
							stack.Push(inner);
							continue;
						case int i:
							waitTime = i;
							break;
						case float f:
							waitTime = f;
							break;
						case double d:
							waitTime = (float)d;
							break;
						case var other:
							waitFor = other;
							break;
					}
					return;
				}
				Dispose();
			} finally {
				Current = saved;
			}
		}

		// Stops the task, running its finally blocks.
		public void Dispose()
		{
			if (!Completed) {
				Completed = true;
				while (stack.Count > 0) {
					stack.Pop().Dispose();
				}
			}
		}
	}

	public class TaskList : IEnumerable<Task>
	{
		readonly List<Task> tasks = new List<Task>();

		public int Count => tasks.Count;

		public Task Add(Task task)
		{
			tasks.Add(task);
			return task;
		}

		public Task Add(IEnumerator<object> steps, object tag = null) => Add(new Task(steps, tag));

		public Task AddTask(IEnumerator<object> steps) => Add(steps);

		public void AddRange(IEnumerable<Task> range) => tasks.AddRange(range);

		public Task Add(Func<IEnumerator<object>> steps, object tag = null) => Add(steps(), tag);

		// Calls the action every update.
		public Task AddLoop(Action action) => Add(Task.Repeat(() => {
			action();
			return true;
		}));

		public Task AddSequence(params IEnumerator<object>[] steps) => Add(Task.Sequence(steps));

		public bool AnyTagged(object tag) => tasks.Any(t => !t.Completed && Equals(t.Tag, tag));

		public void StopByTag(object tag) => Stop(t => Equals(t.Tag, tag));

		public void Remove(Task task) => Stop(t => t == task);

		public void Clear() => Stop();

		public void Stop(Func<Task, bool> which = null)
		{
			foreach (var t in tasks.Where(which ?? (t => true)).ToList()) {
				t.Dispose();
				tasks.Remove(t);
			}
		}

		public void Update(float delta)
		{
			foreach (var t in tasks.ToList()) {
				t.Advance(delta);
			}
			tasks.RemoveAll(t => t.Completed);
		}

		public IEnumerator<Task> GetEnumerator() => tasks.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
