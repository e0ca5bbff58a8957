/*
 * Fills the public fields of TargetObject from a line-based text config by reflection. Load reads
 * "key: value" lines, drops everything after "//", and picks a parser from the field's declared
 * type. Types it doesn't know go to the first CustomParsers entry whose Match accepts them.
 * TimeRange and RegionPromo lines set no field but switch a skip flag for the lines after them.
 * Bad lines are logged through Err and skipped, so one bad value never stops the load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Globalization;
using Lime;

namespace Match
{
		public class ConfigReader
		{
				/// <summary>
				/// Gets the key and the untrimmed value before any other handling; returning true
				/// drops the line, TimeRange and RegionPromo lines included.
				/// </summary>
				public Func<string, string, bool> Filter { get; set; }

				public object TargetObject { get; set; }

				/// <summary>
				/// Tried in list order, and the first parser whose Match returns true wins.
				/// </summary>
				public List<CustomParser> CustomParsers { get; private set; }

				public ConfigReader()
				{
						this.CustomParsers = new List<CustomParser>();
				}

				/// <summary>
				/// Parse returns the value to assign, or null to leave the field unchanged.
				/// </summary>
				public abstract class CustomParser
				{
						public abstract bool Match(string key, Type fieldType);

						public abstract object Parse(string key, string rawValue, object targetObject, FieldInfo fieldInfo);
				}
				
				/// <summary>
				/// Throws InvalidOperationException without a TargetObject; disposing the
				/// StreamReader also closes inputStream.
				/// </summary>
				public void Load(Stream inputStream)
				{
						if (TargetObject == null) {
								throw new InvalidOperationException("Target object not set.");
						}
						using (var stream = new StreamReader(inputStream))
						{
							// The counter rises before each read, so messages carry 1-based line
							// numbers.
							int line = 0;
							Type type = TargetObject.GetType();
							// One time sample serves the whole load, so every TimeRange compares
							// against the same instant.
							DateTime utcNow = TimeServer.GetTime();
							bool skip = false;
							while (true)
							{
								line++;
								string s = stream.ReadLine();
								if (s == null) break;
									
								// Cuts at the first "//" anywhere on the line, so no value can
								// contain "//".
								int index = s.IndexOf("//");
								if (index >= 0)
									s = s.Substring(0, index);
								s = s.Trim();
								if (s.Length == 0) continue;
								
								// Splits at the first colon only, so values may hold colons: "A:
								// 1:30" gives key "A" and value " 1:30".
								string[] args = s.Split(new[] {':'}, 2);
								if (args.Length != 2)
								{
										Err("Invalid syntax", line);
										continue;
								}
								
								string key = args[0].Trim();
								string rawValue = args[1];
								string value = rawValue.Trim();
									if (Filter != null && Filter(key, rawValue))
										continue;
								if (key == "TimeRange") {
										UnlockRange range;
										if (!UnlockRange.TryParse(value, out range)) {
												Inv("unlock range", line, key);
												continue;
										}
										// The bounds are inclusive. Skip stays as set until the
										// next TimeRange or RegionPromo line, and a malformed
										// TimeRange keeps the previous state.
										skip = utcNow < range.Begin || utcNow > range.End;
										continue;
								}
								if (key == "RegionPromo") {
										value.Split(',');
										// Every following line is skipped until a TimeRange turns
										// skipping off.
										skip = true;
										continue;
								}
								if (skip)
										continue;
								
								// Matches public fields only, case-sensitively. The checks below
								// compare exact types, so other types fall through to the custom
								// parsers.
								FieldInfo fi = type.GetField(key);
								if (fi == null)
								{
									Err("Unknown field", line, key);
									continue;
								}
								
								if (fi.FieldType == typeof(string))
								{
									fi.SetValue(TargetObject, value);
									continue;
								}
								
								if (fi.FieldType == typeof(bool))
								{
										int valueInt;
										// Any integer is accepted, with 0 as false and anything
										// else as true; otherwise "true" or "false" in any letter
										// case.
										if (!int.TryParse(value, out valueInt))
										{
											string sValue = value.ToLower();
											if (sValue == "false")
												valueInt = 0;
											else if (sValue == "true")
												valueInt = 1;
											else
											{
												Inv("bool", line, key);
												continue;
											}
										}
										fi.SetValue(TargetObject, valueInt != 0);
										continue;
								}
								
								if (fi.FieldType == typeof(int))
								{
										int valueInt;
										// A plain integer is tried first, then the "0d 0h 0m 0s"
										// form; a failure logs two warnings and leaves the field
										// unchanged.
										if (!int.TryParse(value, out valueInt) && !Toolbox.TryParseTime(value, out valueInt)) {
												Inv("integer", line, key);
												Err("Invalid value for time field, use 0d 0h 0m 0s format", line, key);
												continue;
										}
										fi.SetValue(TargetObject, valueInt);
										continue;
								}
								
								if (fi.FieldType == typeof(float))
								{
										float number;
										// Invariant culture makes "1.5" parse the same on every
										// device locale.
										if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) {
												Inv("float", line, key);
												continue;
										}
										fi.SetValue(TargetObject, number);
										continue;
								}

								if (fi.FieldType == typeof(char[])) {
										char[] array;
										if (!Toolbox.TryParseCharArray(value, out array)) {
												Inv("char array", line, key);
												continue;
										}
										fi.SetValue(TargetObject, array);
										continue;
								}

								if (fi.FieldType == typeof(int[])) {
										int[] array;
										if (!Toolbox.TryParseIntArray(value, out array)) {
												Inv("integer array", line, key);
												continue;
										}
										fi.SetValue(TargetObject, array);
										continue;
								}
								
								if (fi.FieldType == typeof(float[])) {
										float[] array;
										if (!Toolbox.TryParseFloatArray(value, out array)) {
												Inv("float array", line, key);
												continue;
										}
										fi.SetValue(TargetObject, array);
										continue;
								}

								if (fi.FieldType == typeof(string[]))
								{
										// Splits the untrimmed value and trims each part; an empty
										// value gives a one-element array holding an empty string.
										string[] value1 = rawValue.Split(',').Select(part => part.Trim()).ToArray();
										fi.SetValue(TargetObject, value1);
										continue;
								}
								
								if (fi.FieldType == typeof(ShopDeal))
								{
										ShopDeal shopDeal;
										if (!ShopDeal.TryParse(value, out shopDeal))
										{
												Inv("shop deal", line, key);
												continue;
										}
										fi.SetValue(TargetObject, shopDeal);
										continue;
								}
							
								if (fi.FieldType == typeof(List<ChestBonusConfig>)) {
											// Unlike the other types, a bad list still overwrites
											// the field, with an empty list.
											List<ChestBonusConfig> chestBonusConfigs = TryParseChestBonusList(value);
										if (chestBonusConfigs == null) {
												Inv("chest bonus config array", line, key);
												chestBonusConfigs = new List<ChestBonusConfig>();
										}
										fi.SetValue(TargetObject, chestBonusConfigs);
										continue;
								}
								
								if (fi.FieldType == typeof(CityUnlockRange))
								{
										CityUnlockRange cityUnlockRange;
										if (!CityUnlockRange.TryParse(value, out cityUnlockRange))
										{
												Inv("city unlock range", line, key);
												continue;
										}
										fi.SetValue(TargetObject, cityUnlockRange);
										continue;
								}
								
							if (fi.FieldType == typeof(UnlockRange))
							{
											UnlockRange unlockRange;
											if (!UnlockRange.TryParse(value, out unlockRange))
											{
												Inv("unlock range", line, key);
												continue;
											}
											fi.SetValue(TargetObject, unlockRange);
										continue;
							}
							
							if (fi.FieldType == typeof(ChestBonusConfig))
							{
											ChestBonusConfig chestBonusConfig;
											// ChestBonusConfig, like LevelsConfig below, receives
											// the untrimmed value.
											if (!ChestBonusConfig.TryParse(rawValue, out chestBonusConfig))
											{
												Inv("chest bonus config", line, key);
												continue;
											}
											fi.SetValue(TargetObject, chestBonusConfig);
										continue;
							}
							
							if (fi.FieldType == typeof(DateTime))
							{
										DateTime date;
									// The format is month/day/year with 24-hour time, read and
									// stored as UTC.
									if (!DateTime.TryParseExact(value, "MM'/'dd'/'yyyy H':'mm", CultureInfo.InvariantCulture, DateTimeStyles.AllowLeadingWhite
									                           | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AssumeUniversal
									                           | DateTimeStyles.AdjustToUniversal, out date))
									{
										Inv("date time", line, key);
										continue;
									}
										fi.SetValue(TargetObject, date);
										continue;
							}

							if (fi.FieldType == typeof(List<City>)) {
										var cityList = new List<City>();
											// One unknown name empties the whole list, which is
											// still assigned.
											foreach (string bonusStr in value.Split(',').Select(i => i.Trim())) {
										City city;
										if (Toolbox.TryParseEnum(bonusStr, out city)) {
											cityList.Add(city);
										} else {
											cityList = new List<City>();
											Err("Unknown city name", line, key);
											break;
										}
									}
									fi.SetValue(TargetObject, cityList);
									continue;
							}

							if (fi.FieldType == typeof(LevelsConfig)) {
										LevelsConfig levelsConfig;
										if (!LevelsConfig.TryParse(rawValue, out levelsConfig)) {
										Inv("levels config", line, key);
										continue;
									}
									fi.SetValue(TargetObject, levelsConfig);
									continue;
							}

									if (fi.FieldType == typeof(MsonParser.MsonObject)) {
										MsonParser.MsonObject mo;
										if (!MsonParser.TryParse(value, out mo)) {
												Inv("mson", line, key);
												continue;
										}
										fi.SetValue(TargetObject, mo);
										continue;
								}

									if (fi.FieldType == typeof(Dictionary<int, int>)) {
										MsonParser.MsonObject mo;
										if (!MsonParser.TryParse(value, out mo)) {
												Inv("dictionary<int, int> (mson)", line, key);
												continue;
										}
										Dictionary<int, int> dictionary = new Dictionary<int, int>();
										// A non-integer key, a non-int value or a repeated key
										// (Add throws) logs a warning and leaves the field
										// unchanged.
										try {
												foreach (var p in mo.AsDictionary)
														dictionary.Add(int.Parse(p.Key), p.Value.AsInt);
										} catch (Exception e) {
												Err("Invalid key/value pair in dictionary<int, int>: " + e.Message, line, key);
												continue;
										}
										fi.SetValue(TargetObject, dictionary);
										continue;
								}
									
								{
										var p = CustomParsers.FirstOrDefault(c => c.Match(key, fi.FieldType));
										if (p == null) {
												Err("Unsupported field type", line, key);
												continue;
										}
										// A parser exception is logged for that line, and loading
										// continues.
										try {
												var v = p.Parse(key, rawValue, TargetObject, fi);
												if (v != null)
														fi.SetValue(TargetObject, v);
										} catch (Exception e) {
												Err("Custom parser for " + fi.FieldType.Name + " failed with error: " + e.Message, line, key);
										}
								}
						}
						}
				}

				/// <summary>
				/// Null or empty input gives an empty list; any bad item makes the whole result
				/// null.
				/// </summary>
				private List<ChestBonusConfig> TryParseChestBonusList(string s)
				{
						var list = new List<ChestBonusConfig>();
					if (string.IsNullOrEmpty(s))
							return list;
					foreach (var i in s.Split(',').Select(i => i.Trim())) {
						ChestBonusConfig item;
						if (ChestBonusConfig.TryParse(i, out item)) {
							list.Add(item);
						} else {
							return null;
						}
					}
					return list;
				}

				void Inv(string type, int line, string key = null)
				{
						Err(string.Format("Invalid value for {0} field", type), line, key);
				}

				/// <summary>
				/// Messages are prefixed with the target's full type name; the key is added only
				/// when one is given.
				/// </summary>
				void Err(string msg, int line, string key = null)
				{
						string s;
						if (key == null)
							s = string.Format("{0} at line {1}", msg, line);
						else
							s = string.Format("{0} at line {1} with key \"{2}\"", msg, line, key);
						Logger.Warn("({0}) {1}", TargetObject.GetType().FullName, s);
				}
		}
}
