/*
 * Shows frame timing and resource use: the unclamped delta and its inverse as FPS, a sampled FPS
 * graph, draw calls, update count, memory in MB with raw values, texture memory, window and world
 * sizes, rendering backend and the low-memory flag. Render stores the draw call count that the
 * next Update prints.
 */
using Lime;
using System.Linq;
using TravelMatch;

namespace Match.Overlay.Modes
{
	public class Performance : OverlayMode
	{
		private int lastFrameDrawCalls;

		public Performance() : base("Performance") { }

		public override void Update(float delta)
		{
			var window = The.Application.Window as Lime.Window;

			AddInfoString($"Delta: {window.UnclampedDelta:0.000}");
			// For example, a delta of 0.016 prints 62.500.
			AddInfoString($"Delta FPS: {1 / window.UnclampedDelta:0.000}");
			// The graph is drawn at the manager's current position and moves it down, so it
			// appears between the FPS line and the draw call line.
			AddDeltaFPSGraph(window.UnclampedDelta);

			AddInfoString($"DrawCalls: {lastFrameDrawCalls}");

			AddInfoString($"Updates: {Toolbox.EnumerateUpdates().Count()}");

			AddInfoString($"HEAP: {The.Application.GetManagedMemoryUsage() / 1024 / 1024}Mb ({The.Application.GetManagedMemoryUsage()})");
			AddInfoString($"WS: {The.Application.GetWorkingSetSize() / 1024 / 1024}Mb ({The.Application.GetWorkingSetSize()})");
			AddInfoString($"Textures: {CommonTexture.TotalMemoryUsedMb}Mb");

			AddInfoString($"Window Size: {window.ClientSize.X}x{window.ClientSize.Y}");
			AddInfoString($"World Size: {The.World.Size.X}x{The.World.Size.Y}");

			AddInfoString($"RenderingBackend: {Lime.Application.RenderingBackend}");

			AddInfoString($"Is low memory device: {Application.IsLowMemoryDevice}");
		}

		public override void Render()
		{
			lastFrameDrawCalls = Renderer.DrawCalls;
		}
	}
}
