/*
 * Reads a level-tuning config from MSON text: move and time multipliers plus, for each city, a
 * list of level numbers to ignore. Parse wraps TryParse and turns a false result into an
 * exception.
 */
using System;
using System.Collections.Generic;

namespace Match
{
	public class LevelsConfig
	{
		public float MovesMultiplier;
		public float TimeMultiplier;
		public Dictionary<Match.City, List<int>> Ignore;

		public static LevelsConfig Parse(string config)
		{
			if (TryParse(config, out var result)) {
				return result;
			} else {
				throw new Exception("Failed to parse LevelsConfig from " + config);
			}
		}

		public static bool TryParse(string config, out LevelsConfig result)
		{
			if (MsonParser.TryParse(config, out var mson)) {
				// parse moves and time
				var dict = mson.AsDictionary;
				result = new LevelsConfig();
				// A missing key leaves the multiplier at 1, so values scaled by it stay unchanged.
				result.MovesMultiplier = dict.TryGetValue("moves", out var moves) ? moves.AsSingle : 1;
				result.TimeMultiplier = dict.TryGetValue("time", out var time) ? time.AsSingle : 1;

				// parse ignore
				result.Ignore = new Dictionary<City, List<int>>();
				if (dict.TryGetValue("ignore", out var ignore)) {
					foreach (var city in ignore.AsDictionary) {
						// Keys that don't parse as a City are skipped without error.
						if (Toolbox.TryParseEnum(city.Key, out City cityEnum)) {
							var list = new List<int>();
							foreach (var entry in city.Value.Value as List<object>) {
								string entryStrValue = entry as string;
								// An entry with a dash is an inclusive range: "3-5" adds 3, 4 and
								// 5, and if the lower bound exceeds the upper nothing is added.
								if (entryStrValue.Contains('-')) {
									// register range
									var bounds = entryStrValue.Split('-');
									var lower = int.Parse(bounds[0]);
									var upper = int.Parse(bounds[1]);
									for (var i = lower; i <= upper; i++) {
										list.Add(i);
									}
								} else {
									// Plain entries that aren't integers are dropped.
									if (int.TryParse(entryStrValue, out int index)) {
										list.Add(index);
									}
								}
							}
							result.Ignore.Add(cityEnum, list);
						}
					}
				}
				return true;
			}
			result = null;
			return false;
		}

		public override string ToString()
		{
			return "Not implemented";
		}
	}
}
