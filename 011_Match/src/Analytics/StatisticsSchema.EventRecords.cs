/*
 * Turns nested analytics event records into two forms: an indented text dump written into a
 * StringBuilder, and a Foundation NSDictionary. Each record class holds optional fields as
 * nullable numbers or as strings. HasValue reports whether any field is set, and a null string and
 * an empty string both count as unset. ToString uses HasValue to choose between writing "<empty>"
 * and writing a brace block with one "name = value" line per set field. ToNSDictionary creates its
 * dictionary only when it meets the first set field, so a record with nothing set gives null, not
 * an empty dictionary.
 */
namespace Match.Analytics
{
	public partial class StatisticsSchema
	{
		public partial class Data
		{
			public partial class EventData
			{
				public partial class Event
				{
					public partial class Travel_jar
					{
						/// <summary>
						/// Maps each set member of Travel_jar to a key spelled the same as the
						/// member. String members become NSString values and the others become
						/// NSNumber values. When no member is set the method returns null, so
						/// callers must test for null before using the result.
						/// </summary>
						public Foundation.NSDictionary ToNSDictionary()
						{
							// Starting from null instead of an empty dictionary lets the result
							// show that there was nothing to report. Each branch creates the
							// dictionary on demand. For example, if only iap = "x" is set, the
							// dictionary is created in the iap branch and ends up holding the
							// single pair "iap" → "x".
							Foundation.NSMutableDictionary dictionary = null;
							// Only null skips a numeric member, so coins_min = 0 is still sent as
							// NSNumber 0.
							if (coins_min.HasValue) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("coins_min");
								var value = new Foundation.NSNumber (coins_min.Value);
								dictionary.TryAdd (key, value);
							}
							// Because the test is IsNullOrEmpty, iap = "" is dropped just as null
							// is, and an empty string never reaches the dictionary.
							if (!string.IsNullOrEmpty(iap)) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("iap");
								var value = new Foundation.NSString (iap);
								dictionary.TryAdd (key, value);
							}
							if (time_left.HasValue) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("time_left");
								var value = new Foundation.NSNumber (time_left.Value);
								dictionary.TryAdd (key, value);
							}
							if (coins_cur.HasValue) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("coins_cur");
								var value = new Foundation.NSNumber (coins_cur.Value);
								dictionary.TryAdd (key, value);
							}
							if (!string.IsNullOrEmpty(start)) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("start");
								var value = new Foundation.NSString (start);
								dictionary.TryAdd (key, value);
							}
							if (coins_max.HasValue) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("coins_max");
								var value = new Foundation.NSNumber (coins_max.Value);
								dictionary.TryAdd (key, value);
							}
							if (!string.IsNullOrEmpty(end)) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("end");
								var value = new Foundation.NSString (end);
								dictionary.TryAdd (key, value);
							}
							// Null here means every check above failed; otherwise this is the
							// dictionary with one pair per set member.
							return dictionary;
						}
					}
					/// <summary>
					/// Holds six optional fields. HasValue, ToString and ToNSDictionary all check
					/// them in the same order: start, multi, end, time_left, name, streak. So the
					/// text dump and the dictionary agree on which fields count as set. A new field
					/// has to be added to all three methods.
					/// </summary>
					public class Building_rush
					{
						public string start;
						public float? multi;
						public string end;
						public float? time_left;
						public string name;
						public int? streak;
						/// <summary>
						/// True when at least one field is set. Strings must be non-empty, while
						/// nullable numbers only need to be non-null, so multi = 0 counts as set.
						/// </summary>
						public bool HasValue()
						{
							return !string.IsNullOrEmpty(start) || multi.HasValue || !string.IsNullOrEmpty(end) || time_left.HasValue || !string.IsNullOrEmpty(name) || streak.HasValue;
						}
						/// <summary>
						/// Appends to the caller's builder instead of returning a string, so nested
						/// records can share one builder. The depth argument is the indent level of
						/// the enclosing block. For start = "a", streak = 3 and depth 0, it writes
						/// "{\n", then indent 1 and "start = a\n", then indent 1 and "streak =
						/// 3\n", then indent 0 and "}". Nothing follows the closing brace, so any
						/// newline after it is up to the caller.
						/// </summary>
						public void ToString(System.Text.StringBuilder sb, int depth = 0)
						{
							if (HasValue()) {
								sb.Append ("{\n");
								if (!string.IsNullOrEmpty(start)) {
									sb.AppendIdent (depth + 1);
									sb.Append ("start = ");
									sb.Append (start);
									sb.Append ('\n');
								}
								if (multi.HasValue) {
									sb.AppendIdent (depth + 1);
									sb.Append ("multi = ");
									// StringBuilder.Append(float) formats with the current
									// culture, so the decimal separator in this text can differ
									// between devices.
									sb.Append (multi.Value);
									sb.Append ('\n');
								}
								if (!string.IsNullOrEmpty(end)) {
									sb.AppendIdent (depth + 1);
									sb.Append ("end = ");
									sb.Append (end);
									sb.Append ('\n');
								}
								if (time_left.HasValue) {
									sb.AppendIdent (depth + 1);
									sb.Append ("time_left = ");
									sb.Append (time_left.Value);
									sb.Append ('\n');
								}
								if (!string.IsNullOrEmpty(name)) {
									sb.AppendIdent (depth + 1);
									sb.Append ("name = ");
									sb.Append (name);
									sb.Append ('\n');
								}
								if (streak.HasValue) {
									sb.AppendIdent (depth + 1);
									sb.Append ("streak = ");
									sb.Append (streak.Value);
									sb.Append ('\n');
								}
								// The closing brace is indented at depth, one level less than the
								// field lines, so it lines up with the line that opened the block.
								sb.AppendIdent (depth);
								sb.Append ('}');
							} else {
								// Written with no braces and no newline, so an empty record reads
								// inline after a "name = " prefix.
								sb.Append ("<empty>");
							}
						}
						/// <summary>
						/// Uses the same tests as HasValue, so it returns null exactly when
						/// HasValue() is false. String fields become NSString values and numeric
						/// fields become NSNumber values.
						/// </summary>
						public Foundation.NSDictionary ToNSDictionary()
						{
							Foundation.NSMutableDictionary dictionary = null;
							if (!string.IsNullOrEmpty(start)) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("start");
								var value = new Foundation.NSString (start);
								dictionary.TryAdd (key, value);
							}
							if (multi.HasValue) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("multi");
								// The multi value stays numeric as an NSNumber, unlike the integer
								// ids in Tournament, which are sent as strings.
								var value = new Foundation.NSNumber (multi.Value);
								dictionary.TryAdd (key, value);
							}
							if (!string.IsNullOrEmpty(end)) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("end");
								var value = new Foundation.NSString (end);
								dictionary.TryAdd (key, value);
							}
							if (time_left.HasValue) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("time_left");
								var value = new Foundation.NSNumber (time_left.Value);
								dictionary.TryAdd (key, value);
							}
							if (!string.IsNullOrEmpty(name)) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("name");
								var value = new Foundation.NSString (name);
								dictionary.TryAdd (key, value);
							}
							if (streak.HasValue) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("streak");
								var value = new Foundation.NSNumber (streak.Value);
								dictionary.TryAdd (key, value);
							}
							// Null when none of the six fields was set.
							return dictionary;
						}
					}
					/// <summary>
					/// Three optional fields: pack, end and start. Everest and Great_barrier below
					/// have the same fields and identical method bodies, so any change to one of
					/// these three classes is usually needed in the other two.
					/// </summary>
					public class Hard_everest
					{
						public float? pack;
						public string end;
						public string start;
						public bool HasValue()
						{
							// True when pack is non-null or either string is non-empty.
							return pack.HasValue || !string.IsNullOrEmpty(end) || !string.IsNullOrEmpty(start);
						}
						/// <summary>
						/// Writes pack, end and start in that order, each on its own line at depth
						/// + 1. It writes "&lt;empty&gt;" when HasValue() is false.
						/// </summary>
						public void ToString(System.Text.StringBuilder sb, int depth = 0)
						{
							if (HasValue()) {
								sb.Append ("{\n");
								if (pack.HasValue) {
									sb.AppendIdent (depth + 1);
									sb.Append ("pack = ");
									sb.Append (pack.Value);
									sb.Append ('\n');
								}
								if (!string.IsNullOrEmpty(end)) {
									sb.AppendIdent (depth + 1);
									sb.Append ("end = ");
									sb.Append (end);
									sb.Append ('\n');
								}
								if (!string.IsNullOrEmpty(start)) {
									sb.AppendIdent (depth + 1);
									sb.Append ("start = ");
									sb.Append (start);
									sb.Append ('\n');
								}
								// Closes the block at the caller's depth.
								sb.AppendIdent (depth);
								sb.Append ('}');
							} else {
								sb.Append ("<empty>");
							}
						}
						/// <summary>
						/// For pack = 2, end = "" and start = null, the result holds only "pack" →
						/// 2. The empty end and the null start are both skipped.
						/// </summary>
						public Foundation.NSDictionary ToNSDictionary()
						{
							Foundation.NSMutableDictionary dictionary = null;
							if (pack.HasValue) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("pack");
								var value = new Foundation.NSNumber (pack.Value);
								dictionary.TryAdd (key, value);
							}
							if (!string.IsNullOrEmpty(end)) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("end");
								var value = new Foundation.NSString (end);
								dictionary.TryAdd (key, value);
							}
							if (!string.IsNullOrEmpty(start)) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("start");
								var value = new Foundation.NSString (start);
								dictionary.TryAdd (key, value);
							}
							// Null when pack is null and both strings are null or empty.
							return dictionary;
						}
					}
					/// <summary>
					/// Same fields and the same three methods as Hard_everest; only the type
					/// differs.
					/// </summary>
					public class Everest
					{
						public float? pack;
						public string end;
						public string start;
						public bool HasValue()
						{
							// A record with just start = "x" counts as set, even though pack is
							// null.
							return pack.HasValue || !string.IsNullOrEmpty(end) || !string.IsNullOrEmpty(start);
						}
						public void ToString(System.Text.StringBuilder sb, int depth = 0)
						{
							if (HasValue()) {
								sb.Append ("{\n");
								if (pack.HasValue) {
									sb.AppendIdent (depth + 1);
									sb.Append ("pack = ");
									sb.Append (pack.Value);
									sb.Append ('\n');
								}
								if (!string.IsNullOrEmpty(end)) {
									sb.AppendIdent (depth + 1);
									sb.Append ("end = ");
									sb.Append (end);
									sb.Append ('\n');
								}
								if (!string.IsNullOrEmpty(start)) {
									sb.AppendIdent (depth + 1);
									sb.Append ("start = ");
									sb.Append (start);
									sb.Append ('\n');
								}
								sb.AppendIdent (depth);
								sb.Append ('}');
							} else {
								sb.Append ("<empty>");
							}
						}
						/// <summary>
						/// Builds the dictionary lazily in the order pack, end, start, and returns
						/// null if none of them is set.
						/// </summary>
						public Foundation.NSDictionary ToNSDictionary()
						{
							Foundation.NSMutableDictionary dictionary = null;
							if (pack.HasValue) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("pack");
								var value = new Foundation.NSNumber (pack.Value);
								dictionary.TryAdd (key, value);
							}
							if (!string.IsNullOrEmpty(end)) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("end");
								var value = new Foundation.NSString (end);
								dictionary.TryAdd (key, value);
							}
							if (!string.IsNullOrEmpty(start)) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("start");
								var value = new Foundation.NSString (start);
								dictionary.TryAdd (key, value);
							}
							return dictionary;
						}
					}
					/// <summary>
					/// Same fields and the same three methods as Hard_everest and Everest.
					/// </summary>
					public class Great_barrier
					{
						public float? pack;
						public string end;
						public string start;
						public bool HasValue()
						{
							// Non-empty strings and non-null pack are the only things that make
							// this true. A pack of 0 still counts.
							return pack.HasValue || !string.IsNullOrEmpty(end) || !string.IsNullOrEmpty(start);
						}
						public void ToString(System.Text.StringBuilder sb, int depth = 0)
						{
							if (HasValue()) {
								sb.Append ("{\n");
								if (pack.HasValue) {
									sb.AppendIdent (depth + 1);
									sb.Append ("pack = ");
									sb.Append (pack.Value);
									sb.Append ('\n');
								}
								if (!string.IsNullOrEmpty(end)) {
									sb.AppendIdent (depth + 1);
									sb.Append ("end = ");
									sb.Append (end);
									sb.Append ('\n');
								}
								if (!string.IsNullOrEmpty(start)) {
									sb.AppendIdent (depth + 1);
									sb.Append ("start = ");
									sb.Append (start);
									sb.Append ('\n');
								}
								sb.AppendIdent (depth);
								sb.Append ('}');
							} else {
								sb.Append ("<empty>");
							}
						}
						/// <summary>
						/// Same null-when-unset result as the other record classes. Keys match the
						/// field names exactly.
						/// </summary>
						public Foundation.NSDictionary ToNSDictionary()
						{
							Foundation.NSMutableDictionary dictionary = null;
							if (pack.HasValue) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("pack");
								var value = new Foundation.NSNumber (pack.Value);
								dictionary.TryAdd (key, value);
							}
							if (!string.IsNullOrEmpty(end)) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("end");
								var value = new Foundation.NSString (end);
								dictionary.TryAdd (key, value);
							}
							if (!string.IsNullOrEmpty(start)) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("start");
								var value = new Foundation.NSString (start);
								dictionary.TryAdd (key, value);
							}
							return dictionary;
						}
					}
					/// <summary>
					/// Eleven optional fields. Every numeric field is a float?, including the
					/// counts levelsplayed, secondspassed and secondsleft, so those are printed and
					/// sent as floats.
					/// </summary>
					public class Marble_event
					{
						public string end;
						public string start;
						public float? levelsplayed;
						public float? secondspassed;
						public float? goal_1;
						public float? goal_2;
						public float? goal_3;
						public float? goal_4;
						public float? secondsleft;
						public float? amount_cur;
						public string name;
						public bool HasValue()
						{
							// True when any of the eleven fields is set, with strings needing to
							// be non-empty.
							return !string.IsNullOrEmpty(end) || !string.IsNullOrEmpty(start) || levelsplayed.HasValue || secondspassed.HasValue || goal_1.HasValue || goal_2.HasValue || goal_3.HasValue || goal_4.HasValue || secondsleft.HasValue || amount_cur.HasValue || !string.IsNullOrEmpty(name);
						}
						/// <summary>
						/// Writes the set fields in declaration order, from end through name, one
						/// per line at depth + 1.
						/// </summary>
						public void ToString(System.Text.StringBuilder sb, int depth = 0)
						{
							if (HasValue()) {
								sb.Append ("{\n");
								if (!string.IsNullOrEmpty(end)) {
									sb.AppendIdent (depth + 1);
									sb.Append ("end = ");
									sb.Append (end);
									sb.Append ('\n');
								}
								if (!string.IsNullOrEmpty(start)) {
									sb.AppendIdent (depth + 1);
									sb.Append ("start = ");
									sb.Append (start);
									sb.Append ('\n');
								}
								if (levelsplayed.HasValue) {
									sb.AppendIdent (depth + 1);
									sb.Append ("levelsplayed = ");
									sb.Append (levelsplayed.Value);
									sb.Append ('\n');
								}
								if (secondspassed.HasValue) {
									sb.AppendIdent (depth + 1);
									sb.Append ("secondspassed = ");
									sb.Append (secondspassed.Value);
									sb.Append ('\n');
								}
								// Each goal is checked on its own, so goal_2 can appear in the
								// output while goal_1 is absent.
								if (goal_1.HasValue) {
									sb.AppendIdent (depth + 1);
									sb.Append ("goal_1 = ");
									sb.Append (goal_1.Value);
									sb.Append ('\n');
								}
								if (goal_2.HasValue) {
									sb.AppendIdent (depth + 1);
									sb.Append ("goal_2 = ");
									sb.Append (goal_2.Value);
									sb.Append ('\n');
								}
								if (goal_3.HasValue) {
									sb.AppendIdent (depth + 1);
									sb.Append ("goal_3 = ");
									sb.Append (goal_3.Value);
									sb.Append ('\n');
								}
								if (goal_4.HasValue) {
									sb.AppendIdent (depth + 1);
									sb.Append ("goal_4 = ");
									sb.Append (goal_4.Value);
									sb.Append ('\n');
								}
								if (secondsleft.HasValue) {
									sb.AppendIdent (depth + 1);
									sb.Append ("secondsleft = ");
									sb.Append (secondsleft.Value);
									sb.Append ('\n');
								}
								if (amount_cur.HasValue) {
									sb.AppendIdent (depth + 1);
									sb.Append ("amount_cur = ");
									sb.Append (amount_cur.Value);
									sb.Append ('\n');
								}
								if (!string.IsNullOrEmpty(name)) {
									sb.AppendIdent (depth + 1);
									sb.Append ("name = ");
									sb.Append (name);
									sb.Append ('\n');
								}
								// Closing brace at the enclosing depth, with no newline after it.
								sb.AppendIdent (depth);
								sb.Append ('}');
							} else {
								sb.Append ("<empty>");
							}
						}
						/// <summary>
						/// Adds one pair per set field, using NSString for end, start and name and
						/// NSNumber for every float. It returns null when all eleven are unset.
						/// </summary>
						public Foundation.NSDictionary ToNSDictionary()
						{
							Foundation.NSMutableDictionary dictionary = null;
							if (!string.IsNullOrEmpty(end)) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("end");
								var value = new Foundation.NSString (end);
								dictionary.TryAdd (key, value);
							}
							if (!string.IsNullOrEmpty(start)) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("start");
								var value = new Foundation.NSString (start);
								dictionary.TryAdd (key, value);
							}
							if (levelsplayed.HasValue) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("levelsplayed");
								var value = new Foundation.NSNumber (levelsplayed.Value);
								dictionary.TryAdd (key, value);
							}
							if (secondspassed.HasValue) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("secondspassed");
								var value = new Foundation.NSNumber (secondspassed.Value);
								dictionary.TryAdd (key, value);
							}
							if (goal_1.HasValue) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("goal_1");
								var value = new Foundation.NSNumber (goal_1.Value);
								dictionary.TryAdd (key, value);
							}
							if (goal_2.HasValue) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("goal_2");
								var value = new Foundation.NSNumber (goal_2.Value);
								dictionary.TryAdd (key, value);
							}
							if (goal_3.HasValue) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("goal_3");
								var value = new Foundation.NSNumber (goal_3.Value);
								dictionary.TryAdd (key, value);
							}
							if (goal_4.HasValue) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("goal_4");
								var value = new Foundation.NSNumber (goal_4.Value);
								dictionary.TryAdd (key, value);
							}
							if (secondsleft.HasValue) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("secondsleft");
								var value = new Foundation.NSNumber (secondsleft.Value);
								dictionary.TryAdd (key, value);
							}
							if (amount_cur.HasValue) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("amount_cur");
								var value = new Foundation.NSNumber (amount_cur.Value);
								dictionary.TryAdd (key, value);
							}
							if (!string.IsNullOrEmpty(name)) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("name");
								var value = new Foundation.NSString (name);
								dictionary.TryAdd (key, value);
							}
							// Null only when every one of the eleven checks failed.
							return dictionary;
						}
					}
					/// <summary>
					/// Nine optional fields mixing strings, int? ids and float? measures. The
					/// dictionary form treats the two numeric kinds differently, as noted in
					/// ToNSDictionary.
					/// </summary>
					public class Tournament
					{
						public string start;
						public string name;
						public int? group_id;
						public int? league_id;
						public float? score;
						public int? sub_league_id;
						public string end;
						public float? group_size;
						public float? rank;
						public bool HasValue()
						{
							// Any one of the nine fields being set is enough, so a record with
							// only rank set is not empty.
							return !string.IsNullOrEmpty(start) || !string.IsNullOrEmpty(name) || group_id.HasValue || league_id.HasValue || score.HasValue || sub_league_id.HasValue || !string.IsNullOrEmpty(end) || group_size.HasValue || rank.HasValue;
						}
						public void ToString(System.Text.StringBuilder sb, int depth = 0)
						{
							if (HasValue()) {
								sb.Append ("{\n");
								if (!string.IsNullOrEmpty(start)) {
									sb.AppendIdent (depth + 1);
									sb.Append ("start = ");
									sb.Append (start);
									sb.Append ('\n');
								}
								if (!string.IsNullOrEmpty(name)) {
									sb.AppendIdent (depth + 1);
									sb.Append ("name = ");
									sb.Append (name);
									sb.Append ('\n');
								}
								// An int id prints as a plain integer, for example "group_id =
								// 42".
								if (group_id.HasValue) {
									sb.AppendIdent (depth + 1);
									sb.Append ("group_id = ");
									sb.Append (group_id.Value);
									sb.Append ('\n');
								}
								if (league_id.HasValue) {
									sb.AppendIdent (depth + 1);
									sb.Append ("league_id = ");
									sb.Append (league_id.Value);
									sb.Append ('\n');
								}
								// score is a float and follows the current culture's number format
								// in this text.
								if (score.HasValue) {
									sb.AppendIdent (depth + 1);
									sb.Append ("score = ");
									sb.Append (score.Value);
									sb.Append ('\n');
								}
								if (sub_league_id.HasValue) {
									sb.AppendIdent (depth + 1);
									sb.Append ("sub_league_id = ");
									sb.Append (sub_league_id.Value);
									sb.Append ('\n');
								}
								if (!string.IsNullOrEmpty(end)) {
									sb.AppendIdent (depth + 1);
									sb.Append ("end = ");
									sb.Append (end);
									sb.Append ('\n');
								}
								if (group_size.HasValue) {
									sb.AppendIdent (depth + 1);
									sb.Append ("group_size = ");
									sb.Append (group_size.Value);
									sb.Append ('\n');
								}
								if (rank.HasValue) {
									sb.AppendIdent (depth + 1);
									sb.Append ("rank = ");
									sb.Append (rank.Value);
									sb.Append ('\n');
								}
								// Closes the block at the caller's depth.
								sb.AppendIdent (depth);
								sb.Append ('}');
							} else {
								sb.Append ("<empty>");
							}
						}
						/// <summary>
						/// Strings become NSString values and float fields become NSNumber values.
						/// The three int ids, group_id, league_id and sub_league_id, are turned
						/// into text first, so they arrive as NSString. The method returns null
						/// when no field is set.
						/// </summary>
						public Foundation.NSDictionary ToNSDictionary()
						{
							Foundation.NSMutableDictionary dictionary = null;
							if (!string.IsNullOrEmpty(start)) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("start");
								var value = new Foundation.NSString (start);
								dictionary.TryAdd (key, value);
							}
							if (!string.IsNullOrEmpty(name)) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("name");
								var value = new Foundation.NSString (name);
								dictionary.TryAdd (key, value);
							}
							if (group_id.HasValue) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("group_id");
								// group_id = 42 is stored as the NSString "42", not as NSNumber
								// 42, so readers of the dictionary must expect a string for this
								// key.
								var value = new Foundation.NSString (group_id.Value.ToString ());
								dictionary.TryAdd (key, value);
							}
							if (league_id.HasValue) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("league_id");
								var value = new Foundation.NSString (league_id.Value.ToString ());
								dictionary.TryAdd (key, value);
							}
							if (score.HasValue) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("score");
								// Unlike the ids, score stays numeric as an NSNumber.
								var value = new Foundation.NSNumber (score.Value);
								dictionary.TryAdd (key, value);
							}
							if (sub_league_id.HasValue) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("sub_league_id");
								// Stored as text in the same way as group_id and league_id.
								var value = new Foundation.NSString (sub_league_id.Value.ToString ());
								dictionary.TryAdd (key, value);
							}
							if (!string.IsNullOrEmpty(end)) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("end");
								var value = new Foundation.NSString (end);
								dictionary.TryAdd (key, value);
							}
							if (group_size.HasValue) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("group_size");
								// group_size is a float and is stored as an NSNumber, even though
								// the group sizes it holds are whole counts.
								var value = new Foundation.NSNumber (group_size.Value);
								dictionary.TryAdd (key, value);
							}
							if (rank.HasValue) {
								if (dictionary == null) {
									dictionary = new Foundation.NSMutableDictionary ();
								}
								var key = new Foundation.NSString ("rank");
								var value = new Foundation.NSNumber (rank.Value);
								dictionary.TryAdd (key, value);
							}
							// Null when none of the nine fields was set.
							return dictionary;
						}
					}
					public partial class Marathon
					{
						/// <summary>
						/// Marathon keeps six optional fields: end, start, time_left, city,
						/// start_level and end_level. HasValue and ToString below check them in
						/// that order.
						/// </summary>
						public string end;
						public string start;
						public float? time_left;
						public string city;
						public float? start_level;
						public float? end_level;
						public bool HasValue()
						{
							// True when any string is non-empty or any of the three floats is
							// non-null.
							return !string.IsNullOrEmpty(end) || !string.IsNullOrEmpty(start) || time_left.HasValue || !string.IsNullOrEmpty(city) || start_level.HasValue || end_level.HasValue;
						}
						/// <summary>
						/// Same layout as the other ToString methods. The set fields go one per
						/// line at depth + 1, the closing brace goes at depth, and "&lt;empty&gt;"
						/// is written when nothing is set.
						/// </summary>
						public void ToString(System.Text.StringBuilder sb, int depth = 0)
						{
							if (HasValue()) {
								sb.Append ("{\n");
								if (!string.IsNullOrEmpty(end)) {
									sb.AppendIdent (depth + 1);
									sb.Append ("end = ");
									sb.Append (end);
									sb.Append ('\n');
								}
								if (!string.IsNullOrEmpty(start)) {
									sb.AppendIdent (depth + 1);
									sb.Append ("start = ");
									sb.Append (start);
									sb.Append ('\n');
								}
								if (time_left.HasValue) {
									sb.AppendIdent (depth + 1);
									sb.Append ("time_left = ");
									sb.Append (time_left.Value);
									sb.Append ('\n');
								}
								// city = "" is treated as unset and left out of the text.
								if (!string.IsNullOrEmpty(city)) {
									sb.AppendIdent (depth + 1);
									sb.Append ("city = ");
									sb.Append (city);
									sb.Append ('\n');
								}
								if (start_level.HasValue) {
									sb.AppendIdent (depth + 1);
									sb.Append ("start_level = ");
									sb.Append (start_level.Value);
									sb.Append ('\n');
								}
								if (end_level.HasValue) {
									sb.AppendIdent (depth + 1);
									sb.Append ("end_level = ");
									sb.Append (end_level.Value);
									sb.Append ('\n');
								}
								// The closing brace lines up with the caller's indent, with no
								// newline after it.
								sb.AppendIdent (depth);
								sb.Append ('}');
							} else {
								sb.Append ("<empty>");
							}
						}
					}
				}
			}
		}
	}
}
