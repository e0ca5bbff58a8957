/*
 * Holds one decorative event record, with fifteen optional fields of string or nullable-float
 * type, and renders it either as indented text in a StringBuilder or as an NSDictionary. A string
 * counts as set only when non-empty, and a float only when it has a value. HasValue, ToString and
 * ToNSDictionary walk the same fields in the same order, name first and multiplier last. A field
 * added or removed must change in all three places, or the text and dictionary outputs will drift
 * apart. Unset fields never appear in either output.
 */
using System.Text;
using System.Collections.Generic;
using System.Linq;
using Foundation;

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
                    /// <summary>
                    /// Mutable data holder with public fields and no constructor logic. Any field
                    /// may be left unset.
                    /// </summary>
                    public class Decorative_event
                    {
                        /// <summary>
                        /// name, start and end are strings, emitted only when not null and not
                        /// empty.
                        /// </summary>
                        public string name;
                        
                        public string start;
                        
                        public string end;
                        
                        /// <summary>
                        /// secondsleft and secondspassed are separate nullable floats, and each is
                        /// checked and emitted on its own.
                        /// </summary>
                        public float? secondsleft;
                        
                        public float? secondspassed;
                        
                        /// <summary>
                        /// From amount_cur through spots_changed_times the fields are nullable
                        /// floats. A stored 0 is still emitted, since only HasValue is checked.
                        /// </summary>
                        public float? amount_cur;
                        
                        public float? levelsplayed;
                        
                        public float? spots_completed;
                        
                        public float? amount_spent;
                        
                        public float? amount_collected;
                        
                        public float? spots_changed_times;
                        
                        /// <summary>
                        /// The three spots_with_type fields are strings, not numbers, so they reach
                        /// the dictionary as NSString, and an empty string is dropped.
                        /// </summary>
                        public string spots_with_type_3;
                        
                        public string spots_with_type_2;
                        
                        public string spots_with_type_1;
                        
                        /// <summary>
                        /// multiplier is a string as well, so it is passed through as text and
                        /// never converted to a number.
                        /// </summary>
                        public string multiplier;
                                                /// <summary>
                                                /// Ors together all fifteen field checks, so one set
                                                /// field is enough to make it true. It mirrors the
                                                /// per-field conditions used by the two output
                                                /// methods.
                                                /// </summary>
                                                public bool HasValue()
                        {
                            return !string.IsNullOrEmpty(name) || !string.IsNullOrEmpty(start) || !string.IsNullOrEmpty(end) || secondsleft.HasValue || secondspassed.HasValue || amount_cur.HasValue || levelsplayed.HasValue || spots_completed.HasValue || amount_spent.HasValue || amount_collected.HasValue || spots_changed_times.HasValue || !string.IsNullOrEmpty(spots_with_type_3) || !string.IsNullOrEmpty(spots_with_type_2) || !string.IsNullOrEmpty(spots_with_type_1) || !string.IsNullOrEmpty(multiplier);
                        }
                        
                        /// <summary>
                        /// Appends a brace-delimited block to sb, with one "key = value" line per
                        /// set field. depth is the enclosing nesting level: fields are indented at
                        /// depth + 1 and the closing brace at depth. It does not override
                        /// object.ToString.
                        /// </summary>
                        public void ToString(System.Text.StringBuilder sb, int depth = 0)
                        {
                                                        // Example at depth 1 with name = "x" and
                                                        // amount_spent = 5: "{\n", AppendIdent(2), "name =
                                                        // x\n", AppendIdent(2), "amount_spent = 5\n",
                                                        // AppendIdent(1), "}".
                                                        if(this.HasValue())
                            {
                                // No indent goes before the opening brace, so it continues the
                                // caller's current line.
                                sb.Append("{\n");
                                if(!string.IsNullOrEmpty(name))
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("name = ");
                                    // Strings are appended exactly as stored, with no quoting or
                                    // escaping. A value that contains a newline or " = " will blur
                                    // the line format.
                                    sb.Append(name);
                                                                        sb.Append('\n');
                                }
                                if(!string.IsNullOrEmpty(start))
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("start = ");
                                    sb.Append(start);
                                                                        sb.Append('\n');
                                }
                                if(!string.IsNullOrEmpty(end))
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("end = ");
                                    sb.Append(end);
                                                                        sb.Append('\n');
                                }
                                if(secondsleft.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("secondsleft = ");
                                    // Float values go through StringBuilder.Append(float), which
                                    // uses current-culture formatting, so the decimal separator
                                    // can vary.
                                    sb.Append(secondsleft.Value);
                                                                        sb.Append('\n');
                                }
                                if(secondspassed.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("secondspassed = ");
                                    sb.Append(secondspassed.Value);
                                                                        sb.Append('\n');
                                }
                                if(amount_cur.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("amount_cur = ");
                                    sb.Append(amount_cur.Value);
                                                                        sb.Append('\n');
                                }
                                if(levelsplayed.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("levelsplayed = ");
                                    sb.Append(levelsplayed.Value);
                                                                        sb.Append('\n');
                                }
                                if(spots_completed.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("spots_completed = ");
                                    sb.Append(spots_completed.Value);
                                                                        sb.Append('\n');
                                }
                                if(amount_spent.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("amount_spent = ");
                                    sb.Append(amount_spent.Value);
                                                                        sb.Append('\n');
                                }
                                if(amount_collected.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("amount_collected = ");
                                    sb.Append(amount_collected.Value);
                                                                        sb.Append('\n');
                                }
                                if(spots_changed_times.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("spots_changed_times = ");
                                    sb.Append(spots_changed_times.Value);
                                                                        sb.Append('\n');
                                }
                                // The spots_with_type fields are listed in the order 3, 2, 1, both
                                // here and in the dictionary method.
                                if(!string.IsNullOrEmpty(spots_with_type_3))
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("spots_with_type_3 = ");
                                    sb.Append(spots_with_type_3);
                                                                        sb.Append('\n');
                                }
                                if(!string.IsNullOrEmpty(spots_with_type_2))
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("spots_with_type_2 = ");
                                    sb.Append(spots_with_type_2);
                                                                        sb.Append('\n');
                                }
                                if(!string.IsNullOrEmpty(spots_with_type_1))
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("spots_with_type_1 = ");
                                    sb.Append(spots_with_type_1);
                                                                        sb.Append('\n');
                                }
                                // multiplier is the last field written before the block is closed.
                                if(!string.IsNullOrEmpty(multiplier))
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("multiplier = ");
                                    sb.Append(multiplier);
                                                                        sb.Append('\n');
                                }
                                // The closing brace is indented at depth and is not followed by a
                                // newline.
                                sb.AppendIdent(depth);
                                sb.Append('}');
                            }
                            else
                            {
                                // Placeholder written when HasValue() is false, so the output is
                                // never an empty brace pair.
                                sb.Append("<empty>");
                            }
                        }
                        /// <summary>
                        /// Converts the set fields into an NSDictionary. String fields become
                        /// NSString and float fields become NSNumber. The result is null when no
                        /// field is set, so callers must check for null before using it.
                        /// </summary>
                        public NSDictionary ToNSDictionary()
                        {
                            // Starts as null and is created only when the first set field is
                            // found, which is why every branch repeats the null check.
                            NSMutableDictionary jsonNSDictionary = null;
                            if(!string.IsNullOrEmpty(name))
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                // The keys match the field names exactly, and each key is added
                                // once, so no two inserts use the same key.
                                jsonNSDictionary.TryAdd(new NSString("name"), new NSString(name));
                            }
                            if(!string.IsNullOrEmpty(start))
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                jsonNSDictionary.TryAdd(new NSString("start"), new NSString(start));
                            }
                            if(!string.IsNullOrEmpty(end))
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                jsonNSDictionary.TryAdd(new NSString("end"), new NSString(end));
                            }
                            if(secondsleft.HasValue)
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                // The value is wrapped in an NSNumber built from the float, so it
                                // keeps its numeric type in the dictionary.
                                jsonNSDictionary.TryAdd(new NSString("secondsleft"), new NSNumber(secondsleft.Value));
                            }
                            if(secondspassed.HasValue)
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                jsonNSDictionary.TryAdd(new NSString("secondspassed"), new NSNumber(secondspassed.Value));
                            }
                            if(amount_cur.HasValue)
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                jsonNSDictionary.TryAdd(new NSString("amount_cur"), new NSNumber(amount_cur.Value));
                            }
                            if(levelsplayed.HasValue)
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                jsonNSDictionary.TryAdd(new NSString("levelsplayed"), new NSNumber(levelsplayed.Value));
                            }
                            if(spots_completed.HasValue)
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                jsonNSDictionary.TryAdd(new NSString("spots_completed"), new NSNumber(spots_completed.Value));
                            }
                            if(amount_spent.HasValue)
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                jsonNSDictionary.TryAdd(new NSString("amount_spent"), new NSNumber(amount_spent.Value));
                            }
                            if(amount_collected.HasValue)
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                jsonNSDictionary.TryAdd(new NSString("amount_collected"), new NSNumber(amount_collected.Value));
                            }
                            if(spots_changed_times.HasValue)
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                jsonNSDictionary.TryAdd(new NSString("spots_changed_times"), new NSNumber(spots_changed_times.Value));
                            }
                            if(!string.IsNullOrEmpty(spots_with_type_3))
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                // Unlike the float counters, these spot fields are added as
                                // NSString values.
                                jsonNSDictionary.TryAdd(new NSString("spots_with_type_3"), new NSString(spots_with_type_3));
                            }
                            if(!string.IsNullOrEmpty(spots_with_type_2))
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                jsonNSDictionary.TryAdd(new NSString("spots_with_type_2"), new NSString(spots_with_type_2));
                            }
                            if(!string.IsNullOrEmpty(spots_with_type_1))
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                jsonNSDictionary.TryAdd(new NSString("spots_with_type_1"), new NSString(spots_with_type_1));
                            }
                            if(!string.IsNullOrEmpty(multiplier))
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                // multiplier stays text in the dictionary and is not parsed as a
                                // number.
                                jsonNSDictionary.TryAdd(new NSString("multiplier"), new NSString(multiplier));
                            }
                            // Null exactly when HasValue() would be false. Otherwise it holds one
                            // entry per set field.
                            return jsonNSDictionary;
                        }
                    }
                }
            }
        }
    }
}
