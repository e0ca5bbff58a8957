/*
 * Walks a dot-separated path such as 'Items.2.Name' from a root type and records one Index step
 * per segment for ReflectionFieldStatement. Each segment is read according to the current type: as
 * a dictionary key, a List<T> or array index, or a public field or property name. After each step
 * the current type moves to the type that the step reaches. Parsing can resume from an earlier
 * ParseState, which lets a nested Using block extend an outer path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Match.ConfigParser
{
	public class IndexParser
	{
		Type baseType;

		public IndexParser(Type baseType)
		{
			this.baseType = baseType;
		}

		/// <summary>
		/// Holds the position reached so far: the type at the end of the path, the member that
		/// produced it (null after an index step), that member's limit, and the steps taken.
		/// </summary>
		public struct ParseState
		{
			public Type CurrentType;
			public MemberInfo CurrentMemberInfo;
			public uint? CurrentCollectionSizeLimit;
			public List<ReflectionFieldStatement.Index> Indices;
		}

		public WrappedCommonParseResult<ParseState> Parse(string indexString, CommonValueParser valueParser, ParseState? fromState = null)
		{
			var split = indexString.Split('.');

			var state = fromState != null ? fromState.Value :
				new ParseState
				{
					CurrentType = baseType,
					Indices = new List<ReflectionFieldStatement.Index>(split.Length)
				};

			// ParseState is copied by value but Indices is a shared list, so the list is
			// duplicated to keep an outer Using block's captured state unchanged.
			if (fromState != null)
				state.Indices = state.Indices.ToList();

			for (int i = 0; i < split.Length; i++)
			{
				var element = split[i];

				// This is checked before List<T> and arrays; any generic type implementing the
				// non-generic IDictionary is treated as a dictionary with the first type argument
				// as key and the second as value.
				if (state.CurrentType.IsGenericType && state.CurrentType.GetInterface("IDictionary") != null)
				{
					var arguments = state.CurrentType.GetGenericArguments();
					// Keys go through the registered parser for the key type, so 'Limits.5' on a
					// dictionary with int keys needs an int parser.
					if (!valueParser.ValueParsers.TryGetParser(arguments[0], out IValueParser keyParser))
						return WrappedCommonParseResult<ParseState>.Error($"Can't parse dictionary '{state.CurrentType.Name}' with that key type");

					var parsed = keyParser.Parse(element, arguments[0]);
					if (!parsed.Success)
						return WrappedCommonParseResult<ParseState>.Error($"Failed to parse dictionary key '{arguments[0].Name}' for '{element}' string, '{parsed.Error}'");

					state.Indices.Add(new ReflectionFieldStatement.DictionaryIndex(parsed.Value, arguments[1]));

					state.CurrentType = arguments[1];
					state.CurrentMemberInfo = null;
					state.CurrentCollectionSizeLimit = null;
				}
				else if (state.CurrentType.IsGenericType && state.CurrentType.GetGenericTypeDefinition() == typeof(List<>))
				{
					var arguments = state.CurrentType.GetGenericArguments();

					if (!int.TryParse(element, out int parsedIndex))
						return WrappedCommonParseResult<ParseState>.Error($"Failed to parse list index '{element}'");

					if (parsedIndex < 0)
						return WrappedCommonParseResult<ParseState>.Error($"List index '{parsedIndex}' can't be less than zero");

					// The limit comes from the member that held this list, so a list nested inside
					// a list has none. With FixedSizeCollection(4), indices 0 to 3 pass and 4
					// fails.
					state.CurrentCollectionSizeLimit = state.CurrentMemberInfo?.GetCustomAttribute<FixedSizeCollectionAttribute>()?.MaxSize;
					if (state.CurrentCollectionSizeLimit.HasValue && (parsedIndex >= state.CurrentCollectionSizeLimit))
						return WrappedCommonParseResult<ParseState>.Error($"List index is limited to '{parsedIndex}' < {state.CurrentCollectionSizeLimit}");

					state.Indices.Add(new ReflectionFieldStatement.ListIndex(parsedIndex, arguments[0]));

					state.CurrentType = arguments[0];
					state.CurrentMemberInfo = null;
					state.CurrentCollectionSizeLimit = null;
				}
				else if (state.CurrentType.IsArray)
				{
					if (state.CurrentType.GetArrayRank() != 1)
						return WrappedCommonParseResult<ParseState>.Error($"Wrong array rank '{state.CurrentType.GetArrayRank()}', multidimensional arrays are not supported'");

					if (!int.TryParse(element, out int parsedIndex))
						return WrappedCommonParseResult<ParseState>.Error($"Failed to parse array index '{element}'");

					if (parsedIndex < 0)
						return WrappedCommonParseResult<ParseState>.Error($"Array index '{parsedIndex}' can't be less than zero");

					state.CurrentCollectionSizeLimit = state.CurrentMemberInfo?.GetCustomAttribute<FixedSizeCollectionAttribute>()?.MaxSize;
					if (state.CurrentCollectionSizeLimit.HasValue && (parsedIndex >= state.CurrentCollectionSizeLimit))
						return WrappedCommonParseResult<ParseState>.Error($"Array index is limited to '{parsedIndex}' < {state.CurrentCollectionSizeLimit}");

					var elementType = state.CurrentType.GetElementType();

					state.Indices.Add(new ReflectionFieldStatement.ArrayIndex(parsedIndex, elementType));

					state.CurrentType = elementType;
					state.CurrentMemberInfo = null;
					state.CurrentCollectionSizeLimit = null;
				}
				else if (state.CurrentType.IsClass)
				{
					FieldInfo field = state.CurrentType.GetField(element);
					PropertyInfo property = state.CurrentType.GetProperty(element);
					// Without ParseProperties on the class, a name that matches only a property is
					// reported as unknown.
					var typeMayHaveProperties = state.CurrentType.GetCustomAttribute<ParsePropertiesAttribute>() != null;

					// An unknown name, such as a misspelt 'Itmes', yields a warning rather than an
					// error.
					if (field == null && (!typeMayHaveProperties || property == null))
						return WrappedCommonParseResult<ParseState>.Warning($"Unknown field '{element}' in type '{state.CurrentType.Name}'");

					// The member and its limit are kept in the state, so a path that ends at a
					// collection member carries the limit out with the result.
					if (field != null)
					{
						state.Indices.Add(new ReflectionFieldStatement.ClassFieldIndex(field));

						state.CurrentType = field.FieldType;
						state.CurrentMemberInfo = field;
						state.CurrentCollectionSizeLimit = state.CurrentMemberInfo?.GetCustomAttribute<FixedSizeCollectionAttribute>()?.MaxSize;
					}

					if (property != null)
					{
						state.Indices.Add(new ReflectionFieldStatement.ClassPropertyIndex(property));

						state.CurrentType = property.PropertyType;
						state.CurrentMemberInfo = property;
						state.CurrentCollectionSizeLimit = state.CurrentMemberInfo?.GetCustomAttribute<FixedSizeCollectionAttribute>()?.MaxSize;
					}
				}
				else
				{
					return WrappedCommonParseResult<ParseState>.Error($"Type '{state.CurrentType.Name}' " +
						$"doesn't support indexes '{string.Join('.', split.Skip(i))}'");
				}
			}

			return WrappedCommonParseResult<ParseState>.Success(state);
		}
	}

	/// <summary>
	/// Opt-in marker that lets IndexParser resolve path segments to public properties of the marked
	/// class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ParsePropertiesAttribute : Attribute
	{
		public ParsePropertiesAttribute() { }
	}
}
