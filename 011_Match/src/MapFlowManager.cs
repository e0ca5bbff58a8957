/*
 * Schedules map flow events by priority and plays them as tasks on the map. Events sharing a
 * priority start together if ShouldShow allows. The next priority begins only after every started
 * event reports Finished. A first pass covers all events, after which an endless loop replays only
 * those not marked ShowOnce. SuspendFlow holds the flow before the next priority group, and
 * ResumeFlow releases it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Match {
	public class MapFlowManager<T> : IDisposable where T : IMapInternals
	{
		private readonly T map;

		/// <summary>
		/// mapEvents blocks duplicates and serves type lookups. The two sorted dictionaries map
		/// priority to events, and the repeatable one holds only events not marked ShowOnce.
		/// </summary>
		private readonly Dictionary<MapFlowEvent<T>, MapFlowEventWithPriority> mapEvents =
			new Dictionary<MapFlowEvent<T>, MapFlowEventWithPriority>();
		private readonly Dictionary<int, List<MapFlowEvent<T>>> sortedMapEvents =
			new Dictionary<int, List<MapFlowEvent<T>>>();
		private readonly Dictionary<int, List<MapFlowEvent<T>>> repeatableSortedMapEvents =
			new Dictionary<int, List<MapFlowEvent<T>>>();
		private readonly List<MapFlowEvent<T>> currentMapFlowTaskTypes = new List<MapFlowEvent<T>>();

		private bool flowSuspended;
		/// <summary>
		/// Priority given to the next added event. It starts at 0 and rises as events are added.
		/// </summary>
		private int currentMaxPriority;

		public bool IsNonRepeatableFlowFinished { get; private set; }

		public MapFlowManager(T map) {
			this.map = map;
		}

		/// <summary>
		/// A duplicate is ignored and does not advance the priority. Adding A and B gives
		/// priorities 0 and 1. AddMapFlowEvents(C, D) then puts both at 2 and moves the counter to
		/// 3.
		/// </summary>
		public void AddMapFlowEvent(MapFlowEvent<T> mapFlowEvent, bool increasePriority = true) {
			if (!mapEvents.ContainsKey(mapFlowEvent)) {
				mapEvents.Add(mapFlowEvent, new MapFlowEventWithPriority(currentMaxPriority, mapFlowEvent));
				AddMapFlowEventToDictionary(mapFlowEvent, sortedMapEvents, currentMaxPriority);
				if (!mapFlowEvent.ShowOnce) {
					AddMapFlowEventToDictionary(mapFlowEvent, repeatableSortedMapEvents, currentMaxPriority);
				}
				if (increasePriority) {
					currentMaxPriority++;
				}
			}
		}

		public void AddMapFlowEvents(params MapFlowEvent<T>[] mapFlowEventList) {
			foreach (MapFlowEvent<T> mapFlowEvent in mapFlowEventList) {
				AddMapFlowEvent(mapFlowEvent, increasePriority: false);
			}
			currentMaxPriority++;
		}

		/// <summary>
		/// Lowering this lets later events join an existing priority group.
		/// </summary>
		public void SetCurrentPriority(int priority) {
			currentMaxPriority = priority;
		}

		private void AddMapFlowEventToDictionary(MapFlowEvent<T> mapFlowEvent, Dictionary<int, List<MapFlowEvent<T>>> mapFlowEventDictionary, int priority) {
			List<MapFlowEvent<T>> priorityMapEvents;
			if (!mapFlowEventDictionary.TryGetValue(priority, out priorityMapEvents)) {
				priorityMapEvents = new List<MapFlowEvent<T>>();
				mapFlowEventDictionary.Add(priority, priorityMapEvents);
			}
			priorityMapEvents.Add(mapFlowEvent);
		}

		public ET GetFirstMapFlowEvent<ET>() where ET : MapFlowEvent<T> {
			// Returns the first event of type ET in the dictionary's enumeration order.
			ET firstEvent = mapEvents.Keys.OfType<ET>().FirstOrDefault();
			if (firstEvent == null) {
				return default(ET);
			}
			if (mapEvents.TryGetValue(firstEvent, out MapFlowEventWithPriority mapFlowEventWithPriority)) {
				return (ET) mapFlowEventWithPriority.MapFlowEvent;
			}
			return default(ET);
		}

		public bool MapFlowEventWasShown<ET>() where ET : MapFlowEvent<T> {
			ET mapFlowEvent = GetFirstMapFlowEvent<ET>();
			return mapFlowEvent != null && mapFlowEvent.Finished;
		}

		public void ShowMapEvents() {
			T map = this.map;
			// The task is tagged with this manager. ContinueWith runs the full first pass, then
			// the endless repeatable loop.
			map.Tasks.Add(Toolbox.ContinueWith(ShowMapEventsTask(sortedMapEvents), ShowRepeatableMapEventsTask()), this);
		}

		private IEnumerator<object> ShowRepeatableMapEventsTask() {
			// Set when the first pass has completed, because this task only starts after it.
			IsNonRepeatableFlowFinished = true;
			while (true) {
				yield return ShowMapEventsTask(repeatableSortedMapEvents);
				// Yields one frame between passes so an empty or instant pass does not spin within
				// a single frame.
				yield return null;
			}
		}

		private IEnumerator<object> ShowMapEventsTask(Dictionary<int, List<MapFlowEvent<T>>> mapFlowEvents) {
			var currentPriority = 0;
			// The highest priority is fixed when the pass starts. Events added later above it wait
			// for the next pass, and missing priorities are skipped.
			var highestPriority = mapFlowEvents.Keys.Count > 0 ? mapFlowEvents.Keys.Max() : 0;
			while (currentPriority <= highestPriority) {
				// Suspension is checked only before each priority group. Events already running
				// keep playing.
				while (flowSuspended) {
					yield return null;
				}
				if (mapFlowEvents.TryGetValue(currentPriority, out List<MapFlowEvent<T>> priorityEvents)) {
					var anyEventStarted = false;
					foreach (MapFlowEvent<T> mapFlowEvent in priorityEvents) {
						// Finished ShowOnce events are skipped. Repeatable events can play again
						// on every pass.
						if (mapFlowEvent.Finished && mapFlowEvent.ShowOnce) {
							continue;
						}
						if (mapFlowEvent.ShouldShow(map)) {
							mapFlowEvent.OnEventStarted();
							map.Tasks.Add(PlayMapFlowTask(mapFlowEvent), mapFlowEvent.Tag);
							anyEventStarted = true;
							currentMapFlowTaskTypes.Add(mapFlowEvent);
						}
					}

					// If nothing started, there is no wait. The started list is shared state and
					// is cleared before the next group.
					while (anyEventStarted && !currentMapFlowTaskTypes.All(c => c.Finished)) {
						// Wait for current map flow tasks
						yield return null;
					}
					currentMapFlowTaskTypes.Clear();
				}
				++currentPriority;
			}
			yield return null;
		}

		private IEnumerator<object> PlayMapFlowTask(MapFlowEvent<T> mapFlowEvent) {
			// ShouldShow decided to start the event; here it also waits for CanShow before
			// playing, then calls OnEventCompleted.
			while (!mapFlowEvent.CanShow(map)) {
				yield return null;
			}
			yield return mapFlowEvent.PlayEventTask(map);
			mapFlowEvent.OnEventCompleted();
		}

		public void WriteDebugOverlay(Action<string> writeLine) {
			writeLine($"Finished non-repeatable flow : {IsNonRepeatableFlowFinished}");
			var delimiter = ",";
			var value = "None";
			// Building the overlay text must never break the caller, so exceptions are swallowed.
			try {
				writeLine("Current map flow tasks : " +
				          (currentMapFlowTaskTypes.Any()
					          ? currentMapFlowTaskTypes.Select(t => t.GetType().Name.ToString()).Aggregate((i, j) => i + delimiter + j)
					          : value));
			} catch {
				// ignored
			}
		}

		public void SuspendFlow() {
			flowSuspended = true;
		}

		public void ResumeFlow() {
			flowSuspended = false;
		}

		public void Dispose() {
			DisposeEventsInDictionary(sortedMapEvents);
			DisposeEventsInDictionary(repeatableSortedMapEvents);
		}

		private void DisposeEventsInDictionary(Dictionary<int, List<MapFlowEvent<T>>> mapFlowEvents)
		{
			foreach (KeyValuePair<int, List<MapFlowEvent<T>>> value in mapFlowEvents)
			{
				foreach (MapFlowEvent<T> current in value.Value) {
					if (current is IDisposable disposable) {
						disposable.Dispose();
					}
				}
			}
		}

		private struct MapFlowEventWithPriority
		{
			public int Priority;
			public readonly MapFlowEvent<T> MapFlowEvent;
			public MapFlowEventWithPriority(int priority, MapFlowEvent<T> mapFlowEvent) {
				Priority = priority;
				MapFlowEvent = mapFlowEvent;
			}
		}
	}
}
