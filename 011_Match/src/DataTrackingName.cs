/*
 * Lets enum fields carry a tracking name through an attribute, read back by an extension that
 * finds the member named by the value's text and throws when the attribute is absent.
 */
using System;
using Lime;

namespace Match;

[AttributeUsage(AttributeTargets.Field)]
public class DataTrackingNameAttribute : Attribute
{
	public readonly string Name;

	public DataTrackingNameAttribute(string name)
	{
		Name = name;
	}
}

public static class DataTrackingNameExtension
{
	public static string ToDataTracking<T>(this T value)
		where T: Enum
	{
		var attribute = Attributes<DataTrackingNameAttribute>.Get(
			value.GetType().GetMember(value.ToString())[0],
			inherit: false);
		if (attribute == null) {
			throw new Exception($"DataTrackingName attribute not found for {value}");
		}
		
		return attribute.Name;
	}
}
