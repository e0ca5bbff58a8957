/*
 * Builds closed generic versions of one named method, such as Enumerable.Cast, and memoizes each
 * one per type argument in a lazily created dictionary.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Match.ConfigParser
{
	public class GenericMethodExtensionCache
	{
		Dictionary<Type, MethodInfo> cachedExact;
		MethodInfo genericMethod;

		public GenericMethodExtensionCache(Type owner, string methodName)
		{
			// Lookup is by name alone, so this throws AmbiguousMatchException if several public
			// methods share the name.
			this.genericMethod = owner.GetMethod(methodName);
		}

		public MethodInfo GetMethod(Type type)
		{
			if (cachedExact == null)
				cachedExact = new Dictionary<Type, MethodInfo>();

			if (!cachedExact.TryGetValue(type, out MethodInfo result))
				cachedExact[type] = result = genericMethod.MakeGenericMethod(type);

			return result;
		}
	}
}
