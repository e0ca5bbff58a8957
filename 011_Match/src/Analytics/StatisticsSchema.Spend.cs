/*
 * Builds two forms of optional analytics payload values: an indented text dump appended to a
 * shared StringBuilder, and a Foundation NSDictionary of NSNumber values or nested dictionaries.
 * Each payload class holds nullable float fields, and Spend also holds child objects. HasValue
 * reports whether anything is set, ToString walks the fields in a fixed order, and ToNSDictionary
 * adds one entry per set field. Spend drives the recursion: it passes depth + 1 to each child's
 * ToString and nests each child's dictionary under that child's field name. Unset fields are left
 * out of both forms, and an object with nothing to add prints <empty> or yields null.
 */
using System.Collections.Generic;
using System.Text;

namespace Match.Analytics
{
    public partial class StatisticsSchema
    {
        public partial class Data
        {
            public partial class EventData
            {
                public partial class Balances
                {
                    public partial class Premium
                    {
                        /// <summary>
                        /// Writes the set currency fields as a brace block into the caller's
                        /// builder instead of returning a string. It is an overload next to
                        /// object.ToString(), so calling ToString() with no arguments does not
                        /// reach it. depth is the nesting level of the closing brace, and field
                        /// lines go one level deeper.
                        /// </summary>
                        public void ToString(StringBuilder sb, int depth = 0)
                        {
                            // With no field set, the method writes only the <empty> marker and no
                            // braces, so a caller that already wrote "premium = " still ends up
                            // with a complete value on that line.
                            if (HasValue())
                            {
                                // The opening brace is not indented because a parent has already
                                // written "name = " on the same line; at the top level the brace
                                // simply starts the output.
                                sb.Append("{\n");
                                if (vouchers.HasValue)
                                {
                                    // Each present field gets its own line at depth + 1. A null
                                    // field produces no line, so the output lists vouchers, coins,
                                    // tickets, pearls in that order, skipping any that are absent.
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("vouchers = ");
                                    // StringBuilder.Append(float) formats with the current
                                    // culture, so a value such as 2.5 can appear as 2,5 on some
                                    // devices; the dictionary form carries the number itself
                                    // rather than this text.
                                    sb.Append(vouchers.Value);
                                    sb.Append('\n');
                                }
                                // coins is checked after vouchers, so in the text form vouchers
                                // comes first whenever both are set, whatever order they were
                                // assigned in.
                                if (coins.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("coins = ");
                                    sb.Append(coins.Value);
                                    sb.Append('\n');
                                }
                                if (tickets.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("tickets = ");
                                    sb.Append(tickets.Value);
                                    sb.Append('\n');
                                }
                                if (pearls.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("pearls = ");
                                    sb.Append(pearls.Value);
                                    sb.Append('\n');
                                }
                                // The closing brace sits at depth and no newline follows it; a
                                // parent that nests this block appends its own '\n' after the call
                                // returns.
                                sb.AppendIdent(depth);
                                sb.Append('}');
                            }
                            else
                                sb.Append("<empty>");
                        }

