using System;
using Lime;

namespace Match
{
	public static partial class WidgetExtensions
	{
		/// <summary> Runs the marker named as the enum value. </summary>
		public static Animation RunAnimation<T>(this Node node, T marker, string animationId = null) where T : struct, Enum =>
			node.RunAnimation(marker.ToString(), animationId);
	}
}
