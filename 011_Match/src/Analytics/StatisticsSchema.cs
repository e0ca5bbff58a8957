/*
 * Holds one analytics record as a flat set of public fields and turns it into two outputs. Most
 * fields are strings or nullable integers, and one is a nested Data object. HasValue reports
 * whether any field is set. ToString(StringBuilder, Int32) uses that answer to choose between an
 * indented multi-line dump and the text "<empty>". ToNSDictionary builds a Foundation dictionary
 * keyed by the same field names, creating it only when it first has something to add, so a record
 * with nothing to add yields null. All three methods treat null and empty strings as unset and
 * walk the fields in declaration order.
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
        /// <summary>
        /// A string field counts as set only when it is neither null nor empty. An empty string is
        /// skipped by HasValue, ToString and ToNSDictionary exactly as null is, so an explicitly
        /// empty value is never written out. The field name is repeated as a literal label in
        /// ToString and as a literal key in ToNSDictionary, so renaming a field here does not
        /// change either output.
        /// </summary>
        public string game_center_id;
        public string environment;
        public string category;
        public string app_name;
        /// <summary>
        /// The nested object counts as set whenever the reference is non-null, whatever it
        /// contains. ToString writes it through Data.ToString at one deeper indent level.
        /// ToNSDictionary stores it under "data" only when Data.ToNSDictionary returns a non-null
        /// dictionary.
        /// </summary>
        public Data data;
        /// <summary>
        /// This is the only float field and the only value stored in the dictionary as an NSNumber;
        /// every nullable int is converted to text first. A value of 0 still counts as set, because
        /// the checks test HasValue rather than the number itself.
        /// </summary>
        public float? msg_payload_version;
        public string name;
        /// <summary>
        /// Stored as a nullable int rather than a bool. In the dictionary it becomes the decimal
        /// text of the number, so 1 is sent as the string "1" and 0 as "0". Only null leaves the
        /// key out.
        /// </summary>
        public int? google_advertising_enabled;
        /// <summary>
        /// Handled like google_advertising_enabled. Null omits it, and any number, including 0, is
        /// written as its decimal text.
        /// </summary>
        public int? ifa_enabled;
        public string google_gmail_id;
        public string hmid;
        public string android_id;
        public string google_advertising_id;
        public string processor_type;
        public string device_idiom;
        public string os_version;
        public string device_brand;
        public string type;
        /// <summary>
        /// Held as plain text. Nothing in this class parses or validates it as a time, so any
        /// non-empty string, like custom_utc below, is passed through unchanged to both outputs.
        /// </summary>
        public string client_utc;
        public string country_cd;
        public string screen_resolution;
        public string client_event_id;
        public string app_version;
        public string app_store;
        public string action;
        public string platform;
        /// <summary>
        /// In the text dump the number is appended directly, so 42 prints as "app_user_id = 42".
        /// The dictionary instead stores it as the string "42", not as an NSNumber.
        /// </summary>
        public int? app_user_id;
        public string language_cd;
        public string device_model;
        public string ip_address;
        public string app_store_id;
        public string rave_id;
        public string idfv;
        public string ifa;
        public string device_carrier;
        /// <summary>
        /// Nullable, so an unset version is simply left out of both outputs. When set, it is
        /// written to the dictionary as a decimal string.
        /// </summary>
        public int? bfg_sdk_version;
        public string play_session_id;
        public string session_id;
        public string bfgudid;
        public string event_id;
        /// <summary>
        /// Zero is a legitimate setting here and is still written, because only null is skipped. A
        /// value of 120 prints as "timezone_offset = 120" and is stored as the string "120".
        /// </summary>
        public int? timezone_offset;
        public string os_info;
        public string bundle_id;
        public string custom_utc;

        public partial class Data
        {
            /// <summary>
            /// These are the nested record's fields, named in camel case unlike the snake-case
            /// fields of the outer record. eventData, geoIp and deviceInfo hold further nested
            /// objects rather than strings. The outer record calls Data.ToString(StringBuilder,
            /// Int32) and Data.ToNSDictionary() for its data field, so both must stay available
            /// with those shapes.
            /// </summary>
            public string eventName;
            public string processorType;
            public string deviceModel;
            public EventData eventData;
            public string osInfo;
            public GeoIp geoIp;
            public string deviceIdiom;
            public string screenResolution;
            public string bundleId;
            public string osVersion;
            public string appStore;
            public string deviceBrand;
            public string appStoreId;
            public string deviceCarrier;
            public string mtsAppName;
            public DeviceInfo deviceInfo;
        }

        /// <summary>
        /// Returns true as soon as any one field is set; the short-circuit || stops examining later
        /// fields once a match is found. Strings must be non-null and non-empty, nullables must
        /// have a value, and data only needs a non-null reference. A record whose only set field is
        /// an empty Data instance therefore reports true. When adding a field, add it here as well
        /// as to ToString and ToNSDictionary. Otherwise a record holding only that field prints as
        /// "&lt;empty&gt;" even though ToNSDictionary, which does not call this method, would still
        /// emit it.
        /// </summary>
        public bool HasValue()
        {
            // The clauses follow field declaration order, which both serializers below also
            // follow. Keeping the three lists in the same order makes a field missing from one of
            // them easy to spot.
            return (!string.IsNullOrEmpty(game_center_id) || 
                    !string.IsNullOrEmpty(environment) || 
                    !string.IsNullOrEmpty(category) || 
                    !string.IsNullOrEmpty(app_name) || 
                    data != null || 
                    msg_payload_version.HasValue || 
                    !string.IsNullOrEmpty(name) || 
                    google_advertising_enabled.HasValue || 
                    ifa_enabled.HasValue || 
                    !string.IsNullOrEmpty(google_gmail_id) || 
                    !string.IsNullOrEmpty(hmid) || 
                    !string.IsNullOrEmpty(android_id) || 
                    !string.IsNullOrEmpty(google_advertising_id) || 
                    !string.IsNullOrEmpty(processor_type) || 
                    !string.IsNullOrEmpty(device_idiom) || 
                    !string.IsNullOrEmpty(os_version) || 
                    !string.IsNullOrEmpty(device_brand) || 
                    !string.IsNullOrEmpty(type) || 
                    !string.IsNullOrEmpty(client_utc) || 
                    !string.IsNullOrEmpty(country_cd) || 
                    !string.IsNullOrEmpty(screen_resolution) || 
                    !string.IsNullOrEmpty(client_event_id) || 
                    !string.IsNullOrEmpty(app_version) || 
                    !string.IsNullOrEmpty(app_store) || 
                    !string.IsNullOrEmpty(action) || 
                    !string.IsNullOrEmpty(platform) || 
                    app_user_id.HasValue || 
                    !string.IsNullOrEmpty(language_cd) || 
                    !string.IsNullOrEmpty(device_model) || 
                    !string.IsNullOrEmpty(ip_address) || 
                    !string.IsNullOrEmpty(app_store_id) || 
                    !string.IsNullOrEmpty(rave_id) || 
                    !string.IsNullOrEmpty(idfv) || 
                    !string.IsNullOrEmpty(ifa) || 
                    !string.IsNullOrEmpty(device_carrier) || 
                    bfg_sdk_version.HasValue || 
                    !string.IsNullOrEmpty(play_session_id) || 
                    !string.IsNullOrEmpty(session_id) || 
                    !string.IsNullOrEmpty(bfgudid) || 
                    !string.IsNullOrEmpty(event_id) || 
                    timezone_offset.HasValue || 
                    !string.IsNullOrEmpty(os_info) || 
                    !string.IsNullOrEmpty(bundle_id) || 
                    !string.IsNullOrEmpty(custom_utc));
        }
        /// <summary>
        /// Appends a readable, indented view of the record to the caller's builder instead of
        /// returning a string. Because it takes parameters, it is an overload and does not replace
        /// object.ToString(). depth is the indent level of the line the caller is writing: field
        /// lines get depth + 1, the closing brace gets depth, and no newline follows the brace. For
        /// depth 0 with only name "x" and type "y" set, the output is "{\n", an indent-1 line "name
        /// = x\n", an indent-1 line "type = y\n", then an unindented "}".
        /// </summary>
        public void ToString(StringBuilder sb, Int32 depth=0)
        {
            // HasValue gates the whole block, so a record with nothing set prints "<empty>" rather
            // than a pair of braces with no lines between them.
            if(HasValue())
            {
                // The opening brace is not indented. It continues whatever the caller already
                // wrote on the current line, such as the "data = " label of an enclosing record.
                sb.Append("{\n");
                if (!string.IsNullOrEmpty(game_center_id))
                {
                    // Every field line follows the same four steps: indent one level deeper than
                    // the braces, write the field's own name as a label, write the value, end the
                    // line. Strings are written as-is, with no quoting or escaping. A value that
                    // contains a newline therefore continues on the next line without indentation.
                    sb.AppendIdent(depth + 1);
                    sb.Append("game_center_id = ");
                    sb.Append(game_center_id);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(environment))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("environment = ");
                    sb.Append(environment);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(category))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("category = ");
                    sb.Append(category);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(app_name))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("app_name = ");
                    sb.Append(app_name);
                    sb.Append('\n');
                }
                if (data != null)
                {
                    // The label is indented like any other field line. The nested object's output
                    // then starts on this same line, right after "data = ".
                    sb.AppendIdent(depth + 1);
                    sb.Append("data = ");
                    // Passes depth + 1, the indent level of this label line, as the nested
                    // object's depth, so its text nests one level below the outer record's fields.
                    data.ToString(sb, depth+1);
                    // This newline ends the data entry after the nested output, matching the
                    // newline every other field line ends with. This method's own closing brace is
                    // likewise left without one, for its caller to finish.
                    sb.Append('\n');
                }
                if (msg_payload_version.HasValue)
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("msg_payload_version = ");
                    // The float goes through StringBuilder.Append(float), so its text follows the
                    // current culture's number format. ToNSDictionary instead stores the raw
                    // number in an NSNumber.
                    sb.Append(msg_payload_version.Value);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(name))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("name = ");
                    sb.Append(name);
                    sb.Append('\n');
                }
                if (google_advertising_enabled.HasValue)
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("google_advertising_enabled = ");
                    // Nullable ints are printed through .Value. The null case is already excluded
                    // by the HasValue test just above, so .Value cannot throw here.
                    sb.Append(google_advertising_enabled.Value);
                    sb.Append('\n');
                }
                if (ifa_enabled.HasValue)
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("ifa_enabled = ");
                    sb.Append(ifa_enabled.Value);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(google_gmail_id))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("google_gmail_id = ");
                    sb.Append(google_gmail_id);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(hmid))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("hmid = ");
                    sb.Append(hmid);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(android_id))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("android_id = ");
                    sb.Append(android_id);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(google_advertising_id))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("google_advertising_id = ");
                    sb.Append(google_advertising_id);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(processor_type))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("processor_type = ");
                    sb.Append(processor_type);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(device_idiom))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("device_idiom = ");
                    sb.Append(device_idiom);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(os_version))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("os_version = ");
                    sb.Append(os_version);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(device_brand))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("device_brand = ");
                    sb.Append(device_brand);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(type))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("type = ");
                    sb.Append(type);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(client_utc))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("client_utc = ");
                    sb.Append(client_utc);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(country_cd))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("country_cd = ");
                    sb.Append(country_cd);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(screen_resolution))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("screen_resolution = ");
                    sb.Append(screen_resolution);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(client_event_id))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("client_event_id = ");
                    sb.Append(client_event_id);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(app_version))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("app_version = ");
                    sb.Append(app_version);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(app_store))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("app_store = ");
                    sb.Append(app_store);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(action))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("action = ");
                    sb.Append(action);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(platform))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("platform = ");
                    sb.Append(platform);
                    sb.Append('\n');
                }
                if (app_user_id.HasValue)
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("app_user_id = ");
                    sb.Append(app_user_id.Value);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(language_cd))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("language_cd = ");
                    sb.Append(language_cd);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(device_model))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("device_model = ");
                    sb.Append(device_model);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(ip_address))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("ip_address = ");
                    sb.Append(ip_address);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(app_store_id))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("app_store_id = ");
                    sb.Append(app_store_id);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(rave_id))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("rave_id = ");
                    sb.Append(rave_id);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(idfv))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("idfv = ");
                    sb.Append(idfv);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(ifa))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("ifa = ");
                    sb.Append(ifa);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(device_carrier))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("device_carrier = ");
                    sb.Append(device_carrier);
                    sb.Append('\n');
                }
                if (bfg_sdk_version.HasValue)
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("bfg_sdk_version = ");
                    sb.Append(bfg_sdk_version.Value);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(play_session_id))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("play_session_id = ");
                    sb.Append(play_session_id);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(session_id))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("session_id = ");
                    sb.Append(session_id);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(bfgudid))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("bfgudid = ");
                    sb.Append(bfgudid);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(event_id))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("event_id = ");
                    sb.Append(event_id);
                    sb.Append('\n');
                }
                // A zero offset still prints, because the test is HasValue rather than a non-zero
                // check.
                if (timezone_offset.HasValue)
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("timezone_offset = ");
                    sb.Append(timezone_offset.Value);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(os_info))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("os_info = ");
                    sb.Append(os_info);
                    sb.Append('\n');
                }
                if (!string.IsNullOrEmpty(bundle_id))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("bundle_id = ");
                    sb.Append(bundle_id);
                    sb.Append('\n');
                }
                // custom_utc is the last field written. A field added to the class needs its own
                // block before the closing brace below and a matching clause in HasValue, or it
                // will not appear in the dump.
                if (!string.IsNullOrEmpty(custom_utc))
                {
                    sb.AppendIdent(depth + 1);
                    sb.Append("custom_utc = ");
                    sb.Append(custom_utc);
                    sb.Append('\n');
                }
                // The closing brace sits at the caller's depth, so it lines up with the start of
                // the line on which the opening brace was written. No trailing newline is added
                // after it.
                sb.AppendIdent(depth);
                sb.Append('}');
            }
            else
            {
                // With nothing set, the marker is written without braces, indentation or newline,
                // so a caller can place it directly after a label on the same line.
                sb.Append("<empty>");
            }
        }

        /// <summary>
        /// Builds a Foundation dictionary holding only the set fields, keyed by the same snake-case
        /// names the text dump uses. The dictionary is created lazily, so when nothing is added the
        /// method returns null rather than an empty dictionary, and callers must check for that.
        /// That includes a record whose only non-null field is data when data.ToNSDictionary
        /// returns null. This method does not call HasValue, so the two can disagree in that case:
        /// HasValue reports true while this returns null.
        /// </summary>
        public NSDictionary ToNSDictionary()
        {
            // Stays null until the first field with something to add is found. Each block repeats
            // the same create-if-null check because any of them may be the first to add a key.
            NSMutableDictionary nsdict = null;
            if (!string.IsNullOrEmpty(game_center_id))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                // Each entry uses a new NSString built from the field-name literal as the key and
                // a new Foundation object for the value. Both are passed to Utility.TryAdd typed
                // as NSObject, so string, number and nested-dictionary values all go through the
                // same call.
                NSString key = new NSString("game_center_id");
                NSString val = new NSString(game_center_id);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(environment))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("environment");
                NSString val = new NSString(environment);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(category))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("category");
                NSString val = new NSString(category);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(app_name))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("app_name");
                NSString val = new NSString(app_name);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (data != null)
            {
                // Unlike the other blocks, the outer dictionary is not created until the nested
                // conversion has produced a non-null result. When data.ToNSDictionary returns
                // null, no "data" key is added and the outer dictionary is not created on its
                // account.
                NSDictionary val = data.ToNSDictionary();
                if(val != null)
                {
                    if(nsdict == null)
                    {
                        nsdict = new NSMutableDictionary();
                    }
                    NSString key = new NSString("data");
                    // The nested NSDictionary itself is stored as the value. The result is
                    // therefore a two-level dictionary, not one with the nested keys flattened
                    // into the outer level.
                    Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
                }
            }
            if (msg_payload_version.HasValue)
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("msg_payload_version");
                // msg_payload_version is the one field stored as an NSNumber, so a consumer reads
                // it as a number. A value of 1.5 is stored as the number 1.5, not as the text
                // "1.5".
                NSNumber val = new NSNumber(msg_payload_version.Value);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(name))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("name");
                NSString val = new NSString(name);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (google_advertising_enabled.HasValue)
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("google_advertising_enabled");
                // Integer fields are converted with ToString and stored as NSString, so 1 becomes
                // the string "1". Consumers of this dictionary must parse these values back if
                // they need numbers, and should not expect the NSNumber form used for
                // msg_payload_version.
                NSString val = new NSString(google_advertising_enabled.Value.ToString());
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (ifa_enabled.HasValue)
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("ifa_enabled");
                NSString val = new NSString(ifa_enabled.Value.ToString());
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(google_gmail_id))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("google_gmail_id");
                NSString val = new NSString(google_gmail_id);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(hmid))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("hmid");
                NSString val = new NSString(hmid);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(android_id))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("android_id");
                NSString val = new NSString(android_id);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(google_advertising_id))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("google_advertising_id");
                NSString val = new NSString(google_advertising_id);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(processor_type))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("processor_type");
                NSString val = new NSString(processor_type);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(device_idiom))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("device_idiom");
                NSString val = new NSString(device_idiom);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(os_version))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("os_version");
                NSString val = new NSString(os_version);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(device_brand))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("device_brand");
                NSString val = new NSString(device_brand);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(type))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("type");
                NSString val = new NSString(type);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(client_utc))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("client_utc");
                NSString val = new NSString(client_utc);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(country_cd))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("country_cd");
                NSString val = new NSString(country_cd);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(screen_resolution))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("screen_resolution");
                NSString val = new NSString(screen_resolution);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(client_event_id))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("client_event_id");
                NSString val = new NSString(client_event_id);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(app_version))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("app_version");
                NSString val = new NSString(app_version);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(app_store))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("app_store");
                NSString val = new NSString(app_store);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(action))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("action");
                NSString val = new NSString(action);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(platform))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("platform");
                NSString val = new NSString(platform);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (app_user_id.HasValue)
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("app_user_id");
                // app_user_id gets the same text conversion: 42 is stored as the string "42",
                // while the text dump shows the bare digits.
                NSString val = new NSString(app_user_id.Value.ToString());
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(language_cd))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("language_cd");
                NSString val = new NSString(language_cd);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(device_model))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("device_model");
                NSString val = new NSString(device_model);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(ip_address))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("ip_address");
                NSString val = new NSString(ip_address);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(app_store_id))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("app_store_id");
                NSString val = new NSString(app_store_id);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(rave_id))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("rave_id");
                NSString val = new NSString(rave_id);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(idfv))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("idfv");
                NSString val = new NSString(idfv);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(ifa))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("ifa");
                NSString val = new NSString(ifa);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(device_carrier))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("device_carrier");
                NSString val = new NSString(device_carrier);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (bfg_sdk_version.HasValue)
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("bfg_sdk_version");
                // bfg_sdk_version is likewise converted to its decimal text before storing, so its
                // dictionary value is an NSString, never an NSNumber.
                NSString val = new NSString(bfg_sdk_version.Value.ToString());
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(play_session_id))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("play_session_id");
                NSString val = new NSString(play_session_id);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(session_id))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("session_id");
                NSString val = new NSString(session_id);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(bfgudid))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("bfgudid");
                NSString val = new NSString(bfgudid);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(event_id))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("event_id");
                NSString val = new NSString(event_id);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (timezone_offset.HasValue)
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("timezone_offset");
                // timezone_offset follows the int-to-text rule too. A value of 0 is still added,
                // because only a null offset is skipped.
                NSString val = new NSString(timezone_offset.Value.ToString());
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(os_info))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("os_info");
                NSString val = new NSString(os_info);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            if (!string.IsNullOrEmpty(bundle_id))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("bundle_id");
                NSString val = new NSString(bundle_id);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            // custom_utc is the last key added. A field added to the class needs its own block
            // here, above the return, or it will be missing from the dictionary even though the
            // text dump may show it.
            if (!string.IsNullOrEmpty(custom_utc))
            {
                if(nsdict == null)
                {
                    nsdict = new NSMutableDictionary();
                }
                NSString key = new NSString("custom_utc");
                NSString val = new NSString(custom_utc);
                Utility.TryAdd<NSObject, NSObject>(nsdict, key, val);
            }
            // Returns null when no block added a key. Otherwise the mutable dictionary is returned
            // through its NSDictionary base type, and the object itself stays an
            // NSMutableDictionary.
            return nsdict;
        }
    }
}
