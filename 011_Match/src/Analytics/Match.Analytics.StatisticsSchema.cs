/*
 * Nested classes each hold an optional pair of values named denom and num, and turn that pair into
 * an indented text dump or an NSDictionary for the Foundation layer. Every class that has a
 * ToString(StringBuilder, int) first calls HasValue. The pair is printed as a braced block only
 * when at least one side is set, and as "<empty>" otherwise. ToNSDictionary creates its dictionary
 * only once a value is present, so a pair with neither side set produces null rather than an empty
 * dictionary. Integer pairs are stored as NSString text, while float pairs are stored as NSNumber,
 * so readers of the dictionary see a different value type depending on the class.
 */
using Foundation;
using System.Text;

namespace Match.Analytics
{
	public partial class StatisticsSchema
	{
		public partial class Data
		{
			public partial class EventData
			{
				public partial class Closeness
				{
					public partial class Match_arounds
					{
						/// <summary>
						/// Builds the dictionary form of this pair by checking denom and then num.
						/// Each value is converted with ToString() and wrapped in an NSString, so
						/// the dictionary holds text rather than numbers. Returns null when neither
						/// field is set.
						/// </summary>
						public NSDictionary ToNSDictionary()
						{
							// Starts as null so that a pair with no values yields null, which lets
							// callers tell an absent pair from an empty one.
							NSMutableDictionary nSMutableDictionary = null;
							if (denom.HasValue)
							{
								// Lazy creation: this is the first field checked, so the
								// dictionary is always still null here. The same guard is repeated
								// before num, so whichever field is set first creates it.
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key = new NSString("denom");
								// The value is stored as text. For example, denom = 12 becomes the
								// NSString "12", not an NSNumber.
								NSString value = new NSString(denom.Value.ToString());
								Utility.TryAdd(nSMutableDictionary, key, value);
							}
							// Checked independently of denom. With only num = 5 set, the result
							// holds a single entry under "num" and no "denom" key.
							if (num.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key2 = new NSString("num");
								NSString value2 = new NSString(num.Value.ToString());
								Utility.TryAdd(nSMutableDictionary, key2, value2);
							}
							// Returns null if both fields were empty, or the dictionary holding
							// one or two entries.
							return nSMutableDictionary;
						}
					}

					public partial class Hidden_objects
					{
						/// <summary>
						/// Optional; null means the value was never set and is left out of both the
						/// text and the dictionary output.
						/// </summary>
						public int? denom;

						/// <summary>
						/// Optional and independent of denom; either field may be set without the
						/// other.
						/// </summary>
						public int? num;

						/// <summary>
						/// True when at least one of the two fields is set. ToString uses it to
						/// choose between the braced block and "&lt;empty&gt;".
						/// </summary>
						public bool HasValue()
						{
							return denom.HasValue || num.HasValue;
						}

						/// <summary>
						/// Appends to the caller's builder instead of returning a string, so it can
						/// be nested inside a larger dump. The depth argument sets the indentation
						/// of the closing brace, and field lines use depth + 1. For example, denom
						/// = 3, num = 7 and depth 0 produce "{\n", an indent of one level with
						/// "denom = 3\n", the same for "num = 7\n", then "}". No newline follows
						/// the closing brace, so the caller controls what comes next.
						/// </summary>
						public void ToString(StringBuilder sb, int depth = 0)
						{
							if (HasValue())
							{
								// The opening brace gets no indent of its own, because the caller
								// has already placed the text at the current position, for example
								// after a "name = " prefix.
								sb.Append("{\n");
								if (denom.HasValue)
								{
									// Each field line is indented one level deeper than the
									// closing brace, which keeps nested blocks visually aligned.
									sb.AppendIdent(depth + 1);
									sb.Append("denom = ");
									sb.Append(denom.Value);
									sb.Append('\n');
								}
								if (num.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("num = ");
									sb.Append(num.Value);
									sb.Append('\n');
								}
								// The closing brace is indented at the caller's depth so that it
								// lines up with the line that opened the block.
								sb.AppendIdent(depth);
								sb.Append('}');
							}
							else
							{
								// Marker written when neither field is set; no braces or newline
								// are written in this case.
								sb.Append("<empty>");
							}
						}

