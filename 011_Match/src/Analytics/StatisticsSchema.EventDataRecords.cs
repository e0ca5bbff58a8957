/*
 * Holds optional analytics values as nested classes whose fields are nullable numbers, nullable
 * bools or strings, and renders each object either as an indented text dump or as a Foundation
 * NSDictionary. Every class follows one contract: HasValue says whether any field is set,
 * ToString(StringBuilder, depth) appends a brace block listing only the set fields or the word
 * <empty>, and ToNSDictionary builds a dictionary of only the set fields, returning null when
 * there are none. A null nullable and a null or empty string both count as absent, so neither
 * reaches the text or the dictionary. Event composes the sub-event records by recursing into each
 * non-null child with depth + 1 and nesting each child's dictionary under that field's name.
 */
using Foundation;
using System.Text;
using Yuzu;

namespace Match.Analytics
{
	public partial class StatisticsSchema
	{
		public partial class Data
		{
			public partial class EventData
			{
				/// <summary>
				/// Parameterless constructor with an empty body, so creating an EventData sets
				/// nothing.
				/// </summary>
				public EventData() {}

				/// <summary>
				/// Wraps a single optional numeric Id; when Id is null the record counts as empty
				/// in every method below.
				/// </summary>
				public class Notification
				{
					/// <summary>
					/// Id
					/// </summary>
					public float? Id;

					/// <summary>
					/// True only when Id is set; ToString and ToNSDictionary use the same test, so
					/// the three methods agree on what counts as empty.
					/// </summary>
					public bool HasValue()
					{
						return Id.HasValue;
					}

					/// <summary>
					/// Appends to the caller's builder instead of returning a string, so nested
					/// records can write into their parent's output. With Id = 3 and depth 0 the
					/// output is an opening brace and newline, AppendIdent(1) then "Id = 3" and a
					/// newline, then AppendIdent(0) and a closing brace with no trailing newline.
					/// Being an overload that takes parameters, it leaves object.ToString()
					/// unchanged.
					/// </summary>
					public void ToString(StringBuilder sb, int depth = 0)
					{
						if (HasValue())
						{
							sb.Append("{\n");
							// Repeats the null test from HasValue so that, as in the classes with
							// several fields, only set fields are listed; with one field it always
							// passes here.
							if (Id != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("Id = ");
								// StringBuilder.Append(float) formats with the current culture, so
								// a value such as 1.5 can appear with a comma as the decimal
								// separator on some devices.
								sb.Append(Id.Value);
								sb.Append('\n');
							}
							sb.AppendIdent(depth);
							sb.Append('}');
						}
						else
						{
							// Written in place of an empty brace pair, so a record with nothing
							// set shows as the single word <empty> at its position.
							sb.Append("<empty>");
						}
					}

					/// <summary>
					/// Returns null rather than an empty dictionary when Id is unset; the same
					/// convention is what lets Event.ToNSDictionary skip children that produce
					/// null.
					/// </summary>
					public NSDictionary ToNSDictionary()
					{
						NSMutableDictionary nsDict = null;
						if (Id != null)
						{
							// The dictionary is created lazily on the first present field, which
							// is what makes the result null when no field is set.
							nsDict ??= [];
							NSString key = new NSString("Id");
							// NSNumber wraps the float, so the key maps to a numeric Foundation
							// value rather than a string.
							NSNumber value = new NSNumber(Id.Value);
							nsDict.TryAdd(key, value);
						}
						return nsDict;
					}
				}
				/// <summary>
				/// Two optional strings; a null and an empty string are treated alike as absent in
				/// every method.
				/// </summary>
				public class Iap
				{
					public string location;

					public string transaction_id;

					/// <summary>
					/// Example: location = "" and transaction_id = null gives false, so ToString
					/// writes &lt;empty&gt; and ToNSDictionary returns null.
					/// </summary>
					public bool HasValue()
					{
						return !string.IsNullOrEmpty(location) || !string.IsNullOrEmpty(transaction_id);
					}

