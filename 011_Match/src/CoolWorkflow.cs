using System;
using System.Collections;
using System.Collections.Generic;

namespace Match
{
	/// <summary>
	/// A small task runner driven by Update. A task yields 0 or null for the next update, a number for that many
	/// seconds, or another IEnumerator to run it to its end first.
	/// </summary>
	public class CoolWorkflow
	{
		public class Task
		{
			internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
			internal float Wait;
			public float Delta { get; internal set; }
			public bool Completed => Stack.Count == 0;

			internal void Advance(float delta)
			{
				Delta = delta;
				if ((Wait -= delta) > 0) {
					return;
				}
				while (Stack.Count > 0) {
					var top = Stack.Peek();
					if (!top.MoveNext()) {
						Stack.Pop();
						continue;
					}
					switch (top.Current) {
						case IEnumerator inner:
							Stack.Push(inner);
							continue;
						case int i:
							Wait = i;
							break;
						case float f:
							Wait = f;
							break;
					}
					return;
				}
			}
		}

		private readonly List<Task> tasks = new List<Task>();

		public static Task Current { get; private set; }
		public int TaskCount => tasks.Count;

		public Task Add(IEnumerator<object> steps)
		{
			var task = new Task();
			task.Stack.Push(steps);
			tasks.Add(task);
			return task;
		}

		public void StopTask(Task task)
		{
			if (task != null && tasks.Remove(task)) {
				task.Stack.Clear();
			}
		}

		public void Update(float delta)
		{
			var saved = Current;
			try {
				foreach (var task in tasks.ToArray()) {
					Current = task;
					task.Advance(delta);
				}
			} finally {
				Current = saved;
			}
			tasks.RemoveAll(t => t.Completed);
		}

		/// <summary>
		/// Values eased from <paramref name="from"/> to <paramref name="to"/> along a sine over <paramref name="time"/>
		/// seconds, one a step of the current task; the last is <paramref name="to"/>.
		/// </summary>
		public static IEnumerable<float> SinMotion(float time, float from, float to)
		{
			for (float t = 0; t < time; t += Current?.Delta ?? time) {
				yield return from + (to - from) * (float)Math.Sin(t / time * Math.PI / 2);
			}
			yield return to;
		}

		/// <summary>As <see cref="SinMotion"/>, eased along a square root: fast at first, slow at the end.</summary>
		public static IEnumerable<float> SqrtMotion(float time, float from, float to)
		{
			for (float t = 0; t < time; t += Current?.Delta ?? Lime.Task.Current?.Delta ?? time) {
				yield return from + (to - from) * (float)Math.Sqrt(t / time);
			}
			yield return to;
		}
	}
}
