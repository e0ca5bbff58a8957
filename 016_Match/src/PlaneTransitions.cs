using System;
using Lime;

namespace Match
{
	/// <summary>
	/// Plays a full-screen transition scene over the world. It takes over the previous screen until
	/// the "Start" animation stops, then removes itself and calls OnFinish.
	/// </summary>
	public class Transition
	{
		private Frame frame;
		private Widget worldContainer;
		private Widget screenImage;
		private Widget centeredGroup;
		private bool fixedRotation;
		private Image mask;

		public Action OnFinish;

		/// <summary>
		/// centeredGroupName must name a Frame inside the scene, because the cast below is
		/// dereferenced without a null check.
		/// </summary>
		public Transition(string scenePath, Frame previousScreen, Action onFinish, string centeredGroupName = "CenteredGroup", bool fixedRotation = false)
		{
			this.fixedRotation = fixedRotation;
			// The previous screen is detached first so it can be reparented into the scene's
			// WorldContainer and animated with it.
			previousScreen.Unlink();

			frame = new Frame(scenePath);
			// Layer 21 keeps the transition drawn above the regular game layers.
			frame.Layer = 21;
			frame.PushToNode(The.World);
			frame.CenterOnParent();
			centeredGroup = frame [centeredGroupName];
			screenImage = frame ["ScreenImage"];
			worldContainer = frame ["WorldContainer"];
			worldContainer.Size = The.World.Size;
			worldContainer.AddNode(previousScreen);

			(centeredGroup as Frame).Input.CaptureAll();

			mask = centeredGroup.Find<Image> ("Mask_Open_GM");

			if (mask != null) {
				// The mask is only ever enlarged, relative to a 1366-unit edge. For a 2048x1536
				// world: 2048 / 1366 ≈ 1.5, so the mask grows 1.5 times; on smaller worlds it
				// keeps its authored size.
				var ms = Mathf.Max(The.World.Width, The.World.Height) / 1366f;

				if (ms >= 1.0f) {
					mask.Scale *= ms;
				}
			}

			var transitionMaskedFx = centeredGroup.TryFind<ImageCombiner>("TransitionMaskedFX");
			if (transitionMaskedFx != null) {
				transitionMaskedFx.Shader = ShaderId.Custom;
				transitionMaskedFx.CustomShaderProgram = TransitionMaskedFxProgram.Instance;
			}


			// The handler is subscribed here and removed in Completed, so the transition must
			// reach its animation stop to avoid leaving a live handler.
			The.Application.OrientationChanged += UpdateLayout;
			UpdateLayout();

			centeredGroup.RunAnimation("Start");
			// Subscribed after RunAnimation starts, which assumes the animation cannot stop
			// synchronously inside that call.
			centeredGroup.AnimationStopped += Completed;
		}

		void Completed()
		{
			// OnFinish runs before the frame is unlinked, so the callback still sees the
			// transition scene attached to the world.
			OnFinish.SafeInvoke();
			frame.Unlink();
			The.Application.OrientationChanged -= UpdateLayout;
		}

		void UpdateLayout()
		{
			// With fixed rotation, the two opposite rotations keep the scene in landscape framing
			// while the screen image stays upright in portrait.
			if (fixedRotation)
			{
				centeredGroup.Rotation = The.Application.IsPortraitOrientation ? -90 : 0;
				screenImage.Rotation = The.Application.IsPortraitOrientation ? 90 : 0;
			}

			// Re-centred and resized on every orientation change, because the world's width and
			// height swap.
			frame.CenterOnParent();
			worldContainer.Size = The.World.Size;
			screenImage.Size = The.World.Size;
		}
	}

	public class PlaneTransition : Transition
	{
		public PlaneTransition(Frame previousScreen, Action onFinish) : base ("Game/Levels/SydneyNew/Transition", previousScreen, onFinish, "Plane", true)
		{

		}
	}

	public class ShuttleTransition: Transition
	{
		public ShuttleTransition(Frame previousScreen, Action onFinish): base("Game/Levels/Tokyo/Transition", previousScreen, onFinish, "Plane")
		{

		}
	}

	public class VanTransition : Transition
	{
		public VanTransition(Frame previousScreen, Action onFinish) : base ("Game/Levels/SanFrancisco/Transition", previousScreen, onFinish)
		{

		}
	}

	public class ShipTransition : Transition
	{
		public ShipTransition(Frame previousScreen, Action onFinish) : base ("Game/Levels/NewYork/Transition", previousScreen, onFinish)
		{

		}
	}

	public class TrainTransition : Transition
	{
		public TrainTransition(Frame previousScreen, Action onFinish) : base (
			"Game/Levels/Paris/Transition", previousScreen, onFinish)
		{

		}
	}

	public class SubmarineTransition : Transition
	{
		public SubmarineTransition(Frame previousScreen, Action onFinish) : base (
			"Game/Levels/London/Transition", previousScreen, onFinish)
		{

		}
	}

