/*
 * Nested analytics event sections (board stats, account flags, art closeness, world, shop) are
 * held as nullable fields, where null means "not reported" and any set value, zero or false
 * included, counts as reported. Each section's HasValue is true when at least one field is set,
 * and its ToString and ToNSDictionary walk the fields in one fixed order that differs from the
 * declaration order. ToString writes a brace block with one "name = value" line per set field, or
 * "<empty>" when nothing is set. ToNSDictionary builds its dictionary only on the first set field,
 * so it returns null for a section with nothing set. String fields are treated as unset when null
 * or empty, so an empty string is never written to either output.
 */
using System;
using System.Text;
using Foundation;

namespace Match.Analytics {
	public partial class StatisticsSchema {
		public partial class Data {
			public partial class EventData {
				/// <summary>
				/// Board statistics for a single event. Nine of the ten fields are floats, and
				/// near_miss_fail is the only bool, so it takes a different conversion path in
				/// ToNSDictionary.
				/// </summary>
				public class Board {
					/// <summary>
					/// A field is written by ToString and ToNSDictionary only while it holds a
					/// value, so leaving it null keeps it out of the event, while setting it to 0
					/// writes it as 0.
					/// </summary>
					public Nullable<float> game_clock_seconds;
					public Nullable<float> kite_gen_activated;
					public Nullable<float> lack_of_moves;
					public Nullable<bool> near_miss_fail;
					public Nullable<float> reshuffles;
					public Nullable<float> total_board_spaces;
					public Nullable<float> total_marbles_dropped;
					public Nullable<float> total_marbles_matched;
					public Nullable<float> total_marbles_seen;
					public Nullable<float> wall_clock_seconds;
					/// <summary>
					/// Gives true as soon as any one of the ten fields is non-null, and the
					/// ToString and ToNSDictionary methods below use the same test. A field added
					/// to the class must be added here too, otherwise a section holding only that
					/// field reads as empty.
					/// </summary>
					public bool HasValue() {
						return total_marbles_dropped.HasValue || lack_of_moves.HasValue || total_marbles_seen.HasValue || total_board_spaces.HasValue || game_clock_seconds.HasValue || total_marbles_matched.HasValue || near_miss_fail.HasValue || reshuffles.HasValue || wall_clock_seconds.HasValue || kite_gen_activated.HasValue;
					}

					/// <summary>
					/// Appends to the caller's builder and returns nothing. Example at depth 0 with
					/// near_miss_fail = false and reshuffles = 2: "{\n", then an indent of 1 with
					/// "near_miss_fail = False\n", then an indent of 1 with "reshuffles = 2\n",
					/// then an indent of 0 and "}". No newline follows the closing brace, so the
					/// caller controls what comes next.
					/// </summary>
					public void ToString(StringBuilder sb, int depth = 0) {
						if (HasValue()) {
							// The opening brace gets no indent of its own, because it is expected
							// to follow a "name = " prefix already written on the current line.
							sb.Append("{\n");

							// Fields are written in this fixed order rather than in declaration
							// order, so the output line order stays the same whatever values are
							// set.
							if (total_marbles_dropped.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("total_marbles_dropped = ");
								// StringBuilder.Append(float) formats with the current culture, so
								// the decimal separator may be a comma on some devices.
								sb.Append(total_marbles_dropped.Value);
								sb.Append('\n');
							}

							if (lack_of_moves.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("lack_of_moves = ");
								sb.Append(lack_of_moves.Value);
								sb.Append('\n');
							}

							if (total_marbles_seen.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("total_marbles_seen = ");
								sb.Append(total_marbles_seen.Value);
								sb.Append('\n');
							}

							if (total_board_spaces.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("total_board_spaces = ");
								sb.Append(total_board_spaces.Value);
								sb.Append('\n');
							}

							if (game_clock_seconds.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("game_clock_seconds = ");
								sb.Append(game_clock_seconds.Value);
								sb.Append('\n');
							}

							if (total_marbles_matched.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("total_marbles_matched = ");
								sb.Append(total_marbles_matched.Value);
								sb.Append('\n');
							}

							if (near_miss_fail.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("near_miss_fail = ");
								// Appending a bool writes "True" or "False" with a capital first
								// letter.
								sb.Append(near_miss_fail.Value);
								sb.Append('\n');
							}

							if (reshuffles.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("reshuffles = ");
								sb.Append(reshuffles.Value);
								sb.Append('\n');
							}

							if (wall_clock_seconds.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("wall_clock_seconds = ");
								sb.Append(wall_clock_seconds.Value);
								sb.Append('\n');
							}

							if (kite_gen_activated.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("kite_gen_activated = ");
								sb.Append(kite_gen_activated.Value);
								sb.Append('\n');
							}

							// The closing brace is indented one level less than the field lines,
							// which lines it up with the parent's field line when this block is
							// nested.
							StringBuilderExtension.AppendIdent(sb, depth);
							sb.Append('}');
						} else {
							// An empty section prints as a bare "<empty>" with no braces and no
							// newline.
							sb.Append("<empty>");
						}
					}

