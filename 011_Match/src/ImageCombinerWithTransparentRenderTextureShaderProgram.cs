/*
 * Builds a two-texture shader program and exposes it through a static accessor. The vertex stage
 * transforms position by the projection matrix and passes color and two texture coordinate sets
 * through. The fragment stage multiplies the second texture's color by the vertex alpha and the
 * first texture's alpha, so the first texture acts as a mask.
 */
using System.Collections.Generic;
using Lime;

namespace Match
{
	public class ImageCombinerWithTransparentRenderTextureShaderProgram : ShaderProgram
	{
		/// <summary>
		/// Example fragment: texColor2 (1,0,0,1), color.a 0.5 and texColor1.a 0.5 give
		/// (0.25,0,0,0.25); the vertex RGB is not used.
		/// </summary>
		private const string VertexShader = @"
			attribute vec4 inPos;
			attribute vec4 inColor;
			attribute vec2 inTexCoords1;
			attribute vec2 inTexCoords2;
			varying lowp vec4 color;
			varying lowp vec2 texCoords1;
			varying lowp vec2 texCoords2;
			uniform mat4 matProjection;
			void main()
			{

				gl_Position = matProjection * inPos;
				color = inColor;
				texCoords1 = inTexCoords1;
				texCoords2 = inTexCoords2;
			}"; private const string FragmentShader = @"
			varying lowp vec4 color;
			varying lowp vec2 texCoords1;
			varying lowp vec2 texCoords2;
			uniform lowp sampler2D tex1;
			uniform lowp sampler2D tex2;
			void main()
			{
				lowp vec4 texColor1 = texture2D(tex1, texCoords1);
				lowp vec4 texColor2 = texture2D(tex2, texCoords2);
				gl_FragColor = texColor2 * color.a * texColor1.a;
			}";

		private static ImageCombinerWithTransparentRenderTextureShaderProgram instance = new ImageCombinerWithTransparentRenderTextureShaderProgram();

		public static ImageCombinerWithTransparentRenderTextureShaderProgram GetInstance()
		{
			// The field initializer already creates the instance, and the ?? creates one only if
			// the field is null.
			return instance ?? (instance = new ImageCombinerWithTransparentRenderTextureShaderProgram());
		}

		/// <summary>
		/// Attribute locations and sampler bindings come from the shared ShaderPrograms tables, not
		/// from this class.
		/// </summary>
		private ImageCombinerWithTransparentRenderTextureShaderProgram() :
			base(CreateShaders(), ShaderPrograms.Attributes.GetLocations(), ShaderPrograms.GetSamplers())
		{
		}

		private static Shader[] CreateShaders()
		{
			var shaders = new List<Shader>();
			shaders.Add(new VertexShader(VertexShader));
			shaders.Add(new FragmentShader(FragmentShader));
			return shaders.ToArray();
		}
	}
}
