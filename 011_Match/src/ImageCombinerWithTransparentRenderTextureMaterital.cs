/*
 * A single-pass material that sets alpha blending and binds the shared image combiner shader
 * program when applied. It keeps no state, so Invalidate has nothing to reset.
 */
using Lime;
using Yuzu;

namespace Match
{
	[YuzuCopyable]
	public class ImageCombinerWithTransparentRenderTextureMaterital : IMaterial
	{
		public string Id { get; set; }

		public int PassCount => 1;

		/// <summary>
		/// Shared instance; the constructor is private, so other code reaches the material through
		/// this field.
		/// </summary>
		public static readonly ImageCombinerWithTransparentRenderTextureMaterital Instance = new ImageCombinerWithTransparentRenderTextureMaterital();

		private ImageCombinerWithTransparentRenderTextureMaterital()
		{
		}

		public void Apply(int pass)
		{
			PlatformRenderer.SetBlendState(Blending.Alpha.GetBlendState(true));
			PlatformRenderer.SetShaderProgram(ImageCombinerWithTransparentRenderTextureShaderProgram.GetInstance());
		}

		public void Invalidate()
		{
		}
	}
}