					/// <summary>
					/// Builds a Foundation dictionary keyed by field name, holding only the set
					/// fields. It returns null rather than an empty dictionary when HasValue would
					/// be false, so callers must check for null before adding the result to a
					/// parent.
					/// </summary>
					public NSDictionary ToNSDictionary() {
						NSMutableDictionary result = null;
						if (total_marbles_dropped.HasValue) {
							// The dictionary is created on the first set field only. This null
							// check repeats before every field because any of them can be the
							// first one set.
							if (result == null) {
								result = new NSMutableDictionary();
							}

							// The key is a string literal, not taken from the field name, so
							// renaming the field leaves the emitted key as it is.
							var keyNSObject = new NSString("total_marbles_dropped");
							// Float values are wrapped directly as NSNumber.
							var valueNSNumber = new NSNumber(total_marbles_dropped.Value);
							result.TryAdd(keyNSObject, valueNSNumber);
						}

						if (lack_of_moves.HasValue) {
							if (result == null) {
								result = new NSMutableDictionary();
							}

							var keyNSObject1 = new NSString("lack_of_moves");
							var valueNSNumber1 = new NSNumber(lack_of_moves.Value);
							result.TryAdd(keyNSObject1, valueNSNumber1);
						}

						if (total_marbles_seen.HasValue) {
							if (result == null) {
								result = new NSMutableDictionary();
							}

							var keyNSObject2 = new NSString("total_marbles_seen");
							var valueNSNumber2 = new NSNumber(total_marbles_seen.Value);
							result.TryAdd(keyNSObject2, valueNSNumber2);
						}

						if (total_board_spaces.HasValue) {
							if (result == null) {
								result = new NSMutableDictionary();
							}

							var keyNSObject3 = new NSString("total_board_spaces");
							var valueNSNumber3 = new NSNumber(total_board_spaces.Value);
							result.TryAdd(keyNSObject3, valueNSNumber3);
						}

						if (game_clock_seconds.HasValue) {
							if (result == null) {
								result = new NSMutableDictionary();
							}

							var keyNSObject4 = new NSString("game_clock_seconds");
							var valueNSNumber4 = new NSNumber(game_clock_seconds.Value);
							result.TryAdd(keyNSObject4, valueNSNumber4);
						}

						if (total_marbles_matched.HasValue) {
							if (result == null) {
								result = new NSMutableDictionary();
							}

							var keyNSObject5 = new NSString("total_marbles_matched");
							var valueNSNumber5 = new NSNumber(total_marbles_matched.Value);
							result.TryAdd(keyNSObject5, valueNSNumber5);
						}

						if (near_miss_fail.HasValue) {
							if (result == null) {
								result = new NSMutableDictionary();
							}

							var keyNSObject6 = new NSString("near_miss_fail");
							// The bool goes through NSObject.FromObject instead of the NSNumber
							// constructor that the float fields use.
							var valueNSObject = NSObject.FromObject(near_miss_fail.Value);
							result.TryAdd(keyNSObject6, valueNSObject);
						}

						if (reshuffles.HasValue) {
							if (result == null) {
								result = new NSMutableDictionary();
							}

							var keyNSObject7 = new NSString("reshuffles");
							var valueNSNumber6 = new NSNumber(reshuffles.Value);
							result.TryAdd(keyNSObject7, valueNSNumber6);
						}

						if (wall_clock_seconds.HasValue) {
							if (result == null) {
								result = new NSMutableDictionary();
							}

							var keyNSObject8 = new NSString("wall_clock_seconds");
							var valueNSNumber7 = new NSNumber(wall_clock_seconds.Value);
							result.TryAdd(keyNSObject8, valueNSNumber7);
						}

						if (kite_gen_activated.HasValue) {
							if (result == null) {
								result = new NSMutableDictionary();
							}

							var keyNSObject9 = new NSString("kite_gen_activated");
							var valueNSNumber8 = new NSNumber(kite_gen_activated.Value);
							result.TryAdd(keyNSObject9, valueNSNumber8);
						}

						// The result is null when no field was set.
						return result;
					}
				}