						/// <summary>
						/// Same shape as the other dictionary builders: each set field becomes one
						/// entry keyed by its name, and the result is null if none are set. Values
						/// are int.ToString() text wrapped in NSString.
						/// </summary>
						public NSDictionary ToNSDictionary()
						{
							NSMutableDictionary nSMutableDictionary = null;
							if (denom.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key = new NSString("denom");
								// Integer stored as text. For example, num = -4 is stored as the
								// string form of -4.
								NSString value = new NSString(denom.Value.ToString());
								Utility.TryAdd(nSMutableDictionary, key, value);
							}
							if (num.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key2 = new NSString("num");
								NSString value2 = new NSString(num.Value.ToString());
								Utility.TryAdd(nSMutableDictionary, key2, value2);
							}
							// Null when both fields are null; callers must handle that before
							// adding this result to a parent dictionary.
							return nSMutableDictionary;
						}
					}

					public partial class Score
					{
						/// <summary>
						/// Integer value, so the dictionary gets a string entry for it, not an
						/// NSNumber.
						/// </summary>
						public int? denom;

						public int? num;

						/// <summary>
						/// Either field being set is enough for the braced form to be printed.
						/// </summary>
						public bool HasValue()
						{
							return denom.HasValue || num.HasValue;
						}

						/// <summary>
						/// Same output layout as the other pairs. With only num = 2 set at depth 1,
						/// it writes "{\n", a depth-2 indent with "num = 2\n", a depth-1 indent,
						/// then "}".
						/// </summary>
						public void ToString(StringBuilder sb, int depth = 0)
						{
							if (HasValue())
							{
								sb.Append("{\n");
								if (denom.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("denom = ");
									sb.Append(denom.Value);
									sb.Append('\n');
								}
								if (num.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("num = ");
									sb.Append(num.Value);
									sb.Append('\n');
								}
								sb.AppendIdent(depth);
								sb.Append('}');
							}
							else
							{
								sb.Append("<empty>");
							}
						}

						/// <summary>
						/// Converts the pair to an NSDictionary with NSString values. If neither
						/// field is set it returns null, so no empty dictionary is ever created.
						/// </summary>
						public NSDictionary ToNSDictionary()
						{
							NSMutableDictionary nSMutableDictionary = null;
							if (denom.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key = new NSString("denom");
								// The integer is converted through its ToString() text before
								// being wrapped.
								NSString value = new NSString(denom.Value.ToString());
								Utility.TryAdd(nSMutableDictionary, key, value);
							}
							if (num.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key2 = new NSString("num");
								NSString value2 = new NSString(num.Value.ToString());
								Utility.TryAdd(nSMutableDictionary, key2, value2);
							}
							return nSMutableDictionary;
						}
					}

					public partial class Moves
					{
						/// <summary>
						/// Integer value, printed directly by StringBuilder.Append(int) and stored
						/// as text in the dictionary.
						/// </summary>
						public int? denom;

						public int? num;

						public bool HasValue()
						{
							return denom.HasValue || num.HasValue;
						}

						/// <summary>
						/// Writes the braced block or "&lt;empty&gt;" into the caller's builder.
						/// The depth argument affects only the indentation, not which fields
						/// appear.
						/// </summary>
						public void ToString(StringBuilder sb, int depth = 0)
						{
							if (HasValue())
							{
								sb.Append("{\n");
								if (denom.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("denom = ");
									sb.Append(denom.Value);
									sb.Append('\n');
								}
								if (num.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("num = ");
									sb.Append(num.Value);
									sb.Append('\n');
								}
								sb.AppendIdent(depth);
								sb.Append('}');
							}
							else
							{
								sb.Append("<empty>");
							}
						}

