/*
 * Holds optional analytics values for a closeness record and a time trial record, and turns them
 * into indented debug text or, for the tournament and time trial records, into a Foundation
 * NSDictionary. A null reference, null nullable or empty string always means "not reported" and is
 * left out of every output. Each ToString writes "{", one "name = value" line per set field
 * indented one level deeper, then a closing brace at the caller's level, or "<empty>" when nothing
 * is set. Closeness hands its children the same StringBuilder with depth+1, so nested records
 * indent one level further. Each ToNSDictionary creates its dictionary only when the first set
 * field is found, so it returns null for an empty record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Foundation;

namespace Match.Analytics
{
    public partial class StatisticsSchema
    {
		public partial class Data
		{
			public partial class EventData
			{
				public partial class Closeness
				{
					/// <summary>
					/// All 32 child references start null; a child is reported only after it is
					/// assigned, and each child type must offer ToString(StringBuilder, int) for
					/// the text dump below.
					/// </summary>
					public Art art = null;
					public Time time = null;
					public Sci sci = null;
					public Tiles tiles = null;
					public Ice_cubes_broken ice_cubes_broken = null;
					public Exploded_area_bombs exploded_area_bombs = null;
					public Tech tech = null;
					public Souvenirs souvenirs = null;
					public Exploded_line_bombs exploded_line_bombs = null;
					public Match_arounds match_arounds = null;
					public Hidden_objects hidden_objects = null;
					public Score score = null;
					public Moves moves = null;
					public Trash_papers_destroyed trash_papers_destroyed = null;
					public Color_blockers color_blockers = null;
					public Desert desert = null;
					public Walkers walkers = null;
					public Lightnings lightnings = null;
					public Marble1 marble1 = null;
					public Marble2 marble2 = null;
					public Marble0 marble0 = null;
					public Marble3 marble3 = null;
					public Marble7 marble7 = null;
					public Marble4 marble4 = null;
					public Baking_mold baking_mold = null;
					public Obstacle obstacle = null;
					public Carpet carpet = null;
					public Extra_time extra_time = null;
					public Generator generator = null;
					public Marble5 marble5 = null;
					public Sticker sticker = null;
					public Frozen_time frozen_time = null;

					/// <summary>
					/// True as soon as any one of the 32 child references is non-null; it checks
					/// only the references, so an assigned child that holds no values of its own
					/// still makes this true.
					/// </summary>
					public bool HasValue()
					{
						// The trailing false only closes the chain of ORs; a new field has to be
						// added both here and as its own block in ToString, or it will be dropped
						// from the output.
						return art != null ||
								time != null ||
								sci != null ||
								tiles != null ||
								ice_cubes_broken != null ||
								exploded_area_bombs != null ||
								tech != null ||
								souvenirs != null ||
								exploded_line_bombs != null ||
								match_arounds != null ||
								hidden_objects != null ||
								score != null ||
								moves != null ||
								trash_papers_destroyed != null ||
								color_blockers != null ||
								desert != null ||
								walkers != null ||
								lightnings != null ||
								marble1 != null ||
								marble2 != null ||
								marble0 != null ||
								marble3 != null ||
								marble7 != null ||
								marble4 != null ||
								baking_mold != null ||
								obstacle != null ||
								carpet != null ||
								extra_time != null ||
								generator != null ||
								marble5 != null ||
								sticker != null ||
								frozen_time != null ||
								false;
					}
					/// <summary>
					/// Appends to the caller's builder rather than returning a string, so nested
					/// records share one buffer. Example at depth 0 with only score set: "{\n", the
					/// indent for level 1, "score = ", the child's own text at depth 1, "\n", the
					/// indent for level 0, then "}".
					/// </summary>
					public void ToString(StringBuilder sb, int depth = 0)
					{
						if(HasValue())
						{
							// No indent before the opening brace, because the caller has already
							// written "name = " on this line (or nothing, at the top level).
							sb.Append("{\n");

							if(art != null)
							{
								// Each field line is indented one level deeper than this record,
								// and the child gets depth+1 so its closing brace lines up with
								// this label.
								sb.AppendIdent(depth+1);
								sb.Append("art = ");
								art.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(time != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("time = ");
								time.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(sci != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("sci = ");
								sci.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(tiles != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("tiles = ");
								tiles.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(ice_cubes_broken != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("ice_cubes_broken = ");
								ice_cubes_broken.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(exploded_area_bombs != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("exploded_area_bombs = ");
								exploded_area_bombs.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(tech != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("tech = ");
								tech.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(souvenirs != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("souvenirs = ");
								souvenirs.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(exploded_line_bombs != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("exploded_line_bombs = ");
								exploded_line_bombs.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(match_arounds != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("match_arounds = ");
								match_arounds.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(hidden_objects != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("hidden_objects = ");
								hidden_objects.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(score != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("score = ");
								score.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(moves != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("moves = ");
								moves.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(trash_papers_destroyed != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("trash_papers_destroyed = ");
								trash_papers_destroyed.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(color_blockers != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("color_blockers = ");
								color_blockers.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(desert != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("desert = ");
								desert.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(walkers != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("walkers = ");
								walkers.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(lightnings != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("lightnings = ");
								lightnings.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(marble1 != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("marble1 = ");
								marble1.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(marble2 != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("marble2 = ");
								marble2.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(marble0 != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("marble0 = ");
								marble0.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(marble3 != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("marble3 = ");
								marble3.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(marble7 != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("marble7 = ");
								marble7.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(marble4 != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("marble4 = ");
								marble4.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(baking_mold != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("baking_mold = ");
								baking_mold.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(obstacle != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("obstacle = ");
								obstacle.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(carpet != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("carpet = ");
								carpet.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(extra_time != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("extra_time = ");
								extra_time.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(generator != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("generator = ");
								generator.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(marble5 != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("marble5 = ");
								marble5.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(sticker != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("sticker = ");
								sticker.ToString(sb, depth+1);
								sb.Append('\n');
							}

							if(frozen_time != null)
							{
								sb.AppendIdent(depth+1);
								sb.Append("frozen_time = ");
								frozen_time.ToString(sb, depth+1);
								sb.Append('\n');
							}

								// The closing brace goes at the caller's depth with no newline
								// after it; the parent's block appends the '\n'.
								sb.AppendIdent(depth);
								sb.Append('}');
						}
						else
						{
							// An empty record still prints a value, so the parent's "name = " line
							// never ends blank.
							sb.Append("<empty>");
						}
					}
				}

				public partial class Event
				{
					public partial class Team_tournament
					{
						/// <summary>
						/// Builds a Foundation dictionary whose keys are spelled exactly like the
						/// fields. String fields are added as NSString only when non-empty, and
						/// nullable numbers are added through .Value as NSNumber only when set.
						/// When nothing is set, the method returns null rather than an empty
						/// dictionary.
						/// </summary>
						public NSDictionary ToNSDictionary()
						{
							// Stays null until the first set field; every branch repeats the null
							// check, so the dictionary exists only if at least one field is added.
							NSMutableDictionary result = null;

							if(!string.IsNullOrEmpty(this.tournament_name))
							{
								if(result == null) result = new NSMutableDictionary();
								result.TryAdd(new NSString("tournament_name"), new NSString(this.tournament_name));
							}

							if(!string.IsNullOrEmpty(this.start_time))
							{
								if(result == null) result = new NSMutableDictionary();
								result.TryAdd(new NSString("start_time"), new NSString(this.start_time));
							}

							if(!string.IsNullOrEmpty(this.end_time))
							{
								if(result == null) result = new NSMutableDictionary();
								result.TryAdd(new NSString("end_time"), new NSString(this.end_time));
							}

							if(!string.IsNullOrEmpty(this.registration_start_time))
							{
								if(result == null) result = new NSMutableDictionary();
								result.TryAdd(new NSString("registration_start_time"), new NSString(this.registration_start_time));
							}

							if(this.segment != null)
							{
								if(result == null) result = new NSMutableDictionary();
								// .Value is safe here because the branch is entered only when the
								// nullable has a value; the NSNumber overload follows the field's
								// numeric type.
								result.TryAdd(new NSString("segment"), new NSNumber(this.segment.Value));
							}

							if(this.team_id != null)
							{
								if(result == null) result = new NSMutableDictionary();
								result.TryAdd(new NSString("team_id"), new NSNumber(this.team_id.Value));
							}

							if(this.team_rank != null)
							{
								if(result == null) result = new NSMutableDictionary();
								result.TryAdd(new NSString("team_rank"), new NSNumber(this.team_rank.Value));
							}

							if(this.team_size != null)
							{
								if(result == null) result = new NSMutableDictionary();
								result.TryAdd(new NSString("team_size"), new NSNumber(this.team_size.Value));
							}

							if(this.current_team_score != null)
							{
								if(result == null) result = new NSMutableDictionary();
								result.TryAdd(new NSString("current_team_score"), new NSNumber(this.current_team_score.Value));
							}

							if(this.personal_rank != null)
							{
								if(result == null) result = new NSMutableDictionary();
								result.TryAdd(new NSString("personal_rank"), new NSNumber(this.personal_rank.Value));
							}

							if(this.current_score != null)
							{
								if(result == null) result = new NSMutableDictionary();
								result.TryAdd(new NSString("current_score"), new NSNumber(this.current_score.Value));
							}

							if(!string.IsNullOrEmpty(this.table_name))
							{
								if(result == null) result = new NSMutableDictionary();
								// Each key appears in exactly one branch, so no two additions
								// compete for the same key.
								result.TryAdd(new NSString("table_name"), new NSString(this.table_name));
							}

							return result;
						}
					}

					/// <summary>
					/// Time trial statistics: two free-form text fields and four optional float
					/// counters, with no parsing or range checks applied to any of them.
					/// </summary>
					public class Time_trial
					{
						/// <summary>
						/// Kept as raw text and written out unchanged; null and "" both count as
						/// absent.
						/// </summary>
						public string start;

						public string end;

						/// <summary>
						/// A float counter; null means not reported, while 0 is a real value and is
						/// written out.
						/// </summary>
						public System.Nullable<float> secondsleft = null;

						public System.Nullable<float> secondspassed = null;

						public System.Nullable<float> levels_goal = null;

						public System.Nullable<float> levels_played = null;

						/// <summary>
						/// Uses the same tests as ToString and ToNSDictionary. For example, start =
						/// "" with every float null gives false, so ToString prints "&lt;empty&gt;"
						/// and ToNSDictionary returns null.
						/// </summary>
						public bool HasValue()
						{
							return !string.IsNullOrEmpty(this.start) ||
									!string.IsNullOrEmpty(this.end) ||
									this.secondsleft != null ||
									this.secondspassed != null ||
									this.levels_goal != null ||
									this.levels_played != null ||
									false;
						}
						/// <summary>
						/// Same layout as Closeness.ToString, but every value here is a leaf, so
						/// nothing is passed depth+1. Example at depth 0 with only secondsleft =
						/// 12.5: "{\n", the level-1 indent, "secondsleft = 12.5\n", then "}".
						/// </summary>
						public void ToString(StringBuilder sb, int depth = 0)
						{
							if(HasValue())
							{
								sb.Append("{\n");

								if(!string.IsNullOrEmpty(start))
								{
									sb.AppendIdent(depth+1);
									sb.Append("start = ");
									// Strings are appended as they are, with no quoting or
									// escaping, so a value that contains a newline breaks the
									// one-line-per-field layout.
									sb.Append(start);
									sb.Append('\n');
								}

								if(!string.IsNullOrEmpty(end))
								{
									sb.AppendIdent(depth+1);
									sb.Append("end = ");
									sb.Append(end);
									sb.Append('\n');
								}

								if(secondsleft != null)
								{
									sb.AppendIdent(depth+1);
									sb.Append("secondsleft = ");
									// StringBuilder.Append(float) formats with the current
									// culture, so the decimal separator can differ between
									// devices.
									sb.Append(secondsleft.Value);
									sb.Append('\n');
								}

								if(secondspassed != null)
								{
									sb.AppendIdent(depth+1);
									sb.Append("secondspassed = ");
									sb.Append(secondspassed.Value);
									sb.Append('\n');
								}

								if(levels_goal != null)
								{
									sb.AppendIdent(depth+1);
									sb.Append("levels_goal = ");
									sb.Append(levels_goal.Value);
									sb.Append('\n');
								}

								if(levels_played != null)
								{
									sb.AppendIdent(depth+1);
									sb.Append("levels_played = ");
									sb.Append(levels_played.Value);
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
						/// Follows the Team_tournament pattern, with start and end as NSString and
						/// the four floats as NSNumber, each added only when set.
						/// </summary>
						public NSDictionary ToNSDictionary()
						{
							NSMutableDictionary result = null;

							if(!string.IsNullOrEmpty(this.start))
							{
								if(result == null) result = new NSMutableDictionary();
								result.TryAdd(new NSString("start"), new NSString(this.start));
							}

							if(!string.IsNullOrEmpty(this.end))
							{
								if(result == null) result = new NSMutableDictionary();
								result.TryAdd(new NSString("end"), new NSString(this.end));
							}

							if(this.secondsleft != null)
							{
								if(result == null) result = new NSMutableDictionary();
								result.TryAdd(new NSString("secondsleft"), new NSNumber(this.secondsleft.Value));
							}

							if(this.secondspassed != null)
							{
								if(result == null) result = new NSMutableDictionary();
								result.TryAdd(new NSString("secondspassed"), new NSNumber(this.secondspassed.Value));
							}

							if(this.levels_goal != null)
							{
								if(result == null) result = new NSMutableDictionary();
								result.TryAdd(new NSString("levels_goal"), new NSNumber(this.levels_goal.Value));
							}

							if(this.levels_played != null)
							{
								if(result == null) result = new NSMutableDictionary();
								result.TryAdd(new NSString("levels_played"), new NSNumber(this.levels_played.Value));
							}

							// Null exactly when HasValue() is false, since both test the same six
							// conditions; callers must check for null before using the dictionary.
							return result;
						}
					}
				}
			}
		}
	}
}
