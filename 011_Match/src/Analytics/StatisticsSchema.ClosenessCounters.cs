/*
 * Converts the counters of a Closeness analytics event into Foundation NSDictionary objects and,
 * for the nested counter types, into indented debug text. Closeness.ToNSDictionary visits its
 * members in a fixed order. It asks each non-null member for its own dictionary and nests every
 * non-null result under a fixed snake_case key. Each nested class holds an optional num and denom
 * pair, and its methods depend on which of the two is set: a pair with neither set prints
 * "<empty>" and converts to null. At every level the dictionary is created only when a first entry
 * arrives, so callers get null, not an empty dictionary, when nothing is present.
 */
using System.Text;
using System.Text.Json.Serialization;
using Foundation;

namespace Match.Analytics;

public partial class StatisticsSchema
{
    public partial class Data
    {
        public partial class EventData
        {
            public partial class Closeness
            {
                /// <summary>
                /// Builds the event-level dictionary by calling each member's ToNSDictionary in the
                /// order written below and storing each non-null result under that member's name.
                /// Example: if art holds num 2, tiles holds denom 5 and every other member is null,
                /// the result has exactly two keys. "art" maps to a dictionary with "num" -&gt;
                /// "2", and "tiles" maps to one with "denom" -&gt; "5".
                /// </summary>
                public NSDictionary ToNSDictionary()
                {
                    // Stays null until some member actually yields a dictionary, so an event whose
                    // members are all null, or all present but empty, makes this method return
                    // null rather than an empty dictionary.
                    NSMutableDictionary result = null;
                    // A null member is skipped before anything is called on it, so a member that
                    // was never assigned adds no key and causes no null dereference.
                    if (art  != null)
                    {
                        // The member can exist and still return null from its own ToNSDictionary,
                        // for example an Art whose num and denom are both null; the check below
                        // drops that case, so no key maps to a null value.
                        var dict = art.ToNSDictionary();
                        if (dict != null)
                        {
                            // This lazy allocation is repeated in every block because any block
                            // may be the first to contribute. Allocating once at the top would
                            // turn the all-empty result from null into an empty dictionary, and
                            // callers that test for null would then see a value.
                            if (result == null)
                                result = new NSMutableDictionary();
                            // The key is a literal written to match the member name, not derived
                            // from it. Renaming the member leaves the emitted key unchanged, and
                            // changing the emitted key means editing this string.
                            var key = new NSString("art");
                            // The entry goes through Utility.TryAdd with dictionary, key and value
                            // all passed as NSObject. Each key literal appears in only one block
                            // of this method, so two blocks never target the same key.
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    // Time is handled exactly like art. Its denom-first field order inside Time
                    // does not affect the single "time" key added here.
                    if (time  != null)
                    {
                        var dict = time.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("time");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    // The sci, tiles and later blocks repeat the art pattern unchanged. A new
                    // counter needs a new block of the same four steps: null check, convert, null
                    // check, lazy allocate and add.
                    if (sci  != null)
                    {
                        var dict = sci.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("sci");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    if (tiles  != null)
                    {
                        var dict = tiles.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("tiles");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    // Multi-word members keep their underscores in the key, so this one is emitted
                    // as "ice_cubes_broken", not in camel case.
                    if (ice_cubes_broken  != null)
                    {
                        var dict = ice_cubes_broken.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("ice_cubes_broken");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    // exploded_area_bombs and exploded_line_bombs are separate members with
                    // separate keys. Each contributes or is omitted on its own, depending only on
                    // its own values.
                    if (exploded_area_bombs  != null)
                    {
                        var dict = exploded_area_bombs.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("exploded_area_bombs");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    if (tech  != null)
                    {
                        var dict = tech.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("tech");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    if (souvenirs  != null)
                    {
                        var dict = souvenirs.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("souvenirs");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    if (exploded_line_bombs  != null)
                    {
                        var dict = exploded_line_bombs.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("exploded_line_bombs");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    // match_arounds is converted through the same call as its siblings, and its
                    // result is subject to the same null filter before "match_arounds" is added.
                    if (match_arounds  != null)
                    {
                        var dict = match_arounds.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("match_arounds");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    if (hidden_objects  != null)
                    {
                        var dict = hidden_objects.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("hidden_objects");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    // A score or moves object that exists but returns null from ToNSDictionary
                    // leaves no "score" or "moves" key. A consumer of the dictionary therefore
                    // cannot tell an empty counter from an absent one.
                    if (score  != null)
                    {
                        var dict = score.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("score");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    if (moves  != null)
                    {
                        var dict = moves.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("moves");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    // trash_papers_destroyed and color_blockers each go under a key identical to
                    // the member name, underscores included.
                    if (trash_papers_destroyed  != null)
                    {
                        var dict = trash_papers_destroyed.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("trash_papers_destroyed");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    if (color_blockers  != null)
                    {
                        var dict = color_blockers.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("color_blockers");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    if (desert  != null)
                    {
                        var dict = desert.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("desert");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    if (walkers  != null)
                    {
                        var dict = walkers.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("walkers");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    if (lightnings  != null)
                    {
                        var dict = lightnings.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("lightnings");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    // The marble members are visited in the order 1, 2, 0, 3, 7, 4, with 5 further
                    // down. Each goes under its own key, so this order only decides which block
                    // allocates result, not which entries end up present.
                    if (marble1  != null)
                    {
                        var dict = marble1.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("marble1");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    if (marble2  != null)
                    {
                        var dict = marble2.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("marble2");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    if (marble0  != null)
                    {
                        var dict = marble0.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("marble0");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    if (marble3  != null)
                    {
                        var dict = marble3.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("marble3");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    if (marble7  != null)
                    {
                        var dict = marble7.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("marble7");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    if (marble4  != null)
                    {
                        var dict = marble4.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("marble4");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    // baking_mold, obstacle and carpet follow the same rule: they are added only
                    // when both the member and its converted dictionary are non-null.
                    if (baking_mold  != null)
                    {
                        var dict = baking_mold.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("baking_mold");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    if (obstacle  != null)
                    {
                        var dict = obstacle.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("obstacle");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    if (carpet  != null)
                    {
                        var dict = carpet.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("carpet");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    // extra_time and frozen_time are independent members with distinct keys.
                    // Setting one has no effect on whether the other appears.
                    if (extra_time  != null)
                    {
                        var dict = extra_time.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("extra_time");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    if (generator  != null)
                    {
                        var dict = generator.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("generator");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    if (marble5  != null)
                    {
                        var dict = marble5.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("marble5");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    if (sticker  != null)
                    {
                        var dict = sticker.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("sticker");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    // This is the last member visited. After this block, result holds between zero
                    // and 32 entries, one for each member that was non-null and produced a
                    // non-null dictionary.
                    if (frozen_time  != null)
                    {
                        var dict = frozen_time.ToNSDictionary();
                        if (dict != null)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("frozen_time");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)dict);
                        }
                    }

                    // The return type is NSDictionary although the instance is the mutable one
                    // built above. The value is null when no block added anything, so callers must
                    // null-check before nesting or sending it.
                    return result;
                }

                /// <summary>
                /// Holds the art counter as an optional num and denom pair. A pair with only one of
                /// the two set still counts as having a value, both when printed and when
                /// converted.
                /// </summary>
                public class Art
                {
                    /// <summary>
                    /// Either field may be null independently of the other. Zero is a real value:
                    /// num 0 still makes HasValue true and is printed and converted as 0.
                    /// </summary>
                    public int? num;
                    public int? denom;
                    
                    /// <summary>
                    /// Returns false only when both fields are null. That single case is what
                    /// ToString prints as "&lt;empty&gt;" and what ToNSDictionary turns into a null
                    /// result.
                    /// </summary>
                    public bool HasValue()
                    {
                        return (num.HasValue || denom.HasValue);
                    }

                    /// <summary>
                    /// Appends a brace block with one "name = value" line for each set field and
                    /// does not return a string. Field lines go one level deeper than depth and the
                    /// closing brace goes at depth. Example at depth 1 with num 3 and denom 10:
                    /// "{\n", indent 2 + "num = 3\n", indent 2 + "denom = 10\n", indent 1 + "}".
                    /// </summary>
                    public void ToString(StringBuilder sb, int depth =0)
                    {
                        // The opening brace gets no indentation, so it continues whatever the
                        // caller has already written on the current line.
                        if (HasValue() == true) {
                            sb.Append("{\n");

                            // Art prints num before denom, following its field order. Several
                            // sibling classes below declare and print denom first.
                            if (num.HasValue) {
                                // AppendIdent with depth + 1 prefixes each field line one level
                                // deeper than the block. The appended '\n' ends the line before
                                // the next field or the closing indent starts.
                                sb.AppendIdent(depth + 1);
                                sb.Append("num = ");
                                sb.Append(num.Value);
                                sb.Append('\n');
                            }

                            if (denom.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("denom = ");
                                sb.Append(denom.Value);
                                sb.Append('\n');
                            }
                            // The closing brace is indented with depth, not depth + 1, so it lines
                            // up with the level of the line that opened the block. No newline
                            // follows it, so the caller decides what comes next.
                            sb.AppendIdent(depth);
                            sb.Append('}');
                        }
                        else {
                            // With both fields null, the block collapses to "<empty>" with no
                            // braces and no trailing newline.
                            sb.Append("<empty>");
                        }
                    }

                    /// <summary>
                    /// Builds a dictionary with up to two entries, "num" and "denom". The values
                    /// are the decimal text of the ints wrapped in NSString, not numbers. Example:
                    /// num 7 with denom null gives one entry, "num" -&gt; "7".
                    /// </summary>
                    public NSDictionary ToNSDictionary()
                    {
                        // Stays null if neither field is set. Closeness.ToNSDictionary relies on
                        // that null to omit the "art" key entirely.
                        NSMutableDictionary result = null;
                        if (num.HasValue)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("num");
                            // The value is produced by string interpolation of the int and then
                            // wrapped in NSString, so 12 becomes the string "12".
                            var value = new NSString($"{num.Value}");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)value);
                        }

                        // This check does not depend on num, so a pair with only denom set still
                        // yields a one-entry dictionary.
                        if (denom.HasValue)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("denom");
                            var value = new NSString($"{denom.Value}");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)value);
                        }

                        // Returns null, one entry or two entries. It never returns an empty
                        // dictionary, because allocation happens only inside a branch that then
                        // adds a key.
                        return result;
                    }
                }

                /// <summary>
                /// Same shape as Art, but denom is declared first, and both the printed lines and
                /// the conversion checks follow that order.
                /// </summary>
                public class Time
                {
                    public int? denom;
                    public int? num;
                    
                    public bool HasValue()
                    {
                        return (denom.HasValue || num.HasValue);
                    }

                    /// <summary>
                    /// Example at depth 0 with denom 60 and num 45: "{\n", indent 1 + "denom =
                    /// 60\n", indent 1 + "num = 45\n", then "}" with no indentation.
                    /// </summary>
                    public void ToString(StringBuilder sb, int depth =0)
                    {
                        // HasValue gates the whole block, so a Time with both fields null prints
                        // "<empty>" instead of a pair of braces with nothing between them.
                        if (HasValue() == true) {
                            sb.Append("{\n");

                            if (denom.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("denom = ");
                                sb.Append(denom.Value);
                                sb.Append('\n');
                            }

                            if (num.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("num = ");
                                sb.Append(num.Value);
                                sb.Append('\n');
                            }
                            sb.AppendIdent(depth);
                            sb.Append('}');
                        }
                        else {
                            sb.Append("<empty>");
                        }
                    }

                    /// <summary>
                    /// Adds "denom" before "num". Because the two keys differ, the order only
                    /// decides which branch allocates the dictionary, not the final content.
                    /// </summary>
                    public NSDictionary ToNSDictionary()
                    {
                        // Null at this point is the answer for an empty Time. If neither branch
                        // runs, the method returns null and the "time" key is left out.
                        NSMutableDictionary result = null;
                        if (denom.HasValue)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("denom");
                            var value = new NSString($"{denom.Value}");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)value);
                        }

                        if (num.HasValue)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("num");
                            var value = new NSString($"{num.Value}");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)value);
                        }

                        return result;
                    }
                }

                /// <summary>
                /// Another optional denom and num pair. Its behavior matches Time line for line,
                /// and only the "sci" key that Closeness uses for it differs.
                /// </summary>
                public class Sci
                {
                    public int? denom;
                    public int? num;
                    
                    public bool HasValue()
                    {
                        return (denom.HasValue || num.HasValue);
                    }

                    /// <summary>
                    /// Example at depth 2 with only num 5 set: "{\n", indent 3 + "num = 5\n",
                    /// indent 2 + "}". The skipped denom line leaves no blank line behind.
                    /// </summary>
                    public void ToString(StringBuilder sb, int depth =0)
                    {
                        if (HasValue() == true) {
                            sb.Append("{\n");

                            if (denom.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("denom = ");
                                sb.Append(denom.Value);
                                sb.Append('\n');
                            }

                            if (num.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("num = ");
                                sb.Append(num.Value);
                                sb.Append('\n');
                            }
                            sb.AppendIdent(depth);
                            sb.Append('}');
                        }
                        else {
                            sb.Append("<empty>");
                        }
                    }

                    /// <summary>
                    /// Example: denom 0 with num null gives the single entry "denom" -&gt; "0".
                    /// Zero is written out and not treated as absent.
                    /// </summary>
                    public NSDictionary ToNSDictionary()
                    {
                        NSMutableDictionary result = null;
                        if (denom.HasValue)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("denom");
                            var value = new NSString($"{denom.Value}");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)value);
                        }

                        if (num.HasValue)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("num");
                            var value = new NSString($"{num.Value}");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)value);
                        }

                        return result;
                    }
                }

                /// <summary>
                /// The pair stored under "tiles". No relation between the two values is checked, so
                /// num greater than denom, or a denom of zero, passes through exactly as set.
                /// </summary>
                public class Tiles
                {
                    public int? denom;
                    public int? num;
                    
                    public bool HasValue()
                    {
                        return (denom.HasValue || num.HasValue);
                    }

                    /// <summary>
                    /// Each set field takes exactly one line, so the output is three lines when
                    /// both are set, two when one is set, and the single token "&lt;empty&gt;" when
                    /// neither is.
                    /// </summary>
                    public void ToString(StringBuilder sb, int depth =0)
                    {
                        if (HasValue() == true) {
                            sb.Append("{\n");

                            if (denom.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("denom = ");
                                sb.Append(denom.Value);
                                sb.Append('\n');
                            }

                            if (num.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("num = ");
                                sb.Append(num.Value);
                                sb.Append('\n');
                            }
                            sb.AppendIdent(depth);
                            sb.Append('}');
                        }
                        else {
                            sb.Append("<empty>");
                        }
                    }

                    /// <summary>
                    /// Example: denom 40 and num 12 give "denom" -&gt; "40" and "num" -&gt; "12".
                    /// The values are neither divided nor reduced; both are sent as separate
                    /// strings.
                    /// </summary>
                    public NSDictionary ToNSDictionary()
                    {
                        NSMutableDictionary result = null;
                        if (denom.HasValue)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("denom");
                            var value = new NSString($"{denom.Value}");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)value);
                        }

                        if (num.HasValue)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("num");
                            var value = new NSString($"{num.Value}");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)value);
                        }

                        return result;
                    }
                }

                /// <summary>
                /// The pair nested under the "ice_cubes_broken" key. Its members and output format
                /// are the same as Time's.
                /// </summary>
                public class Ice_cubes_broken
                {
                    public int? denom;
                    public int? num;
                    
                    public bool HasValue()
                    {
                        return (denom.HasValue || num.HasValue);
                    }

                    /// <summary>
                    /// Every field line ends with '\n' before the next AppendIdent call, so lines
                    /// never run together, even when only one field is present.
                    /// </summary>
                    public void ToString(StringBuilder sb, int depth =0)
                    {
                        if (HasValue() == true) {
                            sb.Append("{\n");

                            if (denom.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("denom = ");
                                sb.Append(denom.Value);
                                sb.Append('\n');
                            }

                            if (num.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("num = ");
                                sb.Append(num.Value);
                                sb.Append('\n');
                            }
                            sb.AppendIdent(depth);
                            sb.Append('}');
                        }
                        else {
                            sb.Append("<empty>");
                        }
                    }

                    /// <summary>
                    /// Returns null for an instance with both fields null, so the
                    /// "ice_cubes_broken" key disappears instead of mapping to an empty dictionary.
                    /// </summary>
                    public NSDictionary ToNSDictionary()
                    {
                        NSMutableDictionary result = null;
                        if (denom.HasValue)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("denom");
                            var value = new NSString($"{denom.Value}");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)value);
                        }

                        if (num.HasValue)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("num");
                            var value = new NSString($"{num.Value}");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)value);
                        }

                        return result;
                    }
                }