						/// <summary>
						/// Lazy-creating dictionary builder. The denom entry is added before the
						/// num entry, and both are NSString text.
						/// </summary>
						public NSDictionary ToNSDictionary()
						{
							NSMutableDictionary nSMutableDictionary = null;
							if (denom.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key = new NSString("denom");
								// Text form of the integer. The consumer has to parse it back if
								// it needs a number.
								NSString value = new NSString(denom.Value.ToString());
								Utility.TryAdd(nSMutableDictionary, key, value);
							}
							if (num.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key2 = new NSString("num");
								NSString value2 = new NSString(num.Value.ToString());
								Utility.TryAdd(nSMutableDictionary, key2, value2);
							}
							return nSMutableDictionary;
						}
					}

					public partial class Trash_papers_destroyed
					{
						/// <summary>
						/// Float value. From this class on, the pairs hold floats and are written
						/// to the dictionary as NSNumber instead of text.
						/// </summary>
						public float? denom;

						public float? num;

						public bool HasValue()
						{
							return denom.HasValue || num.HasValue;
						}

						/// <summary>
						/// StringBuilder.Append(float) formats with the current culture, so the
						/// decimal separator in this dump can differ between devices, for example
						/// 0.5 against 0,5.
						/// </summary>
						public void ToString(StringBuilder sb, int depth = 0)
						{
							if (HasValue())
							{
								sb.Append("{\n");
								if (denom.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("denom = ");
									// Float printed with the default float formatting, so 2.5
									// appears as "denom = 2.5" under an invariant-style culture.
									sb.Append(denom.Value);
									sb.Append('\n');
								}
								if (num.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("num = ");
									sb.Append(num.Value);
									sb.Append('\n');
								}
								sb.AppendIdent(depth);
								sb.Append('}');
							}
							else
							{
								sb.Append("<empty>");
							}
						}

						/// <summary>
						/// Same null-when-empty rule as the integer pairs, but each set value is
						/// boxed as an NSNumber, so the dictionary keeps it numeric.
						/// </summary>
						public NSDictionary ToNSDictionary()
						{
							NSMutableDictionary nSMutableDictionary = null;
							if (denom.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key = new NSString("denom");
								// Wraps the float as a number object rather than text, unlike the
								// integer classes above.
								NSNumber value = new NSNumber(denom.Value);
								Utility.TryAdd(nSMutableDictionary, key, value);
							}
							if (num.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key2 = new NSString("num");
								NSNumber value2 = new NSNumber(num.Value);
								Utility.TryAdd(nSMutableDictionary, key2, value2);
							}
							// Null result when neither float is set.
							return nSMutableDictionary;
						}
					}

					public partial class Color_blockers
					{
						/// <summary>
						/// Float value stored as an NSNumber when the dictionary is built.
						/// </summary>
						public float? denom;

						public float? num;

						public bool HasValue()
						{
							return denom.HasValue || num.HasValue;
						}

						/// <summary>
						/// Prints both floats with current-culture formatting. With both fields
						/// null, only "&lt;empty&gt;" is written.
						/// </summary>
						public void ToString(StringBuilder sb, int depth = 0)
						{
							if (HasValue())
							{
								sb.Append("{\n");
								if (denom.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("denom = ");
									sb.Append(denom.Value);
									sb.Append('\n');
								}
								if (num.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("num = ");
									sb.Append(num.Value);
									sb.Append('\n');
								}
								sb.AppendIdent(depth);
								sb.Append('}');
							}
							else
							{
								sb.Append("<empty>");
							}
						}

						/// <summary>
						/// Adds "denom" first, then "num", creating the dictionary only on the
						/// first present value.
						/// </summary>
						public NSDictionary ToNSDictionary()
						{
							NSMutableDictionary nSMutableDictionary = null;
							if (denom.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key = new NSString("denom");
								NSNumber value = new NSNumber(denom.Value);
								Utility.TryAdd(nSMutableDictionary, key, value);
							}
							if (num.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key2 = new NSString("num");
								NSNumber value2 = new NSNumber(num.Value);
								Utility.TryAdd(nSMutableDictionary, key2, value2);
							}
							return nSMutableDictionary;
						}
					}

					public partial class Desert
					{
						/// <summary>
						/// Optional float; null leaves it out of every output.
						/// </summary>
						public float? denom;

