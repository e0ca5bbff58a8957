/*
 * Turns analytics event records into two outputs. ToString writes an indented, one-field-per-line
 * text block into a StringBuilder supplied by the caller. ToNSDictionary builds a Foundation
 * NSDictionary keyed by field name. The record classes share one rule: a string field is set only
 * when it is non-null and non-empty, and a nullable float is set whenever it is non-null,
 * including zero. HasValue, the text output and the dictionary all use exactly that rule and visit
 * fields in declaration order. A record with nothing set prints <empty> and gives a null
 * dictionary rather than an empty one. The classes share no state, and nesting in the text form
 * depends only on the depth argument passed to AppendIdent.
 */
using Foundation;
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using UIKit;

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
                        /// Builds the dictionary lazily. ns_dict stays null until the first set
                        /// field is reached, so an event whose start and end are null or empty and
                        /// whose four numbers are null returns null, not an empty NSDictionary.
                        /// Strings become NSString values and numbers become NSNumber values built
                        /// from the float. Each is keyed by an NSString literal, so start "a" with
                        /// streak 3 gives two entries, start and streak.
                        /// </summary>
                        public NSDictionary ToNSDictionary()
                        {
                            // Remains null unless one of the branches below runs. Each branch
                            // repeats the null check, so whichever set field comes first creates
                            // the dictionary and later fields add to it.
                            NSMutableDictionary ns_dict = null;
                            // An empty start string is treated the same as null and adds no key,
                            // so this method never writes an empty string value under start.
                            if (!string.IsNullOrEmpty(start))
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nsstart = new NSString("start");
                                NSString nsstart_data = new NSString(start);
                                // Each key is added at most once per call, because every field has
                                // its own branch and its own literal key string. The key and value
                                // objects are created fresh on every call.
                                Utility.TryAdd(ns_dict, nsstart, nsstart_data);
                            }
                            if (!string.IsNullOrEmpty(end))
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nsend = new NSString("end");
                                NSString nsend_data = new NSString(end);
                                Utility.TryAdd(ns_dict, nsend, nsend_data);
                            }
                            // A secondsleft of 0 still counts as set, because HasValue on a
                            // nullable is true for zero. The key is then written with the value 0.
                            if (secondsleft.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nssecondsleft = new NSString("secondsleft");
                                // The NSNumber is built from the float itself, so it carries float
                                // precision. For example, 12.5 stays 12.5, but whole numbers above
                                // 16777216 may already be rounded while they are held in the float
                                // field.
                                NSNumber nssecondsleft_data = new NSNumber(secondsleft.Value);
                                Utility.TryAdd(ns_dict, nssecondsleft, nssecondsleft_data);
                            }
                            if (streak.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nsstreak = new NSString("streak");
                                NSNumber nsstreak_data = new NSNumber(streak.Value);
                                Utility.TryAdd(ns_dict, nsstreak, nsstreak_data);
                            }
                            // goal_1, goal_2 and goal_3 are tested independently, so any subset
                            // can appear. With goal_2 null and goal_3 set, the dictionary holds
                            // goal_1 and goal_3 only, and no placeholder is written for the gap.
                            if (goal_1.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nsgoal_1 = new NSString("goal_1");
                                NSNumber nsgoal_1_data = new NSNumber(goal_1.Value);
                                Utility.TryAdd(ns_dict, nsgoal_1, nsgoal_1_data);
                            }
                            if (goal_2.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nsgoal_2 = new NSString("goal_2");
                                NSNumber nsgoal_2_data = new NSNumber(goal_2.Value);
                                Utility.TryAdd(ns_dict, nsgoal_2, nsgoal_2_data);
                            }
                            if (goal_3.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nsgoal_3 = new NSString("goal_3");
                                NSNumber nsgoal_3_data = new NSNumber(goal_3.Value);
                                Utility.TryAdd(ns_dict, nsgoal_3, nsgoal_3_data);
                            }

                            // A null result means no field was set, so callers must check for null
                            // before using the result.
                            return ns_dict;
                        }
                    }

                    /// <summary>
                    /// Bingo holds three strings and six nullable float counters. Its three methods
                    /// use the same test for each field, so HasValue is false exactly when ToString
                    /// prints &lt;empty&gt; and ToNSDictionary returns null.
                    /// </summary>
                    public class Bingo
                    {
                        public string name;
                        public string start;
                        public string end;
                        /// <summary>
                        /// The counters are nullable floats, so "unset" (null) is distinct from
                        /// zero. Both output methods skip null and keep 0.
                        /// </summary>
                        public float? cards_completed;
                        public float? collected_balls;
                        public float? current_card;
                        public float? win_collected_balls;
                        public float? pending_balls;
                        public float? win_pending_balls;

                        /// <summary>
                        /// Short-circuits on the first set field, checked in declaration order. A
                        /// string counts only when it is non-null and non-empty; a number counts
                        /// whenever it is non-null, so 0 or a negative value alone makes this true.
                        /// </summary>
                        public bool HasValue()
                        {
                            return !string.IsNullOrEmpty(name)
                                   || !string.IsNullOrEmpty(start)
                                   || !string.IsNullOrEmpty(end)
                                   || cards_completed != null
                                   || collected_balls != null
                                   || current_card != null
                                   || win_collected_balls != null
                                   || pending_balls != null
                                   || win_pending_balls != null;
                        }

                        /// <summary>
                        /// Writes into the caller's builder instead of returning a string, so this
                        /// block can follow text the caller has already written on the line. The
                        /// opening brace gets no AppendIdent call. Field lines use depth + 1, and
                        /// the closing brace uses depth with no newline after it. At depth 0, with
                        /// name "b" and current_card 2, it appends: "{\n", AppendIdent(1), "name =
                        /// b\n", AppendIdent(1), "current_card = 2\n", AppendIdent(0), "}".
                        /// </summary>
                        public void ToString(StringBuilder sb, int depth = 0)
                        {
                            if (HasValue())
                            {
                                // The opening brace is followed at once by a newline, so the first
                                // field line starts fresh at depth + 1.
                                sb.Append("{\n");

                                // String fields are printed raw, without quotes, so name "x"
                                // appears as name = x.
                                if (!string.IsNullOrEmpty(name))
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("name = ");
                                    sb.Append(name);
                                    sb.Append('\n');
                                }
                                if (!string.IsNullOrEmpty(start))
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("start = ");
                                    sb.Append(start);
                                    sb.Append('\n');
                                }
                                if (!string.IsNullOrEmpty(end))
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("end = ");
                                    sb.Append(end);
                                    sb.Append('\n');
                                }
                                if (cards_completed != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("cards_completed = ");
                                    // Appending a float? goes through
                                    // StringBuilder.Append(object). That call boxes the float and
                                    // formats it with the current culture, so 1.5 can print as 1,5
                                    // under a culture that uses a comma as the decimal mark.
                                    sb.Append(cards_completed);
                                    sb.Append('\n');
                                }
                                if (collected_balls != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("collected_balls = ");
                                    sb.Append(collected_balls);
                                    sb.Append('\n');
                                }
                                if (current_card != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("current_card = ");
                                    sb.Append(current_card);
                                    sb.Append('\n');
                                }
                                if (win_collected_balls != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("win_collected_balls = ");
                                    sb.Append(win_collected_balls);
                                    sb.Append('\n');
                                }
                                if (pending_balls != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("pending_balls = ");
                                    sb.Append(pending_balls);
                                    sb.Append('\n');
                                }
                                if (win_pending_balls != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("win_pending_balls = ");
                                    sb.Append(win_pending_balls);
                                    sb.Append('\n');
                                }
                                // The closing brace is written one level out from the field lines.
                                // No newline follows it, so the caller decides what comes next on
                                // that line.
                                sb.AppendIdent(depth);
                                sb.Append('}');
                            }
                            else
                            {
                                // A record with nothing set writes <empty> in place of the block,
                                // with no braces and no newline, so the caller's layout around it
                                // is unchanged.
                                sb.Append("<empty>");
                            }
                        }

                        /// <summary>
                        /// Checks the same fields in the same order as ToString, so the keys
                        /// present are exactly the lines ToString would print. Returns null instead
                        /// of an empty dictionary when HasValue is false. For example, start "s"
                        /// with pending_balls 4 gives two entries: start as an NSString and
                        /// pending_balls as an NSNumber holding 4.
                        /// </summary>
                        public NSDictionary ToNSDictionary()
                        {
                            // Stays null until the first set field; every branch below checks this
                            // before adding.
                            NSMutableDictionary ns_dict = null;
                            // An empty name is skipped just like null, matching the IsNullOrEmpty
                            // test in HasValue.
                            if (!string.IsNullOrEmpty(name))
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nsname = new NSString("name");
                                NSString nsname_data = new NSString(name);
                                Utility.TryAdd(ns_dict, nsname, nsname_data);
                            }
                            if (!string.IsNullOrEmpty(start))
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nsstart = new NSString("start");
                                NSString nsstart_data = new NSString(start);
                                Utility.TryAdd(ns_dict, nsstart, nsstart_data);
                            }
                            if (!string.IsNullOrEmpty(end))
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nsend = new NSString("end");
                                NSString nsend_data = new NSString(end);
                                Utility.TryAdd(ns_dict, nsend, nsend_data);
                            }
                            // Numeric branches test the nullable's HasValue. That is equivalent to
                            // the != null checks in HasValue and ToString, so zero is included
                            // here as well.
                            if (cards_completed.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nscards_completed = new NSString("cards_completed");
                                // The float value is wrapped in an NSNumber, so cards_completed 3
                                // is stored as the number 3 and not as the text "3".
                                NSNumber nscards_completed_data = new NSNumber(cards_completed.Value);
                                Utility.TryAdd(ns_dict, nscards_completed, nscards_completed_data);
                            }
                            if (collected_balls.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nscollected_balls = new NSString("collected_balls");
                                NSNumber nscollected_balls_data = new NSNumber(collected_balls.Value);
                                Utility.TryAdd(ns_dict, nscollected_balls, nscollected_balls_data);
                            }
                            if (current_card.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nscurrent_card = new NSString("current_card");
                                NSNumber nscurrent_card_data = new NSNumber(current_card.Value);
                                Utility.TryAdd(ns_dict, nscurrent_card, nscurrent_card_data);
                            }
                            if (win_collected_balls.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nswin_collected_balls = new NSString("win_collected_balls");
                                NSNumber nswin_collected_balls_data = new NSNumber(win_collected_balls.Value);
                                Utility.TryAdd(ns_dict, nswin_collected_balls, nswin_collected_balls_data);
                            }
                            if (pending_balls.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nspending_balls = new NSString("pending_balls");
                                NSNumber nspending_balls_data = new NSNumber(pending_balls.Value);
                                Utility.TryAdd(ns_dict, nspending_balls, nspending_balls_data);
                            }
                            if (win_pending_balls.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nswin_pending_balls = new NSString("win_pending_balls");
                                NSNumber nswin_pending_balls_data = new NSNumber(win_pending_balls.Value);
                                Utility.TryAdd(ns_dict, nswin_pending_balls, nswin_pending_balls_data);
                            }

                            // Null when no field of the Bingo record was set, and otherwise a
                            // dictionary holding one entry per set field.
                            return ns_dict;
                        }
                    }

                    /// <summary>
                    /// Cascade_event mixes four strings (name, start, end, type) with seven
                    /// nullable floats. type sits between the numeric fields, and all three methods
                    /// keep it in that position.
                    /// </summary>
                    public class Cascade_event
                    {
                        public string name;
                        public string start;
                        public string end;
                        public float? secondsleft;
                        public float? secondspassed;
                        /// <summary>
                        /// type is a string among numbers. It is tested with IsNullOrEmpty, and
                        /// ToNSDictionary stores it as an NSString.
                        /// </summary>
                        public string type;
                        public float? current_goal_stage;
                        public float? score;
                        public float? current_goal_score;
                        public float? claimed_rewards;
                        public float? total_stages;

                        /// <summary>
                        /// type is checked with IsNullOrEmpty like the other strings, so an event
                        /// whose only field is type = "" counts as unset. ToString would print
                        /// &lt;empty&gt; for it and ToNSDictionary would return null.
                        /// </summary>
                        public bool HasValue()
                        {
                            return !string.IsNullOrEmpty(name)
                                   || !string.IsNullOrEmpty(start)
                                   || !string.IsNullOrEmpty(end)
                                   || secondsleft != null
                                   || secondspassed != null
                                   || !string.IsNullOrEmpty(type)
                                   || current_goal_stage != null
                                   || score != null
                                   || current_goal_score != null
                                   || claimed_rewards != null
                                   || total_stages != null;
                        }

                        /// <summary>
                        /// Output order follows the checks below: name, start, end, secondsleft,
                        /// secondspassed, type, then the goal, score and reward numbers. With
                        /// secondsleft 30 and secondspassed 0, both lines print, because zero is
                        /// non-null.
                        /// </summary>
                        public void ToString(StringBuilder sb, int depth = 0)
                        {
                            if (HasValue())
                            {
                                sb.Append("{\n");

                                if (!string.IsNullOrEmpty(name))
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("name = ");
                                    sb.Append(name);
                                    sb.Append('\n');
                                }
                                if (!string.IsNullOrEmpty(start))
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("start = ");
                                    sb.Append(start);
                                    sb.Append('\n');
                                }
                                if (!string.IsNullOrEmpty(end))
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("end = ");
                                    sb.Append(end);
                                    sb.Append('\n');
                                }
                                // secondsleft and secondspassed are tested independently, so
                                // either can print without the other.
                                if (secondsleft != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("secondsleft = ");
                                    sb.Append(secondsleft);
                                    sb.Append('\n');
                                }
                                if (secondspassed != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("secondspassed = ");
                                    sb.Append(secondspassed);
                                    sb.Append('\n');
                                }
                                // type prints raw between the two time counters and the goal
                                // numbers, in the same place its check sits in HasValue.
                                if (!string.IsNullOrEmpty(type))
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("type = ");
                                    sb.Append(type);
                                    sb.Append('\n');
                                }
                                if (current_goal_stage != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("current_goal_stage = ");
                                    sb.Append(current_goal_stage);
                                    sb.Append('\n');
                                }
                                if (score != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("score = ");
                                    sb.Append(score);
                                    sb.Append('\n');
                                }
                                if (current_goal_score != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("current_goal_score = ");
                                    sb.Append(current_goal_score);
                                    sb.Append('\n');
                                }
                                if (claimed_rewards != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("claimed_rewards = ");
                                    sb.Append(claimed_rewards);
                                    sb.Append('\n');
                                }
                                if (total_stages != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("total_stages = ");
                                    sb.Append(total_stages);
                                    sb.Append('\n');
                                }
                                // The closing brace is written at the caller's depth, one level
                                // out from the field lines, with no trailing newline.
                                sb.AppendIdent(depth);
                                sb.Append('}');
                            }
                            else
                            {
                                // When no field is set, this placeholder replaces the braces
                                // entirely.
                                sb.Append("<empty>");
                            }
                        }

                        /// <summary>
                        /// Uses the same lazy-null pattern as the other records: the first set
                        /// field creates ns_dict and later ones add to it. The keys are string
                        /// literals, not derived from the fields, so renaming a C# field leaves its
                        /// key unchanged, and the key strings must be kept in step with the fields
                        /// by hand.
                        /// </summary>
                        public NSDictionary ToNSDictionary()
                        {
                            NSMutableDictionary ns_dict = null;
                            if (!string.IsNullOrEmpty(name))
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nsname = new NSString("name");
                                NSString nsname_data = new NSString(name);
                                Utility.TryAdd(ns_dict, nsname, nsname_data);
                            }
                            if (!string.IsNullOrEmpty(start))
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nsstart = new NSString("start");
                                NSString nsstart_data = new NSString(start);
                                Utility.TryAdd(ns_dict, nsstart, nsstart_data);
                            }
                            if (!string.IsNullOrEmpty(end))
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nsend = new NSString("end");
                                NSString nsend_data = new NSString(end);
                                Utility.TryAdd(ns_dict, nsend, nsend_data);
                            }
                            if (secondsleft.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nssecondsleft = new NSString("secondsleft");
                                NSNumber nssecondsleft_data = new NSNumber(secondsleft.Value);
                                Utility.TryAdd(ns_dict, nssecondsleft, nssecondsleft_data);
                            }
                            if (secondspassed.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nssecondspassed = new NSString("secondspassed");
                                NSNumber nssecondspassed_data = new NSNumber(secondspassed.Value);
                                Utility.TryAdd(ns_dict, nssecondspassed, nssecondspassed_data);
                            }
                            // The type test matches the one in HasValue, so type is present here
                            // whenever ToString would print it.
                            if (!string.IsNullOrEmpty(type))
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                // type goes in as an NSString, unlike the NSNumber values around
                                // it.
                                NSString nstype = new NSString("type");
                                NSString nstype_data = new NSString(type);
                                Utility.TryAdd(ns_dict, nstype, nstype_data);
                            }
                            if (current_goal_stage.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nscurrent_goal_stage = new NSString("current_goal_stage");
                                NSNumber nscurrent_goal_stage_data = new NSNumber(current_goal_stage.Value);
                                Utility.TryAdd(ns_dict, nscurrent_goal_stage, nscurrent_goal_stage_data);
                            }
                            if (score.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nsscore = new NSString("score");
                                NSNumber nsscore_data = new NSNumber(score.Value);
                                Utility.TryAdd(ns_dict, nsscore, nsscore_data);
                            }
                            if (current_goal_score.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nscurrent_goal_score = new NSString("current_goal_score");
                                NSNumber nscurrent_goal_score_data = new NSNumber(current_goal_score.Value);
                                Utility.TryAdd(ns_dict, nscurrent_goal_score, nscurrent_goal_score_data);
                            }
                            if (claimed_rewards.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nsclaimed_rewards = new NSString("claimed_rewards");
                                NSNumber nsclaimed_rewards_data = new NSNumber(claimed_rewards.Value);
                                Utility.TryAdd(ns_dict, nsclaimed_rewards, nsclaimed_rewards_data);
                            }
                            if (total_stages.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nstotal_stages = new NSString("total_stages");
                                NSNumber nstotal_stages_data = new NSNumber(total_stages.Value);
                                Utility.TryAdd(ns_dict, nstotal_stages, nstotal_stages_data);
                            }

                            // Null when every field of the Cascade_event record is unset.
                            return ns_dict;
                        }
                    }

                    /// <summary>
                    /// Ticket_mania holds two strings and four nullable floats, with end declared
                    /// before start. HasValue, ToString and ToNSDictionary all follow that order,
                    /// so end prints before start.
                    /// </summary>
                    public class Ticket_mania
                    {
                        public string end;
                        public string start;
                        /// <summary>
                        /// levels_played and amount_collected are floats like the other counters,
                        /// so a whole-number count prints through float formatting.
                        /// </summary>
                        public float? levels_played;
                        public float? secondspassed;
                        public float? secondsleft;
                        public float? amount_collected;

                        /// <summary>
                        /// True as soon as either string is non-empty or any counter is non-null. A
                        /// record with only amount_collected 0 still counts as set.
                        /// </summary>
                        public bool HasValue()
                        {
                            return !string.IsNullOrEmpty(end)
                                   || !string.IsNullOrEmpty(start)
                                   || levels_played != null
                                   || secondspassed != null
                                   || secondsleft != null
                                   || amount_collected != null;
                        }

                        /// <summary>
                        /// Follows the same layout as the other records. At depth 1, with start "s"
                        /// and levels_played 5, it writes "{\n", AppendIdent(2) "start = s\n",
                        /// AppendIdent(2) "levels_played = 5\n", AppendIdent(1) "}".
                        /// </summary>
                        public void ToString(StringBuilder sb, int depth = 0)
                        {
                            if (HasValue())
                            {
                                sb.Append("{\n");

                                // end is checked first, matching its position in HasValue and in
                                // the dictionary.
                                if (!string.IsNullOrEmpty(end))
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("end = ");
                                    sb.Append(end);
                                    sb.Append('\n');
                                }
                                if (!string.IsNullOrEmpty(start))
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("start = ");
                                    sb.Append(start);
                                    sb.Append('\n');
                                }
                                if (levels_played != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("levels_played = ");
                                    sb.Append(levels_played);
                                    sb.Append('\n');
                                }
                                if (secondspassed != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("secondspassed = ");
                                    sb.Append(secondspassed);
                                    sb.Append('\n');
                                }
                                if (secondsleft != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("secondsleft = ");
                                    sb.Append(secondsleft);
                                    sb.Append('\n');
                                }
                                if (amount_collected != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("amount_collected = ");
                                    sb.Append(amount_collected);
                                    sb.Append('\n');
                                }
                                // The closing brace sits one level out from the fields and has no
                                // newline after it.
                                sb.AppendIdent(depth);
                                sb.Append('}');
                            }
                            else
                            {
                                sb.Append("<empty>");
                            }
                        }

                        /// <summary>
                        /// Adds end, then start, then the four counters, each only when set.
                        /// Returns null if none is set.
                        /// </summary>
                        public NSDictionary ToNSDictionary()
                        {
                            NSMutableDictionary ns_dict = null;
                            if (!string.IsNullOrEmpty(end))
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nsend = new NSString("end");
                                NSString nsend_data = new NSString(end);
                                Utility.TryAdd(ns_dict, nsend, nsend_data);
                            }
                            if (!string.IsNullOrEmpty(start))
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nsstart = new NSString("start");
                                NSString nsstart_data = new NSString(start);
                                Utility.TryAdd(ns_dict, nsstart, nsstart_data);
                            }
                            // Each counter is added only when non-null, so a zero count is still
                            // recorded.
                            if (levels_played.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nslevels_played = new NSString("levels_played");
                                NSNumber nslevels_played_data = new NSNumber(levels_played.Value);
                                Utility.TryAdd(ns_dict, nslevels_played, nslevels_played_data);
                            }
                            if (secondspassed.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nssecondspassed = new NSString("secondspassed");
                                NSNumber nssecondspassed_data = new NSNumber(secondspassed.Value);
                                Utility.TryAdd(ns_dict, nssecondspassed, nssecondspassed_data);
                            }
                            if (secondsleft.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nssecondsleft = new NSString("secondsleft");
                                NSNumber nssecondsleft_data = new NSNumber(secondsleft.Value);
                                Utility.TryAdd(ns_dict, nssecondsleft, nssecondsleft_data);
                            }
                            if (amount_collected.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nsamount_collected = new NSString("amount_collected");
                                NSNumber nsamount_collected_data = new NSNumber(amount_collected.Value);
                                Utility.TryAdd(ns_dict, nsamount_collected, nsamount_collected_data);
                            }

                            // Null when HasValue would be false, and otherwise one entry per set
                            // field.
                            return ns_dict;
                        }
                    }

                    /// <summary>
                    /// Buildyourisland is made only of nullable floats, so HasValue has no string
                    /// checks and ToNSDictionary creates only NSNumber values.
                    /// </summary>
                    public class Buildyourisland
                    {
                        public float? prestige;
                        public float? current_level;
                        public float? built_spots;
                        public float? current_region;
                        public float? monument_spots;
                        public float? monuments;

                        /// <summary>
                        /// True when any of the six numbers is non-null. Zero counts as set, so
                        /// prestige 0 alone makes this true.
                        /// </summary>
                        public bool HasValue()
                        {
                            return prestige != null
                                   || current_level != null
                                   || built_spots != null
                                   || current_region != null
                                   || monument_spots != null
                                   || monuments != null;
                        }

                        /// <summary>
                        /// Same block format as the other records, with only numeric lines. For
                        /// example, with current_level 4 and monuments 1, two lines print between
                        /// the braces.
                        /// </summary>
                        public void ToString(StringBuilder sb, int depth = 0)
                        {
                            if (HasValue())
                            {
                                sb.Append("{\n");

                                // Each number is printed through StringBuilder.Append(object), so
                                // decimals follow the current culture's formatting.
                                if (prestige != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("prestige = ");
                                    sb.Append(prestige);
                                    sb.Append('\n');
                                }
                                if (current_level != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("current_level = ");
                                    sb.Append(current_level);
                                    sb.Append('\n');
                                }
                                if (built_spots != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("built_spots = ");
                                    sb.Append(built_spots);
                                    sb.Append('\n');
                                }
                                if (current_region != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("current_region = ");
                                    sb.Append(current_region);
                                    sb.Append('\n');
                                }
                                if (monument_spots != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("monument_spots = ");
                                    sb.Append(monument_spots);
                                    sb.Append('\n');
                                }
                                if (monuments != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("monuments = ");
                                    sb.Append(monuments);
                                    sb.Append('\n');
                                }
                                // Closes the block at the caller's depth and adds no trailing
                                // newline.
                                sb.AppendIdent(depth);
                                sb.Append('}');
                            }
                            else
                            {
                                // With all six fields null, the text form is just the placeholder.
                                sb.Append("<empty>");
                            }
                        }

                        /// <summary>
                        /// Wraps each set float in an NSNumber under its literal key. With every
                        /// field null, ns_dict is never created and the result is null.
                        /// </summary>
                        public NSDictionary ToNSDictionary()
                        {
                            NSMutableDictionary ns_dict = null;
                            // prestige is tested with HasValue, matching the != null test used for
                            // it in HasValue() and ToString.
                            if (prestige.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nsprestige = new NSString("prestige");
                                NSNumber nsprestige_data = new NSNumber(prestige.Value);
                                Utility.TryAdd(ns_dict, nsprestige, nsprestige_data);
                            }
                            if (current_level.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nscurrent_level = new NSString("current_level");
                                NSNumber nscurrent_level_data = new NSNumber(current_level.Value);
                                Utility.TryAdd(ns_dict, nscurrent_level, nscurrent_level_data);
                            }
                            if (built_spots.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nsbuilt_spots = new NSString("built_spots");
                                NSNumber nsbuilt_spots_data = new NSNumber(built_spots.Value);
                                Utility.TryAdd(ns_dict, nsbuilt_spots, nsbuilt_spots_data);
                            }
                            if (current_region.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nscurrent_region = new NSString("current_region");
                                NSNumber nscurrent_region_data = new NSNumber(current_region.Value);
                                Utility.TryAdd(ns_dict, nscurrent_region, nscurrent_region_data);
                            }
                            if (monument_spots.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nsmonument_spots = new NSString("monument_spots");
                                NSNumber nsmonument_spots_data = new NSNumber(monument_spots.Value);
                                Utility.TryAdd(ns_dict, nsmonument_spots, nsmonument_spots_data);
                            }
                            if (monuments.HasValue)
                            {
                                if (ns_dict == null)
                                    ns_dict = new NSMutableDictionary();

                                NSString nsmonuments = new NSString("monuments");
                                NSNumber nsmonuments_data = new NSNumber(monuments.Value);
                                Utility.TryAdd(ns_dict, nsmonuments, nsmonuments_data);
                            }

                            // Null when no field was set, and otherwise a dictionary with between
                            // one and six entries.
                            return ns_dict;
                        }
                    }

                    public partial class Team_tournament
                    {
                        /** @brief The tournament's name */
                        public string tournament_name;

                        /** @brief The tournament's start time */
                        public string start_time;

                        /** @brief The tournament's end time */
                        public string end_time;

                        /** @brief The tournament's registration start time */
                        public string registration_start_time;

                        /** @brief The segment that we participate in */
                        public float? segment = null;

                        /** @brief Our current team id */
                        public float? team_id = null;

                        /** @brief Our current team rank */
                        public float? team_rank = null;

                        /** @brief Our current team size */
                        public float? team_size = null;

                        /** @brief Our current team score */
                        public float? current_team_score = null;

                        /** @brief Our current personal rank */
                        public float? personal_rank = null;

                        /** @brief Our current personal score */
                        public float? current_score = null;

                        /** @brief The table name */
                        public string table_name;

                        /// <returns> Returns True if any of the vals is set, False otherwise </returns>
                        public bool HasValue()
                        {
                            // A string counts only when it is non-null and non-empty, and a number
                            // whenever it is non-null. segment and team_id share one line of the
                            // expression but are tested the same way. Zero counts as set, so
                            // team_rank 0 alone makes this true.
                            return !string.IsNullOrEmpty(tournament_name)
                                || !string.IsNullOrEmpty(start_time)
                                || !string.IsNullOrEmpty(end_time)
                                || !string.IsNullOrEmpty(registration_start_time)
                                || segment != null || team_id != null
                                || team_rank != null
                                || team_size != null
                                || current_team_score != null
                                || personal_rank != null
                                || current_score != null
                                || !string.IsNullOrEmpty(table_name);
                        }

                        /// <summary>
                        /// Same block format as the other records: the four leading strings, then
                        /// seven numbers, then table_name last. Unset fields are left out and
                        /// nothing marks their absence, so a reader cannot tell a missing field
                        /// from one that was never part of the record.
                        /// </summary>
                        public void ToString(StringBuilder sb, int depth = 0)
                        {
                            // Uses the same test as HasValue, so any field that would make
                            // HasValue true also produces a line below.
                            if (HasValue())
                            {
                                // The opening brace continues the caller's current line; only the
                                // field lines get AppendIdent.
                                sb.Append("{\n");

                                // String #1

                                if (!string.IsNullOrEmpty(tournament_name))
                                {
                                    // Field lines are written one level deeper than depth, so
                                    // nested blocks step in by one level each time depth grows.
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("tournament_name = ");
                                    // The tournament name is printed raw, without quotes.
                                    sb.Append(tournament_name);
                                    sb.Append('\n');
                                }

                                if (!string.IsNullOrEmpty(start_time))
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("start_time = ");
                                    sb.Append(start_time);
                                    sb.Append('\n');
                                }

                                if (!string.IsNullOrEmpty(end_time))
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("end_time = ");
                                    sb.Append(end_time);
                                    sb.Append('\n');
                                }

                                // registration_start_time is printed after end_time, in
                                // declaration order and not in time order.
                                if (!string.IsNullOrEmpty(registration_start_time))
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("registration_start_time = ");
                                    sb.Append(registration_start_time);
                                    sb.Append('\n');
                                }

                                // Numeric values

                                if (segment != null)
                                {
                                    // segment is formatted through StringBuilder.Append(object) on
                                    // the boxed float, using the current culture.
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("segment = ");
                                    sb.Append(segment);
                                    sb.Append('\n');
                                }

                                // team_id is a float here too, so an id like 12 prints through
                                // float formatting.
                                if (team_id != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("team_id = ");
                                    sb.Append(team_id);
                                    sb.Append('\n');
                                }

                                if (team_rank != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("team_rank = ");
                                    sb.Append(team_rank);
                                    sb.Append('\n');
                                }

                                if (team_size != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("team_size = ");
                                    sb.Append(team_size);
                                    sb.Append('\n');
                                }

                                if (current_team_score != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("current_team_score = ");
                                    sb.Append(current_team_score);
                                    sb.Append('\n');
                                }

                                // personal_rank and current_score are separate from the team
                                // values and print only when each is non-null.
                                if (personal_rank != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("personal_rank = ");
                                    sb.Append(personal_rank);
                                    sb.Append('\n');
                                }

                                if (current_score != null)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("current_score = ");
                                    sb.Append(current_score);
                                    sb.Append('\n');
                                }

                                // String #2

                                if (!string.IsNullOrEmpty(table_name))
                                {
                                    // table_name is printed last even though it is a string,
                                    // because it follows the numeric fields in this method.
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("table_name = ");
                                    sb.Append(table_name);
                                    sb.Append('\n');
                                }

                                // The closing brace is written at depth and has no newline after
                                // it, so the caller controls the next line.
                                sb.AppendIdent(depth);
                                sb.Append('}');
                            }
                            else
                            {
                                // An unset tournament prints the placeholder instead of an empty
                                // pair of braces.
                                sb.Append("<empty>");
                            }
                        }
                    }
                }
            }
        }
    }
}
