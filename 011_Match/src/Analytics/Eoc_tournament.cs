/*
 * Holds one tournament record and renders it as indented text in a StringBuilder or as an
 * NSDictionary. The fields are a mix of strings, nullable floats and one nullable int, score. Each
 * output includes only the set fields, tested in the same order as HasValue. The one difference
 * between the outputs is score: it is appended as a number in the text but stored as an NSString
 * in the dictionary. A field added or removed must change in HasValue, ToString and ToNSDictionary
 * together.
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
                    /// Public-field container nested in StatisticsSchema.Data.EventData.Event. It
                    /// does no validation.
                    /// </summary>
                    public class Eoc_tournament
                    {
                        public string start;
                        
                        public string end;
                        
                        /// <summary>
                        /// group_size, current_level and rank are nullable floats, emitted whenever
                        /// they have a value, including 0.
                        /// </summary>
                        public float? group_size;
                        
                        public float? current_level;
                        
                        /// <summary>
                        /// group_id and name are strings, emitted only when non-empty.
                        /// </summary>
                        public string group_id;
                        
                        public string name;
                        
                        public float? rank;
                        
                        /// <summary>
                        /// score is the only integer field in this type, and its dictionary form
                        /// differs from the others.
                        /// </summary>
                        public int? score;
                                                /// <summary>
                                                /// True when any of the eight fields is set. It uses
                                                /// the same per-field tests as both output methods.
                                                /// </summary>
                                                public bool HasValue()
                        {
                            return !string.IsNullOrEmpty(start) || !string.IsNullOrEmpty(end) || group_size.HasValue || current_level.HasValue || !string.IsNullOrEmpty(group_id) || !string.IsNullOrEmpty(name) || rank.HasValue || score.HasValue;
                        }
                        
                        /// <summary>
                        /// Appends a braced block with one indented "key = value" line per set
                        /// field. depth is the enclosing level: fields use depth + 1 and the
                        /// closing brace uses depth. It is an overload, not an override of
                        /// object.ToString.
                        /// </summary>
                        public void ToString(System.Text.StringBuilder sb, int depth = 0)
                        {
                                                        // Example at depth 0 with name = "t" and score = 42:
                                                        // "{\n", AppendIdent(1), "name = t\n",
                                                        // AppendIdent(1), "score = 42\n", AppendIdent(0),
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
                                if(group_size.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("group_size = ");
                                    sb.Append(group_size.Value);
                                                                        sb.Append('\n');
                                }
                                if(current_level.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("current_level = ");
                                    sb.Append(current_level.Value);
                                                                        sb.Append('\n');
                                }
                                if(!string.IsNullOrEmpty(group_id))
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("group_id = ");
                                    sb.Append(group_id);
                                                                        sb.Append('\n');
                                }
                                if(!string.IsNullOrEmpty(name))
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("name = ");
                                    sb.Append(name);
                                                                        sb.Append('\n');
                                }
                                if(rank.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("rank = ");
                                    sb.Append(rank.Value);
                                                                        sb.Append('\n');
                                }
                                if(score.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("score = ");
                                    // In the text form score is appended as an integer, so it
                                    // prints with no fractional part.
                                    sb.Append(score.Value);
                                                                        sb.Append('\n');
                                }
                                sb.AppendIdent(depth);
                                // The closing brace goes at the caller's depth, with no trailing
                                // newline.
                                sb.Append('}');
                            }
                            else
                            {
                                // Written instead of braces when HasValue() is false.
                                sb.Append("<empty>");
                            }
                        }
                        /// <summary>
                        /// Returns a dictionary of the set fields keyed by field name, or null when
                        /// none is set, so callers must handle null.
                        /// </summary>
                        public NSDictionary ToNSDictionary()
                        {
                            // Created lazily by the first set field. Every branch keeps the null
                            // check because any field may be the first.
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
                            if(group_size.HasValue)
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                // Float fields are wrapped as NSNumber.
                                jsonNSDictionary.TryAdd(new NSString("group_size"), new NSNumber(group_size.Value));
                            }
                            if(current_level.HasValue)
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                jsonNSDictionary.TryAdd(new NSString("current_level"), new NSNumber(current_level.Value));
                            }
                            if(!string.IsNullOrEmpty(group_id))
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                jsonNSDictionary.TryAdd(new NSString("group_id"), new NSString(group_id));
                            }
                            if(!string.IsNullOrEmpty(name))
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                jsonNSDictionary.TryAdd(new NSString("name"), new NSString(name));
                            }
                            if(rank.HasValue)
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                jsonNSDictionary.TryAdd(new NSString("rank"), new NSNumber(rank.Value));
                            }
                            if(score.HasValue)
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                // score is stored as its decimal text in an NSString, not as an
                                // NSNumber. For example, 42 becomes the string "42", so anything
                                // reading the dictionary sees text for this key.
                                jsonNSDictionary.TryAdd(new NSString("score"), new NSString(score.Value.ToString()));
                            }
                            // Null here exactly when HasValue() returns false.
                            return jsonNSDictionary;
                        }
                    }
                }
            }
        }
    }
}
