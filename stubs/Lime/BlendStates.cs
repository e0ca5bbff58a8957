// Stand-in for engine members (namespace Lime): premultiplied-alpha blend states, float localization, hit test of a
// widget tree (the last visible widget in tree order whose rectangle holds the point), sorting of child lists, list
// view items, random floats from a given generator, lines with a cap style (nothing is drawn), float interpolation.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Lime
{
	public static partial class BlendingExtensions
	{
		public static BlendState GetBlendState(this Blending blending, bool premulAlpha) => new BlendState();
	}

	public static partial class Localization
	{
		public static string Localize(this float value, string format) => value.ToString(format, CultureInfo.InvariantCulture);
	}

	public partial class Widget
	{
		public bool LocalHitTest(ref HitTestArgs args)
		{
			var point = args.Point;
			args.Node = SelfAndDescendants.OfType<Widget>().LastOrDefault(w => w.HitTest(point));
			return args.Node != null;
		}
	}

	public partial class NodeList
	{
		public void Sort(Comparison<Node> comparison) => ((List<Node>)Items).Sort(comparison);
	}

	public partial class ListView
	{
		// No slider is driven here.
		public void ForceShowSlider(float value) { }

		public void AddRange(IEnumerable<Node> items)
		{
			foreach (var item in items) {
				Add(item);
			}
		}
	}

	public static partial class Mathf
	{
		public static float RandomFloat(this Random rng, float min, float max) => RandomFloat(min, max, rng);
	}

	public enum LineCap
	{
		Butt
	}

	public partial class RendererWrapper
	{
		public void DrawLine(Vector2 a, Vector2 b, Color4 color, float thickness, LineCap cap) { }
	}

	public static partial class NumericExtensions
	{
		public static float Lerp(this float t, float a, float b) => Mathf.Lerp(t, a, b);
	}
}
