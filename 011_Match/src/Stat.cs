/*
 * Forwards analytics events to FireEvent only when the enabled flag is set. Int flags count as
 * enabled when they are nonzero. City overloads turn the city into a string with KontagentName and
 * then delegate to the string versions. Event and Event2 pass their arguments to FireEvent in
 * different positions.
 */
using Lime;
using Newtonsoft.Json;

namespace Match
{
	public static class Stat
	{
		public static void Event(int enabled, City city, string name, string action, string info = null, int value = 0, object details = null)
		{
			Event(enabled, city.KontagentName(), name, action, info, value, details);
		}

		public static void Event(bool enabled, City city, string name, string action, string info = null, int value = 0, object details = null)
		{
			Event(enabled, city.KontagentName(), name, action, info, value, details);
		}

		public static void Event(int enabled, string place, string name, string action, string info = null, int value = 0, object details = null)
		{
			Event(enabled != 0, place, name, action, info, value, details);
		}

		public static void Event(bool enabled, string place, string name, string action, string info = null, int value = 0, object details = null)
		{
			if (enabled)
				Kontagent.FireEvent(name, value, 0, place, action, info == null ? string.Empty : info, details);
		}

		public static void Event2(int enabled, City city, string category, string name, string action, int tier = 0, int value = 0, object details = null)
		{
			// The city string goes into the type parameter of the string overload.
			Event2(enabled != 0, category, city.KontagentName(), name, action, tier, value, details);
		}

		public static void Event2(int enabled, string category, string type, string name, string action, int tier = 0, int value = 0, object details = null)
		{
			Event2(enabled != 0, category, type, name, action, tier, value, details);
		}

		public static void Event2(bool enabled, string category, string type, string name, string action, int tier = 0, int value = 0, object details = null)
		{
			// action becomes the first argument and name the last string argument, the reverse of
			// Event's order.
			if (enabled)
				Kontagent.FireEvent(action, value, tier, category, type, name, details);
		}

		public static void FabricEvent(City city, string name, string info = null, int value = 0, object details = null)
		{
			FabricEvent(city.KontagentName(), name, info, value, details);
		}

		public static void FabricEvent(string place, string name, string info = null, int value = 0, object details = null)
		{
		}
	}
}
