// Stand-in for the engine's task system (namespace Lime): a task steps through an IEnumerator<object>, one step per
// update. A step may yield null (next update), a WaitPredicate (while it holds) or an Animation (while it runs).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lime
{
	public class WaitPredicate
	{
		internal Func<float, bool> Predicate;

		// Time waited so far, in seconds; the predicate is given it.
		public float TotalTime { get; internal set; }
	}

	public class Task : IDisposable
	{
		readonly IEnumerator<object> steps;
		object waitFor;

		internal Task(IEnumerator<object> steps, object tag)
		{
			this.steps = steps;
			Tag = tag;
		}

		internal object Tag { get; }

		public static Task Current { get; private set; }
		public float Delta { get; private set; }
		public bool Completed { get; private set; }

		public static WaitPredicate WaitWhile(Func<bool> predicate) => WaitWhile(t => predicate());

		public static WaitPredicate WaitWhile(Func<float, bool> predicate) => new WaitPredicate { Predicate = predicate };

		public void Advance(float delta)
		{
			if (Completed) {
				return;
			}
			var saved = Current;
			Current = this;
			Delta = delta;
			try {
				if (waitFor is WaitPredicate w) {
					w.TotalTime += delta;
					if (w.Predicate(w.TotalTime)) {
						return;
					}
				} else if (waitFor is Animation a && a.IsRunning) {
					return;
				}
				if (steps.MoveNext()) {
					waitFor = steps.Current;
				} else {
					Dispose();
				}
			} finally {
				Current = saved;
			}
		}

		// Stops the task, running its finally blocks.
		public void Dispose()
		{
			if (!Completed) {
				Completed = true;
				steps.Dispose();
			}
		}
	}

	public class TaskList
	{
		readonly List<Task> tasks = new List<Task>();

		public Task Add(IEnumerator<object> steps, object tag = null)
		{
			var task = new Task(steps, tag);
			tasks.Add(task);
			return task;
		}

		public Task Add(Func<IEnumerator<object>> steps, object tag = null) => Add(steps(), tag);

		public bool AnyTagged(object tag) => tasks.Any(t => !t.Completed && Equals(t.Tag, tag));

		public void StopByTag(object tag) => Stop(t => Equals(t.Tag, tag));

		internal void Stop(Func<Task, bool> which)
		{
			foreach (var t in tasks.Where(which).ToList()) {
				t.Dispose();
				tasks.Remove(t);
			}
		}

		internal void Update(float delta)
		{
			foreach (var t in tasks.ToList()) {
				t.Advance(delta);
			}
			tasks.RemoveAll(t => t.Completed);
		}
	}
}
