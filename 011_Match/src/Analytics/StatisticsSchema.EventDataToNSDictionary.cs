/*
 * Builds a Foundation NSMutableDictionary from one analytics event record, with one entry per
 * field that holds a value, so that native code can consume the record. Fields are visited in a
 * fixed sequence. Each one that passes its own presence test makes sure the single local
 * dictionary exists and then adds its entry, so that local is the only state shared between steps.
 * A nullable value counts as present when it is non-null, a string when it is neither null nor
 * empty, and a nested record when its own ToNSDictionary returns a dictionary, which makes the
 * result a tree of dictionaries. Each key's value goes in as NSString text, as an NSNumber, or
 * boxed through NSObject.FromObject, and the form is fixed per key.
 */
#nullable enable

using Foundation;
using System;
using System.Text.Json;
using System.Text.Json.Serialization;


namespace Match.Analytics
{

    public partial class StatisticsSchema
    {
        public partial class Data
        {


            public partial class EventData
            {

                
                /// <summary>
                /// Converts this instance to a Foundation NSDictionary
                /// </summary>
                public NSDictionary? ToNSDictionary()
                {

                    // The dictionary is created lazily, on the first field that is actually
                    // written, so an instance with nothing set returns null rather than an empty
                    // dictionary; callers must handle a null result.
                    NSMutableDictionary? dict = null;

                    // Nullable numeric fields are written as text through ToString with no format
                    // or culture given, so the text follows the current culture; a fractional
                    // value can come out with a comma as the decimal separator on some devices.
                    if (br_timer != null)
                    {
                        // This null check is repeated in every branch because any field can be the
                        // first one set, and the order of the fields carries no meaning for which
                        // branch allocates.
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        // The key is the field name exactly as it is spelled here; renaming the
                        // key changes what the pipeline receives even when the property keeps its
                        // name.
                        dict.TryAdd(new NSString("br_timer"), new NSString(br_timer.Value.ToString()));
                    }

                    // String fields are skipped when null and also when empty, so an empty string
                    // can never be sent; a value that is only whitespace is still written.
                    if (!String.IsNullOrEmpty(br_start))
                    {
                        // Whichever branch runs first creates the dictionary, and every later
                        // branch reuses it. For example, with only br_start = "x" and day = 3 set,
                        // the br_start branch allocates, the day branch finds dict already
                        // non-null, and the result holds exactly the two keys "br_start" and
                        // "day".
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        // The string is wrapped exactly as given, with no trimming or
                        // reformatting, so a value such as " 10:00 " keeps its surrounding spaces
                        // in the output.
                        dict.TryAdd(new NSString("br_start"), new NSString(br_start));
                    }

                    // Only null is tested here, so any non-null value, including zero or false,
                    // produces a key. A reader can therefore tell a field that was not reported
                    // from one that was reported with a zero-like value.
                    if (hidden_objects != null)
                    {
                        // The allocation guard has to stay inside the branch and not be moved
                        // above the first check. Otherwise a record with nothing set would return
                        // an empty dictionary instead of null.
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        // .Value is read only after the null check above, so unwrapping cannot
                        // fail here. ToString is called on the unwrapped value with no format
                        // argument.
                        dict.TryAdd(new NSString("hidden_objects"), new NSString(hidden_objects.Value.ToString()));
                    }

                    // A type of "" is treated exactly like null and leaves no "type" key at all.
                    if (!String.IsNullOrEmpty(type))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        // The key is a string literal and is not derived from the property, so
                        // changing either one leaves the other untouched. Only the literal decides
                        // what the reader sees.
                        dict.TryAdd(new NSString("type"), new NSString(type));
                    }

                    // The day and days fields further down are checked and written separately and
                    // produce two different keys.
                    if (day != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        // With day = 7, the entry maps the key "day" to the NSString "7". The
                        // reader receives text and has to parse it before it can compare or add
                        // values.
                        dict.TryAdd(new NSString("day"), new NSString(day.Value.ToString()));
                    }

                    // A nested record is attached only when its own conversion returns a
                    // dictionary, so a nested record with nothing set leaves no key behind, not
                    // even an empty sub-dictionary.
                    if (notification != null)
                    {
                        // The nested conversion runs before this dictionary is created, so a
                        // nested record that yields nothing does not by itself cause an empty
                        // outer dictionary to be returned.
                        var data = notification.ToNSDictionary();
                        // A null result from the nested conversion is the only signal that the
                        // nested record has nothing to send. Which of its fields count as present
                        // is decided by that record's own conversion, not by this method.
                        if (data != null)
                        {
                            if (dict == null)
                                dict = new NSMutableDictionary();

                            // The returned dictionary is added as the value under "notification",
                            // so its keys appear one level down and are not merged into this
                            // level.
                            dict.TryAdd(new NSString("notification"), data);
                        }
                    }

                    // art, tech and science are independent string fields. Setting one has no
                    // effect on whether the others appear, and each is dropped on its own when
                    // empty.
                    if (!String.IsNullOrEmpty(art))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        // The content is copied through unchanged, so any casing or punctuation in
                        // art reaches the reader exactly as it was stored.
                        dict.TryAdd(new NSString("art"), new NSString(art));
                    }