					/// <summary>
					/// Strings are appended as they are, without quotes or escaping, one field per
					/// line.
					/// </summary>
					public void ToString(StringBuilder sb, int depth = 0)
					{
						if (HasValue())
						{
							sb.Append("{\n");
							if (!string.IsNullOrEmpty(location))
							{
								sb.AppendIdent(depth + 1);
								sb.Append("location = ");
								sb.Append(location);
								sb.Append('\n');
							}
							if (!string.IsNullOrEmpty(transaction_id))
							{
								sb.AppendIdent(depth + 1);
								sb.Append("transaction_id = ");
								sb.Append(transaction_id);
								sb.Append('\n');
							}
							sb.AppendIdent(depth);
							sb.Append('}');
						}
						else
						{
							sb.Append("<empty>");
						}
					}

					/// <summary>
					/// Each present string becomes an NSString under a key equal to the field name;
					/// with only transaction_id set, the dictionary holds one entry.
					/// </summary>
					public NSDictionary ToNSDictionary()
					{
						NSMutableDictionary nsDict = null;
						if (!string.IsNullOrEmpty(location))
						{
							nsDict ??= [];
							NSString key = new NSString("location");
							NSString value = new NSString(location);
							nsDict.TryAdd(key, value);
						}
						if (!string.IsNullOrEmpty(transaction_id))
						{
							nsDict ??= [];
							NSString key = new NSString("transaction_id");
							NSString value = new NSString(transaction_id);
							nsDict.TryAdd(key, value);
						}
						return nsDict;
					}
				}
				/// <summary>
				/// Eight optional float counters handled identically: each is reported in the text
				/// and the dictionary only when non-null, in declaration order.
				/// </summary>
				public class Bonus
				{

					public float? total_seen;

					public float? bonus_on_bonus;

					public float? bonus_on_marble;

					public float? super_on_super;

					public float? super_on_bonus;

					public float? total_used;

					public float? kites;

					public float? super_on_marble;

					/// <summary>
					/// Any single set counter makes the record non-empty; a value of 0 still counts
					/// as set, since only HasValue is tested and never the number itself.
					/// </summary>
					public bool HasValue()
					{
						return total_seen.HasValue ||
							bonus_on_bonus.HasValue ||
							bonus_on_marble.HasValue ||
							super_on_super.HasValue ||
							super_on_bonus.HasValue ||
							total_used.HasValue ||
							kites.HasValue ||
							super_on_marble.HasValue;
					}

					/// <summary>
					/// Lines come out in the fixed order total_seen through super_on_marble,
					/// whichever subset is set. With only kites = 2 at depth 1: a brace and
					/// newline, AppendIdent(2) then "kites = 2" and a newline, then AppendIdent(1)
					/// and the closing brace.
					/// </summary>
					public void ToString(StringBuilder sb, int depth = 0)
					{
						if (HasValue())
						{
							sb.Append("{\n");
							if (total_seen != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("total_seen = ");
								sb.Append(total_seen.Value);
								sb.Append('\n');
							}
							if (bonus_on_bonus != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("bonus_on_bonus = ");
								sb.Append(bonus_on_bonus.Value);
								sb.Append('\n');
							}
							if (bonus_on_marble != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("bonus_on_marble = ");
								sb.Append(bonus_on_marble.Value);
								sb.Append('\n');
							}
							if (super_on_super != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("super_on_super = ");
								sb.Append(super_on_super.Value);
								sb.Append('\n');
							}
							if (super_on_bonus != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("super_on_bonus = ");
								sb.Append(super_on_bonus.Value);
								sb.Append('\n');
							}
							if (total_used != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("total_used = ");
								sb.Append(total_used.Value);
								sb.Append('\n');
							}
							if (kites != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("kites = ");
								sb.Append(kites.Value);
								sb.Append('\n');
							}
							if (super_on_marble != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("super_on_marble = ");
								sb.Append(super_on_marble.Value);
								sb.Append('\n');
							}
							sb.AppendIdent(depth);
							sb.Append('}');
						}
						else
						{
							sb.Append("<empty>");
						}
					}

