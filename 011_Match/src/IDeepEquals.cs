/*
 * Defines value-style comparison for mutable types, and the default object overload matches only
 * instances of T. The comparer adapts this for collections, treating two nulls as equal and
 * hashing with each object's own GetHashCode, or 0 for null.
 */
using System.Collections.Generic;

namespace Match
{
	public interface IDeepEquals<T>
	{
		bool DeepEquals(T other);
		
		bool DeepEquals(object other)
		{
			if (other is T casted) {
				return DeepEquals(casted);
			}
			return false;
		}
	}
	
	public class DeepEqualityComparer<T> : IEqualityComparer<T> where T : IDeepEquals<T>
	{
		public static readonly DeepEqualityComparer<T> Instance = new DeepEqualityComparer<T>();
		
		public bool Equals(T lhs, T rhs)
		{
			return lhs != null ? lhs.DeepEquals(rhs) : lhs == null && rhs == null;
		}
		
		public int GetHashCode(T obj)
		{
			return obj == null ? 0 : obj.GetHashCode();
		}
	}
}
