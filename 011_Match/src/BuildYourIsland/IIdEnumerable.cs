/*
 * An enumerable collection that can also be indexed by string id and searched by item or by id.
 */
using System.Collections.Generic;

namespace Match.BuildYourIsland
{
	public interface IIdEnumerable<T> : IEnumerable<T>
	{
		T this[string id] { get; }

		bool Contains(T value);
		bool Contains(string id);
	}
}
