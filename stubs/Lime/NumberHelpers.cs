// Stand-in for the engine's number helpers (namespace Lime): an int in the current culture, signs, squares, ceilings;
// a list view as a sequence of its items; a texture sized from a bitmap; a delay while a condition holds;
// keys counted and indexed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Lime
{
	public static partial class Localization
	{
		public static string Localize(this int value) => value.ToString(Application.CurrentCultureInfo);
	}

	public static partial class NumericExtensions
	{
		public static int Sign(this int v) => Math.Sign(v);
		public static int Sign(this float v) => Math.Sign(v);
		public static float Sqr(this float v) => v * v;
		public static int Ceiling(this float v) => (int)Math.Ceiling(v);
	}

	public static partial class Mathf
	{
		public static float Sign(float x) => Math.Sign(x);
	}

	public partial class ListView : IEnumerable<Node>
	{
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public partial class Texture2D
	{
		public void LoadImage(Bitmap bitmap) => ImageSize = new Size(bitmap.Width, bitmap.Height);
	}

	public partial class Task
	{
		// Waits while the condition holds, then calls the action.
		public static IEnumerator<object> Delay(Func<bool> condition, Action action)
		{
			while (condition()) {
				yield return null;
			}
			action();
		}
	}

	public partial interface IKeyframeCollection
	{
		int Count => Enumerable.Count(this);
		IKeyframe this[int index] => this.ElementAt(index);
	}
}