				/// <summary>
				/// Account and booster flags for an event. All fields are bools except
				/// level_helper, which is a float.
				/// </summary>
				public class Flags {
					/// <summary>
					/// The four *_timed_booster fields can be set by name through SetTimedBooster,
					/// or assigned directly.
					/// </summary>
					public Nullable<bool> Energy_timed_booster;
					public Nullable<bool> Kites_timed_booster;
					public Nullable<bool> Lightning_timed_booster;
					public Nullable<bool> PlasmaBall_timed_booster;
					public Nullable<bool> end_of_content;
					public Nullable<bool> extra_lives_1;
					public Nullable<bool> extra_lives_2;
					public Nullable<bool> extra_lives_6;
					public Nullable<float> level_helper;
					public Nullable<bool> lives_booster;
					public Nullable<bool> passport;
					public Nullable<bool> payer;
					public Nullable<bool> trial_lives_booster;
					public Nullable<bool> unlimitedLives;
					public Nullable<bool> vip_account;
					/// <summary>
					/// Maps a booster name onto its timed-booster flag and sets it to true. It
					/// never sets a flag to false and never clears the others, so calling it for
					/// "Energy" and then for "Kites" leaves both flags true.
					/// </summary>
					public void SetTimedBooster(string boosterName) {
						// The match is exact and case-sensitive. "Energy" sets
						// Energy_timed_booster, but "energy", null or any unlisted name matches no
						// case and changes nothing.
						switch (boosterName) {
							case "Energy"      : {
								Energy_timed_booster = true;
								break;
							}

							case "Kites"       : {
								Kites_timed_booster = true;
								break;
							}

							case "Lightning"   : {
								Lightning_timed_booster = true;
								break;
							}

							case "PlasmaBall"  : {
								PlasmaBall_timed_booster = true;
								break;
							}
						}
					}

					/// <summary>
					/// True when any of the fifteen fields is non-null. A flag set to false still
					/// counts as present.
					/// </summary>
					public bool HasValue() {
						return level_helper.HasValue || payer.HasValue || passport.HasValue || lives_booster.HasValue || end_of_content.HasValue || Energy_timed_booster.HasValue || unlimitedLives.HasValue || Kites_timed_booster.HasValue || Lightning_timed_booster.HasValue || PlasmaBall_timed_booster.HasValue || extra_lives_2.HasValue || extra_lives_1.HasValue || extra_lives_6.HasValue || trial_lives_booster.HasValue || vip_account.HasValue;
					}

