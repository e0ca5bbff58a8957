/*
 * Builds the travel-pass part of an analytics event. Its five optional fields are first filtered
 * down to the ones that are set, then written either as indented text into a StringBuilder or as a
 * native NSDictionary.
 */
using System.Collections.Generic;
using System.Linq;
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
				public partial class Event
				{
					public Travel_pass travel_pass;

					/// <summary>Analytics record of the travel pass; written like the other event records, set fields only.</summary>
					public class Travel_pass
					{
						public int? travel_pass_step;
						public int? pass_points;
						public string pass_id;
						public string start_time;
						public string end_time;

						/// <summary>
						/// Null values and empty strings count as unset, and the fixed order here
						/// is the output order of both writers.
						/// </summary>
						IEnumerable<(string Name, object Value)> SetFields() => new (string, object)[] {
							("travel_pass_step", travel_pass_step), ("pass_points", pass_points), ("pass_id", pass_id),
							("start_time", start_time), ("end_time", end_time),
						}.Where(f => f.Item2 != null && !(f.Item2 is string s && s.Length == 0));

						public bool HasValue() => SetFields().Any();

						public void ToString(StringBuilder sb, int depth = 0)
						{
							if (!HasValue()) {
								sb.Append("<empty>");
								return;
							}
							sb.Append("{\n");
							foreach (var (name, value) in SetFields()) {
								sb.AppendIdent(depth + 1);
								sb.Append(name).Append(" = ").Append(value).Append('\n');
							}
							sb.AppendIdent(depth);
							sb.Append('}');
						}

						public NSDictionary ToNSDictionary()
						{
							// The dictionary stays null until a set field is found, so a record
							// with nothing set yields null rather than an empty dictionary. Set
							// int? values unbox to int for the NSNumber cast.
							NSMutableDictionary dict = null;
							foreach (var (name, value) in SetFields()) {
								(dict ??= new NSMutableDictionary()).TryAdd(new NSString(name), value is string s ? new NSString(s) : new NSNumber((int)value));
							}
							return dict;
						}
					}
				}
			}
		}
	}
}
