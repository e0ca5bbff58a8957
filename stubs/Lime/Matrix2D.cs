// Stand-in for the engine's 2D matrix, number helpers and node lookup (namespace Lime): a point transformed with the matrix
// on the left; clamping doubles; ints formatted (NumericExtensions, as the callers name it); an untyped Find, like Find<Widget>;
// one component removed; a scroll view's content length, settable (moved here from ListView).
using System;
using System.Globalization;

namespace Lime
{
	public partial struct Matrix32
	{
		public static Vector2 operator *(Matrix32 m, Vector2 v) => m.TransformVector(v);
	}

	public static partial class NumericExtensions
	{
		public static double Clamp(this double v, double min, double max) => Math.Clamp(v, min, max);
		public static string Localize(this int value, string format) => value.ToString(format, CultureInfo.InvariantCulture);
	}

	public partial class Node
	{
		public Node Find(string id) => Find<Widget>(id);
	}

	public partial class NodeComponentCollection
	{
		public bool Remove(NodeComponent component)
		{
			if (!list.Remove(component)) {
				return false;
			}
			component.SetOwner(null);
			return true;
		}
	}

	public partial class ScrollView
	{
		// Setting it sizes the content along the scroll axis.
		public float ContentLength
		{
			get => ProjectToScrollAxis(Content.Size);
			set {
				if (ScrollDirection == ScrollDirection.Horizontal) {
					Content.Width = value;
				} else {
					Content.Height = value;
				}
			}
		}

		public partial class ScrollViewContentWidget
		{
			public ScrollDirection ScrollDirection { get; set; }
		}
	}
}
