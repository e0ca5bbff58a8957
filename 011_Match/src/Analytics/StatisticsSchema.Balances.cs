/*
 * Stores optional float values for named items and paired counters, and renders each object in two
 * ways: as text appended to a StringBuilder, and as a Foundation dictionary. Every type follows
 * one pattern. HasValue reports whether any field is set. ToString writes an opening brace, one
 * "name = value" line per set field and a closing brace, or "<empty>" when nothing is set.
 * ToNSDictionary adds one entry per set field and creates its dictionary only when the first entry
 * arrives, so it returns null for an object with nothing set. Nested objects receive depth + 1,
 * and the parent writes the newline that ends a child's closing-brace line.
 */
using System.Text;

namespace Match.Analytics {
public partial class StatisticsSchema {
    public partial class Data {
        public partial class EventData {
            public partial class Balances {
                /// <summary>
                /// Twenty optional values, one per named item. Null means the item was not
                /// recorded, so it is left out of both the text and the dictionary output; it is
                /// not written as zero.
                /// </summary>
                public class Powerup {
                    /// <summary>
                    /// The fields appear in the same order in which SetPowerup matches them,
                    /// ToString prints them and ToNSDictionary inserts them. Each of those methods
                    /// lists every field by hand, so adding an item means editing all three.
                    /// </summary>
                    public float? oasis;
                    public float? kites;
                    public float? energy;
                    public float? lightning;
                    public float? sunshine;
                    public float? bomb_freeze;
                    public float? waterfall;
                    public float? extra_moves;
                    public float? plasma;
                    public float? frozen_time;
                    public float? color_bomb;
                    public float? cloud;
                    public float? sonic_wave;
                    public float? shuffle;
                    public float? stripes;
                    public float? earthquakes;
                    public float? shovel;
                    public float? extra_time;
                    public float? wind;
                    public float? freezer;
                    
                    /// <summary>
                    /// Stores the value in the field whose spelling equals the name. String switch
                    /// matching is exact and case-sensitive, so "Oasis" or " oasis" matches
                    /// nothing. An unknown name or a null name falls through every case, and the
                    /// call does nothing and raises no error. Calling it twice for the same name
                    /// keeps only the last value. Because value is a non-null float, this method
                    /// can set a field but can never return it to null.
                    /// </summary>
                    public void SetPowerup(string powerupName, float value) {
                        switch (powerupName) {
                            // Example: SetPowerup("oasis", 2.5f) sets oasis to 2.5 and leaves the
                            // other nineteen fields as they were. HasValue then becomes true, and
                            // ToString gains a line reading "oasis = 2.5" under a culture that
                            // uses a dot as the decimal separator.
                            case "oasis":
                                oasis = value;
                                break;
                            case "kites":
                                kites = value;
                                break;
                            case "energy":
                                energy = value;
                                break;
                            case "lightning":
                                lightning = value;
                                break;
                            case "sunshine":
                                sunshine = value;
                                break;
                            case "bomb_freeze":
                                bomb_freeze = value;
                                break;
                            case "waterfall":
                                waterfall = value;
                                break;
                            // Names containing an underscore must be passed with it, so "extra
                            // moves" or "extraMoves" matches no case and is ignored.
                            case "extra_moves":
                                extra_moves = value;
                                break;
                            case "plasma":
                                plasma = value;
                                break;
                            case "frozen_time":
                                frozen_time = value;
                                break;
                            case "color_bomb":
                                color_bomb = value;
                                break;
                            case "cloud":
                                cloud = value;
                                break;
                            case "sonic_wave":
                                sonic_wave = value;
                                break;
                            case "shuffle":
                                shuffle = value;
                                break;
                            case "stripes":
                                stripes = value;
                                break;
                            case "earthquakes":
                                earthquakes = value;
                                break;
                            case "shovel":
                                shovel = value;
                                break;
                            case "extra_time":
                                extra_time = value;
                                break;
                            case "wind":
                                wind = value;
                                break;
                            // This is the last case. A name outside these twenty strings leaves
                            // the object unchanged, and the caller gets no signal that nothing was
                            // stored.
                            case "freezer":
                                freezer = value;
                                break;
                        }
                    }