                /// <summary>
                /// The pair nested under "exploded_area_bombs", with denom declared, printed and
                /// converted first.
                /// </summary>
                public class Exploded_area_bombs
                {
                    public int? denom;
                    public int? num;
                    
                    public bool HasValue()
                    {
                        return (denom.HasValue || num.HasValue);
                    }

                    /// <summary>
                    /// depth defaults to 0, so a top-level call writes the field lines at one
                    /// indentation level and the closing brace flush left.
                    /// </summary>
                    public void ToString(StringBuilder sb, int depth =0)
                    {
                        if (HasValue() == true) {
                            sb.Append("{\n");

                            if (denom.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("denom = ");
                                sb.Append(denom.Value);
                                sb.Append('\n');
                            }

                            if (num.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("num = ");
                                sb.Append(num.Value);
                                sb.Append('\n');
                            }
                            sb.AppendIdent(depth);
                            sb.Append('}');
                        }
                        else {
                            sb.Append("<empty>");
                        }
                    }

                    /// <summary>
                    /// Example: num 8 with denom null skips the first branch. The second branch
                    /// then allocates the dictionary and adds "num" -&gt; "8".
                    /// </summary>
                    public NSDictionary ToNSDictionary()
                    {
                        NSMutableDictionary result = null;
                        if (denom.HasValue)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("denom");
                            var value = new NSString($"{denom.Value}");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)value);
                        }

