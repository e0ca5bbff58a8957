/*
 * Names the field or property whose value is a statistic's goal, at most once per property.
 */
namespace Match.Statistics
{
    using System;

	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class GoalAttribute : Attribute
	{
		public GoalAttribute(string value)
		{
			this.Value = value;
		}

		public string Value { get; private set; }
	}
}