					/// <summary>
					/// Uses the same brace, indent and "&lt;empty&gt;" layout as Board.ToString, so
					/// a nested call with depth + 1 lines up under its parent.
					/// </summary>
					public void ToString(StringBuilder sb, int depth = 0) {
						if (HasValue()) {
							sb.Append("{\n");

							// The order starts with level_helper and payer rather than with the
							// alphabetical declaration order, and ToNSDictionary uses the same
							// order.
							if (level_helper.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("level_helper = ");
								sb.Append(level_helper.Value);
								sb.Append('\n');
							}

							if (payer.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("payer = ");
								sb.Append(payer.Value);
								sb.Append('\n');
							}

							if (passport.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("passport = ");
								sb.Append(passport.Value);
								sb.Append('\n');
							}

							if (lives_booster.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("lives_booster = ");
								sb.Append(lives_booster.Value);
								sb.Append('\n');
							}

							if (end_of_content.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("end_of_content = ");
								sb.Append(end_of_content.Value);
								sb.Append('\n');
							}

							if (Energy_timed_booster.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("Energy_timed_booster = ");
								sb.Append(Energy_timed_booster.Value);
								sb.Append('\n');
							}

							if (unlimitedLives.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("unlimitedLives = ");
								sb.Append(unlimitedLives.Value);
								sb.Append('\n');
							}

							if (Kites_timed_booster.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("Kites_timed_booster = ");
								sb.Append(Kites_timed_booster.Value);
								sb.Append('\n');
							}

							if (Lightning_timed_booster.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("Lightning_timed_booster = ");
								sb.Append(Lightning_timed_booster.Value);
								sb.Append('\n');
							}

							if (PlasmaBall_timed_booster.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("PlasmaBall_timed_booster = ");
								sb.Append(PlasmaBall_timed_booster.Value);
								sb.Append('\n');
							}

							if (extra_lives_2.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("extra_lives_2 = ");
								sb.Append(extra_lives_2.Value);
								sb.Append('\n');
							}

							if (extra_lives_1.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("extra_lives_1 = ");
								sb.Append(extra_lives_1.Value);
								sb.Append('\n');
							}

							if (extra_lives_6.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("extra_lives_6 = ");
								sb.Append(extra_lives_6.Value);
								sb.Append('\n');
							}

							if (trial_lives_booster.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("trial_lives_booster = ");
								sb.Append(trial_lives_booster.Value);
								sb.Append('\n');
							}

							if (vip_account.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("vip_account = ");
								sb.Append(vip_account.Value);
								sb.Append('\n');
							}

							StringBuilderExtension.AppendIdent(sb, depth);
							sb.Append('}');
						} else {
							sb.Append("<empty>");
						}
					}

					/// <summary>
					/// Gives null when no flag is set. Otherwise it gives one entry per set field,
					/// keyed by the exact field name, mixed case included.
					/// </summary>
					public NSDictionary ToNSDictionary() {
						NSMutableDictionary result = null;
						if (level_helper.HasValue) {
							if (result == null) {
								result = new NSMutableDictionary();
							}

							var keyNSObject = new NSString("level_helper");
							// level_helper is the only float here, so it is the only value wrapped
							// with the NSNumber constructor.
							var valueNSNumber = new NSNumber(level_helper.Value);
							result.TryAdd(keyNSObject, valueNSNumber);
						}

						if (payer.HasValue) {
							if (result == null) {
								result = new NSMutableDictionary();
							}

							var keyNSObject1 = new NSString("payer");
							// Every bool flag is converted with NSObject.FromObject.
							var valueNSObject = NSObject.FromObject(payer.Value);
							result.TryAdd(keyNSObject1, valueNSObject);
						}

						if (passport.HasValue) {
							if (result == null) {
								result = new NSMutableDictionary();
							}

							var keyNSObject2 = new NSString("passport");
							var valueNSObject1 = NSObject.FromObject(passport.Value);
							result.TryAdd(keyNSObject2, valueNSObject1);
						}

						if (lives_booster.HasValue) {
							if (result == null) {
								result = new NSMutableDictionary();
							}

							var keyNSObject3 = new NSString("lives_booster");
							var valueNSObject2 = NSObject.FromObject(lives_booster.Value);
							result.TryAdd(keyNSObject3, valueNSObject2);
						}

						if (end_of_content.HasValue) {
							if (result == null) {
								result = new NSMutableDictionary();
							}

							var keyNSObject4 = new NSString("end_of_content");
							var valueNSObject3 = NSObject.FromObject(end_of_content.Value);
							result.TryAdd(keyNSObject4, valueNSObject3);
						}

						if (Energy_timed_booster.HasValue) {
							if (result == null) {
								result = new NSMutableDictionary();
							}

							var keyNSObject5 = new NSString("Energy_timed_booster");
							var valueNSObject4 = NSObject.FromObject(Energy_timed_booster.Value);
							result.TryAdd(keyNSObject5, valueNSObject4);
						}

						if (unlimitedLives.HasValue) {
							if (result == null) {
								result = new NSMutableDictionary();
							}

							var keyNSObject6 = new NSString("unlimitedLives");
							var valueNSObject5 = NSObject.FromObject(unlimitedLives.Value);
							result.TryAdd(keyNSObject6, valueNSObject5);
						}

						if (Kites_timed_booster.HasValue) {
							if (result == null) {
								result = new NSMutableDictionary();
							}

							var keyNSObject7 = new NSString("Kites_timed_booster");
							var valueNSObject6 = NSObject.FromObject(Kites_timed_booster.Value);
							result.TryAdd(keyNSObject7, valueNSObject6);
						}

						if (Lightning_timed_booster.HasValue) {
							if (result == null) {
								result = new NSMutableDictionary();
							}

							var keyNSObject8 = new NSString("Lightning_timed_booster");
							var valueNSObject7 = NSObject.FromObject(Lightning_timed_booster.Value);
							result.TryAdd(keyNSObject8, valueNSObject7);
						}

						if (PlasmaBall_timed_booster.HasValue) {
							if (result == null) {
								result = new NSMutableDictionary();
							}

							var keyNSObject9 = new NSString("PlasmaBall_timed_booster");
							var valueNSObject8 = NSObject.FromObject(PlasmaBall_timed_booster.Value);
							result.TryAdd(keyNSObject9, valueNSObject8);
						}

						if (extra_lives_2.HasValue) {
							if (result == null) {
								result = new NSMutableDictionary();
							}

							var keyNSObject10 = new NSString("extra_lives_2");
							var valueNSObject9 = NSObject.FromObject(extra_lives_2.Value);
							result.TryAdd(keyNSObject10, valueNSObject9);
						}

						if (extra_lives_1.HasValue) {
							if (result == null) {
								result = new NSMutableDictionary();
							}

							var keyNSObject11 = new NSString("extra_lives_1");
							var valueNSObject10 = NSObject.FromObject(extra_lives_1.Value);
							result.TryAdd(keyNSObject11, valueNSObject10);
						}

						if (extra_lives_6.HasValue) {
							if (result == null) {
								result = new NSMutableDictionary();
							}

							var keyNSObject12 = new NSString("extra_lives_6");
							var valueNSObject11 = NSObject.FromObject(extra_lives_6.Value);
							result.TryAdd(keyNSObject12, valueNSObject11);
						}

						if (trial_lives_booster.HasValue) {
							if (result == null) {
								result = new NSMutableDictionary();
							}

							var keyNSObject13 = new NSString("trial_lives_booster");
							var valueNSObject12 = NSObject.FromObject(trial_lives_booster.Value);
							result.TryAdd(keyNSObject13, valueNSObject12);
						}

						if (vip_account.HasValue) {
							if (result == null) {
								result = new NSMutableDictionary();
							}

							var keyNSObject14 = new NSString("vip_account");
							var valueNSObject13 = NSObject.FromObject(vip_account.Value);
							result.TryAdd(keyNSObject14, valueNSObject13);
						}

						// The result is null when no flag was set.
						return result;
					}
				}

