/*
 * Bundles a texture path, a tint color and a halves-mode flag for rendering a path.
 */
using Lime;

namespace Match.BoardItems
{
	public struct PathRenderOptions
	{
		public string TexturePath;
		public Color4 Color;
		public bool HalvesMode;
	}
}
