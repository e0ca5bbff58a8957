/*
 * Edits text in a widget that also serves as the text object and the keyboard input processor,
 * using two per-frame tasks tagged with the editor. The input task takes focus on a click, then
 * handles repeating cursor keys and typed characters. Each typed character is filtered through the
 * params' Format, and inserting it can still be refused by the length, height or line limits. The
 * display task copies Text into DisplayText, masking it with the password character while briefly
 * showing the last typed character. Unlink stops both tasks by tag and drops focus.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.ScreensAndDialogs.Editor
{
	public interface IFormat
	{
		bool IsAcceptable (char ch, string text, int position);
	}

	public class ExtendedEditorParams : EditorParams, IExtendedEditorParams
	{
		public IFormat Format { get; set; }
	}

	public class NumericFormat : IFormat
	{
		public bool IsAcceptable (char ch, string text, int position)
		{
			// Control characters such as backspace always pass, so editing keys reach the editor.
			if (char.IsControl (ch)) {
				return true;
			}
			// A minus sign is accepted only at the start and only when the text has none yet.
			if (ch == '-' && position == 0 && text.IndexOf ('-') == -1) {
				return true;
			}
			// A digit is refused only when it is '0' typed at position 0 of non-empty text; for
			// text "5" with the caret at 0, '0' is rejected, but empty text accepts it.
			if (char.IsDigit (ch) && (text.Length <= 0 || ch != '0' || position != 0)) {
				return true;
			}
			return false;
		}
	}

	public interface IExtendedEditorParams : IEditorParams
	{
		IFormat Format { get; }
	}

	public class ExtendedEditor : IFocusable
	{
		public readonly Widget Container;
		public readonly IText Text;

		private IKeyboardInputProcessor textInputProcessor;
		private ICaretPosition caretPos;
		private IExtendedEditorParams editorParams;
		/// <summary>
		/// Time left before a held key repeats; the input task lowers it each frame.
		/// </summary>
		private float cursorKeyDownTime;
		private Key prevKeyPressed;
		/// <summary>
		/// Reset to Unknown each frame, so CheckKeyRepeated acts on at most one key per frame.
		/// </summary>
		private Key keyPressed;
		/// <summary>
		/// Time left that the last typed character stays visible in password mode.
		/// </summary>
		private float lastCharShowTimeLeft;

		public ExtendedEditor (Widget container, ICaretPosition caretPos, IExtendedEditorParams editorParams)
		{
			Container = container;
			// These casts throw if the container does not implement the interfaces.
			textInputProcessor = (IKeyboardInputProcessor)container;
			Text = (IText)container;
			Text.TrimWhitespaces = false;
			this.caretPos = caretPos;
			this.editorParams = editorParams;
			// Both tasks are tagged with this editor, so Unlink can stop them with StopByTag.
			container.Tasks.Add (HandleInputTask (), this);
			container.Tasks.Add (EnforceDisplayTextTask (), this);
		}

		public void Unlink ()
		{
			if (IsFocused ()) {
				WidgetContext.Current.ActiveTextWidget = null;
				caretPos.IsVisible = false;
			}
			Container.Tasks.StopByTag (this);
		}

		public void Focus ()
		{
			WidgetContext.Current.ActiveTextWidget = textInputProcessor;
			WidgetContext.Current.IsActiveTextWidgetUpdated = true;
		}

		public bool IsFocused ()
		{
			return WidgetContext.Current.ActiveTextWidget == textInputProcessor;
		}

		bool CheckKeyRepeated (Key key)
		{
			if (Container.Input.IsKeyPressed (key) && keyPressed == Key.Unknown) {
				keyPressed = key;
				// A newly pressed key fires at once and then waits KeyRepeatDelay; the same held
				// key fires again after the countdown passes zero, then every KeyRepeatInterval.
				if ((key != prevKeyPressed)) {
					cursorKeyDownTime = editorParams.KeyRepeatDelay;
				} else if (cursorKeyDownTime <= 0) {
					cursorKeyDownTime = editorParams.KeyRepeatInterval;
				} else {
					return false;
				}
				return true;
			}
			return false;
		}

		void InsertChar (char ch)
		{
			if (caretPos.TextPos >= 0 && caretPos.TextPos <= Text.Text.Length &&
			    editorParams.IsAcceptableLength (Text.Text.Length + 1)) {
				var newText = Text.Text.Insert (caretPos.TextPos, ch.ToString ());
				// Height is checked only when MaxHeight is positive, and it is measured on the
				// candidate text.
				if (editorParams.MaxHeight > 0 && !editorParams.IsAcceptableHeight (CalcTextHeight (newText))) {
					return;
				}
				Text.Text = newText;
				caretPos.TextPos += 1;
			}
		}

		float CalcTextHeight (string s)
		{
			// Swaps DisplayText only to measure, then restores it so the visible text does not
			// change.
			var oldDisplayText = Text.DisplayText;
			Text.DisplayText = s;
			float h = Text.MeasureText ().Height;
			Text.DisplayText = oldDisplayText;
			return h;
		}

		void HandleCursorKeys ()
		{
			if (CheckKeyRepeated (Key.Left)) {
				caretPos.TextPos -= 1;
			}
			if (CheckKeyRepeated (Key.Right)) {
				caretPos.TextPos += 1;
			}
			if (CheckKeyRepeated (Key.Up)) {
				caretPos.Line -= 1;
			}
			if (CheckKeyRepeated (Key.Down)) {
				caretPos.Line += 1;
			}
			if (CheckKeyRepeated (Key.Home)) {
				caretPos.Pos = 0;
			}
			if (CheckKeyRepeated (Key.End)) {
				caretPos.Pos = int.MaxValue;
			}
			if (CheckKeyRepeated (Key.Delete)) {
				if (caretPos.TextPos >= 0 && caretPos.TextPos < Text.Text.Length) {
					Text.Text = Text.Text.Remove (caretPos.TextPos, 1);
					caretPos.TextPos -= 1;
					caretPos.TextPos += 1;
				}
			}
			if (CheckKeyRepeated (Key.Enter)) {
				// Lines are newlines plus one, so +2 asks whether one more line fits; "a\nb" has
				// one newline and tests 3.
				if (editorParams.IsAcceptableLines (Text.Text.Count (ch => ch == '\n') + 2)) {
					InsertChar ('\n');
				}
			}
			prevKeyPressed = keyPressed;
		}

		void HandleTextInput ()
		{
			if (Container.Input.TextInput == null) {
				return;
			}
			// Where is lazy, so each character is checked against the text and caret as left by
			// the previous characters.
			var charEnum = Container.Input.TextInput.Where (ch => editorParams.Format.IsAcceptable (ch, Text.Text, caretPos.TextPos));
			foreach (var ch in charEnum) {
				if (ch == 8) { // BackSpace
					if (caretPos.TextPos > 0 && caretPos.TextPos <= Text.Text.Length) {
						caretPos.TextPos -= 1;
						Text.Text = Text.Text.Remove (caretPos.TextPos, 1);
						// Hides the password reveal after a deletion.
						lastCharShowTimeLeft = 0;
					}
				} else if (ch >= ' ') {
					InsertChar (ch);
					lastCharShowTimeLeft = editorParams.PasswordLastCharShowTime;
				}
			}
		}

		IEnumerator<object> HandleInputTask ()
		{
			while (true) {
				bool mouseClicked = Container.WasClicked ();
				if (mouseClicked) {
					Focus ();
				}
				caretPos.IsVisible = IsFocused ();
				if (IsFocused ()) {
					// Checked after a click may have set focus, so the click's frame already
					// processes input.
					cursorKeyDownTime -= Task.Current.Delta;
					keyPressed = Key.Unknown;
					WidgetContext.Current.IsActiveTextWidgetUpdated = true;
					HandleCursorKeys ();
					HandleTextInput ();
					if (mouseClicked) {
						// Converts the mouse position into container-local coordinates to place
						// the caret.
						Matrix32 mat = Container.LocalToWorldTransform.CalcInversed ();
						caretPos.WorldPos = mat.TransformVector (Container.Input.MousePosition);
					}
					prevKeyPressed = keyPressed;
				}
				yield return null;
			}
		}

		IEnumerator<object> EnforceDisplayTextTask ()
		{
			while (true) {
				// Password processing
				if (editorParams.PasswordChar != null && Text.Text != "") {
					lastCharShowTimeLeft -= Task.Current.Delta;
					Text.DisplayText = new string (editorParams.PasswordChar.Value, Text.Text.Length - 1);
					// With '*', "abc" shows "**c" while the timer is positive and "***" after it
					// runs out.
					Text.DisplayText += lastCharShowTimeLeft > 0 ? Text.Text.Last () : editorParams.PasswordChar;
				} else {
					Text.DisplayText = Text.Text;
				}
				yield return null;
			}
		}
	} // Class ExtendedEditor
} // namespace ScreensAndDialogs.Editor
