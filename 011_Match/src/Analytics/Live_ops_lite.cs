/*
 * Holds one live-ops record with five optional fields: three strings and two nullable floats. It
 * renders the record as indented text in a StringBuilder or as an NSDictionary. HasValue, ToString
 * and ToNSDictionary test the same fields in the same order, and unset fields never appear in
 * either output. Keep all three in step when changing the fields.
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
                    /// Mutable container nested in StatisticsSchema.Data.EventData.Event. Callers
                    /// fill the public fields directly.
                    /// </summary>
                    public class Live_ops_lite
                    {
                        public string start;
                        
                        public string end;
                        
                        public float? secondsleft;
                        
                        /// <summary>
                        /// rule is a string, emitted only when non-empty.
                        /// </summary>
                        public string rule;
                        
                        /// <summary>
                        /// value is a nullable float. It is emitted whenever it has a value,
                        /// including 0.
                        /// </summary>
                        public float? value;
                                                /// <summary>
                                                /// True when any field is set. It uses the same tests
                                                /// as both output methods.
                                                /// </summary>
                                                public bool HasValue()
                        {
                            return !string.IsNullOrEmpty(start) || !string.IsNullOrEmpty(end) || secondsleft.HasValue || !string.IsNullOrEmpty(rule) || value.HasValue;
                        }
                        
                        /// <summary>
                        /// Appends a braced block with one indented line per set field: depth + 1
                        /// for fields and depth for the closing brace. It overloads rather than
                        /// overrides object.ToString.
                        /// </summary>
                        public void ToString(System.Text.StringBuilder sb, int depth = 0)
                        {
                                                        // Example at depth 0 with rule = "r" and value = 2:
                                                        // "{\n", AppendIdent(1), "rule = r\n",
                                                        // AppendIdent(1), "value = 2\n", AppendIdent(0),
                                                        // "}".
                                                        if(this.HasValue())
                            {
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
                                    sb.Append(secondsleft.Value);
                                                                        sb.Append('\n');
                                }
                                if(!string.IsNullOrEmpty(rule))
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("rule = ");
                                    sb.Append(rule);
                                                                        sb.Append('\n');
                                }
                                if(value.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("value = ");
                                    // The float is formatted by StringBuilder.Append(float) using
                                    // the current culture.
                                    sb.Append(value.Value);
                                                                        sb.Append('\n');
                                }
                                sb.AppendIdent(depth);
                                // The closing brace is at depth, with no trailing newline.
                                sb.Append('}');
                            }
                            else
                            {
                                // Written instead of braces when nothing is set.
                                sb.Append("<empty>");
                            }
                        }
                        /// <summary>
                        /// Returns an NSDictionary keyed by field name, holding NSString values for
                        /// strings and NSNumber values for floats. It returns null when no field is
                        /// set.
                        /// </summary>
                        public NSDictionary ToNSDictionary()
                        {
                            // Created only when the first set field is found, which is why each
                            // branch checks for null.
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
                                jsonNSDictionary.TryAdd(new NSString("secondsleft"), new NSNumber(secondsleft.Value));
                            }
                            if(!string.IsNullOrEmpty(rule))
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                jsonNSDictionary.TryAdd(new NSString("rule"), new NSString(rule));
                            }
                            if(value.HasValue)
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                // value keeps its numeric type in the dictionary as an NSNumber.
                                jsonNSDictionary.TryAdd(new NSString("value"), new NSNumber(value.Value));
                            }
                            // Null exactly when HasValue() would be false.
                            return jsonNSDictionary;
                        }
                    }
                }
            }
        }
    }
}