                        /// <summary>
                        /// Converts the set fields into an NSDictionary keyed by field name, with
                        /// NSNumber values added through Utility.TryAdd. The dictionary is created
                        /// only when the first present field is reached, so with no field set the
                        /// method returns null. Callers must test for null before nesting the
                        /// result, as Spend.ToNSDictionary does for its children.
                        /// </summary>
                        public Foundation.NSDictionary ToNSDictionary()
                        {
                            // Starting at null instead of an empty dictionary is what lets the
                            // method return null when nothing is set.
                            Foundation.NSMutableDictionary dict = null;
                            if (vouchers.HasValue)
                            {
                                // Every block repeats the null check because any subset of fields
                                // may be present, so whichever present field comes first creates
                                // the dictionary.
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();

                                Foundation.NSString key = new Foundation.NSString("vouchers");
                                // The key text matches the field name, and the value is an
                                // NSNumber built from the float, so vouchers = 10 becomes the
                                // entry vouchers: 10.
                                Foundation.NSNumber value = new Foundation.NSNumber(vouchers.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (coins.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();

                                Foundation.NSString key = new Foundation.NSString("coins");
                                Foundation.NSNumber value = new Foundation.NSNumber(coins.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (tickets.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();

                                Foundation.NSString key = new Foundation.NSString("tickets");
                                Foundation.NSNumber value = new Foundation.NSNumber(tickets.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (pearls.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();

                                Foundation.NSString key = new Foundation.NSString("pearls");
                                Foundation.NSNumber value = new Foundation.NSNumber(pearls.Value);
                                Utility.TryAdd(dict, key, value);
                            }

                            // Example: with only tickets = 3 set, the vouchers and coins blocks
                            // skip, the tickets block creates the dictionary and adds one entry,
                            // and pearls is skipped, so a one-entry dictionary comes back; with
                            // nothing set, null comes back.
                            return dict;
                        }
                    }

                    /// <summary>
                    /// Holds the three optional soft currency amounts of a balance and renders them
                    /// in the same two forms as Premium, with the same rule that null means absent.
                    /// </summary>
                    public class Soft
                    {
                        //soft currencies:
                        public float? art, tech, science;

                        /// <summary>
                        /// True when at least one of art, tech or science is set. ToString uses it
                        /// to choose between a brace block and &lt;empty&gt;; ToNSDictionary
                        /// reaches the same outcome on its own by leaving its dictionary null.
                        /// </summary>
                        public bool HasValue()
                        {
                            return art.HasValue || tech.HasValue || science.HasValue;
                        }

                        /// <summary>
                        /// Worked example at depth 1 with art = 3 and science = 0.5: it appends
                        /// "{\n", then "art = 3\n" and "science = 0.5\n", each after
                        /// AppendIdent(2), then "}" after AppendIdent(1). tech is null, so it gets
                        /// no line.
                        /// </summary>
                        public void ToString(StringBuilder sb, int depth = 0)
                        {
                            if (HasValue())
                            {
                                sb.Append("{\n");
                                if (art.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("art = ");
                                    sb.Append(art.Value);
                                    sb.Append('\n');
                                }
                                if (tech.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("tech = ");
                                    sb.Append(tech.Value);
                                    sb.Append('\n');
                                }
                                if (science.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("science = ");
                                    sb.Append(science.Value);
                                    sb.Append('\n');
                                }
                                // Closing at depth lines the brace up with the parent's "name = "
                                // line, because the parent wrote that label at this same depth;
                                // the parent also supplies the newline after it.
                                sb.AppendIdent(depth);
                                sb.Append('}');
                            }
                            else
                                sb.Append("<empty>");
                        }

                        /// <summary>
                        /// Uses the same lazy construction as Premium.ToNSDictionary: the keys art,
                        /// tech and science are added only for set fields, and null is returned
                        /// when none is set.
                        /// </summary>
                        public Foundation.NSDictionary ToNSDictionary()
                        {
                            Foundation.NSMutableDictionary dict = null;
                            // A value of zero still counts as present; only null skips the key, so
                            // art = 0 produces an art entry holding 0.
                            if (art.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();

                                Foundation.NSString key = new Foundation.NSString("art");
                                Foundation.NSNumber value = new Foundation.NSNumber(art.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (tech.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();

                                Foundation.NSString key = new Foundation.NSString("tech");
                                Foundation.NSNumber value = new Foundation.NSNumber(tech.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (science.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();

                                Foundation.NSString key = new Foundation.NSString("science");
                                Foundation.NSNumber value = new Foundation.NSNumber(science.Value);
                                Utility.TryAdd(dict, key, value);
                            }

                            // A null result tells a parent to leave the soft key out entirely
                            // rather than sending an empty object.
                            return dict;
                        }
                    }
                }

                //JSON-NATIVE-FIELD START
                //      "memory_game": {
                //        "type": "any",
                //        "properties": {
                //          "games_left_until_next_bonus_card": {
                // Payload: "games_since_last_time_bonus_found": {
                public class Memory_game
                {
                    /// <summary>
                    /// Four optional counters grouped under memory_game. Each is written to text
                    /// and to the dictionary only when it is not null, and the declaration order
                    /// here is the order that HasValue, ToString and ToNSDictionary all follow.
                    /// </summary>
                    public float? games_left_until_next_bonus_card;
                    public float? games_stated;
                    public float? games_completed;
                    public float? games_since_last_time_bonus_found;
                    /// <summary>
                    /// True when any of the four counters is set; a counter holding 0 counts as
                    /// set.
                    /// </summary>
                    public bool HasValue()
                    {
                        return games_left_until_next_bonus_card.HasValue || games_stated.HasValue || games_completed.HasValue || games_since_last_time_bonus_found.HasValue;
                    }

                    /// <summary>
                    /// Uses the same layout as the currency classes: &lt;empty&gt; when nothing is
                    /// set, otherwise a brace block with one "name = value" line per set counter at
                    /// depth + 1 and the closing brace at depth, with no trailing newline.
                    /// </summary>
                    public void ToString(StringBuilder sb, int depth = 0)
                    {
                        if (HasValue())
                        {
                            sb.Append("{\n");
                            if (games_left_until_next_bonus_card.HasValue)
                            {
                                sb.AppendIdent(depth + 1);
                                sb.Append("games_left_until_next_bonus_card = ");
                                sb.Append(games_left_until_next_bonus_card.Value);
                                sb.Append('\n');
                            }
                            if (games_stated.HasValue)
                            {
                                sb.AppendIdent(depth + 1);
                                sb.Append("games_stated = ");
                                sb.Append(games_stated.Value);
                                sb.Append('\n');
                            }
                            if (games_completed.HasValue)
                            {
                                sb.AppendIdent(depth + 1);
                                sb.Append("games_completed = ");
                                sb.Append(games_completed.Value);
                                sb.Append('\n');
                            }
                            if (games_since_last_time_bonus_found.HasValue)
                            {
                                sb.AppendIdent(depth + 1);
                                sb.Append("games_since_last_time_bonus_found = ");
                                sb.Append(games_since_last_time_bonus_found.Value);
                                sb.Append('\n');
                            }
                            sb.AppendIdent(depth);
                            sb.Append('}');
                        }
                        else
                            sb.Append("<empty>");
                    }

                    /// <summary>
                    /// Example: with games_completed = 12 and games_since_last_time_bonus_found =
                    /// 4, it returns a two-entry dictionary with exactly those keys. With none of
                    /// the four set, it returns null, which a caller must check before nesting it
                    /// under memory_game.
                    /// </summary>
                    public Foundation.NSDictionary ToNSDictionary()
                    {
                        Foundation.NSMutableDictionary dict = null;
                        if (games_left_until_next_bonus_card.HasValue)
                        {
                            if (dict == null)
                                dict = new Foundation.NSMutableDictionary();

                            // Keys are literal strings equal to the field names, so renaming a
                            // field leaves the old key in the output until this string is changed
                            // too.
                            Foundation.NSString key = new Foundation.NSString("games_left_until_next_bonus_card");
                            Foundation.NSNumber value = new Foundation.NSNumber(games_left_until_next_bonus_card.Value);
                            Utility.TryAdd(dict, key, value);
                        }
                        if (games_stated.HasValue)
                        {
                            if (dict == null)
                                dict = new Foundation.NSMutableDictionary();

                            Foundation.NSString key = new Foundation.NSString("games_stated");
                            Foundation.NSNumber value = new Foundation.NSNumber(games_stated.Value);
                            Utility.TryAdd(dict, key, value);
                        }
                        if (games_completed.HasValue)
                        {
                            if (dict == null)
                                dict = new Foundation.NSMutableDictionary();

                            Foundation.NSString key = new Foundation.NSString("games_completed");
                            Foundation.NSNumber value = new Foundation.NSNumber(games_completed.Value);
                            Utility.TryAdd(dict, key, value);
                        }

                        // The last counter follows the same pattern, so when the other three are
                        // null this block is the one that creates the dictionary.
                        if (games_since_last_time_bonus_found.HasValue)
                        {
                            if (dict == null)
                                dict = new Foundation.NSMutableDictionary();

                            Foundation.NSString key = new Foundation.NSString("games_since_last_time_bonus_found");
                            Foundation.NSNumber value = new Foundation.NSNumber(games_since_last_time_bonus_found.Value);
                            Utility.TryAdd(dict, key, value);
                        }

                        return dict;
                    }
                }

                //JSON-NATIVE-FIELD START
                //      "spend": {
                //        "type": "any",
                //        "properties": {
                //          "powerups": {
                //          "powerup": {
                //          "premium": {
                //          "soft": {
                public partial class Spend
                {
                    /// <summary>
                    /// powerups is a single optional number. It is separate from the powerup object
                    /// below, which holds one optional value per powerup name. Both can be set at
                    /// once, and each gets its own key.
                    /// </summary>
                    public float? powerups;
                    public Spend.Powerup powerup;
                    public Spend.Premium premium;
                    public Spend.Soft soft;
                    /// <summary>
                    /// Counts a child as present when its reference is non-null, without asking the
                    /// child's own HasValue. Example: with only powerup = new Powerup() assigned,
                    /// this returns true and ToString prints a block containing "powerup =
                    /// &lt;empty&gt;". ToNSDictionary, however, returns null, because the child's
                    /// dictionary is null.
                    /// </summary>
                    public bool HasValue()
                    {
                        return powerups.HasValue || powerup != null || premium != null || soft != null;
                    }

                    /// <summary>
                    /// Renders the scalar first and then each non-null child, in the order
                    /// powerups, powerup, premium, soft, each on its own line at depth + 1.
                    /// </summary>
                    public void ToString(StringBuilder sb, int depth = 0)
                    {
                        if (HasValue())
                        {
                            sb.Append("{\n");
                            // The scalar is appended inline as a float. The children below are
                            // objects, so they write themselves through their own ToString.
                            if (powerups.HasValue)
                            {
                                sb.AppendIdent(depth + 1);
                                sb.Append("powerups = ");
                                sb.Append(powerups.Value);
                                sb.Append('\n');
                            }
                            // A null child produces no line, but a non-null child with nothing set
                            // still produces a line reading <empty>.
                            if (powerup != null)
                            {
                                sb.AppendIdent(depth + 1);
                                sb.Append("powerup = ");
                                // The child is called with depth + 1, so its field lines land two
                                // levels below this block's closing brace and its own closing
                                // brace lines up with "powerup = ". The '\n' that follows ends the
                                // line the child left open.
                                powerup.ToString(sb, depth + 1);
                                sb.Append('\n');
                            }
                            if (premium != null)
                            {
                                sb.AppendIdent(depth + 1);
                                sb.Append("premium = ");
                                premium.ToString(sb, depth + 1);
                                sb.Append('\n');
                            }
                            if (soft != null)
                            {
                                sb.AppendIdent(depth + 1);
                                sb.Append("soft = ");
                                soft.ToString(sb, depth + 1);
                                sb.Append('\n');
                            }
                            // The closing brace at depth with no trailing newline matches the
                            // child classes, so a caller can nest Spend the same way Spend nests
                            // its children.
                            sb.AppendIdent(depth);
                            sb.Append('}');
                        }
                        else
                            sb.Append("<empty>");
                    }

                    /// <summary>
                    /// Merges the scalar and the children into one dictionary, nesting each child's
                    /// dictionary under its field name. A child is included only if its own
                    /// ToNSDictionary returns non-null, so children with nothing set drop out of
                    /// this form even though HasValue counted them.
                    /// </summary>
                    public Foundation.NSDictionary ToNSDictionary()
                    {
                        Foundation.NSMutableDictionary dict = null;
                        if (powerups.HasValue)
                        {
                            if (dict == null)
                                dict = new Foundation.NSMutableDictionary();

                            // The scalar goes straight in as an NSNumber and creates the outer
                            // dictionary itself when it is the first thing present.
                            Foundation.NSString key = new Foundation.NSString("powerups");
                            Foundation.NSNumber value = new Foundation.NSNumber(powerups.Value);
                            Utility.TryAdd(dict, key, value);
                        }
                        if (powerup != null)
                        {
                            // The child is converted before the outer dictionary is created, so a
                            // child with nothing set never forces an outer dictionary into
                            // existence.
                            Foundation.NSDictionary nsPowerup = powerup.ToNSDictionary();
                            if (nsPowerup != null)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();

                                Foundation.NSString key = new Foundation.NSString("powerup");
                                // The nested value is the child's dictionary object itself, added
                                // under the key powerup.
                                Utility.TryAdd(dict, key, nsPowerup);
                            }
                        }
                        if (premium != null)
                        {
                            // premium is converted the same way; a null result keeps the premium
                            // key out of the output.
                            Foundation.NSDictionary nsPremium = premium.ToNSDictionary();
                            if (nsPremium != null)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();

                                Foundation.NSString key = new Foundation.NSString("premium");
                                Utility.TryAdd(dict, key, nsPremium);
                            }
                        }
                        if (soft != null)
                        {
                            // soft follows the same rule: only a non-null dictionary from the
                            // child is nested.
                            Foundation.NSDictionary nsSoft = soft.ToNSDictionary();
                            if (nsSoft != null)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();

                                Foundation.NSString key = new Foundation.NSString("soft");
                                Utility.TryAdd(dict, key, nsSoft);
                            }
                        }

                        // Example: powerups = 2 plus a powerup object with wind = 4 gives
                        // {powerups: 2, powerup: {wind: 4}}. If only children with nothing set are
                        // present, every nested result is null and this method returns null too.
                        return dict;
                    }

                    /// <summary>
                    /// Holds one optional value per named powerup. SetPowerup fills the fields by
                    /// name, and the rendering methods emit every set field in declaration order.
                    /// </summary>
                    public class Powerup
                    {
                        /// <summary>
                        /// Each name here doubles as the string accepted by SetPowerup and as the
                        /// label and key used in ToString and ToNSDictionary. Adding a powerup
                        /// therefore means adding it to this field list, the switch, HasValue and
                        /// both rendering methods.
                        /// </summary>
                        public float? shuffle, waterfall, energy_tokens, earthquake,
                            extra_moves, color_bomb, lightning, wind, shovel, sunshine,
                            stripes, kites, bomb_freeze, extra_time, extr_time, cloud,
                            plasma_ball, frozen_time, oasis, wheel_extra_moves,
                            wheel_extra_time, wheel_bomb_freeze, sonic_wave;

                        /// <summary>
                        /// Stores value in the field whose name equals powerupName. A second call
                        /// for the same name overwrites the earlier value rather than adding to it:
                        /// "wind" with 4 and then with 7 leaves wind at 7.
                        /// </summary>
                        public void SetPowerup(string powerupName, float value)
                        {
                            // The string switch compares ordinally and case-sensitively and has no
                            // default branch. An unknown name, a differently cased name such as
                            // "Wind", or a null name therefore changes nothing and raises no
                            // error.
                            switch (powerupName)
                            {
                                case "shuffle": shuffle = value; break;
                                case "waterfall": waterfall = value; break;
                                case "energy_tokens": energy_tokens = value; break;
                                case "earthquake": earthquake = value; break;
                                case "extra_moves": extra_moves = value; break;
                                case "color_bomb": color_bomb = value; break;
                                case "lightning": lightning = value; break;
                                case "wind": wind = value; break;
                                case "shovel": shovel = value; break;
                                case "sunshine": sunshine = value; break;
                                case "stripes": stripes = value; break;
                                case "kites": kites = value; break;
                                case "bomb_freeze": bomb_freeze = value; break;
                                case "extra_time": extra_time = value; break;
                                // "extra_time" and "extr_time" are separate cases that write
                                // separate fields, so each spelling ends up under its own key in
                                // both output forms.
                                case "extr_time": extr_time = value; break;
                                case "cloud": cloud = value; break;
                                case "plasma_ball": plasma_ball = value; break;
                                case "frozen_time": frozen_time = value; break;
                                case "oasis": oasis = value; break;
                                case "wheel_extra_moves": wheel_extra_moves = value; break;
                                case "wheel_extra_time": wheel_extra_time = value; break;
                                case "wheel_bomb_freeze": wheel_bomb_freeze = value; break;
                                case "sonic_wave": sonic_wave = value; break;
                            }
                        }
                        /// <summary>
                        /// True when any of the 23 fields is set, including a field that SetPowerup
                        /// set to 0.
                        /// </summary>
                        public bool HasValue()
                        {
                            // The expression ORs every field, so one set field is enough; the
                            // order of the terms does not change the result.
                            return shuffle.HasValue || waterfall.HasValue || energy_tokens.HasValue || earthquake.HasValue ||
                                extra_moves.HasValue || color_bomb.HasValue || lightning.HasValue || wind.HasValue || shovel.HasValue || sunshine.HasValue ||
                            stripes.HasValue || kites.HasValue || bomb_freeze.HasValue || extra_time.HasValue || extr_time.HasValue || cloud.HasValue ||
                            plasma_ball.HasValue || frozen_time.HasValue || oasis.HasValue || wheel_extra_moves.HasValue ||
                            wheel_extra_time.HasValue || wheel_bomb_freeze.HasValue || sonic_wave.HasValue;
                        }

                        /// <summary>
                        /// Walks all 23 fields in declaration order with the same layout as the
                        /// other payload classes. A Powerup that was created but never filled
                        /// prints &lt;empty&gt;.
                        /// </summary>
                        public void ToString(StringBuilder sb, int depth = 0)
                        {
                            if (HasValue())
                            {
                                sb.Append("{\n");
                                if (shuffle.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("shuffle = ");
                                    sb.Append(shuffle.Value);
                                    sb.Append('\n');
                                }
                                if (waterfall.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("waterfall = ");
                                    sb.Append(waterfall.Value);
                                    sb.Append('\n');
                                }
                                if (energy_tokens.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("energy_tokens = ");
                                    sb.Append(energy_tokens.Value);
                                    sb.Append('\n');
                                }
                                if (earthquake.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("earthquake = ");
                                    sb.Append(earthquake.Value);
                                    sb.Append('\n');
                                }
                                if (extra_moves.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("extra_moves = ");
                                    sb.Append(extra_moves.Value);
                                    sb.Append('\n');
                                }
                                if (color_bomb.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("color_bomb = ");
                                    sb.Append(color_bomb.Value);
                                    sb.Append('\n');
                                }
                                if (lightning.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("lightning = ");
                                    sb.Append(lightning.Value);
                                    sb.Append('\n');
                                }
                                if (wind.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("wind = ");
                                    sb.Append(wind.Value);
                                    sb.Append('\n');
                                }
                                if (shovel.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("shovel = ");
                                    sb.Append(shovel.Value);
                                    sb.Append('\n');
                                }
                                if (sunshine.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("sunshine = ");
                                    sb.Append(sunshine.Value);
                                    sb.Append('\n');
                                }
                                if (stripes.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("stripes = ");
                                    sb.Append(stripes.Value);
                                    sb.Append('\n');
                                }
                                if (kites.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("kites = ");
                                    sb.Append(kites.Value);
                                    sb.Append('\n');
                                }
                                if (bomb_freeze.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("bomb_freeze = ");
                                    sb.Append(bomb_freeze.Value);
                                    sb.Append('\n');
                                }
                                if (extra_time.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("extra_time = ");
                                    sb.Append(extra_time.Value);
                                    sb.Append('\n');
                                }
                                if (extr_time.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("extr_time = ");
                                    sb.Append(extr_time.Value);
                                    sb.Append('\n');
                                }
                                if (cloud.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("cloud = ");
                                    sb.Append(cloud.Value);
                                    sb.Append('\n');
                                }
                                if (plasma_ball.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("plasma_ball = ");
                                    sb.Append(plasma_ball.Value);
                                    sb.Append('\n');
                                }
                                if (frozen_time.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("frozen_time = ");
                                    sb.Append(frozen_time.Value);
                                    sb.Append('\n');
                                }
                                if (oasis.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("oasis = ");
                                    sb.Append(oasis.Value);
                                    sb.Append('\n');
                                }
                                if (wheel_extra_moves.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("wheel_extra_moves = ");
                                    sb.Append(wheel_extra_moves.Value);
                                    sb.Append('\n');
                                }
                                if (wheel_extra_time.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("wheel_extra_time = ");
                                    sb.Append(wheel_extra_time.Value);
                                    sb.Append('\n');
                                }
                                if (wheel_bomb_freeze.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("wheel_bomb_freeze = ");
                                    sb.Append(wheel_bomb_freeze.Value);
                                    sb.Append('\n');
                                }
                                if (sonic_wave.HasValue)
                                {
                                    sb.AppendIdent(depth + 1);
                                    sb.Append("sonic_wave = ");
                                    sb.Append(sonic_wave.Value);
                                    sb.Append('\n');
                                }

                                // The closing brace goes at depth with no newline; Spend.ToString
                                // adds the newline after calling this method.
                                sb.AppendIdent(depth);
                                sb.Append('}');
                            }
                            else
                                sb.Append("<empty>");
                        }

                        /// <summary>
                        /// Adds one NSNumber entry per set field under that field's name, creating
                        /// the dictionary at the first set field. A Powerup with nothing set
                        /// returns null, which Spend.ToNSDictionary then leaves out under the
                        /// powerup key.
                        /// </summary>
                        public Foundation.NSDictionary ToNSDictionary()
                        {
                            Foundation.NSMutableDictionary dict = null;
                            if (shuffle.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();
                                Foundation.NSString key = new Foundation.NSString("shuffle");
                                Foundation.NSNumber value = new Foundation.NSNumber(shuffle.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (waterfall.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();
                                Foundation.NSString key = new Foundation.NSString("waterfall");
                                Foundation.NSNumber value = new Foundation.NSNumber(waterfall.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (energy_tokens.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();
                                Foundation.NSString key = new Foundation.NSString("energy_tokens");
                                Foundation.NSNumber value = new Foundation.NSNumber(energy_tokens.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (earthquake.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();
                                Foundation.NSString key = new Foundation.NSString("earthquake");
                                Foundation.NSNumber value = new Foundation.NSNumber(earthquake.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (extra_moves.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();
                                Foundation.NSString key = new Foundation.NSString("extra_moves");
                                Foundation.NSNumber value = new Foundation.NSNumber(extra_moves.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (color_bomb.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();
                                Foundation.NSString key = new Foundation.NSString("color_bomb");
                                Foundation.NSNumber value = new Foundation.NSNumber(color_bomb.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (lightning.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();
                                Foundation.NSString key = new Foundation.NSString("lightning");
                                Foundation.NSNumber value = new Foundation.NSNumber(lightning.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (wind.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();
                                Foundation.NSString key = new Foundation.NSString("wind");
                                Foundation.NSNumber value = new Foundation.NSNumber(wind.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (shovel.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();
                                Foundation.NSString key = new Foundation.NSString("shovel");
                                Foundation.NSNumber value = new Foundation.NSNumber(shovel.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (sunshine.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();
                                Foundation.NSString key = new Foundation.NSString("sunshine");
                                Foundation.NSNumber value = new Foundation.NSNumber(sunshine.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (stripes.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();
                                Foundation.NSString key = new Foundation.NSString("stripes");
                                Foundation.NSNumber value = new Foundation.NSNumber(stripes.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (kites.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();
                                Foundation.NSString key = new Foundation.NSString("kites");
                                Foundation.NSNumber value = new Foundation.NSNumber(kites.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (bomb_freeze.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();
                                Foundation.NSString key = new Foundation.NSString("bomb_freeze");
                                Foundation.NSNumber value = new Foundation.NSNumber(bomb_freeze.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (extra_time.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();
                                Foundation.NSString key = new Foundation.NSString("extra_time");
                                Foundation.NSNumber value = new Foundation.NSNumber(extra_time.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (extr_time.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();
                                Foundation.NSString key = new Foundation.NSString("extr_time");
                                Foundation.NSNumber value = new Foundation.NSNumber(extr_time.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (cloud.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();
                                Foundation.NSString key = new Foundation.NSString("cloud");
                                Foundation.NSNumber value = new Foundation.NSNumber(cloud.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (plasma_ball.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();
                                Foundation.NSString key = new Foundation.NSString("plasma_ball");
                                Foundation.NSNumber value = new Foundation.NSNumber(plasma_ball.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (frozen_time.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();
                                Foundation.NSString key = new Foundation.NSString("frozen_time");
                                Foundation.NSNumber value = new Foundation.NSNumber(frozen_time.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (oasis.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();
                                Foundation.NSString key = new Foundation.NSString("oasis");
                                Foundation.NSNumber value = new Foundation.NSNumber(oasis.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (wheel_extra_moves.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();
                                Foundation.NSString key = new Foundation.NSString("wheel_extra_moves");
                                Foundation.NSNumber value = new Foundation.NSNumber(wheel_extra_moves.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (wheel_extra_time.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();
                                Foundation.NSString key = new Foundation.NSString("wheel_extra_time");
                                Foundation.NSNumber value = new Foundation.NSNumber(wheel_extra_time.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (wheel_bomb_freeze.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();
                                Foundation.NSString key = new Foundation.NSString("wheel_bomb_freeze");
                                Foundation.NSNumber value = new Foundation.NSNumber(wheel_bomb_freeze.Value);
                                Utility.TryAdd(dict, key, value);
                            }
                            if (sonic_wave.HasValue)
                            {
                                if (dict == null)
                                    dict = new Foundation.NSMutableDictionary();
                                Foundation.NSString key = new Foundation.NSString("sonic_wave");
                                Foundation.NSNumber value = new Foundation.NSNumber(sonic_wave.Value);
                                Utility.TryAdd(dict, key, value);
                            }

                            // Example: after SetPowerup("shuffle", 1) and SetPowerup("sonic_wave",
                            // 2), the result holds exactly the shuffle and sonic_wave keys,
                            // because the other 21 blocks were skipped.
                            return dict;
                        }
                    }

                    public partial class Premium
                    {
                        //premium currencies:
                        public float? coins, vouchers, tickets, pearls;

                        /// <summary>
                        /// True when any of the four premium currencies is set. Spend.HasValue does
                        /// not call this method; it only checks whether its premium reference is
                        /// non-null.
                        /// </summary>
                        public bool HasValue()
                        {
                            return coins.HasValue || vouchers.HasValue || tickets.HasValue || pearls.HasValue;
                        }
                    }
                }
            }
        }
    }
}
