/*
 * Converts sparse analytics records, where any field may be unset, into two forms: an indented,
 * brace-delimited text dump written into a caller's StringBuilder, and a Foundation NSDictionary
 * holding only the fields that are set. Each record class follows the same pattern. HasValue
 * reports whether any field is set, and ToString writes just "<empty>" when none is, otherwise one
 * "name = value" line per set field. ToNSDictionary creates its dictionary lazily on the first set
 * field, so a record with nothing set yields null rather than an empty dictionary. Unset means a
 * null nullable, or for strings null or empty, and the depth argument lets a parent pass its own
 * nesting level.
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
                /// <summary>
                /// Record with one text field and two optional numbers; a blank enviroment string
                /// counts as unset in every method of this class.
                /// </summary>
                public class Standard
                {
                    public string enviroment;
                    public float? server;
                    public float? tv;

                    /// <summary>
                    /// True when at least one field would be written by ToString or ToNSDictionary.
                    /// The three checks match the skip rules used there, so a true result always
                    /// produces at least one field line or dictionary entry.
                    /// </summary>
                    public bool HasValue()
                    {
                        return !string.IsNullOrEmpty(enviroment) || server.HasValue || tv.HasValue;
                    }

                    public void ToString(StringBuilder sb, int depth = 0)
                    {
                        // With nothing set, the output is the bare marker with no braces, so
                        // callers see "<empty>" in place of a block.
                        if (!HasValue())
                        {
                            sb.Append("<empty>");
                            return;
                        }

                        // Takes object so one helper serves both the string and the float? fields:
                        // a float? without a value boxes to null and is skipped, as is an empty
                        // string. Values are formatted by their own ToString, which follows the
                        // current culture, so 1.5 may appear as 1,5.
                        void AppendField(string name, object value)
                        {
                            if (value == null || (value is string text && text.Length == 0))
                                return;
                            // Field lines get AppendIdent with depth + 1, one level deeper than
                            // the closing brace, which uses depth itself.
                            StringBuilderExtension.AppendIdent(sb, depth + 1);
                            sb.Append(name).Append(" = ").Append(value).Append('\n');
                        }

                        // The opening brace is written without any AppendIdent call, so it
                        // continues whatever the builder's current line holds. Example: enviroment
                        // "prod", server 2, tv unset, depth 0 gives "{\n", AppendIdent(sb, 1),
                        // "enviroment = prod\n", AppendIdent(sb, 1), "server = 2\n", then
                        // AppendIdent(sb, 0) and "}".
                        sb.Append("{\n");
                        AppendField("enviroment", enviroment);
                        AppendField("server", server);
                        AppendField("tv", tv);
                        StringBuilderExtension.AppendIdent(sb, depth);
                        // No newline follows the closing brace; the caller decides what comes
                        // next.
                        sb.Append('}');
                    }

                    /// <summary>
                    /// Returns null, not an empty dictionary, when no field is set, because the
                    /// dictionary is only created inside Add; callers must check for null before
                    /// using the result.
                    /// </summary>
                    public NSDictionary ToNSDictionary()
                    {
                        NSMutableDictionary dictionary = null;

                        // Creates the dictionary on first use, then adds the key wrapped as an
                        // NSString. Keys passed here are distinct literals, so each key is offered
                        // at most once per call.
                        void Add(string key, NSObject value)
                        {
                            if (dictionary is null)
                                dictionary = new NSMutableDictionary();
                            Utility.TryAdd<NSObject, NSObject>(dictionary, new NSString(key), value);
                        }

                        // Same unset rules as HasValue: a null or empty enviroment is left out,
                        // and the numbers are wrapped in NSNumber from their float values.
                        if (!string.IsNullOrEmpty(enviroment))
                            Add("enviroment", new NSString(enviroment));
                        if (server.HasValue)
                            Add("server", new NSNumber(server.Value));
                        if (tv.HasValue)
                            Add("tv", new NSNumber(tv.Value));
                        return dictionary;
                    }
                }

                public partial class Collect
                {
                    public partial class Powerup
                    {
                        /// <summary>
                        /// Builds the dictionary from the power-up fields, adding each key only
                        /// when its value is set; the result is null when no field is set.
                        /// </summary>
                        public NSDictionary ToNSDictionary()
                        {
                            NSMutableDictionary dictionary = null;

                            // Each value arrives as float? and becomes an NSNumber only when it
                            // has a value; the dictionary is created on the first such value.
                            void Add(string key, float? value)
                            {
                                if (!value.HasValue)
                                    return;
                                if (dictionary is null)
                                    dictionary = new NSMutableDictionary();
                                Utility.TryAdd<NSObject, NSObject>(dictionary, new NSString(key), new NSNumber(value.Value));
                            }

                            // Keys that differ only by an underscore, such as plasmaball and
                            // plasma_ball or frozentime and frozen_time, are separate fields and
                            // separate keys, so both appear when both are set. Each key string is
                            // the name of the field passed with it.
                            Add("shovel", shovel);
                            Add("earthquake", earthquake);
                            Add("extramoves", extramoves);
                            Add("plasmaball", plasmaball);
                            Add("plasma_ball", plasma_ball);
                            Add("lightning", lightning);
                            Add("shuffle", shuffle);
                            Add("kites", kites);
                            Add("energy", energy);
                            Add("extratime", extratime);
                            Add("stripes", stripes);
                            Add("wind", wind);
                            Add("color_bomb", color_bomb);
                            Add("cloud", cloud);
                            Add("oasis", oasis);
                            Add("bombfreeze", bombfreeze);
                            Add("extra_moves", extra_moves);
                            Add("extra_time", extra_time);
                            Add("energy_tokens", energy_tokens);
                            Add("waterfall", waterfall);
                            Add("sunshine", sunshine);
                            Add("sonicwave", sonicwave);
                            Add("sonic_wave", sonic_wave);
                            Add("frozen_time", frozen_time);
                            Add("frozentime", frozentime);
                            Add("bomb_freeze", bomb_freeze);
                            Add("colorbomb", colorbomb);
                            return dictionary;
                        }
                    }

                    /// <summary>
                    /// Record of four optional numeric amounts, all float?, using the shared
                    /// pattern with only nullable numbers to check.
                    /// </summary>
                    public class Soft
                    {
                        public float? gems;
                        public float? science;
                        public float? tech;
                        public float? art;

                        public bool HasValue()
                        {
                            return gems.HasValue || science.HasValue || tech.HasValue || art.HasValue;
                        }

                        public void ToString(StringBuilder sb, int depth = 0)
                        {
                            if (!HasValue())
                            {
                                sb.Append("<empty>");
                                return;
                            }

                            // Takes float? directly, so Append receives the unwrapped float; an
                            // unset field produces no line at all.
                            void AppendField(string name, float? value)
                            {
                                if (!value.HasValue)
                                    return;
                                StringBuilderExtension.AppendIdent(sb, depth + 1);
                                sb.Append(name).Append(" = ").Append(value.Value).Append('\n');
                            }

                            // Example: gems 5 and the rest unset at depth 1 gives "{\n",
                            // AppendIdent(sb, 2), "gems = 5\n", AppendIdent(sb, 1) and "}"; the
                            // other three fields add nothing.
                            sb.Append("{\n");
                            AppendField("gems", gems);
                            AppendField("science", science);
                            AppendField("tech", tech);
                            AppendField("art", art);
                            StringBuilderExtension.AppendIdent(sb, depth);
                            sb.Append('}');
                        }

                        /// <summary>
                        /// Null when all four amounts are unset; otherwise each set amount appears
                        /// under its field name as an NSNumber.
                        /// </summary>
                        public NSDictionary ToNSDictionary()
                        {
                            NSMutableDictionary dictionary = null;

                            void Add(string key, float? value)
                            {
                                if (!value.HasValue)
                                    return;
                                if (dictionary is null)
                                    dictionary = new NSMutableDictionary();
                                Utility.TryAdd<NSObject, NSObject>(dictionary, new NSString(key), new NSNumber(value.Value));
                            }

                            Add("gems", gems);
                            Add("science", science);
                            Add("tech", tech);
                            Add("art", art);
                            return dictionary;
                        }
                    }

                    /// <summary>
                    /// Five optional numbers; the fields, the HasValue checks, the dump lines and
                    /// the dictionary keys all use the order 3, 1, 2, 4, 5.
                    /// </summary>
                    public class Level_helper
                    {
                        public float? LevelHelperBonus3;
                        public float? LevelHelperBonus1;
                        public float? LevelHelperBonus2;
                        public float? LevelHelperBonus4;
                        public float? LevelHelperBonus5;

                        public bool HasValue()
                        {
                            return LevelHelperBonus3.HasValue || LevelHelperBonus1.HasValue || LevelHelperBonus2.HasValue || LevelHelperBonus4.HasValue || LevelHelperBonus5.HasValue;
                        }

                        public void ToString(StringBuilder sb, int depth = 0)
                        {
                            if (!HasValue())
                            {
                                sb.Append("<empty>");
                                return;
                            }

                            void AppendField(string name, float? value)
                            {
                                if (!value.HasValue)
                                    return;
                                StringBuilderExtension.AppendIdent(sb, depth + 1);
                                sb.Append(name).Append(" = ").Append(value.Value).Append('\n');
                            }

                            sb.Append("{\n");
                            // Lines come out in this call order, not numeric order: with
                            // LevelHelperBonus1 and LevelHelperBonus3 set, the LevelHelperBonus3
                            // line is written first.
                            AppendField("LevelHelperBonus3", LevelHelperBonus3);
                            AppendField("LevelHelperBonus1", LevelHelperBonus1);
                            AppendField("LevelHelperBonus2", LevelHelperBonus2);
                            AppendField("LevelHelperBonus4", LevelHelperBonus4);
                            AppendField("LevelHelperBonus5", LevelHelperBonus5);
                            StringBuilderExtension.AppendIdent(sb, depth);
                            sb.Append('}');
                        }

                        /// <summary>
                        /// Same lazy creation as the other records: null when none of the five is
                        /// set.
                        /// </summary>
                        public NSDictionary ToNSDictionary()
                        {
                            NSMutableDictionary dictionary = null;

                            void Add(string key, float? value)
                            {
                                if (!value.HasValue)
                                    return;
                                if (dictionary is null)
                                    dictionary = new NSMutableDictionary();
                                Utility.TryAdd<NSObject, NSObject>(dictionary, new NSString(key), new NSNumber(value.Value));
                            }

                            // Keys match the field names, so the dictionary and the text dump
                            // label each value the same way.
                            Add("LevelHelperBonus3", LevelHelperBonus3);
                            Add("LevelHelperBonus1", LevelHelperBonus1);
                            Add("LevelHelperBonus2", LevelHelperBonus2);
                            Add("LevelHelperBonus4", LevelHelperBonus4);
                            Add("LevelHelperBonus5", LevelHelperBonus5);
                            return dictionary;
                        }
                    }

                    /// <summary>
                    /// Six optional numbers with mixed naming styles; each name is used unchanged
                    /// as both dump label and dictionary key.
                    /// </summary>
                    public class Timed_booster
                    {
                        public float? InfiniteEnergy;
                        public float? InfiniteLightning;
                        public float? InfiniteKites;
                        public float? InfinitePlasmaBall;
                        public float? extra_lives_1;
                        public float? extra_lives_2;

                        public bool HasValue()
                        {
                            return InfiniteEnergy.HasValue || InfiniteLightning.HasValue || InfiniteKites.HasValue || InfinitePlasmaBall.HasValue || extra_lives_1.HasValue || extra_lives_2.HasValue;
                        }

                        public void ToString(StringBuilder sb, int depth = 0)
                        {
                            if (!HasValue())
                            {
                                sb.Append("<empty>");
                                return;
                            }

                            // Unset fields print nothing; with all six set there are six lines
                            // between the braces, in declaration order.
                            void AppendField(string name, float? value)
                            {
                                if (!value.HasValue)
                                    return;
                                StringBuilderExtension.AppendIdent(sb, depth + 1);
                                sb.Append(name).Append(" = ").Append(value.Value).Append('\n');
                            }

                            sb.Append("{\n");
                            AppendField("InfiniteEnergy", InfiniteEnergy);
                            AppendField("InfiniteLightning", InfiniteLightning);
                            AppendField("InfiniteKites", InfiniteKites);
                            AppendField("InfinitePlasmaBall", InfinitePlasmaBall);
                            AppendField("extra_lives_1", extra_lives_1);
                            AppendField("extra_lives_2", extra_lives_2);
                            StringBuilderExtension.AppendIdent(sb, depth);
                            sb.Append('}');
                        }

                        /// <summary>
                        /// Returns null when none of the six is set, so a caller placing this
                        /// result into a parent dictionary needs to check for that first.
                        /// </summary>
                        public NSDictionary ToNSDictionary()
                        {
                            NSMutableDictionary dictionary = null;

                            void Add(string key, float? value)
                            {
                                if (!value.HasValue)
                                    return;
                                if (dictionary is null)
                                    dictionary = new NSMutableDictionary();
                                Utility.TryAdd<NSObject, NSObject>(dictionary, new NSString(key), new NSNumber(value.Value));
                            }

                            Add("InfiniteEnergy", InfiniteEnergy);
                            Add("InfiniteLightning", InfiniteLightning);
                            Add("InfiniteKites", InfiniteKites);
                            Add("InfinitePlasmaBall", InfinitePlasmaBall);
                            Add("extra_lives_1", extra_lives_1);
                            Add("extra_lives_2", extra_lives_2);
                            return dictionary;
                        }
                    }
                }

                public partial class User
                {
                    public float? propensity;
                    public string profile_creation_date;
                    public float? max_game_level_started;
                    public float? max_game_level_complete;
                    public float? max_game_world;
                    public bool? notifications;
                    public string auth;
                    public string profile_rave_id;
                    public float? conversion_probability;
                    public float? repurchase_probability;

                    /// <summary>
                    /// Ten fields mixing float?, string and bool?: strings count only when
                    /// non-empty, the others whenever they have a value. A notifications value of
                    /// false still counts as set, so it alone makes HasValue true.
                    /// </summary>
                    public bool HasValue()
                    {
                        return propensity.HasValue || !string.IsNullOrEmpty(profile_creation_date) || max_game_level_started.HasValue || max_game_level_complete.HasValue || max_game_world.HasValue || notifications.HasValue || !string.IsNullOrEmpty(auth) || !string.IsNullOrEmpty(profile_rave_id) || conversion_probability.HasValue || repurchase_probability.HasValue;
                    }

                    public void ToString(StringBuilder sb, int depth = 0)
                    {
                        if (!HasValue())
                        {
                            sb.Append("<empty>");
                            return;
                        }

                        // Boxing to object lets one helper print floats, strings and the bool?: a
                        // null nullable or string, or an empty string, is skipped, and
                        // notifications prints through bool's ToString as True or False.
                        void AppendField(string name, object value)
                        {
                            if (value == null || (value is string text && text.Length == 0))
                                return;
                            StringBuilderExtension.AppendIdent(sb, depth + 1);
                            sb.Append(name).Append(" = ").Append(value).Append('\n');
                        }

                        // Example at depth 0 with notifications false and auth "" gives "{\n",
                        // AppendIdent(sb, 1), "notifications = False\n", AppendIdent(sb, 0) and
                        // "}"; the empty auth is skipped here just as HasValue ignored it.
                        sb.Append("{\n");
                        AppendField("propensity", propensity);
                        AppendField("profile_creation_date", profile_creation_date);
                        AppendField("max_game_level_started", max_game_level_started);
                        AppendField("max_game_level_complete", max_game_level_complete);
                        AppendField("max_game_world", max_game_world);
                        AppendField("notifications", notifications);
                        AppendField("auth", auth);
                        AppendField("profile_rave_id", profile_rave_id);
                        AppendField("conversion_probability", conversion_probability);
                        AppendField("repurchase_probability", repurchase_probability);
                        StringBuilderExtension.AppendIdent(sb, depth);
                        sb.Append('}');
                    }
                }
            }
        }
    }
}
