/*
 * Converts four groups of optional fields into two outputs: an indented text dump appended to a
 * StringBuilder, and a Foundation NSDictionary keyed by each field's name.
 * Tournament_registration, Gifting, GeoIp and DeviceInfo follow one pattern: HasValue reports
 * whether any field is set, ToString uses it to choose between a brace block and the literal
 * <empty>, and ToNSDictionary walks the same fields in the same order, adding one entry per set
 * field through Utility.TryAdd. Shop contributes only its dictionary conversion here, built the
 * same way. A string counts as set only when it is neither null nor empty, while a nullable number
 * counts as set whenever it has a value, zero included. The methods keep no state between calls,
 * so they can be called in any order and any number of times.
 */
using System.Text;
using System.Collections.Generic;

namespace Match.Analytics
{
	public partial class StatisticsSchema
	{
		public partial class Data
		{
			public partial class EventData
			{
				public partial class Shop
				{
					/// <summary>
					/// Builds the Shop dictionary from the Shop string fields and more_offers, in a
					/// fixed order, with each key spelled exactly as its field name. Renaming a
					/// field does not change its key unless the string literal is changed as well.
					/// </summary>
					public Foundation.NSDictionary ToNSDictionary()
					{
						// The dictionary is created lazily, on the first field that is set. When
						// nothing is set, no dictionary is allocated and the method returns null
						// rather than an empty dictionary, so callers must check for null.
						Foundation.NSMutableDictionary result = null;

						// An empty string is skipped exactly like null. A list field holding ""
						// therefore produces no key at all, not a key with an empty value.
						if (!string.IsNullOrEmpty(boosters_packs_list))
						{
							if (result == null) { result = new Foundation.NSMutableDictionary(); }
							Foundation.NSString key = new Foundation.NSString("boosters_packs_list");
							Foundation.NSString value = new Foundation.NSString(boosters_packs_list);
							Utility.TryAdd(result, key, value);
						}
						if (!string.IsNullOrEmpty(boosters_price_list))
						{
							if (result == null) { result = new Foundation.NSMutableDictionary(); }
							Foundation.NSString key = new Foundation.NSString("boosters_price_list");
							Foundation.NSString value = new Foundation.NSString(boosters_price_list);
							Utility.TryAdd(result, key, value);
						}
						if (!string.IsNullOrEmpty(enter_packs))
						{
							if (result == null) { result = new Foundation.NSMutableDictionary(); }
							Foundation.NSString key = new Foundation.NSString("enter_packs");
							Foundation.NSString value = new Foundation.NSString(enter_packs);
							Utility.TryAdd(result, key, value);
						}
						if (!string.IsNullOrEmpty(iaps_list))
						{
							if (result == null) { result = new Foundation.NSMutableDictionary(); }
							Foundation.NSString key = new Foundation.NSString("iaps_list");
							Foundation.NSString value = new Foundation.NSString(iaps_list);
							Utility.TryAdd(result, key, value);
						}
						if (!string.IsNullOrEmpty(iaps_price_list))
						{
							if (result == null) { result = new Foundation.NSMutableDictionary(); }
							Foundation.NSString key = new Foundation.NSString("iaps_price_list");
							Foundation.NSString value = new Foundation.NSString(iaps_price_list);
							Utility.TryAdd(result, key, value);
						}
						// more_offers is the only Shop field tested with HasValue, so it is
						// nullable, and zero or false still counts as set. Its value is boxed with
						// NSObject.FromObject, which picks the Foundation wrapper from the runtime
						// type instead of building an NSString.
						if (more_offers.HasValue)
						{
							if (result == null) { result = new Foundation.NSMutableDictionary(); }
							Foundation.NSString key = new Foundation.NSString("more_offers");
							Foundation.NSObject value = Foundation.NSObject.FromObject(more_offers.Value);
							Utility.TryAdd(result, key, value);
						}
						if (!string.IsNullOrEmpty(tabs_sequence))
						{
							if (result == null) { result = new Foundation.NSMutableDictionary(); }
							Foundation.NSString key = new Foundation.NSString("tabs_sequence");
							Foundation.NSString value = new Foundation.NSString(tabs_sequence);
							Utility.TryAdd(result, key, value);
						}
						if (!string.IsNullOrEmpty(inf_sale))
						{
							if (result == null) { result = new Foundation.NSMutableDictionary(); }
							Foundation.NSString key = new Foundation.NSString("inf_sale");
							Foundation.NSString value = new Foundation.NSString(inf_sale);
							Utility.TryAdd(result, key, value);
						}

						// Returns null when every check above failed, otherwise a dictionary
						// holding one entry per set field.
						return result;
					}
				}

