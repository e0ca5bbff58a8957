/*
 * A text console overlay with a scrolling log, a one-line input field with caret, typing history
 * and Tab completion. It runs commands through a chain of pluggable parsers. Update, called each
 * frame with elapsed seconds, reads keys and text from the input engine, edits the buffer, and
 * asks every parser for completions after each change. Render then draws the log, the input field,
 * the scroll bar and the completion list through the render engine. Nothing is read or drawn while
 * Opened is false. The built-in parser finds handler methods by reflection on attributed objects
 * and converts the typed arguments to match their parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Lime;

namespace Match
{
	/// <summary>
	/// Holds all console state and expects Update and Render to be called every frame, Update
	/// first, so that the caret colour and completions are current when drawn.
	/// </summary>
	public class Reznor
	{
		private bool opened;
		private Reznor.IInputEngine input;
		private Reznor.IRenderEngine render;
		private List<Reznor.LogEntry> log;
		private string inputBuffer;
		/// <summary>
		/// Number of log entries skipped from the newest end when drawing. 0 shows the latest entry
		/// at the bottom, and each wheel or page step moves it by 2.
		/// </summary>
		private int scrollPos;
		private float scrollBarWidth;
		private List<Reznor.CommandParser> parsers;
		/// <summary>
		/// Keys that have been held since IsRepeatedPressed first saw them, with time held. Update
		/// drops an entry as soon as its key is released.
		/// </summary>
		private List<Reznor.RepeatKey> repeatKeys;
		/// <summary>
		/// Seconds a key must be held before IsRepeatedPressed reports it on every frame instead of
		/// only on the press.
		/// </summary>
		private float repeatDelay;
		private List<string> inputStory;
		/// <summary>
		/// -1 means the user is editing a fresh line. 0 is the newest history entry and larger
		/// values go further back.
		/// </summary>
		private int inputStoryIndex;
		/// <summary>
		/// The unsent line saved when the user first steps into history, so that stepping back to
		/// -1 restores it. Null when nothing is saved.
		/// </summary>
		private string inputBufferBackup;
		/// <summary>
		/// Rebuilt from every parser on each buffer change. Render shows these entries and Tab
		/// picks from them.
		/// </summary>
		private List<Reznor.CommandParser.Completion> completions;
		/// <summary>
		/// Seconds the caret stays hidden in each blink cycle.
		/// </summary>
		private float caretPulsePeriod;
		/// <summary>
		/// Seconds the caret stays visible after the hidden phase, before both timers reset.
		/// </summary>
		private float caretShowTime;
		private float caretShownElapsed;
		private float caretHiddenElapsed;
		/// <summary>
		/// Insertion point in inputBuffer, kept within 0..inputBuffer.Length by every edit in
		/// Update.
		/// </summary>
		private int caretPosition;
		private Color4 caretColor;
		/// <summary>
		/// The setter notifies every attached parser each time it is assigned, even if the value
		/// does not change. This includes the assignment in the constructor, so CommonParser
		/// receives one OnConsoleClosing during construction.
		/// </summary>
		public bool Opened
		{
			get
			{
				return this.opened;
			}
			set
			{
				this.opened = value;
				using (List<Reznor.CommandParser>.Enumerator enumerator = this.parsers.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						Reznor.CommandParser parser = enumerator.Current;
						if (this.opened)
						{
							parser.OnConsoleOpening();
						}
						else
						{
							parser.OnConsoleClosing();
						}
					}
				}
			}
		}

		public Reznor.CommonCommandParser CommonParser
		{
			get; private set;
		}

		public float InputFieldFontHeight
		{
			get; set;
		}

		public Lime.Color4 InputFieldBackground
		{
			get; set;
		}

		public Lime.Color4 InputFieldForeground
		{
			get; set;
		}

		public float CompletionFontHeight
		{
			get; set;
		}

		public float CompletionCommentFontHeight
		{
			get; set;
		}

		public Lime.Color4 CompletionForeground
		{
			get; set;
		}

		public Lime.Color4 CompletionAdditionForeground
		{
			get; set;
		}

		public Lime.Color4 CompletionCommentForeground
		{
			get; set;
		}

		public Lime.Color4 CompletionBackground
		{
			get; set;
		}

		public float LogFontHeight
		{
			get; set;
		}

		public Lime.Color4 LogBackground
		{
			get; set;
		}

		public Lime.Color4 LogForeground
		{
			get; set;
		}

		public Reznor.Offset LogPadding
		{
			get; set;
		}

		/// <summary>
		/// Supplies the log area every frame. The input field is laid out directly below its bottom
		/// edge and spans from x 0 to its right edge, and the completion list hangs below that.
		/// </summary>
		public Func<Lime.Rectangle> GetLogRect
		{
			get; set;
		}

		public Lime.Color4 ScrollBarColor
		{
			get; set;
		}

		/// <summary>
		/// Both engines are required. CommonParser is attached first, so Execute always offers a
		/// command to it before any parser attached later.
		/// </summary>
		public Reznor(Reznor.IInputEngine input, Reznor.IRenderEngine render)
		{
			if (input == null)
			{
				throw new ArgumentNullException("input");
			}
			if (render == null)
			{
				throw new ArgumentNullException("render");
			}
			this.input = input;
			this.render = render;
			this.log = new List<Reznor.LogEntry>();
			this.inputBuffer = string.Empty;
			this.scrollBarWidth = 2f;
			this.repeatKeys = new List<Reznor.RepeatKey>();
			this.repeatDelay = 0.3f;
			this.inputStory = new List<string>();
			this.inputStoryIndex = -1;
			this.parsers = new List<Reznor.CommandParser>();
			this.completions = new List<Reznor.CommandParser.Completion>();
			this.CommonParser = new Reznor.CommonCommandParser();
			this.AttachParser(this.CommonParser);
			this.caretShowTime = 0.8f;
			this.caretPulsePeriod = 0.5f;
			this.InputFieldBackground = new Lime.Color4(0, 0, 0, 164);
			this.InputFieldFontHeight = 28f;
			this.InputFieldForeground = Lime.Color4.White;
			this.CompletionBackground = new Lime.Color4(0, 0, 0, 128);
			this.CompletionFontHeight = 24f;
			this.CompletionCommentFontHeight = 20f;
			this.CompletionForeground = Lime.Color4.White;
			this.CompletionAdditionForeground = new Lime.Color4(200, 200, 200, 255);
			this.CompletionCommentForeground = new Lime.Color4(140, 140, 140, 255);
			this.LogFontHeight = 22f;
			this.Opened = false;
			this.LogBackground = new Lime.Color4(0, 0, 0, 127);
			this.LogForeground = Lime.Color4.White;
			this.LogPadding = new Reznor.Offset
			{
				Left = 5f,
				Right = 5f,
				Bottom = 3f
			};
			// By default the log covers the top half of the current window's client area, measured
			// again on each call, so it follows window resizes.
			this.GetLogRect = (() => new Lime.Rectangle(0f, 0f, (float)Lime.CommonWindow.Current.ClientSize.Width, (float)Lime.CommonWindow.Current.ClientSize.Height / 2f));
			this.ScrollBarColor = this.LogForeground;
		}

		/// <summary>
		/// OnLoad runs before the parser is added, so a parser already has its Console reference
		/// when it is first notified or queried. Parsers are kept in attach order, and that order
		/// is the priority used by Execute.
		/// </summary>
		public void AttachParser(Reznor.CommandParser parser)
		{
			if (parser == null)
			{
				throw new ArgumentNullException("parser");
			}
			parser.OnLoad(this);
			this.parsers.Add(parser);
		}

		/// <summary>
		/// Each newline-separated piece becomes its own entry, so "a\nb" adds two entries and a
		/// trailing newline adds an empty one.
		/// </summary>
		public void Log(string str)
		{
			foreach (string data in str.Split(new char[]
			{
				'\n'
			}, StringSplitOptions.None))
			{
				this.log.Add(new Reznor.LogEntry(data));
			}
		}

		/// <summary>
		/// Drawing order matters: the input field reports the caret X that the completion list is
		/// anchored to, and the log and input field are drawn before the overlays on top of them.
		/// </summary>
		public void Render()
		{
			if (!this.Opened)
			{
				return;
			}
			this.render.Prepare();
			this.RenderLog();
			this.RenderInputField(out float caretPosX);
			this.RenderScrollBar();
			this.RenderCompletionList(caretPosX);
			this.render.Flush();
		}

		/// <summary>
		/// Walks from the newest visible entry (Count - 1 - scrollPos) towards older ones, filling
		/// the padded rectangle from the bottom up.
		/// </summary>
		private void RenderLog()
		{
			Lime.Rectangle logRect = this.GetLogRect();
			this.render.DrawRect(logRect, this.LogBackground);
			Lime.Rectangle rectangle = logRect;
			rectangle.A += this.LogPadding.TopLeft;
			rectangle.B -= this.LogPadding.BottomRight;
			float x = rectangle.A.X;
			// y is the top of the bottom row. Each entry first moves up by its extra wrapped rows,
			// draws its rows downward from there, and then moves up one more row for the next
			// entry.
			float y = rectangle.B.Y - this.LogFontHeight;
			for (int i = this.log.Count - 1 - this.scrollPos; i >= 0; i--)
			{
				List<string> lines = this.SplitLine(rectangle, this.log[i].Data, this.LogFontHeight);
				y -= this.LogFontHeight * (float)(lines.Count - 1);
				float lineOffset = 0f;
				foreach (string line in lines)
				{
					this.render.DrawText(line, new Lime.Vector2(x, y + lineOffset), this.LogFontHeight, this.LogForeground);
					lineOffset += this.LogFontHeight;
				}
				y -= this.LogFontHeight;
				// Stops once the next entry would start above the padded top. With 22 px rows in a
				// 297 px tall area this allows about 13 rows.
				if (y < rectangle.A.Y)
				{
					break;
				}
			}
		}

		private void RenderInputField(out float caretPosX)
		{
			Lime.Rectangle logRect = this.GetLogRect();
			// The field is one font height tall and starts exactly at the log's bottom edge.
			Lime.Rectangle rectangle = new Lime.Rectangle(0f, logRect.B.Y, logRect.B.X, logRect.B.Y + this.InputFieldFontHeight);
			this.render.DrawRect(rectangle, this.InputFieldBackground);
			this.render.DrawText(this.inputBuffer, rectangle.A, this.InputFieldFontHeight, this.InputFieldForeground);
			// Caret thickness and vertical inset grow with font size. At the default height of 28
			// the width is ceil(2.15) = 3 and the inset is ceil(3.5) = 4, so the caret spans y + 4
			// to y + 24.
			float width = (float)Math.Ceiling((double)(this.InputFieldFontHeight / 13f));
			float caretInset = (float)Math.Ceiling((double)(this.InputFieldFontHeight / 8f));
			// The caret X is the rendered width of the text before caretPosition, so it stays
			// correct for proportional fonts.
			caretPosX = this.render.MeasureText(string.Join("", this.inputBuffer.Take(this.caretPosition).Select(new Func<char, string>(s => s.ToString())).ToArray()), this.InputFieldFontHeight).X;
			this.render.DrawRect(new Lime.Rectangle
			{
				A = new Vector2(caretPosX, rectangle.A.Y + caretInset),
				B = new Vector2(caretPosX + width, rectangle.A.Y + this.InputFieldFontHeight - caretInset)
			}, this.caretColor);
		}

		/// <summary>
		/// The thumb size is the ratio of the log height to the content height. Content counts
		/// every log entry as one row, plus one padded screenful of rows, so the thumb can travel
		/// past the last entry.
		/// </summary>
		private void RenderScrollBar()
		{
			Lime.Rectangle logRect = this.GetLogRect();
			Lime.Rectangle rectangle = logRect;
			rectangle.A += this.LogPadding.TopLeft;
			rectangle.B -= this.LogPadding.BottomRight;
			// Example: a 300 px log, 297 px after padding, gives 13 visible rows. With 20 entries
			// rowCount is 33, contentHeight is 726, and the thumb height is 300 * 300/726, about
			// 124.
			int rowCount = this.log.Count + (int)(rectangle.Height / this.LogFontHeight);
			float contentHeight = (float)rowCount * this.LogFontHeight;
			float thumbHeight = logRect.Height * Mathf.Clamp(logRect.Height / contentHeight, 0f, 1f);
			// The offset grows with scrollPos, so scrolling back through older entries moves the
			// thumb upward, since its Y is measured from logRect.Height.
			float thumbOffset = logRect.Height * ((float)this.scrollPos / (float)rowCount);
			Lime.Vector2 thumbStart = new Lime.Vector2(logRect.B.X - this.scrollBarWidth, logRect.Height - thumbOffset - thumbHeight);
			Lime.Vector2 end = thumbStart + new Lime.Vector2(this.scrollBarWidth, thumbHeight);
			Lime.Renderer.DrawRect(thumbStart, end, this.ScrollBarColor);
		}

		/// <summary>
		/// Draws the list starting at the caret X, just under the input field, on one background
		/// sized to the widest row and the total height of all rows.
		/// </summary>
		private void RenderCompletionList(float caretPosX)
		{
			if (this.completions.Count == 0)
			{
				return;
			}
			// Each entry is as wide as its word plus " addition", or as its comment, whichever is
			// wider.
			float listWidth = this.completions.Select(delegate(Reznor.CommandParser.Completion c)
			{
				float wordWidth = this.render.MeasureText(c.Word + ((string.IsNullOrEmpty(c.Addition) ? string.Empty : (" " + c.Addition))), this.CompletionFontHeight).X;
				float commentWidth = string.IsNullOrEmpty(c.Comment) ? 0f : this.render.MeasureText(c.Comment, this.CompletionCommentFontHeight).X;
				return Math.Max(wordWidth, commentWidth);
			}).Max();
			// Each entry takes one word row, plus one comment row when a comment is present.
			float listHeight = this.completions.Sum((Reznor.CommandParser.Completion c) => this.CompletionFontHeight + (string.IsNullOrEmpty(c.Comment) ? 0f : this.CompletionCommentFontHeight));
			float rowY = this.GetLogRect().B.Y + this.InputFieldFontHeight;
			// The background extends 5 px beyond the text on each side.
			this.render.DrawRect(new Lime.Rectangle(caretPosX - 5f, rowY, caretPosX + listWidth + 5f, rowY + listHeight), this.CompletionBackground);
			foreach (Reznor.CommandParser.Completion completion in this.completions)
			{
				if (completion.Word != null)
				{
					this.render.DrawText(completion.Word, new Lime.Vector2(caretPosX, rowY), this.CompletionFontHeight, this.CompletionForeground);
				}
				if (!string.IsNullOrEmpty(completion.Addition))
				{
					// The addition is drawn right after the word. A space separates them only when
					// a word precedes it, which matches the width measured above.
					float x = this.render.MeasureText(completion.Word, this.CompletionFontHeight).X;
					string additionText = (string.IsNullOrEmpty(completion.Word) ? string.Empty : " ") + completion.Addition;
					this.render.DrawText(additionText, new Lime.Vector2(caretPosX + x, rowY), this.CompletionFontHeight, this.CompletionAdditionForeground);
				}
				rowY += this.CompletionFontHeight;
				if (!string.IsNullOrEmpty(completion.Comment))
				{
					this.render.DrawText(completion.Comment, new Lime.Vector2(caretPosX, rowY), this.CompletionCommentFontHeight, this.CompletionCommentForeground);
					rowY += this.CompletionCommentFontHeight;
				}
			}
		}

		/// <summary>
		/// Processing order within a frame: caret blink, repeat timers, typed text, Enter,
		/// Backspace and Delete, history, Tab, caret movement, then scrolling. Each change to the
		/// buffer rebuilds the completions at once, so later steps in the same frame see fresh
		/// ones.
		/// </summary>
		public void Update(float delta)
		{
			// Input is captured only while the console is open. When closed, it is released and
			// nothing else is processed.
			if (this.Opened)
			{
				this.input.Capture();
			}
			else
			{
				this.input.Release();
				return;
			}
			this.caretColor = this.InputFieldForeground;
			// The caret cycle is hidden for caretPulsePeriod (0.5 s), then visible for
			// caretShowTime (0.8 s), then both timers reset. On the reset frame the alpha is left
			// as InputFieldForeground's.
			if (this.caretHiddenElapsed > this.caretPulsePeriod)
			{
				if (this.caretShownElapsed > this.caretShowTime)
				{
					this.caretShownElapsed = 0f;
					this.caretHiddenElapsed = 0f;
				}
				else
				{
					this.caretColor.A = 255;
					this.caretShownElapsed += delta;
				}
			}
			else
			{
				this.caretColor.A = 0;
				this.caretHiddenElapsed += delta;
			}
			// Iterates backwards so RemoveAt does not skip entries. Timers advance here, before
			// IsRepeatedPressed reads them later in this frame.
			for (int i = this.repeatKeys.Count - 1; i >= 0; i--)
			{
				if (!this.input.IsPressed(this.repeatKeys[i].Key))
				{
					this.repeatKeys.RemoveAt(i);
				}
				else
				{
					this.repeatKeys[i].Elapsed += delta;
				}
			}
			// A null result means nothing was typed. A single disallowed character gives an empty
			// string, which still passes this check and rebuilds the completions.
			string typed = this.FilterInput(this.input.GetTextInput());
			if (typed != null)
			{
				this.inputBuffer = this.inputBuffer.Insert(this.caretPosition, typed);
				this.caretPosition = Mathf.Clamp(this.caretPosition + typed.Length, 0, this.inputBuffer.Length);
				this.ReportInputBufferChanged(this.inputBuffer);
			}
			// The submitted line goes into history and into the log before it runs, so any
			// messages the command logs appear after it. The field then resets to an empty, fresh
			// line.
			if (this.input.WasPressed(Lime.Key.Enter))
			{
				this.inputStory.Add(this.inputBuffer);
				this.Log(this.inputBuffer);
				this.Execute(this.inputBuffer);
				this.inputBuffer = string.Empty;
				this.inputStoryIndex = -1;
				this.caretPosition = 0;
				this.ReportInputBufferChanged(this.inputBuffer);
			}
			// Backspace removes the character before the caret and Delete the one at it. Both
			// repeat while held, and each is bounded by its own caret check.
			if (this.inputBuffer.Length > 0)
			{
				if (this.IsRepeatedPressed(Lime.Key.BackSpace) && this.caretPosition > 0)
				{
					this.inputBuffer = this.inputBuffer.Remove(this.caretPosition - 1, 1);
					this.caretPosition = Mathf.Clamp(this.caretPosition - 1, 0, this.inputBuffer.Length);
					this.ReportInputBufferChanged(this.inputBuffer);
				}
				if (this.IsRepeatedPressed(Lime.Key.Delete) && this.caretPosition < this.inputBuffer.Length)
				{
					this.inputBuffer = this.inputBuffer.Remove(this.caretPosition, 1);
					this.caretPosition = Mathf.Clamp(this.caretPosition, 0, this.inputBuffer.Length);
					this.ReportInputBufferChanged(this.inputBuffer);
				}
			}
			// Up moves to older entries and Down to newer ones. The index is clamped so Up on the
			// oldest entry, or Down on a fresh line, changes nothing. Example with history ["a",
			// "b"]: Up shows "b" (index 0), Up shows "a" (index 1), and Down returns to "b".
			if (this.inputStory.Count > 0)
			{
				int historyIndex = this.inputStoryIndex;
				if (this.input.WasPressed(Lime.Key.Up))
				{
					historyIndex++;
				}
				else if (this.input.WasPressed(Lime.Key.Down))
				{
					historyIndex--;
				}
				historyIndex = Mathf.Clamp(historyIndex, -1, this.inputStory.Count - 1);
				if (historyIndex != this.inputStoryIndex)
				{
					if (historyIndex == -1)
					{
						if (this.inputBufferBackup != null)
						{
							this.inputBuffer = this.inputBufferBackup;
							this.inputBufferBackup = null;
						}
					}
					else
					{
						// The typed line is saved only on the first step away from -1, so moving
						// between history entries does not overwrite the saved draft.
						if (this.inputBufferBackup == null)
						{
							this.inputBufferBackup = this.inputBuffer;
						}
						this.inputBuffer = this.inputStory[this.inputStory.Count - historyIndex - 1];
					}
					// The caret jumps to the end of whichever line is now shown.
					this.caretPosition = this.inputBuffer.Length;
					this.inputStoryIndex = historyIndex;
					this.ReportInputBufferChanged(this.inputBuffer);
				}
			}
			// Only completions with a real Index count, and Tab acts only when they all share one
			// word. The part of the word after Index is appended to the end of the buffer,
			// whatever the caret position. Example: typing "/he" with a route "help" gives Index
			// 2, so "lp" is appended.
			if (this.input.WasPressed(Lime.Key.Tab))
			{
				Reznor.CommandParser.Completion[] candidates = this.completions.Where((Reznor.CommandParser.Completion c) => c.Index != -1).ToArray<Reznor.CommandParser.Completion>();
				if (candidates.Length != 0 && candidates.All((Reznor.CommandParser.Completion c) => c.Word == candidates[0].Word))
				{
					Reznor.CommandParser.Completion completion = candidates[0];
					this.inputBuffer += completion.Word.Substring(completion.Index, completion.Word.Length - completion.Index);
					this.caretPosition = this.inputBuffer.Length;
					this.ReportInputBufferChanged(this.inputBuffer);
				}
			}
			if (this.IsRepeatedPressed(Lime.Key.Left))
			{
				this.caretPosition = Mathf.Clamp(this.caretPosition - 1, 0, this.inputBuffer.Length);
			}
			if (this.IsRepeatedPressed(Lime.Key.Right))
			{
				this.caretPosition = Mathf.Clamp(this.caretPosition + 1, 0, this.inputBuffer.Length);
			}
			// Scrolling moves two entries per wheel notch or page key and is clamped to the range
			// 0..log.Count - 1.
			if (this.input.WasPressed(Lime.Key.MouseWheelUp) || this.input.WasPressed(Lime.Key.PageUp))
			{
				this.scrollPos = Mathf.Clamp(this.scrollPos + 2, 0, this.log.Count - 1);
			}
			if (this.input.WasPressed(Lime.Key.MouseWheelDown) || this.input.WasPressed(Lime.Key.PageDown))
			{
				this.scrollPos = Mathf.Clamp(this.scrollPos - 2, 0, this.log.Count - 1);
			}
		}

		/// <summary>
		/// Returns true on the frame the key goes down. After the key has been held longer than
		/// repeatDelay, it returns true on every frame. The key is registered on first sight, and
		/// Update advances its timer from the next frame on.
		/// </summary>
		private bool IsRepeatedPressed(Lime.Key key)
		{
			if (!this.input.IsPressed(key))
			{
				return false;
			}
			Reznor.RepeatKey repeatKey = this.repeatKeys.FirstOrDefault((Reznor.RepeatKey r) => r.Key == key);
			if (repeatKey == null)
			{
				repeatKey = new Reznor.RepeatKey
				{
					Key = key,
					Elapsed = 0f
				};
				this.repeatKeys.Add(repeatKey);
			}
			return repeatKey.Elapsed > this.repeatDelay || this.input.WasPressed(repeatKey.Key);
		}

		/// <summary>
		/// The list is rebuilt from scratch, with each parser's suggestions appended in attach
		/// order.
		/// </summary>
		private void ReportInputBufferChanged(string buffer)
		{
			this.completions.Clear();
			using (List<Reznor.CommandParser>.Enumerator enumerator = this.parsers.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Reznor.CommandParser parser = enumerator.Current;
					this.completions.AddRange(parser.FetchCompletion(buffer));
				}
			}
		}

		/// <summary>
		/// Parse errors and unknown commands are logged and stop here. A parser that throws ends
		/// the search, so parsers later in the chain are not tried.
		/// </summary>
		private void Execute(string str)
		{
			Reznor.CommandParser.Result result = null;
			try
			{
				// Every parser is asked in turn until one returns a result. The first match is
				// kept.
				foreach (Reznor.CommandParser commandParser in this.parsers)
				{
					result = commandParser.Parse(str);
					if (result != null)
					{
						break;
					}
				}
			}
			catch (Exception ex)
			{
				this.Log("Error while parsing command: " + ex.Message);
				return;
			}
			if (result == null)
			{
				this.Log("Unknown command \"" + str + "\"");
				return;
			}
			// Errors raised while the command runs are logged with the command text and do not
			// propagate.
			try
			{
				result.Run();
			}
			catch (TargetInvocationException ex)
			{
				// Run reaches handler code through MethodInfo.Invoke, which wraps the handler's
				// exception. The inner message is the useful one.
				Exception cause = (ex.InnerException == null) ? ex : ex.InnerException;
				this.Log(string.Concat(new string[]
				{
					"Error while executing command \"",
					str,
					"\": ",
					cause.Message
				}));
			}
			catch (Exception ex)
			{
				this.Log("Error while executing command \"" + str + "\": " + ex.Message);
			}
		}

		/// <summary>
		/// Keeps only the characters CharAllowed accepts. Returns null for no input, so callers can
		/// tell "nothing typed" apart from "everything filtered out".
		/// </summary>
		private string FilterInput(string text)
		{
			if (text == null || text.Length == 0)
			{
				return null;
			}
			if (text.Length <= 1)
			{
				if (this.CharAllowed(text[0]))
				{
					return text;
				}
				return string.Empty;
			}
			else
			{
				StringBuilder stringBuilder = new StringBuilder();
				foreach (char c in text)
				{
					if (this.CharAllowed(c))
					{
						stringBuilder.Append(c);
					}
				}
				return stringBuilder.ToString();
			}
		}

		/// <summary>
		/// Accepts letters, digits, space and a fixed set of punctuation. Other characters,
		/// including quotes other than the double quote and control characters, are dropped from
		/// typed input.
		/// </summary>
		private bool CharAllowed(char ch)
		{
			return ch == '.' || ch == '-' || ch == ' ' || ch == '@' || ch == '&' || ch == '%' || ch == '$' || ch == '\"' || ch == ':' || ch == '_' || ch == '/' || ch == '\\' || ch == '*' || ch == '+' || ch == '^' || ch == '(' || ch == ')' || char.IsLetterOrDigit(ch);
		}

		/// <summary>
		/// Wraps one log entry at spaces to fit the area's width. Each word is measured once, and
		/// FetchNextLine uses these widths to consume words into rows.
		/// </summary>
		private List<string> SplitLine(Lime.Rectangle area, string line, float height)
		{
			List<string> lines = new List<string>();
			List<Tuple<string, Lime.Vector2>> words = (from s in line.Split(new char[]
			{
				' '
			})
			select new Tuple<string, Lime.Vector2>(s, this.render.MeasureText(s, height))).ToList<Tuple<string, Lime.Vector2>>();
			for (int i = 0; i < words.Count; i++)
			{
				// FetchNextLine leaves i on the last word it used, and the loop's i++ moves to the
				// first word of the next row.
				lines.Add(this.FetchNextLine(area, words, height, ref i));
			}
			return lines;
		}

		/// <summary>
		/// Grows the row one word at a time until its width, counting one space between words,
		/// reaches the area width or the words run out, then steps back to the last word that
		/// fitted. A single word wider than the area is returned alone, so every call consumes at
		/// least one word. Example: with words [w0, w1, w2] and only w0 + space + w1 fitting, the
		/// loop stops at index 2 and backs up to 1, giving "w0 w1".
		/// </summary>
		private string FetchNextLine(Lime.Rectangle area, List<Tuple<string, Lime.Vector2>> words, float height, ref int index)
		{
			float spaceWidth = this.render.MeasureText(" ", height).X;
			int lineStart = index;
			float lineWidth = words[index].Item2.X;
			while (lineWidth < area.Width && index < words.Count)
			{
				index++;
				lineWidth = spaceWidth * (float)(index - lineStart) + (from t in this.Range(words, lineStart, index)
				select t.Item2.X).Sum();
			}
			if (index != lineStart)
			{
				index--;
			}
			return string.Join(" ", (from t in this.Range(words, lineStart, index)
			select t.Item1).ToArray<string>());
		}

		/// <summary>
		/// Inclusive range from begin to end. Take clamps at the list end, so end may go one past
		/// the last index, as FetchNextLine does.
		/// </summary>
		private IEnumerable<T> Range<T>(List<T> l, int begin, int end)
		{
			return l.Skip(begin).Take(end - begin + 1);
		}

		/// <summary>
		/// A console command source. Parse returns null to pass the input to the next parser and
		/// throws to report a bad command. FetchCompletion contributes suggestions for the current
		/// buffer.
		/// </summary>
		public abstract class CommandParser
		{
			public abstract Reznor.CommandParser.Result Parse(string rawString);

			protected Reznor Console
			{
				get; private set;
			}

			public void OnLoad(Reznor console)
			{
				if (console == null)
				{
					throw new ArgumentNullException("console");
				}
				this.Console = console;
			}

			public virtual void OnConsoleOpening()
			{
			}

			public virtual void OnConsoleClosing()
			{
			}

			public virtual IEnumerable<Reznor.CommandParser.Completion> FetchCompletion(string rawString)
			{
				return new Reznor.CommandParser.Completion[0];
			}

			/// <summary>
			/// Index is the length of the prefix of Word already typed, so Tab appends Word from
			/// Index onward. -1 marks a hint that is shown but cannot be Tab-completed. Addition is
			/// drawn dimmer after Word, and Comment is drawn on its own row below.
			/// </summary>
			public class Completion
			{
				public int Index;
				public string Word;
				public string Addition;
				public string Comment;
			}

			/// <summary>
			/// Parsing and running are separate steps, so Execute can report errors from each step
			/// in its own way.
			/// </summary>
			public class Result
			{
				public Action Run;
			}
		}

		/// <summary>
		/// Marks a handler class. Shortcut is the command name typed after "/", and handlers that
		/// share a Shortcut have their methods merged.
		/// </summary>
		public class HandlerAttribute : Attribute
		{
			public readonly string Shortcut;
			public readonly string Comment;

			public HandlerAttribute(string shortcut, string comment = null)
			{
				if (shortcut == null)
				{
					throw new ArgumentNullException("shortcut");
				}
				this.Shortcut = shortcut;
				this.Comment = comment;
			}
		}

		/// <summary>
		/// CustomName is the subcommand expected as the first argument. Without one, the method
		/// handles the shortcut directly and receives every argument.
		/// </summary>
		public class HandlerMethodAttribute : Attribute
		{
			public readonly string CustomName;
			public readonly string Comment;

			public HandlerMethodAttribute(string customName = null, string comment = null)
			{
				this.CustomName = customName;
				this.Comment = comment;
			}
		}

		/// <summary>
		/// ValuesGetterName names a public parameterless method on the handler that returns
		/// string[] or HandlerMethodParameterMetadata[]. It supplies completion values for this
		/// parameter.
		/// </summary>
		public class HandlerMethodParameterAttribute : Attribute
		{
			public readonly string CustomName;
			public readonly string ValuesGetterName;

			public HandlerMethodParameterAttribute(string valuesGetterName = null, string customName = null)
			{
				this.CustomName = customName;
				this.ValuesGetterName = valuesGetterName;
			}
		}

		public class HandlerMethodParameterMetadata
		{
			public string Name;
			public string Comment;
		}

		/// <summary>
		/// Routes "/shortcut [method] args..." to attributed methods of attached handler objects,
		/// and suggests shortcuts, method names and argument values while typing.
		/// </summary>
		public class CommonCommandParser : Reznor.CommandParser
		{
			/// <summary>
			/// Maps each shortcut to all handler methods registered under it, possibly from several
			/// handler objects.
			/// </summary>
			private Dictionary<string, List<Reznor.CommonCommandParser.HandlerMethod>> cachedRoutes;

			public CommonCommandParser()
			{
				this.cachedRoutes = new Dictionary<string, List<Reznor.CommonCommandParser.HandlerMethod>>();
			}

			public void AttachHandler(object handler)
			{
				this.Cache(handler);
			}

			/// <summary>
			/// Validates the handler once and builds its routes up front. Any rule broken here
			/// throws at attach time, so Parse and FetchCompletion can rely on the cached data.
			/// </summary>
			private void Cache(object handler)
			{
				if (handler == null)
				{
					throw new ArgumentNullException("handler");
				}
				Type type = handler.GetType();
				if (!Attribute.IsDefined(type, typeof(Reznor.HandlerAttribute)))
				{
					throw new ArgumentException("HandlerAttribute must be defined.");
				}
				string shortcut = ((Reznor.HandlerAttribute)Attribute.GetCustomAttribute(type, typeof(Reznor.HandlerAttribute))).Shortcut;
				List<Reznor.CommonCommandParser.HandlerMethod> list = new List<Reznor.CommonCommandParser.HandlerMethod>();
				// Only public methods are returned by GetMethods without binding flags, so
				// non-public methods with the attribute are never registered.
				MethodInfo[] methods = handler.GetType().GetMethods();
				foreach (MethodInfo methodInfo in methods)
				{
					if (Attribute.IsDefined(methodInfo, typeof(Reznor.HandlerMethodAttribute), false))
					{
						Reznor.HandlerMethodAttribute handlerMethodAttribute = Attribute.GetCustomAttribute(methodInfo, typeof(Reznor.HandlerMethodAttribute)) as Reznor.HandlerMethodAttribute;
						if (methodInfo.ReturnType != typeof(void))
						{
							throw new Exception("Return type must be void.");
						}
						ParameterInfo[] parameters = methodInfo.GetParameters();
						Reznor.CommonCommandParser.HandlerMethodParameter[] handlerParameters = new Reznor.CommonCommandParser.HandlerMethodParameter[parameters.Length];
						for (int j = 0; j < handlerParameters.Length; j++)
						{
							ParameterInfo parameterInfo = parameters[j];
							Reznor.CommonCommandParser.HandlerMethodParameter handlerMethodParameter = new Reznor.CommonCommandParser.HandlerMethodParameter
							{
								Info = parameterInfo
							};
							if (Attribute.IsDefined(parameterInfo, typeof(Reznor.HandlerMethodParameterAttribute), false))
							{
								Reznor.HandlerMethodParameterAttribute handlerMethodParameterAttribute = Attribute.GetCustomAttribute(parameterInfo, typeof(Reznor.HandlerMethodParameterAttribute)) as Reznor.HandlerMethodParameterAttribute;
								handlerMethodParameter.CustomName = handlerMethodParameterAttribute.CustomName;
								if (handlerMethodParameterAttribute.ValuesGetterName != null)
								{
									MethodInfo fetchMethod = handler.GetType().GetMethod(handlerMethodParameterAttribute.ValuesGetterName);
									if (fetchMethod == null)
									{
										throw new Exception("Fetch variants function not found (" + methodInfo.Name + ", " + handlerMethodParameter.Name + ")");
									}
									if (fetchMethod.ReturnType != typeof(string[]) && fetchMethod.ReturnType != typeof(Reznor.HandlerMethodParameterMetadata[]))
									{
										throw new Exception("Fetch variants function must return array of strings or array of HandlerMethodParameterMetadata (" + methodInfo.Name + ", " + handlerMethodParameter.Name + ")");
									}
									if (fetchMethod.GetParameters().Length != 0)
									{
										throw new Exception("Fetch variants function must have no parameters (" + methodInfo.Name + ", " + handlerMethodParameter.Name + ")");
									}
									// A string[] getter is wrapped so that both getter kinds yield
									// metadata with only Name set. The getter is invoked each time
									// completions are fetched, not at attach time.
									if (fetchMethod.ReturnType != typeof(Reznor.HandlerMethodParameterMetadata[]))
									{
										handlerMethodParameter.ValuesGetter = (() => ((from n in (fetchMethod.Invoke(handler, new object[0]) as string[])
										select new Reznor.HandlerMethodParameterMetadata
										{
											Name = n
										}) as IEnumerable<Reznor.HandlerMethodParameterMetadata>));
									}
									else
									{
										handlerMethodParameter.ValuesGetter = (() => (fetchMethod.Invoke(handler, new object[0]) as Reznor.HandlerMethodParameterMetadata[]));
									}
								}
							}
							// An enum parameter with no explicit getter completes from its member
							// names, captured once here.
							if (handlerMethodParameter.ValuesGetter == null && parameterInfo.ParameterType.IsEnum)
							{
								string[] values = Enum.GetNames(handlerMethodParameter.Info.ParameterType);
								handlerMethodParameter.ValuesGetter = (() => (from n in values
								select new Reznor.HandlerMethodParameterMetadata
								{
									Name = n
								} into n
								select n));
							}
							handlerParameters[j] = handlerMethodParameter;
						}
						// Name comes from the attribute's CustomName rather than the method's own
						// name, so a method without one is unnamed and matches any first token.
						list.Add(new Reznor.CommonCommandParser.HandlerMethod
						{
							Handler = handler,
							Name = handlerMethodAttribute.CustomName,
							Info = methodInfo,
							Parameters = handlerParameters,
							Comment = handlerMethodAttribute.Comment
						});
					}
				}
				if (!this.cachedRoutes.ContainsKey(shortcut))
				{
					this.cachedRoutes.Add(shortcut, new List<Reznor.CommonCommandParser.HandlerMethod>());
				}
				this.cachedRoutes[shortcut].AddRange(list);
			}

			/// <summary>
			/// Returns null when the input is not for this parser: not starting with "/", a bare
			/// "/", or an unknown shortcut. Once a shortcut matches, a bad call throws instead.
			/// </summary>
			public override Reznor.CommandParser.Result Parse(string rawString)
			{
				if (rawString.Length == 0 || !rawString.StartsWith("/"))
				{
					return null;
				}
				if (rawString.Length == 1)
				{
					return null;
				}
				int spaceIndex = rawString.IndexOf(' ');
				string argLine = string.Empty;
				if (spaceIndex == -1)
				{
					spaceIndex = rawString.Length;
				}
				else
				{
					// Everything after the first space is the argument line. Example: "/cfg set a
					// 1" gives key "cfg", argLine "set a 1", tokens ["set", "a", "1"] and
					// methodName "set".
					argLine = rawString.Substring(spaceIndex + 1, rawString.Length - spaceIndex - 1).Trim();
				}
				string[] tokens = new string[0];
				string methodName = null;
				if (argLine.Trim().Length != 0)
				{
					tokens = this.ParseArgs(argLine).ToArray<string>();
					methodName = tokens[0];
				}
				string key = rawString.Substring(1, spaceIndex - 1);
				if (!this.cachedRoutes.ContainsKey(key))
				{
					return null;
				}
				// Candidates are the methods named like the first token plus every unnamed method.
				// A named method takes the tokens after its name, and an unnamed one takes all of
				// them.
				Reznor.CommonCommandParser.HandlerMethod[] candidates = this.cachedRoutes[key].Where((Reznor.CommonCommandParser.HandlerMethod m) => m.Name == methodName || m.Name == null).ToArray<Reznor.CommonCommandParser.HandlerMethod>();
				if (candidates.Length == 0)
				{
					return null;
				}
				Reznor.CommandParser.Result result = null;
				for (int i = 0; i < candidates.Length; i++)
				{
					Reznor.CommonCommandParser.HandlerMethod method = candidates[i];
					string[] args = (method.Name == null) ? tokens : tokens.Skip(1).ToArray<string>();
					// Only arity is checked before conversion. Strings pass through, int and float
					// use Parse with the current culture, and enums match by member name. Any
					// other parameter type throws.
					if (method.Parameters.Length == args.Length)
					{
						try
						{
							object[] parameters = new object[method.Parameters.Length];
							for (int j = 0; j < method.Parameters.Length; j++)
							{
								Type parameterType = method.Parameters[j].Info.ParameterType;
								if (parameterType == typeof(string))
								{
									parameters[j] = args[j];
								}
								else if (parameterType == typeof(int))
								{
									parameters[j] = int.Parse(args[j]);
								}
								else if (parameterType == typeof(float))
								{
									parameters[j] = float.Parse(args[j]);
								}
								else
								{
									if (!parameterType.IsEnum)
									{
										throw new Exception("Unknown parameter type for \"" + method.Parameters[j].Name + "\".");
									}
									parameters[j] = Enum.Parse(parameterType, args[j]);
								}
							}
							result = new Reznor.CommandParser.Result
							{
								Run = delegate
								{
									method.Info.Invoke(method.Handler, parameters);
								}
							};
						}
						catch (Exception ex)
						{
							// A failed conversion is fatal only when there is a single candidate.
							// Otherwise the next overload is tried.
							if (candidates.Length == 1)
							{
								throw new Exception("Invalid parameters: " + ex.Message);
							}
							continue;
						}
						break;
					}
				}
				if (result == null)
				{
					throw new Exception("Couldn't find suitable method.");
				}
				return result;
			}

			/// <summary>
			/// Splits on spaces outside double quotes. Quotes toggle quoting and are not kept, and
			/// runs of spaces are skipped. The last token is always yielded, even when empty, so "a
			/// " gives ["a", ""]. That empty trailing token is how FetchCompletion knows a new
			/// argument has begun.
			/// </summary>
			private IEnumerable<string> ParseArgs(string argLine)
			{
				StringBuilder sb = new StringBuilder();
				bool quoteArg = false;
				int lastIndex;
				// Setting lastIndex to i and continuing at lastIndex + 1 simply steps one
				// character at a time.
				for (int i = 0; i < argLine.Length; i = lastIndex + 1)
				{
					char c = argLine[i];
					if (!quoteArg && c == ' ')
					{
						if (sb.Length != 0)
						{
							yield return sb.ToString();
							sb.Clear();
						}
					}
					else if (c == '"')
					{
						quoteArg = !quoteArg;
					}
					else
					{
						sb.Append(c);
					}
					lastIndex = i;
				}
				yield return sb.ToString();
				yield break;
			}

			/// <summary>
			/// Chooses the kind of suggestion from how much has been typed. Before any space it
			/// suggests shortcuts. With one argument token it suggests method names and signatures.
			/// After that it suggests values for the parameter under the cursor.
			/// </summary>
			public override IEnumerable<Reznor.CommandParser.Completion> FetchCompletion(string rawString)
			{
				List<Reznor.CommandParser.Completion> completions = new List<Reznor.CommandParser.Completion>();
				if (rawString.Length == 0 || !rawString.StartsWith("/"))
				{
					return completions;
				}
				int spaceIndex = rawString.IndexOf(' ');
				string args = string.Empty;
				if (spaceIndex == -1)
				{
					spaceIndex = rawString.Length;
				}
				else
				{
					args = args = rawString.Substring(spaceIndex, rawString.Length - spaceIndex);
				}
				string handlerName = rawString.Substring(1, spaceIndex - 1);
				if (args.Length == 0)
				{
					// Suggests every shortcut that extends the typed prefix. An exact match is
					// left out, so nothing is offered once the name is complete. Index is the
					// typed length, so Tab can append the rest.
					foreach (KeyValuePair<string, List<Reznor.CommonCommandParser.HandlerMethod>> route in from kv in this.cachedRoutes
					where kv.Key.StartsWith(handlerName) && kv.Key != handlerName
					select kv)
					{
						completions.Add(new Reznor.CommandParser.Completion
						{
							Word = route.Key,
							Index = handlerName.Length
						});
					}
					return completions;
				}
				// args keeps its leading space here. ParseArgs skips that space, so tokens[0] is
				// the first word after the handler name.
				string[] tokens = this.ParseArgs(args).ToArray<string>();
				string typedName = tokens[0];
				if (tokens.Length == 1)
				{
					// Only the exactly matching shortcut is used here. Named methods that extend
					// the typed word get a signature such as "(System.Int32 count)" as their
					// addition, and unnamed methods appear as hint-only signature rows.
					using (IEnumerator<Reznor.CommonCommandParser.HandlerMethod> enumerator = this.cachedRoutes.Where((KeyValuePair<string, List<Reznor.CommonCommandParser.HandlerMethod>> kv) => kv.Key == handlerName).SelectMany((KeyValuePair<string, List<Reznor.CommonCommandParser.HandlerMethod>> kv) => kv.Value).GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							Reznor.CommonCommandParser.HandlerMethod method = enumerator.Current;
							if (method.Name != null)
							{
								if (method.Name.StartsWith(typedName) && method.Name != typedName)
								{
									completions.Add(new Reznor.CommandParser.Completion
									{
										Word = method.Name,
										Index = typedName.Length,
										Addition = string.Format("({0})", string.Join(", ", (from p in method.Parameters
										select string.Format("{0} {1}", p.Info.ParameterType, p.Name)).ToArray<string>())),
										Comment = method.Comment
									});
								}
							}
							else
							{
								completions.Add(new Reznor.CommandParser.Completion
								{
									Word = string.Empty,
									Index = -1,
									Addition = string.Format("({0})", string.Join(", ", (from p in method.Parameters
									select string.Format("{0} {1}", p.Info.ParameterType, p.Name)).ToArray<string>())),
									Comment = method.Comment
								});
							}
						}
						return completions;
					}
				}
				// The last token is the argument being typed. Example: "/cfg set " parses to
				// ["set", ""], so argIndex is 1.
				int argIndex = tokens.Length - 1;
				// Only the first route found whose key starts with the typed shortcut is consulted
				// for parameter suggestions.
				foreach (Reznor.CommonCommandParser.HandlerMethod method in (from kv in this.cachedRoutes
				where kv.Key.StartsWith(handlerName)
				select kv).Take(1).SelectMany((KeyValuePair<string, List<Reznor.CommonCommandParser.HandlerMethod>> kv) => kv.Value))
				{
					if (method.Name != null)
					{
						// The first parsed token is the method name, so argument index argIndex maps
						// to parameter argIndex - 1 of a named method. For "/cfg set a", argIndex is 2 and
						// parameter 1 is asked for.
						int paramIndex = argIndex - 1;
						if (paramIndex < method.Parameters.Length && method.Name == typedName)
						{
							Reznor.CommonCommandParser.HandlerMethodParameter handlerMethodParameter = method.Parameters[paramIndex];
							// A parameter with no value source gets a hint-only row showing its
							// type name.
							if (handlerMethodParameter.ValuesGetter == null)
							{
								completions.Add(new Reznor.CommandParser.Completion
								{
									Word = string.Empty,
									Index = -1,
									Addition = handlerMethodParameter.Info.ParameterType.ToString()
								});
							}
							else
							{
								string arg = tokens[argIndex];
								// Offers values that extend the typed argument but are not equal
								// to it. Each value's comment, or else the parameter type, is
								// shown as the addition.
								foreach (Reznor.HandlerMethodParameterMetadata handlerMethodParameterMetadata in handlerMethodParameter.ValuesGetter().Where((Reznor.HandlerMethodParameterMetadata m) => m.Name.StartsWith(arg) && m.Name != arg))
								{
									completions.Add(new Reznor.CommandParser.Completion
									{
										Word = handlerMethodParameterMetadata.Name,
										Index = arg.Length,
										Addition = ((handlerMethodParameterMetadata.Comment == null) ? handlerMethodParameter.Info.ParameterType.ToString() : handlerMethodParameterMetadata.Comment)
									});
								}
							}
						}
					}
					else if (argIndex < method.Parameters.Length)
					{
						string arg = tokens[argIndex];
						Reznor.CommonCommandParser.HandlerMethodParameter handlerMethodParameter = method.Parameters[argIndex];
						if (handlerMethodParameter.ValuesGetter == null)
						{
							completions.Add(new Reznor.CommandParser.Completion
							{
								Word = string.Empty,
								Index = -1,
								Addition = handlerMethodParameter.Info.ParameterType.ToString()
							});
						}
						else
						{
							foreach (Reznor.HandlerMethodParameterMetadata handlerMethodParameterMetadata in handlerMethodParameter.ValuesGetter().Where((Reznor.HandlerMethodParameterMetadata m) => m.Name.StartsWith(arg) && m.Name != arg))
							{
								completions.Add(new Reznor.CommandParser.Completion
								{
									Word = handlerMethodParameterMetadata.Name,
									Index = arg.Length,
									Addition = ((handlerMethodParameterMetadata.Comment == null) ? handlerMethodParameter.Info.ParameterType.ToString() : handlerMethodParameterMetadata.Comment)
								});
							}
						}
					}
				}
				return completions;
			}

			private class HandlerMethodParameter
			{
				public string CustomName;
				public ParameterInfo Info;
				public Func<IEnumerable<Reznor.HandlerMethodParameterMetadata>> ValuesGetter;
				public string Comment;

				/// <summary>
				/// The name used in error messages and completion signatures. It falls back to the
				/// reflected parameter name when no custom name is set.
				/// </summary>
				public string Name
				{
					get
					{
						if (this.CustomName != null)
						{
							return this.CustomName;
						}
						return this.Info.Name;
					}
				}
			}

			private class HandlerMethod
			{
				/// <summary>
				/// The object the method is invoked on. Name is null for an unnamed method.
				/// </summary>
				public object Handler;
				public string Name;
				public MethodInfo Info;
				public Reznor.CommonCommandParser.HandlerMethodParameter[] Parameters;
				public string Comment;
			}
		}

		/// <summary>
		/// Capture and Release are called every frame depending on Opened. IsPressed reports a held
		/// key and WasPressed a press on this frame. GetTextInput returns this frame's typed text,
		/// or null or empty when there is none.
		/// </summary>
		public interface IInputEngine
		{
			void Capture();
			void Release();
			bool IsPressed(Lime.Key key);
			bool WasPressed(Lime.Key key);
			bool WasReleased(Lime.Key key);
			string GetTextInput();
		}

		/// <summary>
		/// Each Render call makes one Prepare, then draw calls, then one Flush. MeasureText's X is
		/// used as text width for layout, wrapping and caret placement.
		/// </summary>
		public interface IRenderEngine
		{
			void Prepare();
			Lime.Vector2 MeasureText(string text, float fontHeight);
			void DrawText(string text, Lime.Vector2 position, float fontHeight, Lime.Color4 color);
			void DrawRect(Lime.Rectangle rect, Lime.Color4 color);
			void Flush();
		}

		/// <summary>
		/// Padding per side. TopLeft is added to a rectangle's top-left corner and BottomRight is
		/// subtracted from its bottom-right corner to shrink it.
		/// </summary>
		public struct Offset
		{
			public float Left;
			public float Right;
			public float Top;
			public float Bottom;

			public Lime.Vector2 TopLeft
			{
				get
				{
					return new Lime.Vector2(this.Left, this.Top);
				}
			}

			public Lime.Vector2 BottomRight
			{
				get
				{
					return new Lime.Vector2(this.Right, this.Bottom);
				}
			}
		}

		public struct LogEntry
		{
			public string Data;

			public LogEntry(string data)
			{
				this.Data = data;
			}
		}

		/// <summary>
		/// A class rather than a struct, so the Elapsed updates in Update change the stored entry
		/// in repeatKeys.
		/// </summary>
		private class RepeatKey
		{
			public Lime.Key Key;
			public float Elapsed;
		}
	}
}