						public float? num;

						public bool HasValue()
						{
							return denom.HasValue || num.HasValue;
						}

						public void ToString(StringBuilder sb, int depth = 0)
						{
							if (HasValue())
							{
								sb.Append("{\n");
								if (denom.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("denom = ");
									sb.Append(denom.Value);
									sb.Append('\n');
								}
								if (num.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("num = ");
									sb.Append(num.Value);
									sb.Append('\n');
								}
								sb.AppendIdent(depth);
								sb.Append('}');
							}
							else
							{
								sb.Append("<empty>");
							}
						}

						/// <summary>
						/// Returns a dictionary of NSNumber values, or null if neither field is
						/// set.
						/// </summary>
						public NSDictionary ToNSDictionary()
						{
							NSMutableDictionary nSMutableDictionary = null;
							if (denom.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key = new NSString("denom");
								NSNumber value = new NSNumber(denom.Value);
								Utility.TryAdd(nSMutableDictionary, key, value);
							}
							if (num.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key2 = new NSString("num");
								NSNumber value2 = new NSNumber(num.Value);
								Utility.TryAdd(nSMutableDictionary, key2, value2);
							}
							return nSMutableDictionary;
						}
					}

					public partial class Walkers
					{
						/// <summary>
						/// Float pair member; not setting it omits the "denom" key entirely rather
						/// than writing zero.
						/// </summary>
						public float? denom;

						public float? num;

						public bool HasValue()
						{
							return denom.HasValue || num.HasValue;
						}

						public void ToString(StringBuilder sb, int depth = 0)
						{
							if (HasValue())
							{
								sb.Append("{\n");
								if (denom.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("denom = ");
									sb.Append(denom.Value);
									sb.Append('\n');
								}
								if (num.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("num = ");
									sb.Append(num.Value);
									sb.Append('\n');
								}
								sb.AppendIdent(depth);
								sb.Append('}');
							}
							else
							{
								sb.Append("<empty>");
							}
						}

						/// <summary>
						/// A pair with only denom set yields a single-entry dictionary, because num
						/// is checked separately.
						/// </summary>
						public NSDictionary ToNSDictionary()
						{
							NSMutableDictionary nSMutableDictionary = null;
							if (denom.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key = new NSString("denom");
								NSNumber value = new NSNumber(denom.Value);
								Utility.TryAdd(nSMutableDictionary, key, value);
							}
							if (num.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key2 = new NSString("num");
								NSNumber value2 = new NSNumber(num.Value);
								Utility.TryAdd(nSMutableDictionary, key2, value2);
							}
							return nSMutableDictionary;
						}
					}

					public partial class Lightnings
					{
						/// <summary>
						/// Optional float whose presence alone counts toward HasValue.
						/// </summary>
						public float? denom;

						public float? num;

						public bool HasValue()
						{
							return denom.HasValue || num.HasValue;
						}

						public void ToString(StringBuilder sb, int depth = 0)
						{
							if (HasValue())
							{
								sb.Append("{\n");
								if (denom.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("denom = ");
									sb.Append(denom.Value);
									sb.Append('\n');
								}
								if (num.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("num = ");
									sb.Append(num.Value);
									sb.Append('\n');
								}
								sb.AppendIdent(depth);
								sb.Append('}');
							}
							else
							{
								sb.Append("<empty>");
							}
						}

						/// <summary>
						/// NSNumber-valued dictionary with the same lazy creation and null-on-empty
						/// result as the classes above.
						/// </summary>
						public NSDictionary ToNSDictionary()
						{
							NSMutableDictionary nSMutableDictionary = null;
							if (denom.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key = new NSString("denom");
								NSNumber value = new NSNumber(denom.Value);
								Utility.TryAdd(nSMutableDictionary, key, value);
							}
							if (num.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key2 = new NSString("num");
								NSNumber value2 = new NSNumber(num.Value);
								Utility.TryAdd(nSMutableDictionary, key2, value2);
							}
							return nSMutableDictionary;
						}
					}

