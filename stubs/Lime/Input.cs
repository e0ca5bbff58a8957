// Stand-in for the engine's input (namespace Lime): keys, mouse and touches as states that a caller sets through the
// simulator (taking effect as the next frame begins); "was pressed" compares this frame with the one before. Widgets read input through scopes and filters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lime
{
	public struct Key : IEquatable<Key>
	{
		static int count;

		public readonly int Code;

		Key(int code)
		{
			Code = code;
		}

		static Key New() => new Key(count++);

		public static readonly Key Unknown = New(), Mouse0 = New(), Mouse1 = New(), Mouse2 = New(), MouseWheelUp = New(),
			MouseWheelDown = New(), Touch0 = New(), Touch1 = New(), Touch2 = New(), Touch3 = New(), Shift = New(), Control = New(),
			Alt = New(), Enter = New(), Escape = New(), Space = New(), Tab = New(), BackSpace = New(), Insert = New(), Home = New(),
			End = New(), PageUp = New(), PageDown = New(), Left = New(), Right = New(), Up = New(), Down = New(), Tilde = New(),
			Minus = New(), EqualsSign = New(), BackSlash = New(), KeypadPlus = New(), KeypadMinus = New(), A = New(), B = New(),
			C = New(), D = New(), E = New(), F = New(), G = New(), H = New(), I = New(), J = New(), K = New(), L = New(), M = New(),
			N = New(), O = New(), P = New(), Q = New(), R = New(), S = New(), T = New(), U = New(), V = New(), W = New(), X = New(),
			Y = New(), Z = New(), Number0 = New(), Number1 = New(), Number2 = New(), Number3 = New(), Number4 = New(),
			Number5 = New(), Number6 = New(), Number7 = New(), Number8 = New(), Number9 = New(), F1 = New(), F2 = New(), F3 = New(),
			F4 = New(), F5 = New(), F6 = New(), F7 = New(), F8 = New(), F9 = New(), F10 = New(), F11 = New(), F12 = New(),
			GamepadA = New(), GamepadB = New(), GamepadStart = New(), GamepadUp = New(), GamepadDown = New(), GamepadDPadUp = New(),
			GamepadDPadDown = New(), Delete = New(), BracketLeft = New(), BracketRight = New();
		// The Android Back button as a key; a script presses it (key_down), as Back (Application.BackKeyPressed).
		public static readonly Key AndroidBack = New();

		// Shortcuts get keys of their own, after the plain ones.
		public static readonly Dictionary<Shortcut, Key> ShortcutMap = new Dictionary<Shortcut, Key>();

		public static Key MapShortcut(Key main) => MapShortcut(Modifiers.None, main);

		public static Key MapShortcut(Modifiers modifiers, Key main)
		{
			var shortcut = new Shortcut(modifiers, main);
			if (!ShortcutMap.TryGetValue(shortcut, out var key)) {
				ShortcutMap.Add(shortcut, key = New());
			}
			return key;
		}

		public static IEnumerable<Key> Enumerate() => Enumerable.Range(0, count).Select(i => new Key(i));

		public static int Count => count;

		public static explicit operator Key(int code) => new Key(code);
		public static implicit operator int(Key key) => key.Code;
		public static bool operator ==(Key a, Key b) => a.Code == b.Code;
		public static bool operator !=(Key a, Key b) => a.Code != b.Code;
		public bool Equals(Key other) => Code == other.Code;
		public override bool Equals(object obj) => obj is Key k && k.Code == Code;
		public override int GetHashCode() => Code;
		// The key's name, as the engine's key names read (a script's "F1").
		public override string ToString()
		{
			var key = this;
			return typeof(Key).GetFields().FirstOrDefault(f => f.FieldType == typeof(Key) && f.GetValue(null).Equals(key))?.Name ?? Code.ToString();
		}
	}

	[Flags]
	public enum Modifiers
	{
		None = 0,
		Shift = 1,
		Control = 2,
		Alt = 4
	}

	public struct Shortcut
	{
		public Shortcut(Modifiers modifiers, Key main)
		{
			Modifiers = modifiers;
			Main = main;
		}

		public Modifiers Modifiers { get; }
		public Key Main { get; }
	}

	/// <summary>
	/// The input of the window: what the simulator set this frame, against the frame before. Mouse and touch positions are
	/// in desktop units; MousePosition maps them through MousePositionTransform.
	/// </summary>
	public partial class WindowInput
	{
		bool[] now = new bool[512];
		bool[] before = new bool[512];
		readonly HashSet<Key> consumed = new HashSet<Key>();
		readonly List<(Key Key, bool Pressed)> pending = new List<(Key, bool)>();
		readonly Vector2[] touches = new Vector2[4];

		public WindowInput()
		{
			Simulator = new InputSimulator(this);
		}

		public InputSimulator Simulator { get; }
		public Matrix32 MousePositionTransform { get; set; } = Matrix32.Identity;
		public Vector2 DesktopMousePosition { get; internal set; }
		public Vector2 MousePosition => DesktopMousePosition * MousePositionTransform;
		// Whether any key changed since the frame before.
		public bool Changed => !now.SequenceEqual(before);
		public bool MouseWheelUp => WasKeyPressed(Key.MouseWheelUp);
		public bool MouseWheelDown => WasKeyPressed(Key.MouseWheelDown);

		public bool IsKeyPressed(Key key) => now[key];
		public bool WasKeyPressed(Key key) => now[key] && !before[key] && !consumed.Contains(key);
		public bool WasKeyReleased(Key key) => !now[key] && before[key] && !consumed.Contains(key);
		// No key repeats here.
		public bool WasKeyRepeated(Key key) => false;
		public void ConsumeKey(Key key) => consumed.Add(key);

		public bool IsMousePressed(int button = 0) => IsKeyPressed((Key)(Key.Mouse0 + button));
		public bool WasMousePressed(int button = 0) => WasKeyPressed((Key)(Key.Mouse0 + button));
		public bool WasMouseReleased(int button = 0) => WasKeyReleased((Key)(Key.Mouse0 + button));

		public void CancelMouse()
		{
			ConsumeKey(Key.Mouse0);
			ConsumeKey(Key.Touch0);
		}

		public bool IsTouching(int index = 0) => IsKeyPressed((Key)(Key.Touch0 + index));
		public bool WasTouchBegan(int index) => WasKeyPressed((Key)(Key.Touch0 + index));
		public bool WasTouchEnded(int index) => WasKeyReleased((Key)(Key.Touch0 + index));
		public int GetNumTouches() => Enumerable.Range(0, touches.Length).Count(IsTouching);
		public Vector2 GetTouchPosition(int index) => touches[index] * MousePositionTransform;
		public Vector2 MouseLocalToDesktop(Vector2 position) => position * MousePositionTransform.CalcInversed();

		// A simulated key changes as the next frame begins, as the engine's queued key events do, so that one frame
		// sees it pressed; its further changes follow one a frame.
		internal void SetKeyState(Key key, bool pressed) => pending.Add((key, pressed));
		internal void SetTouchPosition(int index, Vector2 position) => touches[index] = position;

		// The frame's states become the ones before.
		internal void NextFrame()
		{
			before = (bool[])now.Clone();
			consumed.Clear();
			now[Key.MouseWheelUp] = now[Key.MouseWheelDown] = false;
			// One change a key a frame: a press and a release given in one frame are seen as a tap over two frames.
			var changed = new HashSet<Key>();
			foreach (var (key, pressed) in pending.ToList()) {
				if (changed.Add(key)) {
					now[key] = pressed;
					pending.Remove((key, pressed));
				}
			}
		}
	}

	/// <summary>
	/// Where input comes from here: a caller (a test, a script) presses keys and touches and moves the mouse.
	/// </summary>
	public class InputSimulator
	{
		readonly WindowInput input;

		internal InputSimulator(WindowInput input)
		{
			this.input = input;
		}

		public int ActiveRunners { get; set; }

		public void SetKeyState(Key key, bool pressed) => input.SetKeyState(key, pressed);

		// The first touch follows the mouse.
		public void SetDesktopMousePosition(Vector2 position)
		{
			input.DesktopMousePosition = position;
			input.SetTouchPosition(0, position);
		}

		public void SetTouchPosition(int index, Vector2 position) => input.SetTouchPosition(index, position);

		public void SetWindowUnderMouse(IWindow window) { }

		// Between the slices of one frame the states of the slice become the ones before.
		public void OnBetweenFrames(float delta) => input.NextFrame();
	}

	/// <summary>
	/// A widget's view of the window input: nothing while a scope is restricted to a widget that isn't this one or an
	/// ancestor of it (a scope whose widget is not in a window, unlinked or never shown, restricts nothing), or while a
	/// filter refuses the key.
	/// </summary>
	public partial class WidgetInput
	{
		static readonly List<Widget> scopes = new List<Widget>();
		readonly Widget widget;

		public WidgetInput(Widget widget)
		{
			this.widget = widget;
		}

		public delegate bool FilterFunc(Widget widget, Key key);

		public static event FilterFunc Filter;

		WindowInput WindowInput => Application.Input;

		public Widget CurrentScope => scopes.LastOrDefault(w => w.GetRoot() is WindowWidget);
		public bool AcceptMouseBeyondWidget { get; set; } = true;
		public bool AcceptMouseThroughDescendants { get; set; }
		public Vector2 MousePosition => WindowInput.MousePosition;

		public IEnumerable<Widget> EnumerateScopes() => scopes.AsEnumerable().Reverse();

		public void RestrictScope() => scopes.Add(widget);

		public void DerestrictScope() => scopes.Remove(widget);

		// Lets input through to what lies under the widget.
		public void ReleaseAll() => DerestrictScope();

		public bool IsAcceptingMouse() => IsAcceptingKey(Key.Mouse0);

		bool IsAcceptingKey(Key key)
		{
			var scope = CurrentScope;
			if (scope != null && widget != scope && !widget.DescendantOf(scope)) {
				return false;
			}
			return Filter == null || Filter.GetInvocationList().All(f => ((FilterFunc)f)(widget, key));
		}

		public bool IsKeyPressed(Key key) => IsAcceptingKey(key) && WindowInput.IsKeyPressed(key);
		public bool WasKeyPressed(Key key) => IsAcceptingKey(key) && WindowInput.WasKeyPressed(key);
		public bool WasKeyReleased(Key key) => IsAcceptingKey(key) && WindowInput.WasKeyReleased(key);
		public bool IsMousePressed(int button = 0) => IsKeyPressed((Key)(Key.Mouse0 + button));
		public bool WasMousePressed(int button = 0) => WasKeyPressed((Key)(Key.Mouse0 + button));
		public bool WasMouseReleased(int button = 0) => WasKeyReleased((Key)(Key.Mouse0 + button));
		public bool IsTouching(int index) => IsKeyPressed((Key)(Key.Touch0 + index));
		public Vector2 GetTouchPosition(int index) => WindowInput.GetTouchPosition(index);
		public int GetNumTouches() => IsAcceptingKey(Key.Touch0) ? WindowInput.GetNumTouches() : 0;

		public bool ConsumeKeyPress(Key key)
		{
			if (!WasKeyPressed(key)) {
				return false;
			}
			WindowInput.ConsumeKey(key);
			return true;
		}

		public void ConsumeKey(Key key) => WindowInput.ConsumeKey(key);
	}
}
