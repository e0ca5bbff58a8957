// Stand-in for engine members (namespace Lime): number extensions, a text's displayed string (the stand-in processes
// no text, so it is the text itself), the signed angle between vectors, mouse capture (no routing here, so a no-op).
using System;

namespace Lime
{
	public static partial class NumericExtensions
	{
		public static int Abs(this int v) => Math.Abs(v);
		public static float Abs(this float v) => Math.Abs(v);
		public static int Clamp(this int v, int min, int max) => Math.Clamp(v, min, max);
		public static float Sqrt(this float v) => MathF.Sqrt(v);
	}

	public partial interface IText
	{
		string DisplayText { get => Text; set { } }
	}

	public partial struct Vector2
	{
		// Signed, in degrees (-180..180), from a to b.
		public static float AngleDeg(Vector2 a, Vector2 b) => MathF.Atan2(a.X * b.Y - a.Y * b.X, DotProduct(a, b)) * Mathf.RadToDeg;
	}

	public partial class WidgetInput
	{
		public void CaptureMouse() { }
		public void ReleaseMouse() { }
		public void CaptureAll() { }
	}
}