					public partial class Marble1
					{
						/// <summary>
						/// Float value, independent of num.
						/// </summary>
						public float? denom;

						public float? num;

						public bool HasValue()
						{
							return denom.HasValue || num.HasValue;
						}

						public void ToString(StringBuilder sb, int depth = 0)
						{
							if (HasValue())
							{
								sb.Append("{\n");
								if (denom.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("denom = ");
									sb.Append(denom.Value);
									sb.Append('\n');
								}
								if (num.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("num = ");
									sb.Append(num.Value);
									sb.Append('\n');
								}
								sb.AppendIdent(depth);
								sb.Append('}');
							}
							else
							{
								sb.Append("<empty>");
							}
						}

						/// <summary>
						/// Builds the dictionary from the two optional floats. For example, denom =
						/// 4 and num = 1 give two NSNumber entries, 4 and 1.
						/// </summary>
						public NSDictionary ToNSDictionary()
						{
							NSMutableDictionary nSMutableDictionary = null;
							if (denom.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key = new NSString("denom");
								NSNumber value = new NSNumber(denom.Value);
								Utility.TryAdd(nSMutableDictionary, key, value);
							}
							if (num.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key2 = new NSString("num");
								NSNumber value2 = new NSNumber(num.Value);
								Utility.TryAdd(nSMutableDictionary, key2, value2);
							}
							return nSMutableDictionary;
						}
					}

					public partial class Marble2
					{
						/// <summary>
						/// Optional float; null means the value is absent, not zero.
						/// </summary>
						public float? denom;

						public float? num;

						public bool HasValue()
						{
							return denom.HasValue || num.HasValue;
						}

						public void ToString(StringBuilder sb, int depth = 0)
						{
							if (HasValue())
							{
								sb.Append("{\n");
								if (denom.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("denom = ");
									sb.Append(denom.Value);
									sb.Append('\n');
								}
								if (num.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("num = ");
									sb.Append(num.Value);
									sb.Append('\n');
								}
								sb.AppendIdent(depth);
								sb.Append('}');
							}
							else
							{
								sb.Append("<empty>");
							}
						}

						/// <summary>
						/// Returns null when nothing is set, so a parent that checks for null can
						/// skip this pair.
						/// </summary>
						public NSDictionary ToNSDictionary()
						{
							NSMutableDictionary nSMutableDictionary = null;
							if (denom.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key = new NSString("denom");
								NSNumber value = new NSNumber(denom.Value);
								Utility.TryAdd(nSMutableDictionary, key, value);
							}
							if (num.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key2 = new NSString("num");
								NSNumber value2 = new NSNumber(num.Value);
								Utility.TryAdd(nSMutableDictionary, key2, value2);
							}
							return nSMutableDictionary;
						}
					}

					public partial class Marble0
					{
						/// <summary>
						/// Float pair member handled the same way as the other float classes.
						/// </summary>
						public float? denom;

						public float? num;

						public bool HasValue()
						{
							return denom.HasValue || num.HasValue;
						}

						public void ToString(StringBuilder sb, int depth = 0)
						{
							if (HasValue())
							{
								sb.Append("{\n");
								if (denom.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("denom = ");
									sb.Append(denom.Value);
									sb.Append('\n');
								}
								if (num.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("num = ");
									sb.Append(num.Value);
									sb.Append('\n');
								}
								sb.AppendIdent(depth);
								sb.Append('}');
							}
							else
							{
								sb.Append("<empty>");
							}
						}

						/// <summary>
						/// Each present float becomes an NSNumber under its own key. Absent fields
						/// add no key at all.
						/// </summary>
						public NSDictionary ToNSDictionary()
						{
							NSMutableDictionary nSMutableDictionary = null;
							if (denom.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key = new NSString("denom");
								NSNumber value = new NSNumber(denom.Value);
								Utility.TryAdd(nSMutableDictionary, key, value);
							}
							if (num.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key2 = new NSString("num");
								NSNumber value2 = new NSNumber(num.Value);
								Utility.TryAdd(nSMutableDictionary, key2, value2);
							}
							return nSMutableDictionary;
						}
					}

