/*
 * Looks up value parsers by exact type, and for any enum type falls back to a parser registered
 * under System.Enum. The dictionary passed in is kept by reference, while GetValueParsers returns
 * a new dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Match.ConfigParser
{
	public class ValueParsersCollection
	{
		IDictionary<Type, IValueParser> valueParsers;

		public ValueParsersCollection(IDictionary<Type, IValueParser> valueParsers)
		{
			this.valueParsers = valueParsers;
		}

		public bool TryGetParser(Type type, out IValueParser value)
		{
			if (valueParsers.TryGetValue(type, out value))
				return true;

			if (type.IsEnum && valueParsers.TryGetValue(typeof(Enum), out value))
				return true;
		
			return false;
		}

		public Dictionary<Type, IValueParser> GetValueParsers()
		{
			return valueParsers.ToDictionary();
		}
	}
}
