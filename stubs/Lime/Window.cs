// Stand-in for the engine's window (namespace Lime): a size, events, an input that callers press keys and touches on,
// and an update loop that a start drives for a number of frames or seconds. Nothing is shown.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lime
{
	public interface IWindow
	{
		WindowInput Input { get; }
		Vector2 ClientSize { get; set; }
		Vector2 ClientPosition { get; set; }
		float PixelScale { get; }
		bool Active { get; }
		bool Visible { get; set; }
		bool Fullscreen { get; set; }
		string Title { get; set; }
		float FPS { get; }
		event Action Activated;
		event Action Deactivated;
		event Action Closed;
		event Action<bool> Resized;
		event Action<float> Updating;
		event Action Rendering;
		void InvokeOnRendering(Action action);
		MouseCursor Cursor { get; }
		// The iOS view controller that hosts the game (UIKit's type lives in the iOS stand-in, which references this one).
		dynamic UIViewController { get; }
	}

	public class MouseCursor { }

	public class WindowOptions
	{
		public bool Visible = true;
		public bool UseTimer = true;
		public bool AsyncRendering;
		public Vector2 ClientSize = new Vector2(1024, 768);
		public string Title;
	}

	public class Window : IWindow
	{
		readonly List<Action> onRendering = new List<Action>();
		Vector2 clientSize;

		public Window(WindowOptions options)
		{
			clientSize = options.ClientSize;
			Visible = options.Visible;
			Title = options.Title;
			Current = this;
			Application.MainWindow ??= this;
		}

		public static IWindow Current { get; private set; }

		public WindowInput Input => Application.Input;
		public Vector2 ClientPosition { get; set; }
		public float PixelScale { get; set; } = 1;
		public bool Active { get; private set; }
		public bool Visible { get; set; }
		public bool Fullscreen { get; set; }
		public string Title { get; set; }
		public float FPS { get; private set; }
		public float UnclampedDelta { get; private set; }
		// No mouse here.
		public MouseCursor Cursor => null;
		// No view controller here: none is made without UIKit.
		public dynamic UIViewController => null;
		public dynamic UIView => null;

		public Vector2 ClientSize
		{
			get => clientSize;
			set
			{
				clientSize = value;
				Resized?.Invoke(false);
			}
		}

		public event Action Activated;
		public event Action Deactivated;
		public event Action Closed;
		public event Action<bool> Resized;
		public event Action<float> Updating;
		public event Action Rendering;

		// Runs before the next frame's rendering.
		public void InvokeOnRendering(Action action)
		{
			lock (onRendering) {
				onRendering.Add(action);
			}
		}

		/// <summary>
		/// Activates the window, then runs that many frames of the given length, paced to the clock as a display would
		/// (work on other threads gets the time it would have): each raises Updating, then the actions queued for
		/// rendering and Rendering, then moves the input on.
		/// </summary>
		public void RunFrames(int frames, float delta = 1 / 60f)
		{
			Activate();
			FPS = 1 / delta;
			UnclampedDelta = delta;
			var clock = System.Diagnostics.Stopwatch.StartNew();
			for (var i = 0; i < frames; i++) {
				var ahead = TimeSpan.FromSeconds(i * delta) - clock.Elapsed;
				if (ahead > TimeSpan.Zero) {
					System.Threading.Thread.Sleep(ahead);
				}
				if (Input.WasKeyPressed(Key.AndroidBack)) {
					Application.BackKeyPressed?.Invoke();
				}
				Updating?.Invoke(delta);
				Action[] actions;
				lock (onRendering) {
					actions = onRendering.ToArray();
					onRendering.Clear();
				}
				foreach (var a in actions) {
					a();
				}
				Rendering?.Invoke();
				Renderer.RenderCycle++;
				Input.NextFrame();
			}
		}

		// Frames of the given length for that long.
		public void RunSeconds(float seconds, float delta = 1 / 60f) => RunFrames((int)Math.Ceiling(seconds / delta), delta);

		public void Activate()
		{
			if (!Active) {
				Active = true;
				Activated?.Invoke();
			}
		}

		public void Deactivate()
		{
			if (Active) {
				Active = false;
				Deactivated?.Invoke();
			}
		}

		public void Close()
		{
			Deactivate();
			Closed?.Invoke();
		}
	}

	/// <summary>
	/// The root widget of a window: it takes the window's size, and its render chain is filled and emptied each frame.
	/// </summary>
	public class WindowWidget : Widget
	{
		readonly RenderChain renderChain = new RenderChain();

		public WindowWidget(IWindow window)
		{
			Window = window;
			Size = window.ClientSize;
		}

		public IWindow Window { get; }
		public WidgetContext WidgetContext { get; } = new WidgetContext();

		// A tap (the mouse let go this frame) raises Clicked of the topmost widget under it that has one, takes the input and
		// has its place from the game (a made widget's is a guess: over all its parent, it would take every tap): the highest
		// layer, then a child over its parent and a first child over the next.
		public override void Update(float delta)
		{
			if (Application.Input.WasMouseReleased()) {
				FrontToBack(this).Where(w => w.Clicked != null && !w.PlaceGuessed && w.Enabled && w.HitTest(Input.MousePosition) && w.Input.IsAcceptingMouse())
					.OrderByDescending(w => w.GetEffectiveLayer()).FirstOrDefault()?.Clicked();
			}
			base.Update(delta);
		}

		static IEnumerable<Widget> FrontToBack(Widget widget) =>
			widget.Visible ? widget.Nodes.OfType<Widget>().SelectMany(FrontToBack).Append(widget) : Enumerable.Empty<Widget>();

		public void PrepareToRender()
		{
			renderChain.Clear();
			renderChain.ClipRegion = new Rectangle(Vector2.Zero, Size);
			RenderChainBuilder?.AddToRenderChain(renderChain);
		}

		public void RenderAll()
		{
			var list = new RenderObjectList();
			foreach (var layer in renderChain.Layers) {
				if (layer != null) {
					foreach (var item in layer) {
						var ro = item.Presenter.GetRenderObject(item.Node);
						if (ro != null) {
							list.Add(ro);
						}
					}
				}
			}
			Render(list);
		}

		protected virtual void Render(RenderObjectList renderObjects) => renderObjects.Render();

		public WindowRect GetViewport() => new WindowRect { Width = (int)(Window.ClientSize.X * Window.PixelScale), Height = (int)(Window.ClientSize.Y * Window.PixelScale) };
	}

	public struct WindowRect
	{
		public int X;
		public int Y;
		public int Width;
		public int Height;

		public WindowRect(int x, int y, int width, int height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		public IntVector2 Origin => new IntVector2(X, Y);
		public IntVector2 Size => new IntVector2(Width, Height);
	}
}