					/// <summary>
					/// Same lazy-dictionary pattern as Notification, repeated per counter; every
					/// value is an NSNumber, so a zero is kept as a number rather than dropped.
					/// </summary>
					public NSDictionary ToNSDictionary()
					{
						NSMutableDictionary nsDict = null;
						if (total_seen != null)
						{
							nsDict ??= [];
							NSString key = new NSString("total_seen");
							NSNumber value = new NSNumber(total_seen.Value);
							nsDict.TryAdd(key, value);
						}
						if (bonus_on_bonus != null)
						{
							nsDict ??= [];
							NSString key = new NSString("bonus_on_bonus");
							NSNumber value = new NSNumber(bonus_on_bonus.Value);
							nsDict.TryAdd(key, value);
						}
						if (bonus_on_marble != null)
						{
							nsDict ??= [];
							NSString key = new NSString("bonus_on_marble");
							NSNumber value = new NSNumber(bonus_on_marble.Value);
							nsDict.TryAdd(key, value);
						}
						if (super_on_super != null)
						{
							nsDict ??= [];
							NSString key = new NSString("super_on_super");
							NSNumber value = new NSNumber(super_on_super.Value);
							nsDict.TryAdd(key, value);
						}
						if (super_on_bonus != null)
						{
							nsDict ??= [];
							NSString key = new NSString("super_on_bonus");
							NSNumber value = new NSNumber(super_on_bonus.Value);
							nsDict.TryAdd(key, value);
						}
						if (total_used != null)
						{
							nsDict ??= [];
							NSString key = new NSString("total_used");
							NSNumber value = new NSNumber(total_used.Value);
							nsDict.TryAdd(key, value);
						}
						if (kites != null)
						{
							nsDict ??= [];
							NSString key = new NSString("kites");
							NSNumber value = new NSNumber(kites.Value);
							nsDict.TryAdd(key, value);
						}
						if (super_on_marble != null)
						{
							nsDict ??= [];
							NSString key = new NSString("super_on_marble");
							NSNumber value = new NSNumber(super_on_marble.Value);
							nsDict.TryAdd(key, value);
						}
						return nsDict;
					}
				}
				/// <summary>
				/// Mixes a nullable bool with two strings; the bool is absent only when null, so
				/// is_free = false is still reported.
				/// </summary>
				public class Transaction
				{

					public bool? is_free;

					public string collect;

					public string spend;

					public bool HasValue()
					{
						return is_free.HasValue ||
							!string.IsNullOrEmpty(collect) ||
							!string.IsNullOrEmpty(spend);
					}

					public void ToString(StringBuilder sb, int depth = 0)
					{
						if (HasValue())
						{
							sb.Append("{\n");
							if (is_free != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("is_free = ");
								// StringBuilder.Append(bool) writes True or False.
								sb.Append(is_free.Value);
								sb.Append('\n');
							}
							if (!string.IsNullOrEmpty(collect))
							{
								sb.AppendIdent(depth + 1);
								sb.Append("collect = ");
								sb.Append(collect);
								sb.Append('\n');
							}
							if (!string.IsNullOrEmpty(spend))
							{
								sb.AppendIdent(depth + 1);
								sb.Append("spend = ");
								sb.Append(spend);
								sb.Append('\n');
							}
							sb.AppendIdent(depth);
							sb.Append('}');
						}
						else
						{
							sb.Append("<empty>");
						}
					}

					public NSDictionary ToNSDictionary()
					{
						NSMutableDictionary nsDict = null;
						if (is_free != null)
						{
							nsDict ??= [];
							NSString key = new NSString("is_free");
							// The bool goes through NSObject.FromObject instead of the NSNumber
							// constructor used for the float fields, and is held as an NSObject
							// here.
							NSObject value = NSObject.FromObject(is_free.Value);
							nsDict.TryAdd(key, value);
						}
						if (!string.IsNullOrEmpty(collect))
						{
							nsDict ??= [];
							NSString key = new NSString("collect");
							NSString value = new NSString(collect);
							nsDict.TryAdd(key, value);
						}
						if (!string.IsNullOrEmpty(spend))
						{
							nsDict ??= [];
							NSString key = new NSString("spend");
							NSString value = new NSString(spend);
							nsDict.TryAdd(key, value);
						}
						return nsDict;
					}
				}
				/// <summary>
				/// Three optional floats; nothing in this class ties net to source and sink, so
				/// each is stored and reported exactly as assigned.
				/// </summary>
				public class Netcoins
				{