				/// <summary>
				/// Holds an optional success flag and an optional elapsed time, both nullable so
				/// that "not reported" is distinct from false or 0.
				/// </summary>
				public class Tournament_registration
				{
					public bool? success;
					public float? time;

					/// <summary>
					/// True if either field holds a value. The ToString check and the
					/// ToNSDictionary branches test the same two fields, so a new field must be
					/// added to all three methods or the text dump will print &lt;empty&gt; while
					/// the dictionary still has entries.
					/// </summary>
					public bool HasValue()
					{
						return success.HasValue || time.HasValue;
					}

					/// <summary>
					/// Appends one "name = value" line per set field, each indented one level
					/// deeper than depth by AppendIdent, then a closing brace at depth itself with
					/// no trailing newline. Example: success = true, time unset, depth 0 gives
					/// "{\n", then one level of indent and "success = True\n", then "}".
					/// </summary>
					public void ToString(StringBuilder sb, int depth = 0)
					{
						if (HasValue())
						{
							// The opening brace gets no indent because the caller is expected to
							// have already written the text before it on the same line, for
							// example a field name.
							sb.Append("{\n");
							if (success.HasValue)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("success = ");
								// StringBuilder.Append(bool) writes bool.ToString(), so the dump
								// shows True or False with a capital letter, unlike the lowercase
								// C# literals.
								sb.Append(success.Value);
								sb.Append('\n');
							}
							if (time.HasValue)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("time = ");
								// Append(float) formats with the current culture, so 1.5 can
								// appear as 1,5 on some devices. The dump is only text and does
								// not affect the dictionary values.
								sb.Append(time.Value);
								sb.Append('\n');
							}
							sb.AppendIdent(depth);
							sb.Append("}");
						}
						else
						{
							// No braces are written when nothing is set, so nested dumps show
							// <empty> in place of an empty block.
							sb.Append("<empty>");
						}
					}

					/// <summary>
					/// Same lazy construction as the Shop conversion. Returns null if neither field
					/// is set, or a dictionary with up to two entries.
					/// </summary>
					public Foundation.NSDictionary ToNSDictionary()
					{
						Foundation.NSMutableDictionary result = null;

						if (success.HasValue)
						{
							if (result == null) { result = new Foundation.NSMutableDictionary(); }
							Foundation.NSString key = new Foundation.NSString("success");
							// The bool goes through NSObject.FromObject, while time below is
							// wrapped directly with the NSNumber float constructor. Both end up as
							// Foundation objects under their field-name keys.
							Foundation.NSObject value = Foundation.NSObject.FromObject(success.Value);
							Utility.TryAdd(result, key, value);
						}
						if (time.HasValue)
						{
							if (result == null) { result = new Foundation.NSMutableDictionary(); }
							Foundation.NSString key = new Foundation.NSString("time");
							Foundation.NSNumber value = new Foundation.NSNumber(time.Value);
							Utility.TryAdd(result, key, value);
						}

						return result;
					}
				}

				/// <summary>
				/// Three optional string fields, each treated as absent when null or empty.
				/// </summary>
				public class Gifting
				{
					public string recipientId;
					public string senderId;
					public string type;

					/// <summary>
					/// True if at least one of the three strings is non-empty. A Gifting with only
					/// type filled in still counts as having a value and dumps as a one-line block.
					/// </summary>
					public bool HasValue()
					{
						return !string.IsNullOrEmpty(recipientId) || !string.IsNullOrEmpty(senderId) || !string.IsNullOrEmpty(type) ;
					}

					/// <summary>
					/// Same layout rules as the Tournament_registration dump: set fields only, in
					/// declaration order, inner lines at depth + 1 and the closing brace at depth.
					/// </summary>
					public void ToString(StringBuilder sb, int depth = 0)
					{
						if (HasValue())
						{
							sb.Append("{\n");
							if (!string.IsNullOrEmpty(recipientId))
							{
								sb.AppendIdent(depth + 1);
								sb.Append("recipientId = ");
								sb.Append(recipientId);
								sb.Append('\n');
							}
							if (!string.IsNullOrEmpty(senderId))
							{
								sb.AppendIdent(depth + 1);
								sb.Append("senderId = ");
								sb.Append(senderId);
								sb.Append('\n');
							}
							if (!string.IsNullOrEmpty(type))
							{
								sb.AppendIdent(depth + 1);
								sb.Append("type = ");
								sb.Append(type);
								sb.Append('\n');
							}
							sb.AppendIdent(depth);
							sb.Append("}");
						}
						else
						{
							sb.Append("<empty>");
						}
					}

