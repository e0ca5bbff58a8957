/*
 * Holds a first-in, first-out queue of pending events that task coroutines consume. Enqueue drops
 * an event equal to the current tail, so back-to-back repeats collapse into one. Typed peeks and
 * dequeues act only when the head event is of the requested type. The wait helpers check the head
 * on each task step. Every enqueue, dequeue, skip and drop is logged.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.BuildYourIsland
{
	public class EventQueue : IEnumerable<BasicEvent>
	{
		private Queue<BasicEvent> queue = new Queue<BasicEvent>();

		public void Enqueue(BasicEvent @event)
		{
			// Only the tail is compared, so duplicates with another event between them are both
			// queued: A, A, B queues A, B, but A, B, A queues all three.
			if (queue.Count == 0 || !queue.Last().Equals(@event)) {
				Logger.Info($"Enqueue event '{@event}'");
				queue.Enqueue(@event);
			} else {
				Logger.Info($"Skip duplicate event '{@event}'");
			}
		}

		public BasicEvent Dequeue()
		{
			var @event = queue.Dequeue();
			Logger.Info($"Dequeue event '{@event}'");
			return @event;
		}

		public bool TryDequeue(out BasicEvent @event)
		{
			if (queue.Count > 0) {
				@event = Dequeue();
				return true;
			}
			@event = null;
			return false;
		}

		public bool TryDequeue<T>(out T @event)
		{
			// The head is removed only when it matches T. A head of another type stays in place
			// and false is returned.
			if (TryPeek(out @event)) {
				Dequeue();
				return true;
			}
			@event = default(T);
			return false;
		}

		public BasicEvent Peek()
		{
			return queue.Peek();
		}

		public bool TryPeek(out BasicEvent @event)
		{
			return queue.TryPeek(out @event);
		}

		public bool TryPeek<T>(out T @event)
		{
			if (TryPeek(out BasicEvent basicEvent) && basicEvent is T typedEvent) {
				@event = typedEvent;
				return true;
			}
			@event = default(T);
			return false;
		}

		public bool TryPeek<T>()
		{
			return TryPeek(out T _);
		}

		public void Clear()
		{
			foreach (var @event in queue) {
				Logger.Info($"Drop event '{@event}'");
			}
			queue.Clear();
		}

		/// <summary>
		/// Block task while current event is null.
		/// </summary>
		public WaitPredicate WaitEvent()
		{
			return WaitEvent<BasicEvent>(_ => true);
		}

		public WaitPredicate WaitEvent<T>()
		{
			return WaitEvent<T>(_ => true);
		}

		/// <summary>
		/// Block task while current event is null or not passed filter.
		/// </summary>
		public WaitPredicate WaitEvent<T>(System.Func<T, bool> filter)
		{
			return Task.WaitWhile(() => !TryPeek(out T @event) || !filter(@event));
		}

		/// <summary>
		/// Block task while skip all events before specified event type.
		/// </summary>
		public IEnumerator<object> WaitAndDiscardAllExceptTask<T>(TaskResult<T> @event) where T : class
		{
			// Takes one event per task step and discards any that is not T. The first match is
			// stored in the result before the loop finishes.
			while (true) {
				if (TryDequeue(out var baseEvent)) {
					if (baseEvent is T typedEvent) {
						@event.Value = typedEvent;
						yield break;
					}
				}
				yield return null;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return queue.GetEnumerator();
		}

		IEnumerator<BasicEvent> IEnumerable<BasicEvent>.GetEnumerator()
		{
			return queue.GetEnumerator();
		}

		public static void HandleUnknownEvent(BasicEvent @event, object controller)
		{
			if (@event is AutoTestProbe) {
				return;
			}
			Logger.Warn($"Unable to handle event '{@event}' by '{controller}'");
		}
	}
}
