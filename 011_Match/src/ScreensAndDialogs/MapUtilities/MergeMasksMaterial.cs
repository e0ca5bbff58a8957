/*
 * Merges two mask textures into one output through a custom shader, drawn with alpha blending. One
 * shared instance holds the blend amount in TransitionFactor. Apply copies that value into the
 * shader uniform and then binds the blend state, the parameter array and the program. Callers
 * therefore set TransitionFactor before each draw that should use it.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.MapUtilities
{
	public class MergeMasksMaterial : IMaterial
	{
		/// <summary>
		/// The only instance, since the constructor is private, so TransitionFactor is shared by
		/// every user of this material.
		/// </summary>
		public static readonly MergeMasksMaterial Instance = new MergeMasksMaterial();

		readonly ShaderParams[] shaderParamsArray;
		readonly ShaderParams shaderParams;

		readonly ShaderParamKey<float> transitionFactor;

		public string Id { get; set; }
		public int PassCount => 1;

		public float TransitionFactor { get; set;}


		private MergeMasksMaterial()
		{
			shaderParams = new ShaderParams();
			// The global renderer parameters come first in the array, followed by this material's
			// own uniform.
			shaderParamsArray = new[] { Renderer.GlobalShaderParams, shaderParams };

			transitionFactor = shaderParams.GetParamKey<float>("fTransitionFactor");
		}


		public void Apply(int pass)
		{
			// The property is copied into the uniform here, so a change made after Apply has no
			// effect until the next Apply.
			shaderParams.Set(transitionFactor, TransitionFactor);
			PlatformRenderer.SetBlendState(Blending.Alpha.GetBlendState());
			PlatformRenderer.SetShaderParams(shaderParamsArray);
			PlatformRenderer.SetShaderProgram(MergeMasksShaderProgram.GetInstance());
		}


		public void Invalidate()
		{
		}
		public class MergeMasksShaderProgram : ShaderProgram
		{
			private const string vertexShaderText = @"
				#ifdef GL_ES
					precision highp float;
				#endif
				attribute vec4 inPos;
				attribute vec2 inTexCoords1;
				attribute vec2 inTexCoords2;
				varying lowp vec2 texCoords1;
				varying lowp vec2 texCoords2;
				uniform mat4 matProjection;
				void main()
				{
					gl_Position = inPos;
					texCoords1 = inTexCoords1;
					texCoords2 = inTexCoords2;
				}";

			private const string fragmentShaderText = @"
				#ifdef GL_ES
					precision highp float;
				#endif
				varying lowp vec2 texCoords1;
				varying lowp vec2 texCoords2;
				uniform lowp sampler2D tex1;
				uniform lowp sampler2D tex2;

				uniform float fTransitionFactor;
				void main()
				{
					vec4 tex1Color = texture2D(tex1, texCoords1);
					vec4 tex2Color = texture2D(tex2, texCoords2);
					if (tex2Color.a > 0.98)
					{
						gl_FragColor = tex2Color;
						gl_FragColor.a = fTransitionFactor * tex2Color.a + tex1Color.a * (1.0 - fTransitionFactor * tex2Color.a);
					}
					else
					{
						tex2Color.a *= fTransitionFactor;
						if (tex1Color.a > tex2Color.a)
							gl_FragColor = tex1Color;
						else
							gl_FragColor = tex2Color;
					}
				}";

			static MergeMasksShaderProgram instance;

			/// <summary>
			/// Attribute locations and samplers come from the shared ShaderPrograms tables, which
			/// is how tex1 and tex2 get their texture slots.
			/// </summary>
			MergeMasksShaderProgram() :
				base(GetShaders(), ShaderPrograms.Attributes.GetLocations(), ShaderPrograms.GetSamplers(), null)
			{}

			private static IEnumerable<Shader> GetShaders()
			{
				return new Shader[] {
				new VertexShader(vertexShaderText),
					new FragmentShader(fragmentShaderText)
				};
			}

			/// <summary>
			/// Built on first request and then reused.
			/// </summary>
			public static MergeMasksShaderProgram GetInstance()
			{
				if (instance == null) {
					instance = new MergeMasksShaderProgram();
				}
				return instance;
			}

		}
	}

}