                    // Like art, an empty tech string produces no key, so a reader cannot tell an
                    // empty value from an unset one.
                    if (!String.IsNullOrEmpty(tech))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("tech"), new NSString(tech));
                    }

                    // science and sci further down are separate fields with separate keys, and
                    // both can be present in the same result.
                    if (!String.IsNullOrEmpty(science))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("science"), new NSString(science));
                    }

                    // This flag is boxed through NSObject.FromObject and goes in as a native
                    // value, not as text, unlike most other fields in this method.
                    if (is_bomb != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("is_bomb"), NSObject.FromObject(is_bomb.Value));
                    }

                    // current_level = 0 passes the null check and yields "current_level" mapped to
                    // "0". Only a null value leaves the key out.
                    if (current_level != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("current_level"), new NSString(current_level.Value.ToString()));
                    }

                    // Every key and value object in this method is created anew on each call, so
                    // converting the same record twice builds two separate outer dictionaries.
                    if (daily_event != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        // The value is whatever ToString returns for daily_event's value type.
                        // Changing the property's type changes the text the reader gets, even
                        // though this line stays the same.
                        dict.TryAdd(new NSString("daily_event"), new NSString(daily_event.Value.ToString()));
                    }

                    // Keys are matched exactly, including case, so "raveID" is a different key
                    // from any lower-case spelling. The literal has to match what the reader looks
                    // up.
                    if (!String.IsNullOrEmpty(raveID))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("raveID"), new NSString(raveID));
                    }

                    // br_end is written whether or not br_start was. A record with only one of the
                    // pair set yields only that key, and the two values are never compared here.
                    if (!String.IsNullOrEmpty(br_end))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("br_end"), new NSString(br_end));
                    }

                    // The number is sent exactly as held, not scaled or rounded by this method.
                    // Its ToString text is what the "percent" key carries.
                    if (percent != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("percent"), new NSString(percent.Value.ToString()));
                    }

                    // An empty lang is dropped rather than sent as an empty string, so the reader
                    // sees no "lang" key in that case.
                    if (!String.IsNullOrEmpty(lang))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("lang"), new NSString(lang));
                    }

                    // Only null is excluded, so is_key = false still produces a key, and its text
                    // is "False".
                    if (is_key != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        // This flag goes through ToString, so it arrives as the text "True" or
                        // "False", not as a native boolean like is_bomb; keep each field's form as
                        // it is, because the two forms are not interchangeable for a reader that
                        // expects one of them.
                        dict.TryAdd(new NSString("is_key"), new NSString(is_key.Value.ToString()));
                    }

                    // tiles goes through the same null test and ToString path as the other
                    // nullable counters, so zero is kept and null is dropped.
                    if (tiles != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("tiles"), new NSString(tiles.Value.ToString()));
                    }

                    // The nested conversion runs each time this record is converted, so building
                    // this dictionary also rebuilds the whole iap subtree.
                    if (iap != null)
                    {
                        // data is scoped to this branch, so each nested branch declares its own
                        // local under the same name without any clash.
                        var data = iap.ToNSDictionary();
                        if (data != null)
                        {
                            if (dict == null)
                                dict = new NSMutableDictionary();

                            dict.TryAdd(new NSString("iap"), data);
                        }
                    }

                    // A value of 0 still appears as "reshuffles" mapped to "0"; only null omits
                    // the key.
                    if (reshuffles != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("reshuffles"), new NSString(reshuffles.Value.ToString()));
                    }

                    // city_max_level is written as text even though level, further down, is
                    // written as an NSNumber. A reader comparing the two has to convert one of
                    // them.
                    if (city_max_level != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("city_max_level"), new NSString(city_max_level.Value.ToString()));
                    }

                    // is_passport is read through .Value only after the null check, and false is
                    // still written because false is not null.
                    if (is_passport != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("is_passport"), new NSString(is_passport.Value.ToString()));
                    }

                    // gold_collected and gold further down are distinct keys. This method writes
                    // each one independently and does not relate them.
                    if (gold_collected != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("gold_collected"), new NSString(gold_collected.Value.ToString()));
                    }

                    // When bonus is set but its own conversion yields nothing, no "bonus" key is
                    // added, and this branch does not create the outer dictionary either.
                    if (bonus != null)
                    {
                        var data = bonus.ToNSDictionary();
                        if (data != null)
                        {
                            if (dict == null)
                                dict = new NSMutableDictionary();

                            dict.TryAdd(new NSString("bonus"), data);
                        }
                    }

                    // transaction here is a nested sub-dictionary, while transaction_id further
                    // down is a plain string. They are different keys and both can be present.
                    if (transaction != null)
                    {
                        var data = transaction.ToNSDictionary();
                        if (data != null)
                        {
                            if (dict == null)
                                dict = new NSMutableDictionary();

                            dict.TryAdd(new NSString("transaction"), data);
                        }
                    }

                    if (tb02_rave_int != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        // This value goes in as an NSNumber and stays numeric, while most counters
                        // here are sent as text; changing one of these to the other form changes
                        // the type a reader of the key sees.
                        dict.TryAdd(new NSString("tb02_rave_int"), new NSNumber(tb02_rave_int.Value));
                    }

                    // color_bomb_powerups and color_bomb_used further down are separate counters
                    // that produce separate keys, both as text.
                    if (color_bomb_powerups != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("color_bomb_powerups"), new NSString(color_bomb_powerups.Value.ToString()));
                    }

                    // Because of the boxing through NSObject.FromObject, the wrapper type is
                    // chosen at run time from the value's type and not from the key.
                    if (is_payer != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        // This flag is boxed as a native value; is_passport and is_key go in as
                        // text.
                        dict.TryAdd(new NSString("is_payer"), NSObject.FromObject(is_payer.Value));
                    }

                    // time_left is passed through as text that was already formatted. No parsing
                    // or checking of its content happens here.
                    if (!String.IsNullOrEmpty(time_left))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("time_left"), new NSString(time_left));
                    }

                    // extra_moves_powerups and extra_moves_used further down are independent;
                    // either one can appear without the other.
                    if (extra_moves_powerups != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("extra_moves_powerups"), new NSString(extra_moves_powerups.Value.ToString()));
                    }

                    // start_time and end_time are both strings copied as given, and this method
                    // never compares them or checks their order.
                    if (!String.IsNullOrEmpty(start_time))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("start_time"), new NSString(start_time));
                    }

                    // The *_powerups counters, from waterfall_powerups onward, each get their own
                    // key and follow the same null-then-text rule.
                    if (waterfall_powerups != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("waterfall_powerups"), new NSString(waterfall_powerups.Value.ToString()));
                    }

                    if (shovel_powerups != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("shovel_powerups"), new NSString(shovel_powerups.Value.ToString()));
                    }

                    // A souvenirs value of 0 yields "0"; only a null value leaves the key out.
                    if (souvenirs != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("souvenirs"), new NSString(souvenirs.Value.ToString()));
                    }

                    if (earthquake_powerups != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("earthquake_powerups"), new NSString(earthquake_powerups.Value.ToString()));
                    }

                    // max_coins, min_coins and cur_coins are written independently, and this
                    // method relates none of the three to the others.
                    if (max_coins != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("max_coins"), new NSString(max_coins.Value.ToString()));
                    }

                    // attempts is converted with ToString and no format, so the reader gets the
                    // value's default text form.
                    if (attempts != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("attempts"), new NSString(attempts.Value.ToString()));
                    }

                    // netcoins is attached only when its own conversion returns a dictionary, so a
                    // netcoins record with nothing set leaves no key.
                    if (netcoins != null)
                    {
                        var data = netcoins.ToNSDictionary();
                        if (data != null)
                        {
                            if (dict == null)
                                dict = new NSMutableDictionary();

                            dict.TryAdd(new NSString("netcoins"), data);
                        }
                    }

                    // tb01_rave_int is wrapped in NSNumber just like tb02_rave_int, so both keys
                    // reach the reader as numbers rather than text.
                    if (tb01_rave_int != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("tb01_rave_int"), new NSNumber(tb01_rave_int.Value));
                    }

                    // levels_played and levels_completed further down are separate counters, and
                    // each is written only when non-null.
                    if (levels_played != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("levels_played"), new NSString(levels_played.Value.ToString()));
                    }

                    // The property is called @event because event is a C# keyword; the key sent is
                    // the plain word "event".
                    if (@event != null)
                    {
                        // The nested call goes through @event, while the key written below is the
                        // literal "event". The two spellings are linked only by that literal.
                        var data = @event.ToNSDictionary();
                        if (data != null)
                        {
                            if (dict == null)
                                dict = new NSMutableDictionary();

                            dict.TryAdd(new NSString("event"), data);
                        }
                    }

                    // lives follows the standard counter path, and any non-null value, zero
                    // included, becomes text under "lives".
                    if (lives != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("lives"), new NSString(lives.Value.ToString()));
                    }

                    // lightning_boosters and lightning_used further down produce two keys; this
                    // method does not combine them.
                    if (lightning_boosters != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("lightning_boosters"), new NSString(lightning_boosters.Value.ToString()));
                    }

                    // reason is dropped when empty and otherwise copied as is, so an empty reason
                    // cannot be told apart from a missing one.
                    if (!String.IsNullOrEmpty(reason))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("reason"), new NSString(reason));
                    }

                    // voucher is a single value written as text, separate from reward_Vouchers
                    // near the end, which has its own key.
                    if (voucher != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("voucher"), new NSString(voucher.Value.ToString()));
                    }

                    // shovel_used and shovel_powerups above are independent keys, both written as
                    // text.
                    if (shovel_used != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("shovel_used"), new NSString(shovel_used.Value.ToString()));
                    }

                    // closeness adds a nested level only when its conversion returns a dictionary;
                    // otherwise the key is absent.
                    if (closeness != null)
                    {
                        var data = closeness.ToNSDictionary();
                        if (data != null)
                        {
                            if (dict == null)
                                dict = new NSMutableDictionary();

                            dict.TryAdd(new NSString("closeness"), data);
                        }
                    }

                    if (extra_lives_purchased != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        // Boxed through NSObject.FromObject, so the native type depends on the
                        // property's value type and is not converted to text.
                        dict.TryAdd(new NSString("extra_lives_purchased"), NSObject.FromObject(extra_lives_purchased.Value));
                    }

                    // server is written through ToString, so the text form depends on the
                    // property's value type, and no extra mapping is applied here.
                    if (server != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("server"), new NSString(server.Value.ToString()));
                    }

                    // gold is converted with no format argument, like the other counters sent as
                    // text.
                    if (gold != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("gold"), new NSString(gold.Value.ToString()));
                    }

                    if (wind_powerups != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("wind_powerups"), new NSString(wind_powerups.Value.ToString()));
                    }

                    // extra_moves_used is written independently of extra_moves_powerups. A reader
                    // gets both keys only when both are set.
                    if (extra_moves_used != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("extra_moves_used"), new NSString(extra_moves_used.Value.ToString()));
                    }

                    if (extra_time_powerups != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("extra_time_powerups"), new NSString(extra_time_powerups.Value.ToString()));
                    }

                    // range is a string field and is copied through unchanged; it is not split or
                    // interpreted here.
                    if (!String.IsNullOrEmpty(range))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("range"), new NSString(range));
                    }

                    // balances contributes a sub-dictionary. An empty balances record adds no key
                    // and does not by itself make the result non-null.
                    if (balances != null)
                    {
                        var data = balances.ToNSDictionary();
                        if (data != null)
                        {
                            if (dict == null)
                                dict = new NSMutableDictionary();

                            dict.TryAdd(new NSString("balances"), data);
                        }
                    }

                    // min_coins is written as text even when it is zero or negative; only null
                    // leaves it out.
                    if (min_coins != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("min_coins"), new NSString(min_coins.Value.ToString()));
                    }

                    // ab_test's nested dictionary is attached as is under "ab_test", so its own
                    // keys sit one level below the event fields.
                    if (ab_test != null)
                    {
                        var data = ab_test.ToNSDictionary();
                        if (data != null)
                        {
                            if (dict == null)
                                dict = new NSMutableDictionary();

                            dict.TryAdd(new NSString("ab_test"), data);
                        }
                    }

                    // memory_game adds a nested level only when its own conversion yields
                    // something.
                    if (memory_game != null)
                    {
                        var data = memory_game.ToNSDictionary();
                        if (data != null)
                        {
                            if (dict == null)
                                dict = new NSMutableDictionary();

                            dict.TryAdd(new NSString("memory_game"), data);
                        }
                    }

                    // spend is a nested record, while resources_spent further down is a text
                    // counter; the two keys are independent.
                    if (spend != null)
                    {
                        var data = spend.ToNSDictionary();
                        if (data != null)
                        {
                            if (dict == null)
                                dict = new NSMutableDictionary();

                            dict.TryAdd(new NSString("spend"), data);
                        }
                    }

                    // The key keeps the leading underscore exactly as it appears on the property.
                    if (_model != null)
                    {
                        // The nested call runs before the outer dictionary exists, so an empty
                        // _model record leaves the result null if nothing else is set.
                        var data = _model.ToNSDictionary();
                        if (data != null)
                        {
                            if (dict == null)
                                dict = new NSMutableDictionary();

                            dict.TryAdd(new NSString("_model"), data);
                        }
                    }

                    // freezer_powerups follows the common rule: null is skipped, and any other
                    // value becomes its ToString text.
                    if (freezer_powerups != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("freezer_powerups"), new NSString(freezer_powerups.Value.ToString()));
                    }

                    if (plasma_ball_boosters != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("plasma_ball_boosters"), new NSString(plasma_ball_boosters.Value.ToString()));
                    }

                    // collect adds a sub-dictionary only when its conversion returns one.
                    if (collect != null)
                    {
                        var data = collect.ToNSDictionary();
                        if (data != null)
                        {
                            if (dict == null)
                                dict = new NSMutableDictionary();

                            dict.TryAdd(new NSString("collect"), data);
                        }
                    }

                    // stripes_powerups and stripes_used further down are separate keys, each
                    // present only when non-null.
                    if (stripes_powerups != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("stripes_powerups"), new NSString(stripes_powerups.Value.ToString()));
                    }

                    // diff is written as text from its default ToString, and zero is kept.
                    if (diff != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("diff"), new NSString(diff.Value.ToString()));
                    }

                    // standard is another nested record; a null return from its conversion means
                    // no "standard" key.
                    if (standard != null)
                    {
                        var data = standard.ToNSDictionary();
                        if (data != null)
                        {
                            if (dict == null)
                                dict = new NSMutableDictionary();

                            dict.TryAdd(new NSString("standard"), data);
                        }
                    }

                    // sonic_wave_powerups and sonic_wave_used are written independently of each
                    // other.
                    if (sonic_wave_powerups != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("sonic_wave_powerups"), new NSString(sonic_wave_powerups.Value.ToString()));
                    }

                    // user is a nested sub-dictionary, while userid further down is a plain
                    // string; both keys can appear together.
                    if (user != null)
                    {
                        var data = user.ToNSDictionary();
                        if (data != null)
                        {
                            if (dict == null)
                                dict = new NSMutableDictionary();

                            dict.TryAdd(new NSString("user"), data);
                        }
                    }

                    // location contributes a nested level only when its own conversion produces a
                    // dictionary.
                    if (location != null)
                    {
                        var data = location.ToNSDictionary();
                        if (data != null)
                        {
                            if (dict == null)
                                dict = new NSMutableDictionary();

                            dict.TryAdd(new NSString("location"), data);
                        }
                    }

                    // Handled like the other nullable counters: written under the one-letter key
                    // "s" as text whenever it is non-null.
                    if (s != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("s"), new NSString(s.Value.ToString()));
                    }

                    if (new_payer_prob != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        // Sent as a native NSNumber, so no culture-dependent text formatting takes
                        // place for this value.
                        dict.TryAdd(new NSString("new_payer_prob"), new NSNumber(new_payer_prob.Value));
                    }

                    // br_multi is written as text, unlike the numeric NSNumber keys, and is
                    // independent of br_timer, br_start and br_end.
                    if (br_multi != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("br_multi"), new NSString(br_multi.Value.ToString()));
                    }

                    // cur_coins goes in as text, so a reader comparing it with min_coins and
                    // max_coins has to parse all three.
                    if (cur_coins != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("cur_coins"), new NSString(cur_coins.Value.ToString()));
                    }

                    if (level != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        // The level goes in as a number, whereas current_level and secondary_level
                        // go in as text; the two forms are deliberately kept apart per key.
                        dict.TryAdd(new NSString("level"), new NSNumber(level.Value));
                    }

                    // sku is copied as given and dropped when empty, so it never reaches the
                    // reader as an empty string.
                    if (!String.IsNullOrEmpty(sku))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("sku"), new NSString(sku));
                    }

                    // moves is a string field, so it is dropped when empty and copied verbatim;
                    // its text is not produced by ToString the way the counters are.
                    if (!String.IsNullOrEmpty(moves))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("moves"), new NSString(moves));
                    }

                    // frozen_time_powerups and frozen_time_used further down are separate keys,
                    // both sent as text.
                    if (frozen_time_powerups != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("frozen_time_powerups"), new NSString(frozen_time_powerups.Value.ToString()));
                    }

                    if (value != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        // Sent as a native number; the text formatting used by the neighbouring
                        // counters does not apply here.
                        dict.TryAdd(new NSString("value"), new NSNumber(value.Value));
                    }

                    // An empty error string produces no "error" key, so only a non-empty message
                    // reaches the reader.
                    if (!String.IsNullOrEmpty(error))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("error"), new NSString(error));
                    }

                    // board is attached as a sub-dictionary when its conversion returns one,
                    // following the same rule as every nested record.
                    if (board != null)
                    {
                        var data = board.ToNSDictionary();
                        if (data != null)
                        {
                            if (dict == null)
                                dict = new NSMutableDictionary();

                            dict.TryAdd(new NSString("board"), data);
                        }
                    }

                    // end_time is written whether or not start_time was set, and the two are never
                    // compared here.
                    if (!String.IsNullOrEmpty(end_time))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("end_time"), new NSString(end_time));
                    }

                    // levels_completed = 0 still produces "0"; the key is absent only when the
                    // value is null.
                    if (levels_completed != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("levels_completed"), new NSString(levels_completed.Value.ToString()));
                    }

                    // flags adds a nested level only when its own conversion yields a dictionary.
                    if (flags != null)
                    {
                        var data = flags.ToNSDictionary();
                        if (data != null)
                        {
                            if (dict == null)
                                dict = new NSMutableDictionary();

                            dict.TryAdd(new NSString("flags"), data);
                        }
                    }

                    // shop's nested dictionary, when present, goes under the key "shop" as the
                    // value itself.
                    if (shop != null)
                    {
                        var data = shop.ToNSDictionary();
                        if (data != null)
                        {
                            if (dict == null)
                                dict = new NSMutableDictionary();

                            dict.TryAdd(new NSString("shop"), data);
                        }
                    }

                    // score is held as a string and copied through unchanged, so the reader gets
                    // exactly the stored text, not a number produced here.
                    if (!String.IsNullOrEmpty(score))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("score"), new NSString(score));
                    }

                    // gems_resources goes through the standard null check and then the default
                    // ToString text.
                    if (gems_resources != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("gems_resources"), new NSString(gems_resources.Value.ToString()));
                    }

                    if (kites_boosters != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("kites_boosters"), new NSString(kites_boosters.Value.ToString()));
                    }

                    // userid is a string, so an empty value is dropped. It is unrelated to the
                    // nested user record above.
                    if (!String.IsNullOrEmpty(userid))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("userid"), new NSString(userid));
                    }

                    // amount is written as text with no format argument, so its form follows the
                    // value type's default ToString.
                    if (amount != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("amount"), new NSString(amount.Value.ToString()));
                    }

                    if (energy_tokens_boosters != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("energy_tokens_boosters"), new NSString(energy_tokens_boosters.Value.ToString()));
                    }

                    // cohort is copied as given and omitted when null or empty.
                    if (!String.IsNullOrEmpty(cohort))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("cohort"), new NSString(cohort));
                    }

                    // reward is its own string key. The reward_Energy, reward_Coins and similar
                    // fields near the end are separate keys and are not grouped under it.
                    if (!String.IsNullOrEmpty(reward))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("reward"), new NSString(reward));
                    }

                    // vNoAd is written as text whenever it is non-null.
                    if (vNoAd != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("vNoAd"), new NSString(vNoAd.Value.ToString()));
                    }

                    // target follows the standard counter path: null is skipped, and anything else
                    // becomes ToString text.
                    if (target != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("target"), new NSString(target.Value.ToString()));
                    }

                    // resources_spent is independent of the nested spend record above and goes in
                    // as text.
                    if (resources_spent != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("resources_spent"), new NSString(resources_spent.Value.ToString()));
                    }

                    if (time_spent_on_page != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        // Sent as a native number rather than as text.
                        dict.TryAdd(new NSString("time_spent_on_page"), new NSNumber(time_spent_on_page.Value));
                    }

                    if (ice_cubes_broken != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        // Sent as a native number rather than as text.
                        dict.TryAdd(new NSString("ice_cubes_broken"), new NSNumber(ice_cubes_broken.Value));
                    }

                    // coins_given is written as text, and a value of zero still produces the key.
                    if (coins_given != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("coins_given"), new NSString(coins_given.Value.ToString()));
                    }

                    if (greengems != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("greengems"), new NSString(greengems.Value.ToString()));
                    }

                    // gbr_pack and gbr_branch further down are separate fields: this one is a
                    // nullable written through ToString, and gbr_branch is a string copied as is.
                    if (gbr_pack != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("gbr_pack"), new NSString(gbr_pack.Value.ToString()));
                    }

                    // resource_name is dropped when empty; otherwise its text is sent unchanged.
                    if (!String.IsNullOrEmpty(resource_name))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("resource_name"), new NSString(resource_name));
                    }

                    // sci is a string field separate from science above, and each produces its own
                    // key.
                    if (!String.IsNullOrEmpty(sci))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("sci"), new NSString(sci));
                    }

                    // vReady is written as text whenever it is non-null, including false or zero
                    // values.
                    if (vReady != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("vReady"), new NSString(vReady.Value.ToString()));
                    }

                    // serverLevels and localLevels further down are separate keys, and this method
                    // does not compare them.
                    if (serverLevels != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("serverLevels"), new NSString(serverLevels.Value.ToString()));
                    }

                    if (vReward != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("vReward"), new NSString(vReward.Value.ToString()));
                    }

                    // everest_start and everest_end are independent strings, and either one can be
                    // present without the other.
                    if (!String.IsNullOrEmpty(everest_start))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("everest_start"), new NSString(everest_start));
                    }

                    if (!String.IsNullOrEmpty(everest_end))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("everest_end"), new NSString(everest_end));
                    }

                    // time is copied as given; this method does not parse it or relate it to
                    // start_time, end_time or time_left.
                    if (!String.IsNullOrEmpty(time))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("time"), new NSString(time));
                    }

                    // current_sub_level is written as text, alongside current_level and
                    // secondary_level, which are also text.
                    if (current_sub_level != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("current_sub_level"), new NSString(current_sub_level.Value.ToString()));
                    }

                    // gbr_branch is dropped when empty and otherwise sent verbatim.
                    if (!String.IsNullOrEmpty(gbr_branch))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("gbr_branch"), new NSString(gbr_branch));
                    }

                    // extra_time and extra_time_used are separate keys, and each is written only
                    // when non-null.
                    if (extra_time != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("extra_time"), new NSString(extra_time.Value.ToString()));
                    }

                    // everest_pack goes in as text and is independent of hard_e_pack further down.
                    if (everest_pack != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("everest_pack"), new NSString(everest_pack.Value.ToString()));
                    }

                    // lightning_used is written as text through ToString, so zero is kept and null
                    // is dropped.
                    if (lightning_used != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("lightning_used"), new NSString(lightning_used.Value.ToString()));
                    }

                    if (localLevels != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("localLevels"), new NSString(localLevels.Value.ToString()));
                    }

                    // match_arounds is a string field, so it is dropped when empty even though its
                    // neighbours are counters.
                    if (!String.IsNullOrEmpty(match_arounds))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("match_arounds"), new NSString(match_arounds));
                    }

                    if (goal_button_used != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        // This flag is boxed as a native value; the various *_used counters around
                        // it go in as text.
                        dict.TryAdd(new NSString("goal_button_used"), NSObject.FromObject(goal_button_used.Value));
                    }

                    // This field is a string, so it goes through the empty test: an empty value is
                    // dropped, while the text "0" is kept and sent as given.
                    if (!String.IsNullOrEmpty(trash_papers_destroyed))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("trash_papers_destroyed"), new NSString(trash_papers_destroyed));
                    }

                    // energy_tokens_used and energy_tokens_boosters above are separate keys.
                    if (energy_tokens_used != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("energy_tokens_used"), new NSString(energy_tokens_used.Value.ToString()));
                    }

                    // exploded_line_bombs and exploded_area_bombs are both strings, copied as
                    // given and dropped when empty.
                    if (!String.IsNullOrEmpty(exploded_line_bombs))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("exploded_line_bombs"), new NSString(exploded_line_bombs));
                    }

                    if (!String.IsNullOrEmpty(exploded_area_bombs))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("exploded_area_bombs"), new NSString(exploded_area_bombs));
                    }

                    if (extra_time_used != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("extra_time_used"), new NSString(extra_time_used.Value.ToString()));
                    }

                    // dayssincelastplayed is written as text; a value of 0 still produces the key.
                    if (dayssincelastplayed != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("dayssincelastplayed"), new NSString(dayssincelastplayed.Value.ToString()));
                    }

                    // screen is dropped when empty and otherwise copied as is.
                    if (!String.IsNullOrEmpty(screen))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("screen"), new NSString(screen));
                    }

                    // From here on the *_used counters each follow the same rule: null leaves the
                    // key out, and any other value becomes its ToString text.
                    if (earthquake_used != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("earthquake_used"), new NSString(earthquake_used.Value.ToString()));
                    }

                    if (kites_used != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("kites_used"), new NSString(kites_used.Value.ToString()));
                    }

                    if (shuffle_used != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("shuffle_used"), new NSString(shuffle_used.Value.ToString()));
                    }

                    // with is a string field and keeps the C# keyword-free spelling as its key.
                    if (!String.IsNullOrEmpty(with))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("with"), new NSString(with));
                    }

                    if (wind_used != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("wind_used"), new NSString(wind_used.Value.ToString()));
                    }

                    // secondary_level is sent as text, unlike level, which is sent as an NSNumber.
                    if (secondary_level != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("secondary_level"), new NSString(secondary_level.Value.ToString()));
                    }

                    // This key and extra_time_used are separate fields and produce separate keys;
                    // neither one is merged into the other.
                    if (extr_time_used != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("extr_time_used"), new NSString(extr_time_used.Value.ToString()));
                    }

                    // color_bomb_used is independent of color_bomb_powerups above, and each key
                    // appears only when its own field is set.
                    if (color_bomb_used != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("color_bomb_used"), new NSString(color_bomb_used.Value.ToString()));
                    }

                    if (hard_everest != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        // This flag is boxed as a native value, while the hard_e_* fields that
                        // follow go in as text.
                        dict.TryAdd(new NSString("hard_everest"), NSObject.FromObject(hard_everest.Value));
                    }

                    // provider is copied as given and omitted when empty.
                    if (!String.IsNullOrEmpty(provider))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("provider"), new NSString(provider));
                    }

                    // full_deeplink is sent exactly as stored, with no parsing or encoding here.
                    if (!String.IsNullOrEmpty(full_deeplink))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("full_deeplink"), new NSString(full_deeplink));
                    }

                    // waterfall_used and waterfall_powerups are separate keys, both sent as text.
                    if (waterfall_used != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("waterfall_used"), new NSString(waterfall_used.Value.ToString()));
                    }

                    if (sunshine_used != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("sunshine_used"), new NSString(sunshine_used.Value.ToString()));
                    }

                    if (plasma_ball_used != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("plasma_ball_used"), new NSString(plasma_ball_used.Value.ToString()));
                    }

                    if (sonic_wave_used != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("sonic_wave_used"), new NSString(sonic_wave_used.Value.ToString()));
                    }

                    if (stripes_used != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("stripes_used"), new NSString(stripes_used.Value.ToString()));
                    }

                    // oasis_used follows the common text path, so zero is kept and null is
                    // skipped.
                    if (oasis_used != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("oasis_used"), new NSString(oasis_used.Value.ToString()));
                    }

                    if (cloud_used != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("cloud_used"), new NSString(cloud_used.Value.ToString()));
                    }

                    if (bomb_freeze_used != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("bomb_freeze_used"), new NSString(bomb_freeze_used.Value.ToString()));
                    }

                    // frozen_time_used is written independently of frozen_time_powerups.
                    if (frozen_time_used != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("frozen_time_used"), new NSString(frozen_time_used.Value.ToString()));
                    }

                    // Here the end field is written before the start field; since dictionary keys
                    // carry no order, this does not affect the result.
                    if (!String.IsNullOrEmpty(hard_e_end))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("hard_e_end"), new NSString(hard_e_end));
                    }

                    if (!String.IsNullOrEmpty(hard_e_start))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("hard_e_start"), new NSString(hard_e_start));
                    }

                    // hard_e_pack is a nullable written as text, unlike hard_e_start and
                    // hard_e_end, which are strings copied as given.
                    if (hard_e_pack != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("hard_e_pack"), new NSString(hard_e_pack.Value.ToString()));
                    }

                    // message is dropped when empty and otherwise sent unchanged.
                    if (!String.IsNullOrEmpty(message))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("message"), new NSString(message));
                    }

                    // transaction_id is a plain string and is unrelated to the nested transaction
                    // record above; both keys can appear.
                    if (!String.IsNullOrEmpty(transaction_id))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("transaction_id"), new NSString(transaction_id));
                    }

                    if (!String.IsNullOrEmpty(purchaseId))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("purchaseId"), new NSString(purchaseId));
                    }

                    // days is a separate key from day above, and each is written only when
                    // non-null.
                    if (days != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("days"), new NSString(days.Value.ToString()));
                    }

                    // old_id and new_id are written independently, so a result can carry one
                    // without the other.
                    if (!String.IsNullOrEmpty(old_id))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("old_id"), new NSString(old_id));
                    }

                    if (!String.IsNullOrEmpty(new_id))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("new_id"), new NSString(new_id));
                    }

                    // vPercent is written as text, in the same way as percent above, and the two
                    // keys are independent.
                    if (vPercent != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("vPercent"), new NSString(vPercent.Value.ToString()));
                    }

                    // unlock_duration goes in as its default ToString text, with no unit
                    // conversion here.
                    if (unlock_duration != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("unlock_duration"), new NSString(unlock_duration.Value.ToString()));
                    }

                    // world is written whenever non-null; zero still produces "0".
                    if (world != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("world"), new NSString(world.Value.ToString()));
                    }

                    // total_seen follows the standard counter path and is sent as text.
                    if (total_seen != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("total_seen"), new NSString(total_seen.Value.ToString()));
                    }

                    if (extra_hives_purchased != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        // Boxed as a native value, in the same way as extra_lives_purchased.
                        dict.TryAdd(new NSString("extra_hives_purchased"), NSObject.FromObject(extra_hives_purchased.Value));
                    }

                    // vCoins is written as text, like the other v-prefixed counters.
                    if (vCoins != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("vCoins"), new NSString(vCoins.Value.ToString()));
                    }

                    // complete is checked only for null, so false or zero is still written as
                    // text.
                    if (complete != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("complete"), new NSString(complete.Value.ToString()));
                    }

                    // tier1, tier2 and tier3 are three independent keys, and any subset of them
                    // can appear.
                    if (tier1 != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("tier1"), new NSString(tier1.Value.ToString()));
                    }

                    if (tier2 != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("tier2"), new NSString(tier2.Value.ToString()));
                    }

                    if (tier3 != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("tier3"), new NSString(tier3.Value.ToString()));
                    }

                    // Each reward_* field is its own top-level key, written as text when non-null;
                    // none of them is nested under reward.
                    if (reward_Energy != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("reward_Energy"), new NSString(reward_Energy.Value.ToString()));
                    }

                    if (reward_InfiniteLives != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("reward_InfiniteLives"), new NSString(reward_InfiniteLives.Value.ToString()));
                    }

                    // unlocked is written as text whenever it is non-null.
                    if (unlocked != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("unlocked"), new NSString(unlocked.Value.ToString()));
                    }

                    // reward_Coins keeps its mixed-case spelling as the key, which is matched
                    // exactly.
                    if (reward_Coins != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("reward_Coins"), new NSString(reward_Coins.Value.ToString()));
                    }

                    if (reward_Vouchers != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("reward_Vouchers"), new NSString(reward_Vouchers.Value.ToString()));
                    }

                    if (reward_Sunshine != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("reward_Sunshine"), new NSString(reward_Sunshine.Value.ToString()));
                    }

                    if (reward_Kites != null)
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("reward_Kites"), new NSString(reward_Kites.Value.ToString()));
                    }

                    // lightnings is a string field, separate from lightning_used and
                    // lightning_boosters above, and is dropped when empty.
                    if (!String.IsNullOrEmpty(lightnings))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("lightnings"), new NSString(lightnings));
                    }

                    // color_blockers is copied through as text and omitted when empty.
                    if (!String.IsNullOrEmpty(color_blockers))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("color_blockers"), new NSString(color_blockers));
                    }

                    // desert is a string field, dropped when null or empty and otherwise copied as
                    // is.
                    if (!String.IsNullOrEmpty(desert))
                    {
                        if (dict == null)
                            dict = new NSMutableDictionary();

                        dict.TryAdd(new NSString("desert"), new NSString(desert));
                    }

                    // Nested records produce sub-dictionaries, so the result can be several levels
                    // deep; every level follows the same rule that an empty level is left out.
                    if (tournament_registration != null)
                    {
                        // If tournament_registration yields nothing, this branch adds no key and
                        // creates no dictionary.
                        var data = tournament_registration.ToNSDictionary();
                        if (data != null)
                        {
                            if (dict == null)
                                dict = new NSMutableDictionary();

                            dict.TryAdd(new NSString("tournament_registration"), data);
                        }
                    }

                    // gifting is the last field visited. If every earlier field was absent, this
                    // branch alone decides whether the method returns a dictionary or null.
                    if (gifting != null)
                    {
                        // A non-null gifting record whose conversion returns null leaves the outer
                        // result unchanged, so the method can still return null even though
                        // gifting itself is set.
                        var data = gifting.ToNSDictionary();
                        if (data != null)
                        {
                            if (dict == null)
                                dict = new NSMutableDictionary();

                            dict.TryAdd(new NSString("gifting"), data);
                        }
                    }

                    // Null here means no field was written: every nullable was null, every string
                    // was null or empty, and every nested record produced no dictionary of its
                    // own.
                    return dict;
                }
            }
        }
    }
}
