/*
 * Converts a marathon record into an NSDictionary, adding only the fields that are set. Strings
 * are set when not null and not empty. time_left, start_level and end_level are tested with
 * HasValue and wrapped as NSNumber. The result stays null when nothing is set, so callers must
 * check for null.
 */
using System.Collections.Generic;
using Foundation;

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
                    public partial class Marathon
                    {
                                                /// <summary>
                                                /// Builds the dictionary one field at a time,
                                                /// starting with end and then start.
                                                /// </summary>
                                                public NSDictionary ToNSDictionary()
                        {
                            // Created lazily by the first set field. Each branch repeats the null
                            // check because any subset may be set.
                            NSMutableDictionary jsonNSDictionary = null;
                            // An empty string is treated like null and produces no entry.
                            if(!string.IsNullOrEmpty(end))
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                jsonNSDictionary.TryAdd(new NSString("end"), new NSString(end));
                            }
                            if(!string.IsNullOrEmpty(start))
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                jsonNSDictionary.TryAdd(new NSString("start"), new NSString(start));
                            }
                            if(time_left.HasValue)
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                // time_left, start_level and end_level are stored as NSNumber. A
                                // value of 0 still produces an entry.
                                jsonNSDictionary.TryAdd(new NSString("time_left"), new NSNumber(time_left.Value));
                            }
                            if(!string.IsNullOrEmpty(city))
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                jsonNSDictionary.TryAdd(new NSString("city"), new NSString(city));
                            }
                            if(start_level.HasValue)
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                jsonNSDictionary.TryAdd(new NSString("start_level"), new NSNumber(start_level.Value));
                            }
                            if(end_level.HasValue)
                            {
                                if(jsonNSDictionary == null)
                                    jsonNSDictionary = new NSMutableDictionary();
                                jsonNSDictionary.TryAdd(new NSString("end_level"), new NSNumber(end_level.Value));
                            }
                            // Null when none of the six fields is set. Otherwise there is one
                            // entry per set field, keyed by field name.
                            return jsonNSDictionary;
                        }
                    }
                }
            }
        }
    }
}
