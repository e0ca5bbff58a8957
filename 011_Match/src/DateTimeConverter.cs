/*
 * Relabels DateTime values whose Kind is Utc as Unspecified while keeping the same ticks, for
 * single, nullable, dictionary and list values; Local and Unspecified values pass through
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Match
{
    public class DateTimeConverter
    {
        public static DateTime ConvertUtcDateTimeToUnspecified(DateTime dateTime)
        {
            if (dateTime.Kind == DateTimeKind.Utc)
            {
                dateTime = new DateTime(dateTime.Ticks, DateTimeKind.Unspecified);
            }

            return dateTime;
        }

        public static DateTime? ConvertUtcDateTimeToUnspecified(DateTime? dateTime)
        {
            if (dateTime.HasValue)
            {
                if (dateTime.Value.Kind == DateTimeKind.Utc)
                {
                    dateTime = new DateTime(dateTime.Value.Ticks, DateTimeKind.Unspecified);
                }
            }

            return dateTime;
        }

        public static Dictionary<T, DateTime> ConvertUtcDateTimeToUnspecified<T>(Dictionary<T, DateTime> dateTimeDictionary)
        {
            if (dateTimeDictionary != null)
            {
                // Iterates over a snapshot copy so the dictionary can be written inside the loop;
                // the same instance comes back changed in place, and null comes back as null.
                foreach (var kvp in dateTimeDictionary.ToList())
                {
                    dateTimeDictionary[kvp.Key] = ConvertUtcDateTimeToUnspecified(dateTimeDictionary[kvp.Key]);
                }
            }

            return dateTimeDictionary;
        }

        public static List<DateTime> ConvertUtcDateTimeToUnspecified(List<DateTime> dateTimeList)
        {
            if (dateTimeList != null)
            {
                // The list is updated in place by index.
                for (var i = 0; i < dateTimeList.Count; i++)
                {
                    dateTimeList[i] = ConvertUtcDateTimeToUnspecified(dateTimeList[i]);
                }
            }

            return dateTimeList;
        }
    }
}