					/// <summary>
					/// Each non-empty string becomes an NSString under a key equal to its field
					/// name. Returns null when all three are null or empty.
					/// </summary>
					public Foundation.NSDictionary ToNSDictionary()
					{
						Foundation.NSMutableDictionary result = null;

						if (!string.IsNullOrEmpty(recipientId))
						{
							if (result == null) { result = new Foundation.NSMutableDictionary(); }
							Foundation.NSString key = new Foundation.NSString("recipientId");
							Foundation.NSString value = new Foundation.NSString(recipientId);
							Utility.TryAdd(result, key, value);
						}
						if (!string.IsNullOrEmpty(senderId))
						{
							if (result == null) { result = new Foundation.NSMutableDictionary(); }
							Foundation.NSString key = new Foundation.NSString("senderId");
							Foundation.NSString value = new Foundation.NSString(senderId);
							Utility.TryAdd(result, key, value);
						}
						if (!string.IsNullOrEmpty(type))
						{
							if (result == null) { result = new Foundation.NSMutableDictionary(); }
							Foundation.NSString key = new Foundation.NSString("type");
							Foundation.NSString value = new Foundation.NSString(type);
							Utility.TryAdd(result, key, value);
						}

						return result;
					}
				}
			}

			/// <summary>
			/// Five optional location strings. None are parsed or validated, and any non-empty
			/// value is passed through unchanged.
			/// </summary>
			public class GeoIp
			{
				public string postalCode;
				public string region;
				public string cityName;
				public string isp;
				public string countryCode;

				/// <summary>
				/// Any one non-empty string among the five makes the whole object count as set.
				/// </summary>
				public bool HasValue()
				{
					return !string.IsNullOrEmpty(postalCode) || !string.IsNullOrEmpty(region) || !string.IsNullOrEmpty(cityName) || !string.IsNullOrEmpty(isp) || !string.IsNullOrEmpty(countryCode) ;
				}

				/// <summary>
				/// Writes at most five lines, skipping null and empty strings. With only
				/// countryCode set and depth 1, it writes "{\n", two levels of indent and the
				/// countryCode line, then one level of indent and "}".
				/// </summary>
				public void ToString(StringBuilder sb, int depth = 0)
				{
					if (HasValue())
					{
						sb.Append("{\n");
						if (!string.IsNullOrEmpty(postalCode))
						{
							sb.AppendIdent(depth + 1);
							sb.Append("postalCode = ");
							sb.Append(postalCode);
							sb.Append('\n');
						}
						if (!string.IsNullOrEmpty(region))
						{
							sb.AppendIdent(depth + 1);
							sb.Append("region = ");
							sb.Append(region);
							sb.Append('\n');
						}
						if (!string.IsNullOrEmpty(cityName))
						{
							sb.AppendIdent(depth + 1);
							sb.Append("cityName = ");
							sb.Append(cityName);
							sb.Append('\n');
						}
						if (!string.IsNullOrEmpty(isp))
						{
							sb.AppendIdent(depth + 1);
							sb.Append("isp = ");
							sb.Append(isp);
							sb.Append('\n');
						}
						if (!string.IsNullOrEmpty(countryCode))
						{
							sb.AppendIdent(depth + 1);
							sb.Append("countryCode = ");
							sb.Append(countryCode);
							sb.Append('\n');
						}
						sb.AppendIdent(depth);
						sb.Append("}");
					}
					else
					{
						sb.Append("<empty>");
					}
				}

