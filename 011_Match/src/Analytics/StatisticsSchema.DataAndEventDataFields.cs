/*
 * Gives the analytics Data record three ways to work with its top-level fields: a test for whether
 * any field holds a value, an indented text rendering written into a caller's StringBuilder, and a
 * conversion to a Foundation NSDictionary keyed by field name. All three walk the same fields in
 * the same fixed order. String fields count only when non-null and non-empty. The nested
 * eventData, geoIp and deviceInfo objects are handed to their own ToString and ToNSDictionary, so
 * output recurses down the tree. HasValue gates the text rendering, while the dictionary
 * conversion decides emptiness itself by creating its dictionary lazily.
 */
using System.Text;
using System.Collections.Generic;
using System;
using Foundation;
using UIKit;
namespace Match.Analytics;
public partial class StatisticsSchema
{
    public partial class Data
    {
        /// <summary>
        /// Reports whether at least one top-level field would be rendered. A string set to ""
        /// counts as absent, which is the same test ToString and ToNSDictionary apply before
        /// writing it. The three nested objects count as soon as they are non-null, without
        /// checking whether they hold anything themselves. So a Data whose only member is an empty
        /// eventData still returns true.
        /// </summary>
        public bool HasValue()
        {
            // The || chain stops at the first field that is set. Keep this list in step with the
            // fields in ToString. A field left out here would vanish from the text whenever it is
            // the only one set, because ToString would then print <empty> instead.
            return !string.IsNullOrEmpty(eventName)
                || !string.IsNullOrEmpty(processorType)
                || !string.IsNullOrEmpty(deviceModel)
                || eventData != null
                || !string.IsNullOrEmpty(osInfo)
                || geoIp != null
                || !string.IsNullOrEmpty(deviceIdiom)
                || !string.IsNullOrEmpty(screenResolution)
                || !string.IsNullOrEmpty(bundleId)
                || !string.IsNullOrEmpty(osVersion)
                || !string.IsNullOrEmpty(appStore)
                || !string.IsNullOrEmpty(deviceBrand)
                || !string.IsNullOrEmpty(appStoreId)
                || !string.IsNullOrEmpty(deviceCarrier)
                || !string.IsNullOrEmpty(mtsAppName)
                || deviceInfo != null
                ;
        }
        /// <summary>
        /// Appends a brace-delimited block that lists each set field as "name = value" on its own
        /// line; depth is the nesting level of the block being written. The opening brace follows
        /// directly whatever the caller already wrote, and the closing brace ends the output with
        /// no trailing newline. Example: at depth 0 with only eventName = "start", the output is
        /// "{", a newline, AppendIdent(1) followed by "eventName = start" and a newline, then
        /// AppendIdent(0) and "}".
        /// </summary>
        public void ToString(StringBuilder sb, int depth = 0)
        {
            // Only sb is written to; the record's fields are read but never changed, so the method
            // can be called repeatedly with the same result.
            if(HasValue())
            {
                // No indent is written before the brace, because it continues a line the caller
                // has already started, such as "eventData = " in a parent block.
                sb.Append("{\n");
                {
                    // Each string field follows one pattern: indent one level deeper than the
                    // braces, write the name and the raw value, then end the line. Values are
                    // appended as they are, without quoting or escaping, so a value that contains
                    // a newline spans several lines of output.
                    if(!string.IsNullOrEmpty(eventName))
                    {
                        sb.AppendIdent(depth + 1);
                        sb.Append("eventName = ");
                        sb.Append(eventName);
                        sb.Append('\n');
                    }
                    if(!string.IsNullOrEmpty(processorType))
                    {
                        sb.AppendIdent(depth + 1);
                        sb.Append("processorType = ");
                        sb.Append(processorType);
                        sb.Append('\n');
                    }
                    if(!string.IsNullOrEmpty(deviceModel))
                    {
                        sb.AppendIdent(depth + 1);
                        sb.Append("deviceModel = ");
                        sb.Append(deviceModel);
                        sb.Append('\n');
                    }
                    // Object fields are tested only for null, matching HasValue. Whether the
                    // nested object has anything to show is left to its own ToString.
                    if(eventData != null)
                    {
                        sb.AppendIdent(depth + 1);
                        sb.Append("eventData = ");
                        // The nested call receives depth + 1, the same level this field's line is
                        // indented at, so the nesting level rises by one for each object down the
                        // tree.
                        eventData.ToString(sb, depth + 1);
                        // Ends the field's line after the nested output, in the same way that this
                        // method finishes on '}' and leaves the line break to its caller.
                        sb.Append('\n');
                    }
                    if(!string.IsNullOrEmpty(osInfo))
                    {
                        sb.AppendIdent(depth + 1);
                        sb.Append("osInfo = ");
                        sb.Append(osInfo);
                        sb.Append('\n');
                    }
                    // geoIp sits between osInfo and deviceIdiom here and in ToNSDictionary;
                    // keeping the order identical makes the text and dictionary outputs easy to
                    // compare field by field.
                    if(geoIp != null)
                    {
                        sb.AppendIdent(depth + 1);
                        sb.Append("geoIp = ");
                        geoIp.ToString(sb, depth + 1);
                        sb.Append('\n');
                    }
                    if(!string.IsNullOrEmpty(deviceIdiom))
                    {
                        sb.AppendIdent(depth + 1);
                        sb.Append("deviceIdiom = ");
                        sb.Append(deviceIdiom);
                        sb.Append('\n');
                    }
                    if(!string.IsNullOrEmpty(screenResolution))
                    {
                        sb.AppendIdent(depth + 1);
                        sb.Append("screenResolution = ");
                        sb.Append(screenResolution);
                        sb.Append('\n');
                    }
                    if(!string.IsNullOrEmpty(bundleId))
                    {
                        sb.AppendIdent(depth + 1);
                        sb.Append("bundleId = ");
                        sb.Append(bundleId);
                        sb.Append('\n');
                    }
                    if(!string.IsNullOrEmpty(osVersion))
                    {
                        sb.AppendIdent(depth + 1);
                        sb.Append("osVersion = ");
                        sb.Append(osVersion);
                        sb.Append('\n');
                    }
                    if(!string.IsNullOrEmpty(appStore))
                    {
                        sb.AppendIdent(depth + 1);
                        sb.Append("appStore = ");
                        sb.Append(appStore);
                        sb.Append('\n');
                    }
                    if(!string.IsNullOrEmpty(deviceBrand))
                    {
                        sb.AppendIdent(depth + 1);
                        sb.Append("deviceBrand = ");
                        sb.Append(deviceBrand);
                        sb.Append('\n');
                    }
                    if(!string.IsNullOrEmpty(appStoreId))
                    {
                        sb.AppendIdent(depth + 1);
                        sb.Append("appStoreId = ");
                        sb.Append(appStoreId);
                        sb.Append('\n');
                    }
                    if(!string.IsNullOrEmpty(deviceCarrier))
                    {
                        sb.AppendIdent(depth + 1);
                        sb.Append("deviceCarrier = ");
                        sb.Append(deviceCarrier);
                        sb.Append('\n');
                    }
                    if(!string.IsNullOrEmpty(mtsAppName))
                    {
                        sb.AppendIdent(depth + 1);
                        sb.Append("mtsAppName = ");
                        sb.Append(mtsAppName);
                        sb.Append('\n');
                    }
                    // deviceInfo is the last field written, so its nested block and the newline
                    // after it sit directly above this block's closing brace.
                    if(deviceInfo != null)
                    {
                        sb.AppendIdent(depth + 1);
                        sb.Append("deviceInfo = ");
                        deviceInfo.ToString(sb, depth + 1);
                        sb.Append('\n');
                    }
                }
                // The closing brace is indented at depth, not depth + 1, so it lines up with the
                // start of the line that opened the block. For a nested object, that is the
                // parent's "name = {" line.
                sb.AppendIdent(depth);
                // No newline is written after the brace, because the caller decides what follows.
                // This is why every nested call above is followed by an explicit '\n'.
                sb.Append('}');
            }
            else
            {
                // An empty record writes no braces and no newline. At top level the whole output
                // is <empty>; as a nested field it reads "name = <empty>" on one line.
                sb.Append("<empty>");
            }
        }
        /// <summary>
        /// Converts the set fields into an NSDictionary. Keys are NSStrings of the field names;
        /// values are NSStrings or the nested objects' own dictionaries. When nothing qualifies,
        /// the method returns null rather than an empty dictionary, so callers must check for null.
        /// Unlike HasValue, a nested object counts only when its own conversion returns non-null.
        /// If eventData's ToNSDictionary returns null and no other field is set, HasValue is true
        /// but this method returns null.
        /// </summary>
        public NSDictionary ToNSDictionary()
        {
            // The dictionary is created by whichever field qualifies first. If it stays null
            // through every check, the method returns null for an empty record.
            NSMutableDictionary dict = null;
            // Uses the same emptiness rule as HasValue and ToString: both null and "" are skipped,
            // so an empty string never reaches the dictionary as an empty NSString.
            if(!string.IsNullOrEmpty(eventName))
            {
                if(dict == null)
                    dict = new NSMutableDictionary();
                // New NSString key and value objects are built from the .NET strings on every
                // call. Each key is the same field name that ToString prints, and each key literal
                // in this method is different, so no two fields compete for one key in a single
                // call.
                var key = new NSString("eventName");
                var value = new NSString(eventName);
                // Every insertion goes through Utility.TryAdd with both type arguments set to
                // NSObject, so string values and nested dictionaries use one call shape.
                Utility.TryAdd<NSObject, NSObject>(dict, key, value);
            }
            if(!string.IsNullOrEmpty(processorType))
            {
                if(dict == null)
                    dict = new NSMutableDictionary();
                var key = new NSString("processorType");
                var value = new NSString(processorType);
                Utility.TryAdd<NSObject, NSObject>(dict, key, value);
            }
            if(!string.IsNullOrEmpty(deviceModel))
            {
                if(dict == null)
                    dict = new NSMutableDictionary();
                var key = new NSString("deviceModel");
                var value = new NSString(deviceModel);
                Utility.TryAdd<NSObject, NSObject>(dict, key, value);
            }
            // The nested object is converted before dict is touched. A nested object whose
            // conversion yields null therefore adds no key and does not create an empty
            // dictionary.
            if(eventData != null)
            {
                var obj = eventData.ToNSDictionary();
                // Skipping a null result keeps the key out of the dictionary entirely, instead of
                // storing a null value under it.
                if(obj != null)
                {
                    if(dict == null)
                        dict = new NSMutableDictionary();
                    var key = new NSString("eventData");
                    Utility.TryAdd<NSObject, NSObject>(dict, key, obj);
                }
            }
            if(!string.IsNullOrEmpty(osInfo))
            {
                if(dict == null)
                    dict = new NSMutableDictionary();
                var key = new NSString("osInfo");
                var value = new NSString(osInfo);
                Utility.TryAdd<NSObject, NSObject>(dict, key, value);
            }
            // geoIp uses the same convert-then-add pattern as eventData and deviceInfo: the
            // "geoIp" key appears only if the nested dictionary is non-null.
            if(geoIp != null)
            {
                var obj = geoIp.ToNSDictionary();
                if(obj != null)
                {
                    if(dict == null)
                        dict = new NSMutableDictionary();
                    var key = new NSString("geoIp");
                    Utility.TryAdd<NSObject, NSObject>(dict, key, obj);
                }
            }
            if(!string.IsNullOrEmpty(deviceIdiom))
            {
                if(dict == null)
                    dict = new NSMutableDictionary();
                var key = new NSString("deviceIdiom");
                var value = new NSString(deviceIdiom);
                Utility.TryAdd<NSObject, NSObject>(dict, key, value);
            }
            if(!string.IsNullOrEmpty(screenResolution))
            {
                if(dict == null)
                    dict = new NSMutableDictionary();
                var key = new NSString("screenResolution");
                var value = new NSString(screenResolution);
                Utility.TryAdd<NSObject, NSObject>(dict, key, value);
            }
            if(!string.IsNullOrEmpty(bundleId))
            {
                if(dict == null)
                    dict = new NSMutableDictionary();
                var key = new NSString("bundleId");
                var value = new NSString(bundleId);
                Utility.TryAdd<NSObject, NSObject>(dict, key, value);
            }
            if(!string.IsNullOrEmpty(osVersion))
            {
                if(dict == null)
                    dict = new NSMutableDictionary();
                var key = new NSString("osVersion");
                var value = new NSString(osVersion);
                Utility.TryAdd<NSObject, NSObject>(dict, key, value);
            }
            if(!string.IsNullOrEmpty(appStore))
            {
                if(dict == null)
                    dict = new NSMutableDictionary();
                var key = new NSString("appStore");
                var value = new NSString(appStore);
                Utility.TryAdd<NSObject, NSObject>(dict, key, value);
            }
            if(!string.IsNullOrEmpty(deviceBrand))
            {
                if(dict == null)
                    dict = new NSMutableDictionary();
                var key = new NSString("deviceBrand");
                var value = new NSString(deviceBrand);
                Utility.TryAdd<NSObject, NSObject>(dict, key, value);
            }
            if(!string.IsNullOrEmpty(appStoreId))
            {
                if(dict == null)
                    dict = new NSMutableDictionary();
                var key = new NSString("appStoreId");
                var value = new NSString(appStoreId);
                Utility.TryAdd<NSObject, NSObject>(dict, key, value);
            }
            if(!string.IsNullOrEmpty(deviceCarrier))
            {
                if(dict == null)
                    dict = new NSMutableDictionary();
                var key = new NSString("deviceCarrier");
                var value = new NSString(deviceCarrier);
                Utility.TryAdd<NSObject, NSObject>(dict, key, value);
            }
            if(!string.IsNullOrEmpty(mtsAppName))
            {
                if(dict == null)
                    dict = new NSMutableDictionary();
                var key = new NSString("mtsAppName");
                var value = new NSString(mtsAppName);
                Utility.TryAdd<NSObject, NSObject>(dict, key, value);
            }
            // deviceInfo is the last candidate. If it and every earlier check came up empty, dict
            // is still null when the method returns.
            if(deviceInfo != null)
            {
                var obj = deviceInfo.ToNSDictionary();
                if(obj != null)
                {
                    if(dict == null)
                        dict = new NSMutableDictionary();
                    var key = new NSString("deviceInfo");
                    Utility.TryAdd<NSObject, NSObject>(dict, key, obj);
                }
            }
            // The result may be null. When it is not null, it is the NSMutableDictionary itself
            // typed as NSDictionary, so a caller who casts it back can still modify it.
            return dict;
        }
        public partial class EventData
        {
            /// <summary>
            /// Every field is optional. Numeric and bool fields are nullable so that null, not 0 or
            /// false, marks a field as unset; HasValue below treats any non-null value, including 0
            /// and false, as present.
            /// </summary>
            public int? br_timer;
            public string br_start;
            public int? hidden_objects;
            public string type;
            public int? day;
            /// <summary>
            /// Fields typed with a class, such as notification, iap, bonus and transaction, hold
            /// nested objects. HasValue counts them by a non-null reference only and does not look
            /// inside.
            /// </summary>
            public Notification notification;
            public string art;
            public string tech;
            public string science;
            /// <summary>
            /// A bool? field has three states. false is a set value and makes HasValue true; only
            /// null leaves the field absent.
            /// </summary>
            public bool? is_bomb;
            public int? current_level;
            public int? daily_event;
            public string raveID;
            public string br_end;
            public int? percent;
            public string lang;
            public int? is_key;
            public int? tiles;
            public Iap iap;
            public int? reshuffles;
            public int? city_max_level;
            public int? is_passport;
            public int? gold_collected;
            public Bonus bonus;
            public Transaction transaction;
            /// <summary>
            /// float? fields follow the same rule: 0 counts as present and null as absent.
            /// </summary>
            public float? tb02_rave_int;
            public int? color_bomb_powerups;
            public bool? is_payer;
            public string time_left;
            public int? extra_moves_powerups;
            public string start_time;
            public int? waterfall_powerups;
            public int? shovel_powerups;
            public int? souvenirs;
            public int? earthquake_powerups;
            public int? max_coins;
            public int? attempts;
            public Netcoins netcoins;
            public float? tb01_rave_int;
            public int? levels_played;
            public Event @event;
            public int? lives;
            public int? lightning_boosters;
            public string reason;
            public int? voucher;
            public int? shovel_used;
            public Closeness closeness;
            public bool? extra_lives_purchased;
            public int? server;
            public int? gold;
            public int? wind_powerups;
            public int? extra_moves_used;
            public int? extra_time_powerups;
            public string range;
            public Balances balances;
            public int? min_coins;
            public AbTestDictionary ab_test;
            public Memory_game memory_game;
            public Spend spend;
            public _model_ _model;
            public int? freezer_powerups;
            public int? plasma_ball_boosters;
            public Collect collect;
            public int? stripes_powerups;
            public int? diff;
            public Standard standard;
            public int? sonic_wave_powerups;
            public User user;
            public Location location;
            public int? s;
            public float? new_payer_prob;
            public int? br_multi;
            public int? cur_coins;
            public float? level;
            public string sku;
            /// <summary>
            /// Unlike the int? counters around it, moves is a string, so HasValue applies the
            /// string rule to it and treats "" as absent.
            /// </summary>
            public string moves;
            public int? frozen_time_powerups;
            public float? value;
            public string error;
            public Board board;
            public string end_time;
            public int? levels_completed;
            public Flags flags;
            public Shop shop;
            public string score;
            public int? gems_resources;
            public int? kites_boosters;
            public string userid;
            public int? amount;
            public int? energy_tokens_boosters;
            public string cohort;
            public string reward;
            public int? vNoAd;
            public int? target;
            public int? resources_spent;
            public float? time_spent_on_page;
            public float? ice_cubes_broken;
            public int? coins_given;
            public int? greengems;
            public int? gbr_pack;
            public string resource_name;
            public string sci;
            public int? vReady;
            public int? serverLevels;
            public int? vReward;
            public string everest_start;
            public string everest_end;
            public string time;
            public int? current_sub_level;
            public string gbr_branch;
            public int? extra_time;
            public int? everest_pack;
            public int? lightning_used;
            public int? localLevels;
            public string match_arounds;
            public bool? goal_button_used;
            public string trash_papers_destroyed;
            public int? energy_tokens_used;
            public string exploded_line_bombs;
            public string exploded_area_bombs;
            public int? extra_time_used;
            public int? dayssincelastplayed;
            public string screen;
            public int? earthquake_used;
            public int? kites_used;
            public int? shuffle_used;
            /// <summary>
            /// with is only a contextual keyword in C#, so it is a valid field name without an @
            /// prefix.
            /// </summary>
            public string with;
            public int? wind_used;
            public int? secondary_level;
            public int? extr_time_used;
            public int? color_bomb_used;
            public bool? hard_everest;
            public string provider;
            public string full_deeplink;
            public int? waterfall_used;
            public int? sunshine_used;
            public int? plasma_ball_used;
            public int? sonic_wave_used;
            public int? stripes_used;
            public int? oasis_used;
            public int? cloud_used;
            public int? bomb_freeze_used;
            public int? frozen_time_used;
            public string hard_e_end;
            public string hard_e_start;
            public int? hard_e_pack;
            public string message;
            public string transaction_id;
            public string purchaseId;
            public int? days;
            public string old_id;
            public string new_id;
            public int? vPercent;
            public int? unlock_duration;
            public int? world;
            public int? total_seen;
            public bool? extra_hives_purchased;
            public int? vCoins;
            public int? complete;
            public int? tier1;
            public int? tier2;
            public int? tier3;
            public int? reward_Energy;
            public int? reward_InfiniteLives;
            public int? unlocked;
            public int? reward_Coins;
            public int? reward_Vouchers;
            public int? reward_Sunshine;
            public int? reward_Kites;
            public string lightnings;
            public string color_blockers;
            public string desert;
            public Tournament_registration tournament_registration;
            public Gifting gifting;
            /// <summary>
            /// Returns true when at least one payload field is set. A string must be non-empty,
            /// while an int?, bool?, float? or nested-object field needs only to be non-null.
            /// Example: an EventData with day = 0 and nothing else returns true, but one with only
            /// type = "" returns false.
            /// </summary>
            public bool HasValue()
            {
                // The chain follows the order of the field declarations above and stops at the
                // first field that is set. A field added to the class but left out of this chain
                // goes unnoticed by this test whenever it is the only one set.
                return (
                    br_timer != null
                    || !string.IsNullOrEmpty(br_start)
                    || hidden_objects != null
                    || !string.IsNullOrEmpty(type)
                    || day != null
                    || notification != null
                    || !string.IsNullOrEmpty(art)
                    || !string.IsNullOrEmpty(tech)
                    || !string.IsNullOrEmpty(science)
                    || is_bomb != null
                    || current_level != null
                    || daily_event != null
                    || !string.IsNullOrEmpty(raveID)
                    || !string.IsNullOrEmpty(br_end)
                    || percent != null
                    || !string.IsNullOrEmpty(lang)
                    || is_key != null
                    || tiles != null
                    || iap != null
                    || reshuffles != null
                    || city_max_level != null
                    || is_passport != null
                    || gold_collected != null
                    || bonus != null
                    || transaction != null
                    || tb02_rave_int != null
                    || color_bomb_powerups != null
                    || is_payer != null
                    || !string.IsNullOrEmpty(time_left)
                    || extra_moves_powerups != null
                    || !string.IsNullOrEmpty(start_time)
                    || waterfall_powerups != null
                    || shovel_powerups != null
                    || souvenirs != null
                    || earthquake_powerups != null
                    || max_coins != null
                    || attempts != null
                    || netcoins != null
                    || tb01_rave_int != null
                    || levels_played != null
                    || @event != null
                    || lives != null
                    || lightning_boosters != null
                    || !string.IsNullOrEmpty(reason)
                    || voucher != null
                    || shovel_used != null
                    || closeness != null
                    || extra_lives_purchased != null
                    || server != null
                    || gold != null
                    || wind_powerups != null
                    || extra_moves_used != null
                    || extra_time_powerups != null
                    || !string.IsNullOrEmpty(range)
                    || balances != null
                    || min_coins != null
                    || ab_test != null
                    || memory_game != null
                    || spend != null
                    || _model != null
                    || freezer_powerups != null
                    || plasma_ball_boosters != null
                    || collect != null
                    || stripes_powerups != null
                    || diff != null
                    || standard != null
                    || sonic_wave_powerups != null
                    || user != null
                    || location != null
                    || s != null
                    || new_payer_prob != null
                    || br_multi != null
                    || cur_coins != null
                    || level != null
                    || !string.IsNullOrEmpty(sku)
                    || !string.IsNullOrEmpty(moves)
                    || frozen_time_powerups != null
                    || value != null
                    || !string.IsNullOrEmpty(error)
                    || board != null
                    || !string.IsNullOrEmpty(end_time)
                    || levels_completed != null
                    || flags != null
                    || shop != null
                    || !string.IsNullOrEmpty(score)
                    || gems_resources != null
                    || kites_boosters != null
                    || !string.IsNullOrEmpty(userid)
                    || amount != null
                    || energy_tokens_boosters != null
                    || !string.IsNullOrEmpty(cohort)
                    || !string.IsNullOrEmpty(reward)
                    || vNoAd != null
                    || target != null
                    || resources_spent != null
                    || time_spent_on_page != null
                    || ice_cubes_broken != null
                    || coins_given != null
                    || greengems != null
                    || gbr_pack != null
                    || !string.IsNullOrEmpty(resource_name)
                    || !string.IsNullOrEmpty(sci)
                    || vReady != null
                    || serverLevels != null
                    || vReward != null
                    || !string.IsNullOrEmpty(everest_start)
                    || !string.IsNullOrEmpty(everest_end)
                    || !string.IsNullOrEmpty(time)
                    || current_sub_level != null
                    || !string.IsNullOrEmpty(gbr_branch)
                    || extra_time != null
                    || everest_pack != null
                    || lightning_used != null
                    || localLevels != null
                    || !string.IsNullOrEmpty(match_arounds)
                    || goal_button_used != null
                    || !string.IsNullOrEmpty(trash_papers_destroyed)
                    || energy_tokens_used != null
                    || !string.IsNullOrEmpty(exploded_line_bombs)
                    || !string.IsNullOrEmpty(exploded_area_bombs)
                    || extra_time_used != null
                    || dayssincelastplayed != null
                    || !string.IsNullOrEmpty(screen)
                    || earthquake_used != null
                    || kites_used != null
                    || shuffle_used != null
                    || !string.IsNullOrEmpty(with)
                    || wind_used != null
                    || secondary_level != null
                    || extr_time_used != null
                    || color_bomb_used != null
                    || hard_everest != null
                    || !string.IsNullOrEmpty(provider)
                    || !string.IsNullOrEmpty(full_deeplink)
                    || waterfall_used != null
                    || sunshine_used != null
                    || plasma_ball_used != null
                    || sonic_wave_used != null
                    || stripes_used != null
                    || oasis_used != null
                    || cloud_used != null
                    || bomb_freeze_used != null
                    || frozen_time_used != null
                    || !string.IsNullOrEmpty(hard_e_end)
                    || !string.IsNullOrEmpty(hard_e_start)
                    || hard_e_pack != null
                    || !string.IsNullOrEmpty(message)
                    || !string.IsNullOrEmpty(transaction_id)
                    || !string.IsNullOrEmpty(purchaseId)
                    || days != null
                    || !string.IsNullOrEmpty(old_id)
                    || !string.IsNullOrEmpty(new_id)
                    || vPercent != null
                    || unlock_duration != null
                    || world != null
                    || total_seen != null
                    || extra_hives_purchased != null
                    || vCoins != null
                    || complete != null
                    || tier1 != null
                    || tier2 != null
                    || tier3 != null
                    || reward_Energy != null
                    || reward_InfiniteLives != null
                    || unlocked != null
                    || reward_Coins != null
                    || reward_Vouchers != null
                    || reward_Sunshine != null
                    || reward_Kites != null
                    || !string.IsNullOrEmpty(lightnings)
                    || !string.IsNullOrEmpty(color_blockers)
                    || !string.IsNullOrEmpty(desert)
                    || tournament_registration != null
                    || gifting != null
                    );
            }
        }
    }
}
