// Stand-in for the engine's older text-editing members (namespace Lime): an editor's parameters and limits, the
// focusable and keyboard-input markers, the widget that holds the text focus, a caret's places, typed text. Nothing
// is typed here: a widget's TextInput stays empty unless a caller sets it.
namespace Lime
{
	public interface IFocusable { }

	public interface IKeyboardInputProcessor { }

	public interface IEditorParams
	{
		float KeyRepeatDelay { get; }
		float KeyRepeatInterval { get; }
		float PasswordLastCharShowTime { get; }
		char? PasswordChar { get; }
		float MaxHeight { get; }
		bool IsAcceptableLength(int length);
		bool IsAcceptableLines(int lines);
		bool IsAcceptableHeight(float height);
	}

	public partial class EditorParams : IEditorParams
	{
		public float KeyRepeatDelay { get; set; } = 0.5f;
		public float KeyRepeatInterval { get; set; } = 0.05f;
		public float PasswordLastCharShowTime { get; set; } = 1f;
		public char? PasswordChar { get; set; }
		public float MaxHeight { get; set; }
		public bool IsAcceptableLength(int length) => MaxLength <= 0 || length <= MaxLength;
		public bool IsAcceptableLines(int lines) => MaxLines <= 0 || lines <= MaxLines;
		public bool IsAcceptableHeight(float height) => MaxHeight <= 0 || height <= MaxHeight;
	}

	public partial class WidgetContext
	{
		public IKeyboardInputProcessor ActiveTextWidget { get; set; }
		public bool IsActiveTextWidgetUpdated { get; set; }
	}

	public partial interface ICaretPosition
	{
		int TextPos { get; set; }
		int Line { get; set; }
		int Pos { get; set; }
		Vector2 WorldPos { get; set; }
	}

	public partial class CaretPosition
	{
		public int TextPos { get; set; }
		public int Line { get; set; }
		public int Pos { get; set; }
		public Vector2 WorldPos { get; set; }
	}

	// No text is laid out, so whitespace is kept as it is.
	public partial interface IText
	{
		bool TrimWhitespaces { get => false; set { } }
	}

	public partial class WidgetInput
	{
		public string TextInput { get; set; }
	}
}
