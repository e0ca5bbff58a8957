/*
 * Attributes on EditorTool enum fields link tools into sub-tool chains or hide them from the level
 * editor; extension methods read them by reflection, and IsSameSubTool walks the chain.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Match
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public class NextSubToolAttribute : Attribute
	{
		public NextSubToolAttribute(EditorTool value, EditorTool defaultTool, bool isOnlyForM3Tests = false)
		{
			Value = value;
			IsOnlyForM3Tests = isOnlyForM3Tests;
			DefaultTool = defaultTool;
		}

		public EditorTool Value { get; }

		public EditorTool DefaultTool { get; }

		public bool IsOnlyForM3Tests { get; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideToolInLevelEditor : Attribute { }

	public static class EditorToolExtensions
	{
		public static NextSubToolAttribute GetNextSubToolAttribute(this EditorTool tool)
		{
			// The enum field is found by name; a value with no named field gives an empty array,
			// so indexing it throws.
			return typeof(EditorTool)
				.GetMember(tool.ToString())[0].GetCustomAttributes(typeof(NextSubToolAttribute), false)
				.FirstOrDefault() as NextSubToolAttribute;
		}

		public static bool IsVisibleInLevelEditor(this EditorTool tool)
		{
			return typeof(EditorTool)
				.GetMember(tool.ToString())[0].GetCustomAttributes(typeof(HideToolInLevelEditor), false)
				.FirstOrDefault() as HideToolInLevelEditor == null;
		}

		public static bool IsSameSubTool(this EditorTool lhs, EditorTool rhs)
		{
			var lhsNextSubToolAttr = GetNextSubToolAttribute(lhs);
			var rhsNextSubToolAttr = GetNextSubToolAttribute(rhs);
			if (lhsNextSubToolAttr != null && rhsNextSubToolAttr != null)
			{
				// Follows Value links from rhs until they lead back to rhs and returns true if lhs
				// is met; when lhs equals rhs the loop ends first, giving false.
				while (rhsNextSubToolAttr.Value != rhs)
				{
					if (rhsNextSubToolAttr.Value == lhs)
						return true;
					rhsNextSubToolAttr = GetNextSubToolAttribute(rhsNextSubToolAttr.Value);
				}
			}

			return false;
		}
	}
}
