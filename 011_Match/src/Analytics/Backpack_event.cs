/*
 * Holds one backpack event record and turns it into two output forms: indented text written into a
 * caller's StringBuilder, or a Foundation NSDictionary. Every member is optional. A null or empty
 * string counts as unset, and so does a nullable float with no value. HasValue, ToString and
 * ToNSDictionary test the same seven fields in the same order, so a field added to one of them
 * must be added to all three to keep them in step. Unset fields are left out of both outputs.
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
                    /// Plain field container nested inside StatisticsSchema.Data.EventData.Event.
                    /// Callers set the public fields directly, and nothing checks their values.
                    /// </summary>
                    public class Backpack_event
                    {
                        /// <summary>
                        /// Text fields such as start and end are reported only when non-empty, so
                        /// an empty string behaves exactly like null.
                        /// </summary>
                        public string start;
                        
                        public string end;
                        
                        /// <summary>
                        /// The numeric fields are nullable floats, so no value means "not
                        /// reported". A value of 0 is still reported, because only HasValue is
                        /// tested and not the number itself.
                        /// </summary>
                        public float? secondsleft;
                        
                        public float? streak;
                        
                        public float? goal_1;
                        
                        public float? goal_2;
                        
                        public float? goal_3;
                                                /// <summary>
                                                /// True when at least one field would produce output.
                                                /// ToString uses it to choose between a braced block
                                                /// and "&lt;empty&gt;".
                                                /// </summary>
                                                public bool HasValue()
                        {
                            return !string.IsNullOrEmpty(start) || !string.IsNullOrEmpty(end) || secondsleft.HasValue || streak.HasValue || goal_1.HasValue || goal_2.HasValue || goal_3.HasValue;
                        }
                        
                        /// <summary>
                        /// Overload with a different signature from object.ToString, not an
                        /// override. It appends to the caller's builder and returns nothing. depth
                        /// is the nesting level of the enclosing block: field lines get depth + 1
                        /// and the closing brace gets depth.
                        /// </summary>
                        public void ToString(System.Text.StringBuilder sb, int depth = 0)
                        {
                                                        // Example at depth 0 with start = "a" and streak =
                                                        // 3: "{\n", AppendIdent(1), "start = a\n",
                                                        // AppendIdent(1), "streak = 3\n", AppendIdent(0),
                                                        // "}".
                                                        if(this.HasValue())
                            {
                                // The opening brace gets no indent, so it continues whatever is
                                // already on the caller's current line.
                                sb.Append("{\n");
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
                                    // StringBuilder.Append(float) formats with the current
                                    // culture, so the same value can print differently on
                                    // different devices.
                                    sb.Append(secondsleft.Value);
                                                                        sb.Append('\n');
                                }
                                if(streak.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("streak = ");
                                    sb.Append(streak.Value);
                                                                        sb.Append('\n');
                                }
                                if(goal_1.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("goal_1 = ");
                                    sb.Append(goal_1.Value);
                                                                        sb.Append('\n');
                                }
                                if(goal_2.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("goal_2 = ");
                                    sb.Append(goal_2.Value);
                                                                        sb.Append('\n');
                                }
                                if(goal_3.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("goal_3 = ");
                                    sb.Append(goal_3.Value);
                                                                        sb.Append('\n');
                                }
                                // The closing brace is indented one level less than the fields,
                                // and no newline follows it, so the caller decides what comes
                                // next.
                                sb.AppendIdent(depth);
                                sb.Append('}');
                            }
                            else
                            {
                                // Written when no field is set, in place of an empty pair of
                                // braces.
                                sb.Append("<empty>");
                            }
                        }
                        /// <summary>
                        /// Builds a dictionary holding only the set fields, with string values as
                        /// NSString and numbers as NSNumber. It returns null, not an empty
                        /// dictionary, when nothing is set, so callers must handle null.
                        /// </summary>
                        public NSDictionary ToNSDictionary()
                        {
                            // Created lazily by the first set field. Each later branch repeats the
                            // null check because any subset of fields may be set.
                            NSMutableDictionary jsonNSDictionary = null;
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
                                // The float goes into the dictionary as an NSNumber. Every key in
                                // this method is distinct, so no insert competes with another.
                                jsonNSDictionary.TryAdd(new NSString("secondsleft"), new NSNumber(secondsleft.Value));
                            }
                            if(streak.HasValue)
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                jsonNSDictionary.TryAdd(new NSString("streak"), new NSNumber(streak.Value));
                            }
                            if(goal_1.HasValue)
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                jsonNSDictionary.TryAdd(new NSString("goal_1"), new NSNumber(goal_1.Value));
                            }
                            if(goal_2.HasValue)
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                jsonNSDictionary.TryAdd(new NSString("goal_2"), new NSNumber(goal_2.Value));
                            }
                            if(goal_3.HasValue)
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                jsonNSDictionary.TryAdd(new NSString("goal_3"), new NSNumber(goal_3.Value));
                            }
                            // Null here exactly when HasValue() would return false.
                            return jsonNSDictionary;
                        }
                    }
                }
            }
        }
    }
}