				public partial class Location {
					public partial class Scene {
						public partial class Closeness {
							/// <summary>
							/// A num and denom pair, both optional floats. Either one alone is
							/// enough for the section to count as present.
							/// </summary>
							public class Art {
								public Nullable<float> denom;
								public Nullable<float> num;
								/// <summary>
								/// True when either num or denom is set, so a pair with only one
								/// side set is still written out.
								/// </summary>
								public bool HasValue() {
									return denom.HasValue || num.HasValue;
								}

								/// <summary>
								/// Writes denom before num, each on its own line indented one level
								/// deeper than depth.
								/// </summary>
								public void ToString(StringBuilder sb, int depth = 0) {
									if (HasValue()) {
										sb.Append("{\n");

										if (denom.HasValue) {
											StringBuilderExtension.AppendIdent(sb, depth + 1);
											sb.Append("denom = ");
											sb.Append(denom.Value);
											sb.Append('\n');
										}

										if (num.HasValue) {
											StringBuilderExtension.AppendIdent(sb, depth + 1);
											sb.Append("num = ");
											sb.Append(num.Value);
											sb.Append('\n');
										}

										StringBuilderExtension.AppendIdent(sb, depth);
										sb.Append('}');
									} else {
										sb.Append("<empty>");
									}
								}

								/// <summary>
								/// Gives null when neither value is set. Otherwise it gives a
								/// dictionary with "denom" and/or "num" holding NSNumber values.
								/// </summary>
								public NSDictionary ToNSDictionary() {
									NSMutableDictionary result = null;
									if (denom.HasValue) {
										if (result == null) {
											result = new NSMutableDictionary();
										}

										var keyNSObject = new NSString("denom");
										var valueNSNumber = new NSNumber(denom.Value);
										result.TryAdd(keyNSObject, valueNSNumber);
									}

									if (num.HasValue) {
										if (result == null) {
											result = new NSMutableDictionary();
										}

										var keyNSObject1 = new NSString("num");
										var valueNSNumber1 = new NSNumber(num.Value);
										result.TryAdd(keyNSObject1, valueNSNumber1);
									}

									return result;
								}
							}

