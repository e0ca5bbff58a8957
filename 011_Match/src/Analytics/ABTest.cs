/*
 * Helpers for building indented text dumps, plus a map from A/B test name to group.
 * AbTestDictionary creates its dictionary on the first SetABTest call. It can then print itself
 * into a StringBuilder, indenting two spaces per depth level through AppendIdent, or turn itself
 * into an NSDictionary of NSString pairs. A null map and an empty map both count as having no
 * value in either path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Foundation;

namespace Match.Analytics
{
    public static class StringBuilderExtension
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void AppendIdent(this StringBuilder sb, int depth)
        {
            // Each depth level is two spaces, so depth 3 appends six spaces.
            sb.Append(' ', depth * 2);
        }
    }

    public static class NullableExtension
    {
        /// <summary>
        /// A null value is treated as zero first, so null plus 2.5 gives 2.5.
        /// </summary>
        public static void Add(this ref float? nullable, float value)
        {
            if (!nullable.HasValue)
                nullable = 0.0f;
            nullable = nullable.Value + value;
        }
    }

    public class SchemaFieldException: Exception
    {
        public SchemaFieldException(string msg) :
            base(msg){
        }
    }

	public class AbTestDictionary
	{
		public Dictionary<string, string> Tests;

	    public bool HasValue()
	    {
		    Dictionary<string, string> tests = Tests;
		    return tests?.Any() == true;
	    }

		public void SetABTest(string testName, string group)
		{
			if (Tests == null)
				Tests = new Dictionary<string, string>();

			// Assigning through the indexer overwrites the group of an existing test name instead
			// of throwing.
			Tests[testName] = group;
		}

		public void ToString(StringBuilder sb, int depth)
		{
			if (HasValue()) {
				sb.Append("{\n");
				foreach (var kvp in Tests) {
				    sb.AppendIdent(depth + 1);
					sb.Append(kvp.Key);
					sb.Append(" = ");
					// Empty group strings print as "<empty>" so they stay visible in the dump.
					sb.Append(kvp.Value == string.Empty ? "<empty>" : kvp.Value);
					sb.AppendLine();
				}
				sb.AppendIdent(depth);
				sb.Append('}');
			}
			else {
				sb.Append("<empty>");
			}
		}

	    public NSDictionary ToNSDictionary()
	    {
	        if (!HasValue()) {
	            // With no tests this returns null, not an empty dictionary.
	            return null;
	        }
	        var result = new NSMutableDictionary();
	        foreach (var kvp in Tests) {
                Utility.TryAdd<NSObject, NSObject>(result, new NSString(kvp.Key), new NSString(kvp.Value));
	        }
	        return result;
	    }
    }
}