				/// <summary>
				/// Mirrors the dump order exactly: postalCode, region, cityName, isp, countryCode.
				/// Returns null when none is set.
				/// </summary>
				public Foundation.NSDictionary ToNSDictionary()
				{
					Foundation.NSMutableDictionary result = null;

					if (!string.IsNullOrEmpty(postalCode))
					{
						if (result == null) { result = new Foundation.NSMutableDictionary(); }
						Foundation.NSString key = new Foundation.NSString("postalCode");
						Foundation.NSString value = new Foundation.NSString(postalCode);
						Utility.TryAdd(result, key, value);
					}
					if (!string.IsNullOrEmpty(region))
					{
						if (result == null) { result = new Foundation.NSMutableDictionary(); }
						Foundation.NSString key = new Foundation.NSString("region");
						Foundation.NSString value = new Foundation.NSString(region);
						Utility.TryAdd(result, key, value);
					}
					if (!string.IsNullOrEmpty(cityName))
					{
						if (result == null) { result = new Foundation.NSMutableDictionary(); }
						Foundation.NSString key = new Foundation.NSString("cityName");
						Foundation.NSString value = new Foundation.NSString(cityName);
						Utility.TryAdd(result, key, value);
					}
					if (!string.IsNullOrEmpty(isp))
					{
						if (result == null) { result = new Foundation.NSMutableDictionary(); }
						Foundation.NSString key = new Foundation.NSString("isp");
						Foundation.NSString value = new Foundation.NSString(isp);
						Utility.TryAdd(result, key, value);
					}
					if (!string.IsNullOrEmpty(countryCode))
					{
						if (result == null) { result = new Foundation.NSMutableDictionary(); }
						Foundation.NSString key = new Foundation.NSString("countryCode");
						Foundation.NSString value = new Foundation.NSString(countryCode);
						Utility.TryAdd(result, key, value);
					}

					return result;
				}
			}

			/// <summary>
			/// Mixes identifier strings with nullable float fields. Only presence is checked, and
			/// the code gives no particular meaning to any float value.
			/// </summary>
			public class DeviceInfo
			{
				public string amazonAdvertisingId;
				public string hmid;
				/// <summary>
				/// The float? fields are numbers, not bools, so a value such as 0 or 1 is stored
				/// and reported as given. Null is the only state that leaves a field out.
				/// </summary>
				public float? ifaEnabled;
				public string ifa;
				public float? googleAdvertisingEnabled;
				public float? pushEnabled;
				public float? thirdPartyTrackingEnabled;
				public string googleAdvertisingId;
				public string idfv;
				public string androidId;
				public string appsFlyerKey;
				public float? amazonAdvertisingEnabled;
				public string gameCenterId;
				public string appsFlyerId;
				public float? appTrackingTransparencyStatus;

				/// <summary>
				/// Strings count only when non-empty, and floats count whenever HasValue is true. A
				/// DeviceInfo whose only set field is pushEnabled = 0 is therefore not
				/// &lt;empty&gt;.
				/// </summary>
				public bool HasValue()
				{
					return !string.IsNullOrEmpty(amazonAdvertisingId) || !string.IsNullOrEmpty(hmid) || ifaEnabled.HasValue || !string.IsNullOrEmpty(ifa) || googleAdvertisingEnabled.HasValue || pushEnabled.HasValue || thirdPartyTrackingEnabled.HasValue || !string.IsNullOrEmpty(googleAdvertisingId) || !string.IsNullOrEmpty(idfv) || !string.IsNullOrEmpty(androidId) || !string.IsNullOrEmpty(appsFlyerKey) || amazonAdvertisingEnabled.HasValue || !string.IsNullOrEmpty(gameCenterId) || !string.IsNullOrEmpty(appsFlyerId) || appTrackingTransparencyStatus.HasValue ;
				}

