/*
 * Reads config text line by line, cuts off "//" comments, and turns each remaining line into a
 * statement through the first block parser whose start key matches, or else the first field parser
 * that matches. Block statements go on a stack, so later statements nest inside them until an
 * "End" line or a parser's end key pops them. Statements outside any block go into the caller's
 * root list. Parse is lazy, so nothing is read until its result is enumerated, and unclosed blocks
 * are reported only after the last line. Statement parsers read the current key, value and line
 * through a context that must belong to this parser instance.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Match.ConfigParser
{
	public class Parser
	{
		/// <summary>
		/// Closes the innermost open block, whatever its kind; the comparison is ordinal, so "end"
		/// does not match.
		/// </summary>
		const string UniversalEndStatement = "End";
		/// <summary>
		/// Searched for anywhere after "//", so "Speed: 5 // IgnoreErrors" sets ignoreErrors for
		/// that line only.
		/// </summary>
		const string IgnoreErrorsCommentSign = "IgnoreErrors";

		IEnumerable<BlockStatementParser> blockParsers;
		IEnumerable<FieldStatementParser> fieldParsers;

		ParserContext context;
		/// <summary>
		/// Open blocks with the innermost on top; a new stack is made on each Parse call.
		/// </summary>
		Stack<BlockStatement> blockStack;

		/// <summary>
		/// Per-line state read through ParserContext; it is set before a statement parser runs and
		/// reflects only the line being handled.
		/// </summary>
		internal string line;
		internal int lineNum;

		internal string currentKey;
		internal string currentValue;

		internal bool ignoreErrors;

		internal CommonValueParser valueParser;

		/// <summary>
		/// Stack enumeration starts at the top, so this yields the innermost enclosing using block,
		/// or null when there is none.
		/// </summary>
		public UsingBlockStatement CurrentUsingStatement => blockStack.OfType<UsingBlockStatement>().FirstOrDefault();

		public Parser(
			CommonValueParser valueParser,
			IEnumerable<BlockStatementParser> blockParsers,
			IEnumerable<FieldStatementParser> fieldParsers)
		{
			this.valueParser = valueParser;
			this.blockParsers = blockParsers;
			this.fieldParsers = fieldParsers;
		}

		public IEnumerable<Statement> Parse(IEnumerable<string> lines, ParserContext context, List<Statement> roots = null)
		{
			// Because this is an iterator, the ownership check and the stack reset run only when
			// enumeration begins, not when Parse is called.
			this.context = context;
			if (context.parser != this) {
				throw new InvalidOperationException("Context doesn't belong to current parser");
			}
			blockStack = new Stack<BlockStatement>();
			foreach (var s in ParseLines(lines, roots)) {
				yield return s;
			}
		}

		IEnumerable<Statement> ParseLines(IEnumerable<string> lines, List<Statement> roots = null)
		{
			// Counts every physical line, including blank and comment-only ones, so reported
			// numbers match the source.
			lineNum = 0;
			foreach (var line in lines) {
				lineNum++;

				if (!TryParseLine(line, lineNum, out var s)) {
					continue;
				}

				// The statement is attached before any push, so a new block lands in its parent
				// and only the following lines land inside it.
				if (!blockStack.TryPeek(out var currentBlock)) {
					roots?.Add(s);
				} else {
					currentBlock.AddStatement(s);
				}

				if (s is BlockStatement block) {
					blockStack.Push(block);
				}

				yield return s;
			}

			// Checked only after the last line, so the whole input is consumed before an unclosed
			// block is reported.
			if (blockStack.Count > 0) {
				// Reverse lists the outermost block first.
				context.Error($"Reached the end but there are some amount ({blockStack.Count}) of not ended blocks: \n{string.Join("\n", blockStack.Reverse().Select(b => $"{b.Line} at line {b.LineNum}"))}\n");
			}
		}

		bool TryParseLine(string line, int lineNum, out Statement outStatement)
		{
			outStatement = null;

			ReadOnlySpan<char> lineSpan = line;

			int pos = lineSpan.IndexOf("//");

			// Uses pos as it stands when called, which by then is the ':' index, so "Speed: 5"
			// gives "5" and a trailing colon gives an empty value.
			string MakeValue(ReadOnlySpan<char> lineSpan) =>
				pos == lineSpan.Length - 1 ? string.Empty : lineSpan.Slice(pos + 1, lineSpan.Length - pos - 1).TrimStart().ToString();

			// Reset for every line, so the marker never carries over to the next line.
			ignoreErrors = false;
			if (pos >= 0) {
				ignoreErrors = lineSpan.Slice(pos, lineSpan.Length - pos).IndexOf(IgnoreErrorsCommentSign) >= 0;
				lineSpan = lineSpan.Slice(0, pos);
			}

			lineSpan = lineSpan.Trim();
			if (lineSpan.Length == 0) {
				return false;
			}

			// Cleared before the end check so an end line does not expose the previous line's key
			// and value.
			currentKey = null;
			currentValue = null;
			this.line = line;
			this.lineNum = lineNum;

			// A bare end line such as "End" pops a block and yields no statement.
			if (CheckEndingStatement(lineSpan)) {
				return false;
			}

			// Only the first colon splits, so "Time: 12:30" has key "Time" and value "12:30".
			pos = lineSpan.IndexOf(':');
			if (pos < 0) {
				context.Warning($"Value separator ':' expected but nothing found, potential block ending '{lineSpan.ToString()}'");
				return false;
			}

			var keySpan = lineSpan.Slice(0, pos).TrimEnd();

			// Lets the key alone close a block, so "End:" also works as an end line.
			if (CheckEndingStatement(keySpan)) {
				return false;
			}

			// Block parsers are tried before field parsers and the first match wins, so list order
			// decides which parser handles a key.
			BlockStatementParser chosenBlockParser = null;
			foreach (var parser in blockParsers) {
				if (parser.MatchStart(keySpan)) {
					chosenBlockParser = parser;
					break;
				}
			}

			if (chosenBlockParser != null) {
				// Key and value must be stored before Parse, because the chosen parser reads them
				// through the context.
				currentKey = keySpan.ToString();
				currentValue = MakeValue(lineSpan);
				outStatement = chosenBlockParser.Parse(context);
				return true;
			}

			FieldStatementParser chosenFieldParser = null;
			foreach (var parser in fieldParsers) {
				if (parser.Match(keySpan)) {
					chosenFieldParser = parser;
					break;
				}
			}
			if (chosenFieldParser != null) {
				currentKey = keySpan.ToString();
				currentValue = MakeValue(lineSpan);
				outStatement = chosenFieldParser.Parse(context);
				return true;
			}

			// The line is skipped and parsing continues.
			context.Warning($"No field parser found for key '{keySpan.ToString()}'");

			return false;
		}

		/// <summary>
		/// Returns true whenever the text is an end key, even if there was no block to pop, so that
		/// line is consumed either way.
		/// </summary>
		bool CheckEndingStatement(ReadOnlySpan<char> statement)
		{
			void TryPop(ReadOnlySpan<char> s)
			{
				// If the context's Error does not throw, the method returns without popping and
				// parsing goes on.
				if (!blockStack.Any()) {
					context.Error($"Found end statement '{s.ToString()}' but no blocks were started");
					return;
				}
				blockStack.Pop();
			}

			if (UniversalEndStatement.AsSpan().Equals(statement, StringComparison.Ordinal)) {
				TryPop(statement);
				return true;
			}

			foreach (var parser in blockParsers) {
				if (parser.MatchEnd(statement)) {
					TryPop(statement);
					return true;
				}
			}

			return false;
		}
	}
}
