/*
 * Holds an exclusive backpack event record with two optional strings and five optional floats, and
 * writes it into a StringBuilder as an indented block. HasValue decides between the braced block
 * and "<empty>". ToString then emits only the fields that HasValue also checks, in the same order.
 * This partial part declares the fields, so a field added here must also be added to both methods.
 */
using System.Text;
using System.Linq;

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
                    public partial class Exclusive_backpack_event
                    {
                        /// <summary>
                        /// start and end are strings that count as set only when not null and not
                        /// empty.
                        /// </summary>
                        public string start;
                        
                        public string end;
                        
                        /// <summary>
                        /// secondsleft and streak are nullable floats. A stored 0 is still printed.
                        /// </summary>
                        public float? secondsleft;
                        
                        public float? streak;
                        
                        /// <summary>
                        /// goal_1 to goal_3 are independent nullable floats, each printed only when
                        /// it has a value.
                        /// </summary>
                        public float? goal_1;
                        
                        public float? goal_2;
                        
                        public float? goal_3;
                                                /// <summary>
                                                /// True when any of the seven fields is set. It
                                                /// mirrors the checks in ToString.
                                                /// </summary>
                                                public bool HasValue()
                        {
                            return !string.IsNullOrEmpty(start) || !string.IsNullOrEmpty(end) || secondsleft.HasValue || streak.HasValue || goal_1.HasValue || goal_2.HasValue || goal_3.HasValue;
                        }
                        
                        /// <summary>
                        /// Appends a brace-delimited block to sb, one "key = value" line per set
                        /// field, with fields at depth + 1 and the closing brace at depth. It
                        /// overloads object.ToString rather than overriding it.
                        /// </summary>
                        public void ToString(System.Text.StringBuilder sb, int depth = 0)
                        {
                                                        // Example at depth 0 with end = "e" and goal_2 =
                                                        // 1.5: "{\n", AppendIdent(1), "end = e\n",
                                                        // AppendIdent(1), "goal_2 = 1.5\n", AppendIdent(0),
                                                        // "}", though the decimal separator depends on the
                                                        // current culture.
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
                                    // Floats are appended through StringBuilder.Append(float),
                                    // which uses current-culture formatting.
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
                                // The closing brace is indented at depth with no newline after it,
                                // so the caller controls what follows.
                                sb.AppendIdent(depth);
                                sb.Append('}');
                            }
                            else
                            {
                                // Placeholder used when no field is set.
                                sb.Append("<empty>");
                            }
                        }
                    }
                }
            }
        }
    }
}