							public partial class Sci {
								/// <summary>
								/// Mirrors Art.ToNSDictionary on Sci's own denom and num fields:
								/// the dictionary is created on the first set value, keys are
								/// "denom" then "num", and the result is null when both are unset.
								/// </summary>
								public NSDictionary ToNSDictionary() {
									NSMutableDictionary result = null;
									if (denom.HasValue) {
										if (result == null) {
											result = new NSMutableDictionary();
										}

										var keyNSObject = new NSString("denom");
										var valueNSNumber = new NSNumber(denom.Value);
										result.TryAdd(keyNSObject, valueNSNumber);
									}

									if (num.HasValue) {
										if (result == null) {
											result = new NSMutableDictionary();
										}

										var keyNSObject1 = new NSString("num");
										var valueNSNumber1 = new NSNumber(num.Value);
										result.TryAdd(keyNSObject1, valueNSNumber1);
									}

									return result;
								}
							}
						}
					}

					/// <summary>
					/// World descriptor for an event, mixing three strings and two floats. For the
					/// strings, null and "" both mean unset.
					/// </summary>
					public class World {
						public string @class;
						public Nullable<float> levels_played;
						public Nullable<float> max_world_level;
						public string name;
						public string type;
						/// <summary>
						/// Empty strings do not count, so a World whose only content is name = ""
						/// reports false and prints "&lt;empty&gt;".
						/// </summary>
						public bool HasValue() {
							return max_world_level.HasValue || !string.IsNullOrEmpty(@class) || !string.IsNullOrEmpty(type) || levels_played.HasValue || !string.IsNullOrEmpty(name);
						}

						public void ToString(StringBuilder sb, int depth = 0) {
							if (HasValue()) {
								sb.Append("{\n");

								// The write order is max_world_level, class, type, levels_played,
								// name, and ToNSDictionary keeps the same order.
								if (max_world_level.HasValue) {
									StringBuilderExtension.AppendIdent(sb, depth + 1);
									sb.Append("max_world_level = ");
									sb.Append(max_world_level.Value);
									sb.Append('\n');
								}

								if (!string.IsNullOrEmpty(@class)) {
									StringBuilderExtension.AppendIdent(sb, depth + 1);
									sb.Append("class = ");
									// String values are appended as they are, with no quoting or
									// escaping, so a value containing a newline breaks the
									// one-field-per-line layout.
									sb.Append(@class);
									sb.Append('\n');
								}

								if (!string.IsNullOrEmpty(type)) {
									StringBuilderExtension.AppendIdent(sb, depth + 1);
									sb.Append("type = ");
									sb.Append(type);
									sb.Append('\n');
								}

								if (levels_played.HasValue) {
									StringBuilderExtension.AppendIdent(sb, depth + 1);
									sb.Append("levels_played = ");
									sb.Append(levels_played.Value);
									sb.Append('\n');
								}

								if (!string.IsNullOrEmpty(name)) {
									StringBuilderExtension.AppendIdent(sb, depth + 1);
									sb.Append("name = ");
									sb.Append(name);
									sb.Append('\n');
								}

								StringBuilderExtension.AppendIdent(sb, depth);
								sb.Append('}');
							} else {
								sb.Append("<empty>");
							}
						}

