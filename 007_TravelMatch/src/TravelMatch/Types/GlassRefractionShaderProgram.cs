/*
 * A single, lazily created shader program for glass refraction. The vertex stage passes position,
 * colour and two texture coordinate sets through. The fragment stage reads tex2 as an offset map,
 * shifts where tex1 is sampled, and tints the result by the vertex colour.
 */
using Lime;

namespace TravelMatch.Types
{
	public class GlassRefractionShaderProgram : ShaderProgram
	{
		private const string VertexShader =
			@"
			attribute vec4 inPos;
			attribute vec4 inPos2;
			attribute vec4 inColor;
			attribute vec2 inTexCoords1;
			attribute vec2 inTexCoords2;

			uniform mat4 matProjection;

			varying lowp vec4 color;
			varying lowp vec2 texCoords1;
			varying lowp vec2 texCoords2;

			void main()
			{
				gl_Position = matProjection * inPos;
				color = inColor;
				texCoords1 = inTexCoords1;
				texCoords2 = inTexCoords2;
			}";

		/// <summary>
		/// The map's red and green channels are centred on 0.5 to give a signed offset, which is
		/// scaled by strength, the map's alpha and a fixed factor. Red and green of 0.5, or an
		/// alpha of 0, leave tex1 unshifted.
		/// </summary>
		private const string FragmentShader =
			@"
			varying lowp vec4 color;
			varying lowp vec2 texCoords1;
			varying lowp vec2 texCoords2;

			uniform lowp sampler2D tex1;
			uniform lowp sampler2D tex2;
			uniform lowp vec2 strength;

			void main() {
				lowp vec4 reflect = texture2D(tex2, texCoords2);
				lowp vec2 reflectOffset = (reflect.rg - vec2(0.5)) * strength * reflect.a * 0.06274509;
				gl_FragColor = texture2D(tex1, texCoords1 + reflectOffset) * color;
			}";

		/// <summary>
		/// The constructor is private, so the only way to get the program is GetInstance. Attribute
		/// locations and samplers come from ShaderPrograms.
		/// </summary>
		private GlassRefractionShaderProgram() : base(CreateShaders(), ShaderPrograms.Attributes.GetLocations(), ShaderPrograms.GetSamplers()) { }

		/// <summary>
		/// Created on the first call and reused afterwards.
		/// </summary>
		public static GlassRefractionShaderProgram GetInstance()
		{
			return instance ?? (instance = new GlassRefractionShaderProgram());
		}

		private static GlassRefractionShaderProgram instance;

		private static Shader[] CreateShaders()
		{
			return new Shader[] {
				new VertexShader(VertexShader),
				new FragmentShader(FragmentShader),
			};
		}
	}
}