                        if (num.HasValue)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("num");
                            var value = new NSString($"{num.Value}");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)value);
                        }

                        return result;
                    }
                }

                /// <summary>
                /// A num-first pair like Art. Its field order decides both the printed order and
                /// the order of the checks in ToNSDictionary.
                /// </summary>
                public class Tech
                {
                    public int? num;
                    public int? denom;
                    
                    public bool HasValue()
                    {
                        return (num.HasValue || denom.HasValue);
                    }

                    /// <summary>
                    /// Example at depth 0 with num 1 and denom 4: "{\n", indent 1 + "num = 1\n",
                    /// indent 1 + "denom = 4\n", then "}".
                    /// </summary>
                    public void ToString(StringBuilder sb, int depth =0)
                    {
                        if (HasValue() == true) {
                            sb.Append("{\n");

                            if (num.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("num = ");
                                sb.Append(num.Value);
                                sb.Append('\n');
                            }

                            if (denom.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("denom = ");
                                sb.Append(denom.Value);
                                sb.Append('\n');
                            }
                            sb.AppendIdent(depth);
                            sb.Append('}');
                        }
                        else {
                            sb.Append("<empty>");
                        }
                    }

                    /// <summary>
                    /// With both fields null this returns null, and Closeness then adds no "tech"
                    /// key.
                    /// </summary>
                    public NSDictionary ToNSDictionary()
                    {
                        NSMutableDictionary result = null;
                        if (num.HasValue)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("num");
                            var value = new NSString($"{num.Value}");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)value);
                        }

                        if (denom.HasValue)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("denom");
                            var value = new NSString($"{denom.Value}");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)value);
                        }

                        return result;
                    }
                }

                /// <summary>
                /// The pair nested under "souvenirs". It is denom-first like Time, Sci and Tiles.
                /// </summary>
                public class Souvenirs
                {
                    public int? denom;
                    public int? num;
                    
                    public bool HasValue()
                    {
                        return (denom.HasValue || num.HasValue);
                    }

                    /// <summary>
                    /// Example with only denom 9 at depth 1: "{\n", indent 2 + "denom = 9\n",
                    /// indent 1 + "}".
                    /// </summary>
                    public void ToString(StringBuilder sb, int depth =0)
                    {
                        if (HasValue() == true) {
                            sb.Append("{\n");

                            if (denom.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("denom = ");
                                sb.Append(denom.Value);
                                sb.Append('\n');
                            }

                            if (num.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("num = ");
                                sb.Append(num.Value);
                                sb.Append('\n');
                            }
                            sb.AppendIdent(depth);
                            sb.Append('}');
                        }
                        else {
                            sb.Append("<empty>");
                        }
                    }

                    /// <summary>
                    /// A fresh dictionary is built on every call, so repeated calls on the same
                    /// instance reflect the current field values at that moment.
                    /// </summary>
                    public NSDictionary ToNSDictionary()
                    {
                        NSMutableDictionary result = null;
                        if (denom.HasValue)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("denom");
                            var value = new NSString($"{denom.Value}");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)value);
                        }

                        if (num.HasValue)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("num");
                            var value = new NSString($"{num.Value}");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)value);
                        }

                        return result;
                    }
                }

                /// <summary>
                /// The pair nested under "exploded_line_bombs". It is num-first, like Art and Tech,
                /// unlike its sibling Exploded_area_bombs.
                /// </summary>
                public class Exploded_line_bombs
                {
                    public int? num;
                    public int? denom;
                    
                    public bool HasValue()
                    {
                        return (num.HasValue || denom.HasValue);
                    }

                    /// <summary>
                    /// Example at depth 3 with num 2 and denom 2: field lines at indent 4 in num,
                    /// denom order, and the closing brace at indent 3.
                    /// </summary>
                    public void ToString(StringBuilder sb, int depth =0)
                    {
                        if (HasValue() == true) {
                            sb.Append("{\n");

                            if (num.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("num = ");
                                sb.Append(num.Value);
                                sb.Append('\n');
                            }

                            if (denom.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("denom = ");
                                sb.Append(denom.Value);
                                sb.Append('\n');
                            }
                            sb.AppendIdent(depth);
                            sb.Append('}');
                        }
                        else {
                            sb.Append("<empty>");
                        }
                    }

                    /// <summary>
                    /// Values are stored as strings such as "2", matching every sibling class, so a
                    /// reader of the dictionary parses both fields the same way regardless of
                    /// class.
                    /// </summary>
                    public NSDictionary ToNSDictionary()
                    {
                        NSMutableDictionary result = null;
                        if (num.HasValue)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("num");
                            var value = new NSString($"{num.Value}");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)value);
                        }

                        if (denom.HasValue)
                        {
                            if (result == null)
                                result = new NSMutableDictionary();
                            var key = new NSString("denom");
                            var value = new NSString($"{denom.Value}");
                            Utility.TryAdd((NSObject)result, (NSObject)key, (NSObject)value);
                        }

                        return result;
                    }
                }

                public partial class Match_arounds
                {
                    /// <summary>
                    /// Optional denom and num for the "match_arounds" counter. Either may be null
                    /// on its own, and zero counts as a set value.
                    /// </summary>
                    public int? denom;
                    public int? num;
                    
                    /// <summary>
                    /// False only when both fields are null. ToString uses this result to choose
                    /// between the brace block and "&lt;empty&gt;".
                    /// </summary>
                    public bool HasValue()
                    {
                        return (denom.HasValue || num.HasValue);
                    }

                    /// <summary>
                    /// Prints denom before num, with the same brace, indentation and
                    /// "&lt;empty&gt;" rules as the other pairs. Example at depth 0 with num 6
                    /// only: "{\n", indent 1 + "num = 6\n", "}".
                    /// </summary>
                    public void ToString(StringBuilder sb, int depth =0)
                    {
                        if (HasValue() == true) {
                            sb.Append("{\n");

                            if (denom.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("denom = ");
                                sb.Append(denom.Value);
                                sb.Append('\n');
                            }

                            if (num.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("num = ");
                                sb.Append(num.Value);
                                sb.Append('\n');
                            }
                            sb.AppendIdent(depth);
                            sb.Append('}');
                        }
                        else {
                            // An instance with no values prints just "<empty>", so a caller
                            // nesting it after a label gets a one-token value on the same line.
                            sb.Append("<empty>");
                        }
                    }
                }
            }
        }
    }
}