						/// <summary>
						/// Floats become NSNumber and strings become NSString. The result is null
						/// when every field is unset or the empty string.
						/// </summary>
						public NSDictionary ToNSDictionary() {
							NSMutableDictionary result = null;
							if (max_world_level.HasValue) {
								if (result == null) {
									result = new NSMutableDictionary();
								}

								var keyNSObject = new NSString("max_world_level");
								var valueNSNumber = new NSNumber(max_world_level.Value);
								result.TryAdd(keyNSObject, valueNSNumber);
							}

							// The same IsNullOrEmpty test as HasValue, so an empty string never
							// produces a "class" entry.
							if (!string.IsNullOrEmpty(@class)) {
								if (result == null) {
									result = new NSMutableDictionary();
								}

								var keyNSObject1 = new NSString("class");
								var valueNSString = new NSString(@class);
								result.TryAdd(keyNSObject1, valueNSString);
							}

							if (!string.IsNullOrEmpty(type)) {
								if (result == null) {
									result = new NSMutableDictionary();
								}

								var keyNSObject2 = new NSString("type");
								var valueNSString1 = new NSString(type);
								result.TryAdd(keyNSObject2, valueNSString1);
							}

							if (levels_played.HasValue) {
								if (result == null) {
									result = new NSMutableDictionary();
								}

								var keyNSObject3 = new NSString("levels_played");
								var valueNSNumber1 = new NSNumber(levels_played.Value);
								result.TryAdd(keyNSObject3, valueNSNumber1);
							}

							if (!string.IsNullOrEmpty(name)) {
								if (result == null) {
									result = new NSMutableDictionary();
								}

								var keyNSObject4 = new NSString("name");
								var valueNSString2 = new NSString(name);
								result.TryAdd(keyNSObject4, valueNSString2);
							}

							// The result is null when nothing was set.
							return result;
						}
					}
				}

				public partial class Shop {
					/// <summary>
					/// Shop state is kept mostly as preformatted strings, and more_offers is the
					/// only non-string field.
					/// </summary>
					public string boosters_packs_list;
					public string boosters_price_list;
					public string enter_packs;
					public string iaps_list;
					public string iaps_price_list;
					public string inf_sale;
					public Nullable<bool> more_offers;
					public string tabs_sequence;
					/// <summary>
					/// True when any of the seven strings is non-empty or more_offers is set.
					/// inf_sale comes last in the check, but it counts like the others.
					/// </summary>
					public bool HasValue() {
						return !string.IsNullOrEmpty(boosters_packs_list) || !string.IsNullOrEmpty(boosters_price_list) || !string.IsNullOrEmpty(enter_packs) || !string.IsNullOrEmpty(iaps_list) || !string.IsNullOrEmpty(iaps_price_list) || more_offers.HasValue || !string.IsNullOrEmpty(tabs_sequence) || !string.IsNullOrEmpty(inf_sale);
					}

					/// <summary>
					/// Follows the same layout as the other sections: "{\n", then one indented line
					/// per set field in the order below, then the closing brace at depth, or
					/// "&lt;empty&gt;" when nothing is set.
					/// </summary>
					public void ToString(StringBuilder sb, int depth = 0) {
						if (HasValue()) {
							sb.Append("{\n");

							if (!string.IsNullOrEmpty(boosters_packs_list)) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("boosters_packs_list = ");
								sb.Append(boosters_packs_list);
								sb.Append('\n');
							}

							if (!string.IsNullOrEmpty(boosters_price_list)) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("boosters_price_list = ");
								sb.Append(boosters_price_list);
								sb.Append('\n');
							}

							if (!string.IsNullOrEmpty(enter_packs)) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("enter_packs = ");
								sb.Append(enter_packs);
								sb.Append('\n');
							}

							if (!string.IsNullOrEmpty(iaps_list)) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("iaps_list = ");
								sb.Append(iaps_list);
								sb.Append('\n');
							}

							if (!string.IsNullOrEmpty(iaps_price_list)) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("iaps_price_list = ");
								sb.Append(iaps_price_list);
								sb.Append('\n');
							}

							// more_offers is written even when it is false, because only null
							// leaves it out.
							if (more_offers.HasValue) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("more_offers = ");
								sb.Append(more_offers.Value);
								sb.Append('\n');
							}

							if (!string.IsNullOrEmpty(tabs_sequence)) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("tabs_sequence = ");
								sb.Append(tabs_sequence);
								sb.Append('\n');
							}

							if (!string.IsNullOrEmpty(inf_sale)) {
								StringBuilderExtension.AppendIdent(sb, depth + 1);
								sb.Append("inf_sale = ");
								sb.Append(inf_sale);
								sb.Append('\n');
							}

							// The closing brace sits at the caller's depth, one level shallower
							// than the field lines.
							StringBuilderExtension.AppendIdent(sb, depth);
							sb.Append('}');
						} else {
							// "<empty>" is written when every string is null or empty and
							// more_offers is null.
							sb.Append("<empty>");
						}
					}
				}
			}
		}
	}
}
