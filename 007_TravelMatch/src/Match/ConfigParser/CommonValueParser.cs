/*
 * Turns a configuration value string into an object of a requested type using the registered value
 * parsers. Nullable types are unwrapped first. Arrays and List<T> are split on commas and parsed
 * element by element with the element type's parser, while any other type goes whole to its own
 * parser. Results come back as CommonParseResult, where a null Failure means success and Warning
 * or Error carry a message that ToFaultedStatement turns into an ignored statement; the generic
 * wrapper casts the result to T.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

namespace Match.ConfigParser
{
	public sealed class CommonValueParser
	{
		public readonly ValueParsersCollection ValueParsers;

		const char CollectionSeparator = ',';

		/// <summary>
		/// These close Enumerable.Cast, ToList and ToArray over each element type on demand, so a
		/// List&lt;object&gt; of parsed values can become a typed array or list.
		/// </summary>
		GenericMethodExtensionCache castCache = new GenericMethodExtensionCache(typeof(System.Linq.Enumerable), nameof(System.Linq.Enumerable.Cast));
		GenericMethodExtensionCache toListCache = new GenericMethodExtensionCache(typeof(System.Linq.Enumerable), nameof(System.Linq.Enumerable.ToList));
		GenericMethodExtensionCache toArrayCache = new GenericMethodExtensionCache(typeof(System.Linq.Enumerable), nameof(System.Linq.Enumerable.ToArray));

		public CommonValueParser(ValueParsersCollection valueParsers)
		{
			ValueParsers = valueParsers;
		}

		public WrappedCommonParseResult<T> ParseValue<T>(string valueString, uint? collectionFixedSize = null)
		{
			return new WrappedCommonParseResult<T>()
			{
				Original = this.ParseValue(valueString, typeof(T), collectionFixedSize)
			};
		}

		public CommonParseResult ParseValue(string valueString, Type currentType, uint? collectionFixedSize)
		{
			// An int? is parsed with the int parser; the Nullable wrapper never reaches the lookup
			// or the parser.
			currentType = Nullable.GetUnderlyingType(currentType) ?? currentType;

			// For a collection type without its own parser, this yields the element type's parser.
			if (!TryGetValueParser(currentType, out IValueParser parser, out var failMessage))
				return CommonParseResult.Error(failMessage);

			if (IsCollectionType(currentType))
			{
				Type elementType = GetElementType(currentType);
				Type actualElementType = Nullable.GetUnderlyingType(elementType) ?? elementType;

				// A parser whose values may contain commas would be cut apart by the split below,
				// so it is refused inside collections.
				if (parser.IsUtilizingComma)
					return CommonParseResult.Error($"Type '{actualElementType.Name}' is utilizing collection separator '{CollectionSeparator}' so it cannot be inside a collection");

				var splitCollectionEntries = valueString.SplitTrim(CollectionSeparator, removeEmptyEntries: false);

				// Empty input splits into one empty entry and is reported as a warning with no
				// result, rather than as an empty collection.
				if (splitCollectionEntries.Length == 1 && !splitCollectionEntries[0].Any())
					return CommonParseResult.Warning($"Empty collection detected, ignore");

				// An empty last entry, such as a trailing comma leaves, is dropped, so '1,2,'
				// counts as two elements; empty entries elsewhere stay and go to the parser.
				if (splitCollectionEntries.Length > 1 && !splitCollectionEntries.Last().Any())
					splitCollectionEntries = splitCollectionEntries.SkipLast(1).ToArray();

				// The count must match exactly, not merely stay under the limit, so with
				// FixedSizeCollection(3) the input '1,2' fails here.
				if (collectionFixedSize.HasValue && splitCollectionEntries.Length != collectionFixedSize.Value)
					return CommonParseResult.Error($"Unmatched collection count '{splitCollectionEntries.Length}' with fixed size '{collectionFixedSize.Value}' constrait of {nameof(FixedSizeCollectionAttribute)}");

				var list = new List<object>();

				foreach (var entry in splitCollectionEntries)
				{
					var parseResult = parser.Parse(entry, actualElementType);

					if (!parseResult.Success)
						return CommonParseResult.Error($"Failed to parse element of '{(currentType.IsArray ? "Array" : "List")}<{actualElementType.Name}>'[{list.Count}] - '{entry}', reason '{parseResult.Error}'");

					list.Add(parseResult.Value);
				}

				// Cast uses the declared element type with any nullable wrapper kept, so for
				// List<int?> the ints boxed by the int parser are cast to int?.
				var castList = castCache.GetMethod(elementType).Invoke(null, new[] { list });

				if (currentType.IsArray)
				{
					return CommonParseResult.Success(toArrayCache.GetMethod(elementType).Invoke(null, new[] { castList }));
				}
				else
				{
					return CommonParseResult.Success(toListCache.GetMethod(elementType).Invoke(null, new[] { castList }));
				}	
			}
			else
			{
				// Outside collections a comma is an error unless the parser itself accepts commas,
				// so '1,2' for an int field fails here.
				if (!parser.IsUtilizingComma && valueString.Contains(','))
					return CommonParseResult.Error($"Type '{currentType.Name}' is niether utilizing collection separator '{CollectionSeparator}' nor a collection type, " +
						$"change it to collection or remove redudant entries");

				ValueParseResult parseValueResult = parser.Parse(valueString, currentType);

				if (!parseValueResult.Success)
					return CommonParseResult.Error($"Failed to parse value '{currentType.Name}' - '{valueString}', reason '{parseValueResult.Error}'");

				return CommonParseResult.Success(parseValueResult.Value);
			}
		}

		/// <summary>
		/// The lookup tries the exact type first, then, for arrays and List&lt;T&gt;, the unwrapped
		/// element type one level down, so List&lt;int?&gt; falls back to the int parser.
		/// </summary>
		bool TryGetValueParser(Type type, out IValueParser parser, out string failMessage)
		{
			failMessage = null;
			if (!this.ValueParsers.TryGetParser(type, out parser))
			{
				if (IsCollectionType(type))
				{
					Type elementType = GetElementType(type);

					// List<int[]> and similar nesting fail here; the message directs such values
					// to be set through an index path instead.
					if (IsCollectionType(elementType))
					{
						failMessage = $"Nested collections not supported for list initialization, use indexer initialization";
						return false;
					}
					
					Type actualElementType = Nullable.GetUnderlyingType(elementType) ?? elementType;
					return TryGetValueParser(actualElementType, out parser, out failMessage);
				}
				else
				{
					failMessage = $"Can't parse value of type '{type}' there is no registered ValueParser for that";
					return false;
				}
			}

			return true;
		}

		private static bool IsCollectionType(Type type)
		{
			// Only arrays and List<T> count as collections; other enumerables such as HashSet<T>
			// go to a parser whole.
			return type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>));
		}

		private static Type GetElementType(Type type)
		{
			if (type.IsArray)
				return type.GetElementType();
			else
				return type.GetGenericArguments()[0];
		}
	}

	/// <summary>
	/// Outcome of CommonValueParser: a null Failure means success with Result set, while Warning
	/// and Error carry only Message.
	/// </summary>
	public struct CommonParseResult
	{
		public enum FailureType
		{
			Warning,
			Error
		}

		public object Result;
		public string Message;
		public FailureType? Failure;

		public IgnoredFieldStatement ToFaultedStatement(FieldStatementParser parser, ParserContext context)
		{
			// Call this only on failed results, because Failure.Value throws
			// InvalidOperationException when Failure is null.
			switch (Failure.Value)
			{
				case FailureType.Warning:
					return IgnoredFieldStatement.Warning(parser, Message, context);
				case FailureType.Error:
					return IgnoredFieldStatement.Error(parser, Message, context);
			}

			throw new InvalidOperationException();
		}

		public IgnoredBlockStatement ToFaultedBlockStatement(BlockStatementParser parser, ParserContext context)
		{
			switch (Failure.Value)
			{
				case FailureType.Warning:
					return IgnoredBlockStatement.Warning(parser, Message, context);
				case FailureType.Error:
					return IgnoredBlockStatement.Error(parser, Message, context);
			}

			throw new InvalidOperationException();
		}

		public static CommonParseResult Error(string message)
		{
			return new CommonParseResult()
			{
				Message = message,
				Failure = FailureType.Error
			};
		}

		public static CommonParseResult Warning(string message)
		{
			return new CommonParseResult()
			{
				Message = message,
				Failure = FailureType.Warning
			};
		}

		public static CommonParseResult Success(object result)
		{
			return new CommonParseResult() { Result = result };
		}
	}

	public struct WrappedCommonParseResult<T>
    {
		public CommonParseResult Original;
		/// <summary>
		/// Check Failure first: on failure Result is null, and casting null to a value-type T
		/// throws.
		/// </summary>
		public T Result => (T)Original.Result;
		public CommonParseResult.FailureType? Failure => Original.Failure;
		public string Message => Original.Message;

		public IgnoredFieldStatement ToFaultedStatement(FieldStatementParser parser, ParserContext context)
		{
			return Original.ToFaultedStatement(parser, context);
		}

		public IgnoredBlockStatement ToFaultedBlockStatement(BlockStatementParser parser, ParserContext context)
		{
			return Original.ToFaultedBlockStatement(parser, context);
		}

		public static WrappedCommonParseResult<T> Error(string message)
		{
			return new WrappedCommonParseResult<T>()
			{
				Original = CommonParseResult.Error(message)
			};
		}

		public static WrappedCommonParseResult<T> Warning(string message)
		{
			return new WrappedCommonParseResult<T>()
			{
				Original = CommonParseResult.Warning(message)
			};
		}

		public static WrappedCommonParseResult<T> Success(T result)
		{
			return new WrappedCommonParseResult<T>()
			{
				Original = CommonParseResult.Success(result)
			};
		}
	}
}
