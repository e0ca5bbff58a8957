using System.Collections.Generic;
using System.Linq;

namespace Match
{
	/// <summary>
	/// Front of the analytics service: events are written to the log; no analytics service is reached.
	/// </summary>
	public static class Kontagent
	{
		public static void FireEvent(string name, int value, int level, string st1, string st2, string st3 = "", object transactionId = null, Dictionary<string, string> parameters = null, bool globalScope = true)
		{
			Logger.Write("Analytics event {0} {1} {2} {3}/{4}/{5} {6} {7}", name, value, level, st1, st2, st3, transactionId,
				parameters == null ? "" : string.Join(" ", parameters.Select(p => p.Key + "=" + p.Value)));
		}

		public static void FireFacebookEvent(string name, object details)
		{
			Logger.Write("Analytics facebook event {0}", name);
		}

		public static Dictionary<string, string> GetBalancesDataForKontagent(City city)
		{
			return new Dictionary<string, string> {
				{ "balance_city", city.ToString() },
				{ "balance_gems", The.Progress.GemsResources.ToString() },
			};
		}
	}

	/// <summary>A value given to an analytics event.</summary>
	public class AvailableValue<T>
	{
		readonly T value;

		public AvailableValue(T value)
		{
			this.value = value;
		}

		public override string ToString() => value?.ToString();
	}
}
