/*
 * Funnels analytics calls through overloads into two methods, taking a bool flag and string
 * arguments, that fire a Kontagent event only when enabled. An integer flag counts as enabled when
 * it is nonzero, and City arguments become their KontagentName string before being forwarded.
 */
namespace Match
{
	public static class Stat
	{
		public static void Event(
			int enabled,
			City city,
			string name,
			string action,
			string info = null,
			int value = 0,
			object details = null)
		{
			Event(enabled, city.KontagentName(), name, action, info, value, details);
		}

		public static void Event(
			bool enabled,
			City city,
			string name,
			string action,
			string info = null,
			int value = 0,
			object details = null)
		{
			Event(enabled, city.KontagentName(), name, action, info, value, details);
		}

		public static void Event(
			int enabled,
			string place,
			string name,
			string action,
			string info = null,
			int value = 0,
			object details = null)
		{
			Event(enabled != 0, place, name, action, info, value, details);
		}

		public static void Event(
			bool enabled,
			string place,
			string name,
			string action,
			string info = null,
			int value = 0,
			object details = null)
		{
			if (enabled)
				Kontagent.FireEvent(name, value, 0, place, action, info ?? string.Empty, details);
		}

		public static void Event2(
			int enabled,
			City city,
			string category,
			string name,
			string action,
			int tier = 0,
			int value = 0,
			object details = null)
		{
			// The city's name is passed as type, after category, even though this overload takes
			// the city before the category.
			Event2(enabled != 0, category, city.KontagentName(), name, action, tier, value, details);
		}

		public static void Event2(
			int enabled,
			string category,
			string type,
			string name,
			string action,
			int tier = 0,
			int value = 0,
			object details = null)
		{
			Event2(enabled != 0, category, type, name, action, tier, value, details);
		}

		public static void Event2(
			bool enabled,
			string category,
			string type,
			string name,
			string action,
			int tier = 0,
			int value = 0,
			object details = null)
		{
			if (enabled)
				Kontagent.FireEvent(action, value, tier, category, type, name, details);
		}

		public static void FabricEvent(
			City city,
			string name,
			string info = null,
			int value = 0,
			object details = null)
		{
			FabricEvent(city.KontagentName(), name, info, value, details);
		}

		public static void FabricEvent(
			string place,
			string name, string info = null,
			int value = 0,
			object details = null)
		{
		}
	}
}
