/*
 * Draws a spotlight over the scene: a blurred circle texture is drawn in a square of half-size
 * Radius centred on Target, and eight untextured quads fill everything around that square out to
 * 9999 units in each direction. All nine quads share the widget's blending, color and the
 * InversedSilhuette shader. The widget only joins the render chain while globally visible.
 */
using Lime;

namespace Match
{
	public class HighlightWidget : Widget
	{
		public Vector2 Target { get; set; }

		public float Radius { get; set; }

		public HighlightWidget()
		{
			// The texture is loaded once here and reused for the centre quad on every Render call.
			texture = new SerializableTexture("Game/Stuff/CircleBlured");
		}

		public override void Render()
		{
			Renderer.Blending = GlobalBlending;
			Renderer.Shader = ShaderId.InversedSilhuette;
			Renderer.Transform1 = LocalToWorldTransform;
			// The four corners of the square are Target offset by ±Radius on each axis; with
			// Target (100, 50) and Radius 20 they are (80, 30), (80, 70), (120, 30) and (120, 70).
			Vector2 vector = Target + new Vector2(-Radius, -Radius);
			Vector2 vector2 = Target + new Vector2(-Radius, Radius);
			Vector2 vector3 = Target + new Vector2(Radius, -Radius);
			Vector2 vector4 = Target + new Vector2(Radius, Radius);
			Toolbox.DrawQuad(texture, vector, vector3, vector4, vector2, GlobalColor);
			Vector2 vector5 = new Vector2(9999f, 9999f);
			Vector2 vector6 = new Vector2(9999f, 0f);
			Vector2 vector7 = new Vector2(0f, 9999f);
			// The eight null-texture quads form a 3x3 grid around the centre square: four corner
			// blocks and four strips, each edge strip bounded by two of the square's corners so no
			// gap opens between them and the textured circle.
			Toolbox.DrawQuad(null, vector - vector5, vector - vector7, vector, vector - vector6, GlobalColor);
			Toolbox.DrawQuad(null, vector - vector7, vector3 - vector7, vector3, vector, GlobalColor);
			Toolbox.DrawQuad(null, vector3 - vector7, vector3 + new Vector2(9999f, -9999f), vector3 + vector6, vector3, GlobalColor);
			Toolbox.DrawQuad(null, vector - vector6, vector, vector2, vector2 - vector6, GlobalColor);
			Toolbox.DrawQuad(null, vector3, vector3 + vector6, vector4 + vector6, vector4, GlobalColor);
			Toolbox.DrawQuad(null, vector2 - vector6, vector2, vector2 + vector7, vector2 + new Vector2(-9999f, 9999f), GlobalColor);
			Toolbox.DrawQuad(null, vector2, vector4, vector4 + vector7, vector2 + vector7, GlobalColor);
			Toolbox.DrawQuad(null, vector4, vector4 + vector6, vector4 + vector5, vector4 + vector7, GlobalColor);
		}

		public override void AddToRenderChain(RenderChain chain)
		{
			if (GloballyVisible)
			{
				// Added on the widget's own Layer so the overlay sorts with the rest of the chain
				// by layer.
				chain.Add(this, Layer);
			}
		}

		private ITexture texture;
	}
}
