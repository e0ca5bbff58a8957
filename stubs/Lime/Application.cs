// Stand-in for the engine's application (namespace Lime): language, and actions queued for the next update.
using System;
using System.Collections.Generic;

namespace Lime
{
	public static class Application
	{
		static readonly List<Action> queued = new List<Action>();

		public static string CurrentLanguage { get; set; }

		public static void InvokeOnNextUpdate(Action action)
		{
			lock (queued) {
				queued.Add(action);
			}
		}

		// The serializer's data layers: no serializer here, nothing to register with.
		public static void RegisterDataLayers((string, int)[] layers) { }

		// Node.Update of a root runs these first.
		internal static void RunQueued()
		{
			Action[] actions;
			lock (queued) {
				actions = queued.ToArray();
				queued.Clear();
			}
			foreach (var a in actions) {
				a();
			}
		}
	}
}
