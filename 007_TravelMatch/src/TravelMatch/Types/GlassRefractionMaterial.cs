/*
 * A single-pass material for the glass refraction shader. Each Apply copies RefractionStrength
 * into its own "strength" uniform, sets the blend state from Blending, and binds the shared
 * program with the global renderer parameters followed by its own.
 */
using Lime;
using Yuzu;

namespace TravelMatch.Types
{
	public class GlassRefractionMaterial : IMaterial
	{
		[YuzuMember]
		public Blending Blending { get; set; }

		[YuzuMember]
		public Vector2 RefractionStrength { get; set; } = Vector2.One;
		
		public string Id { get; set; }
		public int PassCount => 1;

		private readonly ShaderParams[] shaderParamsArray;
		private readonly ShaderParams shaderParams;

		private readonly ShaderParamKey<Vector2> strengthKey;

		public GlassRefractionMaterial() : this(Blending.Alpha) { }

		public GlassRefractionMaterial(Blending blending)
		{
			Blending = blending;
			shaderParams = new ShaderParams();
			shaderParamsArray = new[] { Renderer.GlobalShaderParams, shaderParams };

			strengthKey = shaderParams.GetParamKey<Vector2>("strength");
		}

		public void Apply(int pass)
		{
			// The value is set on every Apply, so changes to RefractionStrength take effect on the
			// next draw without needing Invalidate.
			shaderParams.Set(strengthKey, RefractionStrength);
			PlatformRenderer.SetBlendState(Blending.GetBlendState());
			PlatformRenderer.SetShaderProgram(GlassRefractionShaderProgram.GetInstance());
			PlatformRenderer.SetShaderParams(shaderParamsArray);
		}

		public void Invalidate() { }
	}
}
