// Stand-in for engine members (namespace Lime): releasing a render object (runs its release hook; nothing is pooled here)
// and the world transform a widget render object draws with (identity until set); the overlap of two rectangles (empty if none);
// loading a texture from an asset path (no image is decoded, as for the other loads).
using System;

namespace Lime
{
	public abstract partial class RenderObject
	{
		public void Release() => OnRelease();
	}

	public abstract partial class WidgetRenderObject
	{
		public Matrix32 LocalToWorldTransform = Matrix32.Identity;
	}

	public partial struct Rectangle
	{
		public static Rectangle Intersect(Rectangle a, Rectangle b)
		{
			var r = new Rectangle(Vector2.Max(a.A, b.A), Vector2.Min(a.B, b.B));
			return r.A.X < r.B.X && r.A.Y < r.B.Y ? r : Empty;
		}
	}

	public partial class Texture2D
	{
		public void LoadImage(string path, Action<string> onTextureMissing) { }
	}
}