                    /// <summary>
                    /// Returns true as soon as one of the twenty fields is non-null, because the ||
                    /// chain stops at the first set field. A value of zero still counts as set, so
                    /// an item recorded as 0 is printed and exported, while an item never set is
                    /// not. ToString relies on this to choose between a braced block and
                    /// "&lt;empty&gt;".
                    /// </summary>
                    public bool HasValue() {
                        return this.oasis.HasValue || this.kites.HasValue || this.energy.HasValue || this.lightning.HasValue || this.sunshine.HasValue || this.bomb_freeze.HasValue || this.waterfall.HasValue || this.extra_moves.HasValue || this.plasma.HasValue || this.frozen_time.HasValue || this.color_bomb.HasValue || this.cloud.HasValue || this.sonic_wave.HasValue || this.shuffle.HasValue || this.stripes.HasValue || this.earthquakes.HasValue || this.shovel.HasValue || this.extra_time.HasValue || this.wind.HasValue || this.freezer.HasValue;
                    }

                    /// <summary>
                    /// Appends to the caller's buffer instead of returning a string, so one buffer
                    /// can collect nested objects. When a field is set, it writes "{" and a
                    /// newline, then one line per set field preceded by AppendIdent(depth + 1),
                    /// then AppendIdent(depth) and "}" with no newline after it. Example at depth 1
                    /// with only wind = 3: "{\n", AppendIdent(2), "wind = 3\n", AppendIdent(1),
                    /// "}".
                    /// </summary>
                    public void ToString(StringBuilder sb, int depth = 0) {
                        // The opening brace follows whatever the caller already wrote on the
                        // current line, such as "powerup = ", so no prefix comes before it.
                        if (this.HasValue()) {
                            sb.Append("{\n");
                            if (this.oasis.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("oasis = ");
                                // The nullable is passed to StringBuilder.Append as an object, so
                                // the set float is boxed and formatted by its own ToString. That
                                // formatting follows the current culture for the decimal
                                // separator.
                                sb.Append(this.oasis);
                                sb.Append('\n');
                            }
                            if (this.kites.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("kites = ");
                                sb.Append(this.kites);
                                sb.Append('\n');
                            }
                            if (this.energy.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("energy = ");
                                sb.Append(this.energy);
                                sb.Append('\n');
                            }
                            if (this.lightning.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("lightning = ");
                                sb.Append(this.lightning);
                                sb.Append('\n');
                            }
                            if (this.sunshine.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("sunshine = ");
                                sb.Append(this.sunshine);
                                sb.Append('\n');
                            }
                            if (this.bomb_freeze.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("bomb_freeze = ");
                                sb.Append(this.bomb_freeze);
                                sb.Append('\n');
                            }
                            if (this.waterfall.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("waterfall = ");
                                sb.Append(this.waterfall);
                                sb.Append('\n');
                            }
                            if (this.extra_moves.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("extra_moves = ");
                                sb.Append(this.extra_moves);
                                sb.Append('\n');
                            }
                            if (this.plasma.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("plasma = ");
                                sb.Append(this.plasma);
                                sb.Append('\n');
                            }
                            if (this.frozen_time.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("frozen_time = ");
                                sb.Append(this.frozen_time);
                                sb.Append('\n');
                            }
                            if (this.color_bomb.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("color_bomb = ");
                                sb.Append(this.color_bomb);
                                sb.Append('\n');
                            }
                            if (this.cloud.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("cloud = ");
                                sb.Append(this.cloud);
                                sb.Append('\n');
                            }
                            if (this.sonic_wave.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("sonic_wave = ");
                                sb.Append(this.sonic_wave);
                                sb.Append('\n');
                            }
                            if (this.shuffle.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("shuffle = ");
                                sb.Append(this.shuffle);
                                sb.Append('\n');
                            }
                            if (this.stripes.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("stripes = ");
                                sb.Append(this.stripes);
                                sb.Append('\n');
                            }
                            if (this.earthquakes.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("earthquakes = ");
                                sb.Append(this.earthquakes);
                                sb.Append('\n');
                            }
                            if (this.shovel.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("shovel = ");
                                sb.Append(this.shovel);
                                sb.Append('\n');
                            }
                            if (this.extra_time.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("extra_time = ");
                                sb.Append(this.extra_time);
                                sb.Append('\n');
                            }
                            if (this.wind.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("wind = ");
                                sb.Append(this.wind);
                                sb.Append('\n');
                            }
                            if (this.freezer.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("freezer = ");
                                sb.Append(this.freezer);
                                sb.Append('\n');
                            }
                            // The closing brace uses depth rather than depth + 1, so it gets the
                            // same prefix as the line that holds the opening brace's key.
                            sb.AppendIdent(depth);
                            sb.Append('}');
                        } else {
                            // When nothing is set, the output is the single token "<empty>" with
                            // no braces and no newline, so a parent line reads, for example,
                            // "powerup = <empty>".
                            sb.Append("<empty>");
                        }
                    }