					public float? source;

					public float? sink;

					public float? net;

					/// <summary>
					/// Example: source = 10 with sink and net null gives true, and the dump then
					/// holds the single line "source = 10".
					/// </summary>
					public bool HasValue()
					{
						return source.HasValue ||
							sink.HasValue ||
							net.HasValue;
					}

					/// <summary>
					/// Same block layout as the other records: opening brace, one indented line per
					/// set field, closing brace at the given depth.
					/// </summary>
					public void ToString(StringBuilder sb, int depth = 0)
					{
						if (HasValue())
						{
							sb.Append("{\n");
							if (source != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("source = ");
								sb.Append(source.Value);
								sb.Append('\n');
							}
							if (sink != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("sink = ");
								sb.Append(sink.Value);
								sb.Append('\n');
							}
							if (net != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("net = ");
								sb.Append(net.Value);
								sb.Append('\n');
							}
							sb.AppendIdent(depth);
							sb.Append('}');
						}
						else
						{
							sb.Append("<empty>");
						}
					}

					/// <summary>
					/// Returns null when all three fields are unset, otherwise a dictionary with
					/// one NSNumber per set field.
					/// </summary>
					public NSDictionary ToNSDictionary()
					{
						NSMutableDictionary nsDict = null;
						if (source != null)
						{
							nsDict ??= [];
							NSString key = new NSString("source");
							NSNumber value = new NSNumber(source.Value);
							nsDict.TryAdd(key, value);
						}
						if (sink != null)
						{
							nsDict ??= [];
							NSString key = new NSString("sink");
							NSNumber value = new NSNumber(sink.Value);
							nsDict.TryAdd(key, value);
						}
						if (net != null)
						{
							nsDict ??= [];
							NSString key = new NSString("net");
							NSNumber value = new NSNumber(net.Value);
							nsDict.TryAdd(key, value);
						}
						return nsDict;
					}
				}
				public partial class Event
				{
					/// <summary>
					/// Each field holds one sub-event record; any of them may be null, and null
					/// fields are left out of both the dump and the dictionary.
					/// </summary>
					public Travel_jar travel_jar;

					public Building_rush building_rush;

					public Hard_everest hard_everest;

					public Everest everest;

					public Great_barrier great_barrier;

					public Marble_event marble_event;

					public Tournament tournament;

					public Marathon marathon;

					public Live_ops_lite live_ops_lite;

					public Decorative_event decorative_event;

					public Backpack_event backpack_event;

					public Eoc_tournament eoc_tournament;

					public Exclusive_backpack_event exclusive_backpack_event;

					public Bingo bingo;

					public Cascade_event cascade_event;

					public Ticket_mania ticket_mania;

					public Buildyourisland buildyourisland;

					public Team_tournament team_tournament;

					public Time_trial time_trial;

					/// <summary>
					/// Checks only whether child references are non-null, not whether the children
					/// hold data: an Event whose only child is an empty Travel_jar returns true and
					/// ToString prints travel_jar = &lt;empty&gt;, yet ToNSDictionary returns null
					/// if that child's dictionary is null.
					/// </summary>
					public bool HasValue()
					{
						return travel_jar != null ||
							building_rush != null ||
							hard_everest != null ||
							everest != null ||
							great_barrier != null ||
							marble_event != null ||
							tournament != null ||
							marathon != null ||
							live_ops_lite != null ||
							decorative_event != null ||
							backpack_event != null ||
							eoc_tournament != null ||
							exclusive_backpack_event != null ||
							bingo != null ||
							cascade_event != null ||
							ticket_mania != null ||
							buildyourisland != null ||
							team_tournament != null ||
							time_trial != null ||
							travel_pass != null;
					}