					public partial class Marble3
					{
						/// <summary>
						/// Optional float value.
						/// </summary>
						public float? denom;

						public float? num;

						public bool HasValue()
						{
							return denom.HasValue || num.HasValue;
						}

						public void ToString(StringBuilder sb, int depth = 0)
						{
							if (HasValue())
							{
								sb.Append("{\n");
								if (denom.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("denom = ");
									sb.Append(denom.Value);
									sb.Append('\n');
								}
								if (num.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("num = ");
									sb.Append(num.Value);
									sb.Append('\n');
								}
								sb.AppendIdent(depth);
								sb.Append('}');
							}
							else
							{
								sb.Append("<empty>");
							}
						}

						/// <summary>
						/// Lazy dictionary build: nothing is allocated unless denom or num holds a
						/// value.
						/// </summary>
						public NSDictionary ToNSDictionary()
						{
							NSMutableDictionary nSMutableDictionary = null;
							if (denom.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key = new NSString("denom");
								NSNumber value = new NSNumber(denom.Value);
								Utility.TryAdd(nSMutableDictionary, key, value);
							}
							if (num.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key2 = new NSString("num");
								NSNumber value2 = new NSNumber(num.Value);
								Utility.TryAdd(nSMutableDictionary, key2, value2);
							}
							return nSMutableDictionary;
						}
					}

					public partial class Marble7
					{
						/// <summary>
						/// Optional float; a value of 0 is still present and is printed and stored.
						/// </summary>
						public float? denom;

						public float? num;

						public bool HasValue()
						{
							return denom.HasValue || num.HasValue;
						}

						public void ToString(StringBuilder sb, int depth = 0)
						{
							if (HasValue())
							{
								sb.Append("{\n");
								if (denom.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("denom = ");
									sb.Append(denom.Value);
									sb.Append('\n');
								}
								if (num.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("num = ");
									sb.Append(num.Value);
									sb.Append('\n');
								}
								sb.AppendIdent(depth);
								sb.Append('}');
							}
							else
							{
								sb.Append("<empty>");
							}
						}

						/// <summary>
						/// An explicit 0 in either field still produces an entry, because the test
						/// is HasValue, not a nonzero check.
						/// </summary>
						public NSDictionary ToNSDictionary()
						{
							NSMutableDictionary nSMutableDictionary = null;
							if (denom.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key = new NSString("denom");
								NSNumber value = new NSNumber(denom.Value);
								Utility.TryAdd(nSMutableDictionary, key, value);
							}
							if (num.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key2 = new NSString("num");
								NSNumber value2 = new NSNumber(num.Value);
								Utility.TryAdd(nSMutableDictionary, key2, value2);
							}
							return nSMutableDictionary;
						}
					}

					public partial class Marble4
					{
						/// <summary>
						/// Optional float value.
						/// </summary>
						public float? denom;

						public float? num;

						public bool HasValue()
						{
							return denom.HasValue || num.HasValue;
						}

						public void ToString(StringBuilder sb, int depth = 0)
						{
							if (HasValue())
							{
								sb.Append("{\n");
								if (denom.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("denom = ");
									sb.Append(denom.Value);
									sb.Append('\n');
								}
								if (num.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("num = ");
									sb.Append(num.Value);
									sb.Append('\n');
								}
								sb.AppendIdent(depth);
								sb.Append('}');
							}
							else
							{
								sb.Append("<empty>");
							}
						}

						/// <summary>
						/// Same NSNumber-based conversion: null when empty, otherwise one entry for
						/// each set field.
						/// </summary>
						public NSDictionary ToNSDictionary()
						{
							NSMutableDictionary nSMutableDictionary = null;
							if (denom.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key = new NSString("denom");
								NSNumber value = new NSNumber(denom.Value);
								Utility.TryAdd(nSMutableDictionary, key, value);
							}
							if (num.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key2 = new NSString("num");
								NSNumber value2 = new NSNumber(num.Value);
								Utility.TryAdd(nSMutableDictionary, key2, value2);
							}
							return nSMutableDictionary;
						}
					}

