using Lime;

namespace Match
{
	public static partial class Toolbox
	{
		/// <summary>The number n of a text that starts with its "[n]" tag; -1 when it has none.</summary>
		public static int GetStringTag(string text)
		{
			var end = text?.IndexOf(']') ?? -1;
			return end > 1 && text[0] == '[' && int.TryParse(text.Substring(1, end - 1), out var tag) ? tag : -1;
		}

		/// <summary>A quad a-b-c-d (in fan order) of the sprite's atlas texture, the whole texture or a flat color when null.</summary>
		public static void DrawQuad(ISprite sprite, Vector2 a, Vector2 b, Vector2 c, Vector2 d, Color4 color) =>
			DrawQuad(sprite?.AtlasTexture, a, b, c, d, Vector2.Zero, Vector2.Right, Vector2.One, Vector2.Down, color);

		public static void DrawQuad(ITexture texture, Vector2 a, Vector2 b, Vector2 c, Vector2 d,
			Vector2 uvA, Vector2 uvB, Vector2 uvC, Vector2 uvD, Color4 color) =>
			DrawQuad(texture, a, b, c, d, uvA, uvB, uvC, uvD, color, color, color, color);

		public static void DrawQuad(ISprite sprite, Vector2 a, Vector2 b, Vector2 c, Vector2 d,
			Vector2 uvA, Vector2 uvB, Vector2 uvC, Vector2 uvD, Color4 colorA, Color4 colorB, Color4 colorC, Color4 colorD) =>
			DrawQuad(sprite?.AtlasTexture, a, b, c, d, uvA, uvB, uvC, uvD, colorA, colorB, colorC, colorD);

		static void DrawQuad(ITexture texture, Vector2 a, Vector2 b, Vector2 c, Vector2 d,
			Vector2 uvA, Vector2 uvB, Vector2 uvC, Vector2 uvD, Color4 colorA, Color4 colorB, Color4 colorC, Color4 colorD)
		{
			var vertices = new[] {
				new Vertex { Pos = a, UV1 = uvA, Color = colorA },
				new Vertex { Pos = b, UV1 = uvB, Color = colorB },
				new Vertex { Pos = c, UV1 = uvC, Color = colorC },
				new Vertex { Pos = d, UV1 = uvD, Color = colorD },
			};
			Renderer.DrawTriangleFan(texture, null, vertices, vertices.Length);
		}
	}
}