	public class ChariotTransition : Transition
	{
		public ChariotTransition(Frame previousScreen, Action onFinish) : base (
			"Game/Levels/Rome/Transition", previousScreen, onFinish)
		{

		}
	}

	public class BaloonTransition : Transition
	{
		public BaloonTransition(Frame previousScreen, Action onFinish) : base (
			"Game/Levels/Berlin/Transition", previousScreen, onFinish)
		{

		}
	}

	public class ShipNewOrleansTransition : Transition
	{
		public ShipNewOrleansTransition(Frame previousScreen, Action onFinish) : base (
			"Game/Levels/NewOrleans/Transition", previousScreen, onFinish)
		{

		}
	}

	public class CabelCarTransition : Transition
	{
		public CabelCarTransition(Frame previousScreen, Action onFinish) : base (
			"Game/Levels/Barcelona/Transition", previousScreen, onFinish)
		{

		}
	}

	public class ChinaBoatTransition : Transition
	{
		public ChinaBoatTransition(Frame previousScreen, Action onFinish) : base (
			"Game/Levels/ShanghaiTrue/Transition", previousScreen, onFinish)
		{

		}
	}

	public class LAShipTransition : Transition
	{
		public LAShipTransition(Frame previousScreen, Action onFinish) : base (
			"Game/Levels/LosAngeles/Transition", previousScreen, onFinish)
		{

		}
	}

	public class SeoulAirshipTransition : Transition
	{
		public SeoulAirshipTransition(Frame previousScreen, Action onFinish) : base (
			"Game/Levels/Seoul/Transition", previousScreen, onFinish)
		{

		}
	}

	public class HavanaShipTransition : Transition
	{
		public HavanaShipTransition(Frame previousScreen, Action onFinish) : base (
			"Game/Levels/Havana/Transition", previousScreen, onFinish)
		{

		}
	}

	public class RioTransition : Transition
	{
		public RioTransition(Frame previousScreen, Action onFinish) : base (
			"Game/Levels/RioDeJaneiro/Transition", previousScreen, onFinish)
		{

		}
	}

	public class SaintPetersburgTransition : Transition
	{
		public SaintPetersburgTransition(Frame previousScreen, Action onFinish) : base (
			"Game/Levels/stPetersburg/Transition", previousScreen, onFinish)
		{

		}
	}

	public class MexicoCityTransition : Transition
	{
		public MexicoCityTransition(Frame previousScreen, Action onFinish) : base (
			"Game/Levels/MexicoCity/Transition", previousScreen, onFinish)
		{

		}
	}

	public class CapeTownTransition : Transition
	{
		public CapeTownTransition(Frame previousScreen, Action onFinish) : base (
			"Game/Levels/CapeTown/Transition", previousScreen, onFinish)
		{

		}
	}

	public class KualaLumpurTransition : Transition
	{
		public KualaLumpurTransition(Frame previousScreen, Action onFinish) : base (
			"Game/Levels/Kuala_Lumpur/Transition", previousScreen, onFinish)
		{

		}
	}

	public class TokyoNewTransition : Transition
	{
		public TokyoNewTransition(Frame previousScreen, Action onFinish) : base (
			"Game/Levels/TokyoNew/Transition", previousScreen, onFinish)
		{

		}
	}

	public class BasicTransition : Transition
	{
		public BasicTransition(City city, Frame previousScreen, Action onFinish) : base (GetScenePath(city), previousScreen, onFinish)
		{
		}

		static string GetScenePath(City city)
		{
			// The scene path depends on city.Id() matching a folder name under Game/Levels.
			return string.Format("Game/Levels/{0}/Transition", city.Id ());
		}

	}

	public class EverestTransition : Transition
	{
		public EverestTransition(Frame previousScreen, Action onFinish) : base ("Game/Levels/Everest/Transition", previousScreen, onFinish)
		{

		}
	}

	/// <summary>
	/// Shader for the masked transition: it multiplies the vertex colour, texture 1 and the RGB of
	/// texture 2, using texture 2 only as a colour mask.
	/// </summary>
	public class TransitionMaskedFxProgram : ShaderProgram
	{
		private static TransitionMaskedFxProgram instance;

		public static TransitionMaskedFxProgram Instance
		{
			// Created lazily on first use and then shared by every transition; the getter has no
			// locking.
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

		public TransitionMaskedFxProgram() : base(GetShaders(), PlatformMesh.Attributes.GetLocations(), ShaderPrograms.GetSamplers())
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
			// '$' stands in for '#' in the source text; it is converted here so the directives
			// below become real preprocessor lines.
			shader = shader.Replace('$', '#');
			// Always defined, so the alpha of texture 1 is always read from the red channel of
			// tex1a.
			shader = "#define UseAlphaTexture1\n" + shader;
			return shader;
		}
	}
}