				/// <summary>
				/// Prints the fifteen fields in declaration order, skipping the unset ones. String
				/// values are written verbatim, with no quoting or escaping, so a value containing
				/// a newline breaks the one-line-per-field layout.
				/// </summary>
				public void ToString(StringBuilder sb, int depth = 0)
				{
					if (HasValue())
					{
						sb.Append("{\n");
						if (!string.IsNullOrEmpty(amazonAdvertisingId))
						{
							sb.AppendIdent(depth + 1);
							sb.Append("amazonAdvertisingId = ");
							sb.Append(amazonAdvertisingId);
							sb.Append('\n');
						}
						if (!string.IsNullOrEmpty(hmid))
						{
							sb.AppendIdent(depth + 1);
							sb.Append("hmid = ");
							sb.Append(hmid);
							sb.Append('\n');
						}
						// Zero is still printed here: ifaEnabled = 0 gives the line "ifaEnabled =
						// 0", because only null suppresses a numeric field.
						if (ifaEnabled.HasValue)
						{
							sb.AppendIdent(depth + 1);
							sb.Append("ifaEnabled = ");
							sb.Append(ifaEnabled.Value);
							sb.Append('\n');
						}
						if (!string.IsNullOrEmpty(ifa))
						{
							sb.AppendIdent(depth + 1);
							sb.Append("ifa = ");
							sb.Append(ifa);
							sb.Append('\n');
						}
						if (googleAdvertisingEnabled.HasValue)
						{
							sb.AppendIdent(depth + 1);
							sb.Append("googleAdvertisingEnabled = ");
							sb.Append(googleAdvertisingEnabled.Value);
							sb.Append('\n');
						}
						if (pushEnabled.HasValue)
						{
							sb.AppendIdent(depth + 1);
							sb.Append("pushEnabled = ");
							sb.Append(pushEnabled.Value);
							sb.Append('\n');
						}
						if (thirdPartyTrackingEnabled.HasValue)
						{
							sb.AppendIdent(depth + 1);
							sb.Append("thirdPartyTrackingEnabled = ");
							sb.Append(thirdPartyTrackingEnabled.Value);
							sb.Append('\n');
						}
						if (!string.IsNullOrEmpty(googleAdvertisingId))
						{
							sb.AppendIdent(depth + 1);
							sb.Append("googleAdvertisingId = ");
							sb.Append(googleAdvertisingId);
							sb.Append('\n');
						}
						if (!string.IsNullOrEmpty(idfv))
						{
							sb.AppendIdent(depth + 1);
							sb.Append("idfv = ");
							sb.Append(idfv);
							sb.Append('\n');
						}
						if (!string.IsNullOrEmpty(androidId))
						{
							sb.AppendIdent(depth + 1);
							sb.Append("androidId = ");
							sb.Append(androidId);
							sb.Append('\n');
						}
						if (!string.IsNullOrEmpty(appsFlyerKey))
						{
							sb.AppendIdent(depth + 1);
							sb.Append("appsFlyerKey = ");
							sb.Append(appsFlyerKey);
							sb.Append('\n');
						}
						if (amazonAdvertisingEnabled.HasValue)
						{
							sb.AppendIdent(depth + 1);
							sb.Append("amazonAdvertisingEnabled = ");
							sb.Append(amazonAdvertisingEnabled.Value);
							sb.Append('\n');
						}
						if (!string.IsNullOrEmpty(gameCenterId))
						{
							sb.AppendIdent(depth + 1);
							sb.Append("gameCenterId = ");
							sb.Append(gameCenterId);
							sb.Append('\n');
						}
						if (!string.IsNullOrEmpty(appsFlyerId))
						{
							sb.AppendIdent(depth + 1);
							sb.Append("appsFlyerId = ");
							sb.Append(appsFlyerId);
							sb.Append('\n');
						}
						if (appTrackingTransparencyStatus.HasValue)
						{
							sb.AppendIdent(depth + 1);
							sb.Append("appTrackingTransparencyStatus = ");
							sb.Append(appTrackingTransparencyStatus.Value);
							sb.Append('\n');
						}
						sb.AppendIdent(depth);
						sb.Append("}");
					}
					else
					{
						sb.Append("<empty>");
					}
				}

