/*
 * Builds a shader program that multiplies the vertex color, a first texture and the RGB of a
 * second texture, with the first texture's alpha taken from a separate alpha texture. Both shader
 * sources pass through a small preprocessing step before compiling, and one lazily created
 * instance is shared through Instance.
 */
using System;
using Lime;

namespace Match
{
	public class TransitionMaskedFxProgram : ShaderProgram
	{
		private static TransitionMaskedFxProgram instance;

		public static TransitionMaskedFxProgram Instance
		{
			get {
				if (instance == null)
					instance = new TransitionMaskedFxProgram();
				return instance;
			}
		}

		private const string VertexShaderSource = @"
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
			}";

		/// <summary>
		/// Only the RGB of tex2 is sampled and its alpha is forced to 1, so the second texture
		/// tints the result but never changes its transparency.
		/// </summary>
		private const string FragmentShaderSource = @"
			varying lowp vec4 color;
			varying lowp vec2 texCoords1;
			varying lowp vec2 texCoords2;
			uniform lowp sampler2D tex1;
			uniform lowp sampler2D tex2;
			uniform lowp sampler2D tex1a;
			void main()
			{
				lowp vec4 t1 = texture2D(tex1, texCoords1);
				lowp vec4 t2 = vec4(texture2D(tex2, texCoords2).rgb, 1.0);
				$ifdef UseAlphaTexture1
					t1.a = texture2D(tex1a, texCoords1).r;
				$endif
				gl_FragColor = color * t1 * t2;
			}";

		public TransitionMaskedFxProgram() : base(GetShaders(), ShaderPrograms.Attributes.GetLocations(), ShaderPrograms.GetSamplers())
		{
		}

		static Shader[] GetShaders()
		{
			return new Shader[] {
				new VertexShader(ProcessShaderSource(VertexShaderSource)),
				new FragmentShader(ProcessShaderSource(FragmentShaderSource))
			};
		}

		static string ProcessShaderSource(string shader)
		{
			// The $ifdef and $endif markers become preprocessor directives, and with the define
			// prepended on the next line the alpha-texture branch is compiled into both shaders.
			shader = shader.Replace('$', '#');
			shader = "#define UseAlphaTexture1\n" + shader;
			return shader;
		}
	}
}
