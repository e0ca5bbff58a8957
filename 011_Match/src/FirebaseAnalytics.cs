/*
 * Thin wrappers that log and then forward user properties and events to Firebase Analytics. They
 * also add a debug-menu toggle that persists the collection setting in DebugData and applies it to
 * the SDK.
 */
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;
using Foundation;
using RainbowDash;
using Match.Testing;
using ObjCRuntime;

namespace Match
{
	public static class FirebaseAnalytics
	{
		public static void SetUserProperty(string property, string value)
		{
			Logger.Write($"[FirebaseAnalytics] Set user property {property} to {value}");
			// The SDK call takes the value first and the property name second.
			Firebase.Analytics.Analytics.SetUserProperty(value, property);
		}

		public static void LogEvent(string name, Dictionary<string, object> attributes = null)
		{
			Logger.Write($"[FirebaseAnalytics] Log Event {name} to {attributes}");
			NSDictionary<NSString, NSObject> objcDictionary = null;
			if (attributes != null) {
				// Keys and Values of the same unchanged dictionary enumerate in matching order, so
				// objects and keys pair up by index.
				object[] objects = attributes.Values.ToArray();
				object[] keys = attributes.Keys.ToArray();
				objcDictionary = NSDictionary<NSString, NSObject>.FromObjectsAndKeys(objects, keys);
			}
			Firebase.Analytics.Analytics.LogEvent(name, objcDictionary);
		}

		public static void SetAnalyticsCollectionEnabledOnQADevices(bool enabled)
		{
			// Nothing changes when no DebugData instance exists. Otherwise the flag is saved
			// before it is applied.
			if (DebugData.TryGetInstance(out var debugData))
			{
				debugData.FirebaseAnalyticsEnabled = enabled;
				debugData.Save();
				Firebase.Analytics.Analytics.SetAnalyticsCollectionEnabled(debugData.FirebaseAnalyticsEnabled);
			}
		}

		public static Section AddCheatSection(Menu menu)
		{
			var section = menu.Section("FirebaseAnalytics");
			DebugData.TryGetInstance(out var debugData);

			// Only one item is offered, chosen from the state when the section is built. Its label
			// does not update after toggling.
			if (debugData.FirebaseAnalyticsEnabled)
			{
				section.Item("Disable", () => SetAnalyticsCollectionEnabledOnQADevices(false));
			}
			else
			{
				section.Item("Enable", () => SetAnalyticsCollectionEnabledOnQADevices(true));
			}
			return section;
		}
	}
}
