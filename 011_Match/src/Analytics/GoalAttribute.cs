using System;

namespace Match.Analytics
{
	/// <summary>
	/// Attribute used to identify goals in Schema classes.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class GoalAttribute : Attribute
	{
		/// <summary>
		/// Holds the goal name given to the property.
		/// </summary>
		public GoalAttribute(string value)
		{
			Value = value;
		}

		public string Value { get; private set; }
	}
}
