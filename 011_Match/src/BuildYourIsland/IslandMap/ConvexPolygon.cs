/*
 * Builds the convex hull of a set of points and answers whether a position lies inside it; a
 * position outside is moved to the nearest point on the boundary. Line serves both the edge walk
 * and the closest-point search.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.BuildYourIsland.IslandMap
{
	/// <summary>The convex hull of the given points (counter-clockwise); a camera position is kept inside it.</summary>
	public class ConvexPolygon
	{
		public struct Line
		{
			public Vector2 From;
			public Vector2 To;

			/// <summary>Where the two segments cross, if they do.</summary>
			public bool TryGetIntersectionPoint(Line other, out Vector2 point)
			{
				var r = To - From;
				var s = other.To - other.From;
				var d = Cross(r, s);
				point = Vector2.Zero;
				if (d == 0) {
					return false;
				}
				// t is the position along this segment and u along the other. Both must fall in
				// 0..1 for the segments themselves to meet, not just their extensions. Parallel
				// segments (d = 0) never report a hit, even when they overlap.
				var t = Cross(other.From - From, s) / d;
				var u = Cross(other.From - From, r) / d;
				if (t < 0 || t > 1 || u < 0 || u > 1) {
					return false;
				}
				point = From + r * t;
				return true;
			}

			public Vector2 GetClosestPoint(Vector2 p)
			{
				var r = To - From;
				// Projects p onto the segment and clamps, so a point past an end snaps to that
				// end. A zero-length line returns From.
				var t = r.SqrLength > 0 ? Mathf.Clamp(Vector2.DotProduct(p - From, r) / r.SqrLength, 0, 1) : 0;
				return From + r * t;
			}
		}

		private const float Epsilon = 0.01f;
		private readonly Vector2[] points;

		public IEnumerable<Line> Edges => points.Select((p, i) => new Line { From = p, To = points[(i + 1) % points.Length] });

		public ConvexPolygon(List<Vector2> points)
		{
			var sorted = points.Distinct().OrderBy(p => p.X).ThenBy(p => p.Y).ToList();
			var hull = new List<Vector2>();
			// Monotone chain: the lower hull, then the upper one.
			for (var pass = 0; pass < 2; pass++) {
				var start = hull.Count;
				foreach (var p in sorted) {
					// Drops the last point while it would not make a left turn. The <= 0 test also
					// drops collinear points, so only corners remain.
					while (hull.Count >= start + 2 && Cross(hull[hull.Count - 1] - hull[hull.Count - 2], p - hull[hull.Count - 2]) <= 0) {
						hull.RemoveAt(hull.Count - 1);
					}
					hull.Add(p);
				}
				// The last point of each pass is the first point of the next one, so it is removed
				// to avoid listing it twice.
				hull.RemoveAt(hull.Count - 1);
				sorted.Reverse();
			}
			// A single point is removed by both passes and leaves the hull empty, so it is kept on
			// its own here.
			this.points = hull.Count > 0 ? hull.ToArray() : sorted.Take(1).ToArray();
		}

		public bool IsInside(Vector2 p) => IsInside(p, 0);

		public bool IsAlmostInside(Vector2 p) => IsInside(p, Epsilon);

		private bool IsInside(Vector2 p, float epsilon)
		{
			// With fewer than three corners the polygon is a point or a segment with no area, so
			// inside means lying on it within epsilon.
			if (points.Length < 3) {
				return (GetClosestPointOnEdges(p) - p).Length <= epsilon;
			}
			// Counter-clockwise order puts the inside to the left of every edge. Normalizing turns
			// epsilon into a distance, so IsAlmostInside accepts points up to 0.01 outside.
			return Edges.All(e => Cross((e.To - e.From).Normalized, p - e.From) >= -epsilon);
		}

		public Vector2 GetClosestPointInside(Vector2 p) => IsInside(p) ? p : GetClosestPointOnEdges(p);

		private Vector2 GetClosestPointOnEdges(Vector2 p) => Edges.Select(e => e.GetClosestPoint(p)).OrderBy(c => (c - p).SqrLength).First();

		private static float Cross(Vector2 a, Vector2 b) => a.X * b.Y - a.Y * b.X;
	}
}
