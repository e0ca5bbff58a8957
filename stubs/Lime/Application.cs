// Stand-in for the engine's application (namespace Lime): language and culture, the main thread, the shared input, the
// main window, and actions queued for the next update.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace Lime
{
	public static partial class Application
	{
		static readonly List<Action> queued = new List<Action>();
		static readonly Thread mainThread = Thread.CurrentThread;

		public static string CurrentLanguage { get; set; }
		public static CultureInfo CurrentCultureInfo { get; set; } = CultureInfo.InvariantCulture;
		public static WindowInput Input { get; } = new WindowInput();
		public static IWindow MainWindow { get; internal set; }
		public static Thread CurrentThread => Thread.CurrentThread;
		public static PlatformId Platform => PlatformId.Desktop;
		public static RenderingBackend RenderingBackend { get; private set; }
		public static DeviceOrientation SupportedDeviceOrientations { get; set; } = DeviceOrientation.All;
		// No accelerometer here: the flag is kept and nothing listens.
		public static bool IsInputAccelerationListening { get; set; }
		// The back key (Key.AndroidBack, as a script's key_down presses it) as a frame begins: the engine's Android side
		// (ActivityDelegate) takes it as the activity's Back.
		public static Action BackKeyPressed;

		public static void Initialize(ApplicationOptions options) => RenderingBackend = options.RenderingBackend;

		// The start's loop: that many frames of the main window.
		public static void RunFrames(int frames, float delta = 1 / 60f) => ((Window)MainWindow).RunFrames(frames, delta);

		// The frames that a start's arguments ask for with "--frames N"; 600 (ten seconds) by default.
		public static int FramesAsked(string[] args)
		{
			var i = Array.IndexOf(args, "--frames");
			return i >= 0 ? int.Parse(args[i + 1]) : 600;
		}

		// The main thread is the one that first used the application.
		public static bool IsMain(Thread thread) => thread == mainThread;

		public static void InvokeOnNextUpdate(Action action)
		{
			lock (queued) {
				queued.Add(action);
			}
		}

		// At once on the main thread; from another, on the next update.
		public static void InvokeOnMainThread(Action action)
		{
			if (IsMain(CurrentThread)) {
				action();
			} else {
				InvokeOnNextUpdate(action);
			}
		}

		// The serializer's data layers: no serializer here, nothing to register with.
		public static void RegisterDataLayers((string, int)[] layers) { }

		// Node.Update of a root runs these first.
		internal static void RunQueued()
		{
			Action[] actions;
			lock (queued) {
				actions = queued.ToArray();
				queued.Clear();
			}
			foreach (var a in actions) {
				a();
			}
		}
	}

	public class ApplicationOptions
	{
		public bool DecodeAudioInSeparateThread;
		public RenderingBackend RenderingBackend;
	}

	public enum RenderingBackend
	{
		OpenGL,
		Metal,
		Vulkan
	}

	public enum PlatformId
	{
		Desktop,
		iOS,
		Android
	}

	[Flags]
	public enum DeviceOrientation
	{
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 4,
		LandscapeRight = 8,
		AllPortraits = Portrait | PortraitUpsideDown,
		AllLandscapes = LandscapeLeft | LandscapeRight,
		All = AllPortraits | AllLandscapes
	}
}