					/// <summary>
					/// Recurses into each non-null child with depth + 1 so the child's closing
					/// brace lines up with its own key line; the newline appended after each call
					/// is needed because the child methods end without one.
					/// </summary>
					public void ToString(StringBuilder sb, int depth = 0)
					{
						if (HasValue())
						{
							sb.Append("{\n");
							if (travel_jar != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("travel_jar = ");
								travel_jar.ToString(sb, depth + 1);
								sb.Append('\n');
							}
							if (building_rush != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("building_rush = ");
								building_rush.ToString(sb, depth + 1);
								sb.Append('\n');
							}
							if (hard_everest != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("hard_everest = ");
								hard_everest.ToString(sb, depth + 1);
								sb.Append('\n');
							}
							if (everest != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("everest = ");
								everest.ToString(sb, depth + 1);
								sb.Append('\n');
							}
							if (great_barrier != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("great_barrier = ");
								great_barrier.ToString(sb, depth + 1);
								sb.Append('\n');
							}
							if (marble_event != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("marble_event = ");
								marble_event.ToString(sb, depth + 1);
								sb.Append('\n');
							}
							if (tournament != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("tournament = ");
								tournament.ToString(sb, depth + 1);
								sb.Append('\n');
							}
							if (marathon != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("marathon = ");
								marathon.ToString(sb, depth + 1);
								sb.Append('\n');
							}
							if (live_ops_lite != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("live_ops_lite = ");
								live_ops_lite.ToString(sb, depth + 1);
								sb.Append('\n');
							}
							if (decorative_event != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("decorative_event = ");
								decorative_event.ToString(sb, depth + 1);
								sb.Append('\n');
							}
							if (backpack_event != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("backpack_event = ");
								backpack_event.ToString(sb, depth + 1);
								sb.Append('\n');
							}
							if (eoc_tournament != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("eoc_tournament = ");
								eoc_tournament.ToString(sb, depth + 1);
								sb.Append('\n');
							}
							if (exclusive_backpack_event != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("exclusive_backpack_event = ");
								exclusive_backpack_event.ToString(sb, depth + 1);
								sb.Append('\n');
							}
							if (bingo != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("bingo = ");
								bingo.ToString(sb, depth + 1);
								sb.Append('\n');
							}
							if (cascade_event != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("cascade_event = ");
								cascade_event.ToString(sb, depth + 1);
								sb.Append('\n');
							}
							if (ticket_mania != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("ticket_mania = ");
								ticket_mania.ToString(sb, depth + 1);
								sb.Append('\n');
							}
							if (buildyourisland != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("buildyourisland = ");
								buildyourisland.ToString(sb, depth + 1);
								sb.Append('\n');
							}
							if (team_tournament != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("team_tournament = ");
								team_tournament.ToString(sb, depth + 1);
								sb.Append('\n');
							}
							if (time_trial != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("time_trial = ");
								time_trial.ToString(sb, depth + 1);
								sb.Append('\n');
							}
							if (travel_pass != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("travel_pass = ");
								travel_pass.ToString(sb, depth + 1);
								sb.Append('\n');
							}
							sb.AppendIdent(depth);
							sb.Append('}');
						}
						else
						{
							sb.Append("<empty>");
						}
					}

