/*
 * Wraps the top-level dictionary of an Mson object without checking its keys. ToString prints it
 * as "(key=value, ...)".
 */
using System;
using System.Collections.Generic;
using static Match.MsonParser;

namespace Match
{
	public class TravelJarRewardConfig
	{
		public Dictionary<string, MsonObject> Dict;

		public static TravelJarRewardConfig Parse(string config)
		{
			TravelJarRewardConfig result;
			if (TryParse(config, out result))
				return result;
			throw new Exception(string.Format("Failed to parse TravelJarRewardConfig from {0}", config));
		}

		public static bool TryParse(string str, out TravelJarRewardConfig config)
		{
			MsonObject obj;
			if (MsonParser.TryParse(str, out obj))
			{
				config = new TravelJarRewardConfig();
				config.Dict = obj.AsDictionary;
				return true;
			}
			config = null;
			return false;
		}

		public override string ToString()
		{
			var str = "(";
			// The flag becomes true after any entry, so the trailing ", " is cut only when
			// something was printed. An empty dictionary prints as "()".
			var first = false;
			foreach (var entry in Dict)
			{
				str += entry.Key + "=" + entry.Value.ToString() + ", ";
				first = true;
			}
			if (first)
			{
				str = str.Remove(str.Length - 2, 2);
			}
			str += ")";
			return str;
		}
	}
}