					public partial class Baking_mold
					{
						/// <summary>
						/// Optional float; set it to null to drop it from the output.
						/// </summary>
						public float? denom;

						public float? num;

						public bool HasValue()
						{
							return denom.HasValue || num.HasValue;
						}

						public void ToString(StringBuilder sb, int depth = 0)
						{
							if (HasValue())
							{
								sb.Append("{\n");
								if (denom.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("denom = ");
									sb.Append(denom.Value);
									sb.Append('\n');
								}
								if (num.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("num = ");
									sb.Append(num.Value);
									sb.Append('\n');
								}
								sb.AppendIdent(depth);
								sb.Append('}');
							}
							else
							{
								sb.Append("<empty>");
							}
						}

						/// <summary>
						/// Produces NSNumber entries keyed "denom" and "num" for whichever fields
						/// are set.
						/// </summary>
						public NSDictionary ToNSDictionary()
						{
							NSMutableDictionary nSMutableDictionary = null;
							if (denom.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key = new NSString("denom");
								NSNumber value = new NSNumber(denom.Value);
								Utility.TryAdd(nSMutableDictionary, key, value);
							}
							if (num.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key2 = new NSString("num");
								NSNumber value2 = new NSNumber(num.Value);
								Utility.TryAdd(nSMutableDictionary, key2, value2);
							}
							return nSMutableDictionary;
						}
					}

					public partial class Obstacle
					{
						/// <summary>
						/// Optional float value.
						/// </summary>
						public float? denom;

						public float? num;

						public bool HasValue()
						{
							return denom.HasValue || num.HasValue;
						}

						public void ToString(StringBuilder sb, int depth = 0)
						{
							if (HasValue())
							{
								sb.Append("{\n");
								if (denom.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("denom = ");
									sb.Append(denom.Value);
									sb.Append('\n');
								}
								if (num.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("num = ");
									sb.Append(num.Value);
									sb.Append('\n');
								}
								sb.AppendIdent(depth);
								sb.Append('}');
							}
							else
							{
								sb.Append("<empty>");
							}
						}

						/// <summary>
						/// Returns null for an empty pair, or a dictionary with the set floats as
						/// NSNumber values.
						/// </summary>
						public NSDictionary ToNSDictionary()
						{
							NSMutableDictionary nSMutableDictionary = null;
							if (denom.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key = new NSString("denom");
								NSNumber value = new NSNumber(denom.Value);
								Utility.TryAdd(nSMutableDictionary, key, value);
							}
							if (num.HasValue)
							{
								if (nSMutableDictionary == null)
								{
									nSMutableDictionary = new NSMutableDictionary();
								}
								NSString key2 = new NSString("num");
								NSNumber value2 = new NSNumber(num.Value);
								Utility.TryAdd(nSMutableDictionary, key2, value2);
							}
							return nSMutableDictionary;
						}
					}

					public partial class Carpet
					{
						/// <summary>
						/// Optional float value. This class offers text output here but no
						/// dictionary conversion.
						/// </summary>
						public float? denom;

						public float? num;

						public bool HasValue()
						{
							return denom.HasValue || num.HasValue;
						}

						/// <summary>
						/// Same layout as the other pairs. With denom = 1.5, num unset and depth 0,
						/// it writes "{\n", one indent level with "denom = 1.5\n", then "}".
						/// </summary>
						public void ToString(StringBuilder sb, int depth = 0)
						{
							if (HasValue())
							{
								sb.Append("{\n");
								if (denom.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("denom = ");
									sb.Append(denom.Value);
									sb.Append('\n');
								}
								if (num.HasValue)
								{
									sb.AppendIdent(depth + 1);
									sb.Append("num = ");
									sb.Append(num.Value);
									sb.Append('\n');
								}
								sb.AppendIdent(depth);
								sb.Append('}');
							}
							else
							{
								// Written when both floats are null, matching the marker used by
								// every other pair.
								sb.Append("<empty>");
							}
						}
					}
				}
			}
		}
	}
}