                    /// <summary>
                    /// Builds a Foundation dictionary with one NSString key per set field, spelled
                    /// exactly like the field, and an NSNumber made from its float. The mutable
                    /// dictionary is created only when the first set field is reached, so an object
                    /// with no values returns null instead of an empty dictionary, and callers must
                    /// handle null. Example: with only kites = 1 and freezer = 4 set, the result
                    /// has two entries, kites → 1 and freezer → 4.
                    /// </summary>
                    public Foundation.NSDictionary? ToNSDictionary() {
                        // Stays null until a set field is found. Every block below repeats the
                        // same lazy-creation check because any of the twenty fields may be the
                        // first one set.
                        Foundation.NSMutableDictionary? nsDictionary = null;
                        if (this.oasis.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("oasis");
                            // The NSNumber is built from the float itself, so the entry keeps
                            // float precision. Reading .Value here cannot fail because HasValue
                            // was checked at the top of this block.
                            var nsValue = new Foundation.NSNumber(this.oasis.Value);
                            // Entries are added through Utility.TryAdd. The twenty keys in this
                            // method are distinct literals, so no two blocks write under the same
                            // key.
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        if (this.kites.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("kites");
                            var nsValue = new Foundation.NSNumber(this.kites.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        if (this.energy.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("energy");
                            var nsValue = new Foundation.NSNumber(this.energy.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        if (this.lightning.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("lightning");
                            var nsValue = new Foundation.NSNumber(this.lightning.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        if (this.sunshine.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("sunshine");
                            var nsValue = new Foundation.NSNumber(this.sunshine.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        if (this.bomb_freeze.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("bomb_freeze");
                            var nsValue = new Foundation.NSNumber(this.bomb_freeze.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        if (this.waterfall.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("waterfall");
                            var nsValue = new Foundation.NSNumber(this.waterfall.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        if (this.extra_moves.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("extra_moves");
                            var nsValue = new Foundation.NSNumber(this.extra_moves.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        if (this.plasma.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("plasma");
                            var nsValue = new Foundation.NSNumber(this.plasma.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        if (this.frozen_time.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("frozen_time");
                            var nsValue = new Foundation.NSNumber(this.frozen_time.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        if (this.color_bomb.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("color_bomb");
                            var nsValue = new Foundation.NSNumber(this.color_bomb.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        if (this.cloud.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("cloud");
                            var nsValue = new Foundation.NSNumber(this.cloud.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        if (this.sonic_wave.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("sonic_wave");
                            var nsValue = new Foundation.NSNumber(this.sonic_wave.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        if (this.shuffle.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("shuffle");
                            var nsValue = new Foundation.NSNumber(this.shuffle.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        if (this.stripes.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("stripes");
                            var nsValue = new Foundation.NSNumber(this.stripes.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        if (this.earthquakes.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("earthquakes");
                            var nsValue = new Foundation.NSNumber(this.earthquakes.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        if (this.shovel.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("shovel");
                            var nsValue = new Foundation.NSNumber(this.shovel.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        if (this.extra_time.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("extra_time");
                            var nsValue = new Foundation.NSNumber(this.extra_time.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        if (this.wind.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("wind");
                            var nsValue = new Foundation.NSNumber(this.wind.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        if (this.freezer.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("freezer");
                            var nsValue = new Foundation.NSNumber(this.freezer.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        // Still null when all twenty fields are null. Otherwise the mutable
                        // instance is returned typed as NSDictionary. NSDictionary keeps no
                        // insertion order, so readers should look entries up by key rather than
                        // rely on the field order above.
                        return nsDictionary;
                    }
                }
                public partial class Premium {
                    /// <summary>
                    /// Four optional values, where null marks a value that was not recorded.
                    /// </summary>
                    public float? vouchers;
                    public float? coins;
                    public float? tickets;
                    public float? pearls;

                    /// <summary>
                    /// Returns true as soon as any of the four is non-null; zero counts as a value.
                    /// </summary>
                    public bool HasValue() {
                        return this.vouchers.HasValue || this.coins.HasValue || this.tickets.HasValue || this.pearls.HasValue;
                    }
                }
                /// <summary>
                /// A nested object. When null, the powerup entry is left out, but a non-null object
                /// with no values set still makes HasValue below return true.
                /// </summary>
                public Powerup? powerup;
                /// <summary>
                /// A single number, separate from the nested powerup object. Both can be set at
                /// once, and they are written under different keys.
                /// </summary>
                public float? powerups;
                public Premium? premium;
                public float? green_gems;
                /// <summary>
                /// A nested object whose ToString and ToNSDictionary are called in the same way as
                /// those of powerup and premium.
                /// </summary>
                public Soft? soft;
                public float? lives;

                /// <summary>
                /// For the three nested objects, this tests only for null and does not call their
                /// own HasValue, so a Balances holding an empty Powerup reports true. In that case
                /// ToString prints a braced block containing "powerup = &lt;empty&gt;", while
                /// ToNSDictionary can still return null, because the child returns null and its key
                /// is skipped.
                /// </summary>
                public bool HasValue() {
                    return this.powerup != null || this.powerups.HasValue || this.premium != null || this.green_gems.HasValue || this.soft != null || this.lives.HasValue;
                }

                /// <summary>
                /// Uses the same layout as the nested writers. Nested objects are written by
                /// calling their own ToString with depth + 1, so their fields get a deeper prefix
                /// and their closing brace matches the key line. Example at depth 0 with
                /// powerup.oasis = 1 and lives = 5: "{", then AppendIdent(1) "powerup = {",
                /// AppendIdent(2) "oasis = 1", AppendIdent(1) "}", AppendIdent(1) "lives = 5", and
                /// finally AppendIdent(0) "}".
                /// </summary>
                public void ToString(StringBuilder sb, int depth = 0) {
                    if (this.HasValue()) {
                        sb.Append("{\n");
                        if (this.powerup != null) {
                            sb.AppendIdent(depth + 1);
                            sb.Append("powerup = ");
                            // The child writes its own braces but no trailing newline, so this
                            // method adds the newline after the call returns.
                            this.powerup.ToString(sb, depth + 1);
                            sb.Append('\n');
                        }
                        if (this.powerups.HasValue) {
                            sb.AppendIdent(depth + 1);
                            sb.Append("powerups = ");
                            // powerups is a plain number, so it is appended directly instead of
                            // going through a nested writer.
                            sb.Append(this.powerups);
                            sb.Append('\n');
                        }
                        if (this.premium != null) {
                            sb.AppendIdent(depth + 1);
                            sb.Append("premium = ");
                            this.premium.ToString(sb, depth + 1);
                            sb.Append('\n');
                        }
                        if (this.green_gems.HasValue) {
                            sb.AppendIdent(depth + 1);
                            sb.Append("green_gems = ");
                            sb.Append(this.green_gems);
                            sb.Append('\n');
                        }
                        if (this.soft != null) {
                            sb.AppendIdent(depth + 1);
                            sb.Append("soft = ");
                            this.soft.ToString(sb, depth + 1);
                            sb.Append('\n');
                        }
                        if (this.lives.HasValue) {
                            sb.AppendIdent(depth + 1);
                            sb.Append("lives = ");
                            sb.Append(this.lives);
                            sb.Append('\n');
                        }
                        sb.AppendIdent(depth);
                        sb.Append('}');
                    } else {
                        sb.Append("<empty>");
                    }
                }

                /// <summary>
                /// Scalar fields become NSNumber entries, and nested objects become nested
                /// dictionaries produced by their own ToNSDictionary. A child that returns null
                /// adds no key. Because the outer dictionary is created only when something is
                /// added, the whole result is null when every scalar is null and every nested
                /// object is missing or yields null.
                /// </summary>
                public Foundation.NSDictionary? ToNSDictionary() {
                    Foundation.NSMutableDictionary? nsDictionary = null;
                    if (this.powerup != null) {
                        // The child is converted before the outer dictionary exists, so an empty
                        // child never causes an empty outer dictionary to be created.
                        var nsObj = this.powerup.ToNSDictionary();
                        if (nsObj is not null) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("powerup");
                            // The child dictionary is stored as the value under "powerup", so the
                            // exported structure mirrors the nesting of the ToString output.
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsObj);
                        }
                    }
                    if (this.powerups.HasValue) {
                        if (nsDictionary is null) {
                            nsDictionary = new Foundation.NSMutableDictionary();
                        }
                        var nsKey = new Foundation.NSString("powerups");
                        // This key sits beside the nested "powerup" key; the two differ only by
                        // the trailing s.
                        var nsValue = new Foundation.NSNumber(this.powerups.Value);
                        Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                    }
                    if (this.premium != null) {
                        // Follows the same null-skip rule as powerup: no "premium" key appears
                        // unless the child produced a dictionary.
                        var nsObj = this.premium.ToNSDictionary();
                        if (nsObj is not null) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("premium");
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsObj);
                        }
                    }
                    if (this.green_gems.HasValue) {
                        if (nsDictionary is null) {
                            nsDictionary = new Foundation.NSMutableDictionary();
                        }
                        var nsKey = new Foundation.NSString("green_gems");
                        var nsValue = new Foundation.NSNumber(this.green_gems.Value);
                        Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                    }
                    if (this.soft != null) {
                        // soft follows the same rule, so its own conversion decides whether a
                        // "soft" key appears.
                        var nsObj = this.soft.ToNSDictionary();
                        if (nsObj is not null) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("soft");
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsObj);
                        }
                    }
                    if (this.lives.HasValue) {
                        if (nsDictionary is null) {
                            nsDictionary = new Foundation.NSMutableDictionary();
                        }
                        var nsKey = new Foundation.NSString("lives");
                        var nsValue = new Foundation.NSNumber(this.lives.Value);
                        Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                    }
                    // Null here means no scalar was set and no nested object produced any entries.
                    return nsDictionary;
                }
            }
            public partial class Closeness {
                public partial class Carpet {
                    /// <summary>
                    /// Exports denom and num under keys of the same names, each as an NSNumber.
                    /// When neither is set, it returns null, like the other writers here.
                    /// </summary>
                    public Foundation.NSDictionary? ToNSDictionary() {
                        Foundation.NSMutableDictionary? nsDictionary = null;
                        if (this.denom.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("denom");
                            var nsValue = new Foundation.NSNumber(this.denom.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        if (this.num.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("num");
                            var nsValue = new Foundation.NSNumber(this.num.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        return nsDictionary;
                    }
                }
                /// <summary>
                /// A pair of optional numbers named denom and num. Extra_time, Generator, Marble5,
                /// Sticker and Frozen_time each hold these same two fields and the same three
                /// methods, and differ only in class name.
                /// </summary>
                public class Extra_time {
                    public float? denom;
                    public float? num;

                    /// <summary>
                    /// True when either value is set. If one is set and the other is null, the
                    /// writers emit a single line or a single key.
                    /// </summary>
                    public bool HasValue() {
                        return this.denom.HasValue || this.num.HasValue;
                    }

                    /// <summary>
                    /// Example at depth 2 with denom = 10 and num = 4: "{\n", AppendIdent(3) "denom
                    /// = 10\n", AppendIdent(3) "num = 4\n", AppendIdent(2) "}". No arithmetic is
                    /// done on the pair; both numbers are written as stored, so a denom of zero
                    /// prints as "denom = 0".
                    /// </summary>
                    public void ToString(StringBuilder sb, int depth = 0) {
                        if (this.HasValue()) {
                            sb.Append("{\n");
                            if (this.denom.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("denom = ");
                                sb.Append(this.denom);
                                sb.Append('\n');
                            }
                            if (this.num.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("num = ");
                                sb.Append(this.num);
                                sb.Append('\n');
                            }
                            sb.AppendIdent(depth);
                            sb.Append('}');
                        } else {
                            sb.Append("<empty>");
                        }
                    }

                    /// <summary>
                    /// Entries are added denom first, then num. With only num set, the result has a
                    /// single "num" key; with neither set, it is null.
                    /// </summary>
                    public Foundation.NSDictionary? ToNSDictionary() {
                        Foundation.NSMutableDictionary? nsDictionary = null;
                        if (this.denom.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("denom");
                            var nsValue = new Foundation.NSNumber(this.denom.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        if (this.num.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("num");
                            var nsValue = new Foundation.NSNumber(this.num.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        return nsDictionary;
                    }
                }
                /// <summary>
                /// Has the same shape as Extra_time. The two classes are declared without a base
                /// type, so a change to one's output has to be copied to the other by hand.
                /// </summary>
                public class Generator {
                    public float? denom;
                    public float? num;

                    /// <summary>
                    /// Returns false only when both values are null, which is when ToString prints
                    /// "&lt;empty&gt;".
                    /// </summary>
                    public bool HasValue() {
                        return this.denom.HasValue || this.num.HasValue;
                    }

                    /// <summary>
                    /// When both values are set, denom always prints before num, because the checks
                    /// run in that order.
                    /// </summary>
                    public void ToString(StringBuilder sb, int depth = 0) {
                        if (this.HasValue()) {
                            sb.Append("{\n");
                            if (this.denom.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("denom = ");
                                sb.Append(this.denom);
                                sb.Append('\n');
                            }
                            if (this.num.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("num = ");
                                sb.Append(this.num);
                                sb.Append('\n');
                            }
                            sb.AppendIdent(depth);
                            sb.Append('}');
                        } else {
                            sb.Append("<empty>");
                        }
                    }

                    /// <summary>
                    /// Lazy creation means a Generator with both values null yields null rather
                    /// than an empty dictionary, so a parent reading the result has to test for
                    /// null.
                    /// </summary>
                    public Foundation.NSDictionary? ToNSDictionary() {
                        Foundation.NSMutableDictionary? nsDictionary = null;
                        if (this.denom.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("denom");
                            var nsValue = new Foundation.NSNumber(this.denom.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        if (this.num.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("num");
                            var nsValue = new Foundation.NSNumber(this.num.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        return nsDictionary;
                    }
                }
                /// <summary>
                /// Has the same two fields and the same methods as Generator.
                /// </summary>
                public class Marble5 {
                    public float? denom;
                    public float? num;

                    public bool HasValue() {
                        return this.denom.HasValue || this.num.HasValue;
                    }

                    /// <summary>
                    /// Null fields are skipped one line at a time, so a Marble5 with only denom set
                    /// prints "{", one denom line, and the closing "}".
                    /// </summary>
                    public void ToString(StringBuilder sb, int depth = 0) {
                        if (this.HasValue()) {
                            sb.Append("{\n");
                            if (this.denom.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("denom = ");
                                sb.Append(this.denom);
                                sb.Append('\n');
                            }
                            if (this.num.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("num = ");
                                sb.Append(this.num);
                                sb.Append('\n');
                            }
                            sb.AppendIdent(depth);
                            sb.Append('}');
                        } else {
                            sb.Append("<empty>");
                        }
                    }

                    /// <summary>
                    /// The values go into NSNumber as floats, so a value like 0.1f keeps float
                    /// precision rather than double precision in the dictionary.
                    /// </summary>
                    public Foundation.NSDictionary? ToNSDictionary() {
                        Foundation.NSMutableDictionary? nsDictionary = null;
                        if (this.denom.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("denom");
                            var nsValue = new Foundation.NSNumber(this.denom.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        if (this.num.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("num");
                            var nsValue = new Foundation.NSNumber(this.num.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        return nsDictionary;
                    }
                }
                /// <summary>
                /// Another denom and num pair with the same behavior as the classes above.
                /// </summary>
                public class Sticker {
                    public float? denom;
                    public float? num;

                    public bool HasValue() {
                        return this.denom.HasValue || this.num.HasValue;
                    }

                    /// <summary>
                    /// When both values are null, "&lt;empty&gt;" is written instead of braces, so
                    /// an unset Sticker prints as a single token.
                    /// </summary>
                    public void ToString(StringBuilder sb, int depth = 0) {
                        if (this.HasValue()) {
                            sb.Append("{\n");
                            if (this.denom.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("denom = ");
                                sb.Append(this.denom);
                                sb.Append('\n');
                            }
                            if (this.num.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("num = ");
                                sb.Append(this.num);
                                sb.Append('\n');
                            }
                            sb.AppendIdent(depth);
                            sb.Append('}');
                        } else {
                            sb.Append("<empty>");
                        }
                    }

                    /// <summary>
                    /// The keys are the lowercase field names, matching the labels that ToString
                    /// writes.
                    /// </summary>
                    public Foundation.NSDictionary? ToNSDictionary() {
                        Foundation.NSMutableDictionary? nsDictionary = null;
                        if (this.denom.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("denom");
                            var nsValue = new Foundation.NSNumber(this.denom.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        if (this.num.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("num");
                            var nsValue = new Foundation.NSNumber(this.num.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        return nsDictionary;
                    }
                }
                /// <summary>
                /// The same pattern again. This class is separate from Powerup's frozen_time field:
                /// that field holds a single number, while this class carries two.
                /// </summary>
                public class Frozen_time {
                    public float? denom;
                    public float? num;

                    /// <summary>
                    /// Returns true when either value is set, even if it is zero.
                    /// </summary>
                    public bool HasValue() {
                        return this.denom.HasValue || this.num.HasValue;
                    }

                    /// <summary>
                    /// The prefix comes from AppendIdent(depth + 1) for each value line and from
                    /// AppendIdent(depth) for the closing brace, as in the sibling classes.
                    /// </summary>
                    public void ToString(StringBuilder sb, int depth = 0) {
                        if (this.HasValue()) {
                            sb.Append("{\n");
                            if (this.denom.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("denom = ");
                                sb.Append(this.denom);
                                sb.Append('\n');
                            }
                            if (this.num.HasValue) {
                                sb.AppendIdent(depth + 1);
                                sb.Append("num = ");
                                sb.Append(this.num);
                                sb.Append('\n');
                            }
                            sb.AppendIdent(depth);
                            sb.Append('}');
                        } else {
                            sb.Append("<empty>");
                        }
                    }

                    /// <summary>
                    /// With denom = 3 and num unset, the result is a one-entry dictionary holding
                    /// denom → 3; with both unset, it is null.
                    /// </summary>
                    public Foundation.NSDictionary? ToNSDictionary() {
                        Foundation.NSMutableDictionary? nsDictionary = null;
                        if (this.denom.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("denom");
                            var nsValue = new Foundation.NSNumber(this.denom.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        if (this.num.HasValue) {
                            if (nsDictionary is null) {
                                nsDictionary = new Foundation.NSMutableDictionary();
                            }
                            var nsKey = new Foundation.NSString("num");
                            var nsValue = new Foundation.NSNumber(this.num.Value);
                            Utility.TryAdd<Foundation.NSObject, Foundation.NSObject>(nsDictionary, nsKey, nsValue);
                        }
                        return nsDictionary;
                    }
                }
            }
        }
    }
}
}