					/// <summary>
					/// Nests each child's dictionary under the child's field name; a null child and
					/// a child whose ToNSDictionary returns null both add no key.
					/// </summary>
					public NSDictionary ToNSDictionary()
					{
						NSMutableDictionary nsDict = null;

						// Local function that captures nsDict, so its ??= assignment updates the
						// outer variable and later calls reuse the same dictionary.
						void AddChild(string name, NSDictionary child)
						{
							if (child != null)
							{
								nsDict ??= [];
								NSString key = new NSString(name);
								nsDict.TryAdd(key, child);
							}
						}

						// The ?. operator yields null for an unset child, which AddChild ignores,
						// so no child method is called through a null reference.
						AddChild("travel_jar", travel_jar?.ToNSDictionary());
						AddChild("building_rush", building_rush?.ToNSDictionary());
						AddChild("hard_everest", hard_everest?.ToNSDictionary());
						AddChild("everest", everest?.ToNSDictionary());
						AddChild("great_barrier", great_barrier?.ToNSDictionary());
						AddChild("marble_event", marble_event?.ToNSDictionary());
						AddChild("tournament", tournament?.ToNSDictionary());
						AddChild("marathon", marathon?.ToNSDictionary());
						AddChild("live_ops_lite", live_ops_lite?.ToNSDictionary());
						AddChild("decorative_event", decorative_event?.ToNSDictionary());
						AddChild("backpack_event", backpack_event?.ToNSDictionary());
						AddChild("eoc_tournament", eoc_tournament?.ToNSDictionary());
						AddChild("exclusive_backpack_event", exclusive_backpack_event?.ToNSDictionary());
						AddChild("bingo", bingo?.ToNSDictionary());
						AddChild("cascade_event", cascade_event?.ToNSDictionary());
						AddChild("ticket_mania", ticket_mania?.ToNSDictionary());
						AddChild("buildyourisland", buildyourisland?.ToNSDictionary());
						AddChild("team_tournament", team_tournament?.ToNSDictionary());
						AddChild("time_trial", time_trial?.ToNSDictionary());
						AddChild("travel_pass", travel_pass?.ToNSDictionary());
						// Null when no child contributed an entry, following the same rule as the
						// leaf records, so an enclosing caller can skip this Event as well.
						return nsDict;
					}

					public partial class Travel_jar
					{

						/// <summary>
						/// Mixes optional floats with strings; start, end and iap are kept as raw
						/// strings and are neither parsed nor checked here.
						/// </summary>
						public float? coins_min;

						public string iap;

						public float? time_left;

						public float? coins_cur;

						public string start;

						public float? coins_max;

						public string end;

						/// <summary>
						/// Seven fields are checked; any set float or non-empty string makes the
						/// record non-empty.
						/// </summary>
						public bool HasValue()
						{
							return coins_min.HasValue ||
								!string.IsNullOrEmpty(iap) ||
								time_left.HasValue ||
								coins_cur.HasValue ||
								!string.IsNullOrEmpty(start) ||
								coins_max.HasValue ||
								!string.IsNullOrEmpty(end);
						}

						/// <summary>
						/// Writes fields in declaration order rather than grouped by kind, so
						/// coins_min comes before iap and coins_max follows start.
						/// </summary>
						public void ToString(StringBuilder sb, int depth = 0)
						{
							if (HasValue())
							{
								sb.Append("{\n");
								if (coins_min != null)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("coins_min = ");
									sb.Append(coins_min.Value);
									sb.Append('\n');
								}
								// An empty iap string is skipped exactly like a null one.
								if (!string.IsNullOrEmpty(iap))
								{
									sb.AppendIdent(depth + 1);
									sb.Append("iap = ");
									sb.Append(iap);
									sb.Append('\n');
								}
								if (time_left != null)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("time_left = ");
									sb.Append(time_left.Value);
									sb.Append('\n');
								}
								if (coins_cur != null)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("coins_cur = ");
									sb.Append(coins_cur.Value);
									sb.Append('\n');
								}
								if (!string.IsNullOrEmpty(start))
								{
									sb.AppendIdent(depth + 1);
									sb.Append("start = ");
									sb.Append(start);
									sb.Append('\n');
								}
								if (coins_max != null)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("coins_max = ");
									sb.Append(coins_max.Value);
									sb.Append('\n');
								}
								if (!string.IsNullOrEmpty(end))
								{
									sb.AppendIdent(depth + 1);
									sb.Append("end = ");
									sb.Append(end);
									sb.Append('\n');
								}
								// Closing brace at the record's own depth, while the field lines
								// above sit one level deeper.
								sb.AppendIdent(depth);
								sb.Append('}');
							}
							else
							{
								sb.Append("<empty>");
							}
						}
					}
				}
			}
		}
	}
}