				/// <summary>
				/// Builds up to fifteen entries in the same order as the dump. Strings become
				/// NSString values and the float fields become NSNumber values via the float
				/// constructor.
				/// </summary>
				public Foundation.NSDictionary ToNSDictionary()
				{
					Foundation.NSMutableDictionary result = null;

					if (!string.IsNullOrEmpty(amazonAdvertisingId))
					{
						if (result == null) { result = new Foundation.NSMutableDictionary(); }
						Foundation.NSString key = new Foundation.NSString("amazonAdvertisingId");
						Foundation.NSString value = new Foundation.NSString(amazonAdvertisingId);
						Utility.TryAdd(result, key, value);
					}
					if (!string.IsNullOrEmpty(hmid))
					{
						if (result == null) { result = new Foundation.NSMutableDictionary(); }
						Foundation.NSString key = new Foundation.NSString("hmid");
						Foundation.NSString value = new Foundation.NSString(hmid);
						Utility.TryAdd(result, key, value);
					}
					// A value of 0 still produces an entry, NSNumber 0 under "ifaEnabled". This
					// keeps an explicit zero distinguishable from a field that was never reported.
					if (ifaEnabled.HasValue)
					{
						if (result == null) { result = new Foundation.NSMutableDictionary(); }
						Foundation.NSString key = new Foundation.NSString("ifaEnabled");
						Foundation.NSNumber value = new Foundation.NSNumber(ifaEnabled.Value);
						Utility.TryAdd(result, key, value);
					}
					if (!string.IsNullOrEmpty(ifa))
					{
						if (result == null) { result = new Foundation.NSMutableDictionary(); }
						Foundation.NSString key = new Foundation.NSString("ifa");
						Foundation.NSString value = new Foundation.NSString(ifa);
						Utility.TryAdd(result, key, value);
					}
					if (googleAdvertisingEnabled.HasValue)
					{
						if (result == null) { result = new Foundation.NSMutableDictionary(); }
						Foundation.NSString key = new Foundation.NSString("googleAdvertisingEnabled");
						Foundation.NSNumber value = new Foundation.NSNumber(googleAdvertisingEnabled.Value);
						Utility.TryAdd(result, key, value);
					}
					if (pushEnabled.HasValue)
					{
						if (result == null) { result = new Foundation.NSMutableDictionary(); }
						Foundation.NSString key = new Foundation.NSString("pushEnabled");
						Foundation.NSNumber value = new Foundation.NSNumber(pushEnabled.Value);
						Utility.TryAdd(result, key, value);
					}
					if (thirdPartyTrackingEnabled.HasValue)
					{
						if (result == null) { result = new Foundation.NSMutableDictionary(); }
						Foundation.NSString key = new Foundation.NSString("thirdPartyTrackingEnabled");
						Foundation.NSNumber value = new Foundation.NSNumber(thirdPartyTrackingEnabled.Value);
						Utility.TryAdd(result, key, value);
					}
					if (!string.IsNullOrEmpty(googleAdvertisingId))
					{
						if (result == null) { result = new Foundation.NSMutableDictionary(); }
						Foundation.NSString key = new Foundation.NSString("googleAdvertisingId");
						Foundation.NSString value = new Foundation.NSString(googleAdvertisingId);
						Utility.TryAdd(result, key, value);
					}
					if (!string.IsNullOrEmpty(idfv))
					{
						if (result == null) { result = new Foundation.NSMutableDictionary(); }
						Foundation.NSString key = new Foundation.NSString("idfv");
						Foundation.NSString value = new Foundation.NSString(idfv);
						Utility.TryAdd(result, key, value);
					}
					if (!string.IsNullOrEmpty(androidId))
					{
						if (result == null) { result = new Foundation.NSMutableDictionary(); }
						Foundation.NSString key = new Foundation.NSString("androidId");
						Foundation.NSString value = new Foundation.NSString(androidId);
						Utility.TryAdd(result, key, value);
					}
					if (!string.IsNullOrEmpty(appsFlyerKey))
					{
						if (result == null) { result = new Foundation.NSMutableDictionary(); }
						Foundation.NSString key = new Foundation.NSString("appsFlyerKey");
						Foundation.NSString value = new Foundation.NSString(appsFlyerKey);
						Utility.TryAdd(result, key, value);
					}
					if (amazonAdvertisingEnabled.HasValue)
					{
						if (result == null) { result = new Foundation.NSMutableDictionary(); }
						Foundation.NSString key = new Foundation.NSString("amazonAdvertisingEnabled");
						Foundation.NSNumber value = new Foundation.NSNumber(amazonAdvertisingEnabled.Value);
						Utility.TryAdd(result, key, value);
					}
					if (!string.IsNullOrEmpty(gameCenterId))
					{
						if (result == null) { result = new Foundation.NSMutableDictionary(); }
						Foundation.NSString key = new Foundation.NSString("gameCenterId");
						Foundation.NSString value = new Foundation.NSString(gameCenterId);
						Utility.TryAdd(result, key, value);
					}
					if (!string.IsNullOrEmpty(appsFlyerId))
					{
						if (result == null) { result = new Foundation.NSMutableDictionary(); }
						Foundation.NSString key = new Foundation.NSString("appsFlyerId");
						Foundation.NSString value = new Foundation.NSString(appsFlyerId);
						Utility.TryAdd(result, key, value);
					}
					if (appTrackingTransparencyStatus.HasValue)
					{
						if (result == null) { result = new Foundation.NSMutableDictionary(); }
						Foundation.NSString key = new Foundation.NSString("appTrackingTransparencyStatus");
						Foundation.NSNumber value = new Foundation.NSNumber(appTrackingTransparencyStatus.Value);
						Utility.TryAdd(result, key, value);
					}

					// Returns null only when HasValue would return false. Each method re-tests
					// every field itself, so the two stay in agreement only while their field
					// lists match.
					return result;
				}
			}
		}
	}
}
