/*
 * Turns nested, mostly optional analytics fields for a user and a location (level, scene and the
 * scene's closeness groups) into either a text dump in a StringBuilder or a tree of Foundation
 * NSDictionary objects. Each node keeps nullable fields and offers HasValue,
 * ToString(StringBuilder, depth) and ToNSDictionary, and each parent calls the same methods on its
 * children, passing depth + 1 so nesting grows one level per step. A field counts as present when
 * a nullable has a value or a string is neither null nor empty, and absent fields are left out of
 * both outputs. ToNSDictionary returns null instead of an empty dictionary, and parents drop null
 * children, so a tree with nothing set yields null at the top. The two outputs can differ because
 * parents test children only for null: an empty child prints as "<empty>" in text but vanishes
 * from the dictionary.
 */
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
				public partial class User
				{
					/// <summary>
					/// Builds the user's dictionary one key at a time in a fixed order and creates
					/// it only when the first present field is met. If no field is set, it returns
					/// null. Numbers go in as NSNumber, strings as NSString, and notifications goes
					/// through NSObject.FromObject, which picks the Foundation wrapper from the
					/// runtime type of the value.
					/// </summary>
					public NSDictionary ToNSDictionary()
					{
						// Stays null until a field turns out to be present, so a null result means
						// no field was set.
						NSMutableDictionary dict = null;

						if (propensity.HasValue)
						{
							// Every block repeats this lazy creation because any of them may be
							// the first present field.
							dict ??= new NSMutableDictionary();
							var k = new NSString("propensity");
							var v = new NSNumber(propensity.Value);
							dict.TryAdd(k, v);
						}

						// An empty string counts as absent, so "" never produces a key.
						if (!string.IsNullOrEmpty(profile_creation_date))
						{
							dict ??= new NSMutableDictionary();
							var k = new NSString("profile_creation_date");
							var v = new NSString(profile_creation_date);
							dict.TryAdd(k, v);
						}

						if (max_game_level_started.HasValue)
						{
							dict ??= new NSMutableDictionary();
							var k = new NSString("max_game_level_started");
							var v = new NSNumber(max_game_level_started.Value);
							dict.TryAdd(k, v);
						}

						if (max_game_level_complete.HasValue)
						{
							dict ??= new NSMutableDictionary();
							var k = new NSString("max_game_level_complete");
							var v = new NSNumber(max_game_level_complete.Value);
							dict.TryAdd(k, v);
						}

						if (max_game_world.HasValue)
						{
							dict ??= new NSMutableDictionary();
							var k = new NSString("max_game_world");
							var v = new NSNumber(max_game_world.Value);
							dict.TryAdd(k, v);
						}

						if (notifications.HasValue)
						{
							dict ??= new NSMutableDictionary();
							var k = new NSString("notifications");
							var v = NSObject.FromObject(notifications.Value);
							dict.TryAdd(k, v);
						}

						if (!string.IsNullOrEmpty(auth))
						{
							dict ??= new NSMutableDictionary();
							var k = new NSString("auth");
							var v = new NSString(auth);
							dict.TryAdd(k, v);
						}

						if (!string.IsNullOrEmpty(profile_rave_id))
						{
							dict ??= new NSMutableDictionary();
							var k = new NSString("profile_rave_id");
							var v = new NSString(profile_rave_id);
							dict.TryAdd(k, v);
						}

						if (conversion_probability.HasValue)
						{
							dict ??= new NSMutableDictionary();
							var k = new NSString("conversion_probability");
							var v = new NSNumber(conversion_probability.Value);
							dict.TryAdd(k, v);
						}

						if (repurchase_probability.HasValue)
						{
							dict ??= new NSMutableDictionary();
							var k = new NSString("repurchase_probability");
							var v = new NSNumber(repurchase_probability.Value);
							dict.TryAdd(k, v);
						}

						// Null here means every check above failed.
						return dict;
					}
				}

				public partial class Location
				{
					public class Level
					{
						/// <summary>
						/// Every field is nullable so that "not set" is distinct from zero or
						/// false: is_bomb = false is present and is written out as false.
						/// </summary>
						public bool? is_bomb;
						public float? level;
						public float? tier;
						public int? version;
						public bool? surprise;
						public int? design;
						public string reason;
						public float? attempts;
						public string type;
						public float? overall_game_level;
						public float? level_helper;
						public float? available_bingo_balls;

						/// <summary>
						/// True as soon as any one of the twelve fields is set. The checks here
						/// must match those in ToString and ToNSDictionary. If a field were added
						/// there but not here, it would never print when it is the only field set.
						/// </summary>
						public bool HasValue()
						{
							return is_bomb.HasValue || level.HasValue || tier.HasValue || version.HasValue || surprise.HasValue ||
							       design.HasValue || !string.IsNullOrEmpty(reason) || attempts.HasValue || !string.IsNullOrEmpty(type) ||
							       overall_game_level.HasValue || level_helper.HasValue || available_bingo_balls.HasValue;
						}

						/// <summary>
						/// Writes "{" and a newline, then one "name = value" line per present field
						/// after AppendIdent(depth + 1), then AppendIdent(depth) and "}" with no
						/// trailing newline, because the caller adds it. The opening brace gets no
						/// AppendIdent because the caller has already written "level = " on the
						/// same line. Example: with only level = 3 at depth 0, the output is "{",
						/// newline, AppendIdent(1), "level = 3", newline, AppendIdent(0), "}".
						/// </summary>
						public void ToString(StringBuilder sb, int depth = 0)
						{
							if (HasValue())
							{
								sb.Append("{\n");
								if (is_bomb.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("is_bomb = ");
									// StringBuilder.Append(bool) writes "True" or "False".
									sb.Append(is_bomb.Value);
									sb.Append('\n');
								}

								if (level.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("level = ");
									// Append(float) formats with the current culture, so 1.5 may
									// appear as "1,5" on a device that uses a comma separator.
									sb.Append(level.Value);
									sb.Append('\n');
								}

								if (tier.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("tier = ");
									sb.Append(tier.Value);
									sb.Append('\n');
								}

								if (version.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("version = ");
									sb.Append(version.Value);
									sb.Append('\n');
								}

								if (surprise.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("surprise = ");
									sb.Append(surprise.Value);
									sb.Append('\n');
								}

								if (design.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("design = ");
									sb.Append(design.Value);
									sb.Append('\n');
								}

								if (!string.IsNullOrEmpty(reason))
								{
									sb.AppendIdent(depth + 1);
									sb.Append("reason = ");
									sb.Append(reason);
									sb.Append('\n');
								}

								if (attempts.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("attempts = ");
									sb.Append(attempts.Value);
									sb.Append('\n');
								}

								if (!string.IsNullOrEmpty(type))
								{
									sb.AppendIdent(depth + 1);
									sb.Append("type = ");
									sb.Append(type);
									sb.Append('\n');
								}

								if (overall_game_level.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("overall_game_level = ");
									sb.Append(overall_game_level.Value);
									sb.Append('\n');
								}

								if (level_helper.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("level_helper = ");
									sb.Append(level_helper.Value);
									sb.Append('\n');
								}

								if (available_bingo_balls.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("available_bingo_balls = ");
									sb.Append(available_bingo_balls.Value);
									sb.Append('\n');
								}

								// The closing brace lines up at the caller's depth, the same depth
								// as the line that holds this block's field name.
								sb.AppendIdent(depth);
								sb.Append('}');
							}
							else
							{
								// Reached only when HasValue is false. A parent that holds a
								// non-null but empty Level prints "level = <empty>".
								sb.Append("<empty>");
							}
						}

						/// <summary>
						/// Uses the same field order and presence tests as ToString and HasValue,
						/// so it returns null exactly when HasValue is false.
						/// </summary>
						public NSDictionary ToNSDictionary()
						{
							NSMutableDictionary dict = null;

							if (is_bomb.HasValue)
							{
								dict ??= new NSMutableDictionary();
								var k = new NSString("is_bomb");
								// NSObject.FromObject turns a bool into an NSNumber that holds a
								// boolean.
								var v = NSObject.FromObject(is_bomb.Value);
								dict.TryAdd(k, v);
							}

							if (level.HasValue)
							{
								dict ??= new NSMutableDictionary();
								var k = new NSString("level");
								// Float fields are stored as NSNumber, keeping their numeric type
								// in the dictionary.
								var v = new NSNumber(level.Value);
								dict.TryAdd(k, v);
							}

							if (tier.HasValue)
							{
								dict ??= new NSMutableDictionary();
								var k = new NSString("tier");
								var v = new NSNumber(tier.Value);
								dict.TryAdd(k, v);
							}

							if (version.HasValue)
							{
								dict ??= new NSMutableDictionary();
								var k = new NSString("version");
								// version goes in as text, not as a number: version = 12 becomes
								// the NSString "12".
								var v = new NSString(version.Value.ToString());
								dict.TryAdd(k, v);
							}

							if (surprise.HasValue)
							{
								dict ??= new NSMutableDictionary();
								var k = new NSString("surprise");
								var v = NSObject.FromObject(surprise.Value);
								dict.TryAdd(k, v);
							}

							if (design.HasValue)
							{
								dict ??= new NSMutableDictionary();
								var k = new NSString("design");
								// design is converted to text the same way, so design = 4 is
								// stored as the NSString "4".
								var v = new NSString(design.Value.ToString());
								dict.TryAdd(k, v);
							}

							if (!string.IsNullOrEmpty(reason))
							{
								dict ??= new NSMutableDictionary();
								var k = new NSString("reason");
								var v = new NSString(reason);
								dict.TryAdd(k, v);
							}

							if (attempts.HasValue)
							{
								dict ??= new NSMutableDictionary();
								var k = new NSString("attempts");
								var v = new NSNumber(attempts.Value);
								dict.TryAdd(k, v);
							}

							if (!string.IsNullOrEmpty(type))
							{
								dict ??= new NSMutableDictionary();
								var k = new NSString("type");
								var v = new NSString(type);
								dict.TryAdd(k, v);
							}

							if (overall_game_level.HasValue)
							{
								dict ??= new NSMutableDictionary();
								var k = new NSString("overall_game_level");
								var v = new NSNumber(overall_game_level.Value);
								dict.TryAdd(k, v);
							}

							if (level_helper.HasValue)
							{
								dict ??= new NSMutableDictionary();
								var k = new NSString("level_helper");
								var v = new NSNumber(level_helper.Value);
								dict.TryAdd(k, v);
							}

							if (available_bingo_balls.HasValue)
							{
								dict ??= new NSMutableDictionary();
								var k = new NSString("available_bingo_balls");
								var v = new NSNumber(available_bingo_balls.Value);
								dict.TryAdd(k, v);
							}

							// Returns null when no field is set. Location.ToNSDictionary then
							// omits the "level" key.
							return dict;
						}
					}

					public partial class Scene
					{
						public partial class Closeness
						{
							/// <summary>
							/// Holds a num/denom pair. It counts as present when either side is
							/// set, so num alone still prints and exports without denom.
							/// </summary>
							public class Green_gem
							{
								public float? denom;
								public float? num;

								public bool HasValue()
								{
									// Checks only the two fields, so a pair with both sides null
									// is "<empty>" in text and null as a dictionary.
									return denom.HasValue || num.HasValue;
								}

								/// <summary>
								/// Same layout as Level.ToString: denom comes before num, each
								/// written after AppendIdent(depth + 1), and the brace closes at
								/// depth.
								/// </summary>
								public void ToString(StringBuilder sb, int depth = 0)
								{
									if (HasValue())
									{
										sb.Append("{\n");
										if (denom.HasValue)
										{
											sb.AppendIdent(depth + 1);
											sb.Append("denom = ");
											sb.Append(denom.Value);
											sb.Append('\n');
										}

										if (num.HasValue)
										{
											sb.AppendIdent(depth + 1);
											sb.Append("num = ");
											sb.Append(num.Value);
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
								/// Returns null when both sides are null. Closeness.ToNSDictionary
								/// then leaves out the green_gem key.
								/// </summary>
								public NSDictionary ToNSDictionary()
								{
									NSMutableDictionary dict = null;

									if (denom.HasValue)
									{
										dict ??= new NSMutableDictionary();
										var k = new NSString("denom");
										var v = new NSNumber(denom.Value);
										dict.TryAdd(k, v);
									}

									if (num.HasValue)
									{
										dict ??= new NSMutableDictionary();
										var k = new NSString("num");
										var v = new NSNumber(num.Value);
										dict.TryAdd(k, v);
									}

									return dict;
								}
							}

							/// <summary>
							/// Same num/denom shape and output as Green_gem. These classes share no
							/// base type, so a format change to one has to be copied to each by
							/// hand.
							/// </summary>
							public class Htl
							{
								public float? denom;
								public float? num;

								public bool HasValue()
								{
									return denom.HasValue || num.HasValue;
								}

								/// <summary>
								/// Text layout matches Green_gem: denom first, then num, or
								/// "&lt;empty&gt;".
								/// </summary>
								public void ToString(StringBuilder sb, int depth = 0)
								{
									if (HasValue())
									{
										sb.Append("{\n");
										if (denom.HasValue)
										{
											sb.AppendIdent(depth + 1);
											sb.Append("denom = ");
											sb.Append(denom.Value);
											sb.Append('\n');
										}

										if (num.HasValue)
										{
											sb.AppendIdent(depth + 1);
											sb.Append("num = ");
											sb.Append(num.Value);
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
								/// Returns null when neither side is set, so the parent drops the
								/// htl key.
								/// </summary>
								public NSDictionary ToNSDictionary()
								{
									NSMutableDictionary dict = null;

									if (denom.HasValue)
									{
										dict ??= new NSMutableDictionary();
										var k = new NSString("denom");
										var v = new NSNumber(denom.Value);
										dict.TryAdd(k, v);
									}

									if (num.HasValue)
									{
										dict ??= new NSMutableDictionary();
										var k = new NSString("num");
										var v = new NSNumber(num.Value);
										dict.TryAdd(k, v);
									}

									return dict;
								}
							}

							/// <summary>
							/// Another num/denom pair, stored, printed and exported exactly like
							/// Green_gem.
							/// </summary>
							public class Tech
							{
								public float? denom;
								public float? num;

								public bool HasValue()
								{
									return denom.HasValue || num.HasValue;
								}

								public void ToString(StringBuilder sb, int depth = 0)
								{
									if (HasValue())
									{
										sb.Append("{\n");
										if (denom.HasValue)
										{
											sb.AppendIdent(depth + 1);
											sb.Append("denom = ");
											sb.Append(denom.Value);
											sb.Append('\n');
										}

										if (num.HasValue)
										{
											sb.AppendIdent(depth + 1);
											sb.Append("num = ");
											sb.Append(num.Value);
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
								/// Null when both sides are unset. Closeness skips a null result.
								/// </summary>
								public NSDictionary ToNSDictionary()
								{
									NSMutableDictionary dict = null;

									if (denom.HasValue)
									{
										dict ??= new NSMutableDictionary();
										var k = new NSString("denom");
										var v = new NSNumber(denom.Value);
										dict.TryAdd(k, v);
									}

									if (num.HasValue)
									{
										dict ??= new NSMutableDictionary();
										var k = new NSString("num");
										var v = new NSNumber(num.Value);
										dict.TryAdd(k, v);
									}

									return dict;
								}
							}

							public partial class Sci
							{
								/// <summary>
								/// Sci keeps the same num/denom pair and prints it in the same
								/// format as Green_gem.
								/// </summary>
								public float? denom;
								public float? num;

								public bool HasValue()
								{
									return denom.HasValue || num.HasValue;
								}

								/// <summary>
								/// denom first, then num, each after AppendIdent(depth + 1), or
								/// "&lt;empty&gt;" when neither is set.
								/// </summary>
								public void ToString(StringBuilder sb, int depth = 0)
								{
									if (HasValue())
									{
										sb.Append("{\n");
										if (denom.HasValue)
										{
											sb.AppendIdent(depth + 1);
											sb.Append("denom = ");
											sb.Append(denom.Value);
											sb.Append('\n');
										}

										if (num.HasValue)
										{
											sb.AppendIdent(depth + 1);
											sb.Append("num = ");
											sb.Append(num.Value);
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
							}

							/// <summary>
							/// Each of the five groups is optional. A null reference is skipped in
							/// text and in the dictionary.
							/// </summary>
							public Green_gem green_gem;
							public Htl htl;
							public Tech tech;
							public Sci sci;
							public Art art;

							/// <summary>
							/// Tests the references only, not each child's HasValue. A Closeness
							/// whose only child is an empty Htl still counts as present and prints
							/// "htl = &lt;empty&gt;".
							/// </summary>
							public bool HasValue()
							{
								return green_gem != null || htl != null || tech != null || sci != null || art != null;
							}

							/// <summary>
							/// Each child writes its own block starting at depth + 1. Example with
							/// Closeness at depth 1 and htl.num = 2: AppendIdent(2), "htl = {",
							/// newline, AppendIdent(3), "num = 2", newline, AppendIdent(2), "}",
							/// and then the newline added here.
							/// </summary>
							public void ToString(StringBuilder sb, int depth = 0)
							{
								if (HasValue())
								{
									sb.Append("{\n");
									if (green_gem != null)
									{
										sb.AppendIdent(depth + 1);
										sb.Append("green_gem = ");
										green_gem.ToString(sb, depth + 1);
										// The child's block ends without a newline, so the parent
										// adds it to end the field line.
										sb.Append('\n');
									}

									if (htl != null)
									{
										sb.AppendIdent(depth + 1);
										sb.Append("htl = ");
										htl.ToString(sb, depth + 1);
										sb.Append('\n');
									}

									if (tech != null)
									{
										sb.AppendIdent(depth + 1);
										sb.Append("tech = ");
										tech.ToString(sb, depth + 1);
										sb.Append('\n');
									}

									if (sci != null)
									{
										sb.AppendIdent(depth + 1);
										sb.Append("sci = ");
										sci.ToString(sb, depth + 1);
										sb.Append('\n');
									}

									if (art != null)
									{
										sb.AppendIdent(depth + 1);
										sb.Append("art = ");
										art.ToString(sb, depth + 1);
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
							/// Nests each child's dictionary under its name and skips children that
							/// are null or that return null. A Closeness whose children are all
							/// empty therefore returns null, and Scene leaves out "closeness" as
							/// well.
							/// </summary>
							public NSDictionary ToNSDictionary()
							{
								NSMutableDictionary dict = null;

								if (green_gem != null)
								{
									var sub_dict = green_gem.ToNSDictionary();

									// Testing sub_dict before creating dict stops an empty child
									// from turning this result into an empty, non-null dictionary.
									if (sub_dict != null)
									{
										dict ??= new NSMutableDictionary();
										var k = new NSString("green_gem");
										dict.TryAdd(k, sub_dict);
									}
								}

								if (htl != null)
								{
									var sub_dict = htl.ToNSDictionary();

									if (sub_dict != null)
									{
										dict ??= new NSMutableDictionary();
										var k = new NSString("htl");
										dict.TryAdd(k, sub_dict);
									}
								}

								if (tech != null)
								{
									var sub_dict = tech.ToNSDictionary();

									if (sub_dict != null)
									{
										dict ??= new NSMutableDictionary();
										var k = new NSString("tech");
										dict.TryAdd(k, sub_dict);
									}
								}

								if (sci != null)
								{
									var sub_dict = sci.ToNSDictionary();

									if (sub_dict != null)
									{
										dict ??= new NSMutableDictionary();
										var k = new NSString("sci");
										dict.TryAdd(k, sub_dict);
									}
								}

								if (art != null)
								{
									var sub_dict = art.ToNSDictionary();

									if (sub_dict != null)
									{
										dict ??= new NSMutableDictionary();
										var k = new NSString("art");
										dict.TryAdd(k, sub_dict);
									}
								}

								// Null when no child produced a dictionary.
								return dict;
							}
						}

						/// <summary>
						/// closeness is the only nested field. The rest are flat values, handled
						/// the same way as Level's fields.
						/// </summary>
						public Closeness closeness;
						public float? max_scene_level;
						public string reason;
						public string name;
						/// <summary>
						/// The @ prefix only escapes the keyword. Both the text label and the
						/// dictionary key are "class".
						/// </summary>
						public string @class;
						public float? highest_level_scene;
						public string type;

						/// <summary>
						/// closeness counts as present when it is non-null, even if it holds
						/// nothing. Strings count only when they are non-empty.
						/// </summary>
						public bool HasValue()
						{
							return closeness != null || max_scene_level.HasValue || !string.IsNullOrEmpty(reason) || !string.IsNullOrEmpty(name) ||
							       !string.IsNullOrEmpty(@class) || highest_level_scene.HasValue || !string.IsNullOrEmpty(type);
						}

						/// <summary>
						/// Writes closeness first, as a nested block at depth + 1, and then the
						/// flat fields, in the same order ToNSDictionary uses.
						/// </summary>
						public void ToString(StringBuilder sb, int depth = 0)
						{
							if (HasValue())
							{
								sb.Append("{\n");
								if (closeness != null)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("closeness = ");
									closeness.ToString(sb, depth + 1);
									// The nested block ends at "}" or "<empty>" with no newline,
									// so this call ends the field line.
									sb.Append('\n');
								}

								if (max_scene_level.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("max_scene_level = ");
									sb.Append(max_scene_level.Value);
									sb.Append('\n');
								}

								if (!string.IsNullOrEmpty(reason))
								{
									sb.AppendIdent(depth + 1);
									sb.Append("reason = ");
									sb.Append(reason);
									sb.Append('\n');
								}

								if (!string.IsNullOrEmpty(name))
								{
									sb.AppendIdent(depth + 1);
									sb.Append("name = ");
									sb.Append(name);
									sb.Append('\n');
								}

								if (!string.IsNullOrEmpty(@class))
								{
									sb.AppendIdent(depth + 1);
									sb.Append("class = ");
									sb.Append(@class);
									sb.Append('\n');
								}

								if (highest_level_scene.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("highest_level_scene = ");
									sb.Append(highest_level_scene.Value);
									sb.Append('\n');
								}

								if (!string.IsNullOrEmpty(type))
								{
									sb.AppendIdent(depth + 1);
									sb.Append("type = ");
									sb.Append(type);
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
						/// closeness is added only if its own dictionary is non-null. The flat
						/// fields follow the same rules as in Level: floats become NSNumber and
						/// non-empty strings become NSString.
						/// </summary>
						public NSDictionary ToNSDictionary()
						{
							NSMutableDictionary dict = null;

							if (closeness != null)
							{
								var sub_dict = closeness.ToNSDictionary();

								if (sub_dict != null)
								{
									dict ??= new NSMutableDictionary();
									var k = new NSString("closeness");
									dict.TryAdd(k, sub_dict);
								}
							}

							if (max_scene_level.HasValue)
							{
								dict ??= new NSMutableDictionary();
								var k = new NSString("max_scene_level");
								var v = new NSNumber(max_scene_level.Value);
								dict.TryAdd(k, v);
							}

							if (!string.IsNullOrEmpty(reason))
							{
								dict ??= new NSMutableDictionary();
								var k = new NSString("reason");
								var v = new NSString(reason);
								dict.TryAdd(k, v);
							}

							if (!string.IsNullOrEmpty(name))
							{
								dict ??= new NSMutableDictionary();
								var k = new NSString("name");
								var v = new NSString(name);
								dict.TryAdd(k, v);
							}

							if (!string.IsNullOrEmpty(@class))
							{
								dict ??= new NSMutableDictionary();
								var k = new NSString("class");
								var v = new NSString(@class);
								dict.TryAdd(k, v);
							}

							if (highest_level_scene.HasValue)
							{
								dict ??= new NSMutableDictionary();
								var k = new NSString("highest_level_scene");
								var v = new NSNumber(highest_level_scene.Value);
								dict.TryAdd(k, v);
							}

							if (!string.IsNullOrEmpty(type))
							{
								dict ??= new NSMutableDictionary();
								var k = new NSString("type");
								var v = new NSString(type);
								dict.TryAdd(k, v);
							}

							// Null when no field was present and closeness, if set, exported
							// nothing.
							return dict;
						}
					}

					/// <summary>
					/// The three top-level parts of a location. Each may be null independently.
					/// </summary>
					public Level level;
					public Scene scene;
					public World world;

					/// <summary>
					/// Present when any part is non-null, even a part that holds no values.
					/// </summary>
					public bool HasValue()
					{
						return level != null || scene != null || world != null;
					}

					/// <summary>
					/// Top of the text dump, with depth 0 by default. Example with only level.level
					/// = 3: "{", newline, AppendIdent(1), "level = {", newline, AppendIdent(2),
					/// "level = 3", newline, AppendIdent(1), "}", newline, AppendIdent(0), "}".
					/// </summary>
					public void ToString(StringBuilder sb, int depth = 0)
					{
						if (HasValue())
						{
							sb.Append("{\n");
							if (level != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("level = ");
								// Passing depth + 1 lets the Level's closing brace line up with
								// the "level = " line above it.
								level.ToString(sb, depth + 1);
								sb.Append('\n');
							}

							if (scene != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("scene = ");
								scene.ToString(sb, depth + 1);
								sb.Append('\n');
							}

							if (world != null)
							{
								sb.AppendIdent(depth + 1);
								sb.Append("world = ");
								world.ToString(sb, depth + 1);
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
					/// Returns null when no part produces a dictionary. For example, a Location
					/// whose level is a new Level with nothing set exports null, while ToString
					/// prints "level = &lt;empty&gt;" for it.
					/// </summary>
					public NSDictionary ToNSDictionary()
					{
						NSMutableDictionary dict = null;

						if (level != null)
						{
							var sub_dict = level.ToNSDictionary();

							// An empty part is skipped here rather than stored as an empty
							// dictionary.
							if (sub_dict != null)
							{
								dict ??= new NSMutableDictionary();
								var k = new NSString("level");
								dict.TryAdd(k, sub_dict);
							}
						}

						if (scene != null)
						{
							var sub_dict = scene.ToNSDictionary();

							if (sub_dict != null)
							{
								dict ??= new NSMutableDictionary();
								var k = new NSString("scene");
								dict.TryAdd(k, sub_dict);
							}
						}

						if (world != null)
						{
							var sub_dict = world.ToNSDictionary();

							if (sub_dict != null)
							{
								dict ??= new NSMutableDictionary();
								var k = new NSString("world");
								dict.TryAdd(k, sub_dict);
							}
						}

						// Null when level, scene and world are all null or all export nothing.
						return dict;
					}
				}
			}
		}
	}
}
