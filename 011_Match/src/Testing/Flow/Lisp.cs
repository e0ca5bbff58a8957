/*
 * Parses and evaluates a small Lisp dialect and keeps a text log of what it prints or reports.
 * Parse tokenizes the source with one regex built from the TokenType patterns, places the shared
 * Utils text in front, wraps everything in a begin call and builds a tree of SymbolNode and
 * ListNode values. Eval walks that tree lazily as an iterator: special forms are handled inline,
 * and any other list becomes a call to a LambdaNode, either a built-in from globalEnv or a closure
 * over the env it was made in. Int, float or double objects coming out of nested evaluation are
 * forwarded upward unchanged, and the last Node yielded is taken as the value. CurRow, CurColumn
 * and currentLambda are shared static state, set during evaluation and read when nodes are built
 * and errors are formatted.
 */
using Lime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Match.Testing.Flow
{
	internal static class Lisp
	{
		/// <summary>
		/// Invoked by print with the joined text after it has been logged; null means no listener.
		/// </summary>
		public static Action<string> onPrint;

		#region numeric common type routines
		/// <summary>
		/// Callers run CalcCommonType first, so in the Int case every token is known to parse as an
		/// int.
		/// </summary>
		private static IEnumerable<int> SelectInt(List<Node> items)
		{
			return items.Select(node => int.Parse(node.AsSymbol.token, CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Used only in the Float case, after CalcCommonType has checked that every token parses as
		/// a float.
		/// </summary>
		private static IEnumerable<float> SelectFloat(List<Node> items)
		{
			return items.Select(node => float.Parse(node.AsSymbol.token, CultureInfo.InvariantCulture));
		}
		#endregion

		/// <summary> Set when log event has occurred </summary>
		public static bool WarningsPresent { get; set; }

		/// <summary> Contains texts of events of last run </summary>
		public static string LogBuffer { get; set; }

		/// <summary>
		/// Case-insensitive prefix test: "[Error] x" or "warning: y" sets the flag, but text with
		/// the word later on does not. The flag is only OR-ed here, so once set it stays set until
		/// the setter clears it.
		/// </summary>
		private static void CheckTextForWarnings(string text)
		{
			var txt = text.ToLower();
			WarningsPresent |= txt.StartsWith("warning") || txt.StartsWith("[warning") || txt.StartsWith("error") || txt.StartsWith("[error");
		}

		/// <summary> Log message </summary>
		/// <param name="text"> Message </param>
		/// <param name="write"> If enabled, the message will be written in lime debug output </param>
		/// <param name="fail"> If enabled, a warning or error in the text marks the run </param>
		public static void Log(string text, bool write = true, bool fail = true)
		{
			// The check runs whether or not the text is written, and every call is appended to
			// LogBuffer with a trailing newline.
			if (fail) {
				CheckTextForWarnings(text);
			}
			if (write) {
				Logger.Write(text);
			}
			LogBuffer += text + "\n";
		}

		/// <summary>
		/// Same as Log with write off and fail on: the text reaches only the buffer and the warning
		/// check.
		/// </summary>
		public static void LogToBuffer(string text)
		{
			CheckTextForWarnings(text);
			LogBuffer += text + "\n";
		}

		/// <summary>
		/// Picks the type that every argument fits: Int when all tokens parse as integers, else
		/// Float when all parse as floats, else Error. ("1" "2") is Int; for ("1" "2.5") the int
		/// loop stops at "2.5" and the float loop passes, giving Float. A ListNode or LambdaNode
		/// met by the first loop gives Error. An empty list passes both loops and counts as Int.
		/// </summary>
		private static CommonType CalcCommonType(List<Node> l)
		{
			bool isInt = true;
			bool isFloat = true;

			foreach (var node in l) {
				if (!(node is SymbolNode)) {
					return CommonType.Error;
				}
				int intVar;
				if (!int.TryParse(node.AsSymbol.token, NumberStyles.Integer, CultureInfo.InvariantCulture, out intVar)) {
					isInt = false;
					break;
				}
			}
			foreach (var node in l) {
				float floatVar;
				// Sign, decimal point, thousands separators and exponent are allowed, so "1e3" and
				// "1,000" count as floats even though the int loop rejects them.
				if (!float.TryParse(node.AsSymbol.token, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out floatVar)) {
					isFloat = false;
					break;
				}
			}

			if (isInt) {
				return CommonType.Int;
			}
			if (isFloat) {
				return CommonType.Float;
			}
			return CommonType.Error;
		}

		/// <summary>
		/// Position of the head of the call most recently started by EvalHelper; nodes built
		/// without an explicit position take these values, and error messages report them.
		/// </summary>
		public static int CurRow { get; private set; }
		public static int CurColumn { get; private set; }

		public static string AddCodePosition(string msg)
		{
			return AddCodePosition(msg, CurRow, CurColumn);
		}

		/// <summary>
		/// Formats "row:column:msg". Negative rows belong to the Utils text that Parse puts in
		/// front, so they are shifted back to Utils' own numbering and prefixed "UTILS:". With a
		/// Utils of one newline, row -1 becomes -1 + 1 + 1 = 1, giving "UTILS:1:col:msg".
		/// </summary>
		private static string AddCodePosition(string msg, int row, int column)
		{
			var format = "{0}:{1}:{2}";
			if (row < 0) {
				row += Utils.Count(c => c == '\n') + 1;
				format = "UTILS:" + format;
			}

			return string.Format(format, row, column, msg);
		}

		/// <summary>
		/// Sums in the common type: (+ 1 2.5) gives "3.5", and an empty call is Int and gives "0".
		/// Enumerable.Sum over ints is checked, so an overflowing int sum throws OverflowException.
		/// </summary>
		private static IEnumerable<object> PlusImpl(List<Node> l)
		{
			var common_type = CalcCommonType(l);
			switch (common_type) {
				case CommonType.Int:
					var sum_int = 0;
					sum_int += SelectInt(l).Sum();
					yield return new SymbolNode(sum_int.ToString(CultureInfo.InvariantCulture));
					break;
				case CommonType.Float:
					var sum_float = 0.0f;
					sum_float += SelectFloat(l).Sum();
					yield return new SymbolNode(sum_float.ToString(CultureInfo.InvariantCulture));
					break;
				case CommonType.Error:
					// Exception here resolves to the nested Lisp.Exception, which prefixes the
					// message with the current lambda's name and position.
					throw new Exception("`+`: " + InvalidArgumentsMsg(l));
			}
		}

		/// <summary>
		/// Joins the argument tokens with no separator, so (. "a" 1 "b") gives "a1b". A list or
		/// lambda argument throws.
		/// </summary>
		private static IEnumerable<object> ConcatImpl(List<Node> l)
		{
			var result = "";
			foreach (var node in l) {
				if (!(node is SymbolNode)) {
					throw new Exception("`.`: " + InvalidArgumentsMsg(l));
				}
				result += (node as SymbolNode).token;
			}
			yield return new SymbolNode(result);
		}

		private static IEnumerable<object> MinusImpl(List<Node> l)
		{
			if (l.Count == 0) { throw new Exception("`-`: must have at least one argument"); }
			// With one argument a "0" is inserted in front, so (- 5) is 0 - 5 = -5; this changes
			// the argument list itself. Otherwise it folds left: (- 10 3 2) is (10 - 3) - 2 = 5.
			if (l.Count == 1) { l.Insert(0, new SymbolNode("0")); }
			var common_type = CalcCommonType(l);
			switch (common_type) {
				case CommonType.Int:
					var ints = SelectInt(l).ToList();
					var result = ints[0];
					ints.RemoveAt(0);
					result = ints.Aggregate(result, (current, i) => current - i);
					yield return new SymbolNode(result.ToString(CultureInfo.InvariantCulture));
					break;
				case CommonType.Float:
					var floats = SelectFloat(l).ToList();
					var result_f = floats[0];
					floats.RemoveAt(0);
					result_f = floats.Aggregate(result_f, (current, i) => current - i);
					yield return new SymbolNode(result_f.ToString(CultureInfo.InvariantCulture));
					break;
				case CommonType.Error:
					throw new Exception("`-`: " + InvalidArgumentsMsg(l));
			}
		}

		/// <summary>
		/// Folds a product starting from 1, so an empty call gives "1" and (* 2 1.5) is Float and
		/// gives "3".
		/// </summary>
		private static IEnumerable<object> MulImpl(List<Node> l)
		{
			var common_type = CalcCommonType(l);
			switch (common_type) {
				case CommonType.Int:
					var result_int = SelectInt(l).Aggregate(1, (current, i) => current * i);
					yield return new SymbolNode(result_int.ToString(CultureInfo.InvariantCulture));
					break;
				case CommonType.Float:
					var result_float = SelectFloat(l).Aggregate(1.0f, (current, i) => current * i);
					yield return new SymbolNode(result_float.ToString(CultureInfo.InvariantCulture));
					break;
				case CommonType.Error:
					throw new Exception("`*`: " + InvalidArgumentsMsg(l));
			}
		}

		private static IEnumerable<object> SqrtImpl(List<Node> l)
		{
			// The single argument is parsed as a float whatever its form, so the result is always
			// float text.
			if (l.Count != 1) { throw new Exception("`sqrt`: must have exactly one argument"); }
			var result = l[0].AsSymbol.ToFloat().Sqrt();
			yield return new SymbolNode(result.ToString(CultureInfo.InvariantCulture));
		}

		private static IEnumerable<object> DivImpl(List<Node> l)
		{
			if (l.Count == 0) { throw new Exception("`/`: must have at least one argument"); }
			// (/ 4) becomes 1 / 4. In the Int case division truncates, so (/ 4) is 0 and (/ 7 2)
			// is 3, and a zero divisor throws DivideByZeroException. (/ 7.0 2) is Float and gives
			// "3.5", and a float zero divisor yields an infinite value instead of an error.
			if (l.Count == 1) { l.Insert(0, new SymbolNode("1")); }
			var common_type = CalcCommonType(l);
			switch (common_type) {
				case CommonType.Int:
					var ints = SelectInt(l).ToList();
					var result = ints.First();
					ints.RemoveAt(0);
					result = ints.Aggregate(result, (current, i) => current / i);
					yield return new SymbolNode(result.ToString(CultureInfo.InvariantCulture));
					break;
				case CommonType.Float:
					var floats = SelectFloat(l).ToList();
					var result_f = floats.First();
					floats.RemoveAt(0);
					result_f = floats.Aggregate(result_f, (current, i) => current / i);
					yield return new SymbolNode(result_f.ToString(CultureInfo.InvariantCulture));
					break;
				case CommonType.Error:
					throw new Exception("`/`: " + InvalidArgumentsMsg(l));
			}
		}

		/// <summary>
		/// Lists the argument texts joined by commas, e.g. "invalid argument(s)(a,1)".
		/// </summary>
		private static string InvalidArgumentsMsg(List<Node> l)
		{
			return string.Format("invalid argument(s)({0})", string.Join(",", l.Select(n => n.ToString()).ToArray()));
		}

		/// <summary>
		/// Compares raw token text, not numbers, so (= 1 1) gives "True" but (= 1 1.0) gives
		/// "False". The result is bool.ToString output, "True" or "False".
		/// </summary>
		private static IEnumerable<object> EqImpl(List<Node> l)
		{
			var last_val = "";
			var result = true;
			foreach (var node in l) {
				var cur_val = node.AsSymbol.token;
				result &= last_val == "" || last_val == cur_val;
				last_val = cur_val;
			}
			yield return new SymbolNode(result.ToString());
		}

		/// <summary>
		/// Operator text, used only in error messages.
		/// </summary>
		private static Dictionary<ComparisonFunction, string> comparisonFunctionNames = new Dictionary<ComparisonFunction, string> {
			{ ComparisonFunction.Greater, ">"},
			{ ComparisonFunction.Less, "<"},
			{ ComparisonFunction.Equal, "=" },
			{ ComparisonFunction.NotEqual, "!=" },
			{ ComparisonFunction.GreaterOrEqual, ">=" },
			{ ComparisonFunction.LessOrEqual, "<=" }
		};

		/// <summary>
		/// Predicates for the Int case, one per operator.
		/// </summary>
		private static Dictionary<ComparisonFunction, Func<int, int, bool>> intComparisonFunctions = new Dictionary<ComparisonFunction, Func<int, int, bool>> {
			{ ComparisonFunction.Greater, (a, b) => a > b},
			{ ComparisonFunction.Less, (a, b) => a < b},
			{ ComparisonFunction.Equal, (a, b) => a == b},
			{ ComparisonFunction.NotEqual, (a, b) => !(a == b)},
			{ ComparisonFunction.GreaterOrEqual, (a, b) => a >= b},
			{ ComparisonFunction.LessOrEqual, (a, b) => a <= b}
		};

		/// <summary>
		/// Predicates for the Float case, one per operator.
		/// </summary>
		private static Dictionary<ComparisonFunction, Func<float, float, bool>> floatComparisonFunctions = new Dictionary<ComparisonFunction, Func<float, float, bool>> {
			{ ComparisonFunction.Greater, (a, b) => a > b},
			{ ComparisonFunction.Less, (a, b) => a < b},
			{ ComparisonFunction.Equal, (a, b) => a == b},
			{ ComparisonFunction.NotEqual, (a, b) => !(a == b)},
			{ ComparisonFunction.GreaterOrEqual, (a, b) => a >= b},
			{ ComparisonFunction.LessOrEqual, (a, b) => a <= b}
		};

		/// <summary>
		/// Chains the comparison over neighbouring pairs: (&lt; 1 2 3) tests 1&lt;2 and 2&lt;3 and
		/// gives "True", while (&lt; 1 3 2) gives "False". Fewer than two arguments throw before
		/// any parsing. The "True"/"False" results are accepted by bool.Parse in if.
		/// </summary>
		private static IEnumerable<object> ComparisonImplHelper(List<Node> l, ComparisonFunction fun)
		{
			if (l.Count < 2) {
				throw new Exception("invalid argument count: `{0}` function accepts 2+ arguments".Format(comparisonFunctionNames[fun]));
			}
			var common_type = CalcCommonType(l);
			switch (common_type) {
				case CommonType.Int:
					var comparison = intComparisonFunctions[fun];
					var ints = SelectInt(l).ToList();
					var last_int = ints[0];
					var result = true;
					for (int i = 1; i < ints.Count; ++i) {
						result &= comparison(last_int, ints[i]);
						last_int = ints[i];
					}
					yield return new SymbolNode(result.ToString());
					break;
				case CommonType.Float:
					var float_comparison = floatComparisonFunctions[fun];
					var floats = SelectFloat(l).ToList();
					var last_float = floats[0];
					var result_float = true;
					for (int i = 1; i < floats.Count; ++i) {
						result_float &= float_comparison(last_float, floats[i]);
						last_float = floats[i];
					}
					yield return new SymbolNode(result_float.ToString());
					break;
				case CommonType.Error:
					throw new Exception(("`{0}`: " + InvalidArgumentsMsg(l)).Format(comparisonFunctionNames[fun]));
			}
		}

		/// <summary>
		/// Of the comparisons, only &gt; and &lt; are registered in globalEnv; both wrappers just
		/// re-yield the helper's result.
		/// </summary>
		private static IEnumerable<object> GrImpl(List<Node> l)
		{
			foreach (var i in ComparisonImplHelper(l, ComparisonFunction.Greater)) {
				yield return i;
			}
		}

		private static IEnumerable<object> LeImpl(List<Node> l)
		{
			foreach (var i in ComparisonImplHelper(l, ComparisonFunction.Less)) {
				yield return i;
			}
		}

		/// <summary>
		/// Concatenates each argument's ToString without separators, logs it so that a line
		/// starting with "warning" or "error" sets WarningsPresent, notifies onPrint, and returns
		/// the text as a symbol.
		/// </summary>
		private static IEnumerable<object> PrintImpl(List<Node> l)
		{
			var result = "";
			foreach (var i in l) {
				result += i.ToString();
			}
			Log(result);
			onPrint?.Invoke(result);
			yield return new SymbolNode(result);
		}

		private static IEnumerable<object> BeginImpl(List<Node> l)
		{
			// EvalHelper has already evaluated every argument in order, so this returns the value
			// of the last one; a begin with no arguments throws from Last. Parse wraps the whole
			// program in begin, so the program's value is that of its last top-level form.
			yield return l.Last();
		}

		private static IEnumerable<object> ListImpl(List<Node> l)
		{
			// The new node holds the argument list itself, not a copy.
			var res = new ListNode {
				items = l
			};
			yield return res;
		}

		private static IEnumerable<object> GetIImpl(List<Node> l)
		{
			if (l.Count != 2) { throw new Exception("`get-i` accepts two argument of types (`list`, `integer`)"); }
			var list = l[0] as ListNode;
			if (list == null) { throw new Exception("`get-i` argument must be of type `list`"); }
			// The index is zero-based and must be integer text; an index outside the list throws
			// from the list indexer.
			var i = (l[1] as SymbolNode).ToInt();
			yield return list[i];
		}

		private static IEnumerable<object> CountImpl(List<Node> l)
		{
			if (l.Count != 1) { throw new Exception("`Count` accepts one argument of type `list`"); }
			var list = l[0] as ListNode;
			if (list == null) { throw new Exception("`Count` argument must be of type `list`"); }
			yield return new SymbolNode(list.items.Count.ToString());
		}

		/// <summary>
		/// Calls the first argument with the rest, then, while the result is a LambdaNode, calls
		/// that with no arguments. A function that returns a (lambda () ...) thunk in place of a
		/// recursive call therefore runs in this loop instead of inside the previous call. Numeric
		/// objects are forwarded as elsewhere, and the last non-numeric value of the final call is
		/// returned.
		/// </summary>
		private static IEnumerable<object> TrampolineImpl(List<Node> l)
		{
			var fun = l[0] as LambdaNode;
			var args = l.GetRange(1, l.Count - 1);
			Node result = null;
			foreach (var t in fun.Exec(args)) {
				if (IsNumber(t)) {
					yield return t;
				} else {
					result = t as Node;
				}
			}
			while (result is LambdaNode) {
				fun = result as LambdaNode;
				foreach (var t in fun.Exec(new List<Node>())) {
					if (IsNumber(t)) {
						yield return t;
					} else {
						result = t as Node;
					}
				}
			}
			yield return result;
		}

		private static IEnumerable<object> LengthImpl(List<Node> l)
		{
			if (l.Count != 1) { throw new Exception("`length` accepts one argument"); }
			// Counts the characters of the token text.
			yield return new SymbolNode(l[0].AsSymbol.token.Length.ToString());
		}

		private static IEnumerable<object> SubstringImpl(List<Node> l)
		{
			if (l.Count != 3) { throw new Exception("`substring` accepts 3 arguments (string, startIndex, length)"); }
			// Zero-based start and a length, as in string.Substring, so (substring "hello" 1 3)
			// gives "ell"; out-of-range values throw ArgumentOutOfRangeException.
			var ind = l[1].AsSymbol.ToInt();
			var len = l[2].AsSymbol.ToInt();
			yield return new SymbolNode(l[0].AsSymbol.token.Substring(ind, len));
		}

		private static IEnumerable<object> FindStringImpl(List<Node> l)
		{
			if (l.Count != 2) { throw new Exception("`find_string` accepts 2 arguments (string, substring)"); }
			var text = l[0].AsSymbol.token;
			var substring = l[1].AsSymbol.token;
			// Zero-based index of the first occurrence, or "-1" when absent: (find_string "hello"
			// "ll") gives "2".
			yield return new SymbolNode(text.IndexOf(substring).ToString());
		}

		private static IEnumerable<object> AddToListImpl(List<Node> l)
		{
			if (l.Count != 2) { throw new Exception("`add_to_list` accepts two argument of types (`list`, `element`)"); }
			var list = l[0] as ListNode;
			if (list == null) { throw new Exception("`add_to_list` argument must be of type `list`"); }
			// Appends in place and returns the same node, so every variable bound to this list
			// sees the new element.
			list.items.Add(l[1]);
			yield return list;
		}

		/// <summary>
		/// Returns the dictionary in the chain that holds the name, following Env.outer links
		/// outward. globalEnv is a plain Dictionary with no outer link, so the search ends there. A
		/// miss throws a Lisp.Exception naming the variable.
		/// </summary>
		private static Dictionary<string, Node> envFind(Dictionary<string, Node> env, string variable)
		{
			if (env.ContainsKey(variable)) {
				return env;
			}
			if (env is Env) {
				var outer = (env as Env).outer;
				if (outer == null) { throw new Exception("`{0}` couldn't be found in environment", variable); }
				return envFind(outer, variable);
			}
			throw new Exception("`{0}` couldn't be found in environment", variable);
		}

		/// <summary>
		/// Same lookup, but a miss yields null instead of an exception.
		/// </summary>
		private static Dictionary<string, Node> tryEnvFind(Dictionary<string, Node> env, string variable)
		{
			Dictionary<string, Node> result = null;
			try {
				result = envFind(env, variable);
			} catch { }
			return result;
		}

		public static IEnumerable<object> ReevalLastFun()
		{
			// Repeats the call most recently started by EvalHelper, in the same env; head and
			// arguments are evaluated again, so their side effects repeat.
			foreach (var result in EvalHelper(LastFunCall, LastEnv)) {
				yield return result;
			}
		}

		/// <summary>
		/// Overwritten at the start of every EvalHelper, so with nested calls the one started last
		/// wins.
		/// </summary>
		private static ListNode LastFunCall = null;
		private static Dictionary<string, Node> LastEnv = null;

		/// <summary>
		/// Evaluates a call: the head first, then the arguments left to right, forwarding numeric
		/// objects as they appear; the last Node from the head is taken as the function. The
		/// undefined-function check comes only after the arguments, so their side effects happen
		/// even when the head is not a lambda.
		/// </summary>
		private static IEnumerable<object> EvalHelper(ListNode ln, Dictionary<string, Node> env = null)
		{
			LastFunCall = ln;
			LastEnv = env;
			// Set before anything is evaluated, so nodes created and errors raised during this
			// call report its position.
			CurColumn = ln.First.Column;
			CurRow = ln.First.Row;
			LambdaNode fun = null;
			foreach (var node in Eval(ln.items.First(), env)) {
				if (IsNumber(node)) {
					yield return node;
				} else {
					fun = node as LambdaNode;
				}
			}
			var args = new List<Node>();
			for (var i = 1; i < ln.items.Count; ++i) {
				foreach (var node_unevaled in Eval(ln.items[i], env)) {
					if (IsNumber(node_unevaled)) {
						yield return node_unevaled;
					} else {
						args.Add(node_unevaled as Node);
					}
				}
			}
			if (fun == null) {
				throw new Exception(ln.items.First()?.ToString() + " is undefined");
			}
			foreach (var subres in fun.Exec(args)) {
				yield return subres;
			}
		}

		public static IEnumerable<object> Eval(Node node, Dictionary<string, Node> env = null)
		{
			// A null env means globalEnv, so top-level define writes there and top-level lambdas
			// capture it.
			env = env ?? globalEnv;
			// A symbol bound anywhere in the chain evaluates to its bound node; any other symbol
			// evaluates to itself, which is how numbers and string literals act as values. String
			// literals are symbols too, so a literal equal to a bound name returns that binding.
			if (node is SymbolNode) {
				var var_name = (node as SymbolNode).token;
				Dictionary<string, Node> specific_env;
				specific_env = tryEnvFind(env, var_name);
				if (specific_env != null) {
					yield return specific_env[var_name];
				} else {
					yield return node;
				}
			} else if (node is ListNode) {
				var ln = node as ListNode;
				// An empty list evaluates to itself. A list with a symbol head is checked for a
				// special form; any other head, such as a nested call, goes straight to a call.
				if (ln.Empty) { yield return ln; } else if (ln.items[0].AsSymbol != null) {
					var kw = ln.items[0].AsSymbol.token;
					// define evaluates the expression and binds the result in the current env,
					// shadowing any outer binding of the name.
					if (kw == "define") {
						Exception.ThrowIf(ln.items.Count < 3, "check define syntax (define variable expr)");
						var variable = ln.items[1].AsSymbol;
						var expr = ln.items[2];
						foreach (var expr_evaled in Eval(expr, env)) {
							if (IsNumber(expr_evaled)) {
								yield return expr_evaled;
							} else {
								var expr_unevaled = expr_evaled as Node;
								env[variable.token] = expr_unevaled;
								yield return expr_unevaled;
							}
						}
					} else if (kw == "quote") {
						// Returns the second item unevaluated.
						Exception.ThrowIf(ln.items.Count < 2, "check quote syntax (quote expr)");
						yield return ln.items[1];
					} else if (kw == "eval") {
						// Evaluates the second item once in the current env; its result is not
						// evaluated again.
						Exception.ThrowIf(ln.items.Count < 2, "check eval syntax (eval expr)");
						foreach (var x in Eval(ln.items[1], env)) {
							yield return x;
						}
					} else if (kw == "if") {
						// The condition must evaluate to a symbol that bool.Parse accepts, such as
						// "True" or "false" (any case). Without an else branch, a false condition
						// gives "false".
						Exception.ThrowIf(ln.items.Count < 3, "check if syntax (if cond then_block else_block");
						Node cond = ln.items[1];
						Node conseq = ln.items[2];
						Node alt = null;
						if (ln.items.Count > 3) {
							alt = ln.items[3];
						}
						Node cond_evaled = null;
						foreach (var cond_part in Eval(cond, env)) {
							if (IsNumber(cond_part)) {
								yield return cond_part;
							} else {
								cond_evaled = cond_part as Node;
							}
						}
						var cond_result = bool.Parse(cond_evaled.AsSymbol.token);
						var node_unevaled = cond_result ? conseq : alt;
						if (node_unevaled != null) {
							foreach (var x in Eval(node_unevaled, env)) {
								yield return x;
							}
						} else {
							yield return new SymbolNode("false");
						}
					} else if (kw == "set!") {
						// Changes the binding in the dictionary where the name is found, which may
						// be an outer one, and throws if the name is unbound everywhere.
						Exception.ThrowIf(ln.items.Count < 3, "check set! syntax (set! variable expr)");
						var variable = ln.items[1].AsSymbol.token;
						var expr = ln.items[2];
						foreach (var expr_evaled in Eval(expr, env)) {
							if (IsNumber(expr_evaled)) {
								yield return expr_evaled;
							} else {
								envFind(env, variable)[variable] = expr_evaled as Node;
								yield return expr_evaled as Node;
							}
						}
					} else if (kw == "lambda") {
						// The closure keeps env itself, not a copy, so later defines in that env
						// are visible to its body. Items after the body are ignored; only a note
						// is logged, placed at the first extra item.
						Exception.ThrowIf(ln.items.Count < 3, "check lambda syndax (lambda (p1 p2 p3 p4 pn) body)");
						var arg_names = ln.items[1];
						var body = ln.items[2];
						if (ln.items.Count > 3) {
							Log(AddCodePosition(String.Format("POSSIBLE BUG IN LISP CODE: lambda takes only 2 arguments but {0} given", ln.items.Count - 1), ln.items[3].Row, ln.items[3].Column));
						}
						yield return new LambdaNode(arg_names, body, env, ln.items[0].Row, ln.items[0].Column);
					} else {
						// Any other head symbol is a function call.
						foreach (var x in EvalHelper(ln, env)) {
							yield return x;
						}
					}
				} else {
					foreach (var x in EvalHelper(ln, env)) {
						yield return x;
					}
				}
			}
		}

		// Patterns

		private class PatternAttribute : Attribute
		{
			public readonly string Pattern;
			public PatternAttribute(string pattern)
			{
				Pattern = pattern;
			}
		}

		/// <summary>
		/// Reads the PatternAttribute on the enum member by reflection; every TokenType member
		/// needs one, or indexing attributes fails.
		/// </summary>
		private static string GetPattern(TokenType tokenType)
		{
			var memberInfo = typeof(TokenType).GetMember(tokenType.ToString());
			var attributes = memberInfo[0].GetCustomAttributes(typeof(PatternAttribute), false);
			return ((PatternAttribute)attributes[0]).Pattern;
		}

		// Parser

		public static Node Parse(string input)
		{
			// Rows are numbered so that the first input line is row 1. With n newlines in Utils,
			// the "(begin" line is row -1 - n, Utils spans -n to 0, and input starts after the
			// next newline. For Utils with one newline, begin is at -2, Utils at -1 and 0, and
			// input at 1.
			var column = 1;
			var row = -1 - Utils.Count(c => c == '\n');
			// The trailing "\n)" closes the begin and also gives a comment on the last input line
			// the newline its pattern requires.
			input = "(begin \n" + Utils + "\n" + input + "\n)";
			var tokenTypes = (TokenType[])Enum.GetValues(typeof(TokenType));
			var tokens = new List<Token>();
			// The alternatives come in enum order, so earlier patterns win at the same position:
			// Newline beats Whitespace, StringLiteral beats Text, and Invalid's "." catches any
			// other character. Each alternative is one named group, so group k (k ≥ 1) maps to
			// tokenTypes[k - 1].
			var regex = new Regex(tokenTypes.Select(t => "(?<" + t.ToString() + ">" + GetPattern(t) + ")").Aggregate((a, b) => a + "|" + b));
			foreach (System.Text.RegularExpressions.Match match in regex.Matches(input)) {
				var groupIndex = 0;
				var tokenType = TokenType.Invalid;
				// Group 0 is the whole match and is skipped.
				foreach (Group group in match.Groups) {
					if (group.Success && groupIndex > 0) {
						tokenType = tokenTypes[groupIndex - 1];
						break;
					}
					groupIndex++;
				}
				if (tokenType == TokenType.Invalid) {
					throw new InvalidOperationException(AddCodePosition("unknown token '" + input[0].ToString() + "'", row, column));
				}
				// Whitespace, newlines and comments produce no token but still advance the
				// position below.
				if (tokenType != TokenType.Whitespace && tokenType != TokenType.Newline && tokenType != TokenType.Comment) {
					var token = new Token {
						Column = column,
						Row = row,
						Type = tokenType,
						Value = match.Value
					};
					// Quotes are stripped and escapes decoded, so "a\tb" becomes a, a tab, then b.
					if (tokenType == TokenType.StringLiteral) {
						token.Value = token.Value.Substring(1, token.Value.Length - 2);
						token.Value = Regex.Unescape(token.Value);
					}
					tokens.Add(token);
				}
				// A comment match includes its newline, so it also ends the line.
				if (tokenType == TokenType.Newline || tokenType == TokenType.Comment) {
					column = 1;
					row++;
				} else {
					column += match.Value.Length;
				}
			}
			// Reversed so BuildAst can take tokens from the end of the list.
			tokens.Reverse();
			return BuildAst(tokens);
		}

		/// <summary>
		/// Consumes one expression from the end of the reversed token list. A "(" starts a list
		/// that is filled by recursive calls up to the matching ")", which is then removed; any
		/// other token becomes a positioned SymbolNode. "(a (b))" gives a list of a and a list of
		/// b. Running out of tokens reports the unclosed "(", and a stray ")" is an error.
		/// </summary>
		private static Node BuildAst(List<Token> tokens)
		{
			if (tokens.Count == 0) {
				throw new InvalidOperationException("unexpected EOF");
			}
			var token = tokens.Last();
			tokens.RemoveAt(tokens.Count - 1);
			if (token.Type == TokenType.LParen) {
				var list = new ListNode(token.Row, token.Column);
				while (tokens.Count != 0 && tokens.Last().Type != TokenType.RParen) {
					list.items.Add(BuildAst(tokens));
				}
				if (tokens.Count == 0) {
					throw new InvalidOperationException(AddCodePosition("unclosed '" + token.Value + "'", token.Row, token.Column));
				}
				tokens.RemoveAt(tokens.Count - 1);
				return list;
			}
			if (token.Type == TokenType.RParen) {
				throw new InvalidOperationException(AddCodePosition("unexpected '" + token.Value + "'", token.Row, token.Column));
			}
			return new SymbolNode(token.Value, token.Row, token.Column);
		}

		/// <summary>
		/// Declaration order is both the match priority and the group numbering of the regex in
		/// Parse.
		/// </summary>
		enum TokenType
		{
			[PatternAttribute(@"\n")]
			Newline,
			[PatternAttribute(@"\s")]
			Whitespace,
			[PatternAttribute(@"\(")]
			LParen,
			[PatternAttribute(@"\)")]
			RParen,
			[PatternAttribute(@";.*?\r?\n")]
			Comment,
			/// <summary>
			/// Quoted text on one line. A backslash before a quote keeps that quote from closing
			/// the literal, and two quotes together form the empty literal.
			/// </summary>
			[PatternAttribute(@"""(?:.*?[^\\])??""")]
			StringLiteral,
			/// <summary>
			/// Any run without whitespace, parentheses or semicolons: names, numbers and operators
			/// alike.
			/// </summary>
			[PatternAttribute(@"[^\s)(;]+")]
			Text,
			[PatternAttribute(@".")]
			Invalid
		}

		struct Token
		{
			public TokenType Type;
			public string Value;
			public int Row;
			public int Column;
		};

		/// <summary>
		/// Row and Column point into the parsed source, or, for values built at run time, to the
		/// call being evaluated.
		/// </summary>
		public abstract class Node
		{
			public int Row;
			public int Column;

			public SymbolNode AsSymbol { get { return this as SymbolNode; } }

			public LambdaNode AsLambda { get { return this as LambdaNode; } }

			public Node(int row, int column)
			{
				Row = row;
				Column = column;
			}
		}

		/// <summary>
		/// One token of any kind (name, number, boolean text or string literal), kept as text and
		/// parsed when used.
		/// </summary>
		public class SymbolNode : Node
		{
			public string token;

			/// <summary>
			/// Takes its position from the call currently being evaluated.
			/// </summary>
			public SymbolNode(string aToken) : base(CurRow, CurColumn)
			{
				token = aToken;
			}

			public SymbolNode(string aToken, int row, int column) : base(row, column)
			{
				token = aToken;
			}

			public override string ToString()
			{
				return token;
			}

			public float ToFloat()
			{
				return float.Parse(token, CultureInfo.InvariantCulture);
			}

			public int ToInt()
			{
				return int.Parse(token, CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// Either a built-in, with lambda set and argNames, body and env left null, or a closure
		/// over argNames, body and env.
		/// </summary>
		public class LambdaNode : Node
		{
			public Func<List<Node>, IEnumerable<object>> lambda;
			public Node argNames;
			public Node body;
			public Dictionary<string, Node> env;

			public LambdaNode(Node anArgNames, Node aBody, Dictionary<string, Node> anEnv, int row, int column) : base(row, column)
			{
				argNames = anArgNames;
				body = aBody;
				env = anEnv;
			}

			/// <summary>
			/// Sets currentLambda so that a Lisp.Exception raised during the call names this
			/// function. A closure binds parameters by position in a fresh Env whose outer is the
			/// captured env; argNames must be a ListNode. Extra arguments are ignored, and missing
			/// ones throw from the list indexer.
			/// </summary>
			public IEnumerable<object> Exec(List<Node> argValues)
			{
				currentLambda = this;
				if (lambda != null) {
					foreach (var subres in lambda(argValues)) {
						yield return subres;
					}
				} else {
					var cur_env = new Env();
					cur_env.outer = env;
					for (var i = 0; i < (argNames as ListNode).items.Count; ++i) {
						cur_env[(argNames as ListNode).items[i].ToString()] = argValues[i];
					}
					foreach (var subres in Eval(body, cur_env)) {
						yield return subres;
					}
				}
				// Reached only after the caller has consumed every result.
				currentLambda = null;
			}

			public LambdaNode(Func<List<Node>, IEnumerable<object>> aLambda) : base(CurRow, CurColumn)
			{
				lambda = aLambda;
			}
		}

		public class ListNode : Node, IEnumerable
		{
			public List<Node> items = new List<Node>();

			public Boolean Empty { get { return items.Count == 0; } }

			public Node this[int key]
			{
				get { return items[key]; }
				set { items[key] = value; }
			}

			/// <summary>
			/// Throws on an empty list.
			/// </summary>
			public Node First { get { return items.First(); } }

			public ListNode(int row, int column) : base(row, column)
			{
			}

			public ListNode() : base(Lisp.CurRow, Lisp.CurColumn)
			{
			}

			public IEnumerator GetEnumerator()
			{
				return items.GetEnumerator();
			}
		}

		/// <summary>
		/// One call frame; outer links to the env the lambda captured, so the chain ends at
		/// globalEnv.
		/// </summary>
		private class Env : Dictionary<string, Node>
		{
			public Dictionary<string, Node> outer;
		};

		private enum CommonType
		{
			Int,
			Float,
			Error
		}

		private enum ComparisonFunction
		{
			Greater,
			Less,
			Equal,
			NotEqual,
			GreaterOrEqual,
			LessOrEqual
		}

		/// <summary>
		/// Inside Lisp, "new Exception" refers to this type. Every message is prefixed with
		/// CurrentLambdaName(), giving "row:column:name: msg" or "&lt;current_lambda_is_null&gt;:
		/// msg".
		/// </summary>
		public class Exception : System.Exception
		{
			public Exception(string msg = "") : base(String.Format("{0}: {1}", CurrentLambdaName(), msg)) { }

			public Exception(string format, params object[] args) : this(String.Format(format, args)) { }

			public static void ThrowIf(bool condition, string msg)
			{
				if (condition) {
					throw new Lisp.Exception(msg);
				}
			}

			public static void ThrowIf(bool condition, string format, params object[] args)
			{
				if (condition) {
					throw new Lisp.Exception(format, args);
				}
			}
		}

		private static LambdaNode currentLambda = null;

		/// <summary>
		/// Searches the lambda's captured env, then its outer ones, for a key whose value is this
		/// same LambdaNode object, and the first match wins. Built-ins have a null env, so their
		/// search starts at globalEnv. A lambda bound to no name gives the not-found marker.
		/// </summary>
		public static string CurrentLambdaName()
		{
			if (currentLambda == null) {
				return "<current_lambda_is_null>";
			}
			var cur_env = currentLambda.env ?? globalEnv;
			while (cur_env != null) {
				foreach (var p in cur_env) {
					if (p.Value == currentLambda) {
						return AddCodePosition(p.Key, CurRow, CurColumn);
					}
				}
				if (cur_env is Env) {
					cur_env = (cur_env as Env).outer;
				} else {
					cur_env = null;
				}
			}
			return "<current_lambda_not_found_in_environment>";
		}

		/// <summary>
		/// Built-ins available to every program. Eval uses this when given no env, and every
		/// closure chain ends here; top-level define adds to it or replaces entries.
		/// </summary>
		public static Dictionary<string, Node> globalEnv = new Dictionary<string, Node>
		{
			{ "+", new LambdaNode(PlusImpl)},
			{ "-", new LambdaNode(MinusImpl)},
			{ "*", new LambdaNode(MulImpl)},
			{ "/", new LambdaNode(DivImpl)},
			{ "=", new LambdaNode(EqImpl)},
			{ ">", new LambdaNode(GrImpl)},
			{ "<", new LambdaNode(LeImpl)},
			{ "print", new LambdaNode(PrintImpl)},
			{ "begin", new LambdaNode(BeginImpl)},
			{ ".", new LambdaNode(ConcatImpl)},
			{ "list", new LambdaNode(ListImpl) },
			{ "get-i", new LambdaNode(GetIImpl) },
			{ "count", new LambdaNode(CountImpl) },
			{ "sqrt", new LambdaNode(SqrtImpl) },
			{ "trampoline", new LambdaNode(TrampolineImpl) },
			{ "length", new LambdaNode(LengthImpl) },
			{ "substring", new LambdaNode(SubstringImpl) },
			{ "find_string", new LambdaNode(FindStringImpl) },
			{ "add_to_list", new LambdaNode(AddToListImpl) }
		};

		/// <summary>
		/// Identifies the raw numeric objects that evaluation forwards upward instead of treating
		/// as values.
		/// </summary>
		public static Predicate<object> IsNumber = o => o is int || o is float || o is double;
		/// <summary>
		/// Source placed by Parse in front of every program; errors in it are reported with the
		/// "UTILS:" prefix.
		/// </summary>
		public static string Utils = "";
	}
}
